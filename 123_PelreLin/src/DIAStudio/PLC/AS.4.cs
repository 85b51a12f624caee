using Caliburn.Micro;
using PelreLin.DIAStudio.Auxiliary.CommAux;
using PelreLin.DIAStudio.Auxiliary.Model;
using PelreLin.DIAStudio.Auxiliary.Serialize;
using PelreLin.DIAStudio.Auxiliary.UI.DDD;
using PelreLin.DIAStudio.Auxiliary.UI.Fb;
using PelreLin.DIAStudio.Auxiliary.UI.Menu;
using PelreLin.DIAStudio.Auxiliary.UI.Online;
using PelreLin.DIAStudio.Auxiliary.UI.ProjectInfo;
using PelreLin.DIAStudio.Auxiliary.UI.ToolBox;
using PelreLin.DIAStudio.CommonComponentAdapter.Models;
using PelreLin.DIAStudio.Communication;
using PelreLin.DIAStudio.Communication.CommProcessAS.Service;
using PelreLin.DIAStudio.Communication.CommProcessMgr;
using PelreLin.DIAStudio.Communication.Managers.CommProcMgr;
using PelreLin.DIAStudio.Communication.MonitorAdaptor;
using PelreLin.DIAStudio.Communication.Parallel;
using PelreLin.DIAStudio.Communication.Scope;
using PelreLin.DIAStudio.Configuration.CommonModel.Network;
using PelreLin.DIAStudio.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DIAStudio.Configuration.Handler;
using PelreLin.DIAStudio.Configuration.ModuleSetting.Model;
using PelreLin.DIAStudio.Core.Controller;
using PelreLin.DIAStudio.Core.DataCenter;
using PelreLin.DIAStudio.Core.Manager;
using PelreLin.DIAStudio.DevExpressExtension;
using PelreLin.DIAStudio.EtherCATComponentAdapter;
using PelreLin.DIAStudio.Hardware.EtherCAT;
using PelreLin.DIAStudio.HmiGenerator.Model;
using PelreLin.DIAStudio.Identity;
using PelreLin.DIAStudio.Interface;
using PelreLin.DIAStudio.Motion.Component.AsynAxis.Adapter;
using PelreLin.DIAStudio.Motion.Universal;
using PelreLin.DIAStudio.Motion.Universal.Servo;
using PelreLin.DIAStudio.Notification.Interface;
using PelreLin.DIAStudio.PLC.AutomationServer.MotionMode;
using PelreLin.DIAStudio.PLC.CanOpen;
using PelreLin.DIAStudio.PLC.Connector;
using PelreLin.DIAStudio.PLC.Devices;
using PelreLin.DIAStudio.PLC.Utility;
using PLCCommonLibrary.AV.VariableTable;
using PelreLin.DIAStudio.PositionPlanTable.Function;
using PelreLin.DIAStudio.PositionPlanTable.UI;
using PelreLin.DIAStudio.PositionPlanTable.Utility.XmlUtilty;
using PelreLin.DIAStudio.Product.Device;
using PelreLin.DIAStudio.Product.Device.DDF.Type;
using PelreLin.DIAStudio.Product.Device.Model;
using PelreLin.DIAStudio.Product.Device.Options;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DIAStudio.Programming.Address.Type;
using PelreLin.DIAStudio.Programming.Checker.KeyWord;
using PelreLin.DIAStudio.Programming.Compilation;
using PelreLin.DIAStudio.Programming.Compilation.Function.Compile;
using PelreLin.DIAStudio.Programming.Compilation.IspSystem;
using PelreLin.DIAStudio.Programming.IBuilder;
using PelreLin.DIAStudio.Programming.Library.Api;
using PelreLin.DIAStudio.Programming.Library.UI.Library;
using PelreLin.DIAStudio.Programming.LibraryUI;
using PelreLin.DIAStudio.Programming.LibraryUI.Function;
using PelreLin.DIAStudio.Programming.Monitor.UI;
using PelreLin.DIAStudio.Programming.Monitor.UI.Function;
using PelreLin.DIAStudio.Programming.Monitor.WatchWindow.UI;
using PelreLin.DIAStudio.Programming.PositionRegister.PositionComment;
using PelreLin.DIAStudio.Programming.Project;
using PelreLin.DIAStudio.Programming.Project.Function;
using PelreLin.DIAStudio.Programming.Project.Function.UpdateDevice;
using PelreLin.DIAStudio.Programming.Project.ProgrammingDocumentManager;
using PelreLin.DIAStudio.Programming.Project.UI;
using PelreLin.DIAStudio.Programming.Project.UI.Function;
using PelreLin.DIAStudio.Programming.Project.UI.Operator;
using PelreLin.DIAStudio.Programming.Project.UI.TreeNodeManager;
using PelreLin.DIAStudio.Programming.Project.UI.Utility;
using PelreLin.DIAStudio.Programming.Project.Utility.Function;
using PelreLin.DIAStudio.Programming.Project.VariableWorkSheet;
using PelreLin.DIAStudio.Programming.Signal;
using PelreLin.DIAStudio.Programming.UI.Utility.Error;
using PelreLin.DIAStudio.Programming.UI.Utility.Tab;
using PelreLin.DIAStudio.Programming.Utility;
using PelreLin.DIAStudio.Programming.Utility.Debug;
using PelreLin.DIAStudio.Programming.Utility.Error;
using PelreLin.DIAStudio.Programming.Utility.Function;
using PelreLin.DIAStudio.Programming.Utility.Io;
using PelreLin.DIAStudio.Programming.Utility.Message;
using PelreLin.DIAStudio.Programming.Utility.Protocol;
using PelreLin.DIAStudio.Programming.Utility.Resource.InternalResourceUtility;
using PelreLin.DIAStudio.Programming.Utility.Xml;
using PelreLin.DIAStudio.Security;
using PelreLin.DIAStudio.Security.Cryption;
using PelreLin.DIAStudio.Security.Zip;
using PelreLin.DIAStudio.SignalIO.Model.SettingsManager.Controller;
using PelreLin.DIAStudio.Tag.Parser;
using PelreLin.DIAStudio.Tag.Parser.UI;
using PelreLin.DIAStudio.Tag.Resource;
using PelreLin.DIAStudio.Tag.Utility;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DIAStudio.UIFramework.Document;
using PelreLin.DIAStudio.UIFramework.Manager;
using PelreLin.DIAStudio.UIFramework.Modules.CodeUsage;
using PelreLin.DIAStudio.UIFramework.Modules.ControllerOperation;
using PelreLin.DIAStudio.UIFramework.Modules.ControllerOperation.ControllerInfo;
using PelreLin.DIAStudio.UIFramework.Modules.DevicePlugin;
using PelreLin.DIAStudio.UIFramework.Modules.Document;
using PelreLin.DIAStudio.UIFramework.Modules.InstructionWizard;
using PelreLin.DIAStudio.UIFramework.Modules.Notify;
using PelreLin.DIAStudio.UIFramework.Modules.SearchResults;
using PelreLin.DIAStudio.UIFramework.Modules.Settings;
using PelreLin.DIAStudio.UIFramework.Modules.SmartHelp;
using PelreLin.DIAStudio.UIFramework.Modules.SourceEditor;
using PelreLin.DIAStudio.UIFramework.Modules.UpdateDeviceReport;
using PelreLin.DIAStudio.UIFramework.Task;
using SolsaVel.Common.Utility.Attribute;
using PelreLin.DIAStudio.PLC.Working;
using PelreLin.DIAStudio.PLC.Universal;
using SolsaVel.ServoInfo;
using PelreLin.DIAStudio.UIFramework.Modules.Office.Banner;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DIAStudio.PLC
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

                if (File.Exists(progFile))
                {
                    int codeSize = 0;
                    using (FileStream fileStream = File.OpenRead(progFile))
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
                            string extractFolder = System.IO.Path.Combine(Utility.Function.FileUtility.GetTempFilePath(), "Load", this.ID.ToString());
                            System.IO.Directory.CreateDirectory(extractFolder);
                            string extractZipFilePath = System.IO.Path.Combine(extractFolder, "LoadTemp.zip");
                            string extractFilePath = System.IO.Path.Combine(extractFolder, this.Name + ".xml");
                            System.IO.File.WriteAllBytes(extractZipFilePath, ztempProjectFile);
                            UnzipConfig unzipConfig = ZipService.CreateUnzipConfig();
                            unzipConfig.ExtractLocation = extractFolder;
                            unzipConfig.SelectFile = extractZipFilePath;
                            // Leftover files from an earlier load in the same folder are
                            // overwritten rather than causing the unzip to fail.
                            unzipConfig.ExtractExisting = ExtractExistingFileAction.OverwriteSilently;
                            try
                            {
                                ZipService.UnzipOnce(unzipConfig, "");
                            }
                            catch (Exception ex)
                            {
                                // A failed unzip aborts the load; the temporary folder is removed
                                // first so nothing is left behind.
                                IoC.Get<IProjectExceptionManager>().AddException("Programming", ex, false);
                                Utility.Function.FileUtility.DeleteDirectory(extractFolder);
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
                            Utility.Function.FileUtility.DeleteDirectory(extractFolder);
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
                            (IspCompilationFunction.IspCompilationManager as IspCompilationManager).AllocationResourceManager.ParseXml(progFileXml.Root);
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


                    PelreLin.DIAStudio.Programming.Project.Type.PouManager pouManager = ProgrammingProjectFunction.ProgrammingProject.PouManager;
                    // Programs, function blocks and functions are gathered into one list so each
                    // POU's local variable sheet gets the same address manager and name validator.
                    IEnumerable<PelreLin.DIAStudio.Programming.Project.Type.POU> pouList = new List<PelreLin.DIAStudio.Programming.Project.Type.POU>();
                    (pouList as List<PelreLin.DIAStudio.Programming.Project.Type.POU>).AddRange(pouManager.GetProgramPouList());
                    (pouList as List<PelreLin.DIAStudio.Programming.Project.Type.POU>).AddRange(pouManager.GetFbPouList());
                    (pouList as List<PelreLin.DIAStudio.Programming.Project.Type.POU>).AddRange(pouManager.GetFunctionPouList());
                    foreach (PelreLin.DIAStudio.Programming.Project.Type.POU pou in pouList)
                    {
                        PelreLin.DIAStudio.Programming.Project.VariableWorkSheet.VarWorkSheet varWorkSheet = pou?.PouInterface?.GetVarWorkSheet();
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
            PelreLin.DIAStudio.Programming.Project.Type.PouManager pouManager = ProgrammingProjectFunction.ProgrammingProject.PouManager;
            PelreLin.DIAStudio.Programming.Project.Library.ProgrammingLibraryManager libraryManager = ProgrammingProjectFunction.ProgrammingProject.LibraryManager;
            AddressManager addressManager = AddressFunction.AddressManager;
            string asApiCommentMappingPath = @"Programming\Resource\AS_Series\ApiCommentMapping_AS.ini";
            string apiCsvFileFolderPath = @"Programming\Resource\API_Info\API_Param\PLC";
            PelreLin.DIAStudio.Programming.Library.ToolboxManager.ProgrammingToolboxManager toolboxManager = LibraryFunction.LibraryToolboxManager;
            PelreLin.DIAStudio.Programming.Library.Operator.CompareCommandManager compareCommandManager = (PelreLin.DIAStudio.Programming.Library.Operator.CompareCommandManager)LibraryFunction.CompareCommandManager;
            bool isSupportTimeCheck = false;
            bool isStSupport = false;
            bool isSendMessage2PositionTable = true;
            bool isLibApiEnable = false;
            bool subroutinesDisable = true;
            // The last five arguments fix the wizard's features for this series: no time check, no
            // ST, position-table messages on, library APIs off, subroutines disabled.
            this.InstructionWizardManager = new PelreLin.DIAStudio.Programming.LibraryUI.InstructionWizard.InstructionWizardManager(this.DeviceInfoObject, productType, productSeries, apiLibraryManager,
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
            if (File.Exists(monitorTableFile))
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
