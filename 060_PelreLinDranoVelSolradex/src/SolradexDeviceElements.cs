/*
 * Records a device's identity and connection details, copied once at construction from an id code,
 * a connector and a protocol. The setters let callers change fields afterward without touching the
 * connector or protocol.
 */
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.Communication.Connector;
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.Communication.UI;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Solradex
{
    public class SolradexDeviceElements
    {
        public int StationNumber { get; set; }

        /// <summary>
        /// 裝置ID LUA文件:"Device_ID_0x"下的字串用作判讀ID
        /// </summary>
        public SolradexDeviceIdCode DeviceIdCode { get; set; }

        public SolradexDeviceTypeCode DeviceTypeCode { get; set; }

        public string Connector { get; set; }

        public string ConnectorDescription   { get; set; }

        public string Protocol { get; set; }

        public string Version { get; set; }

        public string SubVersion { get; set; }

        public SolradexDeviceElements(SolradexDeviceIdCode deviceIdCode, IConnector connector, IProtocol protocol, string version = "", string subVersion = "")
        {
            this.DeviceIdCode = deviceIdCode;
            // The type code is the id code, converted to int, shifted right by 16 bits and then
            // cut to a short. For example, an id of 0x00030005 gives a type of 0x0003.
            this.DeviceTypeCode = (SolradexDeviceTypeCode)(short)((int)deviceIdCode >> 16);
            // Connector takes the connector's Description, while ConnectorDescription takes its
            // ToString text.
            this.Connector = connector.Description;
            this.ConnectorDescription = connector.ToString();
            this.Protocol = protocol.Type;
            this.StationNumber = protocol.StationNumber;
            this.Version = version;
            this.SubVersion = subVersion;
        }

        public void SelectConnectorName()
        { 

        }
    }
}
