/*
 * Holds an absolute x,y point, such as a route point of a Connection, and writes it as a position
 * element with x and y attributes. Offset moves the point in place, and DeepCopy returns an
 * independent point.
 */
using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Element
{
    /// <summary>
    /// For PLCOpenXML.xsd : position.
    /// </summary>
    public class Position:IXMLObject
    {
        #region Private Members
        private int x;
        private int y;
        #endregion Private Members

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="Position"/> class.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        public Position(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Copies both coordinates by value, so later changes to either point do not affect the
        /// other.
        /// </summary>
        public Position(Position copy)
        {
            x = copy.x;
            y = copy.y;
        }
        #endregion ctor

        #region Public Properties
        public int X
        {
            get { return x; }
            set { x = value; }
        }

        public int Y
        {
            get { return y; }
            set { y = value; }
        }
        #endregion Public Properties

        /// <summary>
        /// Offset ths instance.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void Offset(int x, int y)
        {
            // Adds the deltas to the current coordinates; for example, (10,20) offset by (3,-5)
            // becomes (13,15).
            this.x += x;
            this.y += y;
        }

        #region IXMLObject
        public void AppendXml(XElement source)
        {
            XElement xPos = new XElement(PLCopenXMLTag.Position);
            // Coordinates are written as decimal text, so (13,15) gives x and y attribute values
            // of "13" and "15".
            xPos.Add(new XAttribute(PLCopenXMLTag.X, Convert.ToString(x)));
            xPos.Add(new XAttribute(PLCopenXMLTag.Y,Convert.ToString(y)));
            source.Add(xPos);
        }

        public void ParseXml(XElement source)
        {
        }
        #endregion IXMLOBject

        public Position DeepCopy()
        {
            return new Position(this);
        }

        public override string ToString()
        {
            // Formats the point as "(x,y)" with no spaces, for example "(13,15)".
            return string.Format("({0},{1})", X, Y);
        }
    }
}
