/*
 * Contract for choosing the current IEC task: a SelectedTask property, lookup by name, selection
 * by name or of the first task, and an event raised when the selection changes.
 */
using PelreLin.DranoVel.Programming.Project.Instance;
using System;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    public interface ITaskSwitching
    {
        event Action SelectedTaskChanged;

        IecTask SelectedTask { get; set; }

        bool TryGetTask(string name, out IecTask task);

        /// <summary>
        /// 选中用户任务
        /// </summary>
        /// <param name="name">The name of task.</param>
        /// <returns></returns>
        bool TrySelectTask(string name);

        void SelectFirstTask();
    }
}
