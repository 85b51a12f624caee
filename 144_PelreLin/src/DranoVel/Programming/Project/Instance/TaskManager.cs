using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.Instance
{
    /// <summary>
    /// The project's tasks and the programs assigned to them. A change in a task is passed on as
    /// ProjectModified; a program removed from the project leaves every task.
    /// </summary>
    public class TaskManager
    {
        private ObservableCollection<IecTask> taskList = new ObservableCollection<IecTask>();

        private ObservableCollection<UnassignedPOU> unassignedPOUList = new ObservableCollection<UnassignedPOU>();

        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// Whether a new program is put into a task as it is created (the new-POU dialog's choice, kept for the next one).
        /// </summary>
        public bool AutoAssignIsChecked { get; set; }

        public TaskManager()
        {
            taskList.CollectionChanged += TaskListCollectionChanged;
        }

        public ObservableCollection<IecTask> TaskList
        {
            get { return taskList; }
        }

        /// <summary>
        /// Every program of the project, each marked whether a task runs it.
        /// </summary>
        public ObservableCollection<UnassignedPOU> UnassignedPOUList
        {
            get { return unassignedPOUList; }
        }

        public event NotifyCollectionChangedEventHandler UnassignedPOUListChanged
        {
            add { unassignedPOUList.CollectionChanged += value; }
            remove { unassignedPOUList.CollectionChanged -= value; }
        }

        public void AddTask(IecTask task)
        {
            taskList.Add(task);
        }

        public void InsertTask(int index, IecTask task)
        {
            taskList.Insert(index, task);
        }

        // added for 117 (undo of a task add)
        public void RemoveTask(IecTask task)
        {
            taskList.Remove(task);
        }

        /// <summary>
        /// A program is compiled when a task runs an instance of it.
        /// </summary>
        public bool IsPouBeCompiled(string pouName)
        {
            return taskList.Any(t => t.POUInstances.Any(p => p.POUType?.Name == pouName));
        }

        public IEnumerable<POU> GetAllProgramPouInTask()
        {
            return taskList.SelectMany(t => t.GetAllProgramPouInTask());
        }

        /// <summary>Whether any task runs a program POU (used by the VFD, 163).</summary>
        public bool HasProgramPouInTask()
        {
            return GetAllProgramPouInTask().Any();
        }

        /// <summary>
        /// Handler of the project's program list: a new program joins the program list (marked whether
        /// a task runs it); a removed program leaves it and its instances leave the tasks.
        /// </summary>
        public void POUListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (POU pou in e.NewItems)
                {
                    if (!unassignedPOUList.Any(u => u.POUBase == pou))
                    {
                        unassignedPOUList.Add(new UnassignedPOU(pou, taskList.Any(t => t.POUInstances.Any(p => p.POUType == pou))));
                    }
                }
            }
            if (e.OldItems != null)
            {
                foreach (POU pou in e.OldItems)
                {
                    foreach (UnassignedPOU unassigned in unassignedPOUList.Where(u => u.POUBase == pou).ToList())
                    {
                        unassignedPOUList.Remove(unassigned);
                    }
                }
            }
            if (e.OldItems == null)
            {
                return;
            }
            foreach (POU pou in e.OldItems)
            {
                foreach (IecTask task in taskList)
                {
                    foreach (PouInstance pouInstance in task.POUInstances.Where(p => p.POUType == pou).ToList())
                    {
                        task.POUInstances.Remove(pouInstance);
                    }
                }
            }
        }

        public void AppendCompileXml(XElement source)
        {
            foreach (IecTask task in taskList)
            {
                task.AppendCompileXml(source);
            }
        }

        public void AppendXml(XElement source)
        {
            foreach (IecTask task in taskList)
            {
                task.AppendXml(source);
            }
        }

        private void TaskListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (IecTask task in e.OldItems)
                {
                    task.ProjectModified -= TaskProjectModified;
                }
            }
            if (e.NewItems != null)
            {
                foreach (IecTask task in e.NewItems)
                {
                    task.ProjectModified += TaskProjectModified;
                }
            }
            ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));
        }

        private void TaskProjectModified(object sender, ProjectModifiedEventArgs e)
        {
            ProjectModified?.Invoke(sender, e);
        }
    }
}
