using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
	/// <summary>
	/// Provides basic information about a range of registers that a device supports.
	/// </summary>
	public interface IDeviceRangeInformation
	{
		/// <summary>
		/// Description.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// DataType
		/// </summary>
		DataType DataType { get; }

		/// <summary>
		/// Stating number for supported range.
		/// </summary>
		uint StartValue { get; }

		/// <summary>
		/// Address size for supported range.
		/// </summary>
		uint Size { get; }

		/// <summary>
		/// Number of actually supported addresses. 
		/// May be one less than Size for WordCount due to fill rules.
		/// Use this value for calculating high address.
		/// </summary>
		uint FillSize { get; }

		/// <summary>
		/// Number of WordCount addresses actually supported. 
		/// May be different from Size and FillSize due to fill rules.
		/// Use this value for calculating these values in its original format for 
		/// CR layout, IEC layout, etc., usually for displaying.
		/// </summary>
		uint WordCountFillSize { get; }
	}
}
