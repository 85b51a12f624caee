/*
 * Holds what every EtherNet/IP node shares: an Id, an edit status and an annotation that raise
 * property change notifications, and a list of communication modules. That list is used to find
 * modules by building block and to read port IP addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.EtherNetIP.Node
{
	public abstract class NodeInfo_EIP_Base : PropertyObservable, IFieldBusNode
	{
		private NodeEditStatus _nodeStatus;

		private string _nodeAnnotation;

		public abstract string NodeName { get; }

		public abstract IReadOnlyList<ModuleBase> AllModuleBaseList { get; }

		public string NodeAnnotation
		{
			get
			{
				return _nodeAnnotation;
			}
			set
			{
				_nodeAnnotation = value;
				OnPropertyChanged("NodeAnnotation");
			}
		}

		public BindingListEx<ModuleBase> CommunicationModuleBaseList { get; }

		public NodeEditStatus NodeStatus
		{
			get
			{
				return _nodeStatus;
			}
			set
			{
				// NodeStatus notifies only on a real change, while NodeAnnotation notifies on
				// every set.
				if (_nodeStatus != value)
				{
					_nodeStatus = value;
					OnPropertyChanged("NodeStatus");
				}
			}
		}

		public Guid Id { get; set; }

		public NodeInfo_EIP_Base(Guid nodeId)
		{
			CommunicationModuleBaseList = new BindingListEx<ModuleBase>();
			Id = nodeId;
			NodeStatus = default(NodeEditStatus);
		}

		/// <summary>
		/// Returns null when no communication module has the block's ModuleId.
		/// </summary>
		public ModuleBase GetModuleBaseByBuildingBlock(BuildingBlock buildingBlock)
		{
			return CommunicationModuleBaseList.FirstOrDefault((ModuleBase x) => x.Id == buildingBlock.ModuleId);
		}

		/// <summary>
		/// Searches only the ports of the first communication module. If there are no modules, or
		/// no port has this Id, the chained calls throw NullReferenceException.
		/// </summary>
		public string GetCommunicationIpAddress(int portId)
		{
			return (from x in CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.PortList
				where x.Id == portId
				select x).FirstOrDefault().IpAddress.ToIpAddressString();
		}
	}
}
