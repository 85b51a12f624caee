/*
 * Handles a DVP device's actions and persistence: going offline from debug, online-edit or normal
 * mode; checking and releasing forced values before close; passing download and upload to manager
 * fields; and saving, loading, cloning and recovering device data. Save writes a .plc XML file and
 * then side files derived from the same full path, all under a named mutex. Load reads the side
 * files back in a fixed order and ends with the hardware configuration, plus EtherCAT for serial
 * numbers that support it. Clone and CloneSpecificData build one XElement from the same section
 * builders whose parsers Recover and RecoverSpecificData call. An AS-series source is rewritten to
 * DVP-ES3 notation before it is parsed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DIAStudio.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Core;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.IntelliSense;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.PositionPlanTable.Function;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DIAStudio.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Function.TagConfiguration;
using PelreLin.DranoVel.Programming.Project.Function.UpdateDevice;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DIAStudio.Security;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Security.UI;
using PelreLin.DranoVel.Security.UI.Utility;
using PelreLin.DranoVel.Security.Zip;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.Option;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.VariableTable;
using SolsaVel.Common.Utility;
using System.Windows.Controls;
using System.Windows.Threading;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Compilation;
using Path = System.IO.Path;
using Directory = System.IO.Directory;
using File = System.IO.File;

namespace PelreLin.DranoVel.PLC
{
    public abstract partial class DVP : PLCDeviceBase, IGnuCCompile, IBuildEvent, IFindReplace, IBatchReplaceRegister
    {
        // As the AS device: the base builds the common functions, then the DVP functions follow.
        public DVP() : base()
        {
            InitialDvpDevice();
        }

        /// <summary>
        /// The DDF overload gives the device description to the base constructor, then runs the
        /// same DVP initialization as the parameterless constructor.
        /// </summary>
        public DVP(PlcDdf ddf) : base(ddf)
        {
            InitialDvpDevice();
        }

        #region Managers
        // The DVP managers and function nodes, held as the AS device holds its own (AS.GnuCAndManagers.cs, AS.BuildEventsAndMembers.cs).
        PelreLin.DranoVel.Programming.Compilation.IspSystem.DebugManager debugManager = null;
        /// <summary>
        /// These manager fields start null. The download and upload Start/Stop methods below call
        /// them with no null check, so they must be assigned before those methods run. The
        /// Initial*Item methods tolerate null.
        /// </summary>
        PelreLin.DranoVel.Plc.Devices.AS.ImportManager importManager = null;
        PelreLin.DranoVel.Plc.Devices.AS.ExportManager exportManager = null;
        PelreLin.DranoVel.Plc.Devices.AS.UploadManager uploadManager = null;
        PelreLin.DranoVel.Plc.Devices.AS.DownloadManager downloadManager = null;
        private PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibraryManager libManager = null;
        /// <summary>
        /// A field initializer runs before any constructor body, so the library repository service
        /// must already be registered with IoC when a DVP is constructed.
        /// </summary>
        private PelreLin.DranoVel.Programming.LibraryDeveloper.Interface.ILibRepositoryManager libraryRepository = IoC.Get<PelreLin.DranoVel.Programming.LibraryDeveloper.Interface.ILibRepositoryManager>();

        public PelreLin.DranoVel.Plc.Function.EtherCAT.PlcEtherCAT PlcEtherCAT
        {
            // The getter and setter use the same NODE_NAME key, so the node a setter stores is the
            // node later reads return. Callers in this file use null-conditional access or null
            // checks on it.
            get { return this.GetToolNode<PelreLin.DranoVel.Plc.Function.EtherCAT.PlcEtherCAT>(PelreLin.DranoVel.Plc.Function.EtherCAT.PlcEtherCAT.NODE_NAME); }
            internal set { this.AddToolNode(PelreLin.DranoVel.Plc.Function.EtherCAT.PlcEtherCAT.NODE_NAME, value); }
        }

        public PelreLin.DranoVel.Plc.Function.IOMapping.IOMappingManager IOMappingManager
        {
            // The getter and setter must use the same literal key. Changing only one would split
            // where the mapping manager is stored and where it is read.
            get { return this.GetToolNode<PelreLin.DranoVel.Plc.Function.IOMapping.IOMappingManager>("HWC_IOMAP_IOMAPPING"); }
            internal set { this.AddToolNode("HWC_IOMAP_IOMAPPING", value); }
        }

        /// <summary>The resource rows of the compiler; index 1 is the source memory.</summary>
        public override IEnumerable<PelreLin.DranoVel.Programming.Compilation.Function.Resource.ProgResourceItem> ProgResourceList
        {
            // Returns null if either the compilation function or its resource function is still
            // null.
            get { return ispCompilationFunction?.ProgResourceFunction?.ProgResourceList; }
        }

        /// <summary>Raised once a compile started by Compile() has finished.</summary>
        public override event Action CompileFinish;

        // A DVP build has no C compiler step (see DVP.GnuC.cs): nothing to prepare or clear, no
        // extra messages and no C function block instances.
        public bool PreBuildEvent() { return true; }

        /// <summary>
        /// Each call returns a new empty list, so a caller that adds to it changes nothing held by
        /// the device.
        /// </summary>
        public List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> GetAdditionalErrorMessagesEvent() { return new List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage>(); }

        public List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> GetAdditionalInfoMessagesEvent() { return new List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage>(); }

        /// <summary>
        /// A new empty list is built on every read, so there are never C function block instances
        /// to report.
        /// </summary>
        public List<PelreLin.DranoVel.Tag.Variable> InstanceList { get { return new List<PelreLin.DranoVel.Tag.Variable>(); } }

        /// <summary>
        /// preErrorCount is ignored and the build is never stopped here.
        /// </summary>
        public bool PostBuildEvent(int preErrorCount) { return true; }

        /// <summary>The POU options of a DVP project; the library device (DvpLibrary) hands out its own.</summary>
        protected virtual PelreLin.DranoVel.Programming.Project.UI.Option.IPouOptionManager GetPouOptionManager()
        {
            // Built from the DDF product type and series, so DDF must already be set when this
            // runs.
            return new PelreLin.DranoVel.Plc.Devices.DVP.Options.DvpPouOptionManager(DDF.Product.ProdType, DDF.Product.ProdSeries);
        }

        /// <summary>Creates the programming root and POU tree node managers; POU edits mark the project as modified.</summary>
        protected virtual void InitialProgrammingRootNodeManager()
        {
            // The root manager is created before the POU tree manager. The POU tree manager also
            // receives the current security data.
            ProgrammingProjectFunction.ProgrammingRootNodeManager = new ProgrammingRootNodeManager(DeviceOperationHolder, ProgrammingProjectFunction);
            ProgrammingProjectFunction.PouTreeNodeManager = new PouTreeNodeManager(ProgrammingProjectFunction, SecurityManager.SecurityData);
            // The handler is subscribed once per call of this method.
            ProgrammingProjectFunction.PouTreeNodeManager.ProjectModified += this.ProgrammingModifiedEvent;
        }

        /// <summary>A DVP project starts with the default global variable sheet.</summary>
        protected override void InitialDefaultVariableWorkSheets()
        {
            ProgrammingProjectFunction.InitialDefaultGlobalVariableWorkSheet();
        }
        #endregion

        #region CommunicationProcessAction
        /// <summary>
        /// The method picks one of three paths from the current mode. In debug or online-edit mode
        /// with a live connection, the matching manager leaves the mode and goes offline itself.
        /// Without a connection the device cannot be told, so the device state and icon are
        /// switched locally first and the manager is then told the connection is gone.
        /// </summary>
        public override void Offline()
        {
            // Runs before any mode change, while the device may still be online, so the user can
            // still release forced values.
            if (IoC.Get<IOptionGeneralSetting>().IsShowUnlockForceOnOffHint)
            {
                CheckMonitorForceState();
            }

            if (DeviceInfoObject.IsDebugMode)
            {
                if (IsCommgrConnected())
                {
                    debugManager.StopDebugAndOffline();
                }
                else
                {
                    // Order: EtherCAT leaves online state, then the device is marked offline, then
                    // the icon changes, then debug stops. The online-edit and plain branches below
                    // repeat the same first three steps.
                    PlcEtherCAT?.OnlineChange(false);
                    SetToOffline();
                    ChangeToOfflineIcon();
                    debugManager.StopDebugWhenDisconnected();
                }
            }
            else if (DeviceInfoObject.IsOnlineEditMode)
            {
                if (IsCommgrConnected())
                {
                    ispCompilationFunction.OnlineEditFunction.LeaveOnlineEditModeAndOffline();
                }
                else
                {
                    PlcEtherCAT?.OnlineChange(false);
                    SetToOffline();
                    ChangeToOfflineIcon();
                    ispCompilationFunction.OnlineEditFunction.LeaveOnlineEditModeWhenDisconnected();
                }
            }
            else
            {
                PlcEtherCAT?.OnlineChange(false);
                SetToOffline();
                ChangeToOfflineIcon();
            }
        }
        #endregion CommunicationProcessAction

        // For DVP
        public override List<ICheckItem> GetCheckItemsBeforeClose()
        {
            // Holds at most one item: the force-status check, added only when forced entries exist
            // and the device is online.
            var checkItems = new List<ICheckItem>();

            ICheckItem checkItem = null;
            if (IsModuleInForceStatus(out checkItem))
            {
                checkItems.Add(checkItem);
            }
                        
            return checkItems;
        }

        public override void ExecuteCheckItemsBeforeClose(Dictionary<ICheckItem, bool> checkItemDict)
        {
            // Only entries the user answered true are acted on. Every item type other than
            // ForceStatusCheck is ignored.
            if (checkItemDict != null && checkItemDict.Any())
            {
                foreach (ICheckItem item in checkItemDict.Keys)
                {
                    if (checkItemDict[item] == true)
                    {                        
                        switch (item.CheckItemType)
                        {
                            case CheckItemType.ForceStatusCheck:
                                // The completion handler is subscribed before the release is
                                // issued, so a quick finish event is not missed.
                                CommunicationProcessMgr.OnFinishAllForceCancelEvent +=
                                    CommunicationProcessMgr_OnFinishAllForceCancelEvent;
                                CommunicationProcessMgr?.ExeReleaseAllForceBitValue();
                                break;                            
                            default:
                                break;
                        }
                    }
                }
            }
        }

        protected void CommunicationProcessMgr_OnFinishAllForceCancelEvent(string arg1, ResultStatus arg2)
        {
            // Marks the pre-close work finished even when the release failed. A non-success result
            // is only logged.
            IsFinishedExecutionBeforClose = true;

            if (arg2 != ResultStatus.Success)
            {
                LogService.Error(Name + " CommunicationProcessMgr_OnFinishAllForceCancelEvent result is " + arg2);
            }                
        }

        /// <summary>
        /// Returns true, and sets checkItem to a CheckItem with the localized confirmation text,
        /// only when the monitor's force table has at least one entry and the device is online.
        /// Example: forced entries while offline give false and a null checkItem.
        /// </summary>
        protected bool IsModuleInForceStatus(out ICheckItem checkItem)
        {
            checkItem = null;
            bool isReleased = false;
            var temp = deviceInfoObject?.MonitorAdaptor?.GetForceTable();
            if (temp?.Any() == true)
            {
                if (deviceInfoObject?.IsOnline ?? false)
                {
                    //Confirm to release all force && restore original value
                    var confirmationMessage =
                        UIFrameworkManager.LanguageManager.GetString(@"CMS_MONITOR_MSG_CONFIRM_RELEASE_ALL_FORCE_STATUS");
                    checkItem = new CheckItem(CheckItemType.ForceStatusCheck, confirmationMessage);
                    isReleased = true;
                }
            }
            
            return isReleased;
        }

        protected void CheckMonitorForceState()
        {
            ICheckItem checkItem;
            if (IsModuleInForceStatus(out checkItem))
            {
                // The force table is read again and must still be non-empty before the prompt is
                // shown.
                var temp = deviceInfoObject?.MonitorAdaptor?.GetForceTable();
                string title = UIFrameworkManager.LanguageManager.GetString(@"BOP_Warning");
                // Only a Yes answer releases all forced values. Any other answer leaves them in
                // place.
                if (temp?.Any() == true && MessageBoxService.Show(checkItem.Message, title,
                        null, MessageBoxButton.YesNo, MessageBoxImage.Warning, ButtonType.OkCancel) == MessageBoxResult.Yes)
                {
                    CommunicationProcessMgr?.ExeReleaseAllForceBitValue();
                }
            }
        }
        #region DownloadUploadAction

        public override void StartDownloadToDevice()
        {
            // Starts the download asynchronously and returns at once. Stopping goes through the
            // same manager.
            downloadManager.StartDownloadToDeviceAsync();
        }

       
        public override void StopDownloadToDevice()
        {
            downloadManager.StopDownloadToDevice();
        }

        public override void StartUploadFromDevice()
        {
            uploadManager.StartUploadFromDeviceAsync();
        }

        public override void StopUploadFromDevice()
        {
            uploadManager.StopUploadFromDevice();
        }

        public override void InitialUploadItem()
        {
            // Does nothing when no upload manager has been assigned.
            if (uploadManager != null)
            {
                uploadManager.InitialUploadItem();
            }
        }

        public override void InitialDownloadItem()
        {
            // Does nothing when no download manager has been assigned.
            if (downloadManager != null)
            {
                downloadManager.InitialDownloadItem();
            }
        }
        #endregion DownloadUploadAction

        #region FileProcessAction

        /// <summary>
        /// Overridden only to pass straight to the base implementation.
        /// </summary>
        public override void AppendDeviceXml(XElement source)
        {
            base.AppendDeviceXml(source);
        }

        public override void LoadDeviceXml(XElement source)
        {
            base.LoadDeviceXml(source);
        }

        /// <summary>
        /// Unlike CloneSpecificData, this adds no EtherCAT, data-exchange or network-topology
        /// sections. Both a null base clone and any exception give an element named Empty, so
        /// callers cannot tell the two apart.
        /// </summary>
        public override XElement Clone()
        {
            try
            {
                var clone = base.Clone();
                if (clone == null) return new XElement("Empty");
                // The section order here matches the parse order in Recover.
                clone.Add(AppendProgrammingProject());
                clone.Add(AppendPositionPlanTable());
                clone.Add(AppendMonitorTable());
                clone.Add(AppendAddressEditManager());

                return clone;
            }
            catch (Exception exception)
            {
                ErrorProcessor.Record(exception);
                return new XElement(@"Empty");
            }
        }

        public override XElement CloneSpecificData()
        {
            // There is no exception handling here, so a failure in any section reaches the caller.
            var clone = base.CloneSpecificData();
            clone.Add(AppendProgrammingProject());
            clone.Add(AppendPositionPlanTable());
            clone.Add(AppendMonitorTable());
            clone.Add(AppendAddressEditManager());

            // EtherCAT data is cloned only for DDF serial numbers that support PLC EtherCAT. The
            // same test guards loading in the recover paths.
            if (PlcEtherCAT.IsSupportPlcECATByDdfSerialNumber(((DeviceDescription)DDF).Product.SerialNumber))
            {
                clone.Add(AppendEtherCAT());
            }


            //append data exchange table
            clone.Add(AppendDataExchangeTable());
            //append network topology
            var networkTopology = AppendNetworkTopology();
            if (networkTopology != null)
            {
                clone.Add(networkTopology);
            }
            return clone;
        }

        public override void RecoverSpecificData(XElement source)
        {
            var treeNodeItem = DeviceTreeNode;

            IUpdateDeviceProgrammingManager updateDeviceProgrammingManager;
            // Must run before the base recovery and the parsers, because it rewrites the source
            // XML in place and they then read the converted content.
            var isAsToDvpES3 = TryUpdateASSeriesToDVPES3Series(source,
                out updateDeviceProgrammingManager);

            base.RecoverSpecificData(source);

            // The true argument differs from Recover, which parses the project without it.
            ParseProgrammingProject(source.Element("project"), true);
            ParsePositionPlanTable(source.Element("PositionPlanningTable"));
            ParseMonitorTable(source.Element("MonitorTableManager"));
            ParseAddressEditManager(source.Element("AddressEdit"));

            // Here the hardware configuration is restored before EtherCAT. Recover does the
            // opposite.
            LoadHardwareConfig();

            if (PlcEtherCAT.IsSupportPlcECATByDdfSerialNumber(((DeviceDescription)DDF).Product.SerialNumber))
            {
                // Passing the conversion flag lets EtherCAT switch to the DVP-ES3 master type when
                // the data came from an AS device.
                LoadTempEtherCAT(source.Element(PlcEtherCAT.NODE_NAME), isAsToDvpES3);
            }

            if (isAsToDvpES3)
            {
                // Reached only when conversion ran, so the manager is non-null here.
                OutputUpdateDeviceReport(updateDeviceProgrammingManager.GetReportMessages());
            }
        }
        public override void Recover(XElement data)
        {
            // Parses the same sections as RecoverSpecificData, but with no AS-series conversion
            // and with EtherCAT loaded before the hardware configuration.
            base.Recover(data);

            ParseProgrammingProject(data.Element("project"));
            ParsePositionPlanTable(data.Element("PositionPlanningTable"));
            ParseMonitorTable(data.Element("MonitorTableManager"));
            ParseAddressEditManager(data.Element("AddressEdit"));
            if (PlcEtherCAT.IsSupportPlcECATByDdfSerialNumber(((DeviceDescription)DDF).Product.SerialNumber))
            {
                LoadTempEtherCAT(data.Element(PlcEtherCAT.NODE_NAME));
            }
            LoadHardwareConfig();
        }

        /// <summary>
        /// Returns true only when the data comes from an AS series device and was converted in place to
        /// the DVP-ES3 notation (AS word.bit X/Y registers become octal ones); any other series returns
        /// false and leaves the data untouched.
        /// </summary>
        private bool TryUpdateASSeriesToDVPES3Series(XElement cloneData, out IUpdateDeviceProgrammingManager manager)
        {
            // Stays null for non-AS data, and callers use it only when the method returns true.
            manager = null;
            // A missing ProductSeries attribute passes null to the series test.
            if (!PelreLin.DranoVel.Product.Device.Options.DeviceOption.IsAsSeries(cloneData.Attribute("ProductSeries")?.Value))
                return false;

            // Matches AS register notation such as X0.0, Y1.15 or DX2.3@E1.
            manager = new UpdateDeviceProgrammingManager(cloneData, ProgrammingProjectFunction.ProgrammingProject, @"[D]?[XY][\d]{1,2}\.[\d]{1,2}(@E)?[\d]{0,2}", ConvertRegisterNotationType.DecimalToOct);
            // Requires the project, types and POUs elements all to be present. A missing level
            // makes the next Element call fail.
            var pouElements = cloneData.Element(PLCopenXMLTag.Project).Element(PLCopenXMLTag.Types).Element(PLCopenXMLTag.POUs).Elements(PLCopenXMLTag.POU as string);
            manager.ConvertRegisterNotationInPOUs(pouElements);
            // The remaining steps convert global variables, task configuration, the X and Y
            // register comments and the monitor tables, then remove libraries from the converted
            // data.
            manager.ConvertRegisterNotationInGlobarVars();
            manager.ConvertTaskConfig(ProgrammingProjectFunction.TaskFileReader);
            manager.ConvertRegisterNotationInRegisterComments(new string[] { "X", "Y" });
            manager.ConvertRegisterNotationInMonitorTables();
            manager.RemoveLibraries();
            return true;
        }

        /// <summary>
        /// Restores the EtherCAT data a clone saved under the "Path" attribute; data converted from an
        /// AS device switches the master to the DVP-ES3(TEC) one first. The temporary project is deleted.
        /// </summary>
        private void LoadTempEtherCAT(XElement data, bool diffProductSeries = false)
        {
            // Returns without changes when the element or its Path attribute is missing, which is
            // the case for an element built while no EtherCAT node existed, or when this device
            // has no EtherCAT node.
            if (data?.Attribute("Path") == null || PlcEtherCAT == null)
                return;

            // The master type is changed before Load, so the loaded project is read with the
            // DVP-ES3 master.
            if (diffProductSeries)
                PlcEtherCAT.ChangeMasterModuleType(PelreLin.DranoVel.EtherCATComponentAdapter.EtherCATMasterModuleType.RESTRICTED_DVP_TEC);

            var path = data.Attribute("Path").Value;
            PlcEtherCAT.Load(path, true, false);
            // The IO mapping is reloaded after the EtherCAT project so it matches the loaded data.
            IOMappingManager?.EtherCATIOMappingManager?.LoadIoMapping();
            // The master node is renamed to this device's product type, replacing the name that
            // came from the source device.
            PlcEtherCAT.ChangeMasterNodeName(PlcResource.Device.DeviceDescription.Product.ProdType);
            // The temporary project file, named by the saved path plus .ecatproj, is deleted once
            // loaded.
            if (System.IO.File.Exists($"{path}.ecatproj"))
                System.IO.File.Delete($"{path}.ecatproj");
        }

        public override IEnumerable<(string device, string path)> GetAllEsiInstallPath()
            => PlcEtherCAT?.GetAllEsiInstallPath() ?? Enumerable.Empty<(string device, string path)>();

        public override string GetTagDeviceTypeIdx()
        {
            // The returned index is written into the tag configuration file by
            // GenerateSymbolConfigFile.
            return 6.ToString();
        }

        public override void GenerateSymbolConfigFile(string filePath, string projectName, string extFileName, bool saveFileNameAsID = false)
        {
            var tagConfigWriter = new TagConfigurationGenerator(ProgrammingProjectFunction.ProgrammingProject, new IspVarTypeSizer(ProgrammingProjectFunction.ProgrammingProject));
            string savePath = @"";
            // Example: filePath C:\out, Name PLC1 and extFileName csv give C:\out\PLC1.csv. With
            // saveFileNameAsID the device ID replaces Name in the file name only, and Name is
            // still passed as the device name.
            if (saveFileNameAsID)
            {
                savePath = filePath + "\\" + ID + "." + extFileName;
            }
            else
            {
                savePath = filePath + "\\" + Name + "." + extFileName;
            }
            tagConfigWriter.GenerateTagConfigurationFile(Name, projectName, savePath, false, GetTagDeviceTypeIdx());
        }

        public override void Save(string fullPath)
        {
            try
            {
                // The .plc file holds only the device XML from AppendDeviceXml. Every other
                // section goes to its own file named by fullPath plus an extension.
                var doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("Plc device file"));

                //Save plc .plc files
                var root = new XElement(NodeName);
                doc.Add(root);
                AppendDeviceXml(root);
                // A named mutex serializes saves that use the same mutex name. WaitOne without a
                // timeout blocks until the mutex is obtained, and the finally block releases it.
                using (Mutex mutex = new Mutex(false, mutextName))
                {
                    try
                    {
                        //保存： mutex.WaitOne()阻止当前线程，直到当前 WaitHandle 收到信号。
                        if (mutex.WaitOne())
                        {
                            // Write order: .plc, programming project, initial values, motion
                            // configuration, monitor table, address edit data, then EtherCAT for
                            // supported serial numbers.
                            doc.Save(fullPath + ".plc");
                            // SaveProgrammingProject catches its own errors and shows its own
                            // message, so its failures do not reach this method's catch and the
                            // following saves still run.
                            SaveProgrammingProject(fullPath);
                            SaveInitialValue(fullPath);   
                            SaveMotionConfiguration(fullPath);
                            SaveMonitorTable(fullPath);
                            SaveAddressFunction(fullPath);

                            if (PlcEtherCAT.IsSupportPlcECATByDdfSerialNumber(((DeviceDescription)DDF).Product.SerialNumber))
                            {
                                SaveEtherCAT(fullPath);
                            }

                        }
                    }
                    finally
                    {
                        /*
                         * 强制 释放mutex
                         Mutex类可能会重叠使用锁。这样，线程将被阻塞，因为互斥体由同一线程持有。
                         会触发发生"ApplicationException: Object synchronization method was called from an unsynchronized block of code."错误
                        */
                        mutex.ReleaseMutex();
                    }
                }
             
            }
            catch (Exception e)
            {
                // The error is recorded and reported in a message box. Files written before the
                // failure stay on disk.
                ErrorProcessor.Record(e);

                MessageBoxService.Show(@"Save File Error!!! Please retry.",
                    UIFrameworkManager.LanguageManager.GetString(@"EPT_INFO"), @"",
                    MessageBoxButton.OK, MessageBoxImage.Error, ButtonType.OK);
            }
        }

        public override void Load(Project_Device projectDevice)
        {
            var treeNodeItem = DeviceTreeNode;
            var fullPath = projectDevice.AbsolutePath;
            try
            {
                base.Load(projectDevice);
                // When the flag is set, only the base load runs and none of the programming,
                // motion, monitor, address or EtherCAT data is read from files.
                if (!projectDevice.IsProgrammingNotLoadFromXML)
                {
                    LoadProgrammingProject(fullPath);
                    LoadMotionConfiguration(fullPath);
                    LoadInitialValue(fullPath);
                    // The Programming node is found by comparing display names with the localized
                    // string and collapsed once its data is loaded. If no node matches,
                    // FirstOrDefault gives null and the exception moves to the catch, so the later
                    // loads are skipped.
                    treeNodeItem.Nodes.FirstOrDefault(treeNodeItem2 => treeNodeItem2.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Programming"))).IsExpanded = false;
                    LoadMonitorTable(fullPath);
                    treeNodeItem.Nodes.FirstOrDefault(treeNodeItem2 => treeNodeItem2.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_Commission"))).IsExpanded = false;
                    LoadAddressFunction(fullPath);
                    LoadHardwareConfig();

                    if (PlcEtherCAT.IsSupportPlcECATByDdfSerialNumber(((DeviceDescription)DDF).Product.SerialNumber))
                    {
                        LoadEtherCAT(fullPath);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are handed to the project exception manager under PLC and are not
                // rethrown.
                IoC.Get<IProjectExceptionManager>().AddException(@"PLC", e, false);
            }
        }

        public override void Load(string fullPath)
        {
            var treeNodeItem = DeviceTreeNode;
            try
            {
                // Same sequence as the project-device overload, but with no load flag check and no
                // EtherCAT load.
                base.Load(fullPath);

                LoadProgrammingProject(fullPath);
                LoadMotionConfiguration(fullPath);
                LoadInitialValue(fullPath);
                treeNodeItem.Nodes.FirstOrDefault(treeNodeItem2 => treeNodeItem2.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Programming"))).IsExpanded = false;
                LoadMonitorTable(fullPath);
                treeNodeItem.Nodes.FirstOrDefault(treeNodeItem2 => treeNodeItem2.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_Commission"))).IsExpanded = false;
                LoadAddressFunction(fullPath);
                LoadHardwareConfig();
            }
            catch (Exception e)
            {
                IoC.Get<IProjectExceptionManager>().AddException(@"PLC", e, false);
            }
        }

        #region Programming

        /// <summary>
        /// By default only the position plan table is saved. Overrides can add more motion data.
        /// </summary>
        protected virtual void SaveMotionConfiguration(string fullPath)
        {
            SavePositionPlanTable(fullPath);
        }

        #region SaveMotionConfiguration

        /// <summary>
        /// 匯出運動設定檔
        /// </summary>
        protected void SavePositionPlanTable(string fullPath)
        {
            // The XML is written encrypted to fullPath plus .dpnt.
            CryptionService.EncryptXml(this.positionPlanTableFunction.PositionPlanTableManager.SaveOritationToXML(), fullPath + @".dpnt");
        }

        protected XElement AppendPositionPlanTable()
        {
            // First requires at least one PositionPlanningTable element in the saved XML and
            // throws otherwise.
            return this.positionPlanTableFunction.PositionPlanTableManager.SaveOritationToXML().Descendants(@"PositionPlanningTable").First();
        }
        #endregion

        #region SaveInitialValue
        /// <summary>
        /// Builds the XML that SaveProgrammingProject zips. Compared with AppendProgrammingProject,
        /// it filters IDs by KeyObjNames, adds the allocation-resource XML instead of the
        /// compilation manager XML, and appends the POU tree last.
        /// </summary>
        protected XDocument GetProgFileXml()
        {
            var progFile = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            ProgrammingProjectFunction.ProgrammingProject.ContentHeader.Name = Name;//转存之前先保证检测项目的名称与保存文件的名称一致
            var project = ProgrammingProjectFunction.ProgrammingProject.GetXml();
            // Global IDs and the ignored CFC attributes are removed before the security, resource,
            // address-comment and compiler-option elements are added, so those added elements are
            // not filtered.
            ProgrammingProjectFunction.ProgrammingProject.CheckAndRemoveGlobalID(PLCopenXMLTag.KeyObjNames, project);

            ProgrammingProjectFunction.ProgrammingProject.CheckAndRemoveXMLAttribute(PLCopenXMLTag.CFC_IgnoreXMLAttributes, project, PLCopenXMLTag.CFC);

            //Security XML
            var securityXml = XmlConverter.ToXElement<PlcSecurityData>(SecurityManager.SecurityData);
            project.Add(securityXml);

            ispCompilationFunction.IspCompilationManager.AllocationResourceManager.AppendXml(project);

            //地址注解
            XElement addressCommentXml = this.AddressFunction.AddressCommentManager.GetXml();
            project.Add(addressCommentXml);

            //專案選項
            XElement compilerOptionXml = ProgrammingProjectFunction.GetCompilerOptionXml();
            project.Add(compilerOptionXml);

            progFile.Add(project);
            ProgrammingProjectFunction.PouTreeNodeManager.AppendXml(project, Name);
            return progFile;
        }

        protected void SaveInitialValue(string fullPath)
        {
            //产生InitialValues file
            string initialValuePath = Path.Combine(fullPath + ".inivals");
            // A compiled project with initial values writes the .inivals file. A compiled project
            // with null values leaves any existing file untouched. An uncompiled project deletes
            // the file so stale values are not kept.
            if (ispCompilationFunction.IspCompilationManager.IsCompiled)
            {
                if (ispCompilationFunction.IspCompilationManager.InitialValueByteArray != null)
                {
                    System.IO.File.WriteAllBytes(initialValuePath, ispCompilationFunction.IspCompilationManager.InitialValueByteArray);
                }
            }
            else
            {
                if (System.IO.File.Exists(initialValuePath))
                {
                    System.IO.File.Delete(initialValuePath);
                }
            }
            return;
        }

        #endregion
        /// <summary>
        /// The pipeline is: project XML to a temp folder keyed by device ID, zipped at best
        /// compression, read back, then wrapped by the header generator into .prog. A .diaobj file
        /// derived from the .prog bytes follows only when execution code exists. User IL code is
        /// then saved and the temp folder removed.
        /// </summary>
        protected void SaveProgrammingProject(string fullPath)
        {
            try
            {
                var progFile = GetProgFileXml();
                FileUtility.TrySaveFileProgrammingProjectForAutoTest(progFile.ToString(), false);

                //先创建对应的文件夹
                var tempFolder = Path.Combine(FileUtility.GetTempFilePath(), @"Save", ID.ToString());
                // If the folder cannot be created, nothing is written and the method returns after
                // a warning.
                if (!Directory.CreateDirectory(tempFolder).Exists)
                {
                    LogService.Warn($@"[AS][SaveProgrammingProject] Create directory: {tempFolder} is not exist");
                    return;
                }
                //再将对应的数据保存为XML格式                
                string xmlTempFile = Path.Combine(tempFolder, Name + @".xml");
                progFile.Save(xmlTempFile);
                
                if (!System.IO.File.Exists(xmlTempFile))
                {
                    LogService.Warn($@"[AS][SaveProgrammingProject] Save file: {xmlTempFile} is not exist");
                    return;
                }

                #region 压缩文件
                var zipFilePath = Path.Combine(tempFolder, @"SaveTemp.zip");
                var zipConfig = ZipService.CreateZipConfig();
                zipConfig.ZipName = zipFilePath;
                zipConfig.Selection = tempFolder;
                zipConfig.ZipType = ZipType.ZipFile;
                zipConfig.ZipFiles.Add(xmlTempFile);
                zipConfig.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                ZipService.Zip(zipConfig);
                #endregion

                using (var fileStream = System.IO.File.OpenRead(zipFilePath))
                {
                    var zipBytes = new byte[fileStream.Length];
                    // A single Read fills the buffer. If it reads zero bytes, neither .prog nor
                    // .diaobj is written.
                    if (fileStream.Read(zipBytes, 0, zipBytes.Length) > 0)
                    {
         
                        #region 写入.prog			                
                        var projectFileHeaderGenerator = new ProjectFileHeaderGenerator(ProgrammingProjectFunction.ProgrammingProject, ProgrammingProjectFunction.DeviceInfoObject, SecurityManager.SecurityData, ispCompilationFunction.IspCompilationManager);

                        var saveData = projectFileHeaderGenerator.GetProjectSaveData(zipBytes, true);
                        System.IO.File.WriteAllBytes(Path.Combine(fullPath + ".prog"), saveData);
                        #endregion

                        #region 写入.diaobj
                        if (ispCompilationFunction.IspCompilationManager.ExecutionCode != null)
                        {
                            // The HMI data is derived from the finished .prog bytes, so it always
                            // matches what was just written.
                            var diaObjData = projectFileHeaderGenerator.GetHMISaveData(saveData);
                            System.IO.File.WriteAllBytes(Path.Combine(fullPath + @".diaobj"), diaObjData);
                        }
                        #endregion
                    }
                }

                SaveIlForUserToProject(fullPath, tempFolder,ispCompilationFunction.IspCompilationManager.IlCodeForUser);

                FileUtility.DeleteDirectory(tempFolder);

            }
            catch (Exception ex)
            {
                // Errors are logged and shown here and are not rethrown to Save.
                LogService.Error("[AS][SaveProgrammingProject] Exception occurs", ex);
                MessageBoxService.Show(@"Save File Error!!! Please retry.",
                  UIFrameworkManager.LanguageManager.GetString(@"EPT_INFO"), @"",
                    MessageBoxButton.OK, MessageBoxImage.Error, ButtonType.OK);
            }
        }

        protected XElement AppendProgrammingProject()
        {
            ProgrammingProjectFunction.ProgrammingProject.ContentHeader.Name = Name;//转存之前先保证检测项目的名称与保存文件的名称一致
            var project = ProgrammingProjectFunction.ProgrammingProject.GetXml();

            // Unlike GetProgFileXml, the POU tree is added before ID filtering, so the filter also
            // applies to the tree XML.
            ProgrammingProjectFunction.PouTreeNodeManager.AppendXml(project, Name);

            // Each key is an element type whose global ID is removed from the clone. Keys and
            // values are identical.
            var filterItems = new Dictionary<string, string>
            {
                [PLCopenXMLTag.EmptyObject] = PLCopenXMLTag.EmptyObject,
                [PLCopenXMLTag.Contact] = PLCopenXMLTag.Contact,
                [PLCopenXMLTag.Coil] = PLCopenXMLTag.Coil,
                [PLCopenXMLTag.RegionLogicCommand] = PLCopenXMLTag.RegionLogicCommand,
                ["VirtualFolder"] = "VirtualFolder",
                ["VirtualPou"] = "VirtualPou",
                [PLCopenXMLTag.Block] = PLCopenXMLTag.Block
            };

            ProgrammingProjectFunction.ProgrammingProject.CheckAndRemoveGlobalID(filterItems, project);

            ProgrammingProjectFunction.ProgrammingProject.CheckAndRemoveXMLAttribute(PLCopenXMLTag.CFC_IgnoreXMLAttributes, project, PLCopenXMLTag.CFC);

            // Only library projects add their extra tree data.
            if (ProgrammingProjectFunction.PouTreeNodeManager is LibProjPouTreeNodeManager)
                (ProgrammingProjectFunction.PouTreeNodeManager as LibProjPouTreeNodeManager).AppendXml(project);


            //Security XML
            var securityXml = XmlConverter.ToXElement<PlcSecurityData>(SecurityManager.SecurityData);
            project.Add(securityXml);

            ispCompilationFunction.IspCompilationManager.AppendXml(project);

            XElement addressCommentXml = this.AddressFunction.AddressCommentManager.GetXml();
            project.Add(addressCommentXml);

            XElement compilerOptionXml = ProgrammingProjectFunction.GetCompilerOptionXml();
            project.Add(compilerOptionXml);
            return project;
        }
        #endregion Programming

        #region LoadAddressFunction

        protected void LoadAddressFunction(string fullPath)
        {
            // Both the comment and the edit files are read from the same base path, comments
            // first.
            this.AddressFunction.AddressCommentManager.LoadCommentFile(fullPath);
            this.AddressFunction.AddressEditManager.LoadEditFile(fullPath);
        }

        #endregion

        #region ParseAddressFunction
        protected void ParseAddressEditManager(XElement data)
        {
            // A missing AddressEdit element leaves the edit manager's current data unchanged.
            if (data != null)
            {
                this.AddressFunction.AddressEditManager.LoadXml(data);
            }
        }

        #endregion

        #region SaveAddressFunction
        protected void SaveAddressFunction(string fullPath)
        {
            // Only the edit manager's data is written on save here.
            this.AddressFunction.AddressEditManager.SaveCommentToXML(fullPath);
        }
        protected XElement AppendAddressCommentManager()
        {
            return this.AddressFunction.AddressCommentManager.GetXml();
        }

        protected XElement AppendAddressEditManager()
        {
            return this.AddressFunction.AddressEditManager.GetXml();
        }
        #endregion

        #region EtherCAT

        private XElement AppendEtherCAT()
        {
            XElement plcEcatElement = new XElement(PlcEtherCAT.NODE_NAME);
            // With no EtherCAT node the element has no Path attribute, which LoadTempEtherCAT
            // treats as nothing to restore.
            if (PlcEtherCAT == null)
            {
                return plcEcatElement;
            }

            // The IO mapping is saved before the EtherCAT project.
            if(IOMappingManager != null && IOMappingManager.EtherCATIOMappingManager != null)
            {
                IOMappingManager.EtherCATIOMappingManager.SaveIoMapping();
            }

            // The project is saved under the project directory's temp folder. The recorded path
            // lets LoadTempEtherCAT load it and then delete it.
            string tempFolder = PlcResource.ProjectDirectory + @"\temp";
            PlcEtherCAT.Save(tempFolder);

            plcEcatElement.Add(new XAttribute("Path", tempFolder));
            return plcEcatElement;
        }

        #region HardwareConfig

        protected void LoadHardwareConfig()
        {
            // IO Mapping 檔初始化時存在，同步一下實際帶入的變數名稱
            this.HardwareConfiguration.RestoreModulesIOMappingVariable();
        }

        protected void SaveHardwareConfig(string fullPath)
        {
            // Writes the hardware configuration XML at the given base path.
            this.HardwareConfiguration.SaveHWCfgToXML(fullPath);
        }
        #endregion

        //CAT 文件夹内容的保存与导出
        private void SaveEtherCAT(string fullPath)
        {
            if (PlcEtherCAT != null)
            {
               
                // As in AppendEtherCAT, the IO mapping is saved before the EtherCAT project, here
                // to the device's real path.
                IOMappingManager.EtherCATIOMappingManager.SaveIoMapping();

                PlcEtherCAT.Save(fullPath);
            }
        }

        private void LoadEtherCAT(string fullPath)
        {
            // The IO mapping is reloaded only when the EtherCAT load reports success.
            if (PlcEtherCAT.Load(fullPath, false, false))
            {
                IOMappingManager.EtherCATIOMappingManager.LoadIoMapping();
            }

        }

        #endregion
        #endregion FileProcessAction
    }
}
