using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.Project.Instance;

namespace PelreLin.DranoVel.Programming.Project.UI.Option
{
    /// <summary>
    /// the interface of task option manager.
    /// </summary>
    public interface ITaskOptionManager
    {
        /// <summary>
        /// Gets the support task type collection.
        /// </summary>
        ObservableCollection<TaskMode> TaskTypeSupportList { get; }

        /// <summary>
        /// Gets a value indicating whether users can define a task.
        /// </summary>
        bool CanUserDefineTask { get; }

        /// <summary>
        /// Gets a value indicating whether the active task is enabled.
        /// </summary>
        bool IsActiveEnabled { get; }
    }
}
