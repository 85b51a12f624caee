using System.Xml.XPath;
using System.Xml;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
	/// <summary>
	/// <para>Data from the EtherCAT Slave Controller Information SubBlock of the Slave Information Interface.</para>
	/// <note type="caution">For now only 3 values are supported.</note>
	/// </summary>
    public class EcEsiEsc
    {
		/// <summary>
		/// Gets or sets the value written to the ESC register 0400(hex).
		/// </summary>
        public uint? WatchdogMultiplier { get; set; }
        
		/// <summary>
		/// Gets or sets the value written to the ESC register 0410(hex).
		/// </summary>
        public uint? PdiWatchdog { get; set; }
        
		/// <summary>
		/// Gets or sets the value written to the ESC register 0420(hex).
		/// </summary>
        public uint? SmWatchdog { get; set; }

		/// <summary>
		/// Deserializes XML document into EcEsiEsc.
		/// </summary>
        /// <param name="serInfo">The ESI serialization information. Used to report deserialize errors.</param>
		/// <param name="deviceNode">The XML fragment describing the instance of EcEsiEsc.</param>
		/// <returns>
		/// Returns an instance of EcEsiEsc that is deserialized from an XML fragment.
		/// </returns>
		public static EcEsiEsc DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator deviceNode)
		{
			// A null deviceNode is asserted in DeserializeEscXml, which leaves all three registers
			// null.
			if (Logger.InternalError.AssertArgument(serInfo != null, "EcEsiEsc.DeserializeXml: serInfo is null."))
				return null;

			EcEsiEsc esiEsc = new EcEsiEsc();
			esiEsc.DeserializeEscXml(serInfo, deviceNode);

			return esiEsc;
		}

		/// <summary>
		/// Serializes the current instance of EcEsiEsc to the given instance of XmlWriter.
		/// </summary>
		/// <param name="writer">The instance of XmlWriter to be used for serialization.</param>
		public void SerializeXml(XmlWriter writer)
		{
			if (Logger.InternalError.AssertArgument(writer != null, "EcEsiEsc.SerializeXml: writer is null."))
				return;

			SerializeEscToXml(writer);
		}

		/// <summary>
		/// Deserializes an xml node to populate this instance.
		/// </summary>
		/// <param name="serInfo">The ESI serialization information. Used to report deserialize errors.</param>
		/// <param name="escNode">The node to use for deserialization.</param>
		private void DeserializeEscXml(EcEsiSerializationInfo serInfo, XPathNavigator escNode)
		{
			if (Logger.InternalError.AssertArgument(serInfo != null, "EcEsiInfoSlave.DeserializeEscXml: serInfo is null."))
				return;

			if (Logger.InternalError.AssertArgument(escNode != null, "EcEsiInfoSlave.DeserializeEscXml: escNode is null."))
				return;

			XPathNavigator escChildNav = escNode.SelectSingleNode("Reg0400");
			if (escChildNav != null)
			{
				// ParseHexInt reports failure as uint.MaxValue; that value is stored as well as
				// reported.
				WatchdogMultiplier = EcXmlUtility.ParseHexInt(serInfo, escChildNav);

				if (WatchdogMultiplier == uint.MaxValue)
				{
					EcXmlUtility.ReportEsiError(serInfo, escChildNav, "ESC.Reg0400");
				}
			}

			escChildNav = escNode.SelectSingleNode("Reg0410");
			if (escChildNav != null)
			{
				PdiWatchdog = EcXmlUtility.ParseHexInt(serInfo, escChildNav);

				if (PdiWatchdog == uint.MaxValue)
				{
					EcXmlUtility.ReportEsiError(serInfo, escChildNav, "ESC.Reg0410");
				}
			}

			escChildNav = escNode.SelectSingleNode("Reg0420");
			if (escChildNav != null)
			{
				SmWatchdog = EcXmlUtility.ParseHexInt(serInfo, escChildNav);

				if (SmWatchdog == uint.MaxValue)
				{
					EcXmlUtility.ReportEsiError(serInfo, escChildNav, "ESC.Reg0420");
				}
			}
		}

		/// <summary>
		/// Serializes this instance of EcEsiEsc to xml.
		/// </summary>
		/// <param name="writer">The writer instance to serialize to.</param>
		private void SerializeEscToXml(XmlWriter writer)
		{
			// The ESC element is always written, even empty when no register is set.
			writer.WriteStartElement("ESC");
			if (WatchdogMultiplier != null)
			{
				// Written in decimal, while the reader uses ParseHexInt.
				writer.WriteElementString("Reg0400", WatchdogMultiplier.ToString());
			}
			if (PdiWatchdog != null)
			{
				writer.WriteElementString("Reg0410", PdiWatchdog.ToString());
			}
			if (SmWatchdog != null)
			{
				writer.WriteElementString("Reg0420", SmWatchdog.ToString());
			}
			writer.WriteEndElement();
		}
    }
}
