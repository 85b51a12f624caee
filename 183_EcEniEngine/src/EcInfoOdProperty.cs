using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.EniGenerator
{
    using EcEniEngine.Xml.Esi;

    internal class EcInfoOdProperty
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Desc { get; set; }

        public override string ToString()
        {
            return Name;
        }

        internal static void DeserializeXml(EcSerializationInfo serInfo, List<EcEsiInfoOdProperty> esiProperties, List<EcInfoOdProperty> propertyList)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && propertyList != null, "DeserializeXml: serInfo or propertyList is null!"))
                return;

            // A null list leaves the list unchanged.
            if (esiProperties == null)
                return;

            // Properties are appended in order; duplicate names are kept.
            foreach (EcEsiInfoOdProperty esiProperty in esiProperties)
            {
                propertyList.Add(new EcInfoOdProperty { Name = esiProperty.Name, Value = esiProperty.Value, Desc = esiProperty.Desc });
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
