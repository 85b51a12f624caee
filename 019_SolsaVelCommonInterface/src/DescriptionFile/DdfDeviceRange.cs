/*
 * Holds one fixed register range with its description and module name, and renders it as address
 * text. No fill rule shrinks this range.
 */
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using System;

namespace SolsaVel.Common.Interface.DescriptionFile
{
	/// <summary>
	/// Default Parameter DDF Device Range
	/// </summary>
	public class DdfDeviceRange : IDeviceRangeInformation
	{
		public DdfDeviceRange(string description, DataType dataType, uint startValue, uint size, string moduleName)
		{
			this.Description = description;
			this.DataType = dataType;
			this.StartValue = startValue;
			this.Size = size;
			this.ModuleName = moduleName;
		}

		public string Description { get; }

		public string ModuleName { get; }

		public DataType DataType { get; }

		public uint StartValue { get; }

		public uint Size { get; }

		/// <summary>
		/// Returns Size unchanged, so every address in the range counts.
		/// </summary>
		public uint FillSize
		{
			get { return this.Size; }
		}

		public uint WordCountFillSize
		{
			get { return this.Size; }
		}


		/// <summary>
		/// The text depends only on WordCountFillSize: 0 gives the N/A text, 1 gives one address,
		/// and more gives an inclusive range. For example, display name X, StartValue 100 and Size
		/// 8 give "X100 - X107".
		/// </summary>
		public override string ToString()
		{
			if (this.WordCountFillSize < 1)
			{
				return "N/A (Size too small)";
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
