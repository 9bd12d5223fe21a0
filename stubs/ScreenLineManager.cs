// Stand-in for the maker's screen configuration library (not available): sends a screen
// configuration file to the equipment on a comm port and reports the outcome to a callback.
using System;
using System.IO;
using Nova.LCT.Message.Client;
using ScreenLineManager.Mode;

namespace ScreenLineManager.Mode
{
    /// <summary>
    /// Whether a send could start
    /// </summary>
    public enum ScreenState
    {
        Success,
        FileNotExist
    }

    /// <summary>
    /// Outcome of a send
    /// </summary>
    public enum CompeleteResult
    {
        Success,
        Failed
    }

    public class SaveCompleteEventArgs : EventArgs
    {
        public CompeleteResult Result { get; set; }
    }

    public delegate void SaveCallBack(Object sender, SaveCompleteEventArgs e);
}

namespace ScreenLineManager
{
    /// <summary>
    /// Screen configuration sender
    /// </summary>
    public class ScrScreen
    {
        /// <summary>
        /// Delivers the file to the equipment on the comm port; an empty file fails
        /// </summary>
        public ScreenState Send(string filePath, ILCTServerBaseProxy proxy, string commPort, SaveCallBack callBack)
        {
            if (!File.Exists(filePath))
            {
                return ScreenState.FileNotExist;
            }
            SaveCompleteEventArgs args = new SaveCompleteEventArgs { Result = CompeleteResult.Failed };
            if (new FileInfo(filePath).Length > 0)
            {
                proxy.EquipmentTable[commPort].Add(filePath);
                args.Result = CompeleteResult.Success;
            }
            callBack(this, args);
            return ScreenState.Success;
        }
    }
}
