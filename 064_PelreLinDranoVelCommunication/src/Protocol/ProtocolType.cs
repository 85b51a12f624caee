/*
 * Lists the supported protocols; with no explicit values, members number from zero in declaration
 * order.
 */
namespace PelreLin.DranoVel.Communication.Protocol
{
    public enum ProtocolType
    {
        Modbus_RTU,
        Modbus_ASCII,
        Modbus_TCP,
        EthernetIP,
        Custom_Protocol,
        COMMGR_RTU
    }
}
