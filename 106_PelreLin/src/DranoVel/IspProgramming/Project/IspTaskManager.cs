/*
 * Provides the ISP task manager as a MEF export tagged with Type "ISP". It is non-shared, so each
 * import receives its own instance, and it adds a check over the inherited task list.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace PelreLin.DranoVel.IspProgramming.Project
{
    [Export(typeof(IspTaskManager))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMetadata("Type", "ISP")]
    public class IspTaskManager : Programming.Project.Instance.TaskManager
    {
        public IspTaskManager() : base()
        {
        }

        /// <summary>
        /// Returns false as soon as an active cyclic task holds at least one POU instance. It
        /// returns true otherwise, including when no cyclic task exists.
        /// </summary>
        public bool IsNoPouInCyclicTask()
        {
            Programming.Project.Instance.IecTask iecTask;
            // 任務非啟動狀態 -> 不去檢查此任務中的所有 Program Pou
            foreach (var task in TaskList.Where((Programming.Project.Instance.IecTask task) =>
            {
                return task.Type == Programming.Project.Instance.TaskMode.Cyclic;
            }))
            {
                if (task.AtLeastOnePOUInstanceInTask())
                {
                    iecTask = task;
                    if (iecTask != null && iecTask.Active == true)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
