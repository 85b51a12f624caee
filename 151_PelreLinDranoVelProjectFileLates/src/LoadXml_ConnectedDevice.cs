using PelreLin.DranoVel.IO;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    /// <summary>
    /// Reads one ConnectedDevice element of a network line: the device, the port it is linked at
    /// and its address on the line.
    /// </summary>
    public class LoadXml_ConnectedDevice
    {
        private readonly Project_ConnectedDevice _projectConnectedDevice;
        private readonly XElement _connectedDeviceElement;

        public LoadXml_ConnectedDevice(Project_ConnectedDevice projectConnectedDevice, XElement connectedDeviceElement)
        {
            _projectConnectedDevice = projectConnectedDevice;
            _connectedDeviceElement = connectedDeviceElement;
        }

        public bool LoadConnetedDevice()
        {
            try
            {
                _projectConnectedDevice.DeviceId = _connectedDeviceElement.Attribute("DeviceId")?.Value;
                _projectConnectedDevice.ConnectedPortId = _connectedDeviceElement.Attribute("ConnectedPortId")?.Value;
                _projectConnectedDevice.NetworkInfo = _connectedDeviceElement.Attribute("NetworkInfo")?.Value;
                _projectConnectedDevice.NetworkSubnet = _connectedDeviceElement.Attribute("NetworkSubnet")?.Value;
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadConnetedDevice failed", ex);
                return false;
            }
        }
    }
}
