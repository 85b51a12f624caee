/*
 * Represents interface types and collects them in a manager, so that edits anywhere below an
 * interface reach one ProjectModified event on the manager. Change events travel upward: a
 * MethodManager raises ProjectModified, the owning IecInterface appends its own Name to the
 * event's call stack and re-raises it with the original sender, and InterfaceManager forwards it
 * unchanged. InterfaceManager hooks each interface as it is added to its observable list and
 * unhooks it on removal. Setting Name, Extend or Comment raises PropertyChanged and
 * ProjectModified itself, but only when the value actually differs.
 */
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    public class IecInterface : ViewModelBase
    {
        /// <summary>
        /// Each instance gets a fresh identifier at construction; the public setter lets a loaded
        /// or copied identity overwrite it.
        /// </summary>
        private Guid globalId = Guid.NewGuid();
        private string name;
        private string comment = string.Empty;
        private MethodManager methodManager;
        private string oldName = string.Empty;
        private string extend;
        public event EventHandler<Utility.EventArg.ProjectModifiedEventArgs> ProjectModified;
        public event EventHandler<Utility.EventArg.NameChangedEventArgs> PouNameChanged;
        public bool IsEnableRename { get; set; } = true;

        /// <summary>
        /// Name is assigned before any handler can be attached, so the initial name raises no
        /// PouNameChanged or ProjectModified to outside listeners; methodManager must be non-null
        /// because its event is subscribed directly.
        /// </summary>
        public IecInterface(string name, MethodManager methodManager)
        {
            Name = name;
            this.methodManager = methodManager;
            this.methodManager.ProjectModified += new EventHandler<Utility.EventArg.ProjectModifiedEventArgs>(ProjectModifiedEventHandler);
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (name != value)
                {
                    // The previous value is kept so NameChangedEventArgs carries both names; on
                    // the first assignment the old name is null.
                    oldName = name;
                    name = value;
                    RaisePropertyChanged("Name");
                    PouNameChanged?.Invoke(this, new NameChangedEventArgs(oldName, name));
                    // The call stack starts with the new name, since name has already been
                    // replaced by the time this runs.
                    Utility.EventArg.ProjectModifiedEventArgs e = new Utility.EventArg.ProjectModifiedEventArgs(true);
                    e.AddIntoCallStack(Name);
                    ProjectModified?.Invoke(this, e);
                }
            }
        }
        public Guid GlobalId
        {
            get
            {
                return globalId;
            }
            set
            {
                globalId = value;
            }
        }
        public MethodManager MethodManager
        {
            get
            {
                return methodManager;
            }
        }
        public string Extend
        {
            get
            {
                return extend;
            }
            set
            {
                if (extend != value)
                {
                    extend = value;
                    RaisePropertyChanged("Extend");
                    Utility.EventArg.ProjectModifiedEventArgs e = new Utility.EventArg.ProjectModifiedEventArgs(true);
                    e.AddIntoCallStack(Name);
                    ProjectModified?.Invoke(this, e);
                }
            }
        }

        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                if (comment != value)
                {
                    comment = value;
                    RaisePropertyChanged("Comment");
                    // Comment edits pass false to ProjectModifiedEventArgs, where Name and Extend
                    // edits pass true.
                    Utility.EventArg.ProjectModifiedEventArgs e = new Utility.EventArg.ProjectModifiedEventArgs(false);
                    e.AddIntoCallStack(Name);
                    ProjectModified?.Invoke(this, e);
                }
            }
        }

        public bool IsSystemDefault { get; set; } = false;

        public bool IsHidden { get; set; } = false;

        /// <summary>
        /// record old name
        /// </summary>
        public string OldName
        {
            get
            {
                return oldName;
            }
            set
            {
                oldName = value;
            }
        }

        /// <summary>
        /// Re-raises with the original sender rather than this, so listeners see where the change
        /// began, while the call stack records every level it passed through.
        /// </summary>
        private void ProjectModifiedEventHandler(object sender, Utility.EventArg.ProjectModifiedEventArgs e)
        {
            e.AddIntoCallStack(Name);
            ProjectModified?.Invoke(sender, e);
        }
    }

    public class InterfaceManager
    {
        private ObservableCollection<IecInterface> interfaceList = new ObservableCollection<IecInterface>();

        public event EventHandler<Utility.EventArg.ProjectModifiedEventArgs> ProjectModified;
        public InterfaceManager()
        {
            interfaceList.CollectionChanged += new NotifyCollectionChangedEventHandler(InterfaceCollectionChanged);
        }
        public ObservableCollection<IecInterface> InterfaceList
        {
            get
            {
                return interfaceList;
            }
        }
        /// <summary>
        /// Add subscribes each new interface and Remove unsubscribes each old one; the -= works
        /// because a new delegate to the same instance method compares equal. Every collection
        /// change, whatever its action, then raises ProjectModified with true.
        /// </summary>
        private void InterfaceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var newitem in e.NewItems)
                {
                    ((IecInterface)newitem).ProjectModified += new EventHandler<Utility.EventArg.ProjectModifiedEventArgs>(ProjectModifiedEventHandler);

                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var olditem in e.OldItems)
                {
                    ((IecInterface)olditem).ProjectModified -= new EventHandler<Utility.EventArg.ProjectModifiedEventArgs>(ProjectModifiedEventHandler);
                }
            }

            ProjectModified?.Invoke(this, new Utility.EventArg.ProjectModifiedEventArgs(true));
        }
        /// <summary>
        /// Forwards child events without adding to the call stack, leaving the interface's own
        /// entry as the outermost.
        /// </summary>
        private void ProjectModifiedEventHandler(object sender, Utility.EventArg.ProjectModifiedEventArgs e)
        {

            ProjectModified?.Invoke(sender, e);
        }

    }
}
