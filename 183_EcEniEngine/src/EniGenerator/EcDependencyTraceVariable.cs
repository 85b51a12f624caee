namespace EcEniEngine.EniGenerator
{
	/// <summary>
	/// Dependency container for process data trace variable
	/// </summary>
	internal class EcDependencyTraceVariable
	{
		/// <summary>
		/// Process Data Trace Variable Settings
		/// </summary>
		public EcConfigDeviceTraceVariable Settings { get; private set; }

		/// <summary>
		/// Generated trace variable bit offset in process data image
		/// </summary>
		public uint BitOffset { get; set; }

		/// <summary>
		/// Constructor for process data trace variable dependency container
		/// </summary>
		/// <param name="settings"></param>
		public EcDependencyTraceVariable(EcConfigDeviceTraceVariable settings)
		{
			// BitOffset stays zero until the offset is assigned by the caller.
			Settings = settings;
		}
	} // internal class EcDependencyTraceVariable
}
