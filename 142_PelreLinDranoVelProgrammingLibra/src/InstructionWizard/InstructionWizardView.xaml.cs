/*
 * Hosts the instruction wizard as a modal dialog that joins the tree and table views through
 * InstructionWizardVM. ShowWindow runs on the UI dispatcher and initializes the manager on first
 * use. It refreshes the function-block, function and, for device types that allow it, library
 * roots from the current POU. It then preselects the node described by initData and shows a
 * fixed-size popup. OnConfirm hands the view model's output string to Confirmed subscribers and
 * closes the popup. Closing restores the working directory captured in the constructor and
 * disposes both this view and its view model.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using ICSharpCode.AvalonEdit.CodeCompletion;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    /// <summary>
    /// 绑定InstructionWizardTreeView、InstructionWizardTableView两个视图的类。
    /// </summary>
    public partial class InstructionWizardView : IDisposable
    {
        /// <summary>
        /// Raised with the string from vm.GetOutput when the user confirms. Dispose clears it.
        /// </summary>
        public event Action<string> Confirmed;

        /// <summary>
        /// Raised by the cancel button. This handler does not close the popup itself.
        /// </summary>
        public event Action Canceled;

        private readonly ProgrammingLanguage programmingLanguage;
        private InstructionWizardVM vm;
        private InstructionWizardManager instructionWizardManager;
        private PopupWindowView dxWindow;
        private POU pou;

        /// <summary>
        /// Assigning a different POU also pushes it into the view model. ShowWindow reads the
        /// stored POU to refresh the roots.
        /// </summary>
        public POU POU
        {
            get => pou;
            set
            {
                if (pou != value)
                {
                    pou = value;
                    if (vm != null)
                    {
                        vm.POU = value;
                    }
                }
            }
        }

        /// <summary>
        /// Captured at construction and restored when the popup closes, so any change to the
        /// process working directory made while the wizard is open is undone.
        /// </summary>
        private string strKeepWorkingFolder;

        public InstructionWizardView(InstructionWizardManager instructionWizardManager,
            ProgrammingLanguage programmingLanguage = ProgrammingLanguage.LD)
        {
            this.InitializeComponent();
            this.strKeepWorkingFolder = Directory.GetCurrentDirectory();
            this.instructionWizardManager = instructionWizardManager;
            this.programmingLanguage = programmingLanguage;
            this.DataContext = vm = new InstructionWizardVM(instructionWizardManager, programmingLanguage);
        }

        public void SetPinInfoSearchLogic(ISearchLogic<ICompletionData> searchLogic)
        {
            vm.InstructionWizardTableVM.PinInfoSearchLogic = searchLogic;
        }

        public void SetFbInstanceSearchLogic(ISearchLogic<ICompletionData> searchLogic)
        {
            vm.InstructionWizardTableVM.FbInstanceSearchLogic = searchLogic;
        }

        /// <summary>
        /// Does nothing when there is no manager. Dispatcher.Invoke runs synchronously, and
        /// ShowDialog blocks, so the call returns only after the dialog has closed.
        /// </summary>
        public void ShowWindow(string initData = "")
        {
            if (this.instructionWizardManager != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The loading indicator spans the initialization and root refreshes. It is
                    // stopped just before ShowDialog, which would otherwise block with it still
                    // shown.
                    UIFrameworkManager.LoadingDecoratorManager.Start(null,
                        new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading"));

                    // Isloaded ensures Init runs once per manager, not on every opening.
                    if (!this.instructionWizardManager.Isloaded)
                    {
                        this.instructionWizardManager.Init();
                    }

                    // Resets the search scope to All each time the wizard opens.
                    vm.InstructionWizardTreeView.SetSearchScope(SearchScope.All);

                    this.instructionWizardManager?.UpdateRootFolderFunctionBlock(this.pou);
                    this.instructionWizardManager?.UpdateRootFunction(this.pou);
                    if (DeviceOption.IsInstructionWizardContainLibNode(
                        this.instructionWizardManager.DeviceInfoObject.ProductType,
                        this.instructionWizardManager.DeviceInfoObject.ProductSeries))
                    {
                        this.instructionWizardManager?.UpdateRootLibrary(this.pou);
                    }

                    // newInfo stays null when initData is blank or cannot be parsed, and
                    // InitSelectedItem then falls back to the first child of a root.
                    ApiInfo newInfo = null;
                    TryInitApiInfo(initData, out newInfo, this.programmingLanguage);
                    vm.InstructionWizardTreeView.InitSelectedItem(newInfo);

                    this.dxWindow = new PopupWindowView
                    {
                        Title = UIFrameworkManager.LanguageManager.GetString("PRG_APIEditor_Title"),
                        CustomContent = this,
                        ResizeMode = ResizeMode.NoResize,
                        ShowIcon = false,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        Width = 750,
                        Height = 500,
                    };

                    // On close, restores the working directory, then disposes this view (events,
                    // bindings, search logic) and after that the view model.
                    this.dxWindow.Closed += (s, e) =>
                    {
                        Directory.SetCurrentDirectory(this.strKeepWorkingFolder);
                        this.Dispose();
                        vm.Dispose();
                    };

                    this.dxWindow.Unloaded += (s, e) =>
                    {
                    };
                    UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                    this.dxWindow.ShowDialog();
                });
            }
        }

        /// <summary>
        /// Short-circuits: if initData is null or whitespace, or the manager is null, it returns
        /// false without calling TryCreateApiInfo, leaving newInfo null. ShowWindow ignores the
        /// return value and uses only newInfo.
        /// </summary>
        private bool TryInitApiInfo(string initData, out ApiInfo newInfo,
            ProgrammingLanguage programmingLanguage = ProgrammingLanguage.LD)
        {
            newInfo = null;
            return !string.IsNullOrWhiteSpace(initData) && this.instructionWizardManager != null &&
                   this.instructionWizardManager.TryCreateApiInfo(initData, out newInfo, programmingLanguage);
        }

        #region ButtonEvent
		
        private void OnConfirm(object sender, RoutedEventArgs e)
        {
            var data = vm.GetOutput();
            // Confirmed must be raised before Close, because closing runs the Closed handler,
            // whose Dispose call sets Confirmed to null.
            this.Confirmed?.Invoke(data);
            this.dxWindow.Close();
            // After this, a later Dispose call no longer closes this popup.
            this.dxWindow = null;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.Canceled?.Invoke();
        }

        #endregion

        #region IDispose

        /// <summary>
        /// Clears event subscribers, bindings on both content controls and the injected search
        /// logic, and closes the popup if it is still referenced. The view model is disposed
        /// separately, by the Closed handler.
        /// </summary>
        public void Dispose()
        {
            this.Confirmed = null;
            this.Canceled = null;
            BindingOperations.ClearAllBindings(this.TreeViewContentControl);
            BindingOperations.ClearAllBindings(this.TableViewContentControl);
            vm.InstructionWizardTableVM.PinInfoSearchLogic = null;
            vm.InstructionWizardTableVM.FbInstanceSearchLogic = null;
            if (this.dxWindow != null)
            {
                this.dxWindow.Close();
            }
        }

        #endregion

        //切换焦点至搜索框
        private void OnFocusSearchPanel(object sender, ExecutedRoutedEventArgs e)
        {
            vm.InstructionWizardTreeView.FocusSearchPanel();
        }
    }
}
