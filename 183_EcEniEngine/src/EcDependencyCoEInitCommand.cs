/*
 * Wraps one configured CoE init command with a timeout and writes it as an InitCmd XML element.
 * The creator sets Timeout after construction, and GenerateXml reads every other field from
 * Information, so Information must be non-null before it is called.
 */
namespace EcEniEngine
{
	internal class EcDependencyCoEInitCommand : IEcDependencyInitCommand
	{
		public EcInfoCoEInitCommand Information { get; set; }

		public uint Timeout { get; set; }

		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="info">CoE init command information</param>
		public EcDependencyCoEInitCommand(EcInfoCoEInitCommand info)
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
			

			// Attributes must come before any child element, because XmlWriter rejects an
			// attribute once element content has started.
			writer.WriteOptionalBoolAttr("Fixed", Information.Fixed);
            writer.WriteOptionalBoolAttr("CompleteAccess", Information.CompleteAccess);

			foreach (var transition in Information.Transition)
			{
				writer.WriteElementString("Transition", EcTransitionTypeHelper.GetName(transition));
			}

			if (!string.IsNullOrEmpty(Information.Comment))
			{
				writer.WriteStartElement("Comment");
				writer.WriteCData(Information.Comment);
				writer.WriteEndElement();
			}

			// Timeout, Ccs, Index and SubIndex are written with plain ToString, so they appear in
			// decimal, while Data is written as hex.
			writer.WriteElementString("Timeout", Timeout.ToString());
			writer.WriteElementString("Ccs", Information.Ccs.ToString());
			writer.WriteElementString("Index", Information.Index.ToString());
			writer.WriteElementString("SubIndex", Information.SubIndex.ToString());
			if (Information.Data != null)
				writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Information.Data));

			writer.WriteEndElement();
		}
	}
}
