/*
 * Builds the modal dialog for adding a new POU and creates the structured-text and C editor views
 * for an existing POU. It takes every project service from the members of its PouViewManager base.
 * The dialog path reloads task data for the current culture and then builds a NewProgramViewModel.
 * When the view model raises AddPou, the window closes and the new POU is handed to the editor.
 * Each editor path creates the view and fetches its view model from DataContext. It then fills
 * that view model with the POU and the shared managers, attaches events, and finally syncs online
 * status and breakpoints.
 */
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Module.Pou;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.IntelliSense.Function;
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;

namespace PelreLin.DranoVel.CornerProgramming.Project.UI
{
    /// <summary>
    /// Overrides how the new-POU dialog and the ST and C editor views are built; the event attach
    /// and detach overrides only call the base implementation.
    /// </summary>
    public class CornerPouViewManager: PouViewManager
    {
        /// <summary>
        /// Passes all six dependencies straight to the base constructor and adds no state of its
        /// own, so programmingFunction, addressFunction and the other members used below belong to
        /// the base class.
        /// </summary>
        public CornerPouViewManager(ProgrammingProjectFunction programmingFunction,
            AddressFunction addressFunction,
            PlcSecurityData securityData,
            Programming.Library.Function.LibraryFunction libraryFunction,
            IntelliSenseFunction intelliSenseFunction,
            Programming.LibraryUI.InstructionWizard.InstructionWizardManager instructionWizardManager) : base(
            programmingFunction,
            addressFunction,
            securityData,
            libraryFunction,
            intelliSenseFunction,
            instructionWizardManager)
        {
            
        }

        /// <summary>
        /// Blocks until the popup closes, because the window is shown with ShowDialog at the end.
        /// </summary>
        public override void OnPopupNewPouView(PouType pouType)
        {
            NewProgramView newProgramView = new NewProgramView();

            PopupWindowView window = new PopupWindowView();
            // Only these four POU types set a title; any other value leaves Title at whatever
            // PopupWindowView starts with.
            if (pouType == PouType.PROGRAM)
            {
                window.Title = UIFrameworkManager.LanguageManager.GetString("PRG_NewProgram");
            }
            else if (pouType == PouType.FUNCTION_BLOCK)
            {
                window.Title = UIFrameworkManager.LanguageManager.GetString("PRG_ADD_FUNCTION_BLOCK");
            }
            else if (pouType == PouType.FUNCTION)
            {
                window.Title = UIFrameworkManager.LanguageManager.GetString("PRG_ADD_FUNCTION");
            }
            else if (pouType == PouType.INTERFACE)
            {
                window.Title = UIFrameworkManager.LanguageManager.GetString("PRG_ADD_INTERFACE");
            }

            // The window sizes itself to the view, cannot be resized, and opens centred on the
            // application's main window, which it is owned by.
            window.CustomContent = newProgramView;
            window.ResizeMode = ResizeMode.NoResize;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.Owner = Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowIcon = false;
            // Runs before the view model is constructed, so the TaskManager handed over through
            // ProgrammingProject has already been reloaded for the current UI culture.
            programmingFunction.TaskFileReader.ReloadTaskXMLByCulture(programmingFunction.ProgrammingProject.TaskManager, UIFrameworkManager.LanguageManager.CurrentCulture);
            NewProgramViewModel viewModel = new NewProgramViewModel(programmingFunction.PouOptionManager,
                programmingFunction.ProgrammingProject, programmingFunction.KeyWordManager, programmingFunction.TaskOptionManager, pouType, programmingFunction.VariableOptionManager);
            // These flags are set after construction but before the view becomes the DataContext.
            viewModel.IsStandardProject = IsStandardProject;
            viewModel.IsSupportOOP = programmingFunction.PouOptionManager.IsSupportOOP;
            viewModel.AutoAssignIsVisible = false;
            newProgramView.DataContext = viewModel;
            // Two handlers are subscribed to AddPou, this one and OnProgrammingEditor below, and
            // delegates run in subscription order. So the dialog is closed before the editor for
            // the new POU is opened.
            viewModel.AddPou += (p) =>
            {
                window.Close();
            };
            // Cancel only closes the window, so OnProgrammingEditor is not called on this path.
            viewModel.Cancel += (s, e) =>
            {
                window.Close();
            };
            viewModel.AddPou += OnProgrammingEditor;
            // Key presses on the whole window are forwarded to the view model, which decides what
            // each key does.
            window.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };
            // Returns once Close is called from the AddPou or Cancel handler, or once the user
            // closes the window.
            window.ShowDialog();
        }


        /// <summary>
        /// Builds a fresh STView and reuses the view model the view created as its DataContext,
        /// then configures that view model in place. Neither ownerType nor showLeftDiff is read
        /// here.
        /// </summary>
        public override UserControl GetStView(POU pou, PouType? ownerType, bool? showLeftDiff = null)
        {
            var st = new STView(programmingFunction.KeyWordManager);
            var stViewModel = st.DataContext as STViewModel;
            // A POU with a non-empty NameSpace opens read-only; a null or empty NameSpace leaves
            // the editor editable.
            if (!string.IsNullOrEmpty(pou.NameSpace))
            {
                stViewModel.IsReadOnly = true;
            }

            stViewModel.CanShowNamespaceIntelliSense = CanShowNamespaceIntelliSense;
            // The as cast yields null when the POU's worksheet is not a TextWorkSheet, and the
            // view model receives that null.
            stViewModel.TextWorkSheet = pou.CodeWorkSheet as TextWorkSheet;
            stViewModel.PouOrDut = pou;
            stViewModel.ContentId = pou.GlobalId;
            // When PouInterface is null, LocalVarWorkSheet becomes null and the duplicate-name
            // check below is not assigned.
            stViewModel.LocalVarWorkSheet = pou?.PouInterface?.GetVarWorkSheet();
            if (pou?.PouInterface != null)
            {
                stViewModel.CheckLocalVariableNameDuplicated = pou.CheckVarNameDuplicated;
            }

            stViewModel.ProgrammingProject = programmingFunction.ProgrammingProject;
            stViewModel.ProjectReader = programmingFunction.ProgrammingProjectFileReader;
            stViewModel.ProjectNotifyCenter = programmingFunction.ProjectNotifyCenter;
            stViewModel.IntelliSenseFunction = intelliSenseFunction;
            stViewModel.AddressManager = addressFunction.AddressManager;
            stViewModel.AddressCommentManager = addressFunction.AddressCommentManager;
            stViewModel.AddressCommentManager = addressFunction.AddressCommentManager;
            stViewModel.VarAddressManager = programmingFunction.VarAddressManager;
            stViewModel.LibraryFunction = libraryFunction;
            stViewModel.DeviceInfoObject = programmingFunction.DeviceInfoObject;

            // Each editor gets its own variable table view, bound to this POU and to the project's
            // POU, DUT, global-variable, library and address managers. The IsLibraryProject flag
            // goes first.
            stViewModel.VariableTableView = VariableTableViewFactory.Create(programmingFunction.IsLibraryProject, programmingFunction.VariableOptionManager,
                programmingFunction.ProgrammingProject.PouManager,
                programmingFunction.ProgrammingProject.DutManager,
                addressFunction.AddressManager,
                pou, programmingFunction.VarTypeChecker,
                programmingFunction.ProgrammingProjectFileReader.VariableReader, programmingFunction.KeyWordManager
                , programmingFunction.DeviceInfoObject,
                programmingFunction.ProgrammingProject.GlobalVarManager,
                programmingFunction.CsvImportManager,
                programmingFunction.ProjectNotifyCenter,
                programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
                programmingFunction.ProgrammingProject.LibraryManager, programmingFunction.ProgrammingProject,
                programmingFunction.AllocationUnitList,
                programmingFunction.VarAddressManager,
                programmingFunction.ProgrammingProject.VarSubCmtManager);
            // The symbol view is built from a smaller set than the variable table: no
            // library-project flag, variable reader, device info, CSV import, notify centre or
            // allocation units.
            stViewModel.AddSymbolView = AddSymbolViewFactory.Create(programmingFunction.VariableOptionManager,
                programmingFunction.ProgrammingProject.PouManager,
                programmingFunction.ProgrammingProject.DutManager,
                addressFunction.AddressManager,
                pou, programmingFunction.VarTypeChecker
                , programmingFunction.KeyWordManager,
                programmingFunction.ProgrammingProject.GlobalVarManager,
                programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
                programmingFunction.ProgrammingProject.LibraryManager,
                programmingFunction.ProgrammingProject,
                programmingFunction.VarAddressManager);
            stViewModel.InstructionWizardManager = instructionWizardManager;

            // Events are attached only after every property above is set, and before the status
            // sync and breakpoint reload.
            StViewModel_AttachEvents(stViewModel);
            // Help requests carry a library name and go to the library manager's ShowHelp; the C
            // view gets no such handler.
            stViewModel.ShowHelpEvent += (libName) =>
            {
                libraryFunction.ProgrammingLibraryManager.ShowHelp(libName);
            };
            // These two calls come last, after the view model already holds its worksheet, POU and
            // project references.
            stViewModel?.SyncOnlineStatus();
            stViewModel?.ReloadBreakPointAndSetDebugIcon();

            // The caller gets the view itself; its view model stays reachable through DataContext.
            return st;


        }

        /// <summary>
        /// Delegates unchanged to PouViewManager, so events are attached exactly as the base class
        /// does it.
        /// </summary>
        protected override void StViewModel_AttachEvents(STViewModel vm)
        {
            base.StViewModel_AttachEvents(vm);
        }
        /// <summary>
        /// Delegates unchanged to PouViewManager; nothing here detaches the ShowHelpEvent lambda
        /// added in GetStView.
        /// </summary>
        protected override void StViewModel_DetachEvents(STViewModel vm)
        {
            base.StViewModel_DetachEvents(vm);
        }

        /// <summary>
        /// Follows the same steps as GetStView for a CView, but without the read-only check on
        /// NameSpace, the namespace IntelliSense flag, the instruction wizard and the help handler.
        /// </summary>
        public override UserControl GetCView(POU pou)
        {
            var c = new CView(programmingFunction.KeyWordManager);
            var cViewModel = c.DataContext as CViewModel;

            // As in the ST path, a worksheet that is not a TextWorkSheet leaves TextWorkSheet
            // null.
            cViewModel.TextWorkSheet = pou.CodeWorkSheet as TextWorkSheet;
            cViewModel.PouOrDut = pou;
            cViewModel.ContentId = pou.GlobalId;
            // A missing PouInterface leaves LocalVarWorkSheet null and skips assigning the
            // duplicate-name check.
            cViewModel.LocalVarWorkSheet = pou?.PouInterface?.GetVarWorkSheet();
            if (pou?.PouInterface != null)
            {
                cViewModel.CheckLocalVariableNameDuplicated = pou.CheckVarNameDuplicated;
            }

            cViewModel.ProgrammingProject = programmingFunction.ProgrammingProject;
            cViewModel.ProjectReader = programmingFunction.ProgrammingProjectFileReader;
            cViewModel.ProjectNotifyCenter = programmingFunction.ProjectNotifyCenter;
            cViewModel.IntelliSenseFunction = intelliSenseFunction;
            cViewModel.AddressManager = addressFunction.AddressManager;
            cViewModel.AddressCommentManager = addressFunction.AddressCommentManager;
            cViewModel.AddressCommentManager = addressFunction.AddressCommentManager;

            cViewModel.VarAddressManager = programmingFunction.VarAddressManager;

            cViewModel.LibraryFunction = libraryFunction;
            cViewModel.DeviceInfoObject = programmingFunction.DeviceInfoObject;

            // Uses the same argument list as the ST editor's variable table, so both editor kinds
            // see the same managers for this POU.
            cViewModel.VariableTableView = VariableTableViewFactory.Create(programmingFunction.IsLibraryProject, programmingFunction.VariableOptionManager,
                programmingFunction.ProgrammingProject.PouManager,
                programmingFunction.ProgrammingProject.DutManager,
                addressFunction.AddressManager,
                pou, programmingFunction.VarTypeChecker,
                programmingFunction.ProgrammingProjectFileReader.VariableReader, programmingFunction.KeyWordManager
                , programmingFunction.DeviceInfoObject,
                programmingFunction.ProgrammingProject.GlobalVarManager,
                programmingFunction.CsvImportManager,
                programmingFunction.ProjectNotifyCenter,
                programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
                programmingFunction.ProgrammingProject.LibraryManager, programmingFunction.ProgrammingProject,
                programmingFunction.AllocationUnitList,
                programmingFunction.VarAddressManager,
                programmingFunction.ProgrammingProject.VarSubCmtManager);
            // Built the same way as the ST editor's symbol view.
            cViewModel.AddSymbolView = AddSymbolViewFactory.Create(programmingFunction.VariableOptionManager,
                programmingFunction.ProgrammingProject.PouManager,
                programmingFunction.ProgrammingProject.DutManager,
                addressFunction.AddressManager,
                pou, programmingFunction.VarTypeChecker
                , programmingFunction.KeyWordManager,
                programmingFunction.ProgrammingProject.GlobalVarManager,
                programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
                programmingFunction.ProgrammingProject.LibraryManager,
                programmingFunction.ProgrammingProject,
                programmingFunction.VarAddressManager);

            // Uses the C-specific attach hook, which this class does not override, after all
            // properties are set and before the online sync and breakpoint reload.
            CViewModel_AttachEvents(cViewModel);
            cViewModel?.SyncOnlineStatus();
            cViewModel?.ReloadBreakPointAndSetDebugIcon();

            return c;
        }
    }
}
