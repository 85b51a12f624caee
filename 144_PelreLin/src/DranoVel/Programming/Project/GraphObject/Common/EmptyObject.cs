/*
 * Represents an empty graph object that carries no data of its own; AppendXml adds a bare element
 * under the EmptyObject tag to the parent.
 */
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Common
{
    /// <summary>
    /// <para>For PLCOpenXML.xsd : emptyObject.</para>
    /// </summary>
    public class EmptyObject : BaseGraphObject, ILDObject, IFBDObject, ISFCObject
    {
        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyObject"/> class.
        /// </summary>
        public EmptyObject()
        {
        }
        #endregion ctor

        #region BaseGraphObject
        public override void AppendXml(XElement source)
        {
            // Unlike the other graph objects, this one writes no base graph info such as the local
            // id, so the element has no attributes or children.
            XElement xEmpty = new XElement(PLCopenXMLTag.EmptyObject);
            source.Add(xEmpty);
        }

        public override void ParseXml(XElement source)
        {
        }
        #endregion BaseGraphObject
    }
}
