namespace PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor
{
	/// <summary>
	/// The extended monitor sampling mode
	/// </summary>
	public enum ExtMonMode
	{
		Auto,
		Sync
	}

	/// <summary>
	/// The extended monitor sampling scheme
	/// </summary>
	public enum ExtMonSampMode
	{
		ECAT_Period,
		Task
	}

	/// <summary>
	/// The extended monitor sampling register type
	/// </summary>
	public enum ExtMonDataType : ushort
	{
		/// <summary>
		/// Numeric values are the wire codes, so they must not be renumbered.
		/// </summary>
		BOOL = 0,
		WORD = 0x01,

		DWORD = 0x02,
		REAL = 0x03,

		LWORD = 0x04,
		LREAL = 0x05,

		UINT = 0x06,
		UDINT = 0x07,
		ULINT = 0x08,
		DINT = 0x09,

		USINT = 0x0A,

		BYTE = 0x0B,

		SINT = 0x0C,

		INT = 0x0D,
		LINT = 0x0E,

		/// <summary>
		/// Time types start at 0x100, apart from the numeric codes.
		/// </summary>
		TIME = 0x100,
		TOD = TIME + 0x1,
		DATE = TIME + 0x2,
		DT = TIME + 0x3,

		/// <summary>
		/// 0xFFFF marks an unknown type that is read as 0.
		/// </summary>
		UNDEFINED = 0xFFFF,
	}


	/// <summary>
	/// This enum defines the register is base type/point/DUT
	/// </summary>
	public enum ExtMonExtendType : ushort
	{
		Base_Type = 0,
		Pointer = 1,
		DUT = 2
	}
}
