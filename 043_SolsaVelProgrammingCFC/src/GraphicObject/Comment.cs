using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using SolsaVel.Programming.CFC.Command;

namespace SolsaVel.Programming.CFC.GraphicObject
{
    /// <summary>
    /// A text comment on the CFC sheet, on its own or attached to the object named by Owner.
    /// </summary>
    public class Comment : BaseGraphObject, IFBDObject
    {
        private string content = string.Empty;
        private ProgramModified pProgramModified;

        public Comment(int localId, ProgramModified programModified)
        {
            this.LocalId = localId;
            this.pProgramModified = programModified;
        }

        /// <summary>
        /// Copies size, position and content; LocalId and Owner keep their defaults.
        /// </summary>
        public Comment(Comment copy)
        {
            this.Height = copy.Height;
            this.Width = copy.Width;
            this.GraphPosition = copy.GraphPosition.DeepCopy();
            this.content = copy.content;
            this.pProgramModified = copy.pProgramModified;
        }

        public IGraphObjWithComment Owner { get; set; }

        public string Content
        {
            get { return this.content; }
            set
            {
                this.content = value;
                this.OnPropertyChanged("Content");
            }
        }

        public ProgramModified ProjectModiied
        {
            get { return this.pProgramModified; }
            set { this.pProgramModified = value; }
        }

        public Comment DeepCopy()
        {
            return new Comment(this);
        }

        public override void AppendXml(XElement source)
        {
            XElement xComment = new XElement(PLCopenXMLTag.Comment);
            this.AppendBaseGraphObjectXmlInfo(xComment);
            XElement xContent = new XElement(PLCopenXMLTag.Content);
            xContent.Add(new XCData(this.content));
            xComment.Add(xContent);
            source.Add(xComment);
        }

        public override void ParseXml(XElement source)
        {
            this.ParseBaseGraphicObjectXmlInfo(source);
            XElement xContent = source.Elements().FirstOrDefault(e => e.Name.LocalName == PLCopenXMLTag.Content);
            this.content = xContent == null ? string.Empty : xContent.Value;
        }
    }
}
