namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
	using System;

	/// <summary>
	/// 運作狀態
	/// note: 程式中沒有實作完整, 未來的你, 若是需要完善 CIP 協定時, 可以參考這個
	/// </summary>
	[Flags]
	public enum ConfiguredStatusType : ushort
	{
		/// <summary>
		/// The selected flag values does not had this status
		/// </summary>
		No = 0x0000,

		/// <summary>
		/// The selected assembly object has been configured.
		/// </summary>
		Configured = 0x0004,
	}
}
