/*
 * Key made of vendor ID and product code. It can be built from raw numbers, an IEsiDevice, a
 * device holding one, or a network-view product entry. Equality, hashing and ordering use only
 * these two fields, so revision is ignored. Instances can key dictionaries or be sorted, vendor
 * first and then product code.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Interface.ProductList;
using System;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
	public class EsiVendorAndDevice : IEquatable<EsiVendorAndDevice>, IComparable<EsiVendorAndDevice>, IComparable
	{
		public EsiVendorAndDevice(uint vendorID, uint productCode)
		{
			this._vendorID = vendorID;
			this._productCode = productCode;
		}

		public EsiVendorAndDevice(IEsiDevice esiDevice)
			: this(esiDevice.VendorId, esiDevice.ProductCode)
		{

		}

		/// <summary>
		/// Goes through device.EsiDevice, so that value must be non-null or the chained constructor
		/// fails.
		/// </summary>
		public EsiVendorAndDevice(ESI.IDevice device)
			: this(device.EsiDevice)
		{

		}

		public EsiVendorAndDevice(IEsiNetworkViewProductInfo device)
			: this(device.VendorId, device.ProductCode)
		{

		}

		public uint VendorId
		{
			get { return this._vendorID; }
		}

		public uint ProductCode
		{
			get { return this._productCode; }
		}

		public override bool Equals(object obj)
		{
			var vAndD = obj as EsiVendorAndDevice;
			return vAndD != null && this.Equals(vAndD);
		}

		public bool Equals(EsiVendorAndDevice other)
		{
			// Dereferences other without checking for null. Equals(object) filters null out before
			// calling here.
			return (this._vendorID == other._vendorID && this._productCode == other._productCode);
		}

		public override int GetHashCode()
		{
			// Multiplies before adding, so swapped values usually hash differently. For example,
			// vendor 1 with product 2 usually hashes apart from vendor 2 with product 1.
			int hashCode = -350171465;
			hashCode = hashCode * -1521134295 + this._vendorID.GetHashCode();
			hashCode = hashCode * -1521134295 + this._productCode.GetHashCode();
			return hashCode;
		}

		public int CompareTo(object obj)
		{
			var other = obj as EsiVendorAndDevice;
			if (other != null)
				return this.CompareTo(other);
			// Any other object, including null, makes this instance sort first.
			return -1;
		}

		public int CompareTo(EsiVendorAndDevice other)
		{
			// Vendor ID decides first, so (2, 9) sorts before (3, 1). Only equal vendors go on to
			// compare product code.
			int result = this._vendorID.CompareTo(other.VendorId);
			if (result != 0)
				return result;

			result = this._productCode.CompareTo(other.ProductCode);
			if (result != 0)
				return result;

			return 0;
		}

		private uint _vendorID;
		private uint _productCode;
	}
}
