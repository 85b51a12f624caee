using Caliburn.Micro;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Configuration.CommonModel.Network;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DIAStudio.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.DevExpressExtension;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Motion.Universal;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.PositionPlanTable.Function;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DIAStudio.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.LibraryUI;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Function.UpdateDevice;
using PelreLin.DranoVel.Programming.Project.UI;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DIAStudio.Security;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Security.Zip;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.UpdateDeviceReport;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.PLC;

namespace PelreLin.DranoVel.PLC
{
    public partial class AS : PLCDeviceBase, IGnuCCompile, IBuildEvent, IDisposable, IFindReplace, IBatchReplaceRegister, IUpdateItemsCheckStatusAndCodeUsage
    {
        private void LoadProgrammingProject(string fullPath, String projectDeviceName)
        {
            try
            {
                var progFile = fullPath + ".prog";
                byte[] fileContent = null;
                List<string> ilCodeForUser;

                if (System.IO.File.Exists(progFile))
                {
                    int codeSize = 0;
                    using (FileStream fileStream = System.IO.File.OpenRead(progFile))
                    {
                        byte[] result = new byte[fileStream.Length];
                        if (fileStream.Read(result, 0, result.Length) > 0)
                            fileContent = result;
                    }

                    if (fileContent != null)
                    {

                        // The header is read at fixed offsets, so the file must be at least as
                        // long as the furthest header field or BitConverter throws and the outer
                        // catch reports it.
                        int version = BitConverter.ToInt32(fileContent, ProjectFileHeaderLocation.Version);
                        initialValueCRCInProgFile = BitConverter.ToInt32(fileContent, ProjectFileHeaderLocation.InitialValueCRC);
                        int projectStartPos = BitConverter.ToInt32(fileContent, ProjectFileHeaderLocation.ProjectStartPos);
                        int projectSize = BitConverter.ToInt32(fileContent, ProjectFileHeaderLocation.ProjectSize);
                        // Everything after projectStartPos is the zipped project; when the
                        // header's ProjectSize matches this length the file uses the zipped
                        // layout, otherwise it is treated as the older plain encrypted XML format.
                        int realProjectSize = fileContent.Length - projectStartPos;

                        // A file version above 1003 is only reported as a warning; loading
                        // continues with whatever can be parsed.
                        if (version > 1003)
                        {
                            string msgPrefix = UIFrameworkManager.LanguageManager.GetString("BOP_MSG_PROJECT_FILE_VERSION_TOO_NEW");
                            string errMsg = msgPrefix;
                            string errType = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                            IoC.Get<IProjectExceptionManager>().AddException("Programming", new Exception(errMsg), true);
                        }

                        XDocument progFileXml;
                        if (projectSize == realProjectSize)
                        {
                            // Copies the zipped payload out of the file buffer. For example, a
                            // 5000-byte file with projectStartPos 1200 yields a 3800-byte zip.
                            byte[] ztempProjectFile = new byte[fileContent.Length - projectStartPos];
                            Array.Copy(fileContent, projectStartPos, ztempProjectFile, 0, fileContent.Length - projectStartPos);

                            // The extraction folder is keyed by this device's ID so several
                            // devices loading at once do not overwrite each other's temporary
                            // files.
                            string extractFolder = System.IO.Path.Combine(PelreLin.DranoVel.Programming.Utility.Function.FileUtility.GetTempFilePath(), "Load", this.ID.ToString());
                            System.IO.Directory.CreateDirectory(extractFolder);
                            string extractZipFilePath = System.IO.Path.Combine(extractFolder, "LoadTemp.zip");
                            string extractFilePath = System.IO.Path.Combine(extractFolder, this.Name + ".xml");
                            System.IO.File.WriteAllBytes(extractZipFilePath, ztempProjectFile);
                            UnzipConfig unzipConfig = ZipService.CreateUnzipConfig();
                            unzipConfig.ExtractLocation = extractFolder;
                            unzipConfig.SelectFile = extractZipFilePath;
                            // Leftover files from an earlier load in the same folder are
                            // overwritten rather than causing the unzip to fail.
                            unzipConfig.ExtractExisting = Ionic.Zip.ExtractExistingFileAction.OverwriteSilently;
                            try
                            {
                                ZipService.UnzipOnce(unzipConfig, "");
                            }
                            catch (Exception ex)
                            {
                                // A failed unzip aborts the load; the temporary folder is removed
                                // first so nothing is left behind.
                                IoC.Get<IProjectExceptionManager>().AddException("Programming", ex, false);
                                PelreLin.DranoVel.Programming.Utility.Function.FileUtility.DeleteDirectory(extractFolder);
                                return;
                            }
                            // The entry inside the zip is named after the device, so this first
                            // tries the current device name.
                            progFileXml = CryptionService.DecryptXml(extractFilePath);
                            if (progFileXml == null)
                            {
                                // If the device has been renamed since the project was saved, the
                                // entry still carries the name passed in as projectDeviceName, so
                                // that name is tried next.
                                extractFilePath = System.IO.Path.Combine(extractFolder, projectDeviceName + ".xml");
                                progFileXml = CryptionService.DecryptXml(extractFilePath);
                            }
                            // The folder is deleted only after both decryption attempts, because
                            // they read from it.
                            PelreLin.DranoVel.Programming.Utility.Function.FileUtility.DeleteDirectory(extractFolder);
                            // Compiled code is only read in the zipped layout; in the older layout
                            // codeSize stays 0 and the execution code block below is skipped.
                            codeSize = BitConverter.ToInt32(fileContent, ProjectFileHeaderLocation.ExeCodeSize);
                        }
                        else//for old version
                        {
                            progFileXml = CryptionService.DecryptXml(progFile);
                        }

                        // Both layouts end here with no usable XML when decryption fails; the load
                        // stops before any project state is cleared.
                        if (progFileXml == null)
                        {
                            IoC.Get<IProjectExceptionManager>().AddException("Programming",
                           new Exception("Programming file error"), false);
                            return;
                        }
                        // Tasks are cleared before the file is read into the project so tasks from
                        // the previously loaded project are not kept alongside the new ones.
                        ProgrammingProjectFunction.ProgrammingProject.TaskManager.TaskList.Clear();

                        // The folder layout is restored before the POUs are loaded so the tree
                        // folders exist when nodes are placed in them.
                        var folderLayout = progFileXml.Root.Element("FolderLayout");
                        if (folderLayout != null)
                            ProgrammingProjectFunction.PouTreeNodeManager.InitialProgrammingTreeFolder(folderLayout);

                        ProgrammingProjectFunction.ProgrammingProjectFileReader.LoadFileIntoProject(ProgrammingProjectFunction.ProgrammingProject, progFileXml);

                        string projectFileVersion = ProgrammingProjectFunction.ProgrammingProject.FileHeader.FileVersion;
                        string projectSwVersion = ProgrammingProjectFunction.ProgrammingProject.FileHeader.SwVersion;
                        // FileVersion is expected as "major.minor"; a missing or non-numeric part
                        // makes int.Parse throw, and the outer catch records it as a load error.
                        int versionMainNumber = int.Parse(projectFileVersion.Split('.').FirstOrDefault());
                        int versionMinorNumber = int.Parse(projectFileVersion.Split('.').LastOrDefault());

                        // Major versions above 2 are reported as too new but still loaded.
                        if (versionMainNumber > 2)
                        {
                            string msgPrefix = UIFrameworkManager.LanguageManager.GetString("BOP_MSG_PROJECT_FILE_VERSION_TOO_NEW");
                            string errMsg = $"{msgPrefix}(SwVer: {projectSwVersion})";
                            string errType = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                            IoC.Get<IProjectExceptionManager>().AddException("Programming", new Exception(errMsg), true);
                        }
                        // Records the function block list right after loading, giving later
                        // variable-difference checks a baseline.
                        ProgrammingProjectFunction.PouVarsDiffManager.RecordFbList();
                        if (codeSize != 0)
                        {
                            // The four-byte checksum from the header is also the XOR key used to
                            // recover the execution code.
                            byte[] simpleCheckSum = new byte[4];
                            Array.Copy(fileContent, ProjectFileHeaderLocation.ExeSimpleCheckSum, simpleCheckSum, 0, 4);
                            byte[] exeCode = new byte[codeSize];
                            // The stored execution code starts at a fixed header offset and is
                            // codeSize bytes long; a codeSize past the end of the buffer makes
                            // Array.Copy throw.
                            Array.Copy(fileContent, ProjectFileHeaderLocation.ExeCode, exeCode, 0, codeSize);
                            byte[] executionCode = new byte[exeCode.Length];
                            ProjectFileHeaderGenerator.XorWithKey(exeCode, executionCode, simpleCheckSum, exeCode.Length);
                            ispCompilationFunction.IspCompilationManager.ExecutionCode = executionCode;
                        }
                        if (progFileXml != null)
                        {
                            SecurityManager.ParserSecurityXML(progFileXml);
                        }
                        if (progFileXml != null)
                        {
                            Object xmlNodeCompilationInfo = progFileXml.Root.Element(PLCopenXMLTag.Compilation);
                            if (xmlNodeCompilationInfo != null)
                                ispCompilationFunction.IspCompilationManager.ParseXml((XElement)xmlNodeCompilationInfo);
                        }
                        if (progFileXml != null)
                        {
                            Object xmlNodeAddressComment = progFileXml.Root.Element("AddressComment");
                            if (xmlNodeAddressComment != null)
                                AddressFunction.AddressCommentManager.LoadXml((XElement)xmlNodeAddressComment);
                        }
                        if (progFileXml != null)
                        {
                            Object xmlNodeCompilerOption = progFileXml.Root.Element(PLCopenXMLTag.CompilerOption);
                            if (xmlNodeCompilerOption != null)
                            {
                                // Compiler options present in the file override the device
                                // defaults.
                                ProgrammingProjectFunction.LoadCompilerOptionXml((XElement)xmlNodeCompilerOption);
                            }
                            else
                            {
                                // Projects saved without compiler options get both checks turned
                                // off.
                                ProgrammingProjectFunction.DeviceInfoObject.EnableDataTypeInconsistencyCheck = false;
                                ProgrammingProjectFunction.DeviceInfoObject.EnableSTCopyAllArrayElements = false;
                            }
                        }
                        if (progFileXml != null
                            && progFileXml.Root.Element(PLCopenXMLTag.Resource) != null)
                        {
                            (ispCompilationFunction.IspCompilationManager as IspCompilationManager).AllocationResourceManager.ParseXml(progFileXml.Root);
                        }
                    }
                    // Global variable sheets are rewired to this project's address manager,
                    // keyword validator and duplicate-name check after loading; the sheets do not
                    // carry them from the file.
                    foreach (GlobalVarWorkSheet globalVarWorkSheet in ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
                    {
                        globalVarWorkSheet.AddressManager = ProgrammingProjectFunction.ProgrammingProject.AddressManager;
                        globalVarWorkSheet.KeyWordManager_IsValidObjectName = new Predicate<string>(ProgrammingProjectFunction.KeyWordManager.IsValidObjectName);
                        globalVarWorkSheet.CheckNameDuplicated = ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.CheckNameDuplicated;
                    }


                    PelreLin.DranoVel.Programming.Project.Type.PouManager pouManager = ProgrammingProjectFunction.ProgrammingProject.PouManager;
                    // Programs, function blocks and functions are gathered into one list so each
                    // POU's local variable sheet gets the same address manager and name validator.
                    IEnumerable<PelreLin.DranoVel.Programming.Project.Type.POU> pouList = new List<PelreLin.DranoVel.Programming.Project.Type.POU>();
                    (pouList as List<PelreLin.DranoVel.Programming.Project.Type.POU>).AddRange(pouManager.GetProgramPouList());
                    (pouList as List<PelreLin.DranoVel.Programming.Project.Type.POU>).AddRange(pouManager.GetFbPouList());
                    (pouList as List<PelreLin.DranoVel.Programming.Project.Type.POU>).AddRange(pouManager.GetFunctionPouList());
                    foreach (PelreLin.DranoVel.Programming.Project.Type.POU pou in pouList)
                    {
                        PelreLin.DranoVel.Programming.Project.VariableWorkSheet.VarWorkSheet varWorkSheet = pou?.PouInterface?.GetVarWorkSheet();
                        if (varWorkSheet != null)
                        {
                            varWorkSheet.AddressManager = ProgrammingProjectFunction.ProgrammingProject.AddressManager;
                            varWorkSheet.KeyWordManager_IsValidObjectName = new Predicate<string>(ProgrammingProjectFunction.KeyWordManager.IsValidObjectName);
                        }
                    }
                }

                // The user IL code is loaded even when the .prog file is missing, in which case it
                // comes only from the file beside fullPath.
                LoadIlCodeForUser(fullPath, out ilCodeForUser);
                ispCompilationFunction.IspCompilationManager.IlCodeForUser = ilCodeForUser;
            }
            catch (Exception ex)
            {
                IoC.Get<IProjectExceptionManager>().AddException("Programming", ex, false);
            }
        }

        private void LoadInstructionWizardManager()
        {
            string productType = ProgrammingProjectFunction.DeviceInfoObject.ProductType;
            string productSeries = ProgrammingProjectFunction.DeviceInfoObject.ProductSeries;
            ApiLibraryManager apiLibraryManager = ProgrammingProjectFunction.ApiLibraryManager;
            KeyWordManager keyWordManager = ProgrammingProjectFunction.KeyWordManager;
            PelreLin.DranoVel.Programming.Project.Type.PouManager pouManager = ProgrammingProjectFunction.ProgrammingProject.PouManager;
            PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibraryManager libraryManager = ProgrammingProjectFunction.ProgrammingProject.LibraryManager;
            AddressManager addressManager = AddressFunction.AddressManager;
            string asApiCommentMappingPath = @"Programming\Resource\AS_Series\ApiCommentMapping_AS.ini";
            string apiCsvFileFolderPath = @"Programming\Resource\API_Info\API_Param\PLC";
            PelreLin.DranoVel.Programming.Library.ToolboxManager.ProgrammingToolboxManager toolboxManager = LibraryFunction.LibraryToolboxManager;
            PelreLin.DranoVel.Programming.Library.Operator.CompareCommandManager compareCommandManager = (PelreLin.DranoVel.Programming.Library.Operator.CompareCommandManager)LibraryFunction.CompareCommandManager;
            bool isSupportTimeCheck = false;
            bool isStSupport = false;
            bool isSendMessage2PositionTable = true;
            bool isLibApiEnable = false;
            bool subroutinesDisable = true;
            // The last five arguments fix the wizard's features for this series: no time check, no
            // ST, position-table messages on, library APIs off, subroutines disabled.
            this.InstructionWizardManager = new PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard.InstructionWizardManager(this.DeviceInfoObject, productType, productSeries, apiLibraryManager,
                keyWordManager, pouManager, libraryManager, addressManager, asApiCommentMappingPath, apiCsvFileFolderPath, toolboxManager, compareCommandManager, isSupportTimeCheck, isStSupport, isSendMessage2PositionTable, isLibApiEnable, subroutinesDisable);
            // The wizard asks for the function block tree layout on demand through this handler
            // rather than holding a copy.
            this.InstructionWizardManager.OnGetFbNodeLayoutXml += GetFbNodeLayoutXml;
        }

        /// <summary>
        /// Returns null while no POU tree manager exists yet.
        /// </summary>
        private XElement GetFbNodeLayoutXml()
        {
            return (ProgrammingProjectFunction.PouTreeNodeManager != null)
                ? ProgrammingProjectFunction.PouTreeNodeManager.GetFbNodeLayoutXml()
                : null;
        }

        /// <summary>
        /// Every series gets the default, CANopen, EtherNet/IP produced and consumed, and C global
        /// sheets; only the AS300 series also gets the OPC UA tag sheet.
        /// </summary>
        /// <summary>True when this device's product series is an AS300 series.</summary>
        private bool IsAs300Series()
        {
            return PelreLin.DranoVel.Product.Device.Options.DeviceOption.IsAs300Series(DDF?.Product?.ProdSeries);
        }

        protected virtual void InitialDefaultVariableWorkSheets()
        {
            ProgrammingProjectFunction.InitialDefaultGlobalVariableWorkSheet();
            ProgrammingProjectFunction.InitialCanOpenGlobalVariableWorkSheet();
            ProgrammingProjectFunction.InitialEipProducedTagGlobalVariableWorkSheet();
            ProgrammingProjectFunction.InitialEipConsumedTagGlobalVariableWorkSheet();
            ProgrammingProjectFunction.InitialCGlobalVariableWorkSheet();

            if (this.IsAs300Series())
            {
                ProgrammingProjectFunction.InitialOPCUATagGlobalVariableWorkSheet();
            }
        }

        protected virtual void ParseProgrammingProject(XElement data, bool isNeedClearCompilation = false)
        {
            if (data != null)
            {
                // Outside the AS300 series, the "CIODefaultMapping" and "BaseInternal" global
                // variable groups are removed from the incoming data before it is loaded.
                if (!IsAs300Series())
                {
                    try
                    {
                        // A globalVars element without a Name attribute makes FirstOrDefault
                        // return null and throws; the empty catch below then skips the rest of the
                        // removal.
                        var baseXNodes = data.Descendants(this.STR_globalVars).Where(v => v.Attributes("Name").FirstOrDefault().Value == "CIODefaultMapping");
                        if (baseXNodes.Any() && baseXNodes != null)
                        {
                            // Only the first matching group is removed, not every match.
                            baseXNodes.FirstOrDefault()?.Remove();
                        }

                        var baseXNodes2 = data.Descendants(this.STR_globalVars).Where(v => v.Attributes("Name").FirstOrDefault().Value == "BaseInternal");
                        if (baseXNodes2.Any() && baseXNodes2 != null)
                        {
                            baseXNodes2.FirstOrDefault()?.Remove();
                        }

                    }
                    catch
                    {

                    }

                }
                ProgrammingProjectFunction.ProgrammingProject.TaskManager.TaskList.Clear();
                var folderLayout = data.Element("FolderLayout");
                if (folderLayout != null)
                {
                    // Library projects use their own tree manager type, so the call goes through
                    // that type when it applies.
                    if (ProgrammingProjectFunction.PouTreeNodeManager is LibProjPouTreeNodeManager)
                    {
                        (ProgrammingProjectFunction.PouTreeNodeManager as LibProjPouTreeNodeManager).InitialProgrammingTreeFolder(folderLayout);
                    }
                    else
                    {
                        ProgrammingProjectFunction.PouTreeNodeManager.InitialProgrammingTreeFolder(folderLayout);
                    }
                }
                // Default variable sheets are created before the file is read so that the loaded
                // data fills sheets that already exist.
                InitialDefaultVariableWorkSheets();

                XDocument doc = ProgrammingProjectFunction.ProgrammingProjectFileReader.LoadFileIntoProject(ProgrammingProjectFunction.ProgrammingProject, data);

                if (doc != null)
                {
                    SecurityManager.ParserSecurityXML(doc);
                }

                if (doc != null)
                {
                    XElement xmlNodeCompilationInfo = doc.Root.Element(PLCopenXMLTag.Compilation);
                    // With isNeedClearCompilation set, saved compilation info is ignored and the
                    // project starts with no compiled state.
                    if (xmlNodeCompilationInfo != null && !isNeedClearCompilation)
                        ispCompilationFunction.IspCompilationManager.ParseXml(xmlNodeCompilationInfo);
                }

                if (doc != null)
                {
                    XElement xmlNodeAddressComment = doc.Root.Element("AddressComment");
                    if (xmlNodeAddressComment != null)
                        AddressFunction.AddressCommentManager.LoadXml(xmlNodeAddressComment);
                }
                if (doc != null)
                {
                    XElement xmlNodeCompilerOption = doc.Root.Element(PLCopenXMLTag.CompilerOption);
                    if (xmlNodeCompilerOption != null)
                    {
                        ProgrammingProjectFunction.LoadCompilerOptionXml(xmlNodeCompilerOption);
                    }
                    else
                    {
                        ProgrammingProjectFunction.DeviceInfoObject.EnableDataTypeInconsistencyCheck = false;
                        ProgrammingProjectFunction.DeviceInfoObject.EnableSTCopyAllArrayElements = false;
                    }
                }
            }
        }

        private IUpdateDeviceProgrammingManager GetUpdateDeviceProgrammingManager(XElement source)
        {
            // Matches register notation such as X0, Y17, DX100 or X1@E2: an optional D, X or Y,
            // one to three digits, then an optional "@E" and up to two more digits.
            string findPattern = @"[D]?[XY][\d]{1,3}(@E)?[\d]{0,2}";
            ConvertRegisterNotationType convertType = ConvertRegisterNotationType.ReplaceUnderline;

            return new UpdateDeviceProgrammingManager(source, ProgrammingProjectFunction.ProgrammingProject, findPattern, convertType);
        }

        /// <summary>
        /// Returns true only when the data comes from a DVP-ES3 series device and was converted in
        /// place; any other series returns false and leaves the data untouched.
        /// </summary>
        private bool TryUpdateDVPES3SeriesToASSeries(XElement cloneData, out IUpdateDeviceProgrammingManager manager)
        {
            manager = null;
            try
            {
                if (DeviceOption.IsDvpES3SeriesDevice(cloneData.Attribute("ProductSeries")?.Value, cloneData.Attribute("ProductType")?.Value))
                {
                    manager = GetUpdateDeviceProgrammingManager(cloneData);

                    // Throws if the Project, Types or POUs element is missing, and the exception
                    // is passed on to the caller.
                    var pouElements = cloneData.Element(PLCopenXMLTag.Project).Element(PLCopenXMLTag.Types).Element(PLCopenXMLTag.POUs).Elements(PLCopenXMLTag.POU as string);
                    if (pouElements != null)
                        manager.ConvertRegisterNotationInPOUs(pouElements);

                    // Conversion runs over POUs, global variables, task configuration, X and Y
                    // register comments, and monitor tables, and finishes by removing libraries.
                    manager.ConvertRegisterNotationInGlobarVars();
                    manager.ConvertTaskConfig(ProgrammingProjectFunction.TaskFileReader);
                    manager.ConvertRegisterNotationInRegisterComments(new string[] { "X", "Y" });
                    manager.ConvertRegisterNotationInMonitorTables();
                    manager.RemoveLibraries();

                    return true;
                }
            }
            catch
            {
                throw;
            }

            return false;
        }

        /// <summary>
        /// Shows nothing, and keeps the previous report, when there are no messages.
        /// </summary>
        private void OutputUpdateDeviceReport(Collection<UpdateDeviceReportMessage> reportMessages)
        {
            if (reportMessages.Any())
            {
                IErrorClickEventManager errorClickEventManager = IoC.Get<IErrorClickEventManager>();

                // The previous report is cleared only when there is something new to show.
                UIFrameworkManager.UpdateDeviceReportManager.ClearItems();
                foreach (UpdateDeviceReportMessage r in reportMessages)
                {
                    // Each message is tagged with this device's ID so clicking it in the report
                    // goes to this device.
                    r.DeviceId = this.deviceInfoObject.ID;

                    errorClickEventManager.AppendErrorMessageClickEventAndDeviceId(r, this.deviceInfoObject.ID);
                    UIFrameworkManager.UpdateDeviceReportManager.AddItem(r);
                }

                UIFrameworkManager.UpdateDeviceReportManager.ShowReport();
            }
        }


        private void LoadMonitorTable(string fullPath)
        {
            // The monitor table file sits beside the project under the same base path with the
            // ".mt" extension; a missing file is not an error.
            var monitorTableFile = fullPath + ".mt";
            if (System.IO.File.Exists(monitorTableFile))
            {
                XDocument doc = CryptionService.DecryptXml(monitorTableFile);
                if (doc == null)
                {
                    IoC.Get<IProjectExceptionManager>().AddException("Programming",
                        new Exception("PositionPlanTable file error"), false);
                    return;
                }
                MonitorFunction.MonitorTableManager.LoadXml(doc.Root);
            }
        }

        private void ParseMonitorTable(XElement data)
        {
            if (data != null)
            {
                MonitorFunction.MonitorTableManager.LoadXml(data);
            }
        }

        public void LoadIspPositionTable(string filePath)
        {
            positionPlanTableFunction.PositionPlanTableManager.LoadIspFile(filePath);
        }

        protected XElement AppendNetworkTopology()
        {
            return this.GetNetworkTreeNodeManagerResource()?.AppendSpecifyDeviceConnectionInfo(this.ID);
        }

        protected XElement AppendDataExchangeTable()
        {
            // The cast assumes the network tree manager implements IDataExTableInfo; unlike
            // AppendNetworkTopology there is no null check.
            return ((IDataExTableInfo)this.GetNetworkTreeNodeManagerResource()).AppendDataExchangeTable(this.ID);
        }

        #region IExtendableObject Members

        public override IFindReplace FindReplace
        {
            get { return this; }
        }

        public override IBatchReplaceRegister BatchReplaceRegister
        {
            get
            {
                return this;
            }
        }

        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            List<IFindResultInfo> dataList = new List<IFindResultInfo>();



            // Global variable sheets are searched in Global and Usage modes, data types only in
            // Global mode, POUs in every mode, and C resources in Global and Usage modes.
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global || info.ProgrammingLookAtMode == ProgrammingLookAtMode.Usage)
            {
                IEnumerable<ProgrammingFindResultInfo> tempDataSheetList = ProgrammingProjectFunctionUtility.FindReplaceAllGlobalVarWorkSheet(info, ProgrammingProjectFunction, Name, false);
                dataList.AddRange(tempDataSheetList);
            }

            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global)
            {
                dataList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllDut(info, ProgrammingProjectFunction, Name, false));
            }

            dataList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllPou(info, ProgrammingProjectFunction, Name, false));

            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global || info.ProgrammingLookAtMode == ProgrammingLookAtMode.Usage)
            {
                dataList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllCResource(info, ProgrammingProjectFunction, Name, false));
            }

            return dataList;
        }

        public bool FindNext(IFindReplaceInfo info)
        {
            bool replaceStatus = false;
            return replaceStatus;
        }

        public bool Replace(IFindReplaceInfo info)
        {
            bool replaceStatus = false;
            return replaceStatus;
        }

        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            // Same scopes and order as FindAll, but each search is told to apply the replacement.
            bool confirmReplace = true;
            List<IFindResultInfo> dataList = new List<IFindResultInfo>();

            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global || info.ProgrammingLookAtMode == ProgrammingLookAtMode.Usage)
            {
                IEnumerable<ProgrammingFindResultInfo> tempDataSheetList = ProgrammingProjectFunctionUtility.FindReplaceAllGlobalVarWorkSheet(info, ProgrammingProjectFunction, Name, confirmReplace);
                dataList.AddRange(tempDataSheetList);
            }

            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global)
            {
                dataList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllDut(info, ProgrammingProjectFunction, Name, confirmReplace));
            }

            dataList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllPou(info, ProgrammingProjectFunction, Name, confirmReplace));

            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global || info.ProgrammingLookAtMode == ProgrammingLookAtMode.Usage)
            {
                dataList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllCResource(info, ProgrammingProjectFunction, Name, confirmReplace));
            }

            return dataList;
        }
        #endregion
    }
}
