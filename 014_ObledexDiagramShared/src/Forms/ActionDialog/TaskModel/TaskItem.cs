using SolsaVel.Common.Utility;
using System;
using System.Linq;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel
{
    /// <summary>
    /// One action of the action dialog (upload, download, scan, ...). Its state is that of its
    /// sub-items: active and result are true or false when all sub-items agree, otherwise null.
    /// Run raises OnStart, so the view controller can build the sub-items, then runs the active
    /// ones in order until one is cancelled.
    /// </summary>
    public sealed class TaskItem : PropertyObservable, ITask
    {
        public TaskItem(string name, CommunicateType type)
        {
            Name = name;
            Type = type;
            TaskSubItemList = new BindingListEx<TaskSubItem>();
            TaskSubItemList.ListChanged += this.TaskSubItemList_ListChanged;
        }

        public event Action OnStart;

        public string Name { get; }
        public CommunicateType Type { get; }
        public BindingListEx<TaskSubItem> TaskSubItemList { get; }
        public ReferenceBool IsTaskCanceled { get; } = new ReferenceBool(false);

        public bool? IsActive
        {
            get
            {
                if (TaskSubItemList.All(x => x.IsActive))
                {
                    return true;
                }
                if (TaskSubItemList.All(x => !x.IsActive))
                {
                    return false;
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    TaskSubItemList.ToList().ForEach(x => { x.IsActive = value.Value; });
                }

                OnPropertyChanged(nameof(IsActive));
            }
        }

        public bool? Result
        {
            get
            {
                var results = TaskSubItemList.Where(x => x.Result.HasValue).Select(x => x.Result.Value).ToList();
                if (results.Count == 0)
                {
                    return null;
                }
                return results.All(x => x);
            }
        }

        public void NotifyOnStart()
        {
            OnStart?.Invoke();
        }

        public void Cancel()
        {
            IsTaskCanceled.Value = true;
            TaskSubItemList.ToList().ForEach(x => x.Cancel());
        }

        public void Run()
        {
            NotifyOnStart();
            foreach (var subItem in TaskSubItemList.Where(x => x.IsActive).ToList())
            {
                if (IsTaskCanceled.Value)
                {
                    break;
                }
                subItem.Run();
            }
        }

        public void Reset()
        {
            IsTaskCanceled.Value = false;
            TaskSubItemList.ToList().ForEach(x => x.Reset());
        }

        private void TaskSubItemList_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemAdded)
            {
                this.TaskSubItemList[e.NewIndex].PropertyChanged += TaskSubItem_PropertyChanged;
            }
        }

        private void TaskSubItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TaskSubItem.IsActive))
            {
                OnPropertyChanged(nameof(IsActive));
            }
            else if (e.PropertyName == nameof(TaskSubItem.Result))
            {
                OnPropertyChanged(nameof(Result));
            }
        }
    }
}
