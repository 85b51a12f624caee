/*
 * Holds a POU's SFC actions in an observable list and keeps a parallel list of each action's
 * variable, the owner link and event forwarding in step with it. Adding an action to ActionList
 * attaches it: its Owner is set, its ProjectModified is forwarded, and its ActionVar joins
 * ActionVarList. Removing an action detaches and disposes it. Every list change and every
 * forwarded action change raises this manager's ProjectModified. Name lookups ignore case, and the
 * XML writers wrap each action's own output in a single Actions element.
 */
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    /// <summary>
    /// NonShared means each MEF import gets its own instance, so two POUs never share one action
    /// list.
    /// </summary>
    [Export(typeof(ActionManager))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ActionManager : PelreLin.DranoVel.Programming.Utility.Xml.IXMLObject
    {
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        private ObservableCollection<SfcAction> actionList = new ObservableCollection<SfcAction>();
        private ObservableCollection<Variable> actionVarList = new ObservableCollection<Variable>();
        /// <summary>
        /// Tracks the actions that are currently attached. A Reset event (from Clear) carries no
        /// OldItems, so the handler uses this list to find what to detach.
        /// </summary>
        private List<SfcAction> wiredActions = new List<SfcAction>();

        /// <summary>
        /// Copied into each action only when it is attached. Setting Owner later does not update
        /// actions already in the list, so it should be set before actions are added.
        /// </summary>
        POU owner;

        public ActionManager()
        {
            actionList.CollectionChanged += ActionCollectionChanged;
        }

        public ObservableCollection<Variable> ActionVarList
        {
            get { return actionVarList; }
        }

        public ObservableCollection<SfcAction> ActionList
        {
            get { return actionList; }
        }

        public POU Owner
        {
            get
            {
                return owner;
            }
            set
            {
                owner = value;
            }
        }

        /// <summary>
        /// Does a linear, case-insensitive scan of ActionVarList and returns the first match. For
        /// example, "Step1_Act" finds a variable named "STEP1_ACT".
        /// </summary>
        public bool TryGetVariableByName(string varName, out Variable variable)
        {
            foreach(Variable var in actionVarList)
            {
                if(varName.EqualsIgnoreCase(var.Name))
                {
                    variable = var;
                    return true;
                }
            }
            variable = null;
            return false;
        }

        /// <summary>
        /// 是否有此Action動作
        /// </summary>
        public bool IsActionExist(string actionName)
        {
            if (actionList != null)
            {
                foreach (SfcAction action in actionList)
                {
                    // The first action whose name matches ignoring case wins, so duplicate names
                    // differing only in case cannot both be told apart here.
                    if (action.Name.EqualsIgnoreCase(actionName))
                        return true;
                }
            }
            return false;
        }

        public bool IsActionExist(Guid searchID)
        {
            if (actionList != null)
            {
                foreach (SfcAction action in actionList)
                {
                    // Matches by identity (GlobalId) rather than name, so it still finds an action
                    // after it has been renamed.
                    if (action.GlobalId.Equals(searchID))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same search as GetSFCActionItem(string), but reports success through the return value.
        /// On a miss, action is set to null.
        /// </summary>
        public bool TryGetActionByName(string name, out SfcAction action)
        {
            if(actionList != null)
            {
                foreach(SfcAction stepAction in actionList)
                {
                    if (stepAction.Name.EqualsIgnoreCase(name))
                    {
                        action = stepAction;
                        return true;
                    }


                }
            }
            action = null;
            return false;
        }

        /// <summary>
        /// 取得Action動作
        /// </summary>
        /// <param name="actionName">ActionBlock的動作名稱</param>
        public SfcAction GetSFCActionItem(string actionName)
        {
            if (actionList != null)
            {
                foreach (SfcAction action in actionList)
                {
                    if (action.Name.EqualsIgnoreCase(actionName))
                        return action;
                }
            }
            return null;
        }

        public SfcAction GetSFCActionItem(Guid searchID)
        {
            if (actionList != null)
            {
                foreach (SfcAction action in actionList)
                {
                    if (action.GlobalId.Equals(searchID))
                        return action;
                }
            }
            return null;
        }

        public void AppendCompileXml(XElement source)
        {
            // With no actions, nothing is added, so source never gets an empty Actions element.
            if (actionList.Count > 0)
            {
                XElement actions = new XElement(PLCopenXMLTag.Actions);
                foreach (SfcAction action in actionList)
                {
                    // Each action writes its compile form as a child of the one shared Actions
                    // element.
                    action.AppendCompileXml(actions);
                }
                source.Add(actions);
            }
        }
        public void AppendXml(XElement source)
        {
            if (actionList.Count > 0)
            {
                XElement actions = new XElement(PLCopenXMLTag.Actions);
                foreach (SfcAction action in actionList)
                {
                    action.AppendXml(actions);
                }
                source.Add(actions);
            }
        }

        /// <summary>
        /// Returns null rather than an empty element when there are no actions, so callers must
        /// check the result before adding it.
        /// </summary>
        public XElement AppendXml()
        {
            XElement actions = null;
            if (actionList.Count > 0)
            {

                actions = new XElement(PLCopenXMLTag.Actions);
                foreach (SfcAction action in actionList)
                {
                    action.AppendXml(actions);
                }
            }
            return actions;
        }


        public void ParseXml(XElement source)
        {
           
        }

        /// <summary>
        /// Keeps ActionVarList and each action's owner and event wiring in step with ActionList.
        /// Add, Remove, Replace and Reset (Clear) are handled; Move changes nothing here, but
        /// still raises ProjectModified.
        /// </summary>
        void ActionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // For Replace, the old items are detached here and the new ones are attached below, so
            // the old ActionVar leaves ActionVarList before the new one joins.
            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (SfcAction removeItem in e.OldItems)
                {
                    DetachAction(removeItem);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // The loop works over a copy because DetachAction removes items from wiredActions,
                // and changing a List while enumerating it throws. Everything still in actionList
                // is then attached again; after Clear, that is nothing.
                foreach (SfcAction removeItem in wiredActions.ToArray())
                {
                    DetachAction(removeItem);
                }
                foreach (SfcAction newItem in actionList)
                {
                    AttachAction(newItem);
                }
            }

            // This is not an else-if, so a Replace runs both the detach branch above and this
            // attach branch.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (SfcAction newItem in e.NewItems)
                {
                    AttachAction(newItem);
                }
            }

            // Raised with true for every change kind, including Move, which changes nothing else.
            if (ProjectModified != null)
            {
                ProjectModified(this, new ProjectModifiedEventArgs(true));
            }
        }

        void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            if (ProjectModified != null)
            {
                // Passes the original sender on, so listeners see the action that changed rather
                // than the manager.
                ProjectModified(sender, e);
            }
        }

        private void AttachAction(SfcAction newItem)
        {
            // Uses the owner as it is at attach time.
            newItem.Owner = owner;
            newItem.ProjectModified += ProjectModifiedEventHandler;
            actionVarList.Add(newItem.ActionVar);
            wiredActions.Add(newItem);
        }

        private void DetachAction(SfcAction removeItem)
        {
            removeItem.Owner = null;
            removeItem.ProjectModified -= ProjectModifiedEventHandler;
            actionVarList.Remove(removeItem.ActionVar);
            wiredActions.Remove(removeItem);
            // The action is disposed on every removal, including the old item in a Replace.
            removeItem.Dispose();
        }

    }
}
