namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
	/// <summary>
	/// CI(Cntrol and Infotmation)P Mode Type
	/// </summary>
	public enum CipIPModeType : uint
	{
		/// <summary>
		/// 靜態IP
		/// </summary>
		Static = 0,

		/// <summary>
		/// BootP
		/// </summary>
		BOOTP = 1,

		/// <summary>
		/// DHCP
		/// </summary>
		DHCP = 2,
	}
}
