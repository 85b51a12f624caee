/*
 * Holds a mutable integer x/y pair and writes it as a relPosition child element with X and Y
 * attributes under the element it is given. The copy constructor and DeepCopy give an independent
 * instance, since both fields are plain ints.
 */
using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using Newtonsoft.Json;

namespace SolsaVel.Programming.CFC.GraphicObject
{
    public class RelPosition : IXMLObject
    {
        /// <summary>
        /// With two constructors, this attribute tells Newtonsoft.Json to build instances through
        /// this one, binding the JSON x and y values to these parameters.
        /// </summary>
        [JsonConstructor]
        public RelPosition(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// 拷貝建構子
        /// </summary>
        /// <param name="copy"></param>
        public RelPosition(RelPosition copy)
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

        public RelPosition DeepCopy()
        {
            // Changing X or Y on the returned copy leaves this instance untouched.
            return new RelPosition(this);
        }

        public void AppendXml(XElement source)
        {
            //RelPosition
            XElement xRelPosition = new XElement(PLCopenXMLTag.RelPosition);

            xRelPosition.Add(new XAttribute(PLCopenXMLTag.X, Convert.ToString(x)));
            xRelPosition.Add(new XAttribute(PLCopenXMLTag.Y, Convert.ToString(y)));

            // Each call adds another child, so calling it twice on the same parent writes two
            // relPosition elements.
            source.Add(xRelPosition);
        }

        public void ParseXml(XElement source) { }

        #region Variable

        private int x;
        private int y;

        #endregion
    }
}
