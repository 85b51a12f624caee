namespace PelreLin.Designer.Application.Package.Common
{
	/// <summary>
	/// Values are positional after AHMotion, so inserting a member shifts the numbers of those
	/// after it.
	/// </summary>
	public enum DeviceProfile
	{
		/// <summary>
		/// Unknow
		/// </summary>
		None,
		/// <summary>
		/// AH主机种类
		/// </summary>
		AHMotion = 100,
		/// <summary>
		/// WJ系列(DVP15MC,DVP50MC,AS系列)（包括老版本中的DVP15MC-06,DVP50MC-06）
		/// </summary>
		WJMotion,
		/// <summary>
		/// Corner系列（包括VFDVH,QUAMEVIK,W3A)
		/// </summary>
		Corner,
		/// <summary>
		/// AS系列
		/// </summary>
		AS,
		/// <summary>
		/// DVPES3
		/// </summary>
		DVP,
		/// <summary>
		/// C2000系列 VFD-C2000Plus \ VFD-CH2000
		/// </summary>
		VFD_C2000,
		/// <summary>
		/// Profiles that the electronic cam managers of the Corner, DVP and AS series give their cams.
		/// </summary>
		DVP51XX,
		DVP24EH00R3,
		ASDA_A2_SNK_PROFILE
	}
}
