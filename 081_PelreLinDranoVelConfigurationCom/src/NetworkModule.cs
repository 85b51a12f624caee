/*
 * Implements INetworkModule with settable properties only; the card list is never created here, so
 * it stays null until a caller assigns one.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    public class NetworkModule : INetworkModule
    {
        public PelreLin.DranoVel.ProjectFile.Latest.FieldbusType FieldbusType { get; set; }
        public string SlotID { get; set; }
        public string ModuleName { get; set; }
        public string PortID { get; set; }

        public List<NetworkFunctionCardInfo> NetworkFunctionCardInfoList { get; set; }
    }
}
