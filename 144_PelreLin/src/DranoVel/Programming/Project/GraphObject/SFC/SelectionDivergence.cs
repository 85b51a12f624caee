/*
 * Models the point where a sequential function chart splits into alternative branches: one
 * incoming connection, a plain list of outgoing connections and optional macro data. It also keeps
 * inner and outer link records, built by the link methods. AppendXml writes the base attributes,
 * IsCompilable, the incoming connection, each outgoing connection in list order and then the
 * macro, skipping whatever is absent.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.SFC
{
    public class SelectionDivergence : BaseGraphObject, ISFCObject, IConnectionPointIn
    {
        #region Private var
        private List<ConnectionPointOut> connectionOutList = new List<ConnectionPointOut>();
        private ConnectionPointIn connectionIn;
        private Macro macro;
        #endregion

        private List<ConnectionPointIn> innerLinkItemList = new List<ConnectionPointIn>();
        private List<ConnectionPointOut> outterLinkItemList = new List<ConnectionPointOut>();

        public SelectionDivergence(int localId)
        {
            LocalId = localId;
            // Only Height is preset, to 15; Width stays 0 unless the caller sets it.
            this.Height = 15;
        }

        #region get/set 
        /// <summary>
        /// AppendXml writes this as an IsCompilable attribute, so false becomes "false"; nothing
        /// else here reads it.
        /// </summary>
        public bool IsCompilable { get; set; }

        /// <summary>
        /// input port for link connection
        /// </summary>
        /// 
        public ConnectionPointIn ConnectionIn
        {
            get
            {
                return this.connectionIn;
            }
            set
            {
                SetProperty(ref connectionIn, value);
            }
        }

        /// <summary>
        ///  output ports for transition connection
        /// </summary>
        /// 
        public List<ConnectionPointOut> ConnectionOutList
        {
            get
            {
                return connectionOutList;
            }
            // Unlike the convergence types, this is a plain List, so adding or removing outputs
            // raises no change notification. The setter also swaps the reference without
            // notifying.
            set
            {
                connectionOutList = value;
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
            XElement element = new XElement(PLCopenXMLTag.SelectionDivergence);
            // Must come before AppendBaseGraphObjectXmlInfo, which writes GlobalID only while this
            // flag is true. The flag remains true after the export.
            IsUseGlobalId = true;

            AppendBaseGraphObjectXmlInfo(element);
            element.Add(new XAttribute("IsCompilable", this.IsCompilable));

            if (this.connectionIn != null)
            {
                this.connectionIn.AppendXml(element);
            }

            if (this.connectionOutList.Count != 0)
            {
                foreach (ConnectionPointOut connectoutItem in this.connectionOutList)
                {
                    connectoutItem.AppendXml(element);
                }
            }

            if (this.macro != null)
            {
                this.macro.AppendXml(element);
            }


            source.Add(element);
        }

        public override void ParseXml(XElement source)
        {
        }

        // After Paste step(base, container ..), 
        // the localID in innerPair need to change then to use in the same environment,
        // the linkInfo record is use for identify different link between inner/outer step,
        public Guid GetGuidForInnerLink(Guid ChildGuid, string localID)
        {
            // Appends an input-point record carrying ChildGuid as GlobalId and localID as
            // Expression, then returns this divergence's own GlobalId. AddInnerLinkInfo records
            // the same thing but returns nothing.
            innerLinkItemList.Add(new ConnectionPointIn()
            {
                GlobalId = ChildGuid,
                Expression = localID
            });

            return this.GlobalId;       // return BaseStepGuid
        }

        public void AddOuterLinkInfo(Guid ChildGuid, string localID)
        {
            // Outer records use ConnectionPointOut with the same GlobalId and Expression pairing.
            // Repeated calls with the same values add duplicate entries.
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
            // Hands out the live internal list rather than a copy.
            return innerLinkItemList;
        }

        public List<ConnectionPointOut> GetOuterItemList()
        {
            return outterLinkItemList;
        }
    }
}
