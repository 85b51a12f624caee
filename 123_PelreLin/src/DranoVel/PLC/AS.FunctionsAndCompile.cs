/*
 * Sets up the tool functions of an AS-series PLC device and its compile, check and online entry
 * points. The setup covers the monitor, hardware configuration, EtherCAT and IO mapping (only on
 * 300-series models), the data tracer and logger, address editing, IntelliSense, libraries and the
 * online and debug adaptors. Most setup methods create a manager, register it as a tool node and
 * hand its handlers to the view managers of ProgrammingProjectFunction. They also forward
 * ProjectModified and data-change events into the device's own events. Several setup methods read
 * AddressFunction, so it must already be initialised. EtherCAT IO mapping is only created if
 * InitialIOMappingManager has run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Plc.Function.Programming;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.Oscilloscope;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Monitor.GUI;
using PelreLin.DranoVel.Programming.Monitor.TreeNode;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Library.Parser;
using PelreLin.DranoVel.Programming.Library.Project;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.PLC;

namespace PelreLin.DranoVel.PLC
{
    [Tag("[DVP_AddDevice]")]
    [Tag("[XYZ]")]
    public partial class AS : PLCDeviceBase, IGnuCCompile, IBuildEvent, IDisposable, IFindReplace, IBatchReplaceRegister, IUpdateItemsCheckStatusAndCodeUsage
    {
        #region PLC Monitor

        private void InitialPlcMonitorFunction()
        {
            // Each setup method here follows one pattern: build the function, register it under
            // its name as a tool node, then wire shared state into it.
            PlcMonitorFunction plcMonitorFunction = new PlcMonitorFunction(PlcResource);
            AddToolNode(plcMonitorFunction.Name, plcMonitorFunction);
            plcMonitorFunction.MonitorFunction = new MonitorFunction();
            MonitorFunction = plcMonitorFunction.MonitorFunction;
            MonitorFunction.DeviceInfoObject = DeviceInfoObject;
            MonitorFunction.ProgrammingProjectFunction = ProgrammingProjectFunction;
            MonitorFunction.DeviceOperationHolder = DeviceOperationHolder;
            // The table manager is built before the view manager, and both before the tree
            // manager, because the tree manager's constructor takes both of them.
            MonitorFunction.MonitorTableManager = new MonitorTableManager(ProgrammingProjectFunction.ProgrammingProject);
            MonitorFunction.MonitorViewManager = new MonitorViewManager(MonitorFunction);
            MonitorFunction.MonitorTreeNodeManager = new MonitorTreeNodeManager(MonitorFunction.MonitorTableManager, MonitorFunction.MonitorViewManager, DeviceOperationHolder);
            // The monitor shares the device's address and comment managers instead of owning
            // copies, so AddressFunction must be initialised before this method runs.
            MonitorFunction.AddressManager = AddressFunction.AddressManager;
            MonitorFunction.AddressCommentManager = AddressFunction.AddressCommentManager;
            // Edits to monitor tables raise the same modified event as program edits, so the
            // project is marked dirty either way.
            MonitorFunction.MonitorTableManager.ProjectModified += ProgrammingModifiedEvent;

            // When no communication manager exists yet, the monitor function's own value is left
            // as it is rather than being overwritten with null.
            if (CommunicationProcessMgr != null)
            {
                MonitorFunction.CommunicationProcessMgr = CommunicationProcessMgr;
            }

            // All five variable-oriented views route their "add to monitor table" command into
            // this one view manager handler, so a variable lands in the same table whichever
            // editor it came from.
            ProgrammingProjectFunction.GlobalVarViewManager.AddVariableToMonitorTableDelegate = MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;
            ProgrammingProjectFunction.PouViewManager.AddVariableToMonitorTableDelegate = MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;
            ProgrammingProjectFunction.SfcElementViewManager.AddVariableToMonitorTableDelegate = MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;
            ProgrammingProjectFunction.FbInstanceViewManager.AddVariableToMonitorTableDelegate = MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;
            ProgrammingProjectFunction.CResourceViewManager.AddVariableToMonitorTableDelegate = MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;
        }

        #endregion

        #region Hardware Configuration

        [Tag("HWCONFIG")]
        private void InitialHWConfigFunction()
        {
            // The extra tool generator is passed through so the hardware configuration can create
            // further tool items for this device.
            HardwareConfiguration hardwareConfiguration = new HardwareConfiguration(PlcResource, extraToolGenerator);
            HardwareConfiguration = hardwareConfiguration;
            AddToolNode(hardwareConfiguration.Name, HardwareConfiguration);
            // Hardware configuration changes are re-raised as device data changes, tagged with the
            // source id of the original event.
            HardwareConfiguration.Event_DataChange += Method_HWConfig_Change;
        }

        private void Method_HWConfig_Change(DeviceEventArgs arg)
        {
            // Reports the change under this device's name, keeping the SourceId from the hardware
            // configuration event.
            OnDataChanged(Name, arg.SourceId);
        }

        #endregion

        #region Plc Ether CAT

        private void InitialPlcEtherCAT()
        {
            // EtherCAT is only offered on 300-series models; on other models PlcEtherCAT stays
            // unset and every later EtherCAT step is skipped by its null check.
            if (IsAs300Series() == true)
            {
                // Three callbacks are passed in order: the first puts the "AS-FECAT" card into the
                // hardware configuration, the second saves and the third loads the EtherCAT IO
                // mapping.
                PlcEtherCAT = new Plc.Function.EtherCAT.PlcEtherCAT(EtherCATMasterModuleType.RESTRICTED_AS_FECAT, () =>
                {
                    bool alreadyConfigFunctionCard;
                    bool wantToKeepCurrConfig;
                    // The two out values are required by the call signature but are not used here.
                    HardwareConfiguration.SetFunctionCardBySlotIdx(null, out alreadyConfigFunctionCard,
                                                            "AS-FECAT", out wantToKeepCurrConfig);
                }, () =>
                {
                    // Both mapping callbacks do nothing while no EtherCAT IO mapping manager has
                    // been created.
                    if (IOMappingManager.EtherCATIOMappingManager != null)
                    {
                        IOMappingManager.EtherCATIOMappingManager.SaveIoMapping();
                    }
                }, () =>
                {
                    if (IOMappingManager.EtherCATIOMappingManager != null)
                    {
                        IOMappingManager.EtherCATIOMappingManager.LoadIoMapping();
                    }
                }, PlcResource, CommunicationProcessMgr, ProgrammingProjectFunction.DeviceInfoObject.MonitorAdaptor);
                PlcEtherCAT.Initial();
                ((INotifyPropertyChanged)ParameterSetting.GetParameterById(string.Format("Param-{0}", 601), false)).PropertyChanged += FunctionCard2Param_PropertyChanged;
                // The EtherCAT IO mapping is only created when InitialIOMappingManager ran earlier
                // and created a manager.
                if (IOMappingManager != null)
                {
                    IOMappingManager.CreateEtherCATIOMapping(PlcEtherCAT);
                }

                #region Add error message handler
                // Registers the EtherCAT object as the handler for topology error messages, so
                // project checks can report topology problems.
                ProgrammingProjectFunction.EtherCatTopology_ErrorMessageHandler = PlcEtherCAT;
                #endregion

                AddToolNode(Plc.Function.EtherCAT.PlcEtherCAT.NODE_NAME, PlcEtherCAT);
            }
        }

        #endregion

        #region IOMapping

        private void InitialIOMappingManager()
        {
            if (IsAs300Series() == true)
            {
                // Reads the monitor adaptor from the device info object at this moment, so the
                // adaptor must already be set for the mapping manager to receive it.
                IOMappingManager = new Plc.Function.IOMapping.IOMappingManager(PlcResource, deviceInfoObject.MonitorAdaptor);

                AddToolNode("HWC_IOMAP_IOMAPPING", IOMappingManager);
            }
        }

        private void FunctionCard2Param_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IParameterItem param = sender as IParameterItem;
            // Only a change to the parameter's displayed buffer text matters; all other property
            // notifications are ignored.
            if (e.PropertyName.Equals("BufferValueText"))
            {
                // Both the EtherCAT function and the IO mapping manager are needed to switch
                // state, so nothing happens on non-300-series models.
                if (PlcEtherCAT == null || IOMappingManager == null)
                {
                    return;
                }
                // A text containing "AS-FECAT" means the card is selected: EtherCAT is enabled,
                // its IO mapping is added and its tag worksheet is created. This branch runs on
                // every such change, even if EtherCAT was already enabled.
                if (param.BufferValueText.Contains("AS-FECAT"))
                {
                    PlcEtherCAT.Enable();
                    IOMappingManager.AppendEtherCATIOMapping();
                    ProgrammingProjectFunction.InitialEtherCATTagGlobalVariableWorkSheet();
                }
                else
                {
                    // Teardown happens only if EtherCAT was enabled, so switching between two
                    // other cards does not post the message or try to remove mappings that do not
                    // exist.
                    if (PlcEtherCAT != null && PlcEtherCAT.IsEnable == true)
                    {
                        string message = UIFrameworkManager.LanguageManager.GetString("BOP_FUNCTIONCARD_ASFECAT_CHANGE");
                        // Tells the user in the device error list that the card change removed the
                        // EtherCAT configuration, before the mapping and worksheet are removed.
                        UIFrameworkManager.ErrorListManager.AddItem(
                            ErrorListType.Device,
                            ErrorListItemType.Message,
                            message,
                            String.Empty,
                            Name,
                            String.Empty);
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Device);
                        PlcEtherCAT.Disable();
                        IOMappingManager.RemoveEtherCATIOMapping();
                        ProgrammingProjectFunction.RemoveEtherCATTagGlobalVariableWorkSheet();
                    }
                }
            }
        }

        #endregion

        #region Oscilloscope

        private void InitialOscilloscopeFunction()
        {
            // The tracer and the logger are separate objects but report changes through the same
            // handler.
            DataTracer = new PlcDataTracer(PlcResource);
            DataLogger = new PlcDataLogger(PlcResource);
            DataTracer.Event_DataChange += Method_Oscilloscope_Change;
            DataLogger.Event_DataChange += Method_Oscilloscope_Change;
            // As with the monitor table, the five variable views each get a delegate that sends a
            // chosen variable to the tracer, and five more send it to the logger.
            ProgrammingProjectFunction.GlobalVarViewManager.AddVariableToDataTracerDelegate = DataTracer.OnAddVariableToDataTracer;
            ProgrammingProjectFunction.PouViewManager.AddVariableToDataTracerDelegate = DataTracer.OnAddVariableToDataTracer;
            ProgrammingProjectFunction.FbInstanceViewManager.AddVariableToDataTracerDelegate = DataTracer.OnAddVariableToDataTracer;
            ProgrammingProjectFunction.SfcElementViewManager.AddVariableToDataTracerDelegate = DataTracer.OnAddVariableToDataTracer;
            ProgrammingProjectFunction.CResourceViewManager.AddVariableToDataTracerDelegate = DataTracer.OnAddVariableToDataTracer;
            ProgrammingProjectFunction.GlobalVarViewManager.AddVariableToDataLoggerDelegate = DataLogger.OnAddVariableToDataLogger;
            ProgrammingProjectFunction.PouViewManager.AddVariableToDataLoggerDelegate = DataLogger.OnAddVariableToDataLogger;
            ProgrammingProjectFunction.FbInstanceViewManager.AddVariableToDataLoggerDelegate = DataLogger.OnAddVariableToDataLogger;
            ProgrammingProjectFunction.SfcElementViewManager.AddVariableToDataLoggerDelegate = DataLogger.OnAddVariableToDataLogger;
            ProgrammingProjectFunction.CResourceViewManager.AddVariableToDataLoggerDelegate = DataLogger.OnAddVariableToDataLogger;
        }

        private void Method_Oscilloscope_Change(DeviceEventArgs arg)
        {
            // Re-raises tracer or logger changes as device data changes under this device's name.
            OnDataChanged(Name, arg.SourceId);
        }
        #endregion

        #region Plc Address Function
        protected override void InitialPlcAddressFunction()
        {
            // The base call creates AddressFunction and its managers, so it must come before these
            // subscriptions.
            base.InitialPlcAddressFunction();
            // Edits to address comments and address values mark the project modified, in the same
            // way as program edits.
            AddressFunction.AddressCommentManager.ProjectModified += ProgrammingModifiedEvent;
            AddressFunction.AddressEditManager.ProjectModified += ProgrammingModifiedEvent;
        }

        #endregion

        #region Plc Programming

        //For User Program can use Intellisense.
        private void InitialIntelliSenseFunction()
        {
            // IntelliSense is built from the current project and the library function, so it can
            // offer both project and library symbols.
            ProgrammingProject programmingProject = ProgrammingProjectFunction.ProgrammingProject;
            IntelliSenseFunction = new PelreLin.DranoVel.IntelliSense.Function.IntelliSenseFunction(programmingProject, LibraryFunction);
            // Enables member suggestions for function block instances.
            IntelliSenseFunction.CanShowFbMember = true;
        }

        //For Programming Libraray.
        private void InitialLibraryManager()
        {
            // The file reader comes from the IoC container, so it is shared rather than created
            // per device.
            LibraryFunction.SyvoNiaFileReader = IoC.Get<SyvoNiaFileReader>();
            // The project library manager receives the factory method, so every library it loads
            // gets its own fresh ProgrammingProject.
            LibraryFunction.ProjectLibraryManager = new ProjectLibraryManager(CreateProgrammingProject);
            LibraryFunction.ProgrammingLibraryManager = new PelreLin.DranoVel.Programming.Library.LibraryManager.ProgrammingLibraryManager(deviceInfoObject, LibraryFunction.ProjectLibraryManager, DeviceLibraryUtility, ProgrammingProjectFunction.ProgrammingProjectFileReader, ProgrammingProjectFunction.DutBuilder);
            LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.DeviceInfoObject = deviceInfoObject;
            LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.DeviceInfoObject = deviceInfoObject;
            // The library manager asks for the product type through this event rather than holding
            // a reference to the device.
            LibraryFunction.ProgrammingLibraryManager.GetProductTypeEvent += GetProductTypeHandler;

            // The path is built from the process's current working directory, so the index is
            // found only when the application runs from its install folder; a missing file is
            // skipped without an error.
            string indexPath = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\AS_Series", "DFBIndex_AS.txt");

            if (System.IO.File.Exists(indexPath))
            {
                LibraryFunction.SyvoNiaFileReader.ReadSyvoNiaIndexFile(indexPath, LibraryFunction.ProjectLibraryManager);
            }
        }


        private void LoadSyvoNia()
        {
            // Scans a fixed model folder under the working directory;
            // Directory.GetFileSystemEntries throws if that folder does not exist.
            string syvoNiaPath = Directory.GetCurrentDirectory() + @"\Programming\Resource\AS_Series\AS332P";

            string[] syvoNiaPaths = Directory.GetFileSystemEntries(syvoNiaPath);

            foreach (string syvoNiaPath1 in syvoNiaPaths)
            {
                // IndexOf > 0 accepts any entry whose path contains ".EXPORT" after its first
                // character, which every full path satisfies; folders and other files are skipped.
                if (syvoNiaPath1.IndexOf(".EXPORT") > 0)
                {
                    XDocument xdocument = XDocument.Load(syvoNiaPath1);
                    // The library name is the file name with ".EXPORT" removed; for example
                    // "Motion.EXPORT" gives "Motion".
                    string libName = System.IO.Path.GetFileName(syvoNiaPath1).Replace(".EXPORT", "");
                    // Each library is loaded into its own new project, so its POUs never mix with
                    // the user's program.
                    ProgrammingProject libProject = CreateProgrammingProject();
                    ProgrammingProjectFunction.ProgrammingProjectFileReader.LoadXDocumentIntoProject(libProject, xdocument, true);
                    LibraryFunction.ProgrammingLibraryManager.CreateSyvoNiaTree(libProject, libName);

                    // After the tree is built, every function block POU of the library is locked
                    // and made non-renamable, so library blocks cannot be edited or renamed in
                    // place.
                    foreach (POU fb in libProject.PouManager.GetFbPouList())
                    {
                        fb.ForeverLock = true;
                        fb.IsEnableRename = false;
                        fb.IsDeltaLib = true;
                    }
                }
            }
        }

        private void LoadUserDefinedLibrary()
        {
            // User libraries live under the per-user file folder; when the AS_Series library
            // folder is absent, nothing is loaded.
            if (IO.File.IsExist_Folder(System.IO.Path.Combine(FileUtility.GetUserFileDirPath(), @"Library\AS_Series")))
            {
                string[] userDefinedLibraryPaths = Directory.GetFileSystemEntries(FileUtility.GetUserFileDirPath() + @"\Library\AS_Series");

                foreach (string userDefinedLibraryPath1 in userDefinedLibraryPaths)
                {
                    // Only entries whose path contains "_LIB.xml" are treated as libraries; for
                    // example "MyLib_LIB.xml" becomes the library "MyLib".
                    if (userDefinedLibraryPath1.IndexOf("_LIB.xml") > 0)
                    {
                        // User library files are stored encrypted; a null result from decryption
                        // skips that file and loading continues with the rest.
                        XDocument xdocument = CryptionService.DecryptXml(userDefinedLibraryPath1, null);

                        if (xdocument != null)
                        {
                            string libName = System.IO.Path.GetFileName(userDefinedLibraryPath1).Replace("_LIB.xml", "");
                            ProgrammingProject libProject = CreateProgrammingProject();
                            ProgrammingProjectFunction.ProgrammingProjectFileReader.LoadXDocumentIntoProject(libProject, xdocument, true);
                            // Unlike the libraries from LoadSyvoNia, these POUs are not locked
                            // here.
                            LibraryFunction.ProgrammingLibraryManager.CreateUserDefinedLibraryTree(libProject, libName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The debug adaptor calls this before debugging. If the last compile already holds debug
        /// information, debugging continues at once; otherwise a compile runs first and then
        /// continues with the same action.
        /// </summary>
        private void CheckContainDebugInfo(Action continueWith)
        {
            if (ispCompilationFunction.IspCompilationManager.ContainDebugInfo)
            {
                continueWith.Invoke();
            }
            else
            {
                Compile(continueWith);
            }
        }

        private void InitialPlcOnlineManager()
        {
            //Monitor Adaptor
            //---------------------------------------------------------------
            MonitorAdaptor monitorAdaptor = new MonitorAdaptor();
            // The handlers are attached before the adaptor is published on DeviceInfoObject, so no
            // state or error change can arrive unobserved.
            monitorAdaptor.PropertyChanged += MonitorAdaptor_PropertyChanged;
            monitorAdaptor.CommErrorEvent += MonitorAdaptor_CommErrorEvent;
            DeviceInfoObject.MonitorAdaptor = monitorAdaptor;
            // The adaptor resolves device addresses through the same address manager as the
            // editors.
            DeviceInfoObject.MonitorAdaptor.AddressManager = AddressFunction.AddressManager;
            if (CommunicationProcessMgr != null)
            {
                DeviceInfoObject.MonitorAdaptor.CommunicationProcessMgr = CommunicationProcessMgr;
            }

            //Debug Adaptor
            //----------------------------------------------------------------
            DeviceInfoObject.WriteRegAdaptor = new WriteRegValueAdaptor(DeviceInfoObject.MonitorAdaptor, AddressFunction.AddressManager);
            // The debug manager is shared by the debug adaptor and the breakpoint collection, and
            // it asks this class for the language of a program location.
            debugManager = new PelreLin.DranoVel.Programming.Compilation.IspSystem.DebugManager(DeviceInfoObject, ispCompilationFunction.DebugFunction, CommunicationProcessMgr, ispCompilationFunction.IspCompilationManager as PelreLin.DranoVel.Programming.Compilation.IspSystem.IspCompilationManager);
            debugManager.GetProgramLocationLanguageEvent = GetProgramLocationLanguageHandler;
            DeviceInfoObject.DebugAdaptor = new DebugAdaptor(debugManager);
            // Lets the debug adaptor start a compile when no debug information exists yet; see
            // CheckContainDebugInfo.
            DeviceInfoObject.DebugAdaptor.CheckIfContainDebugInfo += CheckContainDebugInfo;
            DeviceInfoObject.BreakPointCollection.DebugAdaptor = DeviceInfoObject.DebugAdaptor;

            // The breakpoint collection only gets POU lookup and editor navigation when the
            // project and views exist; without them it cannot go to a breakpoint's source.
            if (ProgrammingProjectFunction?.ProgrammingProject?.PouManager != null)
            {
                DeviceInfoObject.BreakPointCollection.PouManager_TryGetPouByName = ProgrammingProjectFunction.ProgrammingProject.TryGetPouByName;
            }

            if (ProgrammingProjectFunction?.PouViewManager != null)
            {
                DeviceInfoObject.BreakPointCollection.PouViewManager_OpenEditorAtProgramLocation = ProgrammingProjectFunction.PouViewManager.OpenEditorAtProgramLocation;
                DeviceInfoObject.BreakPointCollection.SfcElementViewManager_OpenEditorAtProgramLocation = ProgrammingProjectFunction.SfcElementViewManager.OpenEditorAtProgramLocation;
            }
            // Online edit uses the function that the ISP compilation function provides.
            DeviceInfoObject.OnlineEditFunction = ispCompilationFunction.OnlineEditFunction;
        }

        public ProgrammingLanguage GetProgramLocationLanguageHandler(ProgramLocation location)
        {
            // CFC is the fallback when no POU has the location's source name.
            ProgrammingLanguage result = ProgrammingLanguage.CFC;
            POU pou = null;

            // A member name first matches an SFC action, then a transition, and only after both
            // fail is the POU's own language used. For example, a location in POU "Main" whose
            // member is the action "Step1Act" returns that action's language, not Main's.
            if (ProgrammingProjectFunction.ProgrammingProject.PouManager.TryGetPouByName(location.SourceName, out pou))
            {
                SfcAction action = null;
                Transition transition = null;

                if (pou.ActionManager != null &&
                    pou.ActionManager.TryGetActionByName(location.MemberName, out action))
                {
                    result = action.CodeLanguage;
                }
                else if (pou.TransitionManager != null &&
                         pou.TransitionManager.TryGetTransitionByName(location.MemberName, out transition))
                {
                    result = transition.CodeLanguage;
                }
                else
                {
                    result = pou.CodeLanguage;
                }
            }

            return result;
        }

        #region Plc Online
        private void MonitorAdaptor_CommErrorEvent(VerifyCommgrResultType resultType)
        {
            // A communication error only matters while online: the device goes offline first and
            // then posts an "online failed" error for the device.
            if (IsOnline == true)
            {
                Offline();

                string message = Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED");
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, message, String.Empty));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Device);
            }
        }

        private void MonitorAdaptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var monitorAdaptor = sender as MonitorAdaptor;

            // Only Run and Stop change DeviceStatus; any other controller state leaves the last
            // status shown.
            if (e.PropertyName.Equals("ControllerState"))
            {
                if (monitorAdaptor.ControllerState == PelreLin.DranoVel.Communication.CommProcessMgr.ControllerState.Run)
                {
                    DeviceStatus = DeviceStatus.RUN; //Run
                }
                else if (monitorAdaptor.ControllerState == PelreLin.DranoVel.Communication.CommProcessMgr.ControllerState.Stop)
                {
                    DeviceStatus = DeviceStatus.STOP; //Stop
                }
            }
            else if (e.PropertyName.Equals("EtherNetIPMSStatus"))
            {
                // The adaptor's LED status is converted by its integer value, so both enums must
                // use the same numbers for the same states.
                EIPMSLedStatus = (EIPMSLedStatus)Enum.ToObject(typeof(EIPMSLedStatus), (int)monitorAdaptor.EtherNetIPMSStatus);
            }
            else if (e.PropertyName.Equals("EtherNetIPNSStatus"))
            {
                EIPNSLedStatus = (EIPNSLedStatus)Enum.ToObject(typeof(EIPNSLedStatus), (int)monitorAdaptor.EtherNetIPNSStatus);
            }
            else if (e.PropertyName.Equals("HasError"))
            {
                HasDeviceError = monitorAdaptor.HasError;
            }
            else if (e.PropertyName.Equals("HasWarning"))
            {
                HasDeviceWarning = monitorAdaptor.HasWarning;
            }
            else if (e.PropertyName.Equals("AvgScanTime"))
            {
                // The scan time itself is not copied; a system-source change is raised so
                // listeners read the new value from the adaptor.
                OnDataChanged("AvgScanTime", SourceId.System);
            }
        }
        #endregion

        #region Plc Compile

        public override void Compile()
        {
            // The active document, if it implements IPreCheck, runs its pre-compile step so its
            // editor content is taken into account; with no document or another view, nothing
            // runs.
            var view = UIFrameworkManager.LayoutManager.CurrentDocument as IPreCheck;
            view?.PreCompileHandler();

            #region Check the EtherCAT topology list show sequence is correct. If no, popup a message
            // All three compile paths check the EtherCAT topology order first, and the user may be
            // asked to reorder it.
            if (PlcEtherCAT != null && PlcEtherCAT.IsEnable == true)
            {
                PlcEtherCAT.CheckTopologyIsInorderAndAskReorder();
            }
            #endregion

            // The handler is added just before each compile and removes itself when the compile
            // finishes, so repeated compiles never add duplicate handlers.
            ispCompilationFunction.IspCompilationManager.IsCompileFinish += CompileFinished;
            ispCompilationFunction.Compile();
        }

        private void CompileFinished()
        {
            // Unsubscribes first, so this handler runs once per Compile call and then forwards the
            // finish to CompileFinish listeners.
            ispCompilationFunction.IspCompilationManager.IsCompileFinish -= CompileFinished;

            if (CompileFinish != null)
            {
                CompileFinish.Invoke();
            }
        }

        /// <summary>
        /// This overload skips the editor's pre-compile step and the finish event; the caller's
        /// continuation is passed on to the compiler instead.
        /// </summary>
        public override void Compile(Action continueWith)
        {
            #region Check the EtherCAT topology list show sequence is correct. If no, popup a message
            if (PlcEtherCAT != null && PlcEtherCAT.IsEnable == true)
            {
                PlcEtherCAT.CheckTopologyIsInorderAndAskReorder();
            }
            #endregion

            ispCompilationFunction.Compile(continueWith);
        }

        //syvonia.
        public override bool UpdateLibraryToolBox()
        {
            // With no library manager or SyvoNia tab there is nothing to rebuild, and false is
            // returned.
            if (LibraryFunction == null ||
                LibraryFunction.ProgrammingLibraryManager == null ||
                LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem == null)
            {
                return false;
            }

            // Both tabs are cleared and their double-click handlers removed before rebuilding, so
            // no stale nodes or handlers remain. When no library is installed, the method returns
            // false after this with the tabs left empty.
            LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.RemoveAllNode();
            LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.RemoveAllNode();

            LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.OnLibraryItemDoubleClickEvent = null;
            LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.OnLibraryItemDoubleClickEvent = null;

            if (LibraryFunction.LibraryManager != null)
            {
                if (LibraryFunction.LibraryManager.Libraries.Count == 0)
                {
                    return false;
                }

                foreach (var library in LibraryFunction.LibraryManager.Libraries)
                {
                    // Libraries that cannot be uninstalled always go to the SyvoNia tab, enabled
                    // or not; the rest are shown on the user-defined tab only when enabled.
                    if (library.CanNotUninstall == true)
                    {
                        LibraryFunction.ProgrammingLibraryManager.AddSyvoNia((library as ProgrammingLibrary).Project, library);
                    }
                    else if ((library as ProgrammingLibrary).IsEnabled == true)
                    {
                        LibraryFunction.ProgrammingLibraryManager.AddUserDefinedLibrary((library as ProgrammingLibrary).Project, library);
                    }
                }
            }

            // The toolbox view is taken from the IoC container and receives the rebuilt library
            // tabs for this device.
            ILibraryNodeManager configSystemToolBoxView = IoC.Get<ILibraryNodeManager>();

            configSystemToolBoxView?.AddLibraryTabItem(LibraryFunction.ProgrammingLibraryManager, this.deviceInfoObject);
            configSystemToolBoxView.IsEnable = true;

            return true;
        }

        //syvonia.
        public override bool UpdateSelectLibrary(string Company, string Title, string Version, string Series, string FileName, bool? IsEnableChanged, bool InstallLib = false)
        {
            // Passes the request and this device's library manager to the library view manager,
            // which does the actual update.
            return ProgrammingProjectFunction.LibraryViewManager.UpdateSelectLibrary(Company, Title, Version, Series, FileName, libManager, IsEnableChanged, InstallLib);
        }

        public override void ProjectCompile()
        {
            #region Check the EtherCAT topology list show sequence is correct. If no, popup a message
            if (PlcEtherCAT != null && PlcEtherCAT.IsEnable == true)
            {
                PlcEtherCAT.CheckTopologyIsInorderAndAskReorder();
            }
            #endregion

            // The loading indicator is shown only around the whole-project compile, after the
            // topology check, since that check may ask the user something.
            UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.START, "BOP_Loading"));
            var view = UIFrameworkManager.LayoutManager.CurrentDocument as IPreCheck;
            view?.PreCompileHandler(); //Editor compile

            ispCompilationFunction.ProjectCompile();

            UIFrameworkManager.LoadingDecoratorManager.Stop();
        }

        public override List<string> GetILCodeForUser()
        {
            // Returns null when the compilation function or its manager does not exist yet.
            return ispCompilationFunction?.IspCompilationManager?.IlCodeForUser;
        }

        private void UpdateCompiledMessage(ref double sourceCodeUsagePercent)
        {
            string tempFilePath = string.Empty;
            // The program source is packed into a temporary location; its packed byte size becomes
            // the "used" value of the second resource entry.
            string tempPath = downloadManager.PackProgramSourceCode(ref tempFilePath);
            var info = new FileInfo(tempPath);
            var buffer = downloadManager.ReadProjectByteArray(tempPath);
            if (buffer != null)
            {
                // ElementAt(1) is the second entry of ProgResourceList; its PercentValue is
                // returned through the ref parameter.
                var itemProgSrc = ((AS)this).ProgResourceList.ElementAt(1);
                itemProgSrc.Used = buffer.LongLength;
                // When the packed buffer cannot be read, the caller's percentage keeps its old
                // value.
                sourceCodeUsagePercent = itemProgSrc.PercentValue;
            }
            // The temporary directory is deleted in both cases.
            FileUtility.DeleteDirectory(tempFilePath);
        }

        public override void Check()
        {
            // Like Compile, the active document's pre-compile step runs before the check so its
            // editor content is included.
            var view = UIFrameworkManager.LayoutManager.CurrentDocument as IPreCheck;
            view?.PreCompileHandler();
            ispCompilationFunction.Check();
        }

        public override void StopCompileCheck()
        {
            // Adds no device-specific work to the base behaviour.
            base.StopCompileCheck();
        }

        [Tag("Run")]
        public override void Run()
        {
            // Adds no device-specific work to the base behaviour.
            base.Run();
        }
        #endregion
        #endregion

    }
}
