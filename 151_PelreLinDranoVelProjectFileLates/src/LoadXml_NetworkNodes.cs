/*
 * Loads every NetworkDevice element at any depth under the given nodes element into the topology's
 * NetworkDeviceList, using one LoadXml_NetworkDevice per element. Returns false on the first
 * device that fails, or on any exception, which is logged.
 */
using PelreLin.DranoVel.IO;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_NetworkNodes
    {
        private static readonly string NETWORKDEVICE = "NetworkDevice";
        private readonly Project_NetworkTopology _projectNetwork;
        private readonly XElement _nodeElement;

        public LoadXml_NetworkNodes(Project_NetworkTopology projectNetwork, XElement nodeElement)
        {
            _projectNetwork = projectNetwork;
            _nodeElement = nodeElement;
        }

        public bool LoadNetworkNodes()
        {
            try
            {
                foreach (XElement networkDevice in _nodeElement.Descendants(NETWORKDEVICE))
                {
                    Project_NetworkDevice projectNetworkDevice = new Project_NetworkDevice();
                    LoadXml_NetworkDevice loadNetworkDevice = new LoadXml_NetworkDevice(projectNetworkDevice, networkDevice);
                    // Earlier devices remain in NetworkDeviceList when a later one fails, since
                    // nothing is removed on the false path.
                    if (!loadNetworkDevice.LoadNetworkDevice())
                    {
                        return false;
                    }
                    _projectNetwork.NetworkDeviceList.Add(projectNetworkDevice);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadNetworkNodes failed", ex);
                return false;
            }
        }
    }
}
