namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
	/// <summary>
	/// 乙太網狀態
	/// note: 程式中沒有實作完整, 未來的你, 若是需要完善 CIP 協定時, 可以參考這個
	/// </summary>
	public enum DLRNetworkStatusType : int
	{
		/// <summary>
		/// The normal.
		/// </summary>
		Normal = 0x00,
	}
}
