/*
 * Holds a hardware project in memory as an observable list of stations, a project name and a root
 * directory, and moves that state to and from disk. Loading from a legacy ini picks one source:
 * the new-format project file, the legacy project files, or a fresh station built from the ini. It
 * then folds in legacy EtherNetIP and EtherCAT builder projects. Saving writes each station's
 * legacy files, then the serialized project text, then removes stale folders, copies attached
 * description files and writes tag files. The text saved or loaded last is cached in a static
 * field, and NeedToSaveProject compares it with a fresh serialization. Changes to the station list
 * add or remove project tree nodes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Obledex.Diagram.ControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Common;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using IDevice = SolsaVel.Common.Interface.DescriptionFile.IDevice;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
//209 using SolsaVel.Define.Const;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherCAT;
//209 using SolsaVel.Network.EtherCAT.Node;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
//209 using SolsaVel.Network.Extension;
using SolsaVel.Network.Operator;
using SolsaVel.Network.ProjectConverter.ECAT;
using SolsaVel.Network.ProjectConverter.EIP;
using SolsaVel.Network.ProjectConverter.HWCONFIG;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
//209 using SolsaVel.Network.Structure.NodeInfo;
using SolsaVel.ProjectFile.V0008;
//209 using SolsaVel.ProjectFile.V0008.Const;
using SolsaVel.ProjectTreeManager;
using SolsaVel.ProjectTreeManagerFactory;
using SolsaVel.Station;
using MoreLinq;

using IDiagramControlManager = Obledex.Diagram.IControlManager.IDiagramControlManager;
using EcatNetwork = SolsaVel.Network.EtherCAT.Network;
using EipNetwork = SolsaVel.Network.EtherNetIP.Network;


namespace HWCONFIG.Project
{
    /// <summary>
    /// One object serves the I/O, node lookup, state, station and tree interfaces, all backed by
    /// the same _stations list. Guids are the lookup keys throughout. A default Guid means "none"
    /// for node lookups, and a station is found by its Id, by its master node or by its numeric
    /// StationUiId.
    /// </summary>
    internal sealed class UserProjectImpl : IUserProjectIo, IUserProjectNode, IUserProjectState, IUserProjectStation, IProjectTree
    {
        /// <summary>
        /// Static, so every instance shares one committed project directory. It is written only
        /// through the RootDirectory setter, which also overwrites the buffered copy and moves the
        /// log directory.
        /// </summary>
        private static string _rootDirectory = null;

        /// <summary>
        /// Also static. It holds the directory a load is working in before that load has succeeded.
        /// GetDirectoryPathForStation reads it when called with useBufferedDir set. Each
        /// RootDirectory assignment overwrites it, so a buffered value lasts only until the next
        /// committed directory change.
        /// </summary>
        private static string _rootDirectoryBuffered = null;

        /// <summary>
        /// 紀錄老舊專案轉過來後第一次儲存的標準 json 字串，以便與後來儲存的 json 字串進行比較，
        /// 判斷是否有更動，如此才有辦法把舊專案轉成 dlhw4 之後卻一次都沒有修改就的關閉專案，判定不用存檔。
        /// </summary>
        private static string _cachedJsonStringForOldProject = string.Empty;


        /// <summary>
        /// Station order matters: legacy loads and conversions treat index 0 as the main station,
        /// and ConvertToProjectStructure writes stations in this order. The constructor subscribes
        /// Stations_CollectionChanged, so adds and removes keep the project tree in step.
        /// </summary>
        private readonly ObservableCollectionEx<StationBase> _stations;


        #region IUserProjectIo

        #region read

        /// <summary>
        ///     <para>
        ///         讀取舊三代硬體檔案。
        ///     </para>
        /// </summary>
        /// <param name="iniPath">舊三代硬體之 Ini 檔完整路徑。</param>
        /// <returns></returns>
        public MyResult<Guid> LoadFromIspSoftProjectFolder(string iniPath, bool onlyReadLegacyProject, Action<string> beforeReadMore)
        {
            // Connection settings stay locked for the whole ini-based load. LoadProject sets the
            // flag again from whether ini info was supplied.
            CanChangeConnectionSetting = false;

            // Change notifications stay suspended while stations and nodes are rebuilt. The
            // finally block always resumes them and redraws the tree, including on early returns
            // and exceptions.
            GlobalMyEventHandlerNotify.SuspendNotify();

            try
            {
                #region 檢查 Hw 專案檔案存放目錄是否存在
                // All new-format and legacy files are searched for beside the ini, so its folder
                // must exist before anything else is read.
                string dir = Path.GetDirectoryName(iniPath);

                if (!Directory.Exists(dir))
                {
                    // Fails with a default Guid, so callers see no node id.
                    return MyResult<Guid>.Failure(
                        string.Format(Message.DirectoryDoesNotExist, dir), default);
                }

                // 傳承三代時，根目錄要設定為 ini 所在目錄
                RootDirectoryBuffered = dir;
                #endregion

                #region 讀取 ini 進來爲了設定 project tree
                // RootDirectoryBuffered now points at the ini folder, while RootDirectory keeps
                // its old value until the load succeeds. The callback gets the culture name read
                // from the ini before the CPU is checked.
                var loadIspOutput = LoadIspSoftIni(iniPath, beforeReadMore);

                // A missing ini, a parse failure or an unknown CPU all end the load here, before
                // any station exists.
                if (!loadIspOutput.Result)
                {
                    return MyResult<Guid>.Failure(loadIspOutput.ErrorMessage);
                }

                // Can still be null if the converter reports success without a value; the check
                // further down covers that case.
                IspSoftIniInfo ispSoftIniInfo = loadIspOutput.ReturnValue;
                #endregion

                #region 轉換專案檔
                // Local helper that creates the station and master node from the ini, then has
                // that node import the legacy project. The returned result takes its Result and
                // message from the legacy import, but ReturnValue is always the new node id, so
                // later code can reach the node even after a failed import. It captures iniPath
                // and ispSoftIniInfo and runs only after the null check below.
                MyResult<Guid> LoadLegacyProject()
                {
                    MyResult<(Guid, Guid)> tupleResult = CreateStationFromIspIni(ispSoftIniInfo);

                    if (!tupleResult.Result)
                    {
                        return MyResult<Guid>.Failure(tupleResult.ErrorMessage);
                    }

                    else
                    {
                        Guid nodeId = tupleResult.ReturnValue.Item2;

                        // The station was added just above, so GetNodeOperator finds its master
                        // node operator among _stations.
                        var legacyResult = GetNodeOperator(nodeId).LoadLegacyHwProject(iniPath, ispSoftIniInfo);

                        return new MyResult<Guid>(legacyResult) { ReturnValue = nodeId };
                    }
                }

                // Guards every branch below, since each of them dereferences the ini info.
                if (ispSoftIniInfo == null)
                {
                    return MyResult<Guid>.Failure("Unsupported type of PLC");
                }

                // The project files are found by the ini's base name. For example, an ini at
                // C:\P\Demo.ini gives rootDirPath C:\P\Demo, the new-format file C:\P\Demo plus
                // PROJECT_FILE_SUFFIX, and the EIP file C:\P\Demo_EIP\Demo plus
                // LEGACY_PROJECT_EIP_FILE_SUFFIX.
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(iniPath);
                string projectDir = Path.GetDirectoryName(iniPath);

                string rootDirPath = Path.Combine(projectDir, fileNameWithoutExtension);

                string dlhw4Path = rootDirPath + UserProject.PROJECT_FILE_SUFFIX;
                string dlhwPath = rootDirPath + UserProject.LEGACY_PROJECT_FILE_SUFFIX;
                string legacyProjectAhFilePath = rootDirPath + UserProject.LEGACY_PROJECT_AH_FILE_SUFFIX;
                string eipPath = Path.Combine(Path.Combine(projectDir, fileNameWithoutExtension + "_EIP"), fileNameWithoutExtension + UserProject.LEGACY_PROJECT_EIP_FILE_SUFFIX);

                MyResult<Guid> nodeIdResult;
                // Existence is checked once, up front. The branches below choose the source by
                // these flags, not by trying each file.
                bool dlhw4Exists = File.Exists(dlhw4Path);
                bool dlhwExists = File.Exists(dlhwPath);
                bool legacyAhProjExists = File.Exists(legacyProjectAhFilePath);

                // 特例: 如果是 1.4 轉過來的傳承專案
                bool isLegacyCompilerProject = false;
                string projectFileVersion = string.Empty;

                // Only a .dlhw file can carry the DUP flag. If it is absent,
                // isLegacyCompilerProject stays false.
                if (dlhwExists)
                {
                    // magic number
                    const string Ini_HWCONFIG_Section = "DUP";
                    const string Key_IsFromDUP = "IsFromDUP";

                    var dlhwIni = new Ini(dlhwPath);
                    // IsFileLoaded guards the read, so an unreadable .dlhw counts as "not from
                    // DUP", and the flag defaults to false when the key is missing.
                    isLegacyCompilerProject = dlhwIni.IsFileLoaded && dlhwIni.ReadBoolean(Ini_HWCONFIG_Section, Key_IsFromDUP, false);
                }
                bool eipEdsExists = File.Exists(eipPath);

                // Priority order: a DUP-flagged project always loads from legacy files, even if a
                // new-format file exists. Next comes the new-format file, unless
                // onlyReadLegacyProject is set. Then come the legacy .dlhw or AH files. Last, a
                // fresh station is built from the ini alone.
                if (isLegacyCompilerProject)
                {
                    nodeIdResult = LoadLegacyProject();
                }

                else if (!onlyReadLegacyProject && dlhw4Exists)
                {
                    // For a missing file, File.GetLastWriteTimeUtc returns a fixed, very early
                    // placeholder time rather than throwing. An absent legacy file therefore never
                    // compares as newer.
                    var dlhwLastWriteTimeUtc = File.GetLastWriteTimeUtc(dlhwPath);
                    var legacyAhProjLastWriteTimeUtc = File.GetLastWriteTimeUtc(legacyProjectAhFilePath);
                    var dlhw4LastWriteTimeUtc = File.GetLastWriteTimeUtc(dlhw4Path);

                    // Warns when a legacy file is newer than the new-format file: the .dlhw must
                    // be more than one second newer, the AH file newer by any amount. For example,
                    // a .dlhw written 1.5 s after the new file warns and one written 0.8 s after
                    // does not. Loading still uses the new-format file either way.
                    if (dlhwLastWriteTimeUtc > dlhw4LastWriteTimeUtc.AddSeconds(1) || legacyAhProjLastWriteTimeUtc > dlhw4LastWriteTimeUtc)
                    {
                        MyRestrictMessageBox.ShowDialog(
                            Message.ProjectBeenModifedByOldSoftwareWarning, Common.Warning,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }

                    // Only this branch sets projectFileVersion. The other branches leave it empty,
                    // so the TryParse checks below fail and both builder-project conversions run.
                    nodeIdResult = LoadHwc(dlhw4Path, ispSoftIniInfo, out projectFileVersion);
                }

                else if (dlhwExists || legacyAhProjExists)
                {
                    // The legacy import's result decides success, but a station exists either way,
                    // because the helper adds it before importing.
                    nodeIdResult = LoadLegacyProject();

                    // Hardware configuration is compiled only after a successful legacy import,
                    // and only for the first station.
                    if (nodeIdResult.Result && _stations.Any())
                    {
                        _stations[0].CompileHardwareConfiguration();
                    }
                }

                else
                {
                    // With no project files found, the ini alone defines the project: one station
                    // whose master node has the ini's connection settings.
                    MyResult<(Guid, Guid)> tupleResult = CreateStationFromIspIni(ispSoftIniInfo);

                    if (!tupleResult.Result)
                    {
                        return MyResult<Guid>.Failure(tupleResult.ErrorMessage);
                    }
                    else
                    {
                        // The tuple's second item is the master node id, the value every branch
                        // returns in nodeIdResult.
                        nodeIdResult = MyResult<Guid>.OK(tupleResult.ReturnValue.Item2);
                    }
                }

                // 整理與轉換 EtherNetIP 專案
                if (eipEdsExists && nodeIdResult.Result && !(GetNodeOperator(nodeIdResult.ReturnValue).NodeInfoShell is NodeInfo_AH))
                {
                    // The EIP builder project is converted only when the version is missing, not
                    // numeric, or below 4. A new-format file at version 4 or later is loaded as it
                    // is. AH master nodes are excluded by the outer condition.
                    if (!int.TryParse(projectFileVersion, out var projectFileVersionInt) || (projectFileVersionInt < 4))
                    {
                        // Networks are attached to the first station in the list. A failed
                        // conversion only shows a dialog and does not change nodeIdResult.
                        var loadEipBuilderProjResult = LoadEipBuilderProject(eipPath, _stations[0]);
                        if (!loadEipBuilderProjResult.Result)
                        {
                            MyRestrictMessageBox.ShowDialog(loadEipBuilderProjResult.ErrorMessage,
                                Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                    }
                }

                // 整理與轉換 EtherCAT 專案
                if (nodeIdResult.Result)
                {
                    // EtherCAT builder projects are converted only for AH master nodes, and only
                    // when the version is missing, not numeric, or below 5.
                    var mainNodeOperator = GetNodeOperator(nodeIdResult.ReturnValue);
                    if (mainNodeOperator.NodeInfoShell is NodeInfo_AH)
                    {
                        if (!int.TryParse(projectFileVersion, out var projectFileVersionInt) || (projectFileVersionInt < 5))
                        {
                            // Each tuple gives the ESI folder, the .ecatproj path, the owning
                            // module, and that module's two location numbers, which are used only
                            // in the error text.
                            foreach (var t in GetLegacyEcatProjectPathList(mainNodeOperator, projectDir, fileNameWithoutExtension))
                            {
                                var esiDir = t.Item1;
                                var path = t.Item2;
                                var moduleBase = t.Item3;
                                var bid = t.Item4;
                                var sid = t.Item5;
                                // GetLegacyEcatProjectPathList already checks existence, so this
                                // second check only matters if a file disappears in between. Each
                                // failed project shows its own dialog, and the remaining ones
                                // still load.
                                if (File.Exists(path))
                                {
                                    var loadEcatBuilderProjResult = LoadEcatBuilderProject(esiDir, path, _stations[0], moduleBase, bid, sid);
                                    if (!loadEcatBuilderProjResult.Result)
                                    {
                                        MyRestrictMessageBox.ShowDialog(loadEcatBuilderProjResult.ErrorMessage, Common.Error,
                                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                    }
                                }
                            }
                        }
                    }
                }

                // 依照轉換狀態提示
                if (!nodeIdResult.Result)
                {
                    // The user is asked whether to open an empty project instead. No returns a
                    // failure with an empty message. Yes discards whatever was partly loaded and
                    // rebuilds from the ini.
                    var res = MyRestrictMessageBox.ShowDialog(
                        Message.ProjectWillNotLoad + Environment.NewLine + nodeIdResult.ErrorMessage + Environment.NewLine + Environment.NewLine + Message.LoadProjectFail,
                        Common.Error, MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                    if (res != DialogResult.Yes)
                    {
                        // The empty message tells this outcome apart from the failures above,
                        // which all carry text.
                        return MyResult<Guid>.Failure(string.Empty);
                    }

                    // Clears stations left over from the failed attempt, so the new station is the
                    // only one in the list.
                    ClearAll();

                    MyResult<(Guid, Guid)> tupleResult = CreateStationFromIspIni(ispSoftIniInfo);
                    if (!tupleResult.Result)
                    {
                        return MyResult<Guid>.Failure(tupleResult.ErrorMessage);
                    }
                    else
                    {
                        nodeIdResult = MyResult<Guid>.OK(tupleResult.ReturnValue.Item2);
                    }
                }

                // 設定根目錄與專案名
                if (nodeIdResult.Result)
                {
                    // By this point a failed load has either returned or been replaced by a fresh
                    // station, so this commits the ini folder as the project directory. The
                    // RootDirectory setter also resets the buffered directory and the log
                    // directory.
                    RootDirectory = projectDir;
                    Name = fileNameWithoutExtension;
                }

                // The cached text is taken after all conversions, so a converted old project that
                // is closed without edits matches this snapshot and NeedToSaveProject reports no
                // change.
                _cachedJsonStringForOldProject = ConvertToProjectStructure().GetSerializeProjectString();

                return nodeIdResult;
                #endregion
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, and only the message goes back to the
                // caller. The finally block still resumes notifications and redraws.
                Log.Write(Level.Error, ex.ToString());
                return MyResult<Guid>.Failure(ex.Message);
            }
            finally
            {
                GlobalMyEventHandlerNotify.ResumeNotify();
                // Redraws even after a failure, so the tree always matches whatever stations are
                // left in _stations.
                RedrawProjectTree();
            }
        }


        /// <summary>
        /// Loads a new-format project file. projectFileVersion comes back empty on every early
        /// return and exception, and holds the file's original version once the file has parsed.
        /// </summary>
        public MyResult<Guid> LoadHwc(string hwcPath, IspSoftIniInfo ispSoftIniInfo, out string projectFileVersion)
        {
            projectFileVersion = string.Empty;

            #region 檢查專案檔案存放目錄是否存在
            // The file's folder is checked separately from the file, so a missing folder and a
            // missing file give different messages.
            string dir = Path.GetDirectoryName(hwcPath);

            if (!Directory.Exists(dir))
            {
                return MyResult<Guid>.Failure(
                    string.Format(Message.DirectoryDoesNotExist, dir), default);
            }

            if (!File.Exists(hwcPath))
            {
                return MyResult<Guid>.Failure(
                    string.Format(Message.FilePathDoesNotExist, hwcPath));
            }

            // 六代硬體時，要設定根目錄
            RootDirectoryBuffered = dir;
            #endregion


            #region 讀取專案檔
            try
            {
                // RootDirectoryBuffered already points at the file's folder, so station directory
                // lookups that use the buffered flag resolve there during the load.
                var projectOutput = ProjectStructure.LoadProject(hwcPath);

                if (projectOutput.Result)
                {
                    // Exposed to LoadFromIspSoftProjectFolder, which uses it to decide whether the
                    // EIP and EtherCAT builder conversions run.
                    projectFileVersion = projectOutput.ReturnValue.OriginalProjectFileVersion;
                    var loadProjectResult = LoadProject(projectOutput.ReturnValue, ispSoftIniInfo, hwcPath);

                    if (loadProjectResult.Result)
                    {
                        // Success commits the folder as RootDirectory, which also resets the
                        // buffered copy.
                        RootDirectory = dir;
                    }
                    else
                    {
                        // Failure drops the buffered folder back to the committed one, so later
                        // buffered lookups use the previous project directory.
                        RootDirectoryBuffered = RootDirectory;
                    }
                    if (projectOutput.ReturnValue.IsTestVersion)
                    {
                        Log.Write(Level.Warning, Message.TestVersionLoad);
                    }

                    // Only a direct load caches the snapshot here. When an ini is supplied,
                    // LoadFromIspSoftProjectFolder caches it itself after its conversions, and a
                    // snapshot taken here would miss them.
                    if (ispSoftIniInfo == null)
                    {
                        _cachedJsonStringForOldProject = ConvertToProjectStructure().GetSerializeProjectString();
                    }

                    return loadProjectResult;
                }
                return MyResult<Guid>.Failure(projectOutput.ErrorMessage);
            }
            catch (Exception ex)
            {
                // Unlike the outer loader, the caller gets the full exception text, and the
                // buffered directory is rolled back.
                var errorMessage = ex.ToString();
                RootDirectoryBuffered = RootDirectory;
                return MyResult<Guid>.Failure(errorMessage);
            }
            #endregion
        }

        #endregion

        #region save

        /// <summary>
        /// Save flow: optionally ask for a folder, switch Name and RootDirectory to the target,
        /// write the legacy station files, then the new-format file, then clean up, attach
        /// description files and write tags. ReturnValue is true only when a new location was
        /// picked through the dialog.
        /// </summary>
        public MyResult<bool> SaveToFile(bool askSaveDirectory, Action beforeSavingStart)
        {
            string newDirectory = RootDirectory;
            bool isSaveAs = false;
            string newName = Name;

            // A project with no directory yet is always treated as Save As, even when
            // askSaveDirectory is false.
            if (askSaveDirectory || String.IsNullOrWhiteSpace(newDirectory))
            {
                // In ProjectManagerMode no dialog is shown: the save returns a non-success result
                // with no message.
                if (ProjectInfo.StartupType == AppStartupMethod.ProjectManagerMode)
                {
                    return new MyResult<bool> { Result = false };
                }

                // The dialog's starting folder is the parent of the current project folder,
                // because each project lives in its own folder named after the project.
                var saveFileDialog = new SaveFileDialog
                {
                    FileName = Name,
                    Filter = "HWCONFIG Project (New Folder)|*.*",
                    InitialDirectory = String.IsNullOrWhiteSpace(newDirectory) ? string.Empty : Directory.GetParent(newDirectory).FullName,
                    RestoreDirectory = true,
                };

                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return new MyResult<bool> { Result = false };
                }

                // The chosen path, without its extension, becomes the project folder. For example,
                // picking D:\Work\Line1.abc gives name Line1 and folder D:\Work\Line1.
                newName = Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
                newDirectory = Path.Combine(Path.GetDirectoryName(saveFileDialog.FileName), newName);
                isSaveAs = true;

                #region 檢查是否同名目錄或檔案存在
                // The path is checked exactly as typed in the dialog, so an existing file or
                // folder with that exact path blocks the save before anything is written.
                if (DirectoryExtension.FileOrDirectoryExists(saveFileDialog.FileName))
                {
                    return MyResult<bool>.Failure("There's already a directory or file with the name specified");
                }
                #endregion
            }

            // Runs once per save, after any dialog and before any folder or file is touched.
            beforeSavingStart.Invoke();

            // Snapshots used by the legacy and new-format writers to copy old station folders and
            // to restore the name and directory when they fail.
            string originalName = Name;
            string oldDirectory = RootDirectory;

            try
            {
                // The target folder is created before the name check, so an empty name still
                // leaves that folder in place.
                DirectoryExtension.CreateAndSetEveryone(newDirectory);

                if (String.IsNullOrWhiteSpace(newName))
                {
                    return MyResult<bool>.Failure("Project name is empty");
                }

                // 如果 RootDirectory 等於之後要存檔的資料夾路徑時，就不用做事情
                bool shouldCopyFileWhenSave = !String.IsNullOrWhiteSpace(RootDirectory) && newDirectory != RootDirectory;

                // shouldCopyFileWhenSave must be computed before these assignments; afterwards it
                // would compare the new directory with itself. From here on, every station
                // directory lookup resolves under the new name and location.
                Name = newName;
                RootDirectory = newDirectory;


                #region 存檔到舊硬體專案格式
                // Legacy files go first. When the folder changes, this step also copies each old
                // station folder into the new one.
                var legacySaveResult = SaveHw3Project(originalName, oldDirectory, shouldCopyFileWhenSave);

                if (!legacySaveResult.Result)
                {
                    // Returns with Name and RootDirectory already switched, except on the failure
                    // paths where SaveHw3Project restores them itself.
                    return new MyResult<bool>(legacySaveResult);
                }
                #endregion


                #region 存檔到六代格式專案
                // The new-format file is written after the legacy files, so it normally ends up
                // with the later timestamp, the one LoadFromIspSoftProjectFolder compares against.
                var saveHw4ProjectResult = SaveHw4Project(originalName, oldDirectory);

                if (!saveHw4ProjectResult.Result)
                {
                    return MyResult<bool>.Failure(saveHw4ProjectResult.ErrorMessage);
                }

                // The written text becomes the new baseline, so NeedToSaveProject returns false
                // until something changes.
                _cachedJsonStringForOldProject = saveHw4ProjectResult.ReturnValue;
                #endregion

                // Cleanup runs only after both writes, so folders that were just copied from an
                // old location are already in place when stale ones are judged.
                CleanUpUnusedFiles();
                SaveAttachDescriptionFile();

                // A tag failure is reported after the project files are already written, and the
                // ECAT tag step does not run.
                if (!SaveTag())
                {
                    return MyResult<bool>.Failure("Failed to save tag information.");
                }

                if (!SaveEcatTagIni())
                {
                    return MyResult<bool>.Failure("Failed to save ECAT tag information.");
                }

                // isSaveAs tells the caller whether the project now lives at a new path.
                return new MyResult<bool> { Result = true, ReturnValue = isSaveAs };
            }
            catch (Exception e)
            {
                // Only an exception restores the earlier name and directory here. Failures
                // returned above keep whatever the helpers left.
                Name = originalName;
                RootDirectory = oldDirectory;
                return MyResult<bool>.Failure(string.Format(Localizable.SaveProjectFailed_Format, e.Message));
            }
        }

        /// <summary>Another Save as, but this Save As Creates a new project.</summary>
        /// <param name="oldDirectory"></param>
        /// <param name="oldProjectName"></param>
        /// <param name="newDirectory"></param>
        /// <param name="newProjectName"></param>
        /// <returns></returns>
        private static MyResult CopyEverythingToNewProjectDirectory(string oldDirectory, string oldProjectName, string newDirectory, string newProjectName)
        {
            // A missing source folder is not an error: there is nothing to copy, for example on
            // the first save of a station.
            if (!Directory.Exists(oldDirectory))
            {
                return MyResult.OK();
            }

            // 複製所有舊的資料夾，並把名稱取代為新的專案名稱
            foreach (string dirPath in Directory.GetDirectories(oldDirectory, "*", SearchOption.AllDirectories))
            {
                // Renames only path segments that start with the old name right after a separator.
                // For example, with oldDirectory C:\Old\P_STA_0 and names P_STA_0 to Q_STA_0, the
                // folder C:\Old\P_STA_0\P_STA_0_ECAT becomes relative path \P_STA_0_ECAT, then
                // \Q_STA_0_ECAT, and is created as Q_STA_0_ECAT under newDirectory.
                string oldFolderName = dirPath.Substring(oldDirectory.Length);
                string foldrNameNotContainProjectName = oldFolderName.Replace(Path.DirectorySeparatorChar + oldProjectName, Path.DirectorySeparatorChar + newProjectName).TrimStart(Path.DirectorySeparatorChar);
                // All folders are created before any file is copied, so each destination file's
                // folder already exists.
                DirectoryExtension.CreateAndSetEveryone(Path.Combine(newDirectory, foldrNameNotContainProjectName));
            }

            // 複製所有舊的檔案，並把名稱取代為新的專案名稱
            foreach (string filePath in Directory.GetFiles(oldDirectory, "*", SearchOption.AllDirectories))
            {
                string oldFolderName = filePath.Substring(oldDirectory.Length);
                string foldrNameNotContainProjectName = oldFolderName.Replace(Path.DirectorySeparatorChar + oldProjectName, Path.DirectorySeparatorChar + newProjectName).TrimStart(Path.DirectorySeparatorChar);
                // Files get the same segment renaming as folders, so a file named after the old
                // project gets the new name in the new folder.
                var destFilePath = Path.Combine(newDirectory, foldrNameNotContainProjectName);

                FileExtension.CopyAndSetFileNotReadOnly(filePath, destFilePath, false);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Converts a legacy EIP builder file into an EtherNetIP network on the station's main
        /// module. It fails if conversion fails, if the master node's EDS identity is not in the
        /// catalog, or if any AS RTU sub-project fails to reload.
        /// </summary>
        private MyResult LoadEipBuilderProject(string eipPath, StationBase station)
        {
            var reader = new EipBuilderProjectConverter(eipPath);

            if (reader.IsConversionSuccess)
            {
                // Tuple items map to EDS identity fields as written: Item1 vendor code, Item2
                // product type, Item3 product code, Item4 major and Item5 minor revision. Item6 is
                // passed on with the block's node id to the node id mapping.
                var t = reader.GetMasterNodeEdsUniqueId();
                var edsDevice = new EdsDevice { VendCode = t.Item1, ProdCode = t.Item3, ProdType = t.Item2, MinRev = t.Item5, MajRev = t.Item4 };

                // The network is created only when the master node's EDS is known. Otherwise
                // nothing is added, and the message names the station's master node.
                if (!DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.EDS, edsDevice).Result)
                {
                    return MyResult.Failure(
                        string.Format(Message.EdsFileIsMissing, station.MasterNode.Name) +
                        string.Format(Message.TryRemittingEds, station.MasterNode.Name));
                }

                // The network attaches to the building block of the master node's main module.
                BuildingBlock block = station.GetBuildingBlockByModuleBase(station.MasterNode.GetMainModuleBase());
                reader.SetNodeIdMappingTable(block.NodeId, t.Item6);

                // Network.Load reads the node id mapping set one line earlier, so the mapping has
                // to be in place first.
                var network = station.AddNetwork(block, ProtocolType.EtherNetIp) as EipNetwork;
                network.Load(reader);

                // 重新設定 AsRtu 專案
                foreach (var asRtu in reader.GetAllAsRtuDirPath())
                {
                    // Only nodes that load as NodeInfo_EIP_AsRtu get their RTU project reloaded
                    // from the converted folder. The first failure stops the remaining ones.
                    if (network.Nodes.FirstOrDefault(x =>
                    {
                        return x.Id == asRtu.Key;
                    }) is NodeInfo_EIP_AsRtu)
                    {
                        var result = GetNodeOperator(asRtu.Key).LoadLegacyRtu(asRtu.Value);
                        if (!result.Result)
                        {
                            return MyResult.Failure(result.ErrorMessage);
                        }
                    }
                }
            }
            else
            {
                return MyResult.Failure("Error while converting .eip file");
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Imports the ESI files before converting, so the slave identities checked below can be
        /// found in the catalog.
        /// </summary>
        private MyResult LoadEcatBuilderProject(string esiDirPath, string ecatProjPath, StationBase station, SolsaVel.Network.DeviceBase.ModuleBase moduleBase, int bid, int sid)
        {
            // 讀取此 Ecat 的 Esi 檔至 .hw4, 拉出模組時可使用
            DiaReader.ImportEsiFilesForEcatBuilderProject(esiDirPath);

            #region 轉換 ecatproj 專案
            // 轉換 ecatproj 專案
            var reader = new EcatBuilderProjectConverter(ecatProjPath);

            if (reader.IsConversionSuccess)
            {
                // 檢查是特殊設備
                var esiDeviceList = new List<EsiDevice>();
                foreach (var t in reader.GetSlavesNodeEsiInfoList())
                {
                    // Physical and logical positions from the tuple pick the slave's ini data
                    // inside the converted project.
                    int physical = t.Item4;
                    int logical = t.Item5;
                    Ini iniData = reader.GetNodeIniData(physical, logical);
                    // Missing keys give 0 for product code and revision. A missing vendor id reads
                    // as -1, which the uint cast turns into 0xFFFFFFFF.
                    uint productCode = (uint)iniData.ReadInteger("Device", "ProductCode", 0);
                    uint revisionNumber = (uint)iniData.ReadInteger("Device", "RevisionNo", 0);
                    uint vendorId = (uint)iniData.ReadInteger("Vendor", "Id", -1);

                    var esiDevice = new EsiDevice { VendorId = vendorId, ProductCode = productCode, RevisionNo = revisionNumber };

                    if (!DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, esiDevice).Result)
                    {
                        // Each unknown identity is listed once, even if many slaves share it.
                        if (!esiDeviceList.Any(x => x.Equals(esiDevice)))
                        {
                            esiDeviceList.Add(esiDevice);
                        }
                    }
                }

                // When any slave is unknown, the whole EtherCAT network is skipped. The method
                // still returns success, so the caller shows no second error after this dialog.
                if (esiDeviceList.Any())
                {
                    string message = Message.CannotRestoreECAT;
                    string sss = string.Empty;
                    foreach (var esiDevice in esiDeviceList)
                    {
                        // Each identity is shown in hexadecimal, for example a vendor id of 26
                        // prints as 0x1A.
                        sss += string.Format(Environment.NewLine + Message.ESIIdentifications,
                            string.Format("0x{0:X}", esiDevice.VendorId),
                            string.Format("0x{0:X}", esiDevice.ProductCode),
                            string.Format("0x{0:X}", esiDevice.RevisionNo));
                    }
                    message += sss;
                    MyRestrictMessageBox.ShowDialog(message, Common.HWCONFIG,
                        MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                    Log.Write(Level.Error, message);
                }
                else
                {
                    // The network is created on the block of the module that owns this .ecatproj,
                    // which for a peripheral module is not the main module.
                    BuildingBlock block = station.GetBuildingBlockByModuleBase(moduleBase);
                    (station.AddNetwork(block, ProtocolType.EtherCAT) as EcatNetwork).LoadEcatBuilderProject(reader);
                }
            }
            else
            {
                // bid and sid appear only in this message, to point at the failing module.
                return MyResult.Failure("Error while converting .ecatproj file, module bid:" + bid + ",sid " + sid);
            }
            #endregion

            return MyResult.OK();
        }

        /// <summary>
        /// Writes each station's tag file to "&lt;station folder&gt;\&lt;dedicated name&gt;.tag". A
        /// station without an HWTagManager is skipped, because the null-conditional call yields
        /// null and null == false is false. The first failed write stops the loop.
        /// </summary>
        private bool SaveTag()
        {
            foreach (var station in _stations)
            {
                // 如果 HWTagManager 為 null 先不存檔，等到使用者開啟功能區再去管理
                var dedicatedStationDirectory = GetDirectoryPathForStation(station.Id, out var nameOfDedicatedProject, false);
                var tagDir = Path.Combine(dedicatedStationDirectory, nameOfDedicatedProject + @".tag");
                if (station.HWTagManager?.SaveTag(tagDir) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 儲存 ECAT Tag 表 (會儲存主機及遠端站台的 Tag)
        /// </summary>
        /// <returns></returns>
        private bool SaveEcatTagIni()
        {
            // The ECAT tag files are removed and written again for every station, under that
            // station's folder but named after the project Name.
            foreach (var station in _stations)
            {
                var dedicatedStationDirectory = GetDirectoryPathForStation(station.Id, out var nameOfDedicatedProject, false);

                // A lazy query, enumerated again by each loop below, so every loop sees the
                // station's current network list.
                var networks = station.Networks
                        .Where(x => x.Protocol == ProtocolType.EtherCAT);

                // Layout: the main module's tags go in "<station folder>\<Name>_ECAT", and every
                // other module gets "<station folder>\ECAT Modules\<Name>_ECAT_<SyncId>".
                string ecatDirPath = dedicatedStationDirectory + "\\" + Name + "_ECAT";
                string ecatModulesPath = dedicatedStationDirectory + "\\ECAT Modules";

                #region 清除舊 Ecat Tag 目錄
                // Old mapping, .ecateni and .ecatproj files are removed first. An IOException from
                // any of these steps is swallowed, so cleanup trouble never blocks writing the new
                // tags.
                try
                {
                    // 刪除主站的 Tag 檔
                    foreach (var network in networks.OfType<EcatNetwork>())
                    {
                        // Old main-module files are removed only while an existing master module
                        // sits on the main module.
                        if (network.MasterNode.ReferenceModule is ECATMasterModuleInfo ecatInfo &&
                            ecatInfo.IsMasterModuleExist &&
                            ecatInfo.ModuleBase.IsMainModule)
                        {
                            if (File.Exists(dedicatedStationDirectory + "\\" + Name + "_ECAT" + "\\IOMapping.ini"))
                            {
                                File.Delete(dedicatedStationDirectory + "\\" + Name + "_ECAT" + "\\IOMapping.ini");
                            }
                            if (File.Exists(dedicatedStationDirectory + "\\" + Name + "_ECAT" + "\\" + Name + ".ecateni"))
                            {
                                File.Delete(dedicatedStationDirectory + "\\" + Name + "_ECAT" + "\\" + Name + ".ecateni");
                            }
                            if (File.Exists(dedicatedStationDirectory + "\\" + Name + "_ECAT" + "\\" + Name + ".ecatproj"))
                            {
                                File.Delete(dedicatedStationDirectory + "\\" + Name + "_ECAT" + "\\" + Name + ".ecatproj");
                            }
                        }
                    }

                    // 刪除空的主站 Tag 目錄
                    foreach (var network in networks.OfType<EcatNetwork>())
                    {
                        // The main tag folder is removed only when completely empty. Its own files
                        // were deleted just above.
                        if (network.MasterNode.ReferenceModule is ECATMasterModuleInfo ecatInfo &&
                            ecatInfo.ModuleBase != null &&
                            ecatInfo.ModuleBase.IsMainModule &&
                            Directory.Exists(ecatDirPath) &&
                            Directory.GetFiles(ecatDirPath).Length == 0 &&
                            Directory.GetDirectories(ecatDirPath).Length == 0)
                        {
                            Directory.Delete(ecatDirPath);
                        }
                    }

                    // 刪除遠端站的 Tag 檔
                    if (Directory.Exists(ecatModulesPath))
                    {
                        // Every module subfolder is cleared, whether or not its module still
                        // exists. Folders for modules that remain are created again below.
                        string[] ecatModuleDirs = Directory.GetDirectories(ecatModulesPath);
                        foreach (string ecatModuleDir in ecatModuleDirs)
                        {
                            if (File.Exists(ecatModuleDir + "\\IOMapping.ini"))
                            {
                                File.Delete(ecatModuleDir + "\\IOMapping.ini");
                            }
                            if (File.Exists(ecatModuleDir + "\\" + Name + ".ecateni"))
                            {
                                File.Delete(ecatModuleDir + "\\" + Name + ".ecateni");
                            }
                            if (File.Exists(ecatModuleDir + "\\" + Name + ".ecatproj"))
                            {
                                File.Delete(ecatModuleDir + "\\" + Name + ".ecatproj");
                            }
                        }

                        foreach (string ecatModuleDir in ecatModuleDirs)
                        {
                            // Only files are checked here. A folder that still holds subfolders
                            // makes the non-recursive Directory.Delete throw IOException, which
                            // the catch above swallows.
                            if (Directory.GetFiles(ecatModuleDir).Length == 0)
                            {
                                Directory.Delete(ecatModuleDir);
                            }
                        }

                        // Once every module folder is gone, the empty ECAT Modules folder is
                        // removed too.
                        if (Directory.GetDirectories(ecatModulesPath).Length == 0)
                        {
                            Directory.Delete(ecatModulesPath);
                        }
                    }
                }
                catch (IOException)
                {
                }
                #endregion

                #region 輸出 Ecat Tag
                // Only networks whose master module exists and has a ModuleBase get tags. For
                // example, with Name Demo a module with SyncId 3 writes "ECAT
                // Modules\Demo_ECAT_3\IOMapping.ini".
                foreach (var network in networks.OfType<EcatNetwork>())
                {
                    if (network.MasterNode.ReferenceModule is ECATMasterModuleInfo ecatInfo &&
                        ecatInfo.IsMasterModuleExist &&
                        ecatInfo.ModuleBase != null)
                    {
                        if (ecatInfo.ModuleBase.IsMainModule)
                        {
                            if (!Directory.Exists(ecatDirPath))
                            {
                                Directory.CreateDirectory(ecatDirPath);
                            }
                            // Any failed write returns false at once, leaving later networks and
                            // stations unwritten.
                            if (network.OutputTagToFile(ecatDirPath + "\\IOMapping.ini").Result == false)
                            {
                                return false;
                            }
                            // The main module's network is done, so the per-module folder below is
                            // not used for it.
                            continue;
                        }

                        if (!Directory.Exists(ecatModulesPath))
                        {
                            Directory.CreateDirectory(ecatModulesPath);
                        }
                        // The folder name uses SyncId.Value, so a non-main module must have a
                        // SyncId for its tags to be written.
                        string ecatModuleSyncIdPath = ecatModulesPath + "\\" + Name + "_ECAT_" + ecatInfo.ModuleBase.SyncId.Value;
                        if (!Directory.Exists(ecatModuleSyncIdPath))
                        {
                            Directory.CreateDirectory(ecatModuleSyncIdPath);
                        }
                        if (network.OutputTagToFile(ecatModuleSyncIdPath + "\\IOMapping.ini").Result == false)
                        {
                            return false;
                        }
                    }
                }
                #endregion
            }

            return true;
        }

        /// <summary>
        /// Rebuilds stations from a parsed project. With ini info supplied, the first station is
        /// checked against the ini's CPU: a different family loads nothing into any station, and a
        /// changed CPU rebuilds the first station from the ini. The result carries the last
        /// processed station's master node id and succeeds only if one was created.
        /// </summary>
        private MyResult<Guid> LoadProject(ProjectStructure projectObject, IspSoftIniInfo ispIniInfo, string hwcPath)
        {
            try
            {
                // Nested inside the caller's own suspension when called from the ini-based load.
                // This finally block resumes and redraws on every exit.
                GlobalMyEventHandlerNotify.SuspendNotify();

                // Stays default unless some station is created, so a file whose every station is
                // skipped returns a failed result.
                Guid masterNodeId = default;

                Name = projectObject.Name;
                Remarks = projectObject.Remarks;
                // System.Version parses the stored string. A malformed version throws, and
                // LoadHwc's catch turns that into a failure.
                Version = projectObject.Version == null ? null : new Version(projectObject.Version);

                // An empty project is a success with a default node id, and no station is created.
                if (!projectObject.Stations.Any())
                {
                    return new MyResult<Guid>
                    {
                        Result = true,
                        ReturnValue = default
                    };
                }

                bool isIspSoftIniInfoLoaded = ispIniInfo != null;

                // 先檢查是否有不相容
                bool isCpuFamilyEqual = true;
                var isFirstMasterNodeCpuChanged = false;
                // Connection settings can be changed only for projects opened without an ini. With
                // an ini, the connection comes from the ini.
                CanChangeConnectionSetting = !isIspSoftIniInfoLoaded;

                if (isIspSoftIniInfoLoaded)
                {
                    #region Data
                    // Compares the ini's CPU with the CPU stored for the first station's master
                    // node. The family check decides whether any content loads, and the exact
                    // device id check decides whether the first station is rebuilt from the ini.
                    int oldCpuDeviceId = DiaReader.GetDiaDeviceIdByCpuModuleNo(ispIniInfo.CPU.ToString());
                    ProjectModule masterModuleProject = projectObject.Stations[0].MasterNode.GetModuleProject();
                    var newCpuDeviceIdResult = DiaReader.GetDiaDeviceIdByProdCode(masterModuleProject.ProjectHardwareConfiguration.ProdCode);

                    if (!newCpuDeviceIdResult.Result)
                    {
                        // A stored CPU missing from the catalog fails the whole load before any
                        // station is created.
                        return MyResult<Guid>.Failure("Cannot find CPU in catalog", default);
                    }

                    var newCpuDeviceId = newCpuDeviceIdResult.ReturnValue;
                    var newCpuFamilyCodeResult = DdfReader.GetCpuCodeByProductCode(masterModuleProject.ProjectHardwareConfiguration.ProdCode);

                    if (!newCpuFamilyCodeResult.Result)
                    {
                        return MyResult<Guid>.Failure("Cannot find CPU in catalog", default);
                    }

                    // This flag covers all stations, not only the first one.
                    isCpuFamilyEqual = DiaReader.IsSameDeviceTypeCpuType(ispIniInfo.CPU, newCpuFamilyCodeResult.ReturnValue);

                    if (oldCpuDeviceId != newCpuDeviceId)
                    {
                        isFirstMasterNodeCpuChanged = true;
                    }
                    #endregion
                }

                for (int stationIndex = 0; stationIndex < projectObject.Stations.Count(); stationIndex++)
                {
                    Guid stationId;
                    var iStation = projectObject.Stations[stationIndex];

                    var deviceIdResult = DiaReader.GetDiaDeviceIdByProdCode(iStation.MasterNode.GetModuleProject().ProjectHardwareConfiguration.ProdCode);

                    // Stations whose master product code is unknown, or maps to -1, are skipped
                    // without a message, and masterNodeId keeps its earlier value.
                    if (deviceIdResult.Result == false) continue;
                    var deviceId = deviceIdResult.ReturnValue;
                    if (deviceId == -1) continue;

                    if (isIspSoftIniInfoLoaded && stationIndex == 0)
                    {
                        // 當 ispSoftIniInfo 檔案有讀取時才判斷;要以 CPU mini 初始化
                        if (!isCpuFamilyEqual || isFirstMasterNodeCpuChanged)
                        {
                            // A changed CPU or family rebuilds the first station from the ini
                            // while keeping the file's station and master node Guids, so
                            // references to them stay valid.
                            var res = CreateStationFromIspIni(ispIniInfo, iStation.Guid, iStation.MasterNode.Guid);
                            if (!res.Result)
                            {
                                return MyResult<Guid>.Failure(res.ErrorMessage);
                            }

                            stationId = res.ReturnValue.Item1;
                        }
                        else
                        {
                            // Same CPU: the station is built from the stored device, and only the
                            // connection settings are taken from the ini.
                            stationId = AddStation(deviceId, iStation.Guid, iStation.MasterNode.Guid);
                            SetCommgrSettingFromIspIni(ispIniInfo, iStation.MasterNode.Guid);
                        }
                    }
                    else
                    {
                        stationId = AddStation(deviceId, iStation.Guid, iStation.MasterNode.Guid);
                    }

                    // A stored StationUiId replaces the one AddStation assigned, so station
                    // folders keep the names they were saved under.
                    if (iStation.StationUiId != null)
                    {
                        GetStationBase(stationId).StationUiId = iStation.StationUiId;
                    }

                    masterNodeId = GetMasterNodeId(stationId);

                    // A family mismatch leaves each station with only its default content. No node
                    // data, networks or tags are loaded.
                    if (!isCpuFamilyEqual)
                    {
                        // 這是使用者自由選擇的功能，寫 log 不需警告
                        Log.Write(Level.Debug, "有切換過機種且專案檔不相容，將視為全新空專案開啟");
                    }
                    else
                    {
                        if (stationIndex == 0 && isIspSoftIniInfoLoaded)
                        {
                            // Only AS series CPUs need the per-parameter filter. For any other
                            // series the callback imports every parameter.
                            var isAsSeries = DiaReader.GetDeviceType(ispIniInfo.CPU.ToString()) ==
                                SolsaVel.Define.Enum.DeviceType.AS;

                            var masterNodeOperator = GetNodeOperator(masterNodeId);

                            masterNodeOperator.LoadNodeProjectAndReturnMessage(
                                iStation.MasterNode,
                                projectObject.OriginalProjectFileVersion,
                                (ddfParamValue) =>
                                {
                                    if (!isAsSeries)
                                    {
                                        // 只有在轉換 AS series project 時才需作額外判斷
                                        return true;
                                    }

                                    masterNodeId = GetMasterNodeId(stationId);
                                    try
                                    {
                                        // The callback tells the loader whether to import each
                                        // stored parameter. AS stations decide through
                                        // NodeOperatorAS, and the changed-CPU flag is passed
                                        // along.
                                        return GetNodeOperatorAS(masterNodeId).ShouldParamImportedFromAsSeriesProject(ddfParamValue, isFirstMasterNodeCpuChanged);
                                    }
                                    catch (Exception)
                                    {
                                        // AS series 轉過來時因為有可能找不到對應的參數導致錯誤
                                        // 當例外發生時就直接跳過不轉換此參數
                                        return true;
                                    }
                                })
                                .ForEach(x =>
                                {
                                    Log.Write(Level.Warning, GetStationName(stationId) + " - " + x);
                                });

                            #region AH5x0 to AH5x1 handling
                            // Matches a stored master named "AHCPU5", then a digit from 0 to 3,
                            // then "0-", against a current CPU named "AHCPU5", a digit from 0 to
                            // 3, then "1-", or starting with "AHCPU560-EN". Only then are CPU
                            // parameters read again from the .dlhw beside the project file.
                            string mainModuleName = iStation.MasterNode.Name;
                            string cpuName = masterNodeOperator.GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.Name;
                            bool isTargetProjectCpu51 = Regex.IsMatch(cpuName, "^AHCPU5[0123]1-") ||
                                                        Regex.IsMatch(cpuName, "^AHCPU560-EN");
                            bool isOriginalProjectCpu50 = Regex.IsMatch(mainModuleName, "^AHCPU5[0123]0-");
                            if (isTargetProjectCpu51 && isOriginalProjectCpu50)
                            {
                                // For AH5x0 to AH5x1, CPU settings must be re-imported from the dlhw file
                                var ahNodeInfo = masterNodeOperator.NodeInfoShell as NodeInfo_AH;
                                if (ahNodeInfo != null)
                                {
                                    // The .dlhw path keeps the project file's folder and base
                                    // name, for example C:\P\Demo.x gives C:\P\Demo.dlhw.
                                    var dlhwPath = Path.Combine(Path.GetDirectoryName(hwcPath), Path.GetFileNameWithoutExtension(hwcPath) + ".dlhw");
                                    Log.Debug("AH5x0 to AH5x1 conversion detected, reading CPU parameter from " + dlhwPath);
                                    ahNodeInfo.OverwriteCpuParameterWithDlhw(dlhwPath);
                                }
                            }
                            #endregion
                        }

                        else
                        {
                            var ddfInfo = DiaReader.GetDdfInfos(deviceId, true).FirstOrDefault();
                            // isValueLoss 是判斷參數是否失傳，使用於 tracking
                            // 但在 station project 中無法使用此功能，所以 project 時一率不使用此功能 (傳入空值)
                            GetNodeOperator(masterNodeId)
                                .LoadNodeProjectAndReturnMessage(iStation.MasterNode, projectObject.OriginalProjectFileVersion, null)
                                .ForEach(x =>
                                {
                                    // Stations other than the first loaded with ini info import
                                    // all parameters. Here each message is appended directly after
                                    // the station name.
                                    Log.Write(Level.Warning, GetStationName(stationId) + x);
                                });
                        }

                        #region 網路

                        // An EtherNetIP network is added only if every EDS identity in its master
                        // node list is in the catalog. The first unknown one stops the check,
                        // shows a dialog naming the network's master node, and skips only that
                        // network.
                        foreach (ProjectNetworkEtherNetIP iNetwork in iStation.Networks)
                        {
                            var projectEtherNetIpList = iNetwork.GetMasterNodeProjectEtherNetIpList();
                            bool UnknownDevice = false;
                            foreach (var projectEtherNetIp in projectEtherNetIpList)
                            {
                                var edsId = new EdsDevice()
                                {
                                    VendCode = projectEtherNetIp.VendCode,
                                    ProdCode = projectEtherNetIp.ProdCode,
                                    ProdType = projectEtherNetIp.ProdType,
                                    MinRev = projectEtherNetIp.MinRev,
                                    MajRev = projectEtherNetIp.MajRev
                                };

                                if (!DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.EDS, edsId).Result)
                                {
                                    UnknownDevice = true;
                                    break;
                                }
                            }

                            if (!UnknownDevice)
                            {
                                GetStationBase(stationId)
                                    .AddNetwork(iNetwork, projectObject);
                            }
                            else
                            {
                                MyRestrictMessageBox.ShowDialog(
                                    string.Format(Message.EdsFileIsMissing, iNetwork.MasterNode.ProjectNode.Name) +
                                    string.Format(Message.TryRemittingEds, iNetwork.MasterNode.ProjectNode.Name),
                                    Common.HWCONFIG, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                    MessageBoxDefaultButton.Button1);
                            }
                        }

                        #endregion

                        #region EtherCAT
                        // EtherCAT networks gather every distinct unknown ESI identity before
                        // reporting. Any unknown slave skips the whole network, but the load goes
                        // on.
                        foreach (ProjectEcatNetwork iNetwork in iStation.EcatNetworks)
                        {
                            var esiDeviceList = new List<EsiDevice>();
                            foreach (var slave in iNetwork.Slaves)
                            {
                                var esiDevice = new EsiDevice
                                {
                                    VendorId = slave.ProjectInformation.VendorId,
                                    ProductCode = slave.ProjectInformation.ProductCode,
                                    RevisionNo = slave.ProjectInformation.RevisionNo
                                };
                                if (DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, esiDevice).Result == false)
                                {
                                    if (!esiDeviceList.Any(x => x.Equals(esiDevice)))
                                    {
                                        esiDeviceList.Add(esiDevice);
                                    }
                                }
                            }
                            if (esiDeviceList.Any())
                            {
                                string message = Message.CannotRestoreECAT;
                                string ss = string.Empty;
                                foreach (var esiDevice in esiDeviceList)
                                {
                                    ss += string.Format(Environment.NewLine + Message.ESIIdentifications,
                                        string.Format("0x{0:X}", esiDevice.VendorId),
                                        string.Format("0x{0:X}", esiDevice.ProductCode),
                                        string.Format("0x{0:X}", esiDevice.RevisionNo));
                                }
                                message += ss;
                                MyRestrictMessageBox.ShowDialog(message, Common.HWCONFIG,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                Log.Write(Level.Error, message);
                            }
                            else
                            {
                                GetStationBase(stationId).AddEcatNetwork(iNetwork);
                            }
                        }
                        #endregion

                        // Compiled after both network kinds are added, so the hardware
                        // configuration includes them.
                        GetStationBase(stationId).CompileHardwareConfiguration();

                        // 專案的 Tag 狀態讀取到 project tag 表中
                        if (projectObject.TagInfoList != null && GetStationBase(stationId).HWTagManager != null)
                        {
                            // Tags are restored only when the file has a tag list and the station
                            // already has a tag manager.
                            GetStationBase(stationId).HWTagManager.LoadTag(projectObject.TagInfoList);
                        }
                    }
                }

                // masterNodeId is overwritten by each station, so with two loaded stations this
                // returns the second station's master node.
                return new MyResult<Guid>
                {
                    Result = masterNodeId != default,
                    ReturnValue = masterNodeId
                };
            }
            finally
            {
                GlobalMyEventHandlerNotify.ResumeNotify();
                RedrawProjectTree();
            }
        }

        /// <summary>
        /// 以當前的原始 <see cref="ProjectStructure"/> record 來反推回專案檔
        /// </summary>
        private ProjectStructure ConvertToProjectStructure()
        {
            // ReleaseDate comes from the assembly file's last write date, which stays the same
            // between calls within one run, so two serializations of an unchanged project produce
            // equal text for NeedToSaveProject.
            var projectObject = new ProjectStructure
            {
                Name = Name,
                Remarks = Remarks,
                Version = Version?.ToString(),
                ProjectVersion = ProjectInfo.FullFileVersion,
                ReleaseDate = File.GetLastWriteTime(typeof(UserProjectImpl).Assembly.Location).Date,
                DatabaseVersion = ProjectInfo.DATABASE_VERSION,
                IsTestVersion = ProjectInfo.IsTestVersion,
                Stations = new List<ProjectStation>()
            };

            foreach (var station in _stations)
            {
                // Each station's master node goes into the file as a project node built by its
                // operator.
                ProjectNode mainProjectNode = station.GetNodeOperator(station.MasterNodeId).GetProjectNode();

                var iStation = new ProjectStation
                {
                    StationUiId = station.StationUiId,
                    Guid = station.Id,
                    MasterNode = mainProjectNode
                };

                // EIP
                foreach (var network in station.Networks.OfType<NetworkBusType>())
                {
                    // Only bus networks whose project form is EtherNetIP are kept in Networks.
                    // EtherCAT networks go into EcatNetworks below.
                    if (network.GetProjectNetwork() is ProjectNetworkEtherNetIP result)
                    {
                        iStation.Networks.Add(result);
                    }
                }

                foreach (var network in station.Networks.OfType<EcatNetwork>())
                {
                    var projectEcatNetwork = network.GetProjectEcatNetwork();
                    // A network that returns no project form is left out of the file.
                    if (projectEcatNetwork != null)
                    {
                        ProjectEcatNetwork result = projectEcatNetwork;
                        iStation.EcatNetworks.Add(result);
                    }
                }

                // Stations are written in _stations order, so the first station here is index 0 on
                // the next load.
                projectObject.Stations.Add(iStation);
            }

            return projectObject;
        }

        /// <summary>
        /// Reads the legacy ini, reports its language to the caller, and checks that its CPU is in
        /// the catalog. A missing file or a failed conversion returns before the callback runs.
        /// </summary>
        private MyResult<IspSoftIniInfo> LoadIspSoftIni(string iniPath, Action<string> beforeLoadingStart)
        {
            if (!File.Exists(iniPath))
            {
                return MyResult<IspSoftIniInfo>.Failure(string.Format(Message.FilePathDoesNotExist, iniPath));
            }

            var loadIspOutput = HwConfigConverter.LoadIspSoftIni(iniPath);

            if (!loadIspOutput.Result)
            {
                return MyResult<IspSoftIniInfo>.Failure(loadIspOutput.ErrorMessage);
            }

            IspSoftIniInfo ispSoftIniInfo = loadIspOutput.ReturnValue;
            // The three-letter language code is trimmed and upper-cased before conversion, so "
            // enu" and "ENU" give the same culture name.
            string cultureName = LanguageNameConverter.WindowsThreeLetterToCultureName(ispSoftIniInfo.Language.Trim().ToUpperInvariant());

            // ◎ ptc to hwc 之前要先去轉換語系
            beforeLoadingStart?.Invoke(cultureName);

            // 檢查是否有此 CPU，若沒有則提示錯誤
            if (DiaReader.GetDiaDeviceIdByCpuModuleNo(ispSoftIniInfo.CPU.ToString()) == -1)
            {
                // -1 from the catalog lookup means the CPU is unknown. The callback has already
                // run by then.
                return MyResult<IspSoftIniInfo>.Failure(Message.WrongCpuValue, null);
            }

            return MyResult<IspSoftIniInfo>.OK(ispSoftIniInfo);
        }

        /// <summary>
        /// Zips the whole folder of the .dlhw into "&lt;name&gt;.hwbak" before it is overwritten,
        /// but only when the file does not carry IsFromHW4. A missing file or a flagged file means
        /// no backup.
        /// </summary>
        private void BackupHw3ProjectFile(string dlhwPath)
        {
            if (!File.Exists(dlhwPath))
            {
                return;
            }

            var ini = new Ini(dlhwPath);
            // A missing key reads as false, so a .dlhw without the flag counts as not written by
            // this program's save and is backed up.
            var dlhwFileNotFromHw4 = !ini.ReadBoolean("HWCONFIG", "IsFromHW4", false);

            if (!dlhwFileNotFromHw4)
            {
                return;
            }

            string dir = Path.GetDirectoryName(dlhwPath);
            string name = Path.GetFileNameWithoutExtension(dlhwPath);

            // 舊檔儲存檔名不能與 .dlhw 一模一樣
            List<Regex> nameExcludes = new List<Regex>
            {
                new Regex(@".hwc$|.hwbak$", RegexOptions.IgnoreCase),
            };

            // Files whose names match the exclusion pattern, such as an existing .hwbak, are kept
            // out of the archive. For example, C:\P\Demo_STA_0\Demo_STA_0.dlhw is zipped to
            // C:\P\Demo_STA_0\Demo_STA_0.hwbak.
            ZipUtility.ZipDirectory(dir, Path.Combine(dir, name + ".hwbak"), nameExcludes, null, string.Empty);
        }

        /// <summary>
        /// 開啟舊軟體專案時，建立站台與主節點並設定連線方式
        /// </summary>
        /// <param name="stationIdFromFile">new Guid()</param>
        /// <param name="nodeIdFromFile">new Guid()</param>
        /// <returns></returns>
        private MyResult<(Guid, Guid)> CreateStationFromIspIni(IspSoftIniInfo ispIniInfo,
            Guid stationIdFromFile = default, Guid nodeIdFromFile = default)
        {
            // 從 ini 檔轉入主站資訊
            long deviceId = DiaReader.GetDiaDeviceIdByCpuModuleNo(ispIniInfo.CPU.ToString());
            // The ini CPU must map to a catalog device, otherwise no station is added.
            if (deviceId == -1)
            {
                return MyResult<(Guid, Guid)>.Failure(Message.WrongCpuValue);
            }
            // Default Guids are passed through to CreateStation unchanged when no ids come from a
            // file. The catalog id is narrowed from long to int here.
            Guid stationId = AddStation((int)deviceId, stationIdFromFile, nodeIdFromFile);
            Guid nodeId = GetMasterNodeId(stationId);
            NodeOperator op = GetNodeOperator(nodeId);

            // The new master node always gets its connection settings from the ini.
            SetCommgrSettingFromIspIni(ispIniInfo, nodeId);

            return MyResult<(Guid, Guid)>.OK((stationId, nodeId));
        }

        private void SetCommgrSettingFromIspIni(IspSoftIniInfo ispIniInfo, Guid nodeId)
        {
            // 1. 連線方式
            NodeOperator op = GetNodeOperator(nodeId);
            // The connection source is reset to the Commgr default first; the cast below relies on
            // the data source then being a CommgrConnectorSource.
            op.ConnectorSetting.SetSourceToCommgrDefault();

            #region Commgr
            var commgr = op.ConnectorSetting.DataSource as CommgrConnectorSource;
            commgr.DriverName = ispIniInfo.DriverName;
            commgr.TargetIpAddressInfo.IpAddress = ispIniInfo.TargetIp;
            commgr.TargetIpAddressInfo.Port = ispIniInfo.TargetPort;
            commgr.SlaveID = ispIniInfo.TargetStation;
            // Any non-zero ini value turns IsNnu on.
            commgr.IsNnu = ispIniInfo.IsNnu != 0;
            commgr.ComNumber = ispIniInfo.ComNumber;
            commgr.ConInterface = ispIniInfo.ConnectInterface;
            commgr.FirstStation = Convert.ToInt32(ispIniInfo.FirstStationSyncId);
            commgr.EthCardName = ispIniInfo.EthCardName;
            commgr.EthCardMacAddress = ispIniInfo.EthCardMacAddress;
            #endregion
        }

        /// <summary>
        /// Rebuilds the attachment folder on every save. The plain-named folder is deleted. The
        /// folder name with the WINDOWS_SECURITY suffix is either removed, when attachments are
        /// turned off, or filled with the EDS, IODD and ESI files of devices in use. Any exception
        /// is logged at Debug level and the save goes on.
        /// </summary>
        private void SaveAttachDescriptionFile()
        {
            try
            {
                string originalFolderPath = Path.Combine(RootDirectory, DiaReader.AttachedDescriptionFileFolderName);
                if (Directory.Exists(originalFolderPath))
                {
                    Directory.Delete(originalFolderPath, true);
                }

                string copyFolderPath = Path.Combine(RootDirectory, DiaReader.AttachedDescriptionFileFolderName) + FolderExtension.WINDOWS_SECURITY;
                // With attachments turned off, any earlier attachment folder is removed so it does
                // not stay stale.
                if (!EnvironmentSettingInfo.Instance.GeneralInfo.NeedToAttachmentFileWhenSaving)
                {
                    if (Directory.Exists(copyFolderPath))
                    {
                        Directory.Delete(copyFolderPath, true);
                    }
                    return;
                }
                if (!Directory.Exists(copyFolderPath))
                {
                    Directory.CreateDirectory(copyFolderPath);
                }

                // 存 EIP EDS 檔
                string edsFolderPath = Path.Combine(copyFolderPath, "EIP_EDS");
                // 存 EtherCAT IODD 檔
                string ioddFolderPath = Path.Combine(copyFolderPath, "IODD");
                // 存 EtherCAT ESI 檔
                string esiFolderPath = Path.Combine(copyFolderPath, "ESI");

                // 列出 Project 中所有設備所用到的設備識別檔
                var devices = UserProject.GetUniqueListWhenModuleIsInUsed();
                // DDF devices from the in-use list match none of the cases below, so they are not
                // copied.
                List<IEdsDevice> edsDeviceList = new List<IEdsDevice>();
                List<IIoddDevice> ioddDeviceList = new List<IIoddDevice>();
                List<IEsiDevice> esiDeviceList = new List<IEsiDevice>();

                foreach (var device in devices)
                {
                    switch (device)
                    {
                        // Each device goes to the first interface it implements, checked in the
                        // order EDS, IODD, ESI.
                        case IEdsDevice q when device is IEdsDevice:
                            edsDeviceList.Add(q);
                            break;

                        case IIoddDevice q when device is IIoddDevice:
                            ioddDeviceList.Add(q);
                            break;

                        case IEsiDevice q when device is IEsiDevice:
                            esiDeviceList.Add(q);
                            break;
                    }
                }

                EdsReader.CopyFileToAttachFolder(edsFolderPath, edsDeviceList);

                IoddReader.CopyFileToAttachFolder(ioddFolderPath, ioddDeviceList);

                EsiReader.CopyFileToAttachFolder(esiFolderPath, esiDeviceList);
            }
            catch (Exception ex)
            {
                Log.Write(Level.Debug, ex.Message);
            }
        }

        /// <summary>
        /// 刪除不使用的檔案，鑒於以下複雜的檔案配置，這段只在最後存檔時進行 (因為在 rename project 時，還需要做複製的動作避免檔案存取失敗)
        ///     (1) _ECAT_?
        ///     (2) _ModuleIlink
        /// </summary>
        private void CleanUpUnusedFiles()
        {
            // Deletes station folders whose StationUiId no longer exists, every .ex file in each
            // remaining station's ModuleILink folder, and ECAT module folders whose SyncId no
            // longer matches a module. Each deletion failure is logged at Debug level and skipped.
            string projectName = Name;

            // 清除失效 station 目錄
            foreach (string dir in Directory.EnumerateDirectories(RootDirectory).Where(x => x.Contains("_STA_")))
            {
                // The capture runs to the end of the full path. For example, C:\P\Demo_STA_2
                // yields "2", which is compared with each station's StationUiId as text.
                Match match = Regex.Match(dir, @"_STA_(.+)");
                if (match.Success && match.Groups.Count >= 2)
                {
                    string stationUiId = match.Groups[1].Value;
                    // No station with that id means the folder belongs to a removed station, and
                    // the whole tree under it is deleted.
                    if (!_stations.Any(x => x.StationUiId.ToString() == stationUiId))
                    {
                        // 找不到對應的 station 時直接將此 dir 清掉
                        try
                        {
                            Directory.Delete(dir, true);
                        }
                        catch (Exception ex)
                        {
                            Log.Write(Level.Debug, ex.ToString());
                        }

                        continue;
                    }

                    // 清除失效 _ModuleIlink 檔案
                    string ilinkDirPath = Path.Combine(RootDirectory,
                        projectName + "_STA_" + stationUiId,
                        projectName + "_STA_" + stationUiId + "_ModuleILink");
                    // Every .ex file in this folder is deleted, with no check against the current
                    // modules.
                    if (Directory.Exists(ilinkDirPath))
                    {
                        Directory.EnumerateFiles(ilinkDirPath, "*.ex").ToList().ForEach(x =>
                        {
                            try
                            {
                                File.Delete(x);
                            }
                            catch (Exception ex)
                            {
                                Log.Write(Level.Debug, ex.ToString());
                            }
                        });
                    }

                    // 清除失效 _ECAT 目錄
                    string ecatModuleDirPath = Path.Combine(RootDirectory, projectName + "_STA_" + stationUiId, "ECAT Modules");
                    if (Directory.Exists(ecatModuleDirPath))
                    {
                        // Only folders whose path contains "<Name>_STA_<id>_ECAT_" are checked.
                        // The number after the last "_ECAT_" is the SyncId, and a folder is
                        // deleted when no module of that station's master node has that SyncId.
                        foreach (string ecatDir in Directory.EnumerateDirectories(ecatModuleDirPath)
                            .Where(x => x.Contains(projectName + "_STA_" + stationUiId + "_ECAT_")))
                        {
                            Match match2 = Regex.Match(ecatDir, "_ECAT_(.+)");
                            if (match2.Success && match.Groups.Count >= 2)
                            {
                                // int.Parse and ulong.Parse throw on non-numeric text, and that
                                // exception reaches SaveToFile's catch.
                                int ecatSyncId = int.Parse(match2.Groups[1].Value);

                                Guid nodeId = GetMasterNodeId(ulong.Parse(stationUiId));
                                var allModuleBaseList = UserProject.Node.GetNodeOperator(nodeId).GetAllModuleBaseList();
                                if (!allModuleBaseList.Any(x => x.SyncId.Value == ecatSyncId))
                                {
                                    try
                                    {
                                        Directory.Delete(ecatDir, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.Write(Level.Debug, ex.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the current project, writes it to
        /// "&lt;RootDirectory&gt;\&lt;Name&gt;&lt;PROJECT_FILE_SUFFIX&gt;", and returns the text so
        /// SaveToFile can cache it as the new baseline.
        /// </summary>
        private MyResult<string> SaveHw4Project(string oldProjectName, string oldRootDirectory)
        {
            string newName = Name;
            string newDir = RootDirectory;

            string contents = ConvertToProjectStructure().GetSerializeProjectString();

            // Blank text restores the earlier name and directory and fails before any file is
            // written.
            if (string.IsNullOrWhiteSpace(contents))
            {
                Name = oldProjectName;
                RootDirectory = oldRootDirectory;
                return MyResult<string>.Failure("Cannot generate project text.");
            }
            // File.WriteAllText replaces any existing file at that path.
            File.WriteAllText(Path.Combine(newDir, newName + UserProject.PROJECT_FILE_SUFFIX), contents);

            return MyResult<string>.OK(contents);
        }

        /// <summary>
        /// For each station, writes five legacy files into its own folder. With project Demo and
        /// StationUiId 0 the folder is "&lt;root&gt;\Demo_STA_0" and the files are Demo_STA_0.ini,
        /// .ex, the legacy suffix, .hw and .para. In ProjectManagerMode the folder is the root and
        /// the files use Name.
        /// </summary>
        private MyResult SaveHw3Project(string oldProjectName, string oldRootDirectory, bool saveFromOneDirectoryToAnother)
        {
            foreach (StationBase station in _stations)
            {
                string dedicatedStationDirectory = GetDirectoryPathForStation(station.Id, out string dlhw3FileName, false);
                string hwcPath = Path.Combine(dedicatedStationDirectory, dlhw3FileName + @".ini");
                string exPath = Path.Combine(dedicatedStationDirectory, dlhw3FileName + ".ex");
                string dlhwPath = Path.Combine(dedicatedStationDirectory, dlhw3FileName + UserProject.LEGACY_PROJECT_FILE_SUFFIX);
                string hwPath = Path.Combine(dedicatedStationDirectory, dlhw3FileName + ".hw");
                string paraPath = Path.Combine(dedicatedStationDirectory, dlhw3FileName + ".para");

                Guid masterNodeId = GetMasterNodeId(station.Id);
                NodeOperator nodeOperator = GetNodeOperator(masterNodeId);

                // A failure to create the folder restores the earlier name and directory before
                // failing.
                try
                {
                    DirectoryExtension.CreateAndSetEveryone(dedicatedStationDirectory);
                }
                catch (IOException ex)
                {
                    Name = oldProjectName;
                    RootDirectory = oldRootDirectory;
                    return MyResult.Failure("Cannot create directory: " + ex.Message);
                }

                // When the project moves, the old station folder is copied first, so files this
                // method does not write still exist in the new location.
                if (saveFromOneDirectoryToAnother)
                {
                    string oldDedicatedStationDirectoryName = GetDedicatedDirectoryNameForStation(station.StationUiId, oldProjectName);
                    string oldDedicatedStationDirectory = Path.Combine(oldRootDirectory, oldDedicatedStationDirectoryName);
                    string newDedicatedStationDirectoryName = GetDedicatedDirectoryNameForStation(station.StationUiId, Name);
                    string newDedicatedStationDirectory = Path.Combine(RootDirectory, newDedicatedStationDirectoryName);

                    CopyEverythingToNewProjectDirectory(oldDedicatedStationDirectory, oldDedicatedStationDirectoryName, newDedicatedStationDirectory, newDedicatedStationDirectoryName);
                }
                // The backup runs before the .dlhw is overwritten, so it captures the previous
                // state.
                BackupHw3ProjectFile(dlhwPath);

                // Files are written in a fixed order: ini, dlhw, ex, hw, para. The first failure
                // returns, leaving earlier files and earlier stations written and later ones
                // untouched.
                if (!nodeOperator.SaveIniFile(hwcPath).Result)
                {
                    return MyResult.Failure("Saving project failed: " + hwcPath);
                }
                if (!nodeOperator.SaveDlhwFile(dlhwPath).Result)
                {
                    return MyResult.Failure("Saving project failed: " + dlhwPath);
                }
                if (!nodeOperator.SaveExFile(exPath).Result)
                {
                    return MyResult.Failure("Saving project failed: " + exPath);
                }
                if (!nodeOperator.SaveHwFile(hwPath).Result)
                {
                    return MyResult.Failure("Saving project failed: " + hwPath);
                }
                if (!nodeOperator.SaveParaFile(paraPath).Result)
                {
                    return MyResult.Failure("Saving project failed: " + paraPath);
                }
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Lists legacy .ecatproj files that exist. The main module's file sits in
        /// "&lt;projectDir&gt;\&lt;base&gt;_ECAT" with location (0, 0). Each peripheral file sits
        /// in "&lt;projectDir&gt;\ECAT Modules\&lt;base&gt;_ECAT_&lt;n&gt;", and n is the SyncId
        /// used to find the owning module. Each entry's ESI folder is the "ESI" folder beside the
        /// file.
        /// </summary>
        private List<(string, string, SolsaVel.Network.DeviceBase.ModuleBase, int, int)> GetLegacyEcatProjectPathList(
            NodeOperator nodeOperator, string projectDir, string fileNameWithoutExtension)
        {
            string ecatProjectName = fileNameWithoutExtension + UserProject.LEGACY_PROJECT_ECAT_FILE_SUFFIX;
            var result = new List<(string, string, SolsaVel.Network.DeviceBase.ModuleBase, int, int)>();

            // Ecat 主機模組 ecatproj 路徑
            string ecatRootDir = Path.Combine(projectDir, fileNameWithoutExtension + "_ECAT");
            string rootEcatProjectPath = Path.Combine(ecatRootDir, ecatProjectName);
            if (File.Exists(rootEcatProjectPath))
            {
                result.Add((Path.Combine(ecatRootDir, "ESI"), rootEcatProjectPath, nodeOperator.GetMainModuleBase(), 0, 0));
            }

            // Ecat 周邊模組 ecatproj 路徑
            string additionalModuleDir = Path.Combine(projectDir, "ECAT Modules");
            if (Directory.Exists(additionalModuleDir))
            {
                // Folder names are copied into a list before the loop, so the enumeration does not
                // stay open while converters run.
                foreach (var dir in new List<string>(Directory.EnumerateDirectories(additionalModuleDir)))
                {
                    string ecatModuleProjectPath = Path.Combine(dir, ecatProjectName);
                    if (File.Exists(ecatModuleProjectPath))
                    {
                        // The SyncId must be the trailing digits of the folder name. For example,
                        // Demo_ECAT_4 gives 4, while a folder with no trailing number is ignored.
                        if (Regex.Match(dir, fileNameWithoutExtension + @"_ECAT_(\d+)$") is var match
                            && match.Success && int.TryParse(match.Groups[1].Value, out int syncId))
                        {
                            ModuleBase moduleBase = nodeOperator.GetModuleBySyncId(syncId);
                            // A folder whose SyncId matches no current module is skipped.
                            if (moduleBase != null)
                            {
                                // The module's two location numbers are recorded only for error
                                // messages during conversion.
                                nodeOperator.GetModuleLocation(moduleBase, out int b, out int s);
                                result.Add((Path.Combine(dir, "ESI"), ecatModuleProjectPath, moduleBase, b, s));
                            }
                        }
                    }
                }
            }

            return result;
        }

        #endregion

        #endregion

        #region IUserProjectNode

        /// <summary>
        /// A default id returns null at once. Otherwise each station is asked in turn, and the
        /// first non-null operator wins. If no station knows the node, the result is null. The AS,
        /// AH and IFD variants below follow the same rule.
        /// </summary>
        public NodeOperator GetNodeOperator(Guid nodeId) => nodeId == default ? null : _stations.Select(x => x.GetNodeOperator(nodeId)).FirstOrDefault(nodeOperator => nodeOperator != null);
        public NodeOperatorAS GetNodeOperatorAS(Guid nodeId) => nodeId == default ? null : _stations.Select(x => x.GetNodeOperatorAS(nodeId)).FirstOrDefault(nodeOperator => nodeOperator != null);
        public NodeOperatorAH GetNodeOperatorAH(Guid nodeId) => nodeId == default ? null : _stations.Select(x => x.GetNodeOperatorAH(nodeId)).FirstOrDefault(nodeOperator => nodeOperator != null);
        public NodeOperatorIFD GetNodeOperatorIFD(Guid nodeId) => nodeId == default ? null : _stations.Select(x => x.GetNodeOperatorIFD(nodeId)).FirstOrDefault(nodeOperator => nodeOperator != null);

        /// <summary>
        /// An unknown node yields a fresh random station id, which matches no station, so the
        /// directory falls back to the project root and the project Name.
        /// </summary>
        public string GetDedicatedStationDirectoryForNode(Guid nodeId, out string nameOfDedicatedProject)
        {
            Guid stationId = GetStationIdOfNode(nodeId);

            string directoryPath = GetDirectoryPathForStation(stationId, out string dedicatedProjectName);

            nameOfDedicatedProject = dedicatedProjectName;

            return directoryPath;
        }

        /// <summary>
        /// In ProjectManagerMode every station shares the project Name. Otherwise the name is
        /// "&lt;project&gt;_STA_&lt;uiId&gt;", so stationUiId must have a value. For example,
        /// project Demo with uiId 2 gives Demo_STA_2.
        /// </summary>
        private string GetDedicatedDirectoryNameForStation(ulong? stationUiId, string projectName = null)
        {
            if (ProjectInfo.StartupType == AppStartupMethod.ProjectManagerMode)
            {
                return Name;
            }

            if (projectName == null)
            {
                projectName = Name;
            }

            return string.Format("{0}_STA_{1}", projectName, stationUiId.Value);
        }

        /// <summary>
        /// 第一個回傳參數: 為回傳專案目錄; 第二個回傳值: 站台名稱
        /// </summary>
        private string GetDirectoryPathForStation(Guid stationId, out string nameOfDedicatedProject, bool useBufferedDir = false)
        {
            // The buffered root is used while a load has not yet committed its directory.
            string root = useBufferedDir ? RootDirectoryBuffered : RootDirectory;

            if (ProjectInfo.StartupType == AppStartupMethod.ProjectManagerMode)
            {
                nameOfDedicatedProject = Name;
                return root;
            }

            // An unknown station id falls back to the root folder and the project Name, the same
            // as ProjectManagerMode.
            StationBase station = _stations.FirstOrDefault(x => x.Id == stationId);
            if (station == null)
            {
                // 找不到設定為專案本身
                nameOfDedicatedProject = Name;
                return root;
            }

            nameOfDedicatedProject = GetDedicatedDirectoryNameForStation(station.StationUiId);
            return Path.Combine(root, nameOfDedicatedProject);
        }

        /// <summary>
        /// Tuple form of the lookup above: it returns the folder and the dedicated name together.
        /// </summary>
        private (string, string) GetDirectoryPathForStation(Guid stationId, bool useBufferedDir)
        {
            var directoryPath = GetDirectoryPathForStation(stationId, out var fileName, useBufferedDir);
            return (directoryPath, fileName);
        }
        #endregion

        #region IUserProjectState

        /// <summary>
        /// True after construction, false during an ini-based load, and after LoadProject true only
        /// when no ini info was supplied.
        /// </summary>
        public bool CanChangeConnectionSetting { get; private set; }

        /// <summary>
        /// A project counts as loaded whenever it has a non-blank name, whether or not it has been
        /// saved.
        /// </summary>
        public bool HasProjectLoaded => !String.IsNullOrWhiteSpace(Name);

        /// <summary>
        /// 依照「上次存檔時的樣貌」和「目前的樣貌」判斷有無作出任何更動
        /// </summary>
        /// <returns>有需要存檔時為 true; 反之若無更動則為 false</returns>
        public bool NeedToSaveProject()
        {
            // A project without a folder has never been saved, so it always needs saving.
            if (String.IsNullOrWhiteSpace(RootDirectory))
            {
                return true;
            }

            // No baseline text means there is nothing to compare against, so saving is requested.
            if (string.IsNullOrWhiteSpace(_cachedJsonStringForOldProject))
            {
                return true;
            }

            string currentJsonString = ConvertToProjectStructure().GetSerializeProjectString();

            // Any difference between the baseline and the current serialization, or any station
            // reporting changed tags, means a save is needed.
            int jsonStringDiffResult = string.Compare(_cachedJsonStringForOldProject, currentJsonString);

            if (CheckNeedToSaveTag() || jsonStringDiffResult != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A new project with no folder yet reports true, so only a saved project whose file has
        /// since gone missing returns false.
        /// </summary>
        public bool ProjectFileExists()
        {
            // 如果是新專案時尚未有 RootDirectory
            if (string.IsNullOrWhiteSpace(RootDirectory))
            {
                return true;
            }

            return File.Exists(Path.Combine(RootDirectory, Name + UserProject.PROJECT_FILE_SUFFIX));
        }

        /// <summary>
        /// Uses the same tag path as SaveTag. Stations without an HWTagManager never request a
        /// save.
        /// </summary>
        private bool CheckNeedToSaveTag()
        {
            foreach (var station in _stations)
            {
                // 如果 HWTagManager 為 null 先不存檔，等到使用者開啟功能區再去管理
                var dedicatedStationDirectory = GetDirectoryPathForStation(station.Id, out var nameOfDedicatedProject, false);
                var tagPath = Path.Combine(dedicatedStationDirectory, nameOfDedicatedProject + @".tag");
                if (station.HWTagManager != null && station.HWTagManager.CheckNeedToSaveTag(tagPath))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region IUserProjectStation
        #region Common
        /// <summary>
        /// This is the single list bound to the project tree. Stations receive it at creation and
        /// through ProjectTreeManagerFactory, and RedrawProjectTree clears and rebuilds it.
        /// </summary>
        public BindingListEx<SolsaVel.IProjectTreeManager.ProjectTreeCustomNodeBase> ProjectTreeCustomNodeList { get; } = new BindingListEx<SolsaVel.IProjectTreeManager.ProjectTreeCustomNodeBase>();

        /// <summary>
        /// Empty name and directory mean "no project loaded". Assigning RootDirectory also resets
        /// the shared static directories and the log directory. The collection handler is attached
        /// before any station exists, so the first AddStation creates the tree root.
        /// </summary>
        internal UserProjectImpl()
        {
            Name = string.Empty;
            RootDirectory = string.Empty;
            Remarks = string.Empty;
            _stations = new ObservableCollectionEx<StationBase>();
            _stations.CollectionChanged += Stations_CollectionChanged;
            CanChangeConnectionSetting = true;
        }

        /// <summary>
        /// 此專案的名稱
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 存放專案檔在哪一個目錄路徑底下
        /// </summary>
        public string RootDirectory
        {
            get => _rootDirectory;
            // Every committed directory change also replaces the buffered one and tells the
            // logger.
            private set
            {
                _rootDirectory = value;
                _rootDirectoryBuffered = value;
                Log.ChangeDirectory(value);
            }
        }

        /// <summary>
        /// 專案註解
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// 專案本身的版本
        /// </summary>
        public Version Version { get; set; }

        private string RootDirectoryBuffered
        {
            get => _rootDirectoryBuffered;
            set => _rootDirectoryBuffered = value;
        }

        /// <summary>
        /// 使用此方法來修改專案名稱，才會順帶設定專案層級物件的名稱
        /// </summary>
        public void SetNameAndDirectory(string name, string rootDirectory)
        {
            // The directory is set through the setter, so the buffered directory and the log
            // directory follow.
            Name = name;
            RootDirectory = rootDirectory;
        }

        /// <summary>
        /// 重設專案名稱跟存放專案檔的路徑
        /// </summary>
        public void ResetNameAndDirectory()
        {
            // Leaves the project in the "not loaded" state that HasProjectLoaded and
            // NeedToSaveProject check for.
            Name = string.Empty;
            RootDirectory = string.Empty;
        }

        #endregion

        /// <summary>
        /// The station must exist; an unknown id makes station null and the next line throws
        /// NullReferenceException. The same holds for the purchasing list and tag lookups below.
        /// </summary>
        public IHwCommunication GetHwCommunication(Guid stationId, Guid nodeId)
        {
            var station = _stations.FirstOrDefault(x => x.Id == stationId);
            var communication = station.HWCommunicationManager.Get(nodeId);
            return communication;
        }

        public IPurchasingList GetPurchasingList(Guid stationId)
        {
            var station = _stations.FirstOrDefault(x => x.Id == stationId);
            return station.HWPurchasingListManager;
        }

        public IStationTag GetStationTag(Guid stationId)
        {
            StationBase station = _stations.FirstOrDefault(x => x.Id == stationId);
            if (station.HWTagManager == null)
            {
                return null;
            }

            // Returns null both for a station with no tag manager and for a manager that does not
            // implement IStationTag.
            return station.HWTagManager is IStationTag hwTagManager ? hwTagManager : null;
        }

        #region IUserProjectStationFacilityCenter

        /// <summary>
        /// Creates the station for the catalog device, gives it a StationUiId one above the largest
        /// existing one (0 when the list is empty), then adds it and attaches its tree managers.
        /// For example, stations with ids 0 and 3 make the new one 4. A StationUiId set by the
        /// station itself is kept.
        /// </summary>
        public Guid AddStation(int deviceId, Guid stationIdFromFile = default, Guid masterNodeIdFromFile = default)
        {
            var station = CreateStation(stationIdFromFile, deviceId, masterNodeIdFromFile);

            if (station.StationUiId == null)
            {
                station.StationUiId = _stations.Any() ? _stations.Max(x => x.StationUiId) + (ulong)1 : 0;
            }

            // Adding raises CollectionChanged, which makes sure the tree root exists before the
            // factory attaches this station's tree nodes.
            _stations.Add(station);

            // The diagram and external software delegates are read at this moment, so stations
            // added before those properties are set do not get them.
            ProjectTreeManagerFactory.SetProjectManager(station, _stations, ProjectTreeCustomNodeList,
                GetDiagramControlManager,
                ExternalSoftwareHelper);

            return station.Id;
        }

        /// <summary>
        /// An unknown id does nothing. Otherwise the station clears its own content, and removal
        /// then triggers removal of its tree nodes through CollectionChanged.
        /// </summary>
        public void RemoveStation(Guid id)
        {
            var station = _stations.FirstOrDefault(x => x.Id == id);

            if (station == null)
            {
                return;
            }

            station.Clear();
            _stations.Remove(station);
        }

        public List<Guid> GetAllStationId() => _stations.Select(x => x.Id).ToList();
        public string GetStationName(Guid stationId)
        {
            var station = _stations.FirstOrDefault(x => x.Id == stationId);
            // A fixed placeholder name is returned for unknown ids, so callers building log text
            // never get null.
            if (station == null) return "Unknown Station";
            return station.Name;
        }
        
        public Guid GetMasterNodeId(Guid stationId)
        {
            StationBase station = _stations.FirstOrDefault(x => x.Id == stationId);

            // Default means "no such station". GetNodeOperator then returns null for that value.
            return station == null ? default : station.MasterNodeId;
        }

        public Guid GetMasterNodeId(ulong stationUiId)
        {
            StationBase station = _stations.FirstOrDefault(x => x.StationUiId == stationUiId);

            return station == null ? default : station.MasterNodeId;
        }

        /// <summary>
        /// A node that is missing, or not owned by any station, gets a new random Guid rather than
        /// default. That id matches no station, so lookups built on it fall into their "not found"
        /// paths, and each call returns a different value.
        /// </summary>
        public Guid GetStationIdOfNode(Guid nodeId)
        {
            if (nodeId == default)
            {
                return Guid.NewGuid();
            }

            foreach (var station in _stations)
            {
                var allNodeId = station.GetAllNodeId();
                if (allNodeId.Contains(nodeId))
                {
                    return station.Id;
                }
            }

            return Guid.NewGuid();
        }

        /// <summary>
        /// Same contract as GetStationIdOfNode, applied to network ids.
        /// </summary>
        public Guid GetStationIdOfNetwork(Guid networkId)
        {
            if (networkId == default)
            {
                return Guid.NewGuid();
            }

            foreach (var station in _stations)
            {
                if (station.GetAllNetworkId().Contains(networkId))
                {
                    return station.Id;
                }
            }

            return Guid.NewGuid();
        }

        public List<Guid> GetAllMasterNodeId() => _stations.Select(x => x.MasterNodeId).ToList();

        /// <summary>
        /// Empties the list without calling Clear on each station, unlike RemoveStation.
        /// </summary>
        public void ClearAll()
        {
            _stations.Clear();
        }

        public IStationNotify GetStationNotify(Guid stationId)
        {
            // StationBase is returned as its notify interface, or null for an unknown id.
            return _stations.FirstOrDefault(x => x.Id == stationId);
        }

        #endregion


        #region IUserProjectStationFacilityData

        public IEnumerable<Guid> GetAllNetworkIdUnderStation(Guid stationId)
        {
            StationBase station = _stations.FirstOrDefault(x => x.Id == stationId);

            // Unknown stations give an empty list instead of null, so callers can always enumerate
            // the result.
            return station?.GetAllNetworkId() ?? new List<Guid>(0);
        }

        public IEnumerable<Guid> GetAllNodeIdUnderStation(Guid stationId)
        {
            StationBase station = _stations.FirstOrDefault(x => x.Id == stationId);

            return station?.GetAllNodeId() ?? new List<Guid>(0);
        }

        /// <summary>
        /// Node ids are gathered station by station, in list order. No duplicate check is done.
        /// </summary>
        public IEnumerable<Guid> GetAllNodeId()
        {
            var allNodeId = new List<Guid>();

            foreach (var station in _stations)
            {
                var nodeIdList = station.GetAllNodeId();

                allNodeId.AddRange(nodeIdList);
            }

            return allNodeId;
        }

        #endregion



        #region IUserProjectStationFacilityCenter

        // 清除主機及遠端站台的 Force 物件
        public bool CleanAllModuleForceOnOffRestriction(Guid stationId)
        {
            // Clears the force restrictions through the communication object of the station's
            // master node, which the comment above says also covers remote stations.
            var station = _stations.FirstOrDefault(x => x.Id == stationId);
            return station.HWCommunicationManager.Get(station.MasterNode.Id).CleanAllModuleForceOnOffRestriction();
        }

        #endregion

        /// <summary>
        /// The station must exist. Unlike CompileDataExchangeTable below, a missing station here
        /// throws instead of counting as success.
        /// </summary>
        public MyResult CompileHardwareConfiguration(Guid stationId)
        {
            var station = _stations.FirstOrDefault(x => x.Id == stationId);
            return station.CompileHardwareConfiguration();
        }

        public MyResult CompileDataExchangeTable(Guid stationId)
        {
            var station = _stations.FirstOrDefault(x => x.Id == stationId);
            if (null == station)
            {
                // 如果找不到此站台就當作編譯成功，不需採取任何行動
                return MyResult.OK();
            }
            return station.CompileDataExchangeTable();
        }

        #region IUserProjectStationFacilityCenter

        /// <summary>
        /// Reuses a network where one is already there: a station has at most one EtherNetIP
        /// network, which is returned without looking at the block, and one EtherCAT network per
        /// master module id. An unknown station returns null.
        /// </summary>
        public NetworkBase AddNetwork(Guid stationId, BuildingBlock buildingBlock, ProtocolType protocolType)
        {
            StationBase station = GetStationBase(stationId);

            if (station == null)
            {
                return null;
            }

            switch (protocolType)
            {
                case ProtocolType.EtherNetIp:
                    {
                        var network = station.Networks.FirstOrDefault(x => x.Protocol == ProtocolType.EtherNetIp);
                        return network ?? station.AddNetwork(buildingBlock, ProtocolType.EtherNetIp);
                    }

                case ProtocolType.EtherCAT:
                    {
                        var network = station.Networks.OfType<EcatNetwork>()
                            .FirstOrDefault(x => x.MasterNode.ReferenceModule.ModuleId == buildingBlock.ModuleId);
                        return network ?? station.AddNetwork(buildingBlock, ProtocolType.EtherCAT);
                    }

                // Any other protocol throws NotImplementedException.
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Unknown stations or networks are ignored. For EtherNetIP, removal also clears the
        /// EtherNetIP data from every communication module's fieldbus. Any other protocol throws
        /// NotImplementedException after the network has already been removed from the station.
        /// </summary>
        public void RemoveNetwork(Guid stationId, Guid networkId)
        {
            StationBase station = GetStationBase(stationId);

            if (station == null)
            {
                return;
            }

            var network = station.Networks.FirstOrDefault(x => x.Id == networkId);
            if (network == null)
            {
                return;
            }

            station.Networks.Remove(network);

            if (network.Protocol == ProtocolType.EtherNetIp)
            {
                if (network is EipNetwork eipNetwork)
                {
                    eipNetwork.MasterNode.CommunicationModuleBaseList
                        .ForEach(x =>
                        {
                            ClearEtherNetIp(x.FieldBus);
                        });
                }
            }

            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The network must exist: an unknown id gives a random station id, GetStationBase returns
        /// null, and the next call throws NullReferenceException.
        /// </summary>
        public NetworkBase GetNetwork(Guid networkId)
        {
            var stationId = GetStationIdOfNetwork(networkId);

            return GetStationBase(stationId).Networks.FirstOrDefault(x => x.Id == networkId);
        }

        /// <summary>
        /// Uses the same matching as AddNetwork, so it tells whether AddNetwork would reuse a
        /// network or create a new one.
        /// </summary>
        public bool HasAnyNetwork(Guid stationId, BuildingBlock block, ProtocolType protocolType)
        {
            StationBase station = GetStationBase(stationId);

            if (station == null)
            {
                return false;
            }

            switch (protocolType)
            {
                case ProtocolType.EtherNetIp:
                    return station.Networks.FirstOrDefault(x => x.Protocol == ProtocolType.EtherNetIp) != null;

                case ProtocolType.EtherCAT:
                    return station.Networks.OfType<EcatNetwork>()
                        .Any(x => x.MasterNode.ReferenceModule.ModuleId == block.ModuleId);

                default:
                    throw new NotImplementedException();
            }
        }

        #endregion

        #region IUserProjectStationFacilityData

        /// <summary>
        /// Returns the live list itself, so changes made through it raise the same tree updates as
        /// AddStation and RemoveStation.
        /// </summary>
        public ObservableCollectionEx<StationBase> GetStationBases() => _stations;

        public IReadOnlyList<ModuleBase> GetModuleBaseListWhenModuleIsInUsed()
        {
            var moduleBaseList = new List<ModuleBase>();
            foreach (var station in _stations)
            {
                // Modules from every station are concatenated with no deduplication.
                moduleBaseList.AddRange(station.GetAllModuleBases());
            }

            return moduleBaseList;
        }

        /// <summary>
        /// Walks every module of every station and collects each description-file device once: the
        /// module's DDF device, the IODD devices of known IO-Link devices on an AS04 master, the
        /// DDF of an AsFFTP01 function card, and the EDS and ESI devices. Duplicates are found by
        /// each kind's identity fields.
        /// </summary>
        public List<IDevice> GetUniqueListWhenModuleIsInUsed()
        {
            #region Method: 重複設備檢查
            var devices = new List<IDevice> { };

            bool IsFileHaveBeenAdded(FileTypeCode fileTypeCode, IDevice device)
            {
                // An empty list cannot contain a duplicate.
                if (!devices.Any())
                {
                    return false;
                }

                // Each kind is compared only with entries of the same interface. A device that
                // does not implement the interface for the given code is reported as not yet
                // added.
                switch (fileTypeCode)
                {
                    case FileTypeCode.DDF:
                        {
                            if (!(device is IDdfDevice deviceDdf))
                            {
                                break;
                            }

                            foreach (var x in devices.OfType<IDdfDevice>())
                            {
                                // DDF identity is product class plus product code.
                                if (x.ProdClass == deviceDdf.ProdClass && x.ProdCode == deviceDdf.ProdCode)
                                {
                                    return true;
                                }
                            }

                            break;
                        }
                    case FileTypeCode.EDS:
                        {
                            if (!(device is IEdsDevice deviceEds))
                            {
                                break;
                            }

                            foreach (var x in devices.OfType<IEdsDevice>())
                            {
                                // EDS identity needs all five fields to match, so the same product
                                // with a different minor revision counts as a separate device.
                                if (x.MajRev == deviceEds.MajRev
                                    && x.MinRev == deviceEds.MinRev
                                    && x.ProdCode == deviceEds.ProdCode
                                    && x.ProdType == deviceEds.ProdType
                                    && x.VendCode == deviceEds.VendCode)
                                {
                                    return true;
                                }
                            }

                            break;
                        }

                    case FileTypeCode.IODD:
                        {
                            if (!(device is IIoddDevice deviceIodd))
                            {
                                break;
                            }

                            foreach (var x in devices.OfType<IIoddDevice>())
                            {
                                // IODD identity is vendor id, device id and version.
                                if (x.VendorId == deviceIodd.VendorId && x.DeviceId == deviceIodd.DeviceId && x.Version == deviceIodd.Version)
                                {
                                    return true;
                                }
                            }

                            break;
                        }

                    case FileTypeCode.ESI:
                        {
                            if (!(device is IEsiDevice deviceEsi))
                            {
                                break;
                            }

                            foreach (var x in devices.OfType<IEsiDevice>())
                            {
                                // ESI identity is vendor id, product code and revision number.
                                if (x.VendorId == deviceEsi.VendorId && x.ProductCode == deviceEsi.ProductCode && x.RevisionNo == deviceEsi.RevisionNo)
                                {
                                    return true;
                                }
                            }

                            break;
                        }
                }

                return false;
            }
            #endregion

            // 搜尋所有 Node，找出用到的清單
            IDdfDevice ddfDevice = null;
            As04Sil masterAs04Sil;
            IEnumerable<IOLinkDeviceBase> ddfInfoList;
            IOLinkDeviceIsKnown ag;
            IoddDevice ioddDevice = null;
            IEdsDevice edsDevice = null;
            IEsiDevice esiDevice = null;
            foreach (var station in _stations)
            {
                foreach (var node in station.GetAllModuleBases())
                {
                    if (node.FieldBus.HardwareConfiguration != null)
                    {
                        // Every module with a hardware configuration contributes its DDF device
                        // first.
                        ddfDevice = node.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device;
                        if (IsFileHaveBeenAdded(FileTypeCode.DDF, ddfDevice) == false)
                        {
                            devices.Add(ddfDevice);
                        }

                        #region AS04 IOLink
                        masterAs04Sil = node.FieldBus.HardwareConfiguration as As04Sil;
                        if (masterAs04Sil != null)
                        {
                            // Only devices in IO-Link mode are considered. If there are none,
                            // continue moves on to the next module, so the function-card,
                            // EtherNetIP and EtherCAT checks below are skipped for that AS04
                            // module.
                            ddfInfoList = masterAs04Sil.IoLinkMaster.DeviceList.Where(x => x.OperatingMode == OperatingMode.IOLink_mode);
                            if (!ddfInfoList.Any())
                            {
                                continue;
                            }

                            foreach (var ddfInfo in ddfInfoList)
                            {
                                // Only devices of type IOLinkDeviceIsKnown become IODD entries,
                                // built from their version, vendor, device and product ids.
                                ag = ddfInfo as IOLinkDeviceIsKnown;
                                if (ag != null)
                                {
                                    ioddDevice = new IoddDevice(ag.Version, ag.VendorId, ag.DeviceId, ag.ProductId);
                                    if (IsFileHaveBeenAdded(FileTypeCode.IODD, (IDevice)ioddDevice) == false)
                                    {
                                        devices.Add(ioddDevice);
                                    }
                                }
                            }
                        }
                        #endregion

                        // The function card's DDF device is added through the same duplicate check
                        // as the module's own.
                        if (node.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.AsFFTP01 != null)
                        {
                            ddfDevice = node.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.AsFFTP01.DdfInfo.Basic.Device;
                            if (IsFileHaveBeenAdded(FileTypeCode.DDF, ddfDevice) == false)
                            {
                                devices.Add(ddfDevice);
                            }
                        }
                    }

                    if (node.FieldBus.EtherNetIp != null)
                    {
                        // A module with EtherNetIP data adds its EDS identity.
                        edsDevice = node.FieldBus.EtherNetIp.EdsInfo.Basic.Device;
                        if (IsFileHaveBeenAdded(FileTypeCode.EDS, edsDevice) == false)
                        {
                            devices.Add(edsDevice);
                        }
                    }

                    if (node.FieldBus.EtherCat != null)
                    {
                        // A module with EtherCAT data adds its ESI identity.
                        esiDevice = node.FieldBus.EtherCat.DeviceInfo.EsiDevice;
                        if (IsFileHaveBeenAdded(FileTypeCode.ESI, esiDevice) == false)
                        {
                            devices.Add(esiDevice);
                        }
                    }
                }
            }


            return devices;
        }

        /// <summary>
        /// The station must exist. Every node id in it is checked, and nodes with no operator are
        /// skipped.
        /// </summary>
        public bool ExistedForceDevice(Guid stationId)
        {
            var station = _stations.FirstOrDefault(x => x.Id == stationId);

            foreach (var node in station.GetAllNodeId())
            {
                NodeOperator nodeOperator = station.GetNodeOperator(node);

                if (nodeOperator != null && nodeOperator.ExistedForceDevice())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Chooses the station class by the catalog's series for the device: AH and EH both get
        /// Station_AH, then AS, then IFD. Every class receives the same message service, directory
        /// callback, tree node list and master node id. Any other series throws
        /// NotImplementedException.
        /// </summary>
        private StationBase CreateStation(Guid stationId, int deviceId, Guid masterNodeIdFromFile)
        {
            switch (DiaReader.GetDeviceType(deviceId))
            {
                case RoughProductSeries.AH:
                case RoughProductSeries.EH:
                    var ahStation = new Station_AH(stationId, deviceId,
                        MessageBoxService.Instance,
                        GetDirectoryPathForStation,
                        ProjectTreeCustomNodeList,
                        masterNodeIdFromFile);
                    // Gives the master node the tag manager, device-range and operation rules of PelreLin.DranoVel.Station's AH station.
                    new PelreLin.DranoVel.Station.SolsaVelStation_AH(ahStation, MessageBoxService.Instance);
                    return ahStation;

                case RoughProductSeries.AS:
                    var asStation = new Station_AS(stationId, deviceId,
                        MessageBoxService.Instance,
                        GetDirectoryPathForStation,
                        ProjectTreeCustomNodeList,
                        masterNodeIdFromFile);
                    // Gives the master node the device-range rule of its CPU (PelreLin.DranoVel.Station's rules).
                    new PelreLin.DranoVel.Station.SolsaVelStationView(asStation, MessageBoxService.Instance);
                    return asStation;

                case RoughProductSeries.IFD:
                    return new Station_IFD(stationId, deviceId,
                        MessageBoxService.Instance,
                        GetDirectoryPathForStation,
                        ProjectTreeCustomNodeList,
                        masterNodeIdFromFile);

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Null for an unknown id. Some callers check for that, and others dereference the result
        /// directly.
        /// </summary>
        private StationBase GetStationBase(Guid stationId) => _stations.FirstOrDefault(x => x.Id == stationId);

        #endregion

        #endregion

        #region UI

        #region Diagram Control Manager

        /// <summary>
        /// 設定此物件後當開啟 Diagram 時會自動把對應的方法帶入至 project tree manager
        /// </summary>
        public Func<DiagramControlManager> GetDiagramControlManager { get; set; }

        /// <summary>
        /// Read once per station, when AddStation hands it to the tree manager factory.
        /// </summary>
        public IExternalSoftwareHelper ExternalSoftwareHelper { get; set; }

        #endregion

        /// <summary>
        /// Rebuilds the whole tree: clear the list, add the root node, let each station's hardware,
        /// EIP and EtherCAT tree managers redraw, then reset the bindings once so the bound view
        /// refreshes a single time.
        /// </summary>
        public void RedrawProjectTree()
        {
            ProjectTreeCustomNodeList.Clear();

            CreateProjectTreeRootNode();

            foreach (var station in _stations)
            {
                station.HWProjectTreeManager?.Redraw();
                station.EipProjectTreeManager?.Redraw();
                station.EcatProjectTreeManager?.Redraw();
            }

            ProjectTreeCustomNodeList.ResetBindings();
        }

        private void RemoveStation(RemovedStationEventArgs args)
        {
            // ToList takes a snapshot first, because removing items from the list while
            // enumerating it would throw.
            foreach (var projectTreeCustomNodeBase in
            ProjectTreeCustomNodeList.OfType<StationProjectTreeCustomNodeBase>()
                .Where(x => x.StationId == args.StationId)
                .ToList())
            {
                ProjectTreeCustomNodeList.Remove(projectTreeCustomNodeBase);
            }
        }

        /// <summary>
        /// Only Add and Remove are handled. Add makes sure the root node exists, and Remove drops
        /// the removed stations' nodes. Any other action leaves the tree untouched.
        /// </summary>
        private void Stations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    CreateProjectTreeRootNode();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (StationBase station in e.OldItems)
                    {
                        RemoveStation(new RemovedStationEventArgs(station.Id));
                    }
                    break;
            }
        }

        private void CreateProjectTreeRootNode()
        {
            // The root is created only once. Later calls find it and leave it, including the click
            // handler attached below.
            var node = ProjectTreeCustomNodeList.Where(x => x is RootProjectTreeCustomNode).FirstOrDefault();
            if (node == null)
            {
                // The label comes from the project name at the time of creation. The node is
                // inserted at index 0 so it stays first.
                node = new RootProjectTreeCustomNode(UserProject.Name);
                ProjectTreeCustomNodeList.Insert(0, node);
                ((RootProjectTreeCustomNode)node).Notify_BarButtonClick = (RootBarButtonActionType actionType) =>
                {
                    switch (actionType)
                    {
                        case RootBarButtonActionType.Remove_All_Controller:
                            if (EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation)
                            {
                                var dialogResult =
                                    MyRestrictMessageBox.ShowDialog(Message.RemoveAllStationConfirm, Common.Confirm, MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                                if (dialogResult == DialogResult.No)
                                {
                                    return;
                                }
                            }

                            // GetAllStationId returns a new list, so removing stations inside the
                            // loop does not disturb the iteration.
                            foreach (Guid stationId in UserProject.Station.GetAllStationId())
                            {
                                UserProject.Station.RemoveStation(stationId);
                            }

                            break;
                        case RootBarButtonActionType.Open_Project_Folder:
                            // Opens the project's root folder through the shell.
                            System.Diagnostics.Process.Start(UserProject.RootDirectory);
                            break;
                    }
                };
            }
        }
        #endregion

        #region FieldBus

        /// <summary>
        /// The fieldbus is used through its IClearFieldBus interface, and a null fieldbus is
        /// ignored by the null-conditional call.
        /// </summary>
        internal static void ClearEtherNetIp(FieldBus fieldBus)
        {
            IClearFieldBus clearFieldBus = fieldBus;
            clearFieldBus?.ClearEtherNetIp();
        }
        #endregion
    }
}
