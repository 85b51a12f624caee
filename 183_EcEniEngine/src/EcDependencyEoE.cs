using System.Collections.Generic;
using System.Xml;

namespace EcEniEngine
{
	/// <summary>
	/// Master startup settings for the Ethernet over EtherCAT
	/// </summary>
	internal class EcDependencyEoE
	{
		/// <summary>
		/// Gets or sets the maximum number of EoE ports
		/// </summary>
		public uint MaxPorts
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the maximum number of ENI frames in ENI used for EoE communication
		/// </summary>
		public uint MaxFrames
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the maximum number of MAC addresses used in this frames
		/// </summary>
		public uint MaxMacs
		{
			get;
			set;
		}

		/// <summary>
		/// Initializes a new instance of the EcDependencyEoE class
		/// </summary>
		public EcDependencyEoE()
		{
			Init();
		}

		/// <summary>
		/// Re-initializes this setting with default values
		/// </summary>
		public void Init()
		{
			// One port with a limit of 100 frames and 100 MAC addresses are the defaults restored
			// by every call.
			MaxPorts = 1;
			MaxFrames = 100;
			MaxMacs = 100;
		}

		/// <summary>
		/// Generates the XML setting code for this master setting
		/// </summary>
		/// <param name="writer">Used XML writer</param>
		public void GenerateXml(XmlWriter writer)
		{
			writer.WriteStartElement("EoE");
			writer.WriteElementString("MaxPorts", MaxPorts.ToString());
			writer.WriteElementString("MaxFrames", MaxFrames.ToString());
			writer.WriteElementString("MaxMACs", MaxMacs.ToString());
			writer.WriteEndElement();
		}
	}
}
