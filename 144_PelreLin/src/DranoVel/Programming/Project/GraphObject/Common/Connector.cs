/*
 * Represents a named connector graph object holding an optional input connection point. It is
 * written as a connector element carrying the base graph info, a name attribute and, when one is
 * set, the input point.
 */
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Common
{
    public class Connector : BaseGraphObject, ILDObject, IFBDObject, ISFCObject
    {
        private string name;
        private ConnectionPointIn connectionIn;

        public Connector(string name,int localId)
        {
            this.name = name;
            LocalId = localId;
        }

        public string Name
        {
            get { return name; }
            set { name = value;  }
        }

        public ConnectionPointIn ConnectionIn
        {
            get { return connectionIn; }
            set { connectionIn = value; }
        }

        #region BaseGraphObject
        public override void AppendXml(XElement source)
        {
            XElement xCont = new XElement(PLCopenXMLTag.Connector);
            AppendBaseGraphObjectXmlInfo(xCont);
            // name must be non-null here, since XAttribute rejects a null value with
            // ArgumentNullException.
            xCont.Add(new XAttribute(PLCopenXMLTag.Name,name));
            if (connectionIn != null)
            {
                // The input point is written only when one has been assigned; a connector without
                // it still gets its element and its name.
                connectionIn.AppendXml(xCont);
            }
            source.Add(xCont);
        }

        public override void ParseXml(XElement source)
        {
        }
        #endregion BaseGraphObject
    }
}
