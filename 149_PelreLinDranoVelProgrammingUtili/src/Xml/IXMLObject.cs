/*
 * Declares AppendXml and ParseXml, each taking a LINQ to XML XElement.
 */
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Utility.Xml
{
    public interface IXMLObject
    {
        void AppendXml(XElement source);
        void ParseXml(XElement source);
    }
}
