using SolsaVel.Define.Enum;
using SolsaVel.Common.Utility;
using System;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.Network.Operator
{
	/// <summary>
	/// Thin wrapper that exposes the node's register range operations and forwards each call
	/// unchanged.
	/// </summary>
	public class NodeOperatorDeviceRange
	{
		private readonly NodeInfoBase _nodeInfo;
		internal NodeOperatorDeviceRange(NodeInfoBase nodeInfo) { _nodeInfo = nodeInfo; }


		/// <summary>
		///	The order of modules is reflected in the settings
		/// (in the order in which the module is set), 
		/// so it is necessary to re-sort the order of the modules
		/// </summary>
		public void RearrangeDeviceRegister() 
		{
			_nodeInfo.RearrangeDeviceRange();
		}
		/// <summary>
		/// The value sets the start of the given register type's range for the target, on its input
		/// or output side as selected.
		/// </summary>
		public MyResult ResetDeviceRangeStartValue(Guid targetId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut)
		{
			return _nodeInfo.ResetDeviceRangeStartValue(targetId, type, value, deviceRangeInOut);
		}
		/// <summary>
		/// Set FncardRelatedDeviceRanges
		/// </summary>
		public void ResetDeviceRangeAndDataExchange()
        {
			_nodeInfo.ResetFunctionCardDeviceRangeDataExchange();
		}
		/// <summary>
		/// Lets the caller check before setting a module's start value, so an edit that
		/// ResetDeviceRangeStartValue would refuse is not offered.
		/// </summary>
		public bool CanSetModuleDeviceRangeStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut)
		{
			return _nodeInfo.CanSetModuleDeviceRangeStartValue(rackId,moduleBase, deviceRangeInOut);
		}

		public bool CanSetFunctionCardDeviceRangeStartValue(DeviceRangeInOut deviceRangeInOut)
		{
			return _nodeInfo.CanSetFunctionCardDeviceRangeStartValue(deviceRangeInOut);
		}

		/// <summary>
		/// Get Cpu Register Range
		/// </summary>
		/// <param name="dataType">Register Type</param>
		public string GetDeviceRange(DataType dataType)
		{
			return _nodeInfo.GetDeviceRange(dataType);
		}

		public MyResult ResetDeviceRange(ModuleBase moduleBase)
		{
			return _nodeInfo.ResetDeviceRange(moduleBase);
		}
	}
}
