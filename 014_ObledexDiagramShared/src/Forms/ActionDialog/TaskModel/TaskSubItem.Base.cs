using SolsaVel.Common.Utility;
using System;
using System.Drawing;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel
{
    /// <summary>
    /// One step of a TaskItem. Its task gets a progress callback and the cancel flag and returns
    /// success. The cancel flag is null until the step is reset or run.
    /// </summary>
    public class TaskSubItem : PropertyObservable, ITask
    {
        private readonly Func<Action<int>, ReferenceBool, bool> _task;
        private bool _isActive = true;
        private bool? _result;
        private int _progress;

        public TaskSubItem(string name, Func<Action<int>, ReferenceBool, bool> task)
        {
            Name = name;
            _task = task;
        }

        public event Action OnStart;

        public string Name { get; }
        public ReferenceBool IsTaskCanceled { get; private set; }

        public bool IsActive
        {
            get => _isActive;
            set { if (_isActive == value) return; _isActive = value; OnPropertyChanged(); }
        }

        public bool? Result
        {
            get => _result;
            private set { _result = value; OnPropertyChanged(); OnPropertyChanged(nameof(ResultImage)); }
        }

        /// <summary>The icon of the result column: none before a run, else success or error.</summary>
        public Image ResultImage => _result == null ? null : (_result.Value ? SystemIcons.Information : SystemIcons.Error).ToBitmap();

        public int Progress
        {
            get => _progress;
            private set { _progress = value; OnPropertyChanged(); }
        }

        public void NotifyOnStart()
        {
            OnStart?.Invoke();
        }

        public void Cancel()
        {
            if (IsTaskCanceled != null)
            {
                IsTaskCanceled.Value = true;
            }
        }

        public void Run()
        {
            if (IsTaskCanceled == null)
            {
                Reset();
            }
            NotifyOnStart();
            Result = _task(progress => Progress = progress, IsTaskCanceled);
        }

        public void Reset()
        {
            IsTaskCanceled = new ReferenceBool(false);
            Progress = 0;
            Result = null;
        }
    }
}
