/*
 * Holds a mutable integer x/y point that can be shifted in place, copied, and written to or read
 * from XML. AppendXml adds a new position child element with X and Y attributes under the element
 * it is given. ParseXml instead reads those attributes from the element it is given, so callers
 * must pass the position element itself rather than its parent. Copies share no state with the
 * original because both fields are plain ints.
 */
using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using Newtonsoft.Json;

namespace SolsaVel.Programming.CFC.GraphicObject
{
    public class Position : IXMLObject
    {
        /// <summary>
        /// With two constructors, this attribute tells Newtonsoft.Json to build instances through
        /// this one, matching JSON properties to the x and y parameters.
        /// </summary>
        [JsonConstructor]
        public Position(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// 拷貝建構子
        /// </summary>
        /// <param name="copy"></param>
        public Position(Position copy)
        {
            x = copy.x;
            y = copy.y;
        }

        /// <summary>
        /// 座標 x
        /// </summary>
        public int X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// 座標 y
        /// </summary>
        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// 移動座標
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void Offset(int x, int y)
        {
            // Adds the deltas to the current values, so (3,4) offset by (2,-1) becomes (5,3).
            this.x += x;
            this.y += y;

        }

        public void AppendXml(XElement source)
        {
            //Position
            XElement xPosition = new XElement(PLCopenXMLTag.Position);

            xPosition.Add(new XAttribute(PLCopenXMLTag.X, Convert.ToString(x)));
            xPosition.Add(new XAttribute(PLCopenXMLTag.Y, Convert.ToString(y)));

            source.Add(xPosition);
        }

        public void ParseXml(XElement source)
        {
            // An absent attribute leaves the current coordinate unchanged.
            XAttribute attX = source.Attribute(PLCopenXMLTag.X);
            if (attX != null)
            {
                int parsedX;
                // When the text does not parse, TryParse sets the result to 0, so "abc" resets the
                // coordinate to 0 instead of keeping the old value.
                int.TryParse(attX.Value, out parsedX);
                x = parsedX;
            }

            XAttribute attY = source.Attribute(PLCopenXMLTag.Y);
            if (attY != null)
            {
                int parsedY;
                int.TryParse(attY.Value, out parsedY);
                y = parsedY;
            }
        }

        public Position DeepCopy()
        {
            return new Position(this);
        }

        public override string ToString()
        {
            // Prints the point as "(5,3)", for example.
            return string.Format("({0},{1})", x, y);
        }

        #region Variable

        private int x;
        private int y;

        #endregion
    }
}
