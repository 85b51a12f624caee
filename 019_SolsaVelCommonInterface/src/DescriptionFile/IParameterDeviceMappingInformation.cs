namespace SolsaVel.Common.Interface.DescriptionFile
{
	/// <summary>
	/// Provides additional information about a range of addresses a parameter supports.
	/// </summary>
	public interface IParameterDeviceMappingInformation : IDeviceRangeInformation
	{
		/// <summary>
		/// Parameter number where the device value should be written to.
		/// </summary>
		uint ParamN { get; }

		/// <summary>
		/// Actually starting bit offset. Only valid if all effective bits are available.
		/// </summary>
		uint? StartBit { get; }

		/// <summary>
		/// Actually supported bits. If EffectiveBits is NULL, some bit may not be available.
		/// </summary>
		uint? EffectiveBits { get; }
	}
}
