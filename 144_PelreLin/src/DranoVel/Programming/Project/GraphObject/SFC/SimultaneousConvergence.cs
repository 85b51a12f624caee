/*
 * Models the point where parallel branches of a sequential function chart join again, in the same
 * shape as the selection convergence: an observable list of incoming connections, one outgoing
 * connection, optional macro data, and inner and outer link records. List edits are reported as a
 * change of ConnectionInList through the handler attached in the constructor and moved over by the
 * setter. AppendXml emits the base attributes, IsCompilable, the outgoing connection, each
 * incoming connection in order and finally the macro.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.SFC
{
    public class SimultaneousConvergence : BaseGraphObject, ISFCObject, IConnectionPointIns
    {
        #region Private var
        private ConnectionPointOut connectionOut;
        private ObservableCollection<ConnectionPointIn> connectionInList = new ObservableCollection<ConnectionPointIn>();
        private Macro macro;
        #endregion
        /// <summary>
        /// Filled only through the link methods and returned by reference from the getters;
        /// AppendXml does not write them.
        /// </summary>
        private List<ConnectionPointIn> innerLinkItemList = new List<ConnectionPointIn>();
        private List<ConnectionPointOut> outterLinkItemList = new List<ConnectionPointOut>();

        public SimultaneousConvergence(int localId)
        {
            LocalId = localId;
            // Hooks the initial list; without this, adding an input before any list is assigned
            // would raise no ConnectionInList notification.
            connectionInList.CollectionChanged += ConnectionInList_CollectionChanged;
        }

        #region get/set
        public bool IsCompilable { get; set; }
        /// <summary>
        /// input ports for transition connection
        /// </summary>
        /// 
        public ObservableCollection<ConnectionPointIn> ConnectionInList
        {
            get
            {
                return connectionInList;
            }
            set
            {
                // Unhooking the old list stops it from raising notifications for this object once
                // it is replaced. The new list is then hooked in its place.
                if(connectionInList != null)
                {
                    connectionInList.CollectionChanged -= ConnectionInList_CollectionChanged;
                }
                connectionInList = value;
                connectionInList.CollectionChanged += ConnectionInList_CollectionChanged;
            }
        }

        /// <summary>
        /// output port for link connection
        /// </summary>
        /// 
        public ConnectionPointOut ConnectionOut
        {
            get
            {
                return connectionOut;
            }
            set
            {
                connectionOut = value;
            }
        }

        /// <summary>
        /// 宏指令解析資訊
        /// </summary>
        public Macro Macro
        {
            get
            {
                return macro;
            }
            set
            {
                macro = value;
            }
        }

        #endregion
        public override void AppendXml(XElement source)
        {
            XElement element = new XElement(PLCopenXMLTag.SimultaneousConvergence);
            // Forced on before the base helper so the element always gets a GlobalID attribute.
            IsUseGlobalId = true;

            AppendBaseGraphObjectXmlInfo(element);
            element.Add(new XAttribute("IsCompilable", this.IsCompilable));

            if (connectionOut != null)
            {
                connectionOut.AppendXml(element);
            }

            // Incoming points are written after the outgoing one, in list order; an empty list
            // adds no child.
            if (connectionInList.Count != 0)
            {
                foreach (ConnectionPointIn connectionInItem in this.connectionInList)
                {
                    connectionInItem.AppendXml(element);
                }
            }

            if (macro != null)
            {
                macro.AppendXml(element);
            }

            source.Add(element);
        }

        public override void ParseXml(XElement source)
        {

        }
        private void ConnectionInList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(ConnectionInList));
        }

        // After Paste step(base, container ..), 
        // the localID in innerPair need to change then to use in the same environment,
        // the linkInfo record is use for identify different link between inner/outer step,
        public Guid GetGuidForInnerLink(Guid ChildGuid, string localID)
        {
            // Records ChildGuid and localID as an input point and returns this join's own
            // GlobalId, leaving the child's guid untouched.
            innerLinkItemList.Add(new ConnectionPointIn()
            {
                GlobalId = ChildGuid,
                Expression = localID
            });

            return this.GlobalId;       // return BaseStepGuid
        }

        public void AddOuterLinkInfo(Guid ChildGuid, string localID)
        {
            // Each call adds a new outer record; nothing checks for an existing entry with the
            // same guid or local id.
            outterLinkItemList.Add(new ConnectionPointOut()
            {
                GlobalId = ChildGuid,
                Expression = localID
            });
        }

        public void AddInnerLinkInfo(Guid ChildGuid, string localID)
        {
            innerLinkItemList.Add(new ConnectionPointIn()
            {
                GlobalId = ChildGuid,
                Expression = localID
            });
        }

        public List<ConnectionPointIn> GetInnerItemList()
        {
            return innerLinkItemList;
        }

        public List<ConnectionPointOut> GetOuterItemList()
        {
            return outterLinkItemList;
        }
    }
}
