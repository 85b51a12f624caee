using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Options
{
    /// <summary>
    /// Implement of ITaskOptionManager
    /// </summary>
    public class QuamevikTaskOptionManager : ITaskOptionManager
    {
        /// <summary>
        /// The list is static and returned directly, so it is shared by every instance; Pos here is
        /// the task type that SetTaskWatchdogUndoableAction handles by WatchDog object.
        /// </summary>
        private static ObservableCollection<TaskMode> taskTypeSupportList = new ObservableCollection<TaskMode>()
        {
            TaskMode.Iec,
            TaskMode.Cyclic,
            TaskMode.Pos,
            TaskMode.Event,
        };

        /// <summary>
        /// This field is never set to false in this class, so CanUserDefineTask always returns
        /// true.
        /// </summary>
        private static bool canUserDefineTask = true;

        /// <summary>
        /// Gets the task type support list.
        /// </summary>
        /// <value>
        /// The task type support list.
        /// </value>
        public ObservableCollection<TaskMode> TaskTypeSupportList
        {
            get { return taskTypeSupportList; }
        }

        /// <summary>
        /// Gets a value indicating whether [can user define task].
        /// </summary>
        /// <value>
        /// <c>true</c> if [can user define task]; otherwise, <c>false</c>.
        /// </value>
        public bool CanUserDefineTask
        {
            get
            {
                return canUserDefineTask;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is active enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is active enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsActiveEnabled
        {
            get
            {
                return true;
            }
        }

        public QuamevikTaskOptionManager()
        {
        }
    }
}
