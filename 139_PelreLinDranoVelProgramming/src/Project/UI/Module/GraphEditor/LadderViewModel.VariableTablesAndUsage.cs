/*
 * Keeps the ladder editor in step with the variable tables and with library and POU changes.
 * Variable worksheets and their variables are subscribed so that name, address and comment edits
 * reach the ladder canvas view model. Registrations are recorded in VarCollectionUsages by scope
 * name: InitialVariableUsage adds them, and the two DisposeVariableUsage overloads remove one or
 * all. Library and POU collection events either refresh function block usage or mark blocks
 * invalid, and the go-to-table and find-reference handlers resolve a name locally first, then
 * globally. Most handlers reach the canvas through the chain LadderEditorView, LadderEditorVM,
 * LadderCanvasView, LadderCanvasVM.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ICSharpCode.AvalonEdit;

using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Event;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderViewModel : DeviceDocumentPanelViewModel, IToolBoxFunction, IShowToolBox,
        ILibraryFunction, IDisposable, IPouEditor, IVarEditor, IPreCheck, ICommandRerouter, IBookmarkBase,
        IFindReplace, IBatchReplaceRegister, IFindAllReference, IObserver, ISetRegisterable, IDebugable, IGraphicLangAddressUsages, IApiToolBoxFunction
{
        #region Property
        /// <summary>
        /// Built on first read and cached in expandVarTableCmd, so every binding gets the same
        /// command instance.
        /// </summary>
        public ICommand ExpandVarTableCmd
        {
            get
            {
                return expandVarTableCmd ?? (expandVarTableCmd = DelegateCommandFactory.Create(OnExpandVarTable, true));
            }
        }
        /// <summary>
        /// Flips the embedded variable table's expanded state, then focuses the ladder canvas so
        /// the canvas rather than the toggle holds keyboard focus afterwards.
        /// </summary>
        private void OnExpandVarTable()
        {
            var vm = ((VariableTableView as VariableTableView)?.DataContext as VariableTableViewModel);
            vm.IsExpanded = !vm.IsExpanded;
            (((LadderEditorView as LadderEditorView)?.DataContext as LadderEditorVM)?.LadderCanvasView as UIElement)?.Focus();
        }

        /// <summary>
        /// Stores the checker, then passes it to the canvas view model through the dispatcher
        /// instead of directly.
        /// </summary>
        private VarNameChecker varNameChecker
        {
            get { return _varNameChecker; }
            set
            {
                _varNameChecker = value;
                // The action is queued at Loaded priority and reads _varNameChecker when it runs,
                // so the last checker set before then is the one passed on; if the canvas view
                // model still cannot be reached, nothing is assigned.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
                    {
                        var Ladder = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
                        var LadderCanvasVM = (Ladder?.LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM;
                        if (LadderCanvasVM != null)
                            LadderCanvasVM.VarNameChecker = _varNameChecker;
                    }));
            }
        }

        /// <summary>
        /// A new VarNameChecker is built only when a different project is assigned; assigning the
        /// same instance again keeps the existing checker and queues no dispatcher work.
        /// </summary>
        public ProgrammingProject Project
        {
            get { return project; }
            set
            {
                if (project != value)
                {
                    project = value;
                    varNameChecker = new VarNameChecker(project);
                }
            }
        }
        #endregion

        #region Event

        /// <summary>
        /// True when the converter names the key "OemQuestion", the slash/question-mark key on a US
        /// layout; a null converter gives null, which never equals the string, so the result is
        /// false.
        /// </summary>
        public static bool IsInputKeySlash(System.Windows.Input.KeyConverter keyConverter, System.Windows.Input.KeyEventArgs e)
        {
            return keyConverter?.ConvertToString(e.Key) == "OemQuestion";
        }

        /// <summary>
        /// For added libraries, refreshes usage of each function block POU under its qualified name
        /// NameSpace + "." + Name, e.g. namespace "Lib" and block "Timer" give "Lib.Timer". For
        /// removed libraries, the same names are passed to RefreshInvalidBlocks. Move, Replace and
        /// Reset are ignored.
        /// </summary>
        public void LibraryCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ProgrammingLibrary lib in e.NewItems)
                {
                    foreach (var pou in lib.Project.PouManager.GetFbPouList())
                    {
                        var pouScopeName = lib.NameSpace + "." + pou.Name;

                        RefreshLibFbUsage(pouScopeName);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // The canvas view model is resolved once, before the loops, and reused for every
                // removed library.
                var ladderCanvasVM = (((LadderEditorView as UserControl)?.DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;

                foreach (ProgrammingLibrary lib in e.OldItems)
                {
                    foreach (var pou in lib.Project.PouManager.GetFbPouList())
                    {
                        var pouScopeName = lib.NameSpace + "." + pou.Name;

                        ladderCanvasVM.RefreshInvalidBlocks(pouScopeName);
                    }
                }
            }
        }

        /// <summary>
        /// Does the same work as LibraryCollectionChanged, but chooses by the library's IsEnabled
        /// flag: true refreshes usage and any other value invalidates the blocks. A null sender, or
        /// a sender that is not a ProgrammingLibrary, is ignored.
        /// </summary>
        public void RefreshLibFbUsageHandler(object sender, LibraryModifiedEventArgs args)
        {
            if (sender == null)
                return;

            if (sender is ProgrammingLibrary lib)
            {
                if (lib.IsEnabled == true)
                {
                    foreach (var pou in lib.Project.PouManager.GetFbPouList())
                    {
                        var pouScopeName = lib.NameSpace + "." + pou.Name;

                        RefreshLibFbUsage(pouScopeName);
                    }
                }
                else
                {
                    var ladderCanvasVM = (((LadderEditorView as UserControl)?.DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;

                    foreach (var pou in lib.Project.PouManager.GetFbPouList())
                    {
                        var pouScopeName = lib.NameSpace + "." + pou.Name;

                        ladderCanvasVM.RefreshInvalidBlocks(pouScopeName);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes usage of one qualified block name, then redraws the canvas; both calls pass
        /// false.
        /// </summary>
        private void RefreshLibFbUsage(string pouName)
        {
            var ladderCanvasVM = (((LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;
            ladderCanvasVM.RefreshFBusage(pouName, false);
            ladderCanvasVM.UpdateCanvas(false);
        }

        /// <summary>
        /// Raises the dispose event before base disposal, so listeners run while the base object
        /// has not yet been torn down.
        /// </summary>
        protected override void OnDispose()
        {
            RaiseOnDisposeEvent();

            base.OnDispose();
        }

        /// <summary>
        /// The local worksheet is searched first, so a local variable wins over a global one with
        /// the same name. A POU member raises GoToLocalVariableTableEvent with its program POU.
        /// Otherwise the row is selected in the embedded table. A global match raises
        /// GoToGlobalVariableTableEvent with the variable's worksheet. If neither scope has the
        /// name, nothing happens.
        /// </summary>
        private void OnGoToVariableTableHandler(string variableName)
        {
            Variable variable = OnTryGetVarInLocal(variableName);

            if (variable != null)
            {
                // Split always returns at least one element, so this keeps the text before the
                // first bracket: "Motor[2].Speed" becomes "Motor", the row key in the table.
                string varName = variable.Name.Split('[').FirstOrDefault();

                if (IsPouMember)
                {
                    // Only program POUs are looked up; if POUName does not resolve to one, or
                    // PouManager is null, no event is raised.
                    if (PouManager?.TryGetProgramPouByName(POUName, out var result) == true)
                    {
                        GoToLocalVariableTableEvent?.Invoke(result, varName);
                    }
                }
                else
                {
                    var dataSource = (VariableTableView as FrameworkElement)?.DataContext as VariableTableViewModel;

                    // Focus moves to the table only when a row matching the stripped name was
                    // found.
                    if (dataSource?.TrySetCurrentRowByVarName(varName) == true)
                    {
                        FocusView = VariableTableView;
                    }
                }
            }
            else
            {
                variable = OnTryGetVarInGlobal(variableName);

                if (variable != null)
                {
                    string varName = variable.Name.Split('[').FirstOrDefault();

                    if (TryGetGlobalVarWorksheet(variable.VarWorkSheetName, out GlobalVarWorkSheet workSheet))
                    {
                        GoToGlobalVariableTableEvent?.Invoke(workSheet, varName);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the first worksheet whose name equals the given one with string.Equals, which is
        /// ordinal and case-sensitive; a null list gives false.
        /// </summary>
        private bool TryGetGlobalVarWorksheet(string worksheetName, out GlobalVarWorkSheet workSheet)
        {
            workSheet = globalVarWorkSheetList?.FirstOrDefault(x => x.Name.Equals(worksheetName));

            return workSheet != null ? true : false;
        }

        /// <summary>
        /// The text must not parse as a device address and must name a local or global variable. If
        /// AddressManager is null, the comparison null == false is false, so the command is
        /// unavailable.
        /// </summary>
        private bool CanGoToVariableTableHandler(string variableName)
        {
            if (AddressManager?.IsValidAddress(variableName) == false && OnTryGetVarInLocalAndGlobal(variableName) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The local check calls TryGetVarInLocal on localVarWorkSheet directly, and the global
        /// check runs only when that fails, so a name in both scopes is searched as Local. No match
        /// means no event.
        /// </summary>
        private void OnFindAllReferenceHandler(string variableName)
        {
            IFindReplaceInfo info = null;
            if (TryGetVarInLocal(localVarWorkSheet, variableName) != null)
            {
                info = FindAllReferenceUtility.GetFindAllReferenceInfo(variableName, FindAllReferenceType.Local);
            }
            else if (OnTryGetVarInGlobal(variableName) != null)
            {
                info = FindAllReferenceUtility.GetFindAllReferenceInfo(variableName, FindAllReferenceType.Global);
            }

            if (info != null)
                FindAllReferenceEvent?.Invoke(info);
        }

        /// <summary>
        /// Forwards reference info already built by the inline structured-text editor, unchanged.
        /// </summary>
        private void InlineSTFindAllReference(IFindReplaceInfo info)
        {
            FindAllReferenceEvent?.Invoke(info);
        }

        /// <summary>
        /// Find-all-references uses the same availability rule as go-to-variable-table.
        /// </summary>
        private bool CanFindAllReferenceHandler(string variableName)
        {
            return CanGoToVariableTableHandler(variableName);
        }

        /// <summary>
        /// Rejects names that contain a prohibited symbol or equal an enum name. With no checker
        /// (no project set), both tests compare null with true and fail, so every name is accepted.
        /// </summary>
        private bool OnIsValidName(string varName)
        {
            if ((varNameChecker?.IsExistProhibitSymbol(varName) == true) || varNameChecker?.IsVarNameEqualEnumName(varName) == true)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The out value is whatever the validator produced even when validation fails; it stays
        /// null when Project or its AddressManager is null.
        /// </summary>
        private bool OnValidateAddressFormatHandler(string text, out Addressing addressing)
        {
            Addressing tmpAddressing = null;
            if (Project?.AddressManager?.ValidateAddressFormat(text, out tmpAddressing) == true)
            {
                addressing = tmpAddressing;
                return true;
            }

            addressing = tmpAddressing;
            return false;
        }

        /// <summary>
        /// Converts the contact under edit by key: P toggles the rising edge (ASCEND), N toggles
        /// the falling edge (DESCEND), and slash toggles inversion while keeping the edge. Pressing
        /// the key for the contact's current edge removes the edge: ST_ASCEND + P gives normal
        /// open, ST_ASCEND_NOT + P gives normal closed, and ST_OPEN + P gives a positive
        /// transition. Combinations not listed leave the contact as it is.
        /// </summary>
        private void ChangeContactType(long blockID, long networkID, System.Windows.Input.KeyConverter keyConverter, System.Windows.Input.KeyEventArgs e, LadderCanvasVM canvasVM)
        {
            if (canvasVM == null)
                return;
            CONTACT_TYPE contactType = canvasVM.GraphicCanvasModel().GetContactType(networkID, blockID);

            if ((contactType == CONTACT_TYPE.ST_ASCEND && e.Key == System.Windows.Input.Key.P) ||
                (contactType == CONTACT_TYPE.ST_DESCEND && e.Key == System.Windows.Input.Key.N) ||
                (contactType == CONTACT_TYPE.ST_CLOSE && IsInputKeySlash(keyConverter, e)))
            {
                canvasVM.OnContactNormalOpened(networkID, blockID);
            }
            else if ((contactType == CONTACT_TYPE.ST_ASCEND_NOT && e.Key == System.Windows.Input.Key.P) ||
                     (contactType == CONTACT_TYPE.ST_DESCEND_NOT && e.Key == System.Windows.Input.Key.N) ||
                     (contactType == CONTACT_TYPE.ST_OPEN && IsInputKeySlash(keyConverter, e)))
            {
                canvasVM.OnContactNormalClosed(networkID, blockID);
            }
            else if ((contactType == CONTACT_TYPE.ST_OPEN && e.Key == System.Windows.Input.Key.P) ||
                     (contactType == CONTACT_TYPE.ST_DESCEND && e.Key == System.Windows.Input.Key.P) ||
                     (contactType == CONTACT_TYPE.ST_ASCEND_NOT && IsInputKeySlash(keyConverter, e)))
            {
                // Edge-sensing contacts are refused while CheckIsFBPOUInGeneralPLC holds; turning
                // an edge contact back into a plain open or closed contact above has no such
                // check.
                if (CheckIsFBPOUInGeneralPLC() == false)
                {
                    canvasVM.OnContactPositiveTransitionSensing(networkID, blockID);
                }
            }
            else if ((contactType == CONTACT_TYPE.ST_OPEN && e.Key == System.Windows.Input.Key.N) ||
                     (contactType == CONTACT_TYPE.ST_ASCEND && e.Key == System.Windows.Input.Key.N) ||
                     (contactType == CONTACT_TYPE.ST_DESCEND_NOT && IsInputKeySlash(keyConverter, e)))
            {
                if (CheckIsFBPOUInGeneralPLC() == false)
                {
                    canvasVM.OnContactNegativeTransitionSensing(networkID, blockID);
                }
            }
            else if ((contactType == CONTACT_TYPE.ST_CLOSE && e.Key == System.Windows.Input.Key.P) ||
                     (contactType == CONTACT_TYPE.ST_DESCEND_NOT && e.Key == System.Windows.Input.Key.P) ||
                     (contactType == CONTACT_TYPE.ST_ASCEND && IsInputKeySlash(keyConverter, e)))
            {
                if (CheckIsFBPOUInGeneralPLC() == false)
                {
                    canvasVM.OnContactInversePositiveTransitionSensing(networkID, blockID);
                }
            }
            else if ((contactType == CONTACT_TYPE.ST_CLOSE && e.Key == System.Windows.Input.Key.N) ||
                     (contactType == CONTACT_TYPE.ST_ASCEND_NOT && e.Key == System.Windows.Input.Key.N) ||
                     (contactType == CONTACT_TYPE.ST_DESCEND && IsInputKeySlash(keyConverter, e)))
            {
                if (CheckIsFBPOUInGeneralPLC() == false)
                {
                    canvasVM.OnContactInverseNegativeTransitionSensing(networkID, blockID);
                }
            }
        }

        /// <summary>
        /// S on a set coil or R on a reset coil turns it back into a plain output coil. Otherwise S
        /// makes a set coil and R a reset coil, but only when OnIsTransitionHandler returns false.
        /// Reverting to output is not checked against OnIsTransitionHandler.
        /// </summary>
        private void ChangeCoilType(long blockID, long networkID, System.Windows.Input.KeyEventArgs e, LadderCanvasVM canvasVM)
        {
            if (canvasVM == null)
                return;
            COIL_TYPE coilType = canvasVM.GraphicCanvasModel().GetCoilType(networkID, blockID);

            if ((coilType == COIL_TYPE.CT_SET && e.Key == System.Windows.Input.Key.S) || (coilType == COIL_TYPE.CT_RST && e.Key == System.Windows.Input.Key.R))
            {
                canvasVM.OnCoilOutput(networkID, blockID);
            }
            else if (e.Key == System.Windows.Input.Key.S && !OnIsTransitionHandler())
            {
                canvasVM.OnCoilSet(networkID, blockID);
            }
            else if (e.Key == System.Windows.Input.Key.R && !OnIsTransitionHandler())
            {
                canvasVM.OnCoilReset(networkID, blockID);
            }
        }

        /// <summary>
        /// True only for a FUNCTION_BLOCK POU whose firmware platform, taken from the device's
        /// product type and series, is MTPP or MHDD.
        /// </summary>
        private bool CheckIsFBPOUInGeneralPLC()
        {
           return POUType == PouType.FUNCTION_BLOCK && (DeviceOption.GetFwPlatform(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries) == DeviceOption.E_FW_PLATFORM.MTPP || DeviceOption.GetFwPlatform(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries) == DeviceOption.E_FW_PLATFORM.MHDD);
        }

        /// <summary>
        /// subCmt is set to null first so it is defined even when VarSubCmtManager is null, in
        /// which case the method returns false.
        /// </summary>
        private bool TryGetVarSubCmtInLocalAndGlobalHandler(string varName, out string subCmt, bool isAllSubCmt = false)
        {
            subCmt = null;
            return VarSubCmtManager?.TryGetVarSubCmtInLocalAndGlobal(localVarWorkSheet, varName, out subCmt, false, isAllSubCmt) == true;
        }

        /// <summary>
        /// Forwards to the canvas view model to go to the given network and block.
        /// </summary>
        public void GotoNetworkNoOutputLine(int network, Guid blockId)
        {
            ((((LadderEditorView as UserControl)?.DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM).GotoNetworkNoOutputLine(network, blockId);
        }

        /// <summary>
        /// Delegates to the canvas view model and returns the count it reports for the given
        /// worksheet.
        /// </summary>
        public int InitialSyncVariableUsage(VarWorkSheet varCollectionWorkSheet)
        {
            return ((((LadderEditorView as FrameworkElement).DataContext as LadderEditorVM)?.LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM).InitialSyncVariableUsage(varCollectionWorkSheet);
        }

        /// <summary>
        /// The dictionary is created on first use. A worksheet is registered only when its scope
        /// name is new; a repeat call with the same name changes nothing and returns false, so
        /// handlers are never attached twice for one scope. Each variable is hooked on its own
        /// because the collection event does not report edits made inside an item.
        /// </summary>
        private bool InitialVariableUsage(string ScopeName, VarWorkSheet varCollectionWorkSheet)
        {
            bool isCatagoryUsageAdded = false;

            if (VarCollectionUsages == null)
            {
                VarCollectionUsages = new Dictionary<string, VarWorkSheet>();
            }

            if (!VarCollectionUsages.ContainsKey(ScopeName))
            {
                VarCollectionUsages.Add(ScopeName, varCollectionWorkSheet);

                varCollectionWorkSheet.VariableWorkSheet.CollectionChanged += VariableWorkSheet_CollectionChanged;
                foreach (Variable v in varCollectionWorkSheet.VariableWorkSheet)
                {
                    v.PropertyChanged += Variable_PropertyChanged;
                }

                isCatagoryUsageAdded = true;
            }

            return isCatagoryUsageAdded;
        }

        /// <summary>
        /// Unhooks the global worksheet list, every global worksheet with its variables, and the
        /// local worksheet's variables. VarCollectionUsages entries stay in place;
        /// DisposeVariableUsage handles the per-scope registrations.
        /// </summary>
        private void DisposeVariableTables()
        {
            if (globalVarWorkSheetList != null)
            {
                globalVarWorkSheetList.CollectionChanged -= GlobalVariableWorkSheetList_CollectionChanged;
                foreach (GlobalVarWorkSheet gws in globalVarWorkSheetList)
                {
                    gws.VariableWorkSheet.CollectionChanged -= VariableWorkSheet_CollectionChanged;
                    foreach (Variable v in gws.VariableWorkSheet)
                    {
                        v.PropertyChanged -= Variable_PropertyChanged;
                    }
                }
            }

            if (localVarWorkSheet != null)
            {
                foreach (Variable v in localVarWorkSheet.VariableWorkSheet)
                {
                    v.PropertyChanged -= Variable_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Mirrors InitialVariableUsage. It removes the scope entry and unhooks the worksheet
        /// passed in, not the one stored under that name, and returns false when the scope was not
        /// registered.
        /// </summary>
        private bool DisposeVariableUsage(string ScopeName, VarWorkSheet varCollectionWorkSheet)
        {
            bool isCatagoryUsageRemoved = false;

            if (VarCollectionUsages == null)
            {
                VarCollectionUsages = new Dictionary<string, VarWorkSheet>();
            }

            if (VarCollectionUsages.ContainsKey(ScopeName))
            {
                VarCollectionUsages.Remove(ScopeName);
                varCollectionWorkSheet.VariableWorkSheet.CollectionChanged -= VariableWorkSheet_CollectionChanged;
                foreach (Variable v in varCollectionWorkSheet.VariableWorkSheet)
                {
                    v.PropertyChanged -= Variable_PropertyChanged;
                }

                isCatagoryUsageRemoved = true;
            }

            return isCatagoryUsageRemoved;
        }

        /// <summary>
        /// Every action is handled the same way: old worksheets are unregistered before new ones
        /// are registered, so a Replace with the same name ends up tracking the new worksheet. A
        /// Reset event carries no item lists, so it changes no registrations.
        /// </summary>
        private void GlobalVariableWorkSheetList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    {
                        if (e.OldItems != null)
                        {
                            foreach (GlobalVarWorkSheet v in e.OldItems)
                            {
                                DisposeVariableUsage(v.Name, v);
                            }
                        }

                        if (e.NewItems != null)
                        {
                            foreach (GlobalVarWorkSheet v in e.NewItems)
                            {
                                InitialVariableUsage(v.Name, v);
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Moves the property subscription from removed variables to added ones, so only variables
        /// still in a worksheet notify the editor, then redraws the visible canvas objects.
        /// </summary>
        private void VariableWorkSheet_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    {
                        var varWorkSheetName = string.Empty;

                        if (e.OldItems != null)
                        {
                            foreach (Variable v in e.OldItems)
                            {
                                if (varWorkSheetName == string.Empty)
                                {
                                    varWorkSheetName = v.VarWorkSheetName;
                                }

                                v.PropertyChanged -= Variable_PropertyChanged;
                            }
                        }
                        if (e.NewItems != null)
                        {
                            foreach (Variable v in e.NewItems)
                            {
                                if (varWorkSheetName == string.Empty)
                                {
                                    varWorkSheetName = v.VarWorkSheetName;
                                }

                                v.PropertyChanged += Variable_PropertyChanged;
                            }
                        }
                        // Any failure while reaching or redrawing the canvas is swallowed, so the
                        // worksheet edit itself goes through.
                        try
                        {
                            (((LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).RefreshVisibleObjects();
                        }
                        catch (Exception)
                        { }

                        break;
                    }
            }
        }

        /// <summary>
        /// Reacts only to Name, Address and Comment changes. A Name change refreshes canvas usage
        /// only when the variable's IsNeedRefactoringRename is set; the other two always refresh.
        /// After the usage step, a comment edit refreshes the address comments, an address edit
        /// re-lays out the view when the variable has a comment, and visible objects are always
        /// redrawn.
        /// </summary>
        private void Variable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Variable variable = sender as Variable;

            if (e.PropertyName == "Name" || e.PropertyName == "Address" || e.PropertyName == "Comment")
            {
                // Any exception along the view chain or during the refresh is swallowed, leaving
                // the variable change itself in place.
                try
                {
                    LadderEditorVM ladderEditor = (LadderEditorView as FrameworkElement).DataContext as LadderEditorVM;
                    LadderCanvasView ladderCanvasView = ladderEditor.LadderCanvasView as LadderCanvasView;
                    LadderCanvasVM ladderCanvasVM = (ladderEditor.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;
                    // The canvas view model's PouName is set before any refresh call in this
                    // handler.
                    ladderCanvasVM.PouName = pouName;
                    POU pou = null;

                    // For a variable whose worksheet name differs from pouName, and when POUName
                    // resolves to a POU, usage is refreshed only if that POU reports no duplicate
                    // of the variable's old name. For example, renaming a global "Start" while the
                    // POU reports a local "Start" leaves the canvas usage untouched.
                    if (pouName != variable.VarWorkSheetName && pouManager.TryGetPouByName(POUName, out pou))
                    {
                        if (!pouManager.HasDuplicatedVarNameInLocalPou(pou, variable.OldName))
                        {
                            if (e.PropertyName == "Name")
                            {
                                //AP3-9121 Rename var name
                                if (variable.IsNeedRefactoringRename)
                                {
                                    ladderCanvasVM.RefreshVariableUsage(variable, e.PropertyName);
                                }
                            }
                            else
                            {
                                ladderCanvasVM.RefreshVariableUsage(variable, e.PropertyName);
                            }
                        }
                    }
                    else
                    {
                        if (e.PropertyName == "Name")
                        {
                            //AP3-9121 Rename var name
                            if (variable.IsNeedRefactoringRename)
                            {
                                ladderCanvasVM.RefreshVariableUsage(variable, e.PropertyName);
                            }
                        }
                        else
                        {
                            ladderCanvasVM.RefreshVariableUsage(variable, e.PropertyName);
                        }
                    }

                    if (e.PropertyName == "Comment")
                    {
                        ladderCanvasView.RefreshAddressComments();
                    }

                    // An address edit triggers UpdateLayout only when the variable's Comment is
                    // non-null.
                    if (e.PropertyName == "Address" && variable.Comment != null)
                    {
                        ladderCanvasView.UpdateLayout();
                    }
                    ladderCanvasView.RefreshVisibleObjects();
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Removes every registration: detaches the global list handler, unhooks each registered
        /// worksheet and its variables, clears the dictionary, and returns how many worksheets were
        /// unhooked (0 when the dictionary is null). InitialVariableUsage can register again
        /// afterwards.
        /// </summary>
        private int DisposeVariableUsage()
        {
            var disposeCount = 0;

            if (globalVarWorkSheetList != null)
            {
                globalVarWorkSheetList.CollectionChanged -= GlobalVariableWorkSheetList_CollectionChanged;
            }

            if (VarCollectionUsages != null)
            {
                foreach (var pair in VarCollectionUsages)
                {
                    VarWorkSheet varWorkSheet = pair.Value;

                    varWorkSheet.VariableWorkSheet.CollectionChanged -= VariableWorkSheet_CollectionChanged;
                    foreach (Variable v in varWorkSheet.VariableWorkSheet)
                    {
                        v.PropertyChanged -= Variable_PropertyChanged;
                    }

                    disposeCount++;
                }

                VarCollectionUsages.Clear();
            }

            return disposeCount;
        }

        /// <summary>
        /// Add refreshes function block usage and hooks name changes on each new function block
        /// POU. Remove unhooks POUs that are tracked in FBUsages and marks their blocks invalid.
        /// Other actions are ignored.
        /// </summary>
        private void OnPouCollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // The collection's last item is used rather than e.NewItems, so the
                        // refreshed POU is the new one when items are appended; the collection
                        // cannot be empty after an Add, so Last does not throw.
                        var pou = ((ObservableCollection<POU>)sender).Last();
                        if (pou != null)
                        {
                            ((((LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM).RefreshFBusage(pou.Name, pou.IsReplace);
                        }

                        foreach (POU p in e.NewItems)
                        {
                            if (p.PouType == PouType.FUNCTION_BLOCK)
                            {
                                p.PouNameChanged += FB_PouNameChanged;
                            }
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        var ladderCanvasVM = (((LadderEditorView as UserControl)?.DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;
                        foreach (POU p in e.OldItems)
                        {
                            // Only POUs recorded in FBUsages are unhooked and invalidated; the
                            // others are left as they are.
                            if (FBUsages != null && FBUsages.ContainsKey(p.Name))
                            {
                                foreach (Variable v in p.GetVarWorkSheet().VariableWorkSheet)
                                {
                                    v.PropertyChanged -= FB_Variable_PropertyChanged;
                                }

                                p.PouNameChanged -= FB_PouNameChanged;
                                ladderCanvasVM.RefreshInvalidBlocks(p.Name);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Refreshes usage under the new name when it is not blank and the POU is still a function
        /// block; the old name is not passed on.
        /// </summary>
        private void FB_PouNameChanged(object sender, NameChangedEventArgs e)
        {
            POU p = sender as POU;
            var newName = e.NewItem;

            if (!string.IsNullOrWhiteSpace(newName) && p.PouType == PouType.FUNCTION_BLOCK)
            {
                ((((LadderEditorView as UserControl)?.DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM).RefreshFBusage(newName, p.IsReplace);
            }
        }

        #endregion
    }
}
