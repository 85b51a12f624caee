/*
 * Builds the two child views of the task panel, the task manager and the variable usage view,
 * together with their view models, when the panel view model is created. The task manager view
 * model is bound to the project's TaskManager, task options, device info and POU list, and it is
 * loaded through Initial. The variable usage view model is refreshed after each compile through a
 * handler that holds the panel only by a weak reference. Closing the task manager clears its view,
 * so a later call to Init_QuamevikTaskManagerView would build it again.
 */
using PelreLin.DranoVel.CornerProgramming.Compilation;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System.Collections.Specialized;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    class QuamevikTaskPanelViewModel : DeviceDocumentPanelViewModel
    {
        #region <Private Memeber>

        private QuamevikTaskViewManager quamevikTaskViewManager;

        private ProgrammingProjectFunction programmingFunction;

        private CornerCompilationManager cornerCompilationManager;

        #endregion

        public QuamevikTaskPanelViewModel(QuamevikTaskViewManager quamevikTaskViewManager, ProgrammingProjectFunction programmingFunction, CornerCompilationManager cornerCompilationManager)
        {
            this.quamevikTaskViewManager = quamevikTaskViewManager;
            this.programmingFunction = programmingFunction;
            this.cornerCompilationManager = cornerCompilationManager;
            Init_QuamevikTaskManagerView();
            Init_QuamevikVariableUsageView();
        }

        #region <Public Properties>

        public QuamevikTaskManagerView QuamevikTaskManagerView { get => GetProperty(() => QuamevikTaskManagerView);
            set => SetProperty(() => QuamevikTaskManagerView, value); }

        public QuamevikVariableUsageView QuamevikVariableUsageView
        {
            get => GetProperty(() => QuamevikVariableUsageView);
            set => SetProperty(() => QuamevikVariableUsageView, value);
        }

        #endregion

        /// <summary>
        /// Builds the view only if none exists. The editable state is set from the device's online
        /// status on every call, even when the view already exists.
        /// </summary>
        private void Init_QuamevikTaskManagerView()
        {
            if (QuamevikTaskManagerView == null)
            {
                QuamevikTaskManagerView = new QuamevikTaskManagerView();
                QuamevikTaskManagerViewModel QuamevikTaskManagerViewModel = new QuamevikTaskManagerViewModel(programmingFunction.ProgrammingProject.TaskManager, programmingFunction.TaskOptionManager);

                QuamevikTaskManagerView.DataContext = QuamevikTaskManagerViewModel;
                QuamevikTaskManagerViewModel.ReloadTaskLocalization += programmingFunction.TaskFileReader.ReloadTaskXMLByCulture;
                QuamevikTaskManagerViewModel.AddPOUInstance += quamevikTaskViewManager.OnPopUpAddPOUInstanceView;
                QuamevikTaskManagerViewModel.DeviceInfoObject = programmingFunction.DeviceInfoObject;
                // Device property changes and program POU list changes reach the view model
                // through weak handlers, so these long-lived objects do not keep it alive.
                QuamevikTaskManagerViewModel.DeviceInfoObject.PropertyChanged += new WeakEventHandler<System.ComponentModel.PropertyChangedEventArgs>(QuamevikTaskManagerViewModel.DeviceInfoObject_PropertyChanged).Handler;

                programmingFunction.ProgrammingProject.PouManager.GetProgramPouList().CollectionChanged += new WeakEventHandler<NotifyCollectionChangedEventArgs>(QuamevikTaskManagerViewModel.POUCollectionChanged).Handler;
                // Clear Task Manager View when the view is closed.
                QuamevikTaskManagerViewModel.Closed += (s, e) => { QuamevikTaskManagerView = null; };
                // Initial runs last, after all handlers and the device info are set up.
                QuamevikTaskManagerViewModel.Initial();
            }
            (QuamevikTaskManagerView.DataContext as QuamevikTaskManagerViewModel).ChangeEditableState(programmingFunction.DeviceInfoObject.IsOnline);
        }

        private void Init_QuamevikVariableUsageView()
        {
            if (QuamevikVariableUsageView == null)
            {
                QuamevikVariableUsageView = new QuamevikVariableUsageView();
                // IsAnyCompileFinish is read once here, when the view model is built.
                QuamevikVariableUsageViewModel QuamevikVariableUsageViewModel = new QuamevikVariableUsageViewModel(programmingFunction, cornerCompilationManager, quamevikTaskViewManager.IsAnyCompileFinish);

                QuamevikVariableUsageView.DataContext = QuamevikVariableUsageViewModel;
                // Need refresh QuamevikVariableUsageView when compileFinish.
                // Subscribed through a weak reference so that this panel view model can be collected.
                var weakSelf = new System.WeakReference<QuamevikTaskPanelViewModel>(this);
                // The lambda captures only the weak reference. Once the panel has been collected,
                // each compile finish does nothing.
                cornerCompilationManager.CompileFinishEvent += () =>
                {
                    if (weakSelf.TryGetTarget(out var self))
                    {
                        self.Compiler_CompileFinish();
                    }
                };
            }
        }

        /// <summary>
        /// Assumes QuamevikVariableUsageView is still set and holds a QuamevikVariableUsageViewModel; the
        /// handler is reached through a weak reference, so it does not keep this panel view model alive.
        /// </summary>
        void Compiler_CompileFinish()
        {
            (QuamevikVariableUsageView.DataContext as QuamevikVariableUsageViewModel).Refresh();
        }
    }
}
