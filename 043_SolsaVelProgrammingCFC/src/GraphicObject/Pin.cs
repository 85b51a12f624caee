/*
 * Holds a pin's connection data in PLCopen XML form. ConnectionPointIn carries a relative
 * position, the Connection entries that feed it and an optional expression; ConnectionPointOut
 * carries a position and an expression. Connection refers to another object by local id, with an
 * optional formal parameter and a route of positions. Each type offers DeepCopy through its copy
 * constructor, and AppendXml adds one element under the given parent, with nested objects
 * appending their own children into it. BlockVariable.AppendXml calls the two point types when
 * they are set.
 */
namespace SolsaVel.Programming.CFC.GraphicObject
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;

    using Command;

    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.Tag.Type;

    using Newtonsoft.Json;

    using System.ComponentModel.DataAnnotations;
    using Common.Utility;

    public class ConnectionPointIn : PropertyObservable, IXMLObject
    {
        private RelPosition relPosition;
        private Guid globalId = Guid.NewGuid();
        private List<Connection> connectionList = new List<Connection>();
        private string expression = string.Empty;

        [JsonConstructor]
        public ConnectionPointIn()
        {

        }
        /// <summary>
        /// The position and connections are deep-copied and the GlobalId is kept, so the copy
        /// shares the source's id, while each copied Connection gets a new GlobalId from its own
        /// copy constructor.
        /// </summary>
        public ConnectionPointIn(ConnectionPointIn copy)
        {
            if( copy.relPosition != null)
            {
                relPosition = copy.relPosition.DeepCopy();
            }
            expression = copy.expression;

            var connectionList = copy.connectionList.Select(c => c.DeepCopy()).ToList();
            this.connectionList = new List<Connection>(connectionList.ToArray());

            globalId = copy.GlobalId;
        }
        public RelPosition RelPosition { get => relPosition; set => relPosition = value; }
        public string Expression { get => expression; set => expression = value; }
        public Guid GlobalId { get => globalId; set => globalId = value; }
        public ConnectionPointIn DeepCopy()
        {
            return new ConnectionPointIn(this);
        }

        #region IXmlObject
        public void AppendXml(XElement source)
        {
            XElement xe = new XElement(PLCopenXMLTag.ConnectionPointIn);
            // GlobalID is always written here, regardless of
            // BaseObjectSettings.IsSaveXmlUseGlobalId; the children follow in the order position,
            // connections, expression.
            xe.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(globalId)));
            if (relPosition != null)
            {
                relPosition.AppendXml(xe);
            }
            foreach (var connection in connectionList)
            {
                connection.AppendXml(xe);
            }
            // An empty expression writes no Expression element; otherwise the text goes into
            // CDATA, so characters such as < and & stay unescaped.
            if (expression!=string.Empty)
            {
                XElement cdata = new XElement(PLCopenXMLTag.Expression);
                cdata.Add(new XCData(expression));
                xe.Add(cdata);
            }

            source.Add(xe);
        }
        public void ParseXml(XElement source)
        {

        }
        #endregion
    }
    public class ConnectionPointOut : IXMLObject
    {
        private RelPosition relPosition;
        private Guid globalId = Guid.NewGuid();
        private string expression = string.Empty;

        [JsonConstructor]
        public ConnectionPointOut()
        {

        }
        /// <summary>
        /// Unlike ConnectionPointIn, the copy keeps its own freshly generated GlobalId instead of
        /// the source's; relPosition is deep-copied only when present.
        /// </summary>
        public ConnectionPointOut(ConnectionPointOut copy)
        {
            relPosition = copy.relPosition?.DeepCopy();
            expression = copy.expression;
        }
        public Guid GlobalId { get => globalId; set => globalId = value; }
        public RelPosition RelPosition { get => relPosition; set => relPosition = value; }
        public string Expression { get => expression; set => expression = value; }
        public ConnectionPointOut DeepCopy()
        {
            return new ConnectionPointOut(this);
        }

        #region IXmlObject
        public void AppendXml(XElement source)
        {
            XElement xe = new XElement(PLCopenXMLTag.ConnectionPointOut);
            xe.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(globalId)));
            if (relPosition != null)
            {
                relPosition.AppendXml(xe);
            }
            // As with the input point, an empty expression writes no Expression element.
            if ( expression != string.Empty)
            {
                XElement cdata = new XElement(PLCopenXMLTag.Expression);
                cdata.Add(new XCData(expression));
                xe.Add(cdata);
            }

            source.Add(xe);
        }
        public void ParseXml(XElement source)
        {

        }
        #endregion
    }
    public class Connection : IXMLObject
    {
        /// <summary>
        /// Local id of the object this connection refers to; 0 when built with the parameterless
        /// constructor.
        /// </summary>
        private int refLocalId;
        private string formalParameter = string.Empty;
        private Guid globalId = Guid.NewGuid();
        private ObservableCollection<Position> positionList = new ObservableCollection<Position>();

        [JsonConstructor]
        public Connection()
        {

        }
        public Connection(int refLocalId)
        {
            this.refLocalId = refLocalId;
        }

        /// <summary>
        /// Route positions are deep-copied, so moving them on the copy leaves the source route
        /// alone; GlobalId is not copied and stays newly generated.
        /// </summary>
        public Connection(Connection copy)
        {
            refLocalId = copy.refLocalId;
            formalParameter = copy.formalParameter;

            var positionList = copy.positionList.Select(position => position.DeepCopy()).ToList();
            this.positionList = new ObservableCollection<Position>(positionList);
        }

        public int RefLocalId { get => refLocalId; set => refLocalId = value; }
        public string FormalParameter { get => formalParameter; set => formalParameter = value; }
        public Guid GlobalId { get => globalId; set => globalId = value; }
        public Connection DeepCopy()
        {
            return new Connection(this);
        }

        #region IXmlObject
        public void AppendXml(XElement source)
        {
            XElement xe = new XElement(PLCopenXMLTag.Connection);
            // RefLocalID and GlobalID are always written and FormalParameter only when non-empty,
            // followed by one child per route position in list order.
            xe.Add(new XAttribute(PLCopenXMLTag.RefLocalID, Convert.ToString(refLocalId)));
            xe.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(globalId)));
            if (formalParameter != string.Empty)
            {
                xe.Add(new XAttribute(PLCopenXMLTag.FormalParameter, formalParameter));
            }
            foreach (var pos in positionList)
            {
                pos.AppendXml(xe);
            }

            source.Add(xe);
        }
        public void ParseXml(XElement source)
        {

        }
        #endregion
    }
}
