/*
 * Holds the settings of one task and the list of POU instances it runs, and writes them out as a
 * Task XML element. The settings are its mode, active flag, priority, interval, event and
 * watchdog. Changes to the instance list, and to each listed instance's properties, are turned
 * into ProjectModified events: Active changes are passed as true and other property changes as
 * false. Adding an instance marks its POU active, and removing it marks the POU inactive.
 * AppendXml and AppendCompileXml share AppendTaskSetting, which adds the nested setting element
 * after the instance children.
 */
namespace PelreLin.DranoVel.Programming.Project.Instance
{
    using SolsaVel.Common.Utility.Extension;
    using PelreLin.DranoVel.Programming.Utility.EventArg;
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;

    public class IecTask : ViewModelBase, Utility.Xml.IXMLObject
    {
        private string name;

        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        private string priority = string.Empty;
        /// <summary>
        /// Each task gets a fresh id here, and both copy paths assign another new one, so a copy
        /// never carries the source's id.
        /// </summary>
        private System.Guid globalId = Guid.NewGuid();
        private ObservableCollection<PouInstance> pouInstances = new ObservableCollection<PouInstance>();
        private string comment = string.Empty;

        private TaskEvent taskEvent;

        private Interval interval;

        private WatchDog watchDog;

        private int localId;

        private TaskMode type;

        private DetectMode detect;

        private bool? active;

        private bool? redundant;

        private bool? ioRefresh;

        private string quamevikType = string.Empty;

        /// <summary>
        /// The handler is attached to the collection created by the field initializer; a collection
        /// later assigned through the POUInstances setter does not get it unless it is attached
        /// again, as the copy constructor does.
        /// </summary>
        public IecTask(string name, TaskMode type)
        {
            this.name = name;
            this.type = type;
            this.active = true;
            this.RunMode = RunMode.Stop;
            pouInstances.CollectionChanged += PouInstanceCollectionChanged;

        }

        /// <summary>
        /// Settings objects are deep-copied through their own copy constructors, while the instance
        /// list is a new collection holding the same PouInstance objects. Type is assigned before
        /// Active because the Active setter reads Type. IoRefresh, Detect and LocalId are not
        /// carried over here.
        /// </summary>
        public IecTask(IecTask copy)
        {
            this.Name = copy.Name;
            this.TaskEvent = copy.TaskEvent != null ? new TaskEvent(copy.TaskEvent) : null;
            this.Interval = copy.Interval != null ? new Interval(copy.Interval) : null;
            this.WatchDog = copy.WatchDog != null ? new WatchDog(copy.WatchDog) : null;
            this.Type = copy.Type;
            this.Active = copy.Active;
            this.Redundant = copy.Redundant;
            this.Priority = copy.Priority;
            this.GlobalId = System.Guid.NewGuid();
            this.Comment = copy.Comment;
            this.Type = copy.Type;
            this.POUInstances = new ObservableCollection<PouInstance>(copy.POUInstances);

            // Items passed into the new collection raise no Add event, so only instances added
            // afterwards go through PouInstanceCollectionChanged.
            pouInstances.CollectionChanged += PouInstanceCollectionChanged;

        }

        public string Name
        {
            get { return name; }
            set { name = value; this.RaisePropertyChanged("Name"); }
        }

        public TaskEvent TaskEvent
        {
            get { return taskEvent; }
            set { taskEvent = value; }
        }

        public Interval Interval
        {
            get { return interval; }
            set { interval = value;  }
        }

        public WatchDog WatchDog
        {
            get { return watchDog; }
            set { watchDog = value; }
        }

        public bool? Active
        {
            get { return active; }
            // A non-null value is stored only when Type is Freewheeling; in any other mode, or for
            // null, the flag is set to true. For example, assigning false on a task in another
            // mode leaves Active true. ProjectModified is raised only when a freewheeling task's
            // value actually changes, while PropertyChanged fires on every assignment.
            set
            {
                if (value is not null && this.Type == TaskMode.Freewheeling)
                {
                    if (active != value)
                    {
                        active = value;
                        ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));
                    }
                }
                else
                    active = true;
                this.RaisePropertyChanged("Active");
            }
        }

        public bool? Redundant
        {
            get { return redundant; }
            set { redundant = value; }
        }

        public bool? IoRefresh
        {
            get { return ioRefresh; }
            set { ioRefresh = value; }
        }

        public string Priority
        {
            get
            {
                return this.priority;
            }
            set
            {
                this.SetProperty(ref this.priority, value, "Priority");
            }
        }

        public int LocalId
        {
            get
            {
                return this.localId;
            }
            set
            {
                this.localId = value;
            }
        }


        public System.Guid GlobalId
        {
            get
            {
                return this.globalId;
            }
            set
            {
                this.globalId = value;
            }
        }

        public string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                this.SetProperty(ref this.comment, value, "Comment");
            }
        }

        public TaskMode Type
        {
            get { return type; }
            set { type = value; }
        }

        public DetectMode Detect
        {
            get { return detect; }
            set { detect = value; }
        }

        public RunMode RunMode
        {
            // RunMode has no field in this class; it is read and written through ViewModelBase's
            // GetProperty and SetProperty.
            get { return GetProperty(() => RunMode); }
            set { SetProperty(() => RunMode, value); }
        }

        public ObservableCollection<PouInstance> POUInstances
        {
            get { return pouInstances; }
            set { pouInstances = value; }
        }

        /// <summary>
        /// Lazy iterator: the POUs are read only while the result is enumerated, so adding or
        /// removing instances during that enumeration makes the collection's enumerator throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerable<PelreLin.DranoVel.Programming.Project.Type.POU> GetAllProgramPouInTask()
        {
            foreach (var program in pouInstances)
                yield return program.POUType;
        }

        public void AddPOUInstance(PouInstance pouInstance)
        {
            pouInstances.Add(pouInstance);
        }

        /// <summary>
        /// Returns true at the first instance whose Active equals true; any other value does not
        /// count, so an empty list or one with only inactive instances gives false.
        /// </summary>
        public bool AtLeastOnePOUInstanceInTask()
        {
            if(pouInstances.Any())
            {
                foreach(var pi in pouInstances)
                {
                    if(pi.Active == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Built through the two-argument constructor so Type is already set when the initializer
        /// assigns Active. Unlike the copy constructor, this copies Detect but leaves POUInstances
        /// empty; IoRefresh and LocalId are not carried over.
        /// </summary>
        public IecTask Copy()
        {
            IecTask task = new(this.Name, this.Type)
            {
                Name = this.Name,
                TaskEvent = this.TaskEvent != null ? new TaskEvent(this.TaskEvent) : null,
                Interval = this.Interval != null ? new Interval(this.Interval) : null,
                WatchDog = this.WatchDog != null ? new WatchDog(this.WatchDog) : null,
                Active = this.Active,
                Redundant = this.Redundant,
                Priority = this.Priority,
                GlobalId = System.Guid.NewGuid(),
                Comment = this.Comment,
                Detect = this.Detect,
            };
            return task;
        }

        /// <summary>
        /// Writes the same Task element as AppendXml without the Detect attribute and the
        /// Documentation element. The order is name, optional interval, single and priority
        /// attributes, then one child per instance, then the setting element.
        /// </summary>
        public void AppendCompileXml(XElement source)
        {
            XElement td = new(PLCopenXMLTag.Task);
            td.Add(new XAttribute(PLCopenXMLTag.Name, name));
            if (this.interval is not null)
            {
                // Invariant culture keeps the interval text independent of the machine's culture
                // settings.
                td.Add(new XAttribute(PLCopenXMLTag.Interval, Convert.ToString(interval.Time, CultureInfo.InvariantCulture)));
            }
            if (this.taskEvent is not null)
            {
                td.Add(new XAttribute(PLCopenXMLTag.Single, taskEvent.Single));
            }
            // An empty priority adds no attribute at all rather than an empty one.
            if (priority != string.Empty)
            {
                td.Add(new XAttribute(PLCopenXMLTag.Priority, priority));
            }
            foreach (PouInstance pi in pouInstances)
            {
                pi.AppendXml(td);
            }
            AppendTaskSetting(td);
            source.Add(td);
        }

        public void AppendXml(XElement source)
        {
            XElement xePlcTask = new(PLCopenXMLTag.Task);
            xePlcTask.Add(new XAttribute(PLCopenXMLTag.Name, name));
            if (this.interval is not null)
            {
                xePlcTask.Add(new XAttribute(PLCopenXMLTag.Interval, Convert.ToString(interval.Time, CultureInfo.InvariantCulture)));
            }
            if (this.taskEvent is not null)
            {
                xePlcTask.Add(new XAttribute(PLCopenXMLTag.Single, taskEvent.Single));
            }
            if (priority != string.Empty)
            {
                xePlcTask.Add(new XAttribute(PLCopenXMLTag.Priority, priority));
            }
            // Detect is written as its integer value, whereas AppendTaskSetting writes the task
            // type by its enum name.
            xePlcTask.Add(new XAttribute(PLCopenXMLTag.Detect, (int)this.Detect));
            foreach (PouInstance pi in pouInstances)
            {
                pi.AppendXml(xePlcTask);
            }
            AppendTaskSetting(xePlcTask);

            //註解
            if (this.comment != string.Empty)
            {
                // The comment text goes into a CDATA section, so markup characters in it need no
                // escaping; an empty comment adds no Documentation element.
                XElement xeDoc = new XElement(PLCopenXMLTag.Documentation);
                xeDoc.Add(new XCData(this.comment));
                xePlcTask.Add(xeDoc);
            }
            source.Add(xePlcTask);
        }
        public void ParseXml(XElement source)
        {
        }

        /// <summary>
        /// Active is always written, while Redundant and IoRefresh appear only when they hold a
        /// value. The booleans are lowercased, so true becomes "true" rather than "True". Interval,
        /// event and watchdog each append their own child when present.
        /// </summary>
        private void AppendTaskSetting(XElement source)
        {
            XElement xeTaskSetting = new XElement(PLCopenXMLTag.TaskSetting);
            xeTaskSetting.Add(new XAttribute(PLCopenXMLTag.Type, Convert.ToString(type)));
            xeTaskSetting.Add(new XAttribute(PLCopenXMLTag.Active, Convert.ToString(active).ToLower()));
            if (redundant != null)
                xeTaskSetting.Add(new XAttribute(PLCopenXMLTag.Redundant, Convert.ToString(redundant).ToLower()));
            if (ioRefresh != null)
                xeTaskSetting.Add(new XAttribute(PLCopenXMLTag.IoRefresh, Convert.ToString(ioRefresh).ToLower()));
            if (this.interval is not null)
            {
                this.interval.AppendXml(xeTaskSetting);
            }
            if (this.taskEvent is not null)
            {
                this.taskEvent.AppendXml(xeTaskSetting);
            }
            if (this.watchDog is not null)
            {
                this.watchDog.AppendXml(xeTaskSetting);
            }
            source.Add(xeTaskSetting);
        }

        /// <summary>
        /// Only Add and Remove hook or unhook the per-instance handler and switch POUType.Active;
        /// other actions such as Reset or Replace skip that step. Every change, whatever its
        /// action, raises ProjectModified with true.
        /// </summary>
        private void PouInstanceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (PouInstance item in e.NewItems)
                {
                    item.PropertyChanged += InstancePropertyChanged;
                    item.POUType.Active = true;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (PouInstance item in e.OldItems)
                {
                    item.PropertyChanged -= InstancePropertyChanged;
                    item.POUType.Active = false;
                }
            }
            ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));

        }

        /// <summary>
        /// Active changes on an instance are reported with true and any other property change with
        /// false, so listeners can tell the two apart.
        /// </summary>
        private void InstancePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Active")
            {
                ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));
                return;
            }
            ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(false));
        }
    }
}
