using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    /// <summary>
    /// A task of the task manager tree, with a view model for each POU instance the task runs;
    /// the task manager view model keeps those rows in step with the task's instances.
    /// </summary>
    public class IecTaskViewModel : ViewModelBase, ITaskExtendObject
    {
        private UndoableActionManager undoActionManager;

        /// <summary>The task edited; a copy's view model replaces it with its own copy of the task.</summary>
        protected IecTask iecTask;

        protected ObservableCollection<PouInstanceViewModel> pouInstanceViewModels;

        public IecTaskViewModel(IecTask iecTask, ITaskOptionManager taskOptionManager)
        {
            this.iecTask = iecTask;
            TaskOptionManager = taskOptionManager;
            pouInstanceViewModels = new ObservableCollection<PouInstanceViewModel>(
                iecTask.POUInstances.Select(p => new PouInstanceViewModel(p, this)));
        }

        /// <summary>
        /// Copy of a task (paste): the task and its POU instances are copied.
        /// </summary>
        public IecTaskViewModel(IecTaskViewModel copy) : this(new IecTask(copy.IecTask), copy.TaskOptionManager)
        {
            ItemData = copy.ItemData;
            UndoActionManager = copy.UndoActionManager;
        }

        public IecTask IecTask => iecTask;

        /// <summary>Releases what a derived view model subscribed to (part 123's PlcIecTaskViewModel).</summary>
        public void Dispose()
        {
            OnDispose();
        }

        protected virtual void OnDispose()
        {
        }

        public ITaskOptionManager TaskOptionManager { get; }

        public ObservableCollection<PouInstanceViewModel> POUInstanceViewModels => pouInstanceViewModels;

        /// <summary>An undo or redo is being replayed: edits are not recorded again.</summary>
        public bool IsExecuteUndoRedo { get; set; }

        /// <summary>Edits of this task are recorded for undo.</summary>
        public bool IsEanbleUndoRedo { get; set; }

        /// <summary>The next change is recorded once (set by the view before a user edit).</summary>
        public bool IsRecordUndoAction { get; set; }

        public virtual Interval Interval => IecTask.Interval;

        public virtual double? IntervalTime
        {
            get => IecTask.Interval?.Time;
            set { if (IecTask.Interval != null) { IecTask.Interval.Time = value ?? 0; RaisePropertyChanged(nameof(IntervalTime)); } }
        }

        /// <summary>Fills the lists the view offers for the task type; the plain task has none.</summary>
        public virtual void UpdateItemSource(string SelectType, bool IsInitial = false)
        {
        }

        /// <summary>A change of the task is shown as a change of the same-named property here.</summary>
        protected virtual void IecTask_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        public ItemViewModel ItemData { get; set; }

        public virtual string Name
        {
            get => IecTask.Name;
            set { IecTask.Name = value; RaisePropertyChanged(nameof(Name)); }
        }

        public TaskMode Type => IecTask.Type;

        public bool? Active
        {
            get => IecTask.Active;
            set { IecTask.Active = value; RaisePropertyChanged(nameof(Active)); }
        }

        public string Comment
        {
            get => IecTask.Comment;
            set { IecTask.Comment = value; RaisePropertyChanged(nameof(Comment)); }
        }

        public string Priority
        {
            get => IecTask.Priority;
            set { IecTask.Priority = value; RaisePropertyChanged(nameof(Priority)); }
        }

        public TaskEvent TaskEvent
        {
            get => IecTask.TaskEvent;
            set { IecTask.TaskEvent = value; RaisePropertyChanged(nameof(TaskEvent)); }
        }

        public UndoableActionManager UndoActionManager
        {
            get => undoActionManager;
            set
            {
                undoActionManager = value;
                foreach (var pou in POUInstanceViewModels)
                    pou.UndoActionManager = value;
            }
        }
    }
}
