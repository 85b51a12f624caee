/*
 * Describes one link from a connection point to another graph object, identified by that object's
 * local id, with an optional formal parameter name and a list of route points. DeepCopy copies the
 * link target, the parameter and each point, using Position.DeepCopy for the points, and gives the
 * copy a new GlobalId. AppendXml writes a connection element with refLocalId and globalId
 * attributes, adds the formal parameter when set, and adds one position child per point in list
 * order.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Element
{
    /// <summary>
    /// Connection.
    /// </summary>
    public class Connection : IXMLObject
    {
        #region Private Members
        /// <summary>
        /// 註: PLCXMLIO所使用的part name不是平台上的part name，而是图形内与这个ConnectionPoint相连的其它图形的LocalID。
        /// <para>ex: 假设图形A.connectionPoint指向图形B，而图形B.connectionpoint又指向图形C，则connectionPoint-A这个物件其refLocalId就是图形B的localID。</para>
        /// <para>反之，图形B的connectionPoint-In.Connection物件其refLocalId则是图形A的localID；图形C的connectionPoint-In.Connection物件其refLocalId则是图形B的localID。</para>
        /// </summary>
        private int refLocalId;

        /// <summary>
        /// Empty means there is no formal parameter, and AppendXml then omits the attribute.
        /// </summary>
        private string formalParameter = string.Empty;
        /// <summary>
        /// A fresh Guid is made per instance and the copy constructor does not carry it over, so
        /// copies differ in GlobalId.
        /// </summary>
        private Guid globalId = Guid.NewGuid();
        /// <summary>
        /// Points are written in collection order, so reordering them changes the XML output.
        /// </summary>
        private ObservableCollection<Position> positionList = new ObservableCollection<Position>();
        #endregion Private Members

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="Connection"/> class.
        /// </summary>
        /// <param name="refLocalId"></param>
        public Connection(int refLocalId)
        {
            this.refLocalId = refLocalId;
        }

        public Connection(Connection copy)
        {
            refLocalId = copy.refLocalId;
            formalParameter = copy.formalParameter;
            // Each point is copied through Position.DeepCopy, so moving a point in the copy leaves
            // the source unchanged.
            var positions = copy.positionList.Select(position => position.DeepCopy()).ToList();
            positionList = new ObservableCollection<Position>(positions);
        }

        #endregion ctor

        #region Public Property
        /// <summary>
        /// 註: PLCXMLIO所使用的part name不是平台上的part name，而是图形内与这个ConnectionPoint相连的其它图形的LocalID。
        /// <para>ex: 假设图形A.connectionPoint指向图形B，而图形B.connectionpoint又指向图形C，则connectionPoint-A这个物件其refLocalId就是图形B的localID。</para>
        /// <para>反之，图形B的connectionPoint-In.Connection物件其refLocalId则是图形A的localID；图形C的connectionPoint-In.Connection物件其refLocalId则是图形B的localID。</para>
        /// </summary>
        public int RefLocalId
        {
            get { return refLocalId; }
            set { refLocalId = value; }
        }

        public string FormalParameter
        {
            get { return formalParameter; }
            set { formalParameter = value; }
        }

        public Guid GlobalId
        {
            get { return globalId; }
            set { globalId = value; }
        }

        #endregion Public Property
        public Connection DeepCopy()
        {
            return new Connection(this);
        }
        #region IXMLObject
        public void AppendXml(XElement source)
        {
            XElement xConn = new XElement(PLCopenXMLTag.Connection);
            // For example, a link to the object with local id 5 is written with a refLocalId
            // attribute value of "5".
            xConn.Add(new XAttribute(PLCopenXMLTag.RefLocalID, Convert.ToString(refLocalId)));
            xConn.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(globalId)));
            if (formalParameter != string.Empty)
            {
                xConn.Add(new XAttribute(PLCopenXMLTag.FormalParameter,formalParameter ));
            }
            foreach (var position in positionList)
            {
                position.AppendXml(xConn);
            }

            source.Add(xConn);
        }

        public void ParseXml(XElement source)
        {
        }
        #endregion IXMLOBject
    }
}
