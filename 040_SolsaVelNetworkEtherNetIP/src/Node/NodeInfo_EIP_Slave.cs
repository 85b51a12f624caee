/*
 * Represents a generic EtherNet/IP slave node built around one main module, which has its field
 * bus set to EtherNet/IP and is also its only communication module. Subclasses use the protected
 * constructor and fill in _mainModuleInfo and the communication list themselves. Clone resolves
 * the device ID again from the main module's EDS identity. It then builds a copy with a new node
 * Id, a cloned module and a fresh module Id, and keeps the annotation and the master connector
 * setting.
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
using SolsaVel.ProjectFile.V0008;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;

namespace SolsaVel.Network.EtherNetIP.Node
{
	public class NodeInfo_EIP_Slave : NodeInfo_EIP_Base
	{
		protected readonly IMessageBoxService MessageBoxService;

		/// <summary>
		/// Set by every constructor except the protected one, which leaves it to the subclass.
		/// Clone, GetMainModuleEdsInfo and GetPortBuildingBlockList all dereference it.
		/// </summary>
		protected ModuleInfo _mainModuleInfo;

		public ConnectorSetting MasterNodeConnectorSetting { get; }

		/// <summary>
		/// Named after the device of the first communication module, so reading it throws when that
		/// list is empty.
		/// </summary>
		public override string NodeName => CommunicationModuleBaseList.FirstOrDefault().FieldBus.GetDeviceName(ProtocolType.EtherNetIp);

		public override IReadOnlyList<ModuleBase> AllModuleBaseList => CommunicationModuleBaseList;

		public NodeInfo_EIP_Slave(Guid nodeId, int deviceId, IMessageBoxService messageBoxService, ConnectorSetting masterNodeConnectorSetting)
			: base(nodeId)
		{
			MessageBoxService = messageBoxService;
			MasterNodeConnectorSetting = masterNodeConnectorSetting;
			_mainModuleInfo = new ModuleInfo(deviceId, false, true, false, RoughProductSeries.Unknown);
			_mainModuleInfo.Modulebase.LoadFieldBus(ProtocolType.EtherNetIp);
			// A new Guid replaces the module Id, so this node's main module gets its own identity
			// apart from the one the ModuleInfo was built with.
			_mainModuleInfo.Modulebase.Id = Guid.NewGuid();
			CommunicationModuleBaseList.Add(_mainModuleInfo.Modulebase);
		}

		protected NodeInfo_EIP_Slave(Guid nodeId, IMessageBoxService messageBoxService, ConnectorSetting masterNodeConnectorSetting)
			: base(nodeId)
		{
			MasterNodeConnectorSetting = masterNodeConnectorSetting;
			MessageBoxService = messageBoxService;
		}

		private NodeInfo_EIP_Slave(Guid nodeId, int deviceId, ModuleInfo moduleInfo, IMessageBoxService messageBoxService, string nodeAnnotation, ConnectorSetting masterNodeConnectorSetting)
			: base(nodeId)
		{
			MessageBoxService = messageBoxService;
			MasterNodeConnectorSetting = masterNodeConnectorSetting;
			_mainModuleInfo = moduleInfo;
			_mainModuleInfo.Modulebase.LoadFieldBus(ProtocolType.EtherNetIp);
			_mainModuleInfo.Modulebase.Id = Guid.NewGuid();
			CommunicationModuleBaseList.Add(_mainModuleInfo.Modulebase);
			NodeAnnotation = nodeAnnotation;
		}

		/// <summary>
		/// Returns one block per port of each communication module. Every block carries this node's
		/// Id and the main module's Id, whichever module the port belongs to. For one module with
		/// two ports, the list holds two blocks that differ only in PortId.
		/// </summary>
		public IEnumerable<BuildingBlock> GetPortBuildingBlockList()
		{
			List<BuildingBlock> list = new List<BuildingBlock>();
			foreach (ModuleBase communicationModuleBase in CommunicationModuleBaseList)
			{
				foreach (SolsaVel.Network.EtherNetIP.Structure.PortEtherNetIp port in communicationModuleBase.FieldBus.EtherNetIp.PortList)
				{
					list.Add(new BuildingBlock
					{
						NodeId = Id,
						ModuleId = _mainModuleInfo.Id,
						PortId = port.Id,
						Protocol = ProtocolType.EtherNetIp
					});
				}
			}
			return list;
		}

		public IEdsInfo GetMainModuleEdsInfo()
		{
			return _mainModuleInfo.Modulebase.FieldBus.EtherNetIp.EdsInfo;
		}

		public virtual NodeInfo_EIP_Slave Clone()
		{
			IDevice device = _mainModuleInfo.Modulebase.FieldBus.EtherNetIp.EdsInfo.Device;
			// Throws when DiaReader finds no device for the vendor code, product type, product
			// code and revisions in the EDS identity.
			MyResult<int> diaDeviceIdByEipIdentity = DiaReader.GetDiaDeviceIdByEipIdentity(device.VendCode, device.ProdType, device.ProdCode, device.MajRev, device.MinRev);
			if (diaDeviceIdByEipIdentity.Result)
			{
				return new NodeInfo_EIP_Slave(Guid.NewGuid(), diaDeviceIdByEipIdentity.ReturnValue, _mainModuleInfo.Clone(), MessageBoxService, base.NodeAnnotation, MasterNodeConnectorSetting);
			}
			throw new Exception("Clone Error");
		}
	}
}
