/*
 * Holds an x,y offset that connection points and actions keep as their relative position. It is
 * written as an element under the RelPosition tag with x and y attributes, and DeepCopy returns an
 * independent instance.
 */
using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Element
{
    public class RelPosition : IXMLObject
    {
        #region Private Members
        private int x;
        private int y;
        #endregion Private Members

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="RelPosition"/> class.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        public RelPosition(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Copies the two int coordinates, so the new instance shares no state with the source.
        /// </summary>
        public RelPosition(RelPosition copy)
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

        public RelPosition DeepCopy()
        {
            return new RelPosition(this);
        }
        #region IXMLObject
        public void AppendXml(XElement source)
        {
            XElement xRelPos=new XElement(PLCopenXMLTag.RelPosition);
            // For example, RelPosition(0,0), which ActionGraphObject uses by default, writes x and
            // y attribute values of "0".
            xRelPos.Add(new XAttribute(PLCopenXMLTag.X, Convert.ToString(x)));
            xRelPos.Add(new XAttribute(PLCopenXMLTag.Y,Convert.ToString(y)));
            source.Add(xRelPos);
        }

        public void ParseXml(XElement source)
        {
        }
        #endregion IXMLOBject
    }
}
