using System.Collections.Generic;
using System.Xml;

namespace EcEniEngine
{
	#region EtherCAT depedency master eoe

	#endregion
	/// <summary>
	/// Represents master initialization commands for supporting master settings
	/// </summary>
	internal class EcDependencyMaster
	{

		/// <summary>
		/// ENI device configuration of the master
		/// </summary>
		public EcConfigDevice Configuration
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the the settings about managed mailbox protocols
		/// </summary>
		public EcDependencyMailboxStates MailboxStates
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the the EoE supporting master settings
		/// </summary>
		public EcDependencyEoE EoE
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the master initialization commants for supporting master settings
		/// </summary>
		public List<EcDependencyInitCommand> InitCommands
		{
			get;
			protected set;
		}

		/// <summary>
		/// Instantinates a new ENI EtherCAT device depency object
		/// </summary>
		public EcDependencyMaster(EcConfigDevice cfg)
		{
			// The configuration may be null here; a null configuration keeps the default of 3
			// retries, but later XML generation dereferences Configuration and its Settings
			// without checks.
			Configuration = cfg;
			//
			// Init master init commands
			//
			InitCommands = new List<EcDependencyInitCommand>();
			uint retries = 3;
			if(cfg != null && cfg.Settings != null) {
				retries = cfg.Settings.InitCmdsRetries;
			}
			foreach(EcDependencyInitCommand cmd in EcDependencyInitCommand.CreatePredefinedMasterInitCmds(retries)) {
				InitCommands.Add(cmd);
			}
		}

		/// <summary>
		/// Update master depedency settings depending on stored configuration settings
		/// </summary>
		public void Update()
		{
			// Without stored settings the current init commands are kept unchanged rather than
			// cleared.
			if(Configuration == null || Configuration.Settings == null) {
				return;
			}
			//
			// Init master init commands
			//
			InitCommands.Clear();
			foreach(EcDependencyInitCommand cmd in EcDependencyInitCommand.CreatePredefinedMasterInitCmds(Configuration.Settings.InitCmdsRetries)) {
				InitCommands.Add(cmd);
			}
		}

		/// <summary>
		/// Generates the XML code for the master info section
		/// </summary>
		/// <param name="writer">Used XML writer</param>
		private void GenerateConfigMasterInfo(XmlWriter writer)
		{
			writer.WriteStartElement("Info");
			writer.WriteStartElement("Name");
			writer.WriteCData(Configuration.Description);
			writer.WriteEndElement();
			// The destination is always the broadcast address written as twelve hex digits.
			writer.WriteElementString("Destination", "ffffffffffff");
			// Without a source MAC address the broadcast address is written as the source too.
			writer.WriteElementString("Source", Configuration.SourceMacAddress != null ? EcXmlUtility.ToHexBinary(Configuration.SourceMacAddress) : "ffffffffffff");
			// Settings must be non-null here, because the frame type is read from them without a
			// check.
			writer.WriteElementString("EtherType", Configuration.Settings.EtherTypeUdp? "0008" : "a488");
			writer.WriteEndElement();
		}

		/// <summary>
		/// Generates the code for the master init commands in the ENI file
		/// </summary>
		/// <param name="writer">Used XML writer</param>
		private void GenerateConfigMasterInitCmds(XmlWriter writer)
		{
			writer.WriteStartElement("InitCmds");
			foreach(EcDependencyInitCommand cmd in InitCommands) {
				cmd.GenerateXml(Configuration, writer, "InitCmd");
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Generates the XML code for this EtherCAT master device
		/// </summary>
		/// <param name="writer">Used XML writer</param>
		public void GenerateXml(XmlWriter writer)
		{
			// Child order follows the call order: Info, optional mailbox states, optional EoE,
			// init commands, then properties.
			writer.WriteStartElement("Master");
			GenerateConfigMasterInfo(writer);
			// Mailbox states and EoE are emitted only when set, so leaving them null omits their
			// elements entirely.
			if(MailboxStates != null) {
				MailboxStates.GenerateXml(writer);
			}
			if(EoE != null) {
				EoE.GenerateXml(writer);
			}
			GenerateConfigMasterInitCmds(writer);
			GenerateMasterProperties(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Generates the XML code for special EtherCAT master properties
		/// </summary>
		/// <param name="writer">Used XML writer</param>
		private void GenerateMasterProperties(XmlWriter writer)
		{
			EcConfigMasterSettings setting = Configuration.Settings.Properties;
			// An empty or absent property set writes no Properties element at all, not an empty
			// one.
			if(setting == null || setting.Properties.Count == 0) {
				return;
			}
			writer.WriteStartElement("Properties");
			foreach(EcMasterProperty prop in setting.Properties) {
				writer.WriteStartElement("Property");
				writer.WriteStartElement("Name");
				// WriteValue escapes the name and value as element text, unlike the CDATA used for
				// the master name.
				writer.WriteValue(prop.Name);
				writer.WriteEndElement();
				writer.WriteStartElement("Value");
				writer.WriteValue(prop.Value);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
