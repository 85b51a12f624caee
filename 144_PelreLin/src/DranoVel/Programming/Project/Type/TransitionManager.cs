using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    /// <summary>
    /// Transition Manager
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(TransitionManager))]
    public class TransitionManager : IXMLObject
    {
        /// <summary>
        /// POU
        /// </summary>
        private POU owner;

        /// <summary>
        /// transitionList
        /// </summary>
        private ObservableCollection<Transition> transitionList = new ObservableCollection<Transition>();

        /// <summary>
        /// transVarList
        /// </summary>
        private ObservableCollection<Variable> transVarList = new ObservableCollection<Variable>();

        /// <summary>
        /// Transitions currently hooked up by this manager.
        /// </summary>
        private List<Transition> attachedTransitions = new List<Transition>();

        /// <summary>
        /// Event of Project dirty
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// Initializes a new instance of the TransitionManager class.
        /// </summary>
        public TransitionManager()
        {
            // Hooking the handler here lets every later change to the transition list update the
            // variable list and raise ProjectModified.
            this.transitionList.CollectionChanged += this.TransCollectionChanged;
        }

        /// <summary>
        /// Gets TransVar List
        /// </summary>
        public ObservableCollection<Variable> TransVarList
        {
            get { return this.transVarList; }
        }

        /// <summary>
        /// Gets transitionList.
        /// </summary>
        public ObservableCollection<Transition> TransitionList
        {
            get { return this.transitionList; }
        }

        /// <summary>
        /// Gets or Sets Owner
        /// </summary>
        public POU Owner
        {
            get
            {
                return this.owner;
            }

            set
            {
                this.owner = value;
            }
        }

        /// <summary>
        /// Try get the specific variable.
        /// </summary>
        /// <param name="varName">The name of the variable to get.</param>
        /// <param name="variable">The variable.</param>
        /// <returns>The result.</returns>
        public bool TryGetVariableByName(string varName, out Variable variable)
        {
            // Names match ignoring case, so "Cond1" and "COND1" find the same variable; the first
            // match wins. varName is dereferenced, so a null name throws once the list is
            // non-empty.
            foreach (Variable var in transVarList)
            {
                if (varName.EqualsIgnoreCase(var.Name))
                {
                    variable = var;
                    return true;
                }
            }

            variable = null;
            return false;
        }

        /// <summary>
        /// Determines whether a transition with the specified name exists.
        /// </summary>
        /// <param name="transName">Name of the transition.</param>
        /// <returns>
        /// Result
        /// </returns>
        public bool IsTransitionExist(string transName)
        {
            if (this.transitionList != null)
            {
                foreach (Transition item in this.transitionList)
                {
                    // The match ignores case and returns on the first hit, so duplicate names
                    // differing only in case count as one.
                    if (item.Name.EqualsIgnoreCase(transName))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether a transition with the specified ID exists.
        /// </summary>
        /// <param name="searchID">searchID.</param>
        /// <returns>
        /// Result
        /// </returns>
        public bool IsTransitionExist(Guid searchID)
        {
            if (this.transitionList != null)
            {
                foreach (Transition item in this.transitionList)
                {
                    if (item.GlobalId.Equals(searchID))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 嘗試藉由 Name 取得 Transition。
        /// </summary>
        /// <param name="name">名稱值</param>
        /// <param name="transition">Transition</param>
        /// <returns>取得結果</returns>
        public bool TryGetTransitionByName(string name, out Transition transition)
        {
            if (transitionList != null)
            {
                foreach (Transition item in transitionList)
                {
                    // Gives the same result as GetTransitionItem(string), but reports success
                    // through the return value instead of a null item.
                    if (item.Name.EqualsIgnoreCase(name))
                    {
                        transition = item;
                        return true;
                    }
                }
            }

            transition = null;
            return false;
        }

        /// <summary>
        /// Gets the element item.
        /// </summary>
        /// <param name="transName">Name of the transition.</param>
        /// <returns>
        /// Transition
        /// </returns>
        public Transition GetTransitionItem(string transName)
        {
            if (this.TransitionList != null)
            {
                foreach (Transition item in this.transitionList)
                {
                    if (item.Name.EqualsIgnoreCase(transName))
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the element item.
        /// </summary>
        /// <param name="searchId">searchId.</param>
        /// <returns>
        /// Transition
        /// </returns>
        public Transition GetTransitionItem(Guid searchId)
        {
            if (this.TransitionList != null)
            {
                foreach (Transition item in this.transitionList)
                {
                    if (item.GlobalId.Equals(searchId))
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 產生 Compile 用 XML
        /// </summary>
        /// <param name="source">來源</param>
        public void AppendCompileXml(XElement source)
        {
            // An empty list adds no Transitions element at all, rather than an empty one.
            if (this.transitionList.Count != 0)
            {
                XElement xElement = new XElement(PLCopenXMLTag.Transitions);
                foreach (var trans in this.transitionList)
                {
                    trans.AppendCompileXml(xElement);
                }

                source.Add(xElement);
            }
        }

        /// <summary>
        /// 將現物輸出成 XML
        /// </summary>
        /// <param name="source">來源</param>
        public void AppendXml(XElement source)
        {
            if (transitionList.Count != 0)
            {
                XElement xElement = new XElement(PLCopenXMLTag.Transitions);
                foreach (var trans in this.transitionList)
                {
                    trans.AppendXml(xElement);
                }

                source.Add(xElement);
            }
        }

        /// <summary>
        /// Appends the XML.
        /// </summary>
        /// <returns>Element</returns>
        public XElement AppendXml()
        {
            // Returns null when there are no transitions, so callers must check before adding the
            // result.
            XElement xElement = null;

            if (this.transitionList.Count != 0)
            {
                xElement = new XElement(PLCopenXMLTag.Transitions);
                foreach (var trans in this.transitionList)
                {
                    trans.AppendXml(xElement);
                }
            }

            return xElement;
        }

        /// <summary>
        /// 解析 XML
        /// </summary>
        /// <param name="source">來源</param>
        public void ParseXml(XElement source)
        {
        }

        /// <summary>
        /// Event of TransitionList collection changed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void TransCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add, Remove, Replace and Reset keep transVarList, Owner and event wiring in step with
            // the transitions. Move falls through to the modified event alone.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (Transition item in e.NewItems)
                {
                    // An added transition takes the owner this manager holds at that moment.
                    // Setting Owner later does not reach transitions already in the list.
                    item.Owner = this.owner;
                    item.ProjectModified += this.ProjectModifiedEventHandler;
                    // transVarList mirrors transitionList: each transition contributes its
                    // TransVar here, so the two lists keep the same order of additions.
                    this.transVarList.Add(item.TransVar);
                    this.attachedTransitions.Add(item);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                // A removed transition is detached, its variable dropped and the item disposed, so
                // it must not be reused after it leaves the list.
                foreach (Transition item in e.OldItems)
                {
                    item.Owner = null;
                    item.ProjectModified -= this.ProjectModifiedEventHandler;
                    this.transVarList.Remove(item.TransVar);
                    this.attachedTransitions.Remove(item);
                    // Dispose runs last, after Owner, the event hookup and the variable have been
                    // released, so those steps still see a live item.
                    item.Dispose();
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (Transition item in this.attachedTransitions.ToArray())
                {
                    if (!this.transitionList.Contains(item))
                    {
                        item.Owner = null;
                        item.ProjectModified -= this.ProjectModifiedEventHandler;
                        this.transVarList.Remove(item.TransVar);
                        this.attachedTransitions.Remove(item);
                        item.Dispose();
                    }
                }
            }

            // Every collection change marks the project modified, including actions the branches
            // above do not handle.
            ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));
        }

        /// <summary>
        /// Event of ProjectModifiedEventHandler
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ProjectModifiedEventArgs"/> instance containing the event data.</param>
        private void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            // Events from individual transitions are forwarded with the original sender, so
            // listeners can tell which transition changed.
            ProjectModified?.Invoke(sender, e);
        }
    }
}
