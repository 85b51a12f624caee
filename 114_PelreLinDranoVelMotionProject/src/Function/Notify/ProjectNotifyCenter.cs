/*
 * Gathers change notifications from a MotionProject and re-raises them through four events:
 * project modification, variable rename, variable property change and variable removal. The
 * constructor forwards the project's ProjectModified and watches the axis worksheet list. Each
 * worksheet added to that list gets handlers on its current variables and on its variable
 * collection, so later additions are wired too and removals raise VariableDeleted. Worksheets
 * already in the list when the center is built are not hooked, so the center must exist before
 * worksheets are added for their variables to be tracked. Rename and property handlers are
 * attached through weak-event helpers rather than direct subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Motion.Project.Function.Notify
{
    /// <summary>
    /// Carries a variable rename: Scope and Owner say where the variable lives, and the two names
    /// give the value before and after the change. When built by VarNameChanged, Owner is the
    /// variable's worksheet name.
    /// </summary>
    public class VarModifiedEventArgs : EventArgs
    {
        #region Property

        /// <summary>
        ///     Gets a Scope. </summary>
        public Scope Scope
        {
            get
            {
                return scope;
            }
        }

        /// <summary>
        ///     Gets a Owner. </summary>
        public string Owner
        {
            get
            {
                return owner;
            }
        }

        /// <summary>
        ///     Gets a OldVarName. </summary>
        public string OldVarName
        {
            get
            {
                return oldVarName;
            }
        }

        /// <summary>
        ///     Gets a NewVarName. </summary>
        public string NewVarName
        {
            get
            {
                return newVarName;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        ///     Initializes a new instance of the VarModifiedEventArgs class. </summary>
        /// <param name="scope"></param>
        /// <param name="owner"></param>
        /// <param name="oldVarName"></param>
        /// <param name="newVarName"></param>
        public VarModifiedEventArgs(Scope scope, string owner, string oldVarName, string newVarName)
        {
            this.scope = scope;
            this.owner = owner;
            this.oldVarName = oldVarName;
            this.newVarName = newVarName;
        }

        #endregion

        #region private field

        private Scope scope;

        private string owner;

        private string oldVarName;

        private string newVarName;

        #endregion
    }

    /// <summary>
    /// Carries the variable whose property changed and that property's name, as taken from
    /// PropertyChangedEventArgs.
    /// </summary>
    public class VariableModifiedEventArgs : EventArgs
    {
        #region Property

        /// <summary>
        ///     Gets a Variable. </summary>
        public Variable Variable
        {
            get
            {
                return variable;
            }
        }

        /// <summary>
        ///     Gets a PropertyName. </summary>
        public string PropertyName
        {
            get
            {
                return propertyName;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        ///     Initializes a new instance of the VariableModifiedEventArgs class. </summary>
        /// <param name="variable"></param>
        /// <param name="propertyName"></param>
        public VariableModifiedEventArgs(Variable variable, string propertyName)
        {
            this.variable = variable;
            this.propertyName = propertyName;
        }

        #endregion

        #region private field

        private Variable variable;

        private string propertyName;

        #endregion
    }

    public class ProjectNotifyCenter
    {
        #region event

        /// <summary>
        /// Re-raised unchanged, including the original sender, from the project's own
        /// ProjectModified.
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// Raised for renames of tracked variables, passing through the sender of the variable's
        /// rename event.
        /// </summary>
        public event EventHandler<VarModifiedEventArgs> VarModified;

        /// <summary>
        /// Raised for any PropertyChanged on a tracked variable, whatever the property.
        /// </summary>
        public event EventHandler<VariableModifiedEventArgs> VariableModified;

        /// <summary>
        /// Raised with the removed variable as sender and empty arguments.
        /// </summary>
        public event EventHandler VariableDeleted;

        #endregion

        #region constructor

        /// <summary>
        ///     Initializes a new instance of the ProjectNotifyCenter class. </summary>
        /// <param name="project"></param>
        public ProjectNotifyCenter(MotionProject project)
        {
            this.project = project;
            // A direct subscription, so the project holds a reference to this center for as long
            // as the handler stays attached.
            this.project.ProjectModified += new EventHandler<ProjectModifiedEventArgs>(ProjectModifiedTrigger);
    
            project.AxesVarManager.AxesVarWorkSheetList.CollectionChanged += AxesVarWorkSheetListCollectionChanged;
        }

        #endregion

        #region private function

        private void ProjectModifiedTrigger(object sender, ProjectModifiedEventArgs args)
        {
            // Null-conditional invoke: with no subscribers the notification is simply dropped.
            ProjectModified?.Invoke(sender, args);
        }

        private void AttachWeakEventVariableBinding(Variable variable, Scope scope)
        {
            GenericWeakEventHandler.Register<Variable, ProjectNotifyCenter, NameChangedEventArgs>(variable,
                 (source, eventHandler) => { source.VariableNameChanged += eventHandler; },
                 (source, eventHandler) => { source.VariableNameChanged -= eventHandler; },
                 this,
                 (ProjectNotifyCenter Listener, object sender, NameChangedEventArgs eventArgs)
                     => { Listener.VarNameChanged(scope, variable, sender, eventArgs); });
            UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<PropertyChangedEventArgs>(variable, "PropertyChanged", Variable_PropertyChanged);
        }

        private void AttachWeakEventVariablesInAxesVarWorkSheet(AxesVarWorkSheet worksheet)
        {
            if(worksheet != null)
            {
                // Hooks variables already present in a newly added worksheet; each lambda captures
                // its own loop variable, so a rename reports the variable that actually changed,
                // with Global scope.
                foreach (Variable xVariable in worksheet.VariableWorkSheet)
                {
                    GenericWeakEventHandler.Register<Variable, ProjectNotifyCenter, NameChangedEventArgs>(xVariable,
                        (source, eventHandler) => { source.VariableNameChanged += eventHandler; },
                        (source, eventHandler) => { source.VariableNameChanged -= eventHandler; },
                        this,
                        (ProjectNotifyCenter Listener, object sender, NameChangedEventArgs eventArgs)
                            => { Listener.VarNameChanged(Scope.Global, xVariable, sender, eventArgs); });
                    // Property changes are hooked through the UI framework's weak handler manager
                    // by event name, so the string must match the Variable event name exactly.
                    UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<PropertyChangedEventArgs>(xVariable, "PropertyChanged", Variable_PropertyChanged);
                }
            }
        }

        private void Variable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If the sender is not a Variable, the args carry a null Variable but the event still
            // fires.
            VariableModifiedEventArgs VariableModifidEventArgs = new VariableModifiedEventArgs(sender as Variable, e.PropertyName);
            VariableModified?.Invoke(sender, VariableModifidEventArgs);
        }

        private void Variable_Deleted(object sender)
        {
            // The sender is the removed variable itself, so handlers must cast it to learn which
            // one went away.
            VariableDeleted?.Invoke(sender, EventArgs.Empty);
        }

        private void AxesVarWorkSheetListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; Replace, Move and Reset changes to the worksheet
            // list are ignored.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (AxesVarWorkSheet xAxesVarWorkSheet in e.NewItems)
                {
                    AttachWeakEventVariablesInAxesVarWorkSheet(xAxesVarWorkSheet);
                    // Existing variables are wired first, then the collection, so variables added
                    // afterwards are wired by AxesVarParametersCollectionChanged.
                    xAxesVarWorkSheet.VariableWorkSheet.CollectionChanged += AxesVarParametersCollectionChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // A removed worksheet is only unsubscribed from its variable collection; its
                // variables raise no VariableDeleted, and their rename and property handlers are
                // not detached here.
                foreach (var xOldItem in e.OldItems)
                {
                    ((AxesVarWorkSheet)xOldItem).VariableWorkSheet.CollectionChanged -= AxesVarParametersCollectionChanged;
                }
            }
        }

        private void VarNameChanged(Scope scope, Variable variable, object sender, NameChangedEventArgs e)
        {
            VarModifiedEventArgs varModifiedEventArgs;
            // Example: renaming a variable from A to B in worksheet W raises VarModified with
            // Owner W, e.OldItem A as OldVarName, e.NewItem B as NewVarName, and the scope fixed
            // when the handler was attached.
            varModifiedEventArgs = new VarModifiedEventArgs(scope, variable.VarWorkSheetName, e.OldItem, e.NewItem);
            VarModified?.Invoke(sender, varModifiedEventArgs);
        }

        private void LocalVarListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Variable xVariable in e.NewItems)
                {
                    GenericWeakEventHandler.Register<Variable, ProjectNotifyCenter, NameChangedEventArgs>(xVariable,
                        (source, eventHandler) => { source.VariableNameChanged += eventHandler; },
                        (source, eventHandler) => { source.VariableNameChanged -= eventHandler; },
                        this,
                        (ProjectNotifyCenter Listener, object eventSender, NameChangedEventArgs eventArgs)
                            => { Listener.VarNameChanged(Scope.Local, xVariable, eventSender, eventArgs); });
                    UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<PropertyChangedEventArgs>(xVariable, "PropertyChanged", Variable_PropertyChanged);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Variable item in e.OldItems)
                {
                    Variable_Deleted(item);
                }
            }
        }

        private void AxesVarParametersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Variables added to a tracked worksheet get the same Global-scope rename and
                // property handlers as those present when the worksheet was added.
                foreach (Variable xVariable in e.NewItems)
                {
                    GenericWeakEventHandler.Register<Variable, ProjectNotifyCenter, NameChangedEventArgs>(xVariable,
                        (source, eventHandler) => { source.VariableNameChanged += eventHandler; },
                        (source, eventHandler) => { source.VariableNameChanged -= eventHandler; },
                        this,
                        (ProjectNotifyCenter Listener, object eventSender, NameChangedEventArgs eventArgs)
                            => { Listener.VarNameChanged(Scope.Global, xVariable, eventSender, eventArgs); });
                    UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<PropertyChangedEventArgs>(xVariable, "PropertyChanged", Variable_PropertyChanged);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Each removed variable raises VariableDeleted once; Reset clears are not
                // reported, since only Remove is checked.
                foreach (Variable item in e.OldItems)
                {
                    Variable_Deleted(item);
                }
            }
        }
        #endregion

        #region private member

        /// <summary>
        /// Held for the center's lifetime; the constructor reads its AxesVarManager to reach the
        /// worksheet list it watches.
        /// </summary>
        private MotionProject project;

        #endregion
    }
}
