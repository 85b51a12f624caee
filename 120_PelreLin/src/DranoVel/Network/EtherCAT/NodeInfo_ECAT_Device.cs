using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml;
using MoreLinq;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    /// <summary>
    /// A device whose internal sub-devices are chained through their ports, starting at one of the
    /// device's own ports.
    /// </summary>
    [Serializable]
    public class NodeInfo_ECAT_Device : NodeInfo_ECAT_DeviceBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeInfo_ECAT_Device"/> class.
        /// </summary>
        /// <param name="deviceId">Device id</param>
        /// <param name="stationAddress">Coe Index</param>
        internal NodeInfo_ECAT_Device(int deviceId, uint stationAddress,
            ICustomizedEtherCATRuleManager eCatSettingOverwriteManager) : base(deviceId, stationAddress,
            eCatSettingOverwriteManager)
        {
            InitSubDevices();
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="NodeInfo_ECAT_Device"/> class.
        /// </summary>
        /// <param name="nodeInfo_ECAT_Device">The node information ECAT device.</param>
        internal NodeInfo_ECAT_Device(NodeInfo_ECAT_Device nodeInfo_ECAT_Device) : base(nodeInfo_ECAT_Device)
        {
            // subDevice list
            List<NodeInfo_ECAT_SubDevice> subDeviceList = new List<NodeInfo_ECAT_SubDevice>();
            // Sub-devices are cloned first and then rewired among the clones, so no port refers
            // back to the source device.
            foreach (NodeInfo_ECAT_SubDevice x in nodeInfo_ECAT_Device.SubDevices)
            {
                subDeviceList.Add(new NodeInfo_ECAT_SubDevice(x));
            }
            foreach (NodeInfo_ECAT_SubDevice subDevice in subDeviceList)
            {
                //Device1 or Device4 Port A connecting 
                if (subDevice.PreviousDevice == 0)
                {
                    PortEtherCAT port = this.Ports.FirstOrDefault(x => x.PortNo == subDevice.PreviousPortNo);
                    ConnectToSubDevice(subDevice.PreviousPortNo, this, subDevice);
                }
                else
                {
                    NodeInfo_ECAT_SubDevice pre = subDeviceList.FirstOrDefault(x => x.DeviceNo == subDevice.PreviousDevice);
                    ConnectToSubDevice(subDevice.PreviousPortNo, pre, subDevice);
                }
            }
            this.SubDevices = subDeviceList;
        }

        #endregion Constructor

        #region SubDevice

        /// <summary>
        /// SubDevisce of the device
        /// </summary>
        public IEnumerable<NodeInfo_ECAT_SubDevice> SubDevices { get; private set; } = null;

        /// <summary>
        /// Clone device
        /// </summary>
        /// <returns></returns>
        public NodeInfo_ECAT_Device Clone()
        {
            return new NodeInfo_ECAT_Device(this);
        }

        internal IEnumerable<PortEtherCAT> GetAllOutputPorts()
        {
            var result = new List<PortEtherCAT>();
            // Sub-device ports are listed in reverse chain order before the device's own ports;
            // CAN0 ports are left out for sub-devices only.
            SubDevices.Reverse().ForEach(x => result.AddRange(x.Ports.Where(y => !y.Input && y.PhysicsType != PhysicsType.CAN0 )));
            result.AddRange(this.Ports.Where(x => !x.Input));
            return result;
        }

        internal IEnumerable<PortEtherCAT> GetAllExternalOutputPorts()
        {
            var result = new List<PortEtherCAT>();
            // Also skips ports wired to one of this device's own sub-devices, so only ports
            // leading outside the device remain.
            SubDevices.Reverse().ForEach(x => result.AddRange(x.Ports.Where(y => !y.Input &&
                y.PhysicsType != PhysicsType.CAN0 && !SubDevices.Any(z => z == y.ConnectTo?.Node))));
            result.AddRange(this.Ports.Where(y => !y.Input &&
                y.PhysicsType != PhysicsType.CAN0 && !SubDevices.Any(z => z == y.ConnectTo?.Node)));
            return result;
        }

        /// <summary>
        /// Store ConnectTo in device port (To sub device)
        /// SubDevices use PortA to connect to ConnectTo 
        /// </summary>
        /// <param name="fromPortNo">Port no of the device to connect</param>
        /// <param name="from">Device to connect</param>
        /// <param name="subDevice">SubDevice to connect</param>
        private bool ConnectToSubDevice(int fromPortNo, NodeInfo_ECAT_DeviceBase from, NodeInfo_ECAT_SubDevice subDevice)
        {
            // Returns false and leaves both sides unwired when the previous node, the port number
            // or the physics type does not match.
            if (from == null || subDevice == null)
            {
                return false;
            }

            //get port by port no
            PortEtherCAT fromPort = from.Ports.FirstOrDefault(x => x.PortNo == fromPortNo);
            if (fromPort == null)
            {
                return false;
            }

            //check port type is match or not
            if (!subDevice.PortA.PhysicsType.Includes(fromPort.PhysicsType))
            {
                return false;
            }

            //store port object of sub device to connect to which port obj(object pointer problem)
            fromPort.ConnectTo = new ConnectTo(subDevice, SolsaVel.ProjectFile.V0008.Port.NONE);
            subDevice.PortA.ConnectTo = new ConnectTo(from, fromPort.Port);

            return true;
        }

        /// <summary>
        /// Set sub device
        /// </summary>
        private void InitSubDevices()
        {
            // 需要將ESI檔的子站和下級類型 轉換 到MSX所約定的 子站配置requirement。
            var subDeviceList = new List<NodeInfo_ECAT_SubDevice>();
            var subDeviceInfos = DiaReader.GetSubDeviceInformationByEsiDevice(DeviceInfo);
            // Sub-devices are numbered from 1, so number 0 stays free to mean the device itself.
            for (int i = 0; i < subDeviceInfos.Count; i++)
            {
                //sub device no
                int no = i + 1;
                var subDeviceInfo = subDeviceInfos[i];
                //create sub device
                var subDevice = new NodeInfo_ECAT_SubDevice(
                    subDeviceInfo.DiaDeviceId,
                    subDeviceInfo.PreviousDevice??-1,
                    subDeviceInfo.PreviousPortNo??-1,
                    no, OverwriteManager);

                // 沒有填 自動設定下級子站、自動設定下級port
                if (subDeviceInfo.PreviousDevice == null)
                    subDevice.PreviousDevice = no - 1;
                if (subDeviceInfo.PreviousPortNo == null)
                {
                    // The default port is the first output port on the predecessor whose type
                    // includes the sub-device's PortA type. If no such port exists, port is null
                    // and the next line throws.
                    if (i == 0)
                    {
                        var port = this.Ports.FirstOrDefault(x => !x.Input && x.PhysicsType.Includes(subDevice.PortA.PhysicsType));
                        subDevice.PreviousPortNo = port.PortNo;
                    }
                    else
                    {
                        var port = subDeviceList[i - 1].Ports.FirstOrDefault(x => !x.Input && x.PhysicsType.Includes(subDevice.PortA.PhysicsType));
                        subDevice.PreviousPortNo = port.PortNo;
                    }
                    
                }
                subDeviceList.Add(subDevice); // add sub device to list
            }

            //bind port connection relationship by previous device & port search
            foreach (NodeInfo_ECAT_SubDevice subDevice in subDeviceList)
            {
                //Device1 or Device4 Port A connecting 
                if (subDevice.PreviousDevice == 0)
                {
                    PortEtherCAT port = this.Ports.FirstOrDefault(x => x.PortNo == subDevice.PreviousPortNo);
                    ConnectToSubDevice(subDevice.PreviousPortNo, this, subDevice);
                }
                else
                {
                    NodeInfo_ECAT_SubDevice pre = subDeviceList.FirstOrDefault(x => x.DeviceNo == subDevice.PreviousDevice);
                    ConnectToSubDevice(subDevice.PreviousPortNo, pre, subDevice);
                }
            }

            this.SubDevices = subDeviceList; // store sub device list
        }

        #endregion SubDevice
    }
}
