// Stand-in for the maker's message library shared with the Xcenter platform (not available):
// message types, treatment results, packages and the notifies sent back for them.
using System;

namespace LCT.Service.MessageCommonXcenter.Model
{
    /// <summary>
    /// Xcenter message types
    /// </summary>
    public enum XcenterMessageType
    {
        BrightAdjust,
        SGetBrightAdjustConfig,
        AirControl,
        AirControl_02,
        HardwareUpgrade,
        SystemRestart_02,
        Correction
    }

    /// <summary>
    /// Outcome status of a business call
    /// </summary>
    public class ResultStatus
    {
        public bool Success { get; set; }
    }

    /// <summary>
    /// Outcome of a business call
    /// </summary>
    public class TreatmentResult
    {
        public TreatmentResult(bool success, string message)
        {
            ResultStatus = new ResultStatus { Success = success };
            Message = message;
        }

        public ResultStatus ResultStatus { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Package received from the platform on a comm port
    /// </summary>
    public class XcenterPackage
    {
        public string Method { get; set; }

        public string CommPort { get; set; }

        public Object Data { get; set; }

        /// <summary>
        /// Notify for the same method and comm port
        /// </summary>
        public XcenterNotify GetNotify()
        {
            return new XcenterNotify { Method = Method, CommPort = CommPort };
        }
    }

    /// <summary>
    /// Response or event sent back to the platform
    /// </summary>
    public class XcenterNotify
    {
        public string Method { get; set; }

        public string CommPort { get; set; }

        public Object Data { get; set; }

        public string Error { get; set; }

        public long Timestamp { get; set; }

        /// <summary>
        /// Carries the result's status as data and its message as the error
        /// </summary>
        public void UpdateData(TreatmentResult result)
        {
            Data = result.ResultStatus;
            Error = result.Message;
            Timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
