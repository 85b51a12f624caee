/*
 * Represents a free-text comment placed on a graph, with a size, a position, an owning object and
 * a text body. Setting Content raises a change notification for bound views, and DeepCopy builds a
 * new instance through the copy constructor. AppendXml writes the base graph info followed by the
 * text inside a CDATA content element.
 */
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Common
{
    /// <summary>
    /// <para>For PLCOpenXML.xsd : comment.</para>
    /// </summary>
    public class Comment : BaseGraphObject, ILDObject, IFBDObject, ISFCObject
    {
        #region Private Members
        private IGraphObjWithComment owner;//所屬的graph object.
        private string content = string.Empty;
        #endregion Private Members
        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="Comment"/> class.
        /// </summary>
        /// <param name="localId">The local identifier.</param>
        public Comment(int localId)
        {
            LocalId = localId;
        }

        /// <summary>
        /// Copies the size, position and text only; LocalId and Owner keep their defaults in the
        /// new instance.
        /// </summary>
        public Comment(Comment copy)
        {
            Height = copy.Height;
            Width = copy.Width;
            GraphPosition=copy.GraphPosition.DeepCopy();
            content = copy.content;
        }
        #endregion ctor


        #region Public Properties

        public IGraphObjWithComment Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        public string Content
        {
            get { return content; }
            set
            {
                content = value;
                RaisePropertyChanged("Content");
            }
        }
        #endregion Public Properties

        public Comment DeepCopy()
        {
            return new Comment(this);
        }
        #region BaseGraphObject
        public override void AppendXml(XElement source)
        {
            XElement xInline = new XElement(PLCopenXMLTag.Comment);
            base.AppendBaseGraphObjectXmlInfo(xInline);
            XElement xContent=new XElement(PLCopenXMLTag.Content);
            // CDATA keeps characters such as < and & in the text as written instead of escaping
            // them.
            xContent.Add(new XCData(content));
            xInline.Add(xContent);
            source.Add(xInline);
        }

        public override void ParseXml(XElement source)
        {
        }
        #endregion BaseGraphObject
    }
}
