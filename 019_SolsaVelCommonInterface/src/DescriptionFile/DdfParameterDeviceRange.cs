/*
 * Holds a register range whose CPU start address and length come from numbered parameters. It
 * keeps those parameter numbers and the start-address field type beside the resolved start value
 * and size. Both fill sizes equal Size, and ToString prints an address range. A static helper
 * builds description text from a parameter value.
 */
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using System;

namespace SolsaVel.Common.Interface.DescriptionFile
{
	/// <summary>
	/// Parameter DDF Device Range
	/// </summary>
	public class DdfParameterDeviceRange : IDeviceRangeInformation
	{
		/// <summary>
		/// The argument order differs from the property order. paramN fills CpuStartAddressParamN
		/// and paramLenN fills LenParamN, with startValue between them. Since all three are uint,
		/// mixing them up still compiles.
		/// </summary>
		public DdfParameterDeviceRange(string description, DataType dataType, uint paramN, FieldType cpuStartAddressParamFieldType, uint startValue, uint paramLenN, uint size)
		{
			this.Description = description;
			this.DataType = dataType;
			this.CpuStartAddressParamFieldType = cpuStartAddressParamFieldType;
			this.CpuStartAddressParamN = paramN;
			this.LenParamN = paramLenN;
			this.StartValue = startValue;
			this.Size = size;
		}

		public string Description { get; }


		public FieldType CpuStartAddressParamFieldType { get; }

		public uint CpuStartAddressParamN { get; }

		public uint LenParamN { get; }

		public DataType DataType { get; }

		public uint StartValue { get; }

		public uint Size { get; }

		public uint FillSize
		{
			get { return this.Size; }
		}

		public uint WordCountFillSize
		{
			get { return this.Size; }
		}


		/// <summary>
		/// Reads param.Parameter.Name, so both param and its Parameter must be non-null.
		/// </summary>
		public static string GetDescription(IDdfParameterValue param)
		{
			return $"Parameter {param.Parameter.Name}";
		}


		/// <summary>
		/// Same three cases as DdfDeviceRange, with a different N/A text. Size 1 at StartValue 5
		/// prints only "X5".
		/// </summary>
		public override string ToString()
		{
			if (this.WordCountFillSize < 1)
			{
				return "N/A (WordCountFillSize is too small)";
			}
			else
			{
				var dataName = this.DataType.GetDisplayName();

				if (this.WordCountFillSize < 2)
				{
					return $"{dataName}{this.StartValue}";
				}
				else
				{
					return $"{dataName}{this.StartValue} - {dataName}{this.StartValue + this.WordCountFillSize - 1}";
				}
			}
		}
	}
}
