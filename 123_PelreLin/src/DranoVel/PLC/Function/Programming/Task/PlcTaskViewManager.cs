/*
 * Creates and caches the task manager view for a PLC project. The TaskManagerView getter builds
 * the view once with a PlcTaskManagerViewModel. It wires that view model to the programming
 * project function, the device info and the program POU list. On every access it refreshes
 * editability from the device's online state and reloads the tasks. The Closed handler and
 * OnDispose remove the subscriptions, and closing also clears the cached view so the next access
 * builds a new one.
 */
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows;

namespace PelreLin.DranoVel.Plc.Function.Programming.Task
{
    public class PlcTaskViewManager : TaskViewManager
    {
        /// <summary>
        /// Resource passed to each PlcTaskManagerViewModel so its task view models can reach the
        /// PLC parameters.
        /// </summary>
        PlcResource plcResource;

        public PlcTaskViewManager(ProgrammingProjectFunction programmingFunction, PlcResource plcResource) : base(programmingFunction)
        {
            this.plcResource = plcResource;
        }

        protected override FrameworkElement TaskManagerView
        {
            get
            {
                // Built only on first access, or after the view model's Closed event has cleared
                // the cache.
                if (taskManagerView == null)
                {
                    taskManagerView = new TaskManagerView();

                    var viewModel = new PlcTaskManagerViewModel(programmingFunction.ProgrammingProject.TaskManager, programmingFunction.TaskOptionManager, plcResource);
                    taskManagerView.DataContext = viewModel;
                    viewModel.ReloadTaskLocalization += programmingFunction.TaskFileReader.ReloadTaskXMLByCulture;
                    viewModel.AddPOUInstance += OnPopUpAddPOUInstanceView;
                    // Has to be assigned before the following subscription to its PropertyChanged
                    // event.
                    viewModel.DeviceInfoObject = programmingFunction.DeviceInfoObject;
                    // These subscriptions are removed in OnDispose or when the view model is
                    // closed.
                    viewModel.DeviceInfoObject.PropertyChanged += viewModel.DeviceInfoObject_PropertyChanged;
                    programmingFunction.ProgrammingProject.PouManager.GetProgramPouList().CollectionChanged += viewModel.POUCollectionChanged;
                    viewModel.Key = "PRG_TaskManager";
                    viewModel.GetToolTip = getNodeLayerName;
                    // Closing removes the device and POU list subscriptions but leaves
                    // ReloadTaskLocalization and AddPOUInstance attached. It also drops the cached
                    // view, so a later access builds a fresh view model.
                    viewModel.Closed += (s, e) =>
                    {
                        viewModel.DeviceInfoObject.PropertyChanged -= viewModel.DeviceInfoObject_PropertyChanged;
                        programmingFunction.ProgrammingProject.PouManager.GetProgramPouList().CollectionChanged -= viewModel.POUCollectionChanged;
                        taskManagerView = null;
                    };
                    
                    // Gives each POU instance that exists at creation the same tooltip source as
                    // the manager.
                    foreach (var iecTaskViewModel in viewModel.IecTaskViewModelList)
                    {
                        foreach (var pouInstance in iecTaskViewModel.POUInstanceViewModels)
                        {
                            pouInstance.GetToolTip = getNodeLayerName;
                        }
                    }
                }

                // Runs on every access, for a cached view or a new one. Editing is enabled or
                // disabled from the device's online state, and then the task list is reloaded.
                var model = taskManagerView.DataContext as TaskManagerViewModel;
                model.ChangeEditableState(programmingFunction.DeviceInfoObject.IsOnline);
                model.ReloadTask();
                return taskManagerView;
            }
        }

        /// <summary>
        /// Removes the four subscriptions made when the view was built. If the view was never built
        /// or has been closed, taskManagerView is null and nothing is removed.
        /// </summary>
        protected override void OnDispose()
        {
            PlcTaskManagerViewModel model = taskManagerView?.DataContext as PlcTaskManagerViewModel;

            if (model != null)
            {
                model.ReloadTaskLocalization -= programmingFunction.TaskFileReader.ReloadTaskXMLByCulture;
                model.AddPOUInstance -= OnPopUpAddPOUInstanceView;
                model.DeviceInfoObject.PropertyChanged -= model.DeviceInfoObject_PropertyChanged;
                programmingFunction.ProgrammingProject.PouManager.GetProgramPouList().CollectionChanged -= model.POUCollectionChanged;
            }

        }
    }


}
