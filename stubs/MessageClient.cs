// Stand-in for the maker's client of the server that drives the screen equipment (not
// available). The equipment on each comm port only keeps the paths of the files delivered to it.
using System.Collections.Generic;

namespace Nova.LCT.Message.Client
{
    /// <summary>
    /// Access to the server that drives the equipment
    /// </summary>
    public interface ILCTServerBaseProxy
    {
        /// <summary>
        /// Equipment keyed by comm port: the files delivered to it
        /// </summary>
        Dictionary<string, List<string>> EquipmentTable { get; }
    }

    /// <summary>
    /// Stand-in proxy with equipment on the given comm ports
    /// </summary>
    public class LCTServerBaseProxy : ILCTServerBaseProxy
    {
        public LCTServerBaseProxy(params string[] commPorts)
        {
            EquipmentTable = new Dictionary<string, List<string>>();
            foreach (string commPort in commPorts)
            {
                EquipmentTable[commPort] = new List<string>();
            }
        }

        public Dictionary<string, List<string>> EquipmentTable { get; private set; }
    }
}
