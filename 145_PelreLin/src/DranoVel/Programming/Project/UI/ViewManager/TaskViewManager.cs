/*
 * Owns at most one task manager document, which it builds when it is first needed and keeps in
 * taskManagerView. Every read of TaskManagerView updates the editable state from the device's
 * online flag and reloads the tasks. OnTaskManager, which HandleErrorMessage also calls, docks the
 * view. When the view closes it removes the handlers it put on shared objects and clears the
 * cache, so the next read builds a new view. OnPopUpAddPOUInstanceView is wired to the view
 * model's AddPOUInstance event and opens a modal dialog that lists the programs a task may take.
 */
using System;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Project.Type;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Programming.Utility.Language;
using System.Runtime.CompilerServices;

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    public class TaskViewManager : IErrorMessageHandler, IDisposable
    {
        #region fields
        /// <summary>
        /// Read only when a view is built, so it must be set before the first read of
        /// TaskManagerView to become the tooltip source.
        /// </summary>
        protected Func<object> getNodeLayerName;
        protected ProgrammingProjectFunction programmingFunction;
        protected FrameworkElement taskManagerView;
        #endregion fields

        #region properties
        public object ContentID { get; set; }
        #endregion properties

        #region public method
        public TaskViewManager(ProgrammingProjectFunction programmingFunction)
        {
            this.programmingFunction = programmingFunction;
        }
        #endregion public method

        #region private method     
        /// <summary>
        /// Changing it later does not reach a view that already exists.
        /// </summary>
        public Func<object> GetNodeLayerName
        {
            set
            {
                getNodeLayerName = value;
            }
        }
        /// <summary>
        /// Closes any open view and clears the cache, so the next read builds a new one.
        /// </summary>
        public void RenewTaskView()
        {
            if (taskManagerView != null)
            {
                (taskManagerView.DataContext as DocumentPanelViewModel).Close();
            }
            taskManagerView = null;
        }
        /// <summary>
        /// Closes the view without clearing the cache itself; the cache is cleared only if the
        /// Closed handler runs.
        /// </summary>
        public void CloseAllView()
        {
            if (taskManagerView != null)
            {
                (taskManagerView.DataContext as DocumentPanelViewModel).Close();
            }
        }
        /// <summary>
        /// Every error message, whatever its content, brings up the task manager.
        /// </summary>
        public void HandleErrorMessage(ErrorMessage error)
        {
            OnTaskManager();
        }
        /// <summary>
        /// The getter is read twice here, so its state update and task reload run twice on each
        /// call.
        /// </summary>
        public virtual void OnTaskManager()
        {
            ((ILayout)TaskManagerView.DataContext).ContentId = ContentID;
            UIFrameworkManager.LayoutManager.AddDocumentPanel(TaskManagerView, true);
        }
        /// <summary>
        /// Building the view happens once per open. The state update and reload that follow run on
        /// every read, whether or not the view is new.
        /// </summary>
        protected virtual FrameworkElement TaskManagerView
        {
            get
            {
                if (this.taskManagerView == null)
                {
                    this.taskManagerView = new TaskManagerView();
                    var taskManagerViewModel = new TaskManagerViewModel(programmingFunction.ProgrammingProject.TaskManager, programmingFunction.TaskOptionManager);
                    this.taskManagerView.DataContext = taskManagerViewModel;
                    // The handlers below are attached only when the view is built; the ones on the
                    // shared device and program-list objects are detached when the view closes.
                    taskManagerViewModel.ReloadTaskLocalization += programmingFunction.TaskFileReader.ReloadTaskXMLByCulture;
                    taskManagerViewModel.AddPOUInstance += OnPopUpAddPOUInstanceView;
                    taskManagerViewModel.DeviceInfoObject = programmingFunction.DeviceInfoObject;
                    programmingFunction.DeviceInfoObject.PropertyChanged += taskManagerViewModel.DeviceInfoObject_PropertyChanged;
                    programmingFunction.ProgrammingProject.PouManager.GetProgramPouList().CollectionChanged += taskManagerViewModel.POUCollectionChanged;
                    taskManagerViewModel.Key = "PRG_TaskManager";
                    taskManagerViewModel.GetToolTip = getNodeLayerName; 
                    // Without these removals the shared device and program list would keep calling
                    // a view model that is closed.
                    taskManagerViewModel.Closed += (s, e) =>
                    {
                        programmingFunction.DeviceInfoObject.PropertyChanged -= taskManagerViewModel.DeviceInfoObject_PropertyChanged;
                        programmingFunction.ProgrammingProject.PouManager.GetProgramPouList().CollectionChanged -= taskManagerViewModel.POUCollectionChanged;
                        this.taskManagerView = null;
                    };
                }
                // Reads the view model again so the steps below apply to a new view and to a
                // cached one alike.
                var taskManagerViewModel1 = (taskManagerView.DataContext as TaskManagerViewModel);
                taskManagerViewModel1.ChangeEditableState(programmingFunction.DeviceInfoObject.IsOnline);
                taskManagerViewModel1.ReloadTask();
                return this.taskManagerView;
            }
        }
        /// <summary>
        /// Assumes a view exists; its callers run while the view is open.
        /// </summary>
        protected virtual TaskManagerViewModel TaskManagerViewModel
        {
            get
            {
                return this.taskManagerView.DataContext as TaskManagerViewModel;
            }
        }
        /// <summary>
        /// Builds the list from the task manager's unassigned programs, and shows an error message
        /// instead of the dialog when nothing qualifies.
        /// </summary>
        public void OnPopUpAddPOUInstanceView(IecTaskViewModel parentTaskViewModel, bool? canAddTask)
        {
            ObservableCollection<UnassignedPOU> unassignedPOUViewModelList = new ObservableCollection<UnassignedPOU>();
            foreach (UnassignedPOU pou in programmingFunction.ProgrammingProject.TaskManager.UnassignedPOUList)
            {
                // Marks a program assigned if any task holds an instance of it.
                if (programmingFunction.ProgrammingProject.TaskManager.TaskList.Any(x => x.POUInstances.Any(y => y.POUType == pou.POUBase)))
                {
                    // The flag is only ever set to true here, never cleared.
                    pou.IsAssigned = true;
                }
                // SFC programs are left out for Event and Initial tasks. For example, an SFC
                // program is offered to a cyclic task but not to an Event task, and an ST program
                // is offered to either if no task holds it.
                if (pou.POUBase.CodeLanguage != ProgrammingLanguage.SFC || !((parentTaskViewModel.Type == TaskMode.Event) || (parentTaskViewModel.Type == TaskMode.Initial)))
                {
                    if (!pou.IsAssigned)
                    {
                        unassignedPOUViewModelList.Add(pou);
                    }
                }
            }
            if (unassignedPOUViewModelList.Count > 0)
            {
                AddPOUInstanceView addPOUInstanceView = new AddPOUInstanceView();
                PopupWindowView window = new PopupWindowView();
                window.Title = UIFrameworkManager.LanguageManager.GetString("PRG_TASK_ASSIGN_POU");
                window.CustomContent = addPOUInstanceView;
                window.Owner = Window.GetWindow(Application.Current.MainWindow);
                window.ResizeMode = ResizeMode.NoResize;
                window.SizeToContent = SizeToContent.WidthAndHeight;
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                var tvm = TaskManagerViewModel;
                // The dialog gets the full unassigned list, the filtered list, the current
                // selection, the target task and the view's undo manager, so additions can be
                // undone from the task view.
                var addPOUViewModel = new AddPOUInstanceViewModel(programmingFunction.ProgrammingProject.TaskManager.UnassignedPOUList, unassignedPOUViewModelList, tvm.CurrentItem, parentTaskViewModel.IecTask, canAddTask, tvm.UndoActionManager);
                addPOUInstanceView.DataContext = addPOUViewModel;
                addPOUViewModel.Cancel += () => window.Close();
                addPOUViewModel.AddPOUInstance += (x) => window.Close();
                window.ShowIcon = false;
                window.ShowDialog();
            }
            else
            {
                // Reached when every candidate is assigned or filtered out, for example when only
                // SFC programs are left and the task is an Initial task.
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_TaskNoUnassignedProgram"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
            }
        }
        public void Dispose()
        {
            OnDispose();
        }
        /// <summary>
        /// Does nothing here. Derived classes override it to release their own resources on
        /// Dispose.
        /// </summary>
        protected virtual void OnDispose()
        {
        }
        #endregion private method
    }
}
