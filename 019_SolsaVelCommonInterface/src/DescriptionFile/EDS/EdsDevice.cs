/*
 * Identifies an EDS device by vendor code, product type, product code, and major and minor
 * revision. Equality compares all five fields, and Type always reports FileTypeCode.EDS.
 */
using SolsaVel.Define.Enum;
using System;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
	public sealed class EdsDevice : IEdsDevice
	{
		public FileTypeCode Type
		{
			get { return FileTypeCode.EDS; }
		}
		public ushort VendCode { get; set; }
		public ushort ProdType { get; set; }
		public ushort ProdCode { get; set; }
		public byte MajRev { get; set; }
		public byte MinRev { get; set; }
		/// <inheritdoc />
		public bool Equals(IEdsDevice edsDevice)
		{
			// A null argument compares unequal instead of throwing.
			if (edsDevice == null)
			{
				return false;
			}

			return this.VendCode == edsDevice.VendCode &&
				   this.ProdType == edsDevice.ProdType &&
				   this.ProdCode == edsDevice.ProdCode &&
				   this.MajRev == edsDevice.MajRev &&
				   this.MinRev == edsDevice.MinRev;
		}

		/// <summary>
		/// Runs the same five-field test as Equals, but takes raw values so no IEdsDevice object
		/// has to be built.
		/// </summary>
		public bool IsIdentical(ushort vendCode, ushort prodType, ushort prodCode, byte majRev, byte minRev)
		{
			return vendCode == this.VendCode &&
				   prodType == this.ProdType &&
				   prodCode == this.ProdCode &&
				   majRev == this.MajRev &&
				   minRev == this.MinRev;
		}
	}
}
