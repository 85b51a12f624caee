/*
 * Fills the task manager's task list with PLC-aware task view models. The constructor stores the
 * PLC resource and then builds iecTaskViewModelList with one PlcIecTaskViewModel per task. Each
 * task view model, and each of its POU instance view models, gets the manager's undo manager.
 * OnDispose runs the base cleanup first and then disposes every task view model in the list.
 */
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using PelreLin.DranoVel.Programming.Project.UI.Function;

namespace PelreLin.DranoVel.Plc.Function.Programming.Task
{
    public class PlcTaskManagerViewModel : TaskManagerViewModel
    {
        PlcResource plcResource;

        public PlcTaskManagerViewModel(TaskManager taskManager, ITaskOptionManager taskOptionManager, PlcResource plcResource) : base(taskManager, taskOptionManager)
        {
            this.plcResource = plcResource;
            // Runs after plcResource is set, because each task view model needs the resource to
            // look up its parameter.
            SetUpTaskAndPOUInstanceViewModel();
        }

        private void SetUpTaskAndPOUInstanceViewModel()
        {
            // The list is replaced even when taskManager is null, so it ends up empty rather than
            // null.
            this.iecTaskViewModelList = new ObservableCollection<IecTaskViewModel>();

            if (taskManager != null)
            {
                ObservableCollection<IecTask> iecTaskList = null;

                // On motion-controller platforms, tasks appear in the order returned by
                // GetAsSortedTask. Other platforms keep the task manager's own order.
                if (DeviceOption.GetFwPlatform(DeviceInfoObject?.ProductType, DeviceInfoObject?.ProductSeries)
                    == DeviceOption.E_FW_PLATFORM.MOTION_CONTROLLER)
                {
                    iecTaskList = LanguageEditorUtility.GetAsSortedTask(taskManager.TaskList);
                }
                else
                {
                    iecTaskList = taskManager.TaskList;
                }

                foreach (IecTask iecTask in iecTaskList)
                {
                    var iecTaskViewModel = new PlcIecTaskViewModel(iecTask, this.TaskOptionManager, plcResource);
                    // Task view models and their POU instance view models share the same undo
                    // manager as this manager. It is assigned only after each task view model has
                    // been constructed.
                    iecTaskViewModel.UndoActionManager = this.undoActionManager;

                    foreach (var pouInstanceViewModel in iecTaskViewModel.POUInstanceViewModels)
                    {
                        pouInstanceViewModel.UndoActionManager = this.undoActionManager;
                    }
                    this.iecTaskViewModelList.Add(iecTaskViewModel);
                }
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            foreach (IecTaskViewModel iecTaskViewModel in this.iecTaskViewModelList)
            {
                iecTaskViewModel.Dispose();
            }
        }


    }
}
