/*
 * Equality comparer for hashed collections. It treats two devices as equal when product code,
 * revision number and vendor ID all match.
 */
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
	public class IEsiDeviceComparer : IEqualityComparer<IEsiDevice>
	{
		public bool Equals(IEsiDevice x, IEsiDevice y)
		{
			if (x.ProductCode == y.ProductCode &&
				x.RevisionNo == y.RevisionNo &&
				x.VendorId == y.VendorId)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Serves as the default hash function. 
		/// </summary>
		public int GetHashCode(IEsiDevice obj)
		{
			//object的GetHahsCode是Reference equal，因此要從obj取值
			if (obj == null)
			{ return 0; }

			// Devices that Equals matches always produce the same sum, because only the same three
			// fields feed it. A null object hashes to 0.
			return obj.ProductCode.GetHashCode() + obj.RevisionNo.GetHashCode() * 2 + obj.VendorId.GetHashCode() * 3;
		}
	}
}
