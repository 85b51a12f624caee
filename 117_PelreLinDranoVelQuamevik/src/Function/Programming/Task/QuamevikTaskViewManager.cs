/*
 * Sets up the Quamevik task view and default tasks on top of TaskViewManager. The constructor adds
 * a default MASTER task and a default Event task to the project's TaskManager. The panel view and
 * its view model are created on the first read of TaskManagerView, and CornerCompilationManager is
 * passed in at that moment, so it must be set before that read. TaskManagerViewModel reaches the
 * task manager view model through the panel's DataContext chain, which only exists after
 * TaskManagerView has been created.
 */
using PelreLin.DranoVel.CornerProgramming.Compilation;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    public class QuamevikTaskViewManager : TaskViewManager
    {
        public QuamevikTaskViewManager(ProgrammingProjectFunction programmingFunction) : base(programmingFunction)
        {
            CreatInitialTask();
        }

        #region <Public Properties>

        public CornerCompilationManager CornerCompilationManager { get; set; }

        public bool IsAnyCompileFinish { get; set; }

        /// <summary>
        /// Casts through three DataContexts, so it needs a live panel view whose
        /// QuamevikTaskManagerView has not been cleared by closing.
        /// </summary>
        protected override TaskManagerViewModel TaskManagerViewModel
        {
            get
            {
                return ((taskManagerView as QuamevikTaskPanelView).DataContext as QuamevikTaskPanelViewModel).QuamevikTaskManagerView.DataContext as QuamevikTaskManagerViewModel;
            }
        }

        protected override System.Windows.FrameworkElement TaskManagerView
        {
            get
            {
                if (taskManagerView == null)
                {
                    taskManagerView = new QuamevikTaskPanelView();
                    // CornerCompilationManager is read at this moment; if it is set later, the
                    // panel does not receive it.
                    QuamevikTaskPanelViewModel taskManagerViewModel = new QuamevikTaskPanelViewModel(this, programmingFunction, this.CornerCompilationManager);
                    taskManagerView.DataContext = taskManagerViewModel;

                    // Not to use the method of base class because these two methods of base class may not work for special view model.
                    taskManagerViewModel.DeviceInfoObject = programmingFunction.DeviceInfoObject;

                    // Seeting key will set SimpleMenuName and Title.
                    taskManagerViewModel.Key = "PRG_TaskManager";
                    // GetToolTip uses getNodeLayerName to supply tooltip text.
                    taskManagerViewModel.GetToolTip = getNodeLayerName;
                    // Clear Task Manager View when the view is closed.
                    taskManagerViewModel.Closed += (s, e) => { taskManagerView = null; };
                }
                return taskManagerView;
            }
        }

        #endregion

        #region <Public Mothods>

        /// <summary>
        /// Adds a MASTER task (priority "0", 1 ms interval, 5 ms watchdog, no edge detection) and
        /// an Event task (priority "77", 0 ms interval, falling-edge detection, no watchdog set
        /// here).
        /// </summary>
        public void CreatInitialTask()
        {
            //MasterTask
            IecTask MasterIecTask = new IecTask(TaskMode.MASTER.ToString(), TaskMode.MASTER);
            MasterIecTask.Priority = "0";
            MasterIecTask.Interval = new Interval { Time = 1, TimeUnit = "ms" };
            MasterIecTask.WatchDog = new WatchDog { Time = 5, TimeUnit = "ms" };
            MasterIecTask.Detect = DetectMode.NONE;
            programmingFunction.ProgrammingProject.TaskManager.AddTask(MasterIecTask);


            //Event
            IecTask eventIecTask = new IecTask(TaskMode.Event.ToString(), TaskMode.Event);
            eventIecTask.Priority = "77";
            eventIecTask.Interval = new Interval { Time = 0, TimeUnit = "ms" };
            eventIecTask.Detect = DetectMode.FALLINGEDGE;
            programmingFunction.ProgrammingProject.TaskManager.AddTask(eventIecTask);
        }

        #endregion
    }
}
