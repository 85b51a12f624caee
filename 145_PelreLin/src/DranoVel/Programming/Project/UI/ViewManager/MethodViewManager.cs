/*
 * Opens, caches and closes the editor panels for the methods of function-block POUs, in ladder
 * (LD) or structured text (ST), and shows the modal dialogs for method properties and for adding a
 * method. Each editor is built once and stored in a view cache under the method's GlobalId.
 * Closing the panel removes that entry, and removing a method or its owning FB POU closes its
 * cached panel. OpenEditorAtProgramLocation and the two-argument OnProgrammingEditor first refuse
 * forever-locked POUs. They then open the editor only if a related view of the POU is already open
 * or the password prompts pass (project password, then program ID, then POU password). New editors
 * get their services from the injected ProgrammingProjectFunction, and their navigation events are
 * routed to the other view managers it holds.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Project.UI.Module.Pou;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.Security.UI.Views;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.IntelliSense.Function;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    /// <summary>
    /// Every open request checks this instance's own viewCache before building anything, so a
    /// second request for the same method returns the panel already built rather than creating a
    /// new one.
    /// </summary>
    public class MethodViewManager
    {
        #region Properties
        /// <summary>
        /// Set only through the write-only GetNodeLayerName property. OpenEditorAtProgramLocation
        /// passes it on, so an opened panel's tooltip is whatever it returns for the method's
        /// GlobalId. When it is null, the ?. call leaves the tooltip null.
        /// </summary>
        private Func<Guid, object> getNodeLayerName;
        ProgrammingProjectFunction programmingFunction;
        AddressFunction addressFunction;
        LibraryFunction libraryFunction;
        InstructionWizardManager instructionWizardManager;
        private IntelliSenseFunction intelliSenseFunction;

        /// <summary>
        /// Defaults to true and is copied into each properties or new-method view model when its
        /// dialog is built, so a later change does not reach a dialog that is already open.
        /// </summary>
        public bool IsStandardProject { get; set; } = true;

        /// <summary>
        /// Copied into each ST view model only when GetStView builds it; cached ST editors keep the
        /// value they were created with.
        /// </summary>
        public bool CanShowNamespaceIntelliSense { get; set; }

        /// <summary>
        /// Handed by reference to each POU properties view model, so the dialog works on this same
        /// collection instance.
        /// </summary>
        public ObservableCollection<AccessSpecifier> AccessSpecifierSupportList { get; set; }

        /// <summary>
        /// There is no getter, so the stored function can only be reached through
        /// OpenEditorAtProgramLocation.
        /// </summary>
        public Func<Guid, object> GetNodeLayerName
        {
            set
            {
                getNodeLayerName = value;
            }
        }



        /// <summary>
        /// These three delegates are copied into each variable table view model when an editor is
        /// built. They must be set before editors are opened, because cached editors keep the
        /// values they were given.
        /// </summary>
        public Action<List<VariableModel>> AddVariableToMonitorTableDelegate { get; set; }
        public Action<List<VariableModel>> AddVariableToDataTracerDelegate { get; set; }
        public Action<List<VariableModel>> AddVariableToDataLoggerDelegate { get; set; }

        /// <summary>
        /// Supplies the project password, the program ID and the login-once flags that
        /// checkPassword reads. Once a flag is set on this object, later opens skip that prompt.
        /// </summary>
        PlcSecurityData securityData;
        #endregion

        /// <summary>
        /// Maps a method's GlobalId to the UserControl of its editor. GetProgrammingEditor adds
        /// entries, and the Closed handler it attaches removes them.
        /// </summary>
        private ViewCacheSystem viewCache = new ViewCacheSystem();

        #region Constructor

        /// <summary>
        /// Stores the injected services and subscribes to the FB POU list, so deleting a
        /// function-block POU closes the editors of its methods. The list is fetched once here, so
        /// the subscription is on the collection instance returned at construction.
        /// </summary>
        public MethodViewManager(ProgrammingProjectFunction programmingFunction, 
            AddressFunction addressFunction,
            PlcSecurityData securityData,
            LibraryFunction libraryFunction,
            IntelliSenseFunction intelliSenseFunction,
            InstructionWizardManager instructionWizardManager)
        {
            this.programmingFunction = programmingFunction;
            this.addressFunction = addressFunction;
            this.securityData = securityData;
            this.libraryFunction = libraryFunction;
            this.intelliSenseFunction = intelliSenseFunction;
            this.instructionWizardManager = instructionWizardManager;
            this.programmingFunction.ProgrammingProject.PouManager.GetFbPouList().CollectionChanged += PouCollectionChanged;
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Only Remove actions are handled; Reset, Replace, Move and Add leave open editors as they
        /// are. For each removed POU, every method's GlobalId is looked up in the cache and, on a
        /// hit, that panel's DocumentPanelViewModel is asked to close. The cache entry itself is
        /// removed by the Closed handler that GetProgrammingEditor attached.
        /// </summary>
        private void PouCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (POU poutype in e.OldItems)
                {
                    // Declared outside the method loop but overwritten by each CheckIsInCache
                    // call, so only the result of the current lookup is used.
                    UserControl userControl = null;
                    foreach (Method method in poutype.MethodManager.MethodList)
                    {


                        if (this.viewCache.CheckIsInCache(method.GlobalId, out userControl))
                        {
                            (userControl.DataContext as DocumentPanelViewModel).Close();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies the same close-on-remove logic to single methods rather than whole POUs. Its
        /// signature matches NotifyCollectionChangedEventHandler, so it can be attached to a method
        /// collection's CollectionChanged event. Any action other than Remove is ignored.
        /// </summary>
        public void MethodsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Method method in e.OldItems)
                {
                    UserControl userControl = null;
                    
                    if (this.viewCache.CheckIsInCache(method.GlobalId, out userControl))
                    {
                        (userControl.DataContext as DocumentPanelViewModel).Close();
                    }
                }
            }
        }

        /// <summary>
        /// Shows a modal, non-resizable popup centred on the main window, with a PouPropertiesView
        /// bound to a new PouPropertiesViewModel for the method. Both Confirmed and Cancel close
        /// the popup, and key presses on the window are forwarded to the view model. ShowDialog
        /// blocks until the popup closes.
        /// </summary>
        public virtual void OnPopupPouPropertiesView(Method method, ProgrammingLibrary programmingLibrary)
        {
            PouPropertiesView myPouPropertiesView = new PouPropertiesView();

            PopupWindowView popupPouPropertiesView = new PopupWindowView();
            popupPouPropertiesView.Title = UIFrameworkManager.LanguageManager.GetString("BOP_PROPERTIES");
            popupPouPropertiesView.CustomContent = myPouPropertiesView;
            popupPouPropertiesView.ResizeMode = ResizeMode.NoResize;
            popupPouPropertiesView.SizeToContent = SizeToContent.WidthAndHeight;
            popupPouPropertiesView.Owner = Application.Current.MainWindow;
            popupPouPropertiesView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupPouPropertiesView.ShowIcon = false;
            // ---- UI data binding

            PouPropertiesViewModel viewModel = new PouPropertiesViewModel(method, this.programmingFunction, programmingLibrary);


            // IsStandardProject, IsSupportOOP and the access specifier list are read once here, so
            // each dialog sees the values current when it opened.
            viewModel.IsStandardProject = this.IsStandardProject;

            viewModel.IsSupportOOP = this.programmingFunction.PouOptionManager.IsSupportOOP;
            viewModel.AccessSpecifierSupportList = AccessSpecifierSupportList;

            myPouPropertiesView.DataContext = viewModel;
            viewModel.Confirmed += (s, e) =>
            {
                popupPouPropertiesView.Close();
            };
            viewModel.Cancel += (s, e) =>
            {
                popupPouPropertiesView.Close();
            };
            // The handler is attached to the popup window rather than the inner view, so it
            // receives a key press wherever focus sits inside the popup.
            popupPouPropertiesView.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };
            popupPouPropertiesView.ShowDialog();

        }

        /// <summary>
        /// Empties the view cache, so the next open request for any method builds a new editor
        /// instead of reusing an existing panel.
        /// </summary>
        public void CloseAllView()
        {
            viewCache.ClearCache();
        }

        #region OpenEditorAtProgramLocation
        /// <summary>
        /// Finds the POU by location.SourceName and the method by location.MemberName, then opens
        /// the editor at the given position. location.IsSuccess is written only when every step
        /// succeeds; on any early exit it keeps its previous value. For example, an empty
        /// MemberName returns at once, and a forever-locked POU returns without any prompt.
        /// </summary>
        public void OpenEditorAtProgramLocation(ProgramLocation location)
        {
            if (string.IsNullOrEmpty(location.MemberName))
            {
                return;
            }
            if (programmingFunction.ProgrammingProject.PouManager.TryGetPouByName(location.SourceName, out POU pou))
            {
                if (pou.ForeverLock)
                {
                    return;
                }
                // The || short-circuits: if a related view of the POU is already open, no password
                // dialog appears. Otherwise checkPassword may show up to three modal prompts, and
                // it returns false if any of them is cancelled or fails.
                if (CheckOwnerViewExist(pou) || checkPassword(pou))
                {
                    if (pou.MethodManager.TryGetMethodByName(location.MemberName, out Method method))
                    {
                        // Passes the getNodeLayerName field set through GetNodeLayerName, since
                        // this method takes no tooltip function of its own.
                        location.IsSuccess = this.OnProgrammingEditor(method, getNodeLayerName, location);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Gets the cached or newly built editor, sets its owner and tooltip, adds it as a document
        /// panel and then jumps to the location. Unlike the two-argument overload it does no lock
        /// or password check itself, so a caller must do that first. Returns the AddDocumentPanel
        /// result, or false for any language other than LD and ST.
        /// </summary>
        public bool OnProgrammingEditor(Method method, Func<Guid, object> getNodeLayerName, ProgramLocation location)
        {
            bool isSuccess = false;
            switch (method.CodeLanguage)
            {
                case ProgrammingLanguage.LD:
                    {
                        UserControl view = this.GetProgrammingEditor(method);
                        // Relies on GetProgrammingEditor having built this LD editor through
                        // GetLadderView, whose DataContext is a LadderViewModel.
                        LadderViewModel vm = view.DataContext as LadderViewModel;
                        vm.SetGotoPositionFlag(true, HandlerSource.FindAll);
                        vm.ParentObject = method.MethodOwner;
                        vm.IsRunGotoposition = true;
                        vm.GetToolTip = () =>
                        {
                            return getNodeLayerName?.Invoke(method.GlobalId);
                        };

                        // The panel is added before GotoPosition runs, so the jump happens on a
                        // panel that is already in the layout.
                        isSuccess = UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
                        // A missing StartLocation becomes 0: StartLocation 12 passes 12, and null
                        // passes 0. The other location fields go through unchanged, with an empty
                        // string as the sixth argument.
                        int start = location.StartLocation == null ? 0 : location.StartLocation.Value;
                        vm.GotoPosition(location.MainLocation, location.SubLocation, start, location.TextOffset, location.TextLength, string.Empty, location.IsJumpToBreakPoint);
                        break;
                    }
                case ProgrammingLanguage.ST:
                    {
                        UserControl view = this.GetProgrammingEditor(method);
                        STViewModel vm = view.DataContext as STViewModel;
                        vm.ParentObject = method.MethodOwner;
                        vm.GetToolTip = () =>
                        {
                            return getNodeLayerName?.Invoke(method.GlobalId);
                        };

                        isSuccess = UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);

                        // The ST jump uses only MainLocation, TextOffset and TextLength;
                        // SubLocation, StartLocation and IsJumpToBreakPoint are not used on this
                        // path.
                        vm.JumpToText(location.MainLocation,location.TextOffset,location.TextLength);
                        break;
                    }

            }
            return isSuccess;
        }



        /// <summary>
        /// Shows the modal add-method dialog for the FB POU under the given tree node. When a
        /// method is added, the popup closes and the new method opens through the two-argument
        /// OnProgrammingEditor, so it passes the same lock and password checks as any other open.
        /// Tooltips come from the node's GetMethodNodeLayerName, not from the field.
        /// </summary>
        public void OnPopupNewMethodView(MethodMotherNode node)
        {
            POU pou = node.FbPou;
            Func<Guid, object> getNodeLayerName = node.GetMethodNodeLayerName;
            NewMethodView view = new NewMethodView();

            PopupWindowView popupPouPropertiesView = new PopupWindowView();
            popupPouPropertiesView.Title = UIFrameworkManager.LanguageManager.GetString("PRG_ADD_Method");
            popupPouPropertiesView.CustomContent = view;
            popupPouPropertiesView.ResizeMode = ResizeMode.NoResize;
            popupPouPropertiesView.SizeToContent = SizeToContent.WidthAndHeight;
            popupPouPropertiesView.Owner = Application.Current.MainWindow;
            popupPouPropertiesView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupPouPropertiesView.ShowIcon = false;
            // ---- UI data binding

            NewMethodViewModel viewModel = new NewMethodViewModel(pou,
                                                                  this.programmingFunction.PouOptionManager,
                                                                  this.programmingFunction.ProgrammingProject,
                                                                  this.programmingFunction.KeyWordManager,
                                                                  this.programmingFunction.VariableOptionManager);

            // Copied at build time, like the other option flags, so the dialog keeps these values
            // while it is open.
            viewModel.IsStandardProject = this.IsStandardProject;

            viewModel.IsSupportOOP = this.programmingFunction.PouOptionManager.IsSupportOOP;

            view.DataContext = viewModel;

            // Handlers of a multicast delegate run in the order they were subscribed. This close
            // handler therefore runs before the editor-opening handler below, so the dialog is
            // gone before any password prompt appears.
            viewModel.AddMethod += (Method p) =>
            {
                popupPouPropertiesView.Close();
            };
            viewModel.Cancel += (s, e) =>
            {
                popupPouPropertiesView.Close();
            };

            viewModel.AddMethod += (method) =>
            {
                OnProgrammingEditor(method, getNodeLayerName);
            };

            popupPouPropertiesView.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };
            popupPouPropertiesView.ShowDialog();
        }

        /// <summary>
        /// Refuses forever-locked owners outright. It then opens the editor only if a related view
        /// of the owner is already open or checkPassword returns true. Unlike the location
        /// overload, it discards the AddDocumentPanel result.
        /// </summary>
        public void OnProgrammingEditor(Method method, Func<Guid, object> getNodeLayerName)
        {
            if (method.MethodOwner.ForeverLock)
            {
                return;
            }
            if (CheckOwnerViewExist(method.MethodOwner) || checkPassword(method.MethodOwner))
            {
                UserControl view = this.GetProgrammingEditor(method);

                DeviceDocumentPanelViewModel deviceDocumentPanelViewModel = view.DataContext as DeviceDocumentPanelViewModel;
                // ParentObject and GetToolTip are set again on every open, cache hits included, so
                // the tooltip follows the function from the most recent call.
                deviceDocumentPanelViewModel.ParentObject = method.MethodOwner;
                deviceDocumentPanelViewModel.GetToolTip = () =>
                {
                    return getNodeLayerName?.Invoke(method.GlobalId);
                };

                UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);

            }
        }


        /// <summary>
        /// On a cache hit the cached control is returned unchanged, without repeating any of the
        /// setup below. On a miss, the code language selects the builder, the shared panel settings
        /// are applied, a Closed handler that removes the GlobalId is attached, and the control is
        /// cached under that id. Example: opening the method with GlobalId G twice builds one
        /// editor; closing its panel removes G, so a third open builds a new one.
        /// </summary>
        UserControl GetProgrammingEditor(Method method)
        {
            UserControl result = null;
            if (this.viewCache.CheckIsInCache(method.GlobalId, out result))
            {
                return result;
            }

            switch (method.CodeLanguage)
            {
                case ProgrammingLanguage.LD:
                    result = GetLadderView(method);
                    break;
                case ProgrammingLanguage.ST:
                    result = GetStView(method);
                    break;
            }

            DeviceDocumentPanelViewModel vm = result.DataContext as DeviceDocumentPanelViewModel;
            // The closure captures method, so the entry removed on close is always the one this
            // control was cached under.
            vm.Closed += (s, e) =>
            {
                viewCache.RemoveFromCache(method.GlobalId);
            };

            vm.EditableObject = method;
            vm.ContentId = method.GlobalId;

            vm.DeviceInfoObject = this.programmingFunction.DeviceInfoObject;
            vm.ParentObject = method.MethodOwner;

            // Cached only after the Closed handler is attached, so any later close of this panel
            // also clears its entry.
            viewCache.AddIntoCache(method.GlobalId, result);
            return result;
        }
        /// <summary>
        /// Builds an ST editor. Its view model gets the method's text work sheet, its local
        /// variable sheet and the project services, plus a variable table view and an add-symbol
        /// view both created for this method. Event wiring, online status sync and breakpoint
        /// reload run last, once all services are assigned.
        /// </summary>
        private UserControl GetStView(Method method)
        {
            STView view = new STView(this.programmingFunction.KeyWordManager);
            STViewModel vm = view.DataContext as STViewModel;
            vm.CanShowNamespaceIntelliSense = this.CanShowNamespaceIntelliSense;
            vm.ContentId = method.GlobalId;
            // The as cast gives null instead of throwing when the code work sheet is not a
            // TextWorkSheet.
            vm.TextWorkSheet = method.CodeWorkSheet as TextWorkSheet;
            vm.IsSfcElement = false;
            vm.SfcElementName = method.Name;

            vm.PouOrDut = method;
            // Both ?. steps let a method without an interface yield a null local variable sheet
            // rather than an exception.
            vm.LocalVarWorkSheet = method?.PouInterface?.GetVarWorkSheet();
            vm.ParentObject = method.MethodOwner;

            // The duplicate-name hook is set only when the method has an interface; otherwise the
            // view model keeps whatever default it has.
            if (method?.PouInterface != null)
            {
                vm.CheckLocalVariableNameDuplicated = method.CheckVarNameDuplicated;
            }

            vm.ProgrammingProject = this.programmingFunction.ProgrammingProject;
            vm.ProjectReader = this.programmingFunction.ProgrammingProjectFileReader;
            vm.ProjectNotifyCenter = this.programmingFunction.ProjectNotifyCenter;
            vm.IntelliSenseFunction = this.intelliSenseFunction;
            vm.AddressManager = this.addressFunction.AddressManager;
            vm.AddressCommentManager = this.addressFunction.AddressCommentManager;
            vm.VarAddressManager = this.programmingFunction.VarAddressManager;
            vm.LibraryFunction = this.libraryFunction;
            vm.DeviceInfoObject = this.programmingFunction.DeviceInfoObject;

            #region VariableTableView
            // The factory receives the method as the owner of the table, so the table lists this
            // method's variables together with the project-wide managers it needs.
            VariableTableView variableTableView = VariableTableViewFactory.Create(
             this.programmingFunction.IsLibraryProject,
             this.programmingFunction.VariableOptionManager,
              this.programmingFunction.ProgrammingProject.PouManager,
             this.programmingFunction.ProgrammingProject.DutManager,
             this.addressFunction.AddressManager,
             method,
             this.programmingFunction.VarTypeChecker,
             this.programmingFunction.ProgrammingProjectFileReader.VariableReader,
             this.programmingFunction.KeyWordManager,
             this.programmingFunction.DeviceInfoObject,
             this.programmingFunction.ProgrammingProject.GlobalVarManager,
             this.programmingFunction.CsvImportManager,
             this.programmingFunction.ProjectNotifyCenter,
             this.programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
             this.programmingFunction.ProgrammingProject.LibraryManager,
             this.programmingFunction.ProgrammingProject,
             this.programmingFunction.AllocationUnitList,
             this.programmingFunction.VarAddressManager,
             this.programmingFunction.ProgrammingProject.VarSubCmtManager);

            vm.VariableTableView = variableTableView;
            var vtvm = (variableTableView.DataContext as VariableTableViewModel);
            // The delegates are copied now, so setting the manager's delegate properties later
            // does not change this table.
            vtvm.AddVariableToMonitorTableDelegate = this.AddVariableToMonitorTableDelegate;
            vtvm.AddVariableToDataTracerDelegate = this.AddVariableToDataTracerDelegate;
            vtvm.AddVariableToDataLoggerDelegate = this.AddVariableToDataLoggerDelegate;
            #endregion

            vm.AddSymbolView = AddSymbolViewFactory.Create(this.programmingFunction.VariableOptionManager,
                                                            this.programmingFunction.ProgrammingProject.PouManager,
                                                            this.programmingFunction.ProgrammingProject.DutManager,
                                                            this.addressFunction.AddressManager,
                                                            method,
                                                            this.programmingFunction.VarTypeChecker,
                                                            this.programmingFunction.KeyWordManager,
                                                            this.programmingFunction.ProgrammingProject.GlobalVarManager,
                                                            this.programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
                                                            this.programmingFunction.ProgrammingProject.LibraryManager,
                                                            this.programmingFunction.ProgrammingProject,
                                                            this.programmingFunction.VarAddressManager);

            vm.InstructionWizardManager = instructionWizardManager;

            // Event wiring runs before SyncOnlineStatus, so the view model is already registered
            // as a monitor observer when it first syncs.
            this.StViewModel_AttachEvents(vm, method);

            if (vm != null)
            {
                vm.SyncOnlineStatus();
            }


            vm?.ReloadBreakPointAndSetDebugIcon();

            return view;
        }

        /// <summary>
        /// Every subscription here has a matching removal in StViewModel_DetachEvents, which runs
        /// when the view model raises OnDisposedEvent. A new subscription added here without a
        /// matching removal would keep its handler attached after the editor is disposed.
        /// Navigation requests go to PouViewManager, FbInstanceViewManager, GlobalVarViewManager
        /// and, when it exists, DutViewManager.
        /// </summary>
        private void StViewModel_AttachEvents(STViewModel vm, Method method)
        {
            vm?.DeviceInfoObject?.MonitorAdaptor?.RegisterObserver(vm);
            (vm.PouOrDut as POU).PropertyChanged += vm.PouOrDut_PropertyChanged;
            vm.InvokeFbPouViewEvent += this.programmingFunction.PouViewManager.OpenEditorAtProgramLocation;
            vm.InvokeFbInstanceViewEvent += this.programmingFunction.FbInstanceViewManager.OpenEditorAtProgramLocation;
            vm.GoToGlobalVariableTableEvent += this.programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;
            vm.GoToLocalVariableTableEvent += this.programmingFunction.PouViewManager.OpenEditorAtVariableTableRow;
            vm.GoToPouDefinitionEvent += this.programmingFunction.PouViewManager.OnProgrammingEditor;
            // DutViewManager may be null, so DUT navigation is wired only when it exists; the same
            // check guards its removal.
            if (this.programmingFunction?.DutViewManager != null)
            {
                vm.GoToDutDefinitionEvent += this.programmingFunction.DutViewManager.OnOpenDutEditor;
            }
            // The lambda captures this vm and method, so the detach step works on the same
            // instances that were attached.
            vm.OnDisposedEvent += () => this.StViewModel_DetachEvents(vm, method);
        }

        /// <summary>
        /// Mirrors StViewModel_AttachEvents line by line; keep both methods in step when a
        /// subscription is added or removed.
        /// </summary>
        private void StViewModel_DetachEvents(STViewModel vm, Method method)
        {
            vm?.DeviceInfoObject?.MonitorAdaptor?.RemoveObserver(vm);
            (vm.PouOrDut as POU).PropertyChanged -= vm.PouOrDut_PropertyChanged;
            vm.InvokeFbPouViewEvent -= this.programmingFunction.PouViewManager.OpenEditorAtProgramLocation;
            vm.InvokeFbInstanceViewEvent -= this.programmingFunction.FbInstanceViewManager.OpenEditorAtProgramLocation;
            vm.GoToGlobalVariableTableEvent -= this.programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;
            vm.GoToLocalVariableTableEvent -= this.programmingFunction.PouViewManager.OpenEditorAtVariableTableRow;
            vm.GoToPouDefinitionEvent -= this.programmingFunction.PouViewManager.OnProgrammingEditor;
            if (this.programmingFunction?.DutViewManager != null)
            {
                vm.GoToDutDefinitionEvent -= this.programmingFunction.DutViewManager.OnOpenDutEditor;
            }
        }

        private UserControl GetLadderView(Method method)
        {
            // 139's ladder editor: LadderView() builds its LadderViewModel; the work sheet is loaded by
            // ReInitialization and the method is its EditableObject (as PouViewManager.GetLadderView does).
            // Its view model has no namespace IntelliSense switch, combo provider, reader/notify/address-comment/
            // var-address/driver managers or duplicate check hook: those settings of this caller are left out.
            LadderView view = new LadderView();
            LadderViewModel vm = view.DataContext as LadderViewModel;
            vm.ContentId = method.GlobalId;

            vm.EditableObject = method;
            // The ?. chain gives a null local sheet when the method has no interface, as in the ST
            // path.
            vm.LocalVarWorkSheet = method?.PouInterface?.GetVarWorkSheet();

            vm.ProgrammingProject = this.programmingFunction.ProgrammingProject;
            vm.IntelliSenseFunction = this.intelliSenseFunction;
            vm.AddressManager = this.addressFunction.AddressManager;
            vm.LibraryFunction = this.libraryFunction;
            vm.DeviceInfoObject = this.programmingFunction.DeviceInfoObject;

            VariableTableView variableTableView = VariableTableViewFactory.Create(
                this.programmingFunction.IsLibraryProject,
                this.programmingFunction.VariableOptionManager,
                 this.programmingFunction.ProgrammingProject.PouManager,
                this.programmingFunction.ProgrammingProject.DutManager,
                this.addressFunction.AddressManager,
                method,
                this.programmingFunction.VarTypeChecker,
                this.programmingFunction.ProgrammingProjectFileReader.VariableReader,
                this.programmingFunction.KeyWordManager,
                this.programmingFunction.DeviceInfoObject,
                this.programmingFunction.ProgrammingProject.GlobalVarManager,
                this.programmingFunction.CsvImportManager,
                this.programmingFunction.ProjectNotifyCenter,
                this.programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
                this.programmingFunction.ProgrammingProject.LibraryManager,
                this.programmingFunction.ProgrammingProject,
                this.programmingFunction.AllocationUnitList,
                this.programmingFunction.VarAddressManager,
                this.programmingFunction.ProgrammingProject.VarSubCmtManager);

            // As in GetStView, the three monitor, tracer and logger delegates are copied into the
            // table at build time.
            vm.VariableTableView = variableTableView;
            var vtvm = (variableTableView.DataContext as VariableTableViewModel);
            vtvm.AddVariableToMonitorTableDelegate = this.AddVariableToMonitorTableDelegate;
            vtvm.AddVariableToDataTracerDelegate = this.AddVariableToDataTracerDelegate;
            vtvm.AddVariableToDataLoggerDelegate = this.AddVariableToDataLoggerDelegate;


            // ReInitialization runs after the variable table view is assigned. The work sheet is
            // cast with as, so a sheet that is not an LDWorkSheet is passed as null.
            vm.ReInitialization(method.CodeWorkSheet as LDWorkSheet);

            // Kept in a local variable so the same delegate instance can be unsubscribed on
            // Closed. A new lambda written there would not match, and the handler would stay
            // attached to the method.
            PropertyChangedEventHandler CodeBodyChangedAction = (code_s, code_e) =>
            {
                // The owner's name and the method name are read each time a change arrives, so a
                // rename made while the editor is open is reflected.
                vm.LadderCodeBodyChanged(code_s, code_e, method.CodeWorkSheet as LDWorkSheet, method.MethodOwner.Name, method.Name);
            };
            (method as INotifyPropertyChanged).PropertyChanged += CodeBodyChangedAction;
            vm.GoToGlobalVariableTableEvent += this.programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;
            vm.GoToLocalVariableTableEvent += this.programmingFunction.PouViewManager.OpenEditorAtVariableTableRow;

            vm.InstructionWizardManager = instructionWizardManager;
            // Subscribed here and removed in the Closed handler below, so a closed ladder editor
            // stops receiving address comment changes.
            this.addressFunction.AddressCommentManager.ProjectModified += vm.AddressCommentModifiedHandler;

            (vm as DocumentPanelViewModel).Closed += (s, e) =>
            {
                this.addressFunction.AddressCommentManager.ProjectModified -= vm.AddressCommentModifiedHandler;

                (method as INotifyPropertyChanged).PropertyChanged -= CodeBodyChangedAction;

                // The wizard may never have been created, so cleanup runs only when it exists:
                // FindInstructionConfirmed is unhooked, and the wizard's InstructionWizardVM is
                // disposed when its DataContext is one.
                if (vm?.InstructionWizard != null)
                {
                    vm.InstructionWizard.Confirmed -= vm.FindInstructionConfirmed;
                    ((vm.InstructionWizard as FrameworkElement)?.DataContext as InstructionWizardVM)?.Dispose();
                }

            };
            vm.GoToLocalVariableTableEvent -= this.programmingFunction.PouViewManager.OpenEditorAtVariableTableRow;
            vm.GoToGlobalVariableTableEvent -= this.programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;

            return view;
        }

        /// <summary>
        /// True when the cache holds an editor under this GlobalId; the found control is discarded.
        /// </summary>
        public bool CheckIsViewExisted(Guid id)
        {
            UserControl result = null;
            return viewCache.CheckIsInCache(id, out result);
        }

        /// <summary>
        /// 判斷編輯器附屬視窗是否已存在(視窗之間不可重疊開啟)
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        private bool CheckOwnerViewExist(POU owner)
        {
            // Delegates to PouViewManager. A true result lets both open paths skip checkPassword
            // entirely.
            return programmingFunction.PouViewManager.CheckRelatedViewExist(owner);
        }

        /// <summary>
        /// 檢查密碼
        /// </summary>
        /// <returns></returns>
        private bool checkPassword(POU pou)
        {
            // A forever-locked POU fails before any dialog is shown.
            if (pou.ForeverLock)
            {
                return false;
            }
            // Three stages run in order: project password, program ID, then POU password. The
            // Closed handlers write to this captured flag, and ShowDialog blocks until its dialog
            // closes, so the flag is settled before the next stage reads it. Any failure skips all
            // later stages.
            bool isOpeningEditor = true;
            // This prompt appears only until one correct entry sets IsProjectLoginOnce; after that
            // the stage is skipped for every POU.
            if (this.securityData.HasProjectPassword && !this.securityData.IsProjectLoginOnce)
            {
                PasswordDialogView view = new PasswordDialogView();
                // The length limits come from the SecurityInfos entry keyed SEC_Pwd and are handed
                // to the dialog's view model.
                int minLength = securityData.SecurityInfos["SEC_Pwd"].PasswordMinLength;
                int maxLength = securityData.SecurityInfos["SEC_Pwd"].PasswordMaxLength;
                PasswordDialogViewModel vm = new PasswordDialogViewModel(minLength, maxLength);
                view.DataContext = vm;
                PopupWindowView popupDialog = new PopupWindowView();
                popupDialog.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PlcSwPwd");
                popupDialog.CustomContent = view;
                popupDialog.SizeToContent = SizeToContent.WidthAndHeight;
                popupDialog.Owner = Application.Current.MainWindow;
                popupDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                popupDialog.ShowIcon = false;
                popupDialog.ResizeMode = ResizeMode.NoResize;

                // The dialog calls this to check the entry, which counts as correct only when
                // CompareTo returns 0 against the stored project password.
                vm.ValidatePassword = (pw) =>
                {
                    return pw.CompareTo(this.securityData.ProjectPassword) == 0;
                };

                // The view model's Closed action is set to popupDialog.Close, so the dialog window
                // closes when the view model asks it to.
                vm.Closed = popupDialog.Close;
                popupDialog.Closed += (s, e) =>
                {
                    // Any result other than OK, such as closing the window, counts as failure and
                    // blocks the later stages.
                    if (vm.DialogResult == MessageBoxResult.OK)
                    {
                        this.securityData.IsProjectLoginOnce = true;
                    }
                    else
                    {
                        isOpeningEditor = false;
                    }
                };
                popupDialog.ShowDialog();
            }

            // Runs only if the project stage did not fail. Like that stage, it is asked at most
            // until one correct entry sets IsProgramIdLoginOnce, and its limits come from the
            // SEC_Id entry.
            if (isOpeningEditor && this.securityData.HasProgramId && !this.securityData.IsProgramIdLoginOnce)
            {
                PasswordDialogView view = new PasswordDialogView();
                int minLength = securityData.SecurityInfos["SEC_Id"].PasswordMinLength;
                int maxLength = securityData.SecurityInfos["SEC_Id"].PasswordMaxLength;
                PasswordDialogViewModel vm = new PasswordDialogViewModel(minLength, maxLength);
                view.DataContext = vm;
                PopupWindowView popupDialog = new PopupWindowView();
                popupDialog.Title = UIFrameworkManager.LanguageManager.GetString("SEC_ProgramId");
                popupDialog.CustomContent = view;
                popupDialog.SizeToContent = SizeToContent.WidthAndHeight;
                popupDialog.Owner = Application.Current.MainWindow;
                popupDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                popupDialog.ShowIcon = false;
                popupDialog.ResizeMode = ResizeMode.NoResize;

                vm.ValidatePassword = (pw) =>
                {
                    return pw.CompareTo(this.securityData.ProgramId) == 0;
                };

                vm.Closed = popupDialog.Close;
                popupDialog.Closed += (s, e) =>
                {
                    if (vm.DialogResult == MessageBoxResult.OK)
                    {
                        this.securityData.IsProgramIdLoginOnce = true;
                    }
                    else
                    {
                        isOpeningEditor = false;
                    }
                };
                popupDialog.ShowDialog();
            }
            // This stage has no login-once flag, so it is asked on every open that reaches it. Its
            // length limits are fixed at 4 and 12 rather than read from SecurityInfos.
            if (isOpeningEditor && pou.SecurityInfo.HasPassword)
            {
                PasswordDialogView view = new PasswordDialogView();
                PasswordDialogViewModel vm = new PasswordDialogViewModel(4, 12);
                view.DataContext = vm;
                PopupWindowView popupDialog = new PopupWindowView();
                popupDialog.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PouPwd");
                popupDialog.CustomContent = view;
                popupDialog.SizeToContent = SizeToContent.WidthAndHeight;
                popupDialog.Owner = Application.Current.MainWindow;
                popupDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                popupDialog.ShowIcon = false;
                popupDialog.ResizeMode = ResizeMode.NoResize;

                vm.ValidatePassword = (pw) =>
                {
                    return pw.CompareTo(pou.SecurityInfo.Password) == 0;
                };

                vm.Closed = popupDialog.Close;
                popupDialog.Closed += (s, e) =>
                {
                    // Only a failure is recorded; a correct POU password sets no flag, so the next
                    // open of this POU prompts again.
                    if (vm.DialogResult != MessageBoxResult.OK)
                    {
                        isOpeningEditor = false;
                    }
                };
                popupDialog.ShowDialog();
            }

            // Example: with a project password and a program ID both set and neither logged in, a
            // correct project password followed by a cancelled program-ID prompt returns false.
            // IsProjectLoginOnce is already true, so the next call shows only the program-ID
            // prompt.
            return isOpeningEditor;
        }
        #endregion

    }
}
