// Stand-ins for parts of the maker's screen control system (not available): its log, its
// monitoring client and its hardware updater.
using System;
using System.Collections.Generic;
using System.IO;
using LCT.Service.MessageCommonXcenter.Model;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.Message.Client;
using XcenterModelBase;

namespace Nova.LCT.GigabitSystem.Log
{
    /// <summary>
    /// System log, written to standard error
    /// </summary>
    public static class SystemLogCtrl
    {
        public static void Error(string message)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message);
        }
    }
}

namespace Nova.LCT.GigabitSystem.MonitorClientManager
{
    /// <summary>
    /// Monitoring client: its data sending stays paused while any key holds it
    /// </summary>
    public class MonitorClient
    {
        private static readonly MonitorClient instance = new MonitorClient();

        private readonly HashSet<string> pausingKeys = new HashSet<string>();

        public static MonitorClient Instance()
        {
            return instance;
        }

        public void StopMonitorDataSend(string key)
        {
            pausingKeys.Add(key);
            SystemLogCtrl.Error("MonitorClient >> monitor data send paused by " + key);
        }

        public void ResumeMonitorDataSend(string key)
        {
            pausingKeys.Remove(key);
            SystemLogCtrl.Error("MonitorClient >> monitor data send resumed by " + key + ", still paused by " + pausingKeys.Count);
        }
    }
}

namespace Nova.LCT.GigabitSystem.UI.Update
{
    /// <summary>
    /// Hardware updater
    /// </summary>
    public class XcenterUpdate
    {
        public ILCTServerBaseProxy ServerBaseProxy { get; set; }

        /// <summary>
        /// Delivers the upgrade file to the equipment on the comm port
        /// </summary>
        public TreatmentResult UpgradeSend(DeviceUpgrade deviceUpgrade, string commPort)
        {
            if (!ServerBaseProxy.EquipmentTable.ContainsKey(commPort))
            {
                return new TreatmentResult(false, "No equipment on " + commPort);
            }
            if (!File.Exists(deviceUpgrade.FilePath))
            {
                return new TreatmentResult(false, "Upgrade file not found: " + deviceUpgrade.FilePath);
            }
            ServerBaseProxy.EquipmentTable[commPort].Add(deviceUpgrade.FilePath);
            return new TreatmentResult(true, "");
        }
    }
}
