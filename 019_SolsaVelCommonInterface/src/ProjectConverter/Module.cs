using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.ProjectConverter
{
	/// <summary>
	/// One controller module entry with its input and output register windows. Address and length
	/// are kept as separate values for input and for output.
	/// </summary>
	public sealed class Module
	{
		/// <summary>
		/// Device number, 1 to (24 + 16 + 16 + 16 + 24),
		/// Which is the value assigned to the PLC FW, and 0 is invalid.
		/// </summary>
		public uint Number { get; set; }

		/// <summary>
		/// AH-based module status
		/// </summary>
		public AhModuleStatus Status { get; set; }

		/// <summary>
		/// CPU business ID code
		/// </summary>
		public ushort BID { get; set; }

		/// <summary>
		/// CPU sub-Id number
		/// </summary>
		public ushort SID { get; set; }

		/// <summary>
		/// Module name
		/// </summary>
		public string ModuleName { get; set; }

		/// <summary>
		/// Module ID
		/// </summary>
		public int ModuleId { get; set; }

		/// <summary>
		/// Synchronization code
		/// </summary>
		public uint SyncId { get; set; }

		/// <summary>
		/// Module Version
		/// </summary>
		public int ModuleVersion { get; set; }

		/// <summary>
		/// Input mode
		/// </summary>
		public DataType InputDataType { get; set; }

		/// <summary>
		/// Input address
		/// </summary>
		public uint InputAddress { get; set; }

		/// <summary>
		/// Input length
		/// </summary>
		public uint InputLength { get; set; }

		/// <summary>
		/// Output mode
		/// </summary>
		public DataType OutputDataType { get; set; }

		/// <summary>
		/// Output Address
		/// </summary>
		public uint OutputAddress { get; set; }

		/// <summary>
		/// Output length
		/// </summary>
		public uint OutputLength { get; set; }

		/// <summary>
		/// Description
		/// </summary>
		public string Comment { get; set; }
	}
}
