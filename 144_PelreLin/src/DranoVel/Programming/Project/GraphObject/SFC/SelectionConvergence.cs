/*
 * Models the point where alternative branches of a sequential function chart rejoin: several
 * incoming connections in an observable list, one outgoing connection and optional macro data.
 * Adding or removing entries in the list is reported as a change of ConnectionInList, and
 * replacing the list moves that subscription to the new one. It also keeps inner and outer link
 * records, each pairing a child GlobalId with a local id string, which the link methods fill and
 * the getters hand out. AppendXml writes the base attributes, IsCompilable, the outgoing
 * connection, every incoming connection in list order and the macro.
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
    public class SelectionConvergence : BaseGraphObject, ISFCObject, IConnectionPointIns
    {
        #region Private var
        private ConnectionPointOut connectionOut;
        private ObservableCollection<ConnectionPointIn> connectionInList = new ObservableCollection<ConnectionPointIn>();
        private Macro macro;
        #endregion

        /// <summary>
        /// Link records collected by the link methods. AppendXml never writes them, and nothing
        /// here removes or deduplicates entries.
        /// </summary>
        private List<ConnectionPointIn> innerLinkItemList = new List<ConnectionPointIn>();
        private List<ConnectionPointOut> outterLinkItemList = new List<ConnectionPointOut>();

        public SelectionConvergence(int localId)
        { 
            LocalId = localId;
            // Subscribed here because the list from the field initializer starts without the
            // handler; without this, edits to the initial list would raise no ConnectionInList
            // notification.
            connectionInList.CollectionChanged += ConnectionInList_CollectionChanged;
        }

        public bool IsCompilable { get; set; }

        #region get/set 
        /// <summary>
        /// input ports for transition connection
        /// </summary>
        /// 
        public ObservableCollection<ConnectionPointIn> ConnectionInList
        {
            get
            {
                return this.connectionInList;
            }
            set
            {
                // Detaching from the old list first keeps edits to a discarded list from still
                // raising notifications for this object.
                if(connectionInList != null)
                {
                    connectionInList.CollectionChanged -= ConnectionInList_CollectionChanged;
                }
                 
                this.connectionInList = value;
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
                return this.connectionOut;
            }
            set
            {
                this.connectionOut = value;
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
                this.macro = value;
            }
        }

        #endregion


        public override void AppendXml(XElement source)
        {
            XElement element =  new XElement(PLCopenXMLTag.SelectionConvergence);
            IsUseGlobalId = true;

            AppendBaseGraphObjectXmlInfo(element);
            // The attribute name is a literal rather than a PLCopenXMLTag constant. XAttribute
            // turns the bool into lowercase text, so true is written as "true".
            element.Add(new XAttribute("IsCompilable", this.IsCompilable));
            if (this.connectionOut != null)
            {
                this.connectionOut.AppendXml(element);
            }

            if(this.connectionInList.Count !=0)
            {
                foreach (ConnectionPointIn connectInItem in connectionInList)
                {
                    connectInItem.AppendXml(element);
                }
            }

            if(this.macro != null)
            {
                this.macro.AppendXml(element);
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
            // Each call appends a new input-point record whose GlobalId is ChildGuid and whose
            // Expression carries localID. It then returns this object's own GlobalId, not the
            // child's.
            innerLinkItemList.Add(new ConnectionPointIn()
            {
                GlobalId = ChildGuid,
                Expression = localID
            });

            return this.GlobalId;       // return BaseStepGuid
        }

        public void AddOuterLinkInfo(Guid ChildGuid, string localID)
        {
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
            // Returns the live list, not a copy, so changes made by the caller alter this object's
            // records.
            return innerLinkItemList;
        }

        public List<ConnectionPointOut> GetOuterItemList()
        {
            return outterLinkItemList;
        }
    }
}
