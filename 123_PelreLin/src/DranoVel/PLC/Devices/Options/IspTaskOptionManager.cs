/*
 * Supplies task options as one MEF-exported shared instance: the three task modes supported, no
 * user-defined tasks, and activation always enabled.
 */
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Project.Instance;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

namespace PelreLin.DranoVel.Plc.Devices.Options
{
    [Export(typeof(IspTaskOptionManager)), PartCreationPolicy(CreationPolicy.Shared)]
    public class IspTaskOptionManager : ITaskOptionManager
    {
        /// <summary>
        /// The collection is static and returned as is, so a change made through any instance is
        /// seen by all.
        /// </summary>
        static ObservableCollection<TaskMode> taskTypeSupportList = new ObservableCollection<TaskMode>() { TaskMode.Servo, TaskMode.Freeze, TaskMode.Synchronous };
        public ObservableCollection<TaskMode> TaskTypeSupportList
        {
            get { return taskTypeSupportList; }
        }
        /// <summary>
        /// This is never reassigned, so CanUserDefineTask is always false.
        /// </summary>
        static bool canUserDefineTask = false;
        public bool CanUserDefineTask
        {
            get { return canUserDefineTask; }
        }
        public bool IsActiveEnabled
        {
            get { return true; }
        }

    }
}
