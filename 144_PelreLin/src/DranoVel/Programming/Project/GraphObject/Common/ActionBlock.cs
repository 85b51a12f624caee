/*
 * Models an action block graph object that gathers a list of ActionGraphObject entries plus an
 * optional input connection point, and writes them to PLCopen XML. Callers create it with a local
 * id and manage its actions through AddAction, RemoveAction or RemoveActionByName. AppendXml then
 * writes the block element with the base graph info and its own attributes, followed by the input
 * point and each action in list order, under the given parent. GetAllChildsName exposes the action
 * references that are not empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Common
{
    /// <summary>
    /// <para>For PLCOpenXML.xsd : ActionBlock.</para>
    /// </summary>
    public class ActionBlock : BaseGraphObject, ILDObject, IFBDObject, ISFCObject, IConnectionPointIn
    {
        #region Private Members
        private bool negated;
        private int executionOrderId = 0;
        private ConnectionPointIn connectionIn;
        /// <summary>
        /// Insertion order is kept, and it becomes the order of the action elements in the XML
        /// output.
        /// </summary>
        private List<ActionGraphObject> actionList = new List<ActionGraphObject>();
        #endregion Private Members
        #region ctor

        public ActionBlock(int localId)
        {
            LocalId = localId;
        }
        #endregion ctor

        #region Public Properties
        public bool Negated
        {
            get { return negated; }
            set { negated = value; }
        }

        public int ExecutionOrderId
        {
            get { return executionOrderId; }
            set { executionOrderId = value; }
        }

        public ConnectionPointIn ConnectionIn
        {
            get { return connectionIn; }
            set { connectionIn = value; }
        }

        public IEnumerable<ActionGraphObject> ActionItems
        {
            get { return actionList; }
        }
        #endregion Public Properties

        /// <summary>
        /// Ignores an action the list already contains, so adding the same action twice writes it
        /// only once.
        /// </summary>
        public void AddAction(ActionGraphObject action)
        {
            if (!actionList.Contains(action))
            {
                actionList.Add(action);
            }
        }

        public void RemoveAction(ActionGraphObject action)
        {
            if (actionList.Contains(action))
            {
                actionList.Remove(action);
            }
        }

        public void RemoveActionByName(string name)
        {
            // This is a deferred query over actionList. It is copied with ToList before the loop,
            // because removing items while enumerating the live list would throw.
            var items = actionList.Where(obj => obj.Reference.EqualsIgnoreCase(name));
            if (items.Any())
            {
                foreach (var action in items.ToList())
                {
                    RemoveAction(action);
                }
            }
        }

        #region BaseGraphObject
        public override void AppendXml(XElement source)
        {
            XElement xActBlk=new XElement(PLCopenXMLTag.ActionBlock);

            base.AppendBaseGraphObjectXmlInfo(xActBlk);
            // Convert.ToString gives "True" or "False", and lowering it yields "true" or "false"
            // as the attribute value.
            xActBlk.Add(new XAttribute(PLCopenXMLTag.Negated,Convert.ToString(negated).ToLower()));
            xActBlk.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, Convert.ToString(executionOrderId)));
            if (connectionIn!=null)
            {
                connectionIn.AppendXml(xActBlk);
            }

            foreach (var action in actionList)
            {
                action.AppendXml(xActBlk);
            }

            source.Add(xActBlk);
        }

        /// <summary>
        /// Returns a lazy sequence of action references in list order, skipping null or empty ones.
        /// The list is read when the sequence is enumerated, not when the method is called.
        /// </summary>
        public IEnumerable<string> GetAllChildsName()
        {
            var items = this.ActionItems;
            return items?.Where(item => !string.IsNullOrEmpty(item.Reference)).Select(obj => obj.Reference);
        }

        public override void ParseXml(XElement source)
        {
        }
        #endregion BaseGraphObject
    }
}
