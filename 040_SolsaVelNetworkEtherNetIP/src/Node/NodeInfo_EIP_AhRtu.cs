/*
 * Wraps an AH series node as an EtherNet/IP slave. The AH node is kept as a shell whose modules
 * all get their EtherNet/IP field bus loaded, and whose main module is the single communication
 * module. The public constructor builds a fresh non-master AH shell with a TCP data source. Clone
 * copies the shell and hands it to the private constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;

namespace SolsaVel.Network.EtherNetIP.Node
{
	public class NodeInfo_EIP_AhRtu : NodeInfo_EIP_Slave
	{
		private NodeInfo_AH _nodeInfoAH;

		public NodeInfo_AH NodeInfoShell => _nodeInfoAH;

		/// <summary>
		/// Builds a new list from the shell's module infos on each read, so callers get a snapshot
		/// and not a live view.
		/// </summary>
		public override IReadOnlyList<ModuleBase> AllModuleBaseList => _nodeInfoAH.GetAllModuleInfoList().Select((ModuleInfo x) => x.Modulebase).ToList();

		public NodeInfo_EIP_AhRtu(Guid selfId, int deviceId, IMessageBoxService messageBoxService, ConnectorSetting masterNodeConnectorSetting)
			: base(selfId, messageBoxService, masterNodeConnectorSetting)
		{
			_nodeInfoAH = new NodeInfo_AH(selfId, deviceId, messageBoxService, isMasterNode: false, RoughProductSeries.AH, masterNodeConnectorSetting);
			_nodeInfoAH.GetAllModuleInfoList().ForEach(delegate(ModuleInfo x)
			{
				x.LoadFieldBus(ProtocolType.EtherNetIp);
			});
			_mainModuleInfo = _nodeInfoAH.GetMainModuleInfo();
			CommunicationModuleBaseList.Add(_mainModuleInfo.Modulebase);
			_nodeInfoAH.ConnectorSetting.DataSource = new TcpConnectorSource();
		}

		/// <summary>
		/// Used by Clone. nodeInfo_AH must be a NodeInfo_AH, because the as cast yields null
		/// otherwise and the next call then throws. The node Id is taken from the given shell, and
		/// no data source is set here.
		/// </summary>
		private NodeInfo_EIP_AhRtu(NodeInfoBase nodeInfo_AH, int deviceId, IMessageBoxService messageBoxService, ConnectorSetting masterNodeConnectorSetting)
			: base(nodeInfo_AH.Id, messageBoxService, masterNodeConnectorSetting)
		{
			_nodeInfoAH = nodeInfo_AH as NodeInfo_AH;
			_nodeInfoAH.GetAllModuleInfoList().ForEach(delegate(ModuleInfo x)
			{
				x.LoadFieldBus(ProtocolType.EtherNetIp);
			});
			_mainModuleInfo = _nodeInfoAH.GetMainModuleInfo();
			CommunicationModuleBaseList.Add(_mainModuleInfo.Modulebase);
		}

		public override NodeInfo_EIP_Slave Clone()
		{
			IDevice device = _mainModuleInfo.Modulebase.FieldBus.EtherNetIp.EdsInfo.Device;
			MyResult<int> diaDeviceIdByEipIdentity = DiaReader.GetDiaDeviceIdByEipIdentity(device.VendCode, device.ProdType, device.ProdCode, device.MajRev, device.MinRev);
			// Throws when the EDS identity of the main module maps to no device ID, so a clone
			// always has a resolvable device.
			if (diaDeviceIdByEipIdentity.Result)
			{
				return new NodeInfo_EIP_AhRtu(_nodeInfoAH.Clone(), diaDeviceIdByEipIdentity.ReturnValue, MessageBoxService, MasterNodeConnectorSetting);
			}
			throw new Exception("Clone Error");
		}
	}
}
