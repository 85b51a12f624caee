/*
 * Stores the page size and the scaling for the three graphic languages, each starting at x 0 and y
 * 1, and writes them as one coordinate info element. The page size is written directly as an
 * element with x and y. Each language instead gets its own element wrapping a scaling element.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.Header
{
    public class CoordinateInfo : IXMLObject
    {
        private Scaling pageSize = new Scaling(0, 1);
        private Scaling ld = new Scaling(0, 1);
        private Scaling fbd = new Scaling(0, 1);
        private Scaling sfc = new Scaling(0, 1);

        public CoordinateInfo()
        {

        }

        public Scaling PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        public Scaling LD
        {
            get { return ld; }
            set { ld = value; }
        }

        public Scaling FBD
        {
            get { return fbd; }
            set { fbd = value; }
        }

        public Scaling SFC
        {
            get { return sfc; }
            set { sfc = value; }
        }

        /// <summary>
        /// With the defaults, the output is a page size of x "0" y "1", followed by fbd, ld and sfc
        /// elements, each holding a scaling of x "0" y "1". This order is fixed here and does not
        /// follow the property order.
        /// </summary>
        public void AppendXml(XElement source)
        {
            XElement coordinateNode = new XElement(PLCopenXMLTag.CoordinateInfo);
            XElement pageNode = new XElement(PLCopenXMLTag.PageSize);
            pageNode.Add(new XAttribute(PLCopenXMLTag.X, System.Convert.ToString(pageSize.X)));
            pageNode.Add(new XAttribute(PLCopenXMLTag.Y, System.Convert.ToString(pageSize.Y)));

            coordinateNode.Add(pageNode);
            AppendGraphScalingXML(PLCopenXMLTag.fbd, this.fbd, coordinateNode);
            AppendGraphScalingXML(PLCopenXMLTag.ld, this.ld, coordinateNode);
            AppendGraphScalingXML(PLCopenXMLTag.sfc, this.sfc, coordinateNode);
            source.Add(coordinateNode);

        }

        public void ParseXml(XElement source)
        {

        }

        /// <summary>
        /// The element name comes from the caller, so the same helper builds all three language
        /// entries.
        /// </summary>
        private void AppendGraphScalingXML(string name, Scaling graphScaling, XElement coordinateNode)
        {
            XElement GraphElement = new XElement(name);
            XElement scalingElement = new XElement(PLCopenXMLTag.Scaling);
            scalingElement.Add(new XAttribute(PLCopenXMLTag.X, System.Convert.ToString(graphScaling.X)));
            scalingElement.Add(new XAttribute(PLCopenXMLTag.Y, System.Convert.ToString(graphScaling.Y)));
            GraphElement.Add(scalingElement);
            coordinateNode.Add(GraphElement);
        }


        /// <summary>
        /// A mutable pair of integers. Because the properties return the instance itself, changing
        /// X or Y on a returned object changes what AppendXml writes.
        /// </summary>
        public class Scaling
        {
            public Scaling(int x, int y)
            {
                X = x;
                Y = y;
            }
            public int X { get; set; }
            public int Y { get; set; }
        }
    }
}
