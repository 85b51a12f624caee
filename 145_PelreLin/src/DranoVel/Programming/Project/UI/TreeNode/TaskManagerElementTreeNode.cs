/*
 * Represents one row of a task-manager tree, built either from an IecTask as a task row, from a
 * PouInstance as an instance row under a given parent, or as a copy of another row. Each
 * constructor fills the same set of display properties, and the first two set IsTask and
 * IsPOUInstance as opposites while the copy constructor carries both flags over. Instance rows
 * leave Type, Event, Interval and Piority null and use an empty Comment.
 */
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using System;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
    public class TaskManagerElementTreeNode : TreeNodeItem
    {
        private IecTask taskData;
        private PouInstance pouInstance;

        public TaskManagerElementTreeNode(IecTask taskData):base()
        {
            this.taskData = taskData;

            this.ContentId = taskData.GlobalId;
            this.Name = taskData.Name;
            this.Type = taskData.Type;
            // A null TaskEvent or Interval gives a null Event or Interval rather than throwing,
            // because of the null-conditional access.
            Event = taskData.TaskEvent?.Single;
            POU = null;
            Interval = taskData.Interval?.Time;
            Piority = taskData.Priority;
            Comment = taskData.Comment;
            IsPOUInstance = false;
            IsTask = true;
        }

        public TaskManagerElementTreeNode(PouInstance pouInstance, ITreeNodeItem parantNode)
        {
            this.pouInstance = pouInstance;

            this.ParentNode = parantNode;
            this.ContentId = pouInstance.GlobalId;
            this.Name = pouInstance.Name;
            this.Type = null;
            Event=null;
            POU=null;
            Interval = null;
            Piority = null;
            // Instance rows get an empty string here, not null, unlike the other unused columns.
            Comment = string.Empty;
            IsPOUInstance = true;
            IsTask = false;
        }

        public TaskManagerElementTreeNode(TaskManagerElementTreeNode copy, ITreeNodeItem parentNode)
        {
            this.taskData = copy.taskData;
            // The copy gets a fresh Guid, so its ContentId never equals the source row's even
            // though every display value and the taskData field are carried over.
            this.ContentId = Guid.NewGuid();
            this.ParentNode = parentNode;
            this.Name = copy.Name;
            this.Type = copy.Type;
            this.Event = copy.Event;
            this.POU = copy.POU;
            this.Interval = copy.Interval;
            this.Piority = copy.Piority;
            this.Comment = copy.Comment;
            this.IsPOUInstance = copy.IsPOUInstance;
            this.IsTask = copy.IsTask;
        }

        public bool IsTask { get; set; }
        public bool IsPOUInstance { get; set; }
        public string Name { get; set; }
        public TaskMode? Type { get; set; }
        public string Event { get; set; }
        public string POU { get; set; }
        public double? Interval { get; set; }
        public string Piority { get; set; }
        public string Comment { get; set; }
    }
    }
