using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    public class EcEsiInfoOdProperty
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Desc { get; set; }

        public override string ToString()
        {
            return Name;
        }

        internal static void DeserializeXml(EcEsiSerializationInfo serInfo, List<EcEsiInfoOdProperty> propertyList, XPathNodeIterator propertiesNodeIt)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && propertyList != null, "DeserializeXml: serInfo or propertyList is null!"))
                return;

            // A null iterator leaves the list unchanged.
            if (propertiesNodeIt == null)
                return;

            // Properties are appended in document order; duplicate names are kept.
            while (propertiesNodeIt.MoveNext())
            {
                EcEsiInfoOdProperty p = new EcEsiInfoOdProperty();
                p.DeserializeXml(serInfo, propertiesNodeIt.Current);
                propertyList.Add(p);
            }
        }

		// throws
        private void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator propertyNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && propertyNode != null, "DeserializeXml: serInfo or propertyNode is null!"))
                return;

            XPathNavigator n = propertyNode.SelectSingleNode("Name");
            this.Name = n.Value;

            // Value and Desc are optional and stay null when absent; the writer omits them then.
            n = propertyNode.SelectSingleNode("Value");
            if (n != null)
            {
                this.Value = n.Value;
            }

            n = propertyNode.SelectSingleNode("Desc");
            if (n != null)
            {
                this.Desc = n.Value;
            }
        }

        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("Property");
            writer.WriteElementString("Name", Name);
            if (Value != null)
                writer.WriteElementString("Value", Value);
            if (Desc != null)
                writer.WriteElementString("Desc", Desc);
            writer.WriteEndElement();
        }
    }
}
