/*
 * Tracks one selected task from the inherited task list and announces each change of selection
 * through two events. Selecting by name goes through the name lookup and accepts only an active
 * task.
 */
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PelreLin.DranoVel.CornerProgramming.Project
{
    public class CornerTaskManager : TaskManager, ITaskSwitching, INotifyPropertyChanged
    {
        private IecTask selectedTask;

        public new event PropertyChangedEventHandler PropertyChanged;

        public event Action SelectedTaskChanged;

        public IecTask SelectedTask
        {
            get { return selectedTask; }
            set
            {
                // Compared by reference, so assigning the same instance raises no events.
                // PropertyChanged fires before SelectedTaskChanged.
                if (!ReferenceEquals(selectedTask, value))
                {
                    selectedTask = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedTask)));
                    SelectedTaskChanged?.Invoke();
                }
            }
        }

        public CornerTaskManager() : base()
        {
        }

        public bool TryGetTask(string name, out IecTask task)
        {
            task = null;

            if (string.IsNullOrWhiteSpace(name)) return false;

            // Names are compared ignoring case; if names repeat, the first in list order wins.
            task = this.TaskList?.FirstOrDefault(x => x.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));

            // Returns true for any non-blank name, even when nothing matches or TaskList is null,
            // so callers must check task for null.
            return true;
        }

        public bool TrySelectTask(string name)
        {
            if (this.TryGetTask(name, out var task) && task != null && task.Active == true)
            {
                this.SelectedTask = task;
                return true;
            }

            return false;
        }

        public void SelectFirstTask()
        {
            // Ignores Active, unlike TrySelectTask; an empty or null list clears the selection.
            this.SelectedTask = this.TaskList?.FirstOrDefault();
        }
    }
}
