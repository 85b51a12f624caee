/*
 * Device range subtype that adds nothing to its base except a helper naming a module's reserved
 * range.
 */
using SolsaVel.Define.Enum;
using System;

namespace SolsaVel.Network.DeviceBase
{
	public sealed class ImplicitDeviceRangeInformation : DetailedDeviceRangeInformation
	{
		public ImplicitDeviceRangeInformation(Guid nodeId, Guid moduleId, int rackIndex, int slotIndex, string description, DataType dataType, uint startValue,
			uint size, uint fillSize, uint wordCountFillSize, bool useIecRepresentation) : base(nodeId, moduleId, rackIndex, slotIndex, description, dataType, startValue,
			size, fillSize, wordCountFillSize, useIecRepresentation)
		{
		}

		/// <summary>
		/// "ABC" gives "ABC (Reserved)". A null name gives " (Reserved)", because concatenation
		/// treats null as empty.
		/// </summary>
		public static string GetDescriptionForModule(string productName)
		{
			return productName + " (Reserved)";
		}
	}
}
