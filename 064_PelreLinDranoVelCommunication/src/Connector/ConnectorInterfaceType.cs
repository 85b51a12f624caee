/*
 * Lists the connector link kinds, each with a fixed explicit number and a Description attribute
 * label.
 */
using System.ComponentModel;

namespace PelreLin.DranoVel.Communication.Connector
{
    public enum ConnectorInterfaceType
    {
        [Description("Ethernet")]
        ETHERNET = 0,
        [Description("Serial Port")]
        SERIAL_PORT = 1,
        [Description("COMMGR")]
        COMMGR = 2
    }
}
