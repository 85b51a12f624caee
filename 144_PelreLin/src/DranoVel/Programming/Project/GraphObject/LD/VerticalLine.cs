/*
 * Represents a vertical line usable in both ladder and SFC diagrams. It holds no data of its own
 * and writes an empty element with no attributes or base info.
 */
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.LD
{
    public class VerticalLine : BaseGraphObject, ILDObject, ISFCObject
    {
        public VerticalLine()
        {
            
        }


        public override void AppendXml(XElement source)
        {
            XElement verticalLineElement = new XElement(PLCopenXMLTag.VerticalLine);
            source.Add(verticalLineElement);
        }

        public override void ParseXml(XElement source)
        {
        }
    }
}
