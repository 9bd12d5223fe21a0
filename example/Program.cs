// The main program's part: starts the transfer station with equipment on the comm ports given as
// arguments, hands it each line of standard input as a package, and stops it at the end of input.
using System;
using LCT.DataManager.XcenterTransferStation;
using LCT.Service.BaseLibXcenter.BLL;
using LCT.Service.MessageCommonXcenter.Model;
using Newtonsoft.Json;
using Nova.LCT.Message.Client;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            TransferStation transferStation = new TransferStation();
            transferStation.ServerBaseProxy = new LCTServerBaseProxy(args);
            transferStation.InitTransferStation();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length > 0)
                {
                    XcenterContext.Receive(JsonConvert.DeserializeObject<XcenterPackage>(line));
                }
            }
            transferStation.TerminateTransferStation();
        }
    }
}
