/*
 * Serves as the hub of the programming-project UI. It holds the project model with its view
 * managers, tree-node managers, checkers and option managers, all set from outside through
 * properties. Errors are routed by source type to the view manager that shows them, and named
 * system tag tables are added only when none with that name exists. Clean-up methods empty the
 * project's variables, POUs, user data types and tasks. Library items are wired either to a
 * no-source warning or to an editor opener, InitialLibEvent and Dispose pair up on the library
 * collection, and two compiler flags round-trip through XML.
 */
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Programming.Project.IspProject;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.VariableTable;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Localization;
using ICSharpCode.AvalonEdit.Document;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.Project.Extension;
using PelreLin.DranoVel.Programming.Project.Function.Allocation;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Project.UI.Function
{
    /// <summary>
    /// Helper class containing all major functions for Programming Project UI.
    /// </summary>
    public class ProgrammingProjectFunction : IErrorMessageHandler, IDisposable
    {
        #region Properties

        /// <summary>
        /// Holds the two compiler flags that GetCompilerOptionXml writes and LoadCompilerOptionXml
        /// overwrites.
        /// </summary>
        public DeviceInfoObject DeviceInfoObject { get; set; }
        public DeviceOperationHolder DeviceOperationHolder { get; set; }
        /// <summary>
        /// The model every method here reads or changes; it must be set before any method runs, and
        /// Dispose disposes it and sets it to null.
        /// </summary>
        public ProgrammingProject ProgrammingProject { get; set; }
        public bool IsLibraryProject { get; set; }
        public IPouOptionManager PouOptionManager { get; set; }
        /// <summary>
        /// Receives errors with no Member whose Source is not a C resource known to
        /// CLangResourceManager.
        /// </summary>
        public PouViewManager PouViewManager { get; set; }
        /// <summary>
        /// Receives every error that has a non-empty Member and does not match one of the explicit
        /// source types.
        /// </summary>
        public SfcElementViewManager SfcElementViewManager { get; set; }
        public FbInstanceViewManager FbInstanceViewManager { get; set; }
        public LibraryViewManager LibraryViewManager { get; set; }
        public ProjectInfoViewManager ProjectInfoViewManager { get; set; }
        public TaskViewManager TaskViewManager { get; set; }
        public GlobalVarViewManager GlobalVarViewManager { get; set; }
        public DutViewManager DutViewManager { get; set; }
        public PouTreeNodeManager PouTreeNodeManager { get; set; }
        public TaskTreeNodeManager TaskTreeNodeManager { get; set; }
        public LibraryTreeNodeManager LibraryTreeNodeManager { get; set; }
        public ProjectInfoTreeNodeManager ProjectInfoTreeNodeManager { get; set; }
        public GlobalVarTreeNodeManager GlobalVarTreeNodeManager { get; set; }
        public DutTreeNodeManager DutTreeNodeManager { get; set; }
        public AddressUsageScanManager AddressUsageScanManager { get; set; }
        public ProgrammingRootNodeManager ProgrammingRootNodeManager { get; set; }
        public ITaskOptionManager TaskOptionManager { get; set; }
        /// <summary>
        /// Supplies PreUploadRemoveGlobalVarSheetTypeList, which decides in CleanUpProject whether
        /// a tag table is deleted or only emptied.
        /// </summary>
        public IVariableOptionManager VariableOptionManager { get; set; }
        public TaskFileReader TaskFileReader { get; set; }
        public ProgrammingProjectFileReader ProgrammingProjectFileReader { get; set; }
        public KeyWordManager KeyWordManager { get; set; }
        public VarNameChecker VarNameChecker { get; set; }
        public VarTypeChecker VarTypeChecker { get; set; }
        public DutBuilder DutBuilder { get; set; }
        public VarInitialValueChecker VarInitialValueChecker { get; set; }
        public VarAddressManager VarAddressManager { get; set; }
        public ImportVariableChecker ImportVariableChecker { get; set; }
        public ProjectNotifyCenter ProjectNotifyCenter { get; set; }
        public ICsvImportManager CsvImportManager { get; set; }
        public IImportSearchTagManager ImportSearchTagManager { get; set; }
        public ExtraToolManager ExtraToolManager { get; set; }
        public ApiLibraryManager ApiLibraryManager { get; set; }
        public PlcSecurityData PlcSecurityData { get; set; }
        public ILdEditorOption LdEditorOption { get; set; }

        public PouVarsDiffManager PouVarsDiffManager { get; set; }
        public InterfaceTreeNodeManager InterfaceTreeNodeManager { get; set; }
        public CResourceTreeNodeManager CResourceTreeNodeManager { get; set; }
        /// <summary>
        /// Gets errors with no Member whose Source names an existing C resource; checked before
        /// PouViewManager.
        /// </summary>
        public CResourceViewManager CResourceViewManager { get; set; }
        public MethodViewManager MethodViewManager { get; set; }
        public ProgrammingLibraryReader ProgrammingLibraryReader { get; set; }
        /// <summary>
        /// These three handlers may stay null; HandleErrorMessage calls them with
        /// null-conditionals, so their errors are then dropped silently.
        /// </summary>
        public IErrorMessageHandler PositionPlanTableViewManager { get; set; }
        public IErrorMessageHandler AxisSetting_ErrorMessageHandler { get; set; }
        public IErrorMessageHandler EtherCatTopology_ErrorMessageHandler { get; set; }
        public List<AllocationUnit> AllocationUnitList { get; set; }
        public Func<string> GenerateEcatTagInfoEvent { get; set; }
        public Action<List<ErrorMessage>> OnCheckingConfiguration { get; set; }
        #endregion

        #region IDisposable Support

        /// <summary>
        /// The cast and unsubscribe run before anything else and read ProgrammingProject directly,
        /// so it must still be set. A second call finds it null and fails on this line. The
        /// null-conditional calls after it tolerate view managers that were never assigned.
        /// </summary>
        public void Dispose()
        {
            var lib = (LibraryManager)ProgrammingProject.LibraryManager;

            // Removes the handler added by InitialLibEvent, so the library manager no longer holds
            // this object through its event.
            lib.CollectionChanged -= LibraryCollectionChanged;

            // Every open editor is closed while the project still exists; only then is the project
            // disposed.
            PouViewManager?.CloseAllView();
            MethodViewManager?.CloseAllView();
            DutViewManager?.CloseAllView();
            GlobalVarViewManager?.CloseAllView();
            FbInstanceViewManager?.CloseAllView();
            SfcElementViewManager?.CloseAllView();
            TaskViewManager?.CloseAllView();
            CResourceViewManager?.CloseAllView();
            LibraryViewManager?.CloseAllView();
            ProgrammingProject?.Dispose();

            // Drops references to the collaborators so they can be collected; the managers set to
            // null here can no longer be used through this object afterwards.
            AddressUsageScanManager = null;
            DeviceInfoObject = null;
            DeviceOperationHolder = null;
            DutTreeNodeManager = null;
            DutViewManager = null;
            FbInstanceViewManager = null;
            GlobalVarTreeNodeManager = null;
            GlobalVarViewManager = null;
            KeyWordManager = null;
            PouOptionManager = null;
            PouTreeNodeManager = null;
            PouViewManager = null;
            ProgrammingProject = null;
            ProgrammingProjectFileReader = null;
            ProgrammingRootNodeManager = null;
            SfcElementViewManager = null;
            TaskFileReader = null;
            TaskOptionManager = null;
            TaskTreeNodeManager = null;
            TaskViewManager = null;
            VarAddressManager = null;
            VariableOptionManager = null;
            VarInitialValueChecker = null;
            VarNameChecker = null;
            VarTypeChecker = null;
        }

        #endregion IDisposable Support

        #region IErrorMessageHandler Support

        /// <summary>
        /// Checks SourceType against each explicit category in turn. Anything left over is treated
        /// as program code: with no Member it goes to the C-resource view if Source names a known C
        /// resource, otherwise to the POU view; with a Member it goes to the SFC element view. For
        /// example, SourceType.Dut goes straight to DutViewManager, and an uncategorised error with
        /// Member set reaches SfcElementViewManager. Any exception, including one from a required
        /// manager that is null, is caught and logged rather than rethrown.
        /// </summary>
        public void HandleErrorMessage(ErrorMessage error)
        {
            try
            {
                if (error.SourceType == SourceType.GlobalVar)
                {
                    GlobalVarViewManager.HandleErrorMessage(error);
                }
                else if (error.SourceType == SourceType.Dut)
                {
                    DutViewManager.HandleErrorMessage(error);
                }
                else if (error.SourceType == SourceType.Task)
                {
                    TaskViewManager.HandleErrorMessage(error);
                }
                else if (error.SourceType == SourceType.Library)
                {
                    LibraryViewManager.HandleErrorMessage(error);
                }
                else if (error.SourceType == SourceType.PositionPlanTable)
                {
                    PositionPlanTableViewManager?.HandleErrorMessage(error);
                }
                else if (error.SourceType == SourceType.AxisSetting)
                {
                    AxisSetting_ErrorMessageHandler?.HandleErrorMessage(error);
                }
                else if (error.SourceType == SourceType.EtherCatTopology)
                {
                    EtherCatTopology_ErrorMessageHandler?.HandleErrorMessage(error);
                }
                else
                {
                    if (string.IsNullOrEmpty(error.Member))
                    {
                        // The comparison with true treats a null ProgrammingProject or
                        // CLangResourceManager as "not a C resource", so such errors fall through
                        // to the POU view.
                        if (this.ProgrammingProject?.CLangResourceManager?.IsCResourceExist(error.Source) == true)
                        {
                            this.CResourceViewManager.HandleErrorMessage(error);
                        }
                        else
                        {
                            PouViewManager.HandleErrorMessage(error);
                        }
                    }
                    else
                    {
                        SfcElementViewManager.HandleErrorMessage(error);
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.Error(ex.Message, ex);
            }
        }

        #endregion IErrorMessageHandler Support

        #region Initial Global Variable Work Sheet

        /// <summary>
        /// The table name is looked up through the language manager. Its existence check therefore
        /// matches the name in the current UI language, and calling the method again does not add a
        /// second table with that name.
        /// </summary>
        public void InitialDefaultGlobalVariableWorkSheet()
        {
            var name = UIFrameworkManager.LanguageManager.GetString("PRG_DEFAULT_TAG_TABLE");
            // Each Initial…WorkSheet method follows the same rule: nothing is added if a table
            // with that exact name exists, so repeated calls are harmless.
            if (ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(x => x.Name == name).Any() == false)
            {
                // The default table is marked system-owned and not renamable, and it shares the
                // global manager's duplicate-name check with the other tables.
                var defaultGlobalVarWorkSheet = new DefaultGlobalVarWorkSheet
                {
                    Name = name,
                    IsSystemDefault = true,
                    IsEnableRename = false,
                    CheckNameDuplicated = ProgrammingProject.GlobalVarManager.CheckNameDuplicated
                };
                ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(defaultGlobalVarWorkSheet);
            }
        }

        public void InitialCanOpenGlobalVariableWorkSheet()
        {
            if (ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(x => x.Name == "CANopen_Tag_Table").Any() == false)
            {
                var defaultGlobalVarWorkSheet = new CanOpenGlobalVarWorkSheet
                {
                    Name = "CANopen_Tag_Table",
                    IsSystemDefault = true,
                    IsEnableRename = false,
                    CheckNameDuplicated = ProgrammingProject.GlobalVarManager.CheckNameDuplicated
                };
                ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(defaultGlobalVarWorkSheet);
            }
        }

        public void InitialEipProducedTagGlobalVariableWorkSheet()
        {
            if (ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(x => x.Name == "EIP_Produced_Tag_Table").Any() == false)
            {
                // Produced and consumed EIP tables use the same worksheet class and differ only in
                // name and EipModel.
                var eipProducedGlobalVarWorkSheet = new EipGlobalVarWorkSheet
                {
                    Name = "EIP_Produced_Tag_Table",
                    IsSystemDefault = true,
                    IsEnableRename = false,
                    EipModel = EipModel.Produced,
                    CheckNameDuplicated = ProgrammingProject.GlobalVarManager.CheckNameDuplicated
                };
                ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(eipProducedGlobalVarWorkSheet);
            }
        }

        public void InitialEipConsumedTagGlobalVariableWorkSheet()
        {
            if (ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(x => x.Name == "EIP_Consumed_Tag_Table").Any() == false)
            {
                var eipConsumedGlobalVarWorkSheet = new EipGlobalVarWorkSheet
                {
                    Name = "EIP_Consumed_Tag_Table",
                    IsSystemDefault = true,
                    IsEnableRename = false,
                    EipModel = EipModel.Consumed,
                    CheckNameDuplicated = ProgrammingProject.GlobalVarManager.CheckNameDuplicated
                };
                ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(eipConsumedGlobalVarWorkSheet);
            }
        }

        public void InitialEtherCATTagGlobalVariableWorkSheet()
        {
            if (ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Any(x => x.Name == "EtherCAT_Tag_Table") == false)
            {
                var ethreCATGlobalVarWorkSheet = new EtherCATGlobalVarWorkSheet
                {
                    Name = "EtherCAT_Tag_Table",
                    IsSystemDefault = true,
                    IsEnableRename = false,
                    CheckNameDuplicated = ProgrammingProject.GlobalVarManager.CheckNameDuplicated
                };

                ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(ethreCATGlobalVarWorkSheet);
            }
        }
        /// <summary>
        /// Removes only the first table with this name; if none exists, nothing happens.
        /// </summary>
        public void RemoveEtherCATTagGlobalVariableWorkSheet()
        {
            GlobalVarWorkSheet etherCATVarTable =
                this.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.FirstOrDefault(x => x.Name == "EtherCAT_Tag_Table");
            if (etherCATVarTable != null)
                this.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Remove(etherCATVarTable);
        }

        public void InitialHwConfigGlobalVariableWorkSheet()
        {
            if (ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(x => x.Name == "HwConfig_Tag_Table").Any() == false)
            {
                var hwconfigGlobalVarWorkSheet = new HwConfigGlobalVarWorkSheet
                {
                    Name = "HwConfig_Tag_Table",
                    IsSystemDefault = true,
                    IsEnableRename = false,
                    CheckNameDuplicated = ProgrammingProject.GlobalVarManager.CheckNameDuplicated
                };
                ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(hwconfigGlobalVarWorkSheet);
            }
        }

        public void InitialCGlobalVariableWorkSheet()
        {
            if (ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(x => x.Name == "C_Tag_Table").Any() == false)
            {
                var hwconfigGlobalVarWorkSheet = new CGlobalVarWorkSheet
                {
                    Name = "C_Tag_Table",
                    IsSystemDefault = true,
                    IsEnableRename = false,
                    CheckNameDuplicated = ProgrammingProject.GlobalVarManager.CheckNameDuplicated
                };
                ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(hwconfigGlobalVarWorkSheet);
            }
        }

        public void InitialOPCUATagGlobalVariableWorkSheet()
        {
            if (ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(x => x.Name == "OPC UA_Tag_Table").Any() == false)
            {
                var opcUAGlobalVarWorkSheet = new OpcuaGlobalVarWorkSheet
                {
                    Name = "OPC UA_Tag_Table",
                    IsSystemDefault = true,
                    IsEnableRename = false,
                    CheckNameDuplicated = ProgrammingProject.GlobalVarManager.CheckNameDuplicated
                };
                ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(opcUAGlobalVarWorkSheet);
            }
        }

        /// <summary>
        /// Creates the table with only its name and system flags set; the duplicate-name delegate
        /// is not assigned here.
        /// </summary>
        public void InitialEcamGlobalVarWorkSheet()
        {
            if (ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(x => x.Name == "ECAM_Tag_Table").Any() == false)
            {
                var ecamGlobalVarWorkSheet = new EcamGlobalVarWorksheet
                {
                    Name = "ECAM_Tag_Table",
                    IsSystemDefault = true,
                    IsEnableRename = false
                };
                ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(ecamGlobalVarWorkSheet);
            }
        }
        #endregion Initial Global Variable Work Sheet

        #region Clean Up Functions

        /// <summary>
        /// Empties every tag table, deletes every program, function-block and function POU, and
        /// deletes every data type not marked IsSystemDefault. It also closes task views and, when
        /// deleteTasks is true, deletes all tasks. Finally it clears address comments, POU tree
        /// children and the sub-comment cache. With deleteTasks false the task list stays as it is,
        /// instances included.
        /// </summary>
        public void CleanUpProject(bool deleteTasks = true)
        {
            // Remove all global variables.
            foreach (var globalWorkSheet in ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.ToList())
            {
                // Each loop iterates a ToList snapshot because it removes from the collection it
                // reads; enumerating the live collection while removing would make the enumerator
                // throw.
                foreach (var variable in globalWorkSheet.VariableWorkSheet.ToList())
                {
                    globalWorkSheet.VariableWorkSheet.Remove(variable);
                }
                // A table whose Type appears in the option list is deleted outright; any other
                // table survives with its rows removed.
                if (VariableOptionManager.PreUploadRemoveGlobalVarSheetTypeList.Any(x => x == globalWorkSheet.Type))
                {
                    this.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Remove(globalWorkSheet);
                }
            }

            // Remove all POUs.
            foreach (var item in ProgrammingProject.PouManager.GetProgramPouList().ToList())
            {
                ProgrammingProject.PouManager.GetProgramPouList().Remove(item);
            }
            foreach (var item in ProgrammingProject.PouManager.GetFbPouList().ToList())
            {
                ProgrammingProject.PouManager.GetFbPouList().Remove(item);
            }
            foreach (var item in ProgrammingProject.PouManager.GetFunctionPouList().ToList())
            {
                ProgrammingProject.PouManager.GetFunctionPouList().Remove(item);
            }

            // Remove all DUTs.
            foreach (var dataType in ProgrammingProject.DutManager.DataTypeList.ToList())
            {
                // System-default data types stay, so built-in types remain available after
                // clean-up.
                if (!dataType.IsSystemDefault)
                {
                    ProgrammingProject.DutManager.DataTypeList.Remove(dataType);
                }
            }

            // Remove all Tasks.

            TaskViewManager.CloseAllView();

            // Task views are closed before the conditional above, so they close even when tasks
            // are kept.
            if (deleteTasks)
            {
                foreach (var item in ProgrammingProject.TaskManager.TaskList.ToList())
                {
                    ProgrammingProject.TaskManager.TaskList.Remove(item);
                }
            }

            // Remove all Address Comment.
            if(ProgrammingProject.AddressCommentManager!=null)
                foreach (var item in ProgrammingProject.AddressCommentManager.AddressCommentCollectionList.ToList())
                {
                    // The collections themselves are kept; only their comment entries are cleared.
                    item.AddressCommentList.Clear();
                }

            //離線 ST/LD Compile時會恢復編譯前狀態,引響上次編譯時產生誤蝇報,需移除
            if (PouTreeNodeManager != null)
                this.PouTreeNodeManager.RemoveAllChildNode();

            // Null-conditional, so a project without a sub-comment manager skips this step.
            this.ProgrammingProject.VarSubCmtManager?.CleanVarSubCmtCache();
        }
        /// <summary>
        /// Opens a DataType in the DUT editor and a POU in the POU editor; any other content is
        /// ignored. It is the handler attached to OpenEditor on items of uncompiled libraries.
        /// </summary>
        public void OpenEditor(object content)
        {
            if (content is DataType)
            {
                this.DutViewManager.OnOpenDutEditor(content as DataType);
            }
            else if(content is POU)
            {
                this.PouViewManager.OnProgrammingEditor(content as POU);
            }
        }

        /// <summary>
        /// Like CleanUpProject, but every tag table is kept even if empty, and tasks stay while
        /// their POU instances are removed. Address comments, the POU tree and the sub-comment
        /// cache are not touched.
        /// </summary>
        public void CleanUpProjectLeftTask()
        {
            // Remove all global variables.
            foreach (var globalWorkSheet in ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                foreach (var variable in globalWorkSheet.VariableWorkSheet.ToList())
                {
                    globalWorkSheet.VariableWorkSheet.Remove(variable);
                }
            }

            // Remove all POUs.
            foreach (var item in ProgrammingProject.PouManager.GetProgramPouList().ToList())
            {
                ProgrammingProject.PouManager.GetProgramPouList().Remove(item);
            }
            foreach (var item in ProgrammingProject.PouManager.GetFbPouList().ToList())
            {
                ProgrammingProject.PouManager.GetFbPouList().Remove(item);
            }
            foreach (var item in ProgrammingProject.PouManager.GetFunctionPouList().ToList())
            {
                ProgrammingProject.PouManager.GetFunctionPouList().Remove(item);
            }

            // Remove all DUTs.
            foreach (var dataType in ProgrammingProject.DutManager.DataTypeList.ToList())
            {
                if (!dataType.IsSystemDefault)
                {
                    ProgrammingProject.DutManager.DataTypeList.Remove(dataType);
                }
            }

            // Remove all Tasks.

            TaskViewManager.CloseAllView();

            // Task objects remain, so their settings survive; only the assigned instance lists are
            // emptied.
            foreach (var item in ProgrammingProject.TaskManager.TaskList.ToList())
            {
                foreach (var pouInstance in item.POUInstances.ToList())
                {
                    item.POUInstances.Remove(pouInstance);
                }
            }
        }

        #endregion Clean Up Functions

        #region UnDefined Library

        /// <summary>
        /// Assigned as DoubleClick on items of compiled libraries, which have no source to open, so
        /// the user gets a warning box instead of an editor.
        /// </summary>
        private void NodeDoubleClick()
        {
            var message = UIFrameworkManager.LanguageManager.GetString("PRG_LIB_NO_SOURCE_CODE_AVAIABLE_FOR_OBJECT");
            var title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
            MessageBoxService.Show(message, title, null, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        #endregion UnDefined Library

        #region Library Control


        /// <summary>
        /// Must be called for libraries added later to get their item handlers; the cast throws if
        /// LibraryManager is not a LibraryManager. Libraries already in the collection are not
        /// bound here; BindingOpenEditorEven(ILibraryObject) does that.
        /// </summary>
        public void InitialLibEvent()
        {
            var lib = (LibraryManager)ProgrammingProject.LibraryManager;

            lib.CollectionChanged += LibraryCollectionChanged;
        }

        /// <summary>
        /// Only Add notifications are handled; other actions do nothing. Each new library is wired
        /// exactly as in BindingOpenEditorEven(ILibraryObject).
        /// </summary>
        private void LibraryCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // NewItems is iterated as ILibraryObject, so any added item of another type makes
                // the cast in the foreach throw.
                foreach (ILibraryObject lib in e.NewItems)
                {
                    if (lib.IsCompiled)
                    {
                        foreach (LibraryItem item in lib.Nodes)
                        {
                            BindingOpenEditorEven(item, lib.IsCompiled);
                            item.DoubleClick = NodeDoubleClick;
                        }
                    }
                    else
                    {
                        foreach (LibraryItem item in lib.Nodes)
                        {
                            BindingOpenEditorEven(item, lib.IsCompiled);
                            item.OpenEditor += OpenEditor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds a library's whole item tree, one handler per item by compile state, and does
        /// nothing for null. DoubleClick is assigned, so repeating the binding replaces it.
        /// OpenEditor is subscribed with +=, so each repeat on the same items adds another
        /// subscription.
        /// </summary>
        public void BindingOpenEditorEven(ILibraryObject lib)
        {
            if (lib == null)
                return;
            if (lib.IsCompiled)
            {
                foreach (LibraryItem item in lib.Nodes)
                {
                    // The recursive overload binds everything below this item; the item itself is
                    // bound on the next line.
                    BindingOpenEditorEven(item, lib.IsCompiled);
                    item.DoubleClick = NodeDoubleClick;
                }
            }
            else
            {
                foreach (LibraryItem item in lib.Nodes)
                {
                    BindingOpenEditorEven(item, lib.IsCompiled);
                    item.OpenEditor += OpenEditor;
                }
            }
        }

        /// <summary>
        /// Binds every descendant of lib but not lib itself, which its caller binds. Children are
        /// recursed into before being bound, so the order is depth-first and bottom-up. For a top
        /// item A with child B and grandchild C, C is bound first, then B, and A last by the
        /// caller.
        /// </summary>
        public void BindingOpenEditorEven(LibraryItem lib, bool IsCompiled)
        {
            if (IsCompiled)
            {
                foreach (LibraryItem item in lib.Nodes)
                {
                    // Leaf items skip recursion but are still bound on the line after.
                    if (item.Nodes.Count > 0)
                    {
                        BindingOpenEditorEven(item, IsCompiled);
                    }
                    item.DoubleClick = NodeDoubleClick;
                }
            }
            else
            {
                foreach (LibraryItem item in lib.Nodes)
                {
                    if (item.Nodes.Count > 0)
                    {
                        BindingOpenEditorEven(item, IsCompiled);
                    }
                    item.OpenEditor += OpenEditor;
                }
            }
        }

        private void InitialLibClick()
        {
        }

        #endregion Library Control

        #region Compiler Option

        /// <summary>
        /// Builds the compiler option element, e.g.
        ///   <EnableDataTypeInconsistencyCheck>true/false</EnableDataTypeInconsistencyCheck>
        /// </summary>
        public XElement GetCompilerOptionXml()
        {
            // Builds a CompilerOption element with one child per DeviceInfoObject flag.
            // bool.ToString writes "True" or "False", which bool.Parse in LoadCompilerOptionXml
            // reads back regardless of case.
            XElement data = new XElement(PLCopenXMLTag.CompilerOption);

            XElement enableDataTypeInconsistencyCheck = new XElement("EnableDataTypeInconsistencyCheck", this.DeviceInfoObject.EnableDataTypeInconsistencyCheck.ToString());
            XElement enableStCopyAllArrayElements = new XElement("EnableSTCopyAllArrayElements", this.DeviceInfoObject.EnableSTCopyAllArrayElements.ToString());

            data.Add(enableDataTypeInconsistencyCheck);
            data.Add(enableStCopyAllArrayElements);

            return data;
        }

        /// <summary>
        /// Reads the two flags from the element's direct children. A missing child sets its flag to
        /// false, so a stored element holding only EnableDataTypeInconsistencyCheck "True" gives
        /// true and false. A child whose text is not a boolean makes bool.Parse throw, and neither
        /// flag is then changed.
        /// </summary>
        public void LoadCompilerOptionXml(XElement xml)
        {
            var enableDataTypeInconsistencyCheck = xml.Element("EnableDataTypeInconsistencyCheck");
            var enableStCopyAllArrayElements = xml.Element("EnableSTCopyAllArrayElements");

            this.DeviceInfoObject.EnableDataTypeInconsistencyCheck = enableDataTypeInconsistencyCheck != null ? bool.Parse(enableDataTypeInconsistencyCheck.Value) : false;
            this.DeviceInfoObject.EnableSTCopyAllArrayElements = enableStCopyAllArrayElements != null ? bool.Parse(enableStCopyAllArrayElements.Value) : false;
        }
        #endregion Compiler Option

    }
}
