namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
	/// <summary>
	/// 產品類型（定義在 CIP 裡面）
	/// </summary>
	public enum CipProductType : ushort
	{
		/// <summary>
		/// 通用設備
		/// </summary>
		GenericDevice = 0,

		/// <summary>
		///交流驅動器
		/// </summary>
		ACDrive = 2,

		/// <summary>
		/// 馬達保護
		/// </summary>
		MotorOverload = 3,

		/// <summary>
		/// 極限開關
		/// </summary>
		LimitSwitch = 4,

		/// <summary>
		/// 一般用途的離散 IO
		/// </summary>
		GeneralPurposeDiscreteIO = 7,

		/// <summary>
		/// 通訊適配器
		/// </summary>
		CommunicationsAdapter = 12,

		/// <summary>
		/// 可編程控制器
		/// </summary>
		PLC = 14,

		/// <summary>
		/// 直流驅動器
		/// </summary>
		DCDrive = 19,
	}
}
