/*
 * Manages the project-information view of a programming library and the modal dialogs opened from
 * it. A LibraryProjectInfoView is built on first use, cached in projectInfoView and reused until
 * RenewTaskView drops it. OnProjectInfo instead builds a new popup on every call, and an error
 * passed to HandleErrorMessage opens that same popup. Both view models get the library, the
 * keyword manager's name check and a namespace flag taken from the device's product type and
 * series. OnPopUpAddPOUInstanceView filters the unassigned POUs and, when any remain, opens a
 * dialog for assigning one to a task.
 */
using PelreLin.DranoVel.Programming.Project.UI.Module.Library.View;
using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System.Windows.Controls;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    public class ProjectInfoViewManager : PelreLin.DranoVel.Programming.UI.Utility.Error.IErrorMessageHandler
    {
        /// <summary>
        /// Tooltip source given to the cached view model when it is built. It is read only then, so
        /// a later assignment reaches a view only after RenewTaskView clears the cache.
        /// </summary>
        protected Func<object> getNodeLayerName;
        protected ProgrammingProjectFunction programmingFunction;
        /// <summary>
        /// Null means the next read of ProjectInfoView builds a new view and view model.
        /// </summary>
        protected FrameworkElement projectInfoView;
        private Library.ProgrammingLibrary library;

        public ProjectInfoViewManager(ProgrammingProjectFunction programmingFunction, Library.ProgrammingLibrary library)
        {
            this.programmingFunction = programmingFunction;
            this.library = library;
        }

        public object ContentID { get; set; }

        public Func<object> GetNodeLayerName
        {
            set
            {
                this.getNodeLayerName = value;
            }
        }

        public void RenewTaskView()
        {
            if (projectInfoView != null)
            {
                (projectInfoView.DataContext as DocumentPanelViewModel).Close();
            }
            // Clearing the field after closing makes the next ProjectInfoView read build a fresh
            // view. CloseAllView skips this step, so the closed instance is handed out again.
            this.projectInfoView = null;
        }

        public void CloseAllView()
        {
            if (projectInfoView != null)
            {
                (projectInfoView.DataContext as DocumentPanelViewModel).Close();
            }
        }

        virtual public void OnProjectInfo()
        {
            LibraryProjectInfoView nsv = new LibraryProjectInfoView();
            PopupWindowView win = new PopupWindowView();
            win.Title = UIFrameworkManager.LanguageManager.GetString("BOP_PRINT_PROJECT_INFORMATION");
            win.CustomContent = nsv;
            win.SizeToContent = SizeToContent.WidthAndHeight;
            win.Owner = Application.Current.MainWindow;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            win.ResizeMode = ResizeMode.NoResize;
            win.ShowIcon = false;

            // The flag depends only on product type and series and is recomputed for each dialog.
            var canShowNamespace = DeviceOption.IsSupportNameSpace(programmingFunction.DeviceInfoObject.ProductType, programmingFunction.DeviceInfoObject.ProductSeries);
            LibraryProjectInfoViewModel nsvm = new LibraryProjectInfoViewModel(library, programmingFunction.KeyWordManager.IsValidObjectName, canShowNamespace);
            nsv.DataContext = nsvm;
            // OK and Cancel both copy the library's namespace onto the project, so the project's
            // namespace is set even when the dialog is cancelled.
            nsvm.Cancel += (s, e) =>
            {
                programmingFunction.ProgrammingProject.NameSpace = library.NameSpace;
                win.Close();
            };
            nsvm.OK += (s, e) => 
            {
                programmingFunction.ProgrammingProject.NameSpace = library.NameSpace;
                win.Close();
            };
            // Blocks until one of the handlers above closes the window.
            win.ShowDialog();
        }

        protected virtual FrameworkElement ProjectInfoView
        {
            get
            {
                if (projectInfoView == null)
                {
                    projectInfoView = new LibraryProjectInfoView();

                    var canShowNamespace = DeviceOption.IsSupportNameSpace(programmingFunction.DeviceInfoObject.ProductType, programmingFunction.DeviceInfoObject.ProductSeries);
                    LibraryProjectInfoViewModel nsvm = new LibraryProjectInfoViewModel(library, programmingFunction.KeyWordManager.IsValidObjectName, canShowNamespace);
                    projectInfoView.DataContext = nsvm;
                    // Same resource key that OnProjectInfo uses for its popup title.
                    nsvm.Key = "BOP_PRINT_PROJECT_INFORMATION";
                    nsvm.GetToolTip = getNodeLayerName;
                }
                return projectInfoView;
            }
        }

        public void HandleErrorMessage(PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage error)
        {
            // The error's contents are not used. Every error routed here opens the project
            // information dialog.
            OnProjectInfo();
        }

        protected void OnPopUpAddPOUInstanceView(IecTaskViewModel parentTaskViewModel, bool? canAddTask)
        {
            // 將沒有被指派過的POU加到ObservableCollection中
            ObservableCollection<UnassignedPOU> unAssignedPOUs = new ObservableCollection<UnassignedPOU>();

            // Example: a POU whose POUBase is the POUType of an instance in any task is flagged
            // and left out. A POU that no task references stays in the list, unless the SFC rule
            // below drops it.
            foreach (UnassignedPOU pou in this.programmingFunction.ProgrammingProject.TaskManager.UnassignedPOUList)
            {
                // 在UnassignedPOU裡的POU若存在於Task裡，則設為已指派
                if (this.programmingFunction.ProgrammingProject.TaskManager.TaskList.Any(x => x.POUInstances.Any(y => y.POUType == pou.POUBase)))
                {
                    // A task counts as holding this POU when one of its instances has this POU as
                    // its type. Any number of matching instances or tasks is accepted.
                    // Once set, IsAssigned is never cleared here, so
                    // the flag stays set on later calls.
                    pou.IsAssigned = true;
                }

                // SFC POUs are never offered to Event or Initial tasks, even when unassigned. The
                // skip comes after the flag update, so their assigned flag is still kept current.
                if (pou.POUBase.CodeLanguage == ProgrammingLanguage.SFC
                    && (parentTaskViewModel.Type == TaskMode.Event || parentTaskViewModel.Type == TaskMode.Initial))
                {
                    continue;
                }

                if (!pou.IsAssigned)
                {
                    unAssignedPOUs.Add(pou);
                }
            }

            // With nothing to offer, an error box is shown and no dialog opens.
            if (unAssignedPOUs.Count == 0)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_TaskNoUnassignedProgram"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                return;
            }

            AddPOUInstanceView view = new AddPOUInstanceView();

            PopupWindowView win = new PopupWindowView();
            win.Title = UIFrameworkManager.LanguageManager.GetString("PRG_TASK_ASSIGN_POU");
            win.CustomContent = view;
            win.Owner = System.Windows.Window.GetWindow(Application.Current.MainWindow);
            win.ResizeMode = ResizeMode.NoResize;
            win.SizeToContent = SizeToContent.WidthAndHeight;
            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Reads the task manager view model from the cached view's DataContext, so this method
            // expects projectInfoView to be set and bound to a TaskManagerViewModel.
            var taskManagerVM = projectInfoView.DataContext as TaskManagerViewModel;

            // The view model receives both the full unassigned list and the filtered subset, along
            // with the task manager's current item and undo manager.
            AddPOUInstanceViewModel vm = new AddPOUInstanceViewModel(programmingFunction.ProgrammingProject.TaskManager.UnassignedPOUList, unAssignedPOUs, taskManagerVM.CurrentItem, parentTaskViewModel.IecTask, canAddTask, taskManagerVM.UndoActionManager);
            view.DataContext = vm;
            // Cancelling and adding an instance both just close the window. This method does
            // nothing further with the result.
            vm.Cancel += () => { win.Close(); };
            vm.AddPOUInstance += (x) => { win.Close(); };
            win.ShowIcon = false;
            win.ShowDialog();
        }
    }
}
