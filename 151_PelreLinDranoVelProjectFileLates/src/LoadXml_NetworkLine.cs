/*
 * Fills a Project_NetworkLine from one line element. The name and ID attributes are copied and the
 * fieldbus and interface types are parsed into enums. Every ConnectedDevice element below the line
 * is then loaded by LoadXml_ConnectedDevice and added to the line, and the first failure returns
 * false.
 */
using PelreLin.DranoVel.IO;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_NetworkLine
    {
        private static readonly string CONNECTEDDEVICE = "ConnectedDevice";
        private readonly Project_NetworkLine _projectNetworkLine;
        private readonly XElement _lineElement;

        public LoadXml_NetworkLine(Project_NetworkLine projectNetworkLine, XElement lineElement)
        {
            _projectNetworkLine = projectNetworkLine;
            _lineElement = lineElement;
        }

        public bool LoadNetworkLine()
        {
            try
            {
                _projectNetworkLine.NetworkLineName = _lineElement.Attribute("NetworkLineName")?.Value;
                _projectNetworkLine.NetworkLineID = _lineElement.Attribute("NetworkLineID")?.Value;
                string fieldbusType = _lineElement.Attribute("FieldbusType")?.Value;

                // A missing or blank FieldbusType becomes FieldbusType.UnKnown. Any other text
                // must name an enum member, ignoring case; otherwise Enum.Parse throws and the
                // catch logs it and returns false.
                if (string.IsNullOrWhiteSpace(fieldbusType))
                {
                    _projectNetworkLine.FieldbusType = FieldbusType.UnKnown;
                }
                else
                {
                    _projectNetworkLine.FieldbusType = (FieldbusType)Enum.Parse(typeof(FieldbusType), fieldbusType, true);
                }

                string interfaceType = _lineElement.Attribute("InterfaceType")?.Value;
                if (string.IsNullOrWhiteSpace(interfaceType))
                {
                    //由於canline的修改.所以需判斷interfaceType有沒有值
                    _projectNetworkLine.InterfaceType = null;
                }
                else
                {
                    _projectNetworkLine.InterfaceType = (InterfaceType?)Enum.Parse(typeof(InterfaceType), interfaceType, true);
                }

                // Descendants matches ConnectedDevice elements at any depth. A device is added
                // only after it loads, but devices added before a failure stay in the list.
                foreach (XElement connectedDeviceElement in _lineElement.Descendants(CONNECTEDDEVICE))
                {
                    Project_ConnectedDevice projectConnectedDevice = new Project_ConnectedDevice();
                    var loadConnectedDevice = new LoadXml_ConnectedDevice(projectConnectedDevice, connectedDeviceElement);
                    if (!loadConnectedDevice.LoadConnetedDevice())
                    {
                        return false;
                    }
                    _projectNetworkLine.ConnectedDeviceList.Add(projectConnectedDevice);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadNetworkLine failed", ex);
                return false;
            }
        }
    }
}
