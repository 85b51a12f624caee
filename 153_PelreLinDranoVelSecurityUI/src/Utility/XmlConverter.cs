/*
 * Converts objects to and from LINQ to XML elements using XmlSerializer for type T. ToXElement
 * serializes into memory with an empty namespace mapping, which leaves out the xsi and xsd
 * declarations, and then parses the text. FromXElement deserializes from the element's own reader.
 */
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Security.UI.Utility
{
    public static class XmlConverter
    {
        public static XElement ToXElement<T>(this object obj)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (TextWriter streamWriter = new StreamWriter(memoryStream))
                {
                    var xmlSerializer = new XmlSerializer(typeof(T));
                    var ns = new XmlSerializerNamespaces();
                    ns.Add("", "");
                    xmlSerializer.Serialize(streamWriter, obj, ns);
                    // The bytes are decoded as UTF-8, which matches the default encoding of a
                    // StreamWriter built on a stream.
                    return XElement.Parse(Encoding.UTF8.GetString(memoryStream.ToArray()));
                }
            }
        }

        public static T FromXElement<T>(this XElement xElement)
        {
            var xmlSerializer = new XmlSerializer(typeof(T));
            return (T)xmlSerializer.Deserialize(xElement.CreateReader());
        }
    }
}
