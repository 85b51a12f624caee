/*
 * Represents an error marker graph object with a text content. AppendXml writes an error element
 * carrying the base graph info, with the text as a content attribute.
 */
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Common
{
    /// <summary>
    /// <para>For PLCOpenXML.xsd : error.</para>
    /// </summary>
    public class Error : BaseGraphObject, ILDObject, IFBDObject, ISFCObject
    {
        #region Private Members
        /// <summary>
        /// Starts empty so that AppendXml can write the attribute before any text is set. Assigning
        /// null through Content makes XAttribute throw when the object is written.
        /// </summary>
        private string content = string.Empty;
        #endregion Private Members
        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="Error"/> class.
        /// </summary>
        public Error(int localId)
        {
            LocalId = localId;
        }
        #endregion ctor

        #region Public Properties
        public string Content
        {
            get { return content; }
            set { content = value; }
        }
        #endregion Public Properties

        #region BaseGraphObject
        public override void AppendXml(XElement source)
        {
            XElement xErr = new XElement(PLCopenXMLTag.Error);
            base.AppendBaseGraphObjectXmlInfo(xErr);
            // The text is stored as an attribute rather than as a CDATA child, as Comment does it,
            // so XML special characters in the text are escaped.
            xErr.Add(new XAttribute(PLCopenXMLTag.Content, content));
            source.Add(xErr);
        }

        public override void ParseXml(XElement source)
        {
        }
        #endregion BaseGraphObject
    }
}
