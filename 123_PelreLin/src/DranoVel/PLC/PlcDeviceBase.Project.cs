using Caliburn.Micro;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.PositionPlanTable.Function;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Function.UpdateDevice;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Security.Zip;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.UpdateDeviceReport;
using PelreLin.DranoVel.IspProgramming.Checker.Tag;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Plc.Devices.Options;
using PelreLin.DranoVel.Plc.Function.Programming.Task;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Header;
using PelreLin.DranoVel.Programming.Project.IspProject;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.VariableTable;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.PLC.Devices
{
    /// <summary>
    /// Project-file members AS and DVP share: the compilation, position plan table and initial-value
    /// state, and the load/parse/save of the programming project, monitor table, position plan table
    /// and initial values.
    /// </summary>
    public abstract partial class PLCDeviceBase
    {
        protected IspCompilationFunction ispCompilationFunction = null;
        protected PositionPlanTableFunction positionPlanTableFunction = null;
        protected int initialValueCRCInProgFile = 0;
        protected readonly String STR_globalVars = "globalVars";

        /// <summary>
        /// A blank ISP programming project: the factory the library, export and import managers get,
        /// so the projects they build (libraries, import scratch projects) resolve no project library.
        /// </summary>
        protected ProgrammingProject CreateProgrammingProject()
        {
            return CreateProgrammingProject(null);
        }

        /// <summary>
        /// A blank ISP programming project of this device, resolving project libraries through the
        /// given library manager (the device's own project gets one; scratch projects none).
        /// </summary>
        protected ProgrammingProject CreateProgrammingProject(PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibraryManager libraryManager)
        {
            var factory = new IspProgrammingFactory();
            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new IspTaskManager(), new IspFbInstanceManager(33),
                new InterfaceManager(), factory, libraryManager);
            project.TagTypeSizer = new IspVarTypeSizer();
            factory.ApiManager = LibraryFunction.ApiLibraryManager;
            factory.VarTypeParser = new VarTypeParser();
            // AppendProgrammingProject and GetProgFileXml set the name to the device name before saving.
            project.ContentHeader = new ContentHeader(string.Empty);
            project.FileHeader = new FileHeader(string.Empty, DDF?.Product?.ProdType ?? string.Empty, string.Empty, DateTime.MinValue);
            return project;
        }

        /// <summary>
        /// Builds the programming project function of an ISP PLC around the given project: option
        /// managers, readers, view and tree node managers and checkers. Each step reads what the steps
        /// before it set, so the order stays as it is. initialEditorHelpers creates the IntelliSense
        /// function (and the instruction wizard) the editors take, once the project and readers exist.
        /// </summary>
        protected void InitialProgrammingProjectFunction(ProgrammingProject project, IPouOptionManager pouOptionManager,
            IVariableOptionManager variableOptionManager, Func<ProgrammingProjectFileReader> getProjectReader, Action initialEditorHelpers)
        {
            var sec = SecurityManager.SecurityData;
            var ppf = new ProgrammingProjectFunction();
            ProgrammingProjectFunction = ppf;
            ppf.DeviceOperationHolder = DeviceOperationHolder;
            ppf.DeviceInfoObject = DeviceInfoObject;
            ppf.ProgrammingProject = project;
            ppf.InitialLibEvent();
            ppf.ProjectNotifyCenter = new ProjectNotifyCenter(project);
            ppf.ApiLibraryManager = LibraryFunction.ApiLibraryManager;
            ppf.KeyWordManager = new KeyWordManager();
            ppf.PouOptionManager = pouOptionManager;
            ppf.TaskOptionManager = new IspTaskOptionManager();
            ppf.VariableOptionManager = variableOptionManager;
            ppf.TaskFileReader = new TaskFileReader(new TaskReader());
            ppf.ProgrammingProjectFileReader = getProjectReader();
            initialEditorHelpers?.Invoke();
            ppf.PouViewManager = new PouViewManager(ppf, AddressFunction, sec, LibraryFunction, IntelliSenseFunction, InstructionWizardManager);
            ppf.SfcElementViewManager = new SfcElementViewManager(ppf, AddressFunction, sec, LibraryFunction, IntelliSenseFunction, InstructionWizardManager);
            ppf.FbInstanceViewManager = new FbInstanceViewManager(ppf, AddressFunction, sec, LibraryFunction, IntelliSenseFunction, InstructionWizardManager);
            ppf.TaskViewManager = new PlcTaskViewManager(ppf, PlcResource);
            ppf.GlobalVarViewManager = new GlobalVarViewManager(ppf, AddressFunction);
            ppf.DutViewManager = new DutViewManager(ppf, IoC.Get<IErrorClickEventManager>());
            ppf.CResourceViewManager = new CResourceViewManager(ppf);
            // The project's C resources and their tree node (InitialProgrammingTreeNode appends its mother node).
            project.CLangResourceManager = new PelreLin.DranoVel.Programming.Project.BaseProject.Type.CLangResourceManager(project.PouManager);
            ppf.CResourceTreeNodeManager = new CResourceTreeNodeManager(project.CLangResourceManager, ppf.CResourceViewManager, DeviceInfoObject);
            ppf.TaskTreeNodeManager = new TaskTreeNodeManager(ppf);
            ppf.GlobalVarTreeNodeManager = new GlobalVarTreeNodeManager(ppf, AddressFunction.AddressManager);
            ppf.DutTreeNodeManager = new DutTreeNodeManager(ppf);
            ppf.LibraryViewManager = new LibraryViewManager(ppf, CreateProgrammingProject, PelreLin.DranoVel.Product.DescriptionFile.DdfManager.GetSeriesNames(DDF.Product.ProdCategory.ToString(), DDF.Product.ProdSeries).ToList(), false);
            ppf.LibraryTreeNodeManager = new LibraryTreeNodeManager(ppf);
            ppf.ExtraToolManager = new ExtraToolManager();
            ppf.VarNameChecker = new VarNameChecker(project);
            ppf.VarTypeChecker = new IspVarTypeChecker(AddressFunction.AddressManager, project);
            ppf.VarInitialValueChecker = new VarInitialValueChecker(ppf.VariableOptionManager, project);
            ppf.VarAddressManager = new IspVarAddressManager(project, AddressFunction.AddressManager, new IspVarTypeSizer());
            project.VarAddressManager = ppf.VarAddressManager;
            // The register usage view's scan (AddressUsageManager.ScanAllUsageInfo) is filled by the ISP usage scan of the project.
            var usageScan = new PelreLin.DranoVel.IspProgramming.Checker.Usage.VfdAddressUsageScanManager(AddressFunction.AddressUsageManager, project, AddressFunction.AddressManager,
                ppf.VarAddressManager, new PelreLin.DranoVel.Programming.Checker.TextWorkSheetAddressUsageMgr(project.PouManager, AddressFunction.AddressManager, ppf.VarAddressManager));
            ppf.AddressUsageScanManager = usageScan;
            AddressFunction.AddressUsageManager.ScanEventTrigger += usageScan.ScanUsingInfoEvent;
            ppf.ProjectNotifyCenter.VarModified += project.PouManager.VarModifiedEvent;
            ppf.PouVarsDiffManager = new PouVarsDiffManager(ppf.ProjectNotifyCenter, project);
            ppf.PlcSecurityData = sec;
            ppf.ProgrammingLibraryReader = new ProgrammingLibraryReader(ppf.ProgrammingProjectFileReader);
            project.LibraryManager?.InitBindingProgrammingProjectFunction(ppf.ProgrammingLibraryReader, CreateProgrammingProject);
        }

        /// <summary>A project starts with the default global variable sheet; AS and DVP add their own.</summary>
        protected virtual void InitialDefaultVariableWorkSheets()
        {
            ProgrammingProjectFunction.InitialDefaultGlobalVariableWorkSheet();
        }

        protected void LoadProgrammingProject(string fullPath, String projectDeviceName = null)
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
                            ispCompilationFunction.IspCompilationManager.AllocationResourceManager.ParseXml(progFileXml.Root);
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

        /// <summary>True when this device's product series is an AS300 series.</summary>
        protected bool IsAs300Series()
        {
            return PelreLin.DranoVel.Product.Device.Options.DeviceOption.IsAs300Series(DDF?.Product?.ProdSeries);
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

        /// <summary>
        /// Shows nothing, and keeps the previous report, when there are no messages.
        /// </summary>
        protected void OutputUpdateDeviceReport(Collection<UpdateDeviceReportMessage> reportMessages)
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

        protected void LoadMonitorTable(string fullPath)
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

        protected void ParseMonitorTable(XElement data)
        {
            if (data != null)
            {
                MonitorFunction.MonitorTableManager.LoadXml(data);
            }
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

        protected void SaveMonitorTable(string fullPath)
        {
            var file = new System.Xml.Linq.XDocument(new System.Xml.Linq.XDeclaration("1.0", "utf-8", "yes"));
            file.Add(this.MonitorFunction.MonitorTableManager.GetXml());
            // The monitor table is written encrypted to .mt.
            PelreLin.DranoVel.Security.Cryption.CryptionService.EncryptXml(file, $"{fullPath}.mt");
        }

        protected System.Xml.Linq.XElement AppendMonitorTable()
        {
            return this.MonitorFunction.MonitorTableManager.GetXml();
        }

        /// <summary>
        /// Parse PositionPlanTable
        /// </summary>
        protected void ParsePositionPlanTable(System.Xml.Linq.XElement data)
        {
            if (data != null)
            {
                // The parsed element is wrapped in a document so it can share LoadFile with the
                // file-based load.
                var doc = new System.Xml.Linq.XDocument(new System.Xml.Linq.XDeclaration("1.0", "utf-8", null), data);
                this.positionPlanTableFunction.PositionPlanTableManager.LoadFile(doc);
            }
        }

        /// <summary>
        /// Load InitialValue
        /// </summary>
        /// <param name="fullPath"></param>
        protected void LoadInitialValue(string fullPath)
        {
            // The initial-value CRC is read as a 32-bit integer at byte offset 30, so the file
            // must be at least 34 bytes; a shorter file makes BitConverter throw, which the Load
            // callers catch and record as a "PLC" exception.
            var initialValOffptIdx = 30;
            var initialValCRCPos = fullPath + ".inivals";

            // Nothing is read unless the project is marked compiled and the .inivals file exists,
            // mirroring SaveInitialValue, which writes the file only when compiled and deletes it
            // otherwise.
            if (this.ispCompilationFunction.IspCompilationManager.IsCompiled && System.IO.File.Exists(initialValCRCPos))
            {
                byte[] initialValBytes;
                using (var fs = System.IO.File.OpenRead(initialValCRCPos))
                {
                    initialValBytes = new byte[fs.Length];
                    if (fs.Read(initialValBytes, 0, initialValBytes.Length) > 0)
                    {
                        var initialValueCRC = BitConverter.ToInt32(initialValBytes, initialValOffptIdx);

                        // Initial values are adopted only when their CRC matches the one recorded
                        // from the program file; on a mismatch the existing InitialValueByteArray
                        // is kept, so stale values from another program build are never loaded.
                        if (this.initialValueCRCInProgFile == initialValueCRC)
                        {
                            this.ispCompilationFunction.IspCompilationManager.InitialValueByteArray = initialValBytes;
                        }
                    }
                }
            }
        }
    }
}
