namespace SolsaVel.Common.Interface.ProjectConverter
{
	/// <summary>
	/// A rack record from the hardware information block; all fields are plain values with no
	/// checks.
	/// </summary>
	public sealed class Rack
	{
		/// <summary>
		/// Rack device number
		/// </summary>
		public ushort Number { get; set; }

		/// <summary>
		/// Rack ID
		/// If the HW check code is DEMO, the value is 0xFFFF.
		/// </summary>
		public ushort RackId { get; set; }

		/// <summary>
		/// Rack abbreviation name
		/// </summary>
		public string AbbrName { get; set; }

		/// <summary>
		/// Rack remark
		/// </summary>
		public string Comment { get; set; }
	}
}
