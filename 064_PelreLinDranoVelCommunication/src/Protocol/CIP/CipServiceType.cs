namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
	/// <summary>
	/// Cip 命令類型（定義在 CIP 裡面）
	/// note: 程式中沒有實作完整, 未來的你, 若是需要完善 CIP 協定時, 可以參考這個
	/// </summary>
	public enum CipServiceType : byte
	{
		/// <summary>
		/// 取得全部屬性
		/// </summary>
		GetAttributeAll = 0x01,

		/// <summary>
		/// 取得單一結構
		/// </summary>
		GetAttributeSingle = 0x0E,

		/// <summary>
		/// Constant value = 0x10
		/// 設定單一屬性
		/// </summary>
		SetAttributeSingle = 0x10,

		/// <summary>
		/// 要求 PLC 開啟 UDP Port 49152 (0xc000) 專門進行IO資料傳輸.
		/// Constant value = 0x54
		/// </summary>
		ForwardOpen = 0x54,

		/// <summary>
		/// 要求 PLC 關閉 UDP Port 49152 (0xc000).
		/// Constant value = 0x4E
		/// </summary>
		ForwardClose = 0x4E,

		/// <summary>
		/// Constant value = 0xD4
		/// </summary>
		ForwardOpenRely = 0xD4,

		/// <summary>
		/// Constant value = 0xCE
		/// </summary>
		ForwardCloseReply = 0xCE,

		/// <summary>
		/// 取得全部屬性的回復
		/// </summary>
		GetAttributeAllReply = 0x81,

		/// <summary>
		/// 取得單一屬性的回復
		/// </summary>
		GetAttributeSingleReply = 0x8E,

		/// <summary>
		/// 設定單一屬性的回復
		/// </summary>
		SetAttributeSingleReply = 0x90,
	}
}
