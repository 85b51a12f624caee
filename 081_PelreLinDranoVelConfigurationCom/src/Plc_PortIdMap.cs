/*
 * Converts PLC master port identifiers to zero-based byte indexes and back. For CANopen, PLC_COM2
 * gives 1 and any other port gives 0. For other fieldbus types, PLC_ETHERNET2 gives 1 and any
 * other port gives 0.
 */
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    public class Plc_PortIdMap
    {
        public static byte MasterPortIdToIndex(Plc_PortId portId, FieldbusType fieldbusType)
        {
            if (fieldbusType == FieldbusType.CANopen)
            {
                return portId == Plc_PortId.PLC_COM2 ? (byte)1 : (byte)0;
            }

            return portId == Plc_PortId.PLC_ETHERNET2 ? (byte)1 : (byte)0;
        }

        /// <summary>
        /// Only Ethernet ports come back: 1 gives PLC_ETHERNET2 and any other byte gives
        /// PLC_ETHERNET1.
        /// </summary>
        public static Plc_PortId MasterPortIndexToId(byte port)
        {
            return port == 1 ? Plc_PortId.PLC_ETHERNET2 : Plc_PortId.PLC_ETHERNET1;
        }
    }
}
