/*
 * Models an SFC simultaneous divergence node, where one incoming connection point fans out to a
 * list of outgoing ones, with an optional macro. It is serialized as a SimultaneousDivergence
 * element. Separately, it records inner and outer link entries, each pairing a child Guid with a
 * local id string, and callers read these back through the getters. AppendXml does not write these
 * two lists.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.SFC
{
    public class SimultaneousDivergence : BaseGraphObject, ISFCObject, IConnectionPointIn
    {
        public SimultaneousDivergence(int localId)
        {
            LocalId = localId;
            // The node starts with a fixed height of 15; the width is left to the base class.
            Height = 15;
        }

        public bool IsCompilable { get; set; }

        private ConnectionPointIn connectionIn;

        public ConnectionPointIn ConnectionIn
        {
            get { return connectionIn; }
            set
            {
                SetProperty(ref this.connectionIn, value);
            }
        }
        private List<ConnectionPointOut> connectionOutList = new List<ConnectionPointOut>();

        public List<ConnectionPointOut> ConnectionOutList
        {
            get
            {
                return connectionOutList;
            }
            set
            {
                connectionOutList = value;
            }
        }

        private Macro macro;

        public Macro Macro
        {
            get { return macro; }
            set { macro = value; }
        }

        public override void AppendXml(XElement source)
        {
            XElement stepElement = new XElement(PLCopenXMLTag.SimultaneousDivergence);
            // Set before AppendBaseGraphObjectXmlInfo runs, so that call sees the flag as true
            // whenever this node is serialized.
            IsUseGlobalId = true;
            AppendBaseGraphObjectXmlInfo(stepElement);
            // A bool passed directly to XAttribute is written as lowercase "true" or "false".
            stepElement.Add(new XAttribute("IsCompilable", IsCompilable));

            if (connectionIn != null)
                connectionIn.AppendXml(stepElement);

            // Outgoing points are written in list order; an empty list writes none.
            if (connectionOutList.Count > 0)
            {
                foreach (var item in connectionOutList)
                {
                    item.AppendXml(stepElement);
                }
            }
            if (macro != null)
            {
                macro.AppendXml(stepElement);
            }
            source.Add(stepElement);
        }

        public override void ParseXml(XElement source)
        {
        }

        private List<ConnectionPointIn> innerLinkItemList = new List<ConnectionPointIn>();
        private List<ConnectionPointOut> outterLinkItemList = new List<ConnectionPointOut>();


        /// <summary>
        /// Records an inner link the same way AddInnerLinkInfo does, and also returns this node's
        /// GlobalId to the caller. There is no duplicate check, so repeated calls add repeated
        /// entries.
        /// </summary>
        public Guid GetGuidForInnerLink(Guid ChildGuid, string localID)
        {
            this.innerLinkItemList.Add(new ConnectionPointIn() { GlobalId = ChildGuid, Expression = localID });
            return this.GlobalId;
        }

        public void AddOuterLinkInfo(Guid ChildGuid, string localID)
        {
            this.outterLinkItemList.Add(new ConnectionPointOut() { GlobalId = ChildGuid, Expression = localID });
        }

        public void AddInnerLinkInfo(Guid ChildGuid, string localID)
        {
            this.innerLinkItemList.Add(new ConnectionPointIn() { GlobalId = ChildGuid, Expression = localID });
        }

        /// <summary>
        /// Both getters return the live lists, not copies, so changes a caller makes show up in
        /// this node.
        /// </summary>
        public List<ConnectionPointIn> GetInnerItemList()
        {
            return this.innerLinkItemList;
        }

        public List<ConnectionPointOut> GetOuterItemList()
        {
            return this.outterLinkItemList;
        }
    }
}
