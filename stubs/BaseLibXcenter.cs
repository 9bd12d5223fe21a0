// Stand-in for the maker's Xcenter base library (not available): the link between the main
// program and the transfer station. Packages come in through Receive; responses and events go
// out as one line each on standard output.
using System;
using LCT.Service.MessageCommonXcenter.Model;
using Newtonsoft.Json;

namespace LCT.Service.BaseLibXcenter.Model
{
    public delegate void XcenterEventHandler(Object sender, XcenterEventArgs args);

    /// <summary>
    /// A received package and its message type
    /// </summary>
    public class XcenterEventArgs : EventArgs
    {
        public XcenterEventArgs(XcenterPackage package)
        {
            Package = package;
            MessageType = (XcenterMessageType)Enum.Parse(typeof(XcenterMessageType), package.Method);
        }

        public XcenterPackage Package { get; private set; }

        public XcenterMessageType MessageType { get; private set; }
    }
}

namespace LCT.Service.BaseLibXcenter.BLL
{
    /// <summary>
    /// Link to the main program
    /// </summary>
    public static class XcenterContext
    {
        private static bool running;

        public static event Model.XcenterEventHandler XcenterEvent;

        public static void InitStub()
        {
            running = true;
        }

        public static void TerminateStub()
        {
            running = false;
        }

        /// <summary>
        /// Hands a package to the handlers while the link runs
        /// </summary>
        public static void Receive(XcenterPackage package)
        {
            Model.XcenterEventHandler handler = XcenterEvent;
            if (running && handler != null)
            {
                handler(null, new Model.XcenterEventArgs(package));
            }
        }

        public static void SendMessageResponse(XcenterNotify notify)
        {
            Console.WriteLine("response " + JsonConvert.SerializeObject(notify));
        }

        public static void SendMessageEvent(XcenterNotify notify)
        {
            Console.WriteLine("event " + JsonConvert.SerializeObject(notify));
        }
    }
}
