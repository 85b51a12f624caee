using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using SolsaVel.Common.Utility;

namespace SolsaVel.Programming.CFC.GraphicObject
{
    /// <summary>
    /// Base of the CFC blocks and variables: ids, size and position, written and read as the
    /// attributes and Position child that each subclass's XML element begins with.
    /// </summary>
    public abstract class BaseGraphObject : PropertyObservable, IBaseGraphObject
    {
        private Position graphPosition = new Position(0, 0);

        public int LocalId { get; set; }

        public Guid GlobalId { get; set; } = Guid.NewGuid();

        public int Height { get; set; }

        public int Width { get; set; }

        public Position GraphPosition
        {
            get { return this.graphPosition; }
            set
            {
                this.graphPosition = value;
                this.OnPropertyChanged("GraphPosition");
            }
        }

        /// <summary>
        /// Compile flag: false leaves the object out of the compiled program.
        /// </summary>
        public bool IsEnable { get; set; }

        protected void AppendBaseGraphObjectXmlInfo(XElement element)
        {
            element.Add(new XAttribute(PLCopenXMLTag.LocalID, Convert.ToString(this.LocalId)));
            element.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(this.GlobalId)));
            element.Add(new XAttribute(PLCopenXMLTag.Width, this.Width));
            element.Add(new XAttribute(PLCopenXMLTag.Height, this.Height));
            this.GraphPosition.AppendXml(element);
        }

        protected void ParseBaseGraphicObjectXmlInfo(XElement element)
        {
            int value;
            Guid guid;
            if (int.TryParse((string)element.Attribute(PLCopenXMLTag.LocalID), out value))
            {
                this.LocalId = value;
            }
            if (Guid.TryParse((string)element.Attribute(PLCopenXMLTag.GlobalID), out guid))
            {
                this.GlobalId = guid;
            }
            if (int.TryParse((string)element.Attribute(PLCopenXMLTag.Width), out value))
            {
                this.Width = value;
            }
            if (int.TryParse((string)element.Attribute(PLCopenXMLTag.Height), out value))
            {
                this.Height = value;
            }
            XElement position = element.Element(PLCopenXMLTag.Position);
            if (position != null)
            {
                var graphPosition = new Position(0, 0);
                graphPosition.ParseXml(position);
                this.graphPosition = graphPosition;
            }
        }

        public abstract void AppendXml(XElement source);

        public abstract void ParseXml(XElement source);
    }
}
