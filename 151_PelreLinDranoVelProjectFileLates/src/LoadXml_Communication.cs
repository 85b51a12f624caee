/*
 * Reads a project's device communication settings from an XML element into a Project_Communication
 * object. LoadCommunicationXml takes the DeviceCommunicationSetup child and passes it to
 * LoadDeviceCommunicationBase. That method first sets the saved connector interface. Then, for
 * each commgr, Ethernet or serial port child element that exists, it assigns a fresh settings
 * object with built-in defaults and lets the matching loader overwrite it from attributes. The
 * three loaders catch their own exceptions and report failure as false, which stops the remaining
 * sections, but sections already assigned stay on the target object.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.IO.Ports;
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_Communication
    {
        /// <summary>
        /// Child element names looked up under DeviceCommunicationSetup; XName matching is
        /// case-sensitive, so these must match the element names in the project XML exactly.
        /// </summary>
        private static readonly string DEVICE_COMMUNICATION_SETUP_NODENAME = "DeviceCommunicationSetup";
        private static readonly string MODBUS_COMMGR_SETUP_NODENAME = "ModbusCommgrSetup";
        private static readonly string MODBUS_ETHERNET_SETUP_NODENAME = "ModbusEthernetSetup";
        private static readonly string MODBUS_SERIAL_SETUP_NODENAME = "ModbusSerialPortSetup";

        /// <summary>
        /// Target that receives the parsed settings; the loader writes into this object rather than
        /// returning a new one.
        /// </summary>
        private readonly Project_Communication _projectCommunication;
        private readonly XElement _communicationElement;

        public LoadXml_Communication(Project_Communication projectCommunication, XElement communicationElement)
        {
            this._projectCommunication = projectCommunication;
            this._communicationElement = communicationElement;
        }

        /// <summary>
        /// Returns true when there is nothing to read: with a null element or no
        /// DeviceCommunicationSetup child, every null-conditional call below yields null, no
        /// section is loaded and the target is left unchanged.
        /// </summary>
        public bool LoadCommunicationXml()
        {
            return this.LoadDeviceCommunicationBase(
                _projectCommunication,
                this._communicationElement?.Element(DEVICE_COMMUNICATION_SETUP_NODENAME));
        }

        private bool LoadDeviceCommunicationBase(
            Project_Communication projectCommunication,
            XElement deviceCommunicationBaseElement)
        {
            // ConnectorInterfaceType
            if (deviceCommunicationBaseElement?.Attribute("LastSavedConnectorInterface")?.Value is String connectorInterfaceValue)
            {
                // Parsing ignores case and, as with any Enum.Parse call, also accepts numeric
                // text. An unknown name throws ArgumentException, and because this call sits
                // outside any try block, that exception leaves LoadCommunicationXml instead of
                // becoming false.
                projectCommunication.LastSavedConnectorInterface =
                    (ConnectorInterfaceType)Enum.Parse(typeof(ConnectorInterfaceType), connectorInterfaceValue, true);
            }

            // modbusCommgr
            if (deviceCommunicationBaseElement?.Element(MODBUS_COMMGR_SETUP_NODENAME) is XElement commgrEthernetXml)
            {
                // The object is assigned before loading so that attributes the loader treats as
                // optional keep these defaults. DriverName and CompleteIP are overwritten by the
                // loader in every case and become null when their attributes are absent.
                projectCommunication.Commgr = new Project_ModbusCommgr
                {
                    DriverName = string.Empty,
                    CompleteIP = "192.168.1.5:502",
                    StationNumber = 1,
                };
                // A failed section returns false at once, so later sections are not read, while
                // this partly filled Commgr stays assigned.
                if (!this.LoadModbusCommgrSetupXml(projectCommunication.Commgr, commgrEthernetXml))
                {
                    return false;
                }
            }
            // modbusEthernet
            if (deviceCommunicationBaseElement?.Element(MODBUS_ETHERNET_SETUP_NODENAME) is XElement ethernetXml)
            {
                // Only Protocol and ReceiveTimeOut keep these defaults when their attributes are
                // missing. IP is always overwritten. Port and StationNumber are required, so their
                // absence makes the loader return false.
                projectCommunication.Ethernet = new Project_ModbusEthernet
                {
                    IP = "192.168.1.5",
                    Port = 502,
                    Protocol = ProtocolType.Modbus_TCP,
                    ReceiveTimeOut = 300,
                    StationNumber = 1,
                };
                if (!this.LoadModbusEthernetSetupXml(projectCommunication.Ethernet, ethernetXml))
                {
                    return false;
                }
            }
            // modbusSerialPort
            if (deviceCommunicationBaseElement?.Element(MODBUS_SERIAL_SETUP_NODENAME) is XElement serialPortXml)
            {
                // Protocol, Parity, StopBits and ReceiveTimeOut keep these defaults when missing.
                // Baudrate, DataBits and StationNumber must be present and parse. PortName is
                // taken as it is, null when absent.
                projectCommunication.SerialPort = new Project_ModbusSerialPort
                {
                    Baudrate = 9600,
                    DataBits = 7,
                    Parity = Parity.Even,
                    Protocol = ProtocolType.Modbus_ASCII,
                    ReceiveTimeOut = 300,
                    StationNumber = 1,
                    StopBits = StopBits.One,
                };
                if (!this.LoadModbusSerialPortSetupXml(projectCommunication.SerialPort, serialPortXml))
                {
                    return false;
                }
            }

            // Reached when every section found has loaded; an absent section leaves its property
            // on the target untouched.
            return true;
        }

        private bool LoadModbusCommgrSetupXml(
            Project_ModbusCommgr modbusCommgrSetup,
            XElement modbusCommgrSetupXml)
        {
            // Any exception inside becomes false, which the caller treats as a failed section.
            try
            {
                modbusCommgrSetup.DriverName = modbusCommgrSetupXml?.Attribute("DriverName")?.Value;
                // TryParse returns false for a missing (null) or non-numeric value, so
                // StationNumber keeps its default in those cases: "abc" leaves 1, "3" sets 3.
                if (int.TryParse(modbusCommgrSetupXml?.Attribute("StationNumber")?.Value, out var stationNumber))
                {
                    modbusCommgrSetup.StationNumber = stationNumber;
                }

                //CompleteIP
                modbusCommgrSetup.CompleteIP = modbusCommgrSetupXml?.Attribute("CompleteIP")?.Value;

                // Spelled "ReceiveTimeout" here but "ReceiveTimeOut" in the Ethernet and serial
                // sections; XML names are case-sensitive, so each section must be written with its
                // own spelling.
                if (int.TryParse(modbusCommgrSetupXml?.Attribute("ReceiveTimeout")?.Value, out var receiveTimeOut))
                {
                    modbusCommgrSetup.ReceiveTimeout = receiveTimeOut;
                }

                // bool.TryParse accepts only "true" or "false" in any letter case, with
                // surrounding white space allowed; any other text or a missing attribute leaves
                // EnableBypass unchanged.
                if (bool.TryParse(modbusCommgrSetupXml?.Attribute("EnableBypass")?.Value, out var enableBypass))
                {
                    modbusCommgrSetup.EnableBypass = enableBypass;
                }

                modbusCommgrSetup.RoutingPath = modbusCommgrSetupXml?.Attribute("RoutingPath")?.Value;

                // RoutingNode is created only when this child element exists; each of its
                // attributes may be missing and then reads as null.
                if (modbusCommgrSetupXml?.Element("RoutingNode") is XElement routingNode)
                {
                    modbusCommgrSetup.RoutingNode = new Project_RoutingNode
                    {
                        ProductCode = routingNode.Attribute("ProductCode")?.Value,
                        FirmwareVersion = routingNode.Attribute("FirmwareVersion")?.Value,
                        RoutingPath = routingNode.Attribute("RoutingPath")?.Value,
                        ParentProductCode = routingNode.Attribute("ParentProductCode")?.Value,
                        ParentFirmwareVersion = routingNode.Attribute("ParentFirmwareVersion")?.Value,
                    };
                }

                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        private bool LoadModbusEthernetSetupXml(
            Project_ModbusEthernet modbusEthernetSetup,
            XElement modbusEthernetSetupXml)
        {
            try
            {
                modbusEthernetSetup.IP = modbusEthernetSetupXml?.Attribute("IP")?.Value;
                // int.Parse throws ArgumentNullException for a missing attribute and
                // FormatException for bad text; both are caught below as false, after IP has
                // already been overwritten.
                modbusEthernetSetup.Port = int.Parse(modbusEthernetSetupXml?.Attribute("Port")?.Value);

                if (modbusEthernetSetupXml?.Attribute("Protocol")?.Value is String protocolValue)
                {
                    // Optional and matched ignoring case; a present but unknown value throws, and
                    // the whole section fails.
                    modbusEthernetSetup.Protocol = (ProtocolType)Enum.Parse(typeof(ProtocolType), protocolValue, true);
                }

                // byte.Parse accepts only 0 to 255, so "300" throws OverflowException and the
                // section fails.
                modbusEthernetSetup.StationNumber = byte.Parse(modbusEthernetSetupXml?.Attribute("StationNumber")?.Value);
                // A missing or non-numeric timeout keeps the default of 300 set by the caller.
                if (int.TryParse(modbusEthernetSetupXml?.Attribute("ReceiveTimeOut")?.Value, out var receiveTimeOut))
                {
                    modbusEthernetSetup.ReceiveTimeOut = receiveTimeOut;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool LoadModbusSerialPortSetupXml(
            Project_ModbusSerialPort modbusSerialPortSetup,
            XElement modbusSerialPortSetupXml)
        {
            try
            {
                modbusSerialPortSetup.PortName = modbusSerialPortSetupXml?.Attribute("PortName")?.Value;
                // Required: a missing, non-numeric or out-of-range value (above 255) throws, and
                // the section returns false.
                modbusSerialPortSetup.StationNumber = byte.Parse(modbusSerialPortSetupXml?.Attribute("StationNumber")?.Value);
                // Baudrate and DataBits are both required, read with int.Parse.
                modbusSerialPortSetup.Baudrate = int.Parse(modbusSerialPortSetupXml?.Attribute("Baudrate")?.Value);

                if (modbusSerialPortSetupXml?.Attribute("Parity")?.Value is String parityValue)
                {
                    // Parity and StopBits are System.IO.Ports enums matched ignoring case: "even"
                    // gives Parity.Even, and numeric text such as "2" also parses.
                    modbusSerialPortSetup.Parity = (Parity)Enum.Parse(typeof(Parity), parityValue, true);
                }
                modbusSerialPortSetup.DataBits = int.Parse(modbusSerialPortSetupXml?.Attribute("DataBits")?.Value);

                if (modbusSerialPortSetupXml?.Attribute("StopBits")?.Value is String stopBitsValue)
                {
                    modbusSerialPortSetup.StopBits = (StopBits)Enum.Parse(typeof(StopBits), stopBitsValue, true);
                }

                if (modbusSerialPortSetupXml?.Attribute("Protocol")?.Value is String protocolValue)
                {
                    modbusSerialPortSetup.Protocol = (ProtocolType)Enum.Parse(typeof(ProtocolType), protocolValue, true);
                }

                // Same spelling as the Ethernet section; a missing or bad value keeps the default
                // of 300.
                if (int.TryParse(modbusSerialPortSetupXml?.Attribute("ReceiveTimeOut")?.Value, out var receiveTimeOut))
                {
                    modbusSerialPortSetup.ReceiveTimeOut = receiveTimeOut;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
