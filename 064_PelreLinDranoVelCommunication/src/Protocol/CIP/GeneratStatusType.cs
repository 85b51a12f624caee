namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
	/// <summary>
	/// CIP 回復狀態
	/// note: 程式中沒有實作完整, 未來的你, 若是需要完善 CIP 協定時, 可以參考這個
	/// </summary>
	public enum GeneratStatusType : byte
	{
		/// <summary>
		/// The success
		/// </summary>
		Success = 0x00,

		/// <summary>
		/// The path destination unknow
		/// </summary>
		PathDestinationUnknow = 0x05,

		/// <summary>
		/// The service not supported
		/// </summary>
		ServiceNotSupported = 0x08,

		/// <summary>
		/// The device state conflict
		/// </summary>
		DeviceStateConflict = 0x10,

		/// <summary>
		/// The not enough data
		/// </summary>
		NotEnoughData = 0x13,

		/// <summary>
		/// The too much data
		/// </summary>
		TooMuchData = 0x15,

		/// <summary>
		/// The invalid parameter
		/// </summary>
		InvalidParameter = 0x20,
	}
}
