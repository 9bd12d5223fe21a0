// Stand-in for the maker's monitoring dispatchers and the data they take (not available).
// Brightness settings are kept per screen for the process; correction strategies are only checked.
using System.Collections.Generic;
using LCT.DataManager.Model;
using LCT.Service.MessageCommonXcenter.Model;
using XcenterModelBase;

namespace XcenterModelBase
{
    public class BrightAdjustInfo
    {
        public string ScreenId { get; set; }

        public int Brightness { get; set; }
    }

    public class BrightAdjustScreenID
    {
        public string ScreenId { get; set; }
    }

    public class BrightnessConfigInfo
    {
        public string ScreenId { get; set; }

        public int Brightness { get; set; }

        public string Message { get; set; }
    }

    public class DeviceUpgrade
    {
        public string FilePath { get; set; }
    }
}

namespace LCT.DataManager.Model
{
    public class SpotStrategyInfo
    {
        public string ScreenId { get; set; }
    }
}

namespace Nova.Monitoring.XcenterDispatcher
{
    /// <summary>
    /// Brightness dispatcher
    /// </summary>
    public class BrightDataDispatcher
    {
        private static readonly Dictionary<string, BrightAdjustInfo> settings = new Dictionary<string, BrightAdjustInfo>();

        public TreatmentResult BrightDataReceived(BrightAdjustInfo brightAdjust)
        {
            if (string.IsNullOrEmpty(brightAdjust.ScreenId))
            {
                return new TreatmentResult(false, "ScreenId is empty");
            }
            settings[brightAdjust.ScreenId] = brightAdjust;
            return new TreatmentResult(true, "");
        }

        public BrightnessConfigInfo GetBrightAdjustConfig(string screenId)
        {
            BrightAdjustInfo setting;
            if (!settings.TryGetValue(screenId, out setting))
            {
                return new BrightnessConfigInfo { ScreenId = screenId, Message = "No brightness set for screen " + screenId };
            }
            return new BrightnessConfigInfo { ScreenId = screenId, Brightness = setting.Brightness, Message = "" };
        }
    }

    /// <summary>
    /// Correction dispatcher
    /// </summary>
    public class SpotDataDispatcher
    {
        public TreatmentResult SpotDataReceived(SpotStrategyInfo spotStrategy, XcenterPackage package)
        {
            if (string.IsNullOrEmpty(spotStrategy.ScreenId))
            {
                return new TreatmentResult(false, "ScreenId is empty");
            }
            return new TreatmentResult(true, "");
        }
    }
}
