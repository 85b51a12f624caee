/*
 * Wraps one EoE init command and writes it as an InitCmd element with Fixed, its transitions, an
 * optional CDATA comment, Timeout and hex Data; unlike the CoE wrapper it writes no
 * CompleteAccess, Ccs, Index or SubIndex.
 */
namespace EcEniEngine
{
	internal class EcDependencyEoEInitCommand : IEcDependencyInitCommand
	{
		public EcInfoEoEInitCommand Information { get; set; }

		public uint Timeout { get; set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="info">EoE init command information</param>
		public EcDependencyEoEInitCommand(EcInfoEoEInitCommand info)
		{
			Information = info;
		}

		public IEcInfoInitCommand GetInformation()
		{
			return Information;
		}

		public void GenerateXml(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("InitCmd");

			writer.WriteOptionalBoolAttr("Fixed", Information.Fixed);
			foreach (var transition in Information.Transition)
			{
				writer.WriteElementString("Transition", EcTransitionTypeHelper.GetName(transition));
			}

			// A null or empty comment leaves the Comment element out entirely.
			if (!string.IsNullOrEmpty(Information.Comment))
			{
				writer.WriteStartElement("Comment");
				writer.WriteCData(Information.Comment);
				writer.WriteEndElement();
			}

			writer.WriteElementString("Timeout", Timeout.ToString());
			// Null Data leaves the Data element out instead of writing an empty one.
			if (Information.Data != null)
				writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Information.Data));

			writer.WriteEndElement();
		}
	}
}
