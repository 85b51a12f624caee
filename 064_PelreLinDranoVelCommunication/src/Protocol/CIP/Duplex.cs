namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
	/// <summary>
	/// The Duplex
	/// </summary>
	public enum Duplex : byte
	{
		/// <summary>
		/// The half
		/// </summary>
		Half = 0x00,

		/// <summary>
		/// The full
		/// </summary>
		Full = 0x02,
	}
}
