namespace EcEniEngine.EniGenerator
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Dependency container for AoE Mailbox Init Commands
	/// </summary>
	internal class EcDependencyMailboxAoe
	{
		/// <summary>
		/// Bit flags for the AoE present enum
		/// </summary>
		[Flags] // this enum has to be exported as bitmask
		public enum AoePresentFlag
		{
			/// <summary>
			/// MAC Address present flag. Enabled if set
			/// </summary>
			EMacAddress = 1 << 0,
			/// <summary>
			/// IP Address present flag. Enabled if set
			/// </summary>
			EIpAddress = 1 << 1,
			/// <summary>
			/// Subnetmask present flag. Enabled if set
			/// </summary>
			ESubnetMask = 1 << 2,
			/// <summary>
			/// Default Gateway present flag. Enabled if set
			/// </summary>
			EDefaultGateway = 1 << 3,
			/// <summary>
			/// DSN Server IP Address present flag. Enabled if set
			/// </summary>
			EDnsServerIpAddress = 1 << 4,
			/// <summary>
			/// DSN Name present flag. Enabled if set
			/// </summary>
			EDnsName = 1 << 5,
			/// <summary>
			/// Timestamp present flag. Enabled if set
			/// </summary>
			ETimestamp = 1 << 16,
		}

		/// <summary>
		/// Container for AoE Mailbox init commands 
		/// </summary>
		public EcInfoMailboxAoe Information { get; set; }

		/// <summary>
		/// Dependency list of init commands
		/// </summary>
		public List<EcDependencyAoeInitCommand> AoEInitCommands { get; set; }

		/// <summary>
		/// AmsNetId
		/// </summary>
		public Byte[] NetId { get; set; }
		
		/// <summary>
		/// Userdefined Flag for AmsNetId generation
		/// </summary>
		public Boolean UserdefinedNetId { get; set; }

		/// <summary>
		/// Constructor for AoE Mailbox dependency container
		/// </summary>
		/// <param name="info"></param>
		public EcDependencyMailboxAoe(EcInfoMailboxAoe info)
		{
			this.Information = info;
			this.AoEInitCommands = new List<EcDependencyAoeInitCommand>();
		}

		/// <summary>
		/// Generate the dependency list of the AoE Mailbox init commands
		/// </summary>
		public void Update()
		{
			// The list is rebuilt from scratch on every call, so repeated calls do not duplicate
			// commands.
			AoEInitCommands.Clear();
			
			// The NetId is only derived from the physical address when the device generates its
			// own id and the user has not set one; otherwise any existing NetId is left untouched,
			// including null.
			if (Information.GenerateOwnNetId == true)
			{
				if (UserdefinedNetId == false)
				{
					// Because this runs on every Update, a changed physical address yields a new
					// NetId unless UserdefinedNetId is set.
					NetId = EcEniSlaveAoe.GenerateDefaultNetId(Information.Configuration.Settings.PhysAddr);
				}
			}

			foreach (EcInfoAoeInitCommand command in Information.AoEInitCommands)
			{
				// Each wrapper starts with Timeout zero, which per its property comment means the
				// device default is used.
				EcDependencyAoeInitCommand dependencyCommand = new EcDependencyAoeInitCommand(command);
				AoEInitCommands.Add(dependencyCommand);
			}
		}


	} // public class EcDependencyMailboxAoe
}
