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

        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        public TaskManager()
        {
            taskList.CollectionChanged += TaskListCollectionChanged;
        }

        public ObservableCollection<IecTask> TaskList
        {
            get { return taskList; }
        }

        public void AddTask(IecTask task)
        {
            taskList.Add(task);
        }

        public void InsertTask(int index, IecTask task)
        {
            taskList.Insert(index, task);
        }

        public IEnumerable<POU> GetAllProgramPouInTask()
        {
            return taskList.SelectMany(t => t.GetAllProgramPouInTask());
        }

        /// <summary>
        /// Handler of the project's program list: a removed program's instances leave the tasks.
        /// </summary>
        public void POUListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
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
