using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Base of object dictionary data types. The base serialize and deserialize do nothing, so a
    /// subclass that does not override them reads and writes nothing.
    /// </summary>
    public abstract class EcEsiInfoOdDataType
    {
        protected EcEsiInfoOdDataType(EcEsiInfoOd od)
        {
            Od = od;
            Properties = new List<EcEsiInfoOdProperty>();
        }

        public EcEsiInfoOd Od
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public uint BitSize
        {
            get; set;
        }

        public List<EcEsiInfoOdProperty> Properties
        {
            get; private set;
        }

        public override string ToString()
        {
            return Name;
        }

        public virtual void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator dtNode)
        {
        }

        public virtual void SerializeToXml(XmlWriter writer)
        {
        }
    }
}
