/*
 * Presents an AS200-series node as an EtherNet/IP slave by wrapping a NodeInfo_AS. Both
 * constructors load the EtherNet/IP field bus on every module, but register only the main module
 * for communication. The public constructor also attaches a TCP connector whose IP follows the
 * main module's first port, while the private one backs Clone. Helpers read and write DDF
 * parameters 64 and 68 of the main module.
 */
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface;

namespace SolsaVel.Network.EtherNetIP.Node
{
    public class NodeInfo_EIP_AsRtu : NodeInfo_EIP_Slave
    {
        #region 建構

        public NodeInfo_EIP_AsRtu(Guid selfId, int deviceId, IMessageBoxService messageBoxService, ConnectorSetting masterNodeConnectorSetting)
            : base(selfId, messageBoxService, masterNodeConnectorSetting)
        {
            _nodeInfoAs = new NodeInfo_AS(selfId, deviceId, messageBoxService, false, RoughProductSeries.AS200, masterNodeConnectorSetting);
            _nodeInfoAs.GetAllModuleInfoList().ForEach(x => x.LoadFieldBus(ProtocolType.EtherNetIp));
            _mainModuleInfo = _nodeInfoAs.GetMainModuleInfo();
            // Replaces the connector data source with a TCP source that has a 2000 ms timeout and
            // 2 retries; its IP string is set by the handler below whenever the port address
            // changes.
            var connectorSetting = new TcpConnectorSource()
            { TimeoutMs = 2000, RetryCount = 2 };
            _nodeInfoAs.ConnectorSetting.DataSource = connectorSetting;
            // Only the first EtherNet/IP port of the main module is watched; each change rewrites
            // the IP string of whichever TCP source is current at that moment.
            _mainModuleInfo.Modulebase.FieldBus.EtherNetIp.PortList.FirstOrDefault().PortChangedIpAddress += (portEthernet, portId, ipaddress) =>
            {
                ((_nodeInfoAs.ConnectorSetting.DataSource as TcpConnectorSource).IpAddressString) = ipaddress.ToIpAddressString();
            };
            CommunicationModuleBaseList.Add(_mainModuleInfo.Modulebase);
        }

        /// <summary>
        /// Wraps an already cloned node as given and carries the annotation over, without creating
        /// a TCP connector or attaching the IP-change handler.
        /// </summary>
        private NodeInfo_EIP_AsRtu(NodeInfoBase nodeInfo_AS, int deviceId, string nodeAnnotation, IMessageBoxService messageBoxService, ConnectorSetting masterNodeConnectorSetting)
            : base(nodeInfo_AS.Id, messageBoxService, masterNodeConnectorSetting)
        {
            _nodeInfoAs = nodeInfo_AS as NodeInfo_AS;
            _nodeInfoAs.GetAllModuleInfoList().ForEach(x => x.LoadFieldBus(ProtocolType.EtherNetIp));
            _mainModuleInfo = _nodeInfoAs.GetMainModuleInfo();
            CommunicationModuleBaseList.Add(_mainModuleInfo.Modulebase);
            NodeAnnotation = nodeAnnotation;
        }
        #endregion
        private NodeInfo_AS _nodeInfoAs;
        public NodeInfoShell NodeInfoShell => _nodeInfoAs;
        public ConnectorSetting ConnectorSetting => _nodeInfoAs.ConnectorSetting;
        /// <summary>
        /// Rebuilt on every read and covers all modules, not only the main one registered for
        /// communication.
        /// </summary>
        public override IReadOnlyList<ModuleBase> AllModuleBaseList => _nodeInfoAs.GetAllModuleInfoList().Select(x => x.Modulebase).ToList();
        public override NodeInfo_EIP_Slave Clone()
        {
            // The main module's EDS identity (vendor, product type, product code, major and minor
            // revision) is looked up to get a device id; if no match is found, Clone throws
            // instead of returning.
            var device = _mainModuleInfo.Modulebase.FieldBus.EtherNetIp.EdsInfo.Device;
            var myResult = DiaReader.GetDiaDeviceIdByEipIdentity(device.VendCode, device.ProdType, device.ProdCode, device.MajRev, device.MinRev);
            if (myResult.Result)
            {
                var clone = new NodeInfo_EIP_AsRtu(_nodeInfoAs.Clone(), myResult.ReturnValue, NodeAnnotation, MessageBoxService, MasterNodeConnectorSetting);
                return clone;
            }
            else
            {
                throw new Exception("Clone Error");
            }

        }

        public void SetDdfIpAddress(string ipAddress)
        {
            // Writes the address to DDF parameter 64 as the uint form in eight uppercase hex
            // digits, zero-padded; parameter 64 must be in the list, since FirstOrDefault
            // otherwise yields null.
            _nodeInfoAs.GetMainModuleBase().FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 64).SetValue(ipAddress.IpAddressStringToUint().ToString("X8"));
        }

        public string GetDdfIpAddress()
        {
            // Returns parameter 64 as GetValue gives it; nothing here converts it back to dotted
            // form.
            return _nodeInfoAs.GetMainModuleBase().FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 64).GetValue();
        }

        public bool IsDdfStaticIpMode()
        {
            // True only when parameter 68 reads exactly "0"; any other string, such as "1", gives
            // false.
            return _nodeInfoAs.GetMainModuleBase().FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 68).GetValue() == "0";
        }
        public string GetCommunicationIpAddress()
        {
            return GetCommunicationIpAddress(_nodeInfoAs.GetMainModuleBase().FieldBus.EtherNetIp.PortList.FirstOrDefault().Id);
        }
    }
}
