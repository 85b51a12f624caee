namespace EcEniEngine.EniGenerator
{
	/// <summary>
	/// Dependency container for AoE Mailbox Init Commands
	/// </summary>
	internal class EcDependencyAoeInitCommand 
	{
		/// <summary>
		/// Container for AoE Mailbox init commands 
		/// </summary>
		public EcInfoAoeInitCommand Information { get; set; }

		/// <summary>
		/// The timeout in ms. ENI value '0' leads to using the default values of the
		/// device, which means the XML segment must not be presented if the device 
		/// default settings shall be used
		/// </summary>
		public uint Timeout { get; set; }

		/// <summary>
		/// Constructor for AoE Mailbox init command dependency container
		/// </summary>
		/// <param name="info"></param>
		public EcDependencyAoeInitCommand(EcInfoAoeInitCommand info)
		{
			// Timeout is left at zero here, so the device default applies until it is set.
			this.Information = info;
		}


	} // public class EcDependencyAoEInitCommand
}
