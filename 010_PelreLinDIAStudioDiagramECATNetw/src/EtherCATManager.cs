/*
 * Adapts the EtherCAT network editor to the host framework. An EtherCATModel holds the network and
 * project data, an EtherCATManager_View supplies the control and editor, and most instance members
 * forward straight to one of the two. The constructor wires them together by giving each delegates
 * back into this class. It also relays the model's CoE upload and download requests out through
 * this class's events and points the network at the bundled ENI builder executable. The static
 * members validate and install the single customized setting file: they parse it, rewrite its
 * ReferenceSetting paths, copy the referenced files into the description folder and reload the
 * reader.
 */
using System;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Adapter;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Obledex.Diagram.IControlManager;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.EtherCAT;
using SolsaVel.Define.Project;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Parser.DeltaECAt;
using SolsaVel.Network.Structure;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.Communication;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using PelreLin.DIAStudio.NetworkView.EcatProjectTreeManager;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.Windows.Forms;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using PelreLin.DIAStudio.EtherCATComponentAdapter.Database;
using Ecat = PelreLin.DranoVel.Network.EtherCAT;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter
{
    public class EtherCATManager : IEtherCATAdapter
    {
        public event Action OnDiagramControlSelectionChanged;
        /// <summary>
        /// The model's UploadCoE requests are answered by this event's handler; with no subscriber
        /// the model gets null back.
        /// </summary>
        public event Func<CoECommunicationInfos, CoECommunicationInfos> UploadCoE;
        public event Action<CoECommunicationInfos> DownloadCoE;

        /// <summary>
        /// Null when built with the parameterless constructor; ChangeMasterModuleType needs it set.
        /// </summary>
        private readonly IEtherCATResource _resource;
        private readonly EtherCATModel _ecatModel;
        private readonly EtherCATManager_View _v;

        public EtherCATManager()
            : this(null)
        {
        }

        public EtherCATManager(IEtherCATResource resource)
        {
            _resource = resource;
            // Runs before the model is created, so logging, message boxes and splash screens used
            // while the model is built already go through providers bound to this resource.
            RedirectSomeGlobalServices();

            // The model gets a delegate rather than the view because _v is created afterwards. The
            // delegate reads _v only when called, so the model must not ask for the diagram
            // control manager during its own construction.
            _ecatModel = new EtherCATModel(resource)
            {
                GetDiagramControlManager = GetDiagramControlManager
            };
            _ecatModel.DownloadCoE += downloadData =>
            {
                DownloadCoE?.Invoke(downloadData);
            };
            _ecatModel.UploadCoE += uploadData => UploadCoE?.Invoke(uploadData);

            // The ENI builder is looked for under ThirdPartyExe\ENIBuilder below the application's
            // base directory; for a base directory D the path becomes
            // D\ThirdPartyExe\ENIBuilder\EniBuilder.exe.
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            var fullName = Path.Combine(dir, "ThirdPartyExe", "ENIBuilder", "EniBuilder.exe");
            _ecatModel.Network.SetEniBUilderExePath(fullName);

            // The view gets callbacks into this class to reach the model's tree manager, station
            // id and network without holding the model. It reports selection changes back through
            // NetworkView_OnDiagramControlSelectionChanged, which re-raises them to this class's
            // subscribers.
            _v = new EtherCATManager_View(resource, _ecatModel.UiParameters)
            {
                OnDiagramControlSelectionChanged = NetworkView_OnDiagramControlSelectionChanged,
                GetEcatProjectTreeManager = GetEcatProjectTreeManager,
                GetStationId = GetStationId,
                GetNetwork = GetNetwork
            };
        }

        public Control View => _v.View;

        public IEdit Editor => _v.Editor;

        public PelreLin.DranoVel.EtherCATComponentAdapter.IEtherCATCommunication Communication => _ecatModel?.Communication;

        public IEventManager EventManager => _ecatModel?.EventManager;

        public IEnumerable<DeviceInfo> DeviceStream => _ecatModel?.GetDeivceStreamInOrder();

        /// <summary>
        /// Comparing with true turns a missing model into false.
        /// </summary>
        public bool HasDisableAllSlaveWhileDownloading => _ecatModel?.HasDisableAllSlaveWhileDownloading == true;

        public Guid NetworkId => _ecatModel.Network.Id;

        /// <summary>
        /// Validates without installing anything. errorMessages is bound to the list before any
        /// check, so callers always get a non-null sequence holding at most one message. files is
        /// enumerated twice: once to count and once for the first entry.
        /// </summary>
        public static bool CheckEtherCATCustomizedSettings(IEnumerable<string> files,
            out IEnumerable<string> errorMessages)
        {
            var list = new List<string>();
            errorMessages = list;

            // More than one file fails at once. Zero files pass this test and then fail on the
            // empty path below, giving "Invalid file path: " with nothing after it.
            if (files.Count() > 1)
            {
                list.Add("The EtherCAT customized setting file should be one file.");
                return false;
            }

            string filePath = files.FirstOrDefault();
            if (string.IsNullOrEmpty(filePath))
            {
                list.Add("Invalid file path: " + filePath);
                return false;
            }

            string fullPath = Path.GetFullPath(filePath);
            if (!File.Exists(fullPath))
            {
                list.Add("File not found: " + filePath);
                return false;
            }

            // The parsed setting is discarded here; only whether parsing succeeded matters.
            MyResult<IObledexEtherCAT> r = DeltaEtherCATParser.GetDeltaEtherCAT(fullPath);
            if (!r.Result)
            {
                list.Add("Parsing " + fullPath + " failed: " + r.ErrorMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the same checks as CheckEtherCATCustomizedSettings for a single path, but returns
        /// the parsed setting on success instead of a flag and a message list.
        /// </summary>
        public static MyResult<IObledexEtherCAT> CheckEtherCATCustomizedSetting(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return MyResult<IObledexEtherCAT>.Failure("Invalid file path: " + filePath);
            }

            string fullPath = Path.GetFullPath(filePath);
            if (!File.Exists(fullPath))
            {
                return MyResult<IObledexEtherCAT>.Failure("File not found: " + filePath);
            }

            MyResult<IObledexEtherCAT> r = DeltaEtherCATParser.GetDeltaEtherCAT(fullPath);
            if (!r.Result)
            {
                return MyResult<IObledexEtherCAT>.Failure("Parsing " + fullPath + " failed: " + r.ErrorMessage);
            }

            return r;
        }

        /// <summary>
        /// Installs the customized setting file and accepts at most one. For each file it parses
        /// it, checks its master devices against masterDevices and rewrites the ReferenceSetting
        /// paths through UpdateReferenceSettingPath, which saves the rewritten XML to the reader's
        /// path. It then copies each referenced file and finally reloads the reader. An empty
        /// sequence skips the loop, still reloads, and returns OK with a null value.
        /// </summary>
        public static MyResult<IObledexEtherCAT> UpdateEtherCATCustomizedSetting(IEnumerable<string> files)
        {
            if (files.Count() > 1)
                return MyResult<IObledexEtherCAT>.Failure("The EtherCAT customized setting file should be one file.");

            // <prodCode, settingFilePath>
            Dictionary<uint, string> masterDevices = new Dictionary<uint, string>();
            IObledexEtherCAT result = null;
            foreach (string x in files)
            {
                string filePath = Path.GetFullPath(x);
                if (!File.Exists(filePath))
                {
                    return MyResult<IObledexEtherCAT>.Failure("File not found");
                }

                MyResult<IObledexEtherCAT> r = DeltaEtherCATParser.GetDeltaEtherCAT(filePath);
                if (!r.Result)
                {
                    return MyResult<IObledexEtherCAT>.Failure(r.ErrorMessage);
                }

                result = r.ReturnValue;

                foreach (IMasterDevice ma in result.MasterDevices)
                {
                    if (masterDevices.ContainsKey(ma.ProdCode))
                    {
                        return MyResult<IObledexEtherCAT>.Failure("The master is duplecated.");
                    }
                }

                // Rewrites the file's ReferenceSetting entries and fills r2 with the
                // source-to-destination copies that the rewritten entries now point at.
                var r1 = UpdateReferenceSettingPath(x, out var r2);
                foreach (var r3 in r2)
                {
                    // Each destination folder is created before its copy. The first copy that
                    // fails ends the call with that error, and files copied before it stay where
                    // they are.
                    Path.GetDirectoryName(r3.Destination).CreateAndSetEveryone();
                    var r4 = FileExtension.CopyAndSetFileNotReadOnly(r3.Source, r3.Destination, true);
                    if (!r4.Result)
                        return MyResult<IObledexEtherCAT>.Failure(r4.ErrorMessage);
                }
            }

            // Reached only after every copy succeeded, so the reader reloads with the rewritten
            // file and all its referenced files in place.
            ObledexEtherCATReader.Reload();

            return MyResult<IObledexEtherCAT>.OK(result);
        }

        public static void ImportAttachedFolder(string esiDirPath)
        {
            DiaReader.ImportEsiFilesForEcatBuilderProject(esiDirPath);
        }

        public (MyResult, bool) CheckTopologyIsInorderAndAskReorder()
        {
            return _ecatModel.CheckTopologyIsInorderAndAskReorder();
        }

        public IEnumerable<(string esiFileName, string deviceType)> GetUniqueListWhenModuleIsInUsed()
        {
            return _ecatModel.GetUniqueListWhenModuleIsInUsed();
        }

        public MyResult Compile()
        {
            return _ecatModel.Network.Compile();
        }

        /// <summary>
        /// errorMessages is bound before compiling, so it is non-null and stays empty when
        /// compilation succeeds; entries are collected only from a failed compile.
        /// </summary>
        public bool Compile(out IEnumerable<(ErrorListItemType, string)> errorMessages)
        {
            var messageTmp = new List<(ErrorListItemType type, string message)>();
            errorMessages = messageTmp;

            var result = _ecatModel.Network.Compile(out var errorInfo);
            if (result == false)
            {
                foreach (var info in errorInfo)
                {
                    var level = info.level;
                    var log = info.message;
                    // Only Error and Warning levels are mapped to error-list entries; entries at
                    // any other level are dropped.
                    switch (level)
                    {
                        case SolsaVel.Define.Enum.Level.Error:
                            messageTmp.Add((ErrorListItemType.Error, log));
                            break;
                        case SolsaVel.Define.Enum.Level.Warning:
                            messageTmp.Add((ErrorListItemType.Warning, log));
                            break;
                    }
                }
            }

            return result;
        }

        public IEnumerable<DeviceInfo> GetDeivceStreamInOrder()
        {
            return _ecatModel?.GetDeivceStreamInOrder();
        }

        public void ChangeLanguage(int lcid)
        {
            _v.ChangeLanguage(lcid);
        }

        /// <summary>
        /// 供 Framework 呼叫
        /// </summary>
        /// <param name="status">true: 連線網路, false: 離線</param>
        public void OnlineChange(bool status)
        {
            // Only containers that are direct children of View are visited, and only those whose
            // diagram view is a UserControl_ECAT_NetworkView are switched; others are skipped.
            if (status)
            {
                var userControlEcatNetworkViewContainers =
                    _v.View.Controls.OfType<UserControl_ECAT_NetworkViewContainer>();
                foreach (var control in userControlEcatNetworkViewContainers)
                {
                    if (control.GetDiagramViewBase() is UserControl_ECAT_NetworkView view)
                    {
                        view.Online();
                    }
                }
            }
            else
            {
                var userControlEcatNetworkViewContainers =
                    _v.View.Controls.OfType<UserControl_ECAT_NetworkViewContainer>();
                foreach (var control in userControlEcatNetworkViewContainers)
                {
                    if (control.GetDiagramViewBase() is UserControl_ECAT_NetworkView view)
                    {
                        view.Offline();
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the same online module info to every network view, found the same way as in
        /// OnlineChange.
        /// </summary>
        public void UpdateOnlineResult(OnlineModuleInfo onlineModuleInfo)
        {
            var userControlEcatNetworkViewContainers =
                _v.View.Controls.OfType<UserControl_ECAT_NetworkViewContainer>();
            foreach (var control in userControlEcatNetworkViewContainers)
            {
                if (control.GetDiagramViewBase() is UserControl_ECAT_NetworkView view)
                {
                    view.UpdateOnlineResult(onlineModuleInfo);
                }
            }
        }

        public bool Save(string fullPath)
        {
            return _ecatModel.Save(fullPath);
        }

        public bool Load(string fullPath)
        {
            // Uses isUpload = true and useAlternativeLzma = false.
            return _ecatModel.Load(fullPath, true, false);
        }
        
        public bool Load(string fullPath, bool isUpload, bool useAlternativeLzma)
        {
            return _ecatModel.Load(fullPath, isUpload, useAlternativeLzma);
        }

        public bool IsProjectModified()
        {
            return _ecatModel.IsProjectModified();
        }

        public void SaveIoMapping(Dictionary<Guid, List<(ulong, ulong, uint, string, string)>> ioMappings)
        {
            _ecatModel.SaveIoMapping(ioMappings);
        }

        public void LoadIoMapping(ref Dictionary<Guid, List<(ulong, ulong, uint, string, string)>> ioMappings)
        {
            _ecatModel.LoadIoMapping(ref ioMappings);
        }

        /// <summary>
        /// On failure, returns null and sets message to the network's error; on success message
        /// stays empty. The false argument is passed through to the network unchanged.
        /// </summary>
        public Dictionary<int, Ecat.EcatTagInfo> GenerateEcatTagInfosBySecName(out string message)
        {
            message = string.Empty;
            var r = _ecatModel.Network.GenerateEcatTagInfosBySecName(false);
            if (!r.Result)
            {
                message = r.ErrorMessage;
                return null;
            }

            return r.ReturnValue;
        }

        public void ClearAllNodes()
        {
            _ecatModel.Network.Clear();
        }

        public void ChangeMasterUserDefineName(string newName)
        {
            _ecatModel.Network.MasterNode.UserDefinedName = newName;
        }

        public void ChangeMasterNodeName(string newName)
        {
            _ecatModel.Network.MasterNode.DeviceName = newName;
        }

        /// <summary>
        /// Writes to the resource, so this needs the constructor that received a non-null resource.
        /// </summary>
        public void ChangeMasterModuleType(EtherCATMasterModuleType etherCATMasterModuleType)
        {
            _resource.EtherCATMasterModuleType = etherCATMasterModuleType;
        }

        /// <summary>
        /// Disposes the model before the view.
        /// </summary>
        public void Dispose()
        {
            _ecatModel.Dispose();
            _v.Dispose();
        }

        /// <summary>
        /// Rewrites every ReferenceSetting element so it points at ./DeviceSetting/ plus its file
        /// name, and lists the copies needed under the Delta EtherCAT description folder. Relative
        /// entries resolve against the setting file's own folder. The rewritten document is saved
        /// to the reader's path, not back over the source.
        /// </summary>
        private static MyResult UpdateReferenceSettingPath(string sourceCustomizedSettingPath, out List<FileToCopy> copies)
        {
            const string deviceSettingRootPath = "./DeviceSetting/";
            string dir = Path.GetDirectoryName(sourceCustomizedSettingPath);
            var xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.Load(sourceCustomizedSettingPath);
            var xmlNodes = xmlDoc.DocumentElement.SelectNodes("//ReferenceSetting");
            copies = new List<FileToCopy>();
            foreach (System.Xml.XmlNode xmlNode in xmlNodes)
            {
                string innterText = xmlNode.InnerText;
                string targetPath =
                    Path.Combine(ProjectInfo.DESCRIPTION_PATH_DELTA_ETHERCAT, "DeviceSetting", Path.GetFileName(innterText));
                string xmlText = deviceSettingRootPath + Path.GetFileName(innterText);

                string fullDeviceSettingPath = string.Empty;
                if (Path.IsPathRooted(innterText))
                {
                    fullDeviceSettingPath = Path.GetFullPath(innterText);
                }
                else
                {
                    fullDeviceSettingPath = Path.GetFullPath(Path.Combine(dir, innterText));
                }

                // The same source referenced twice reuses its first destination, so it is copied
                // once and both elements name the same file.
                if (copies.Any(x => x.Source == fullDeviceSettingPath))
                {
                    targetPath = copies.First(x => x.Source == fullDeviceSettingPath).Destination;
                    xmlText = deviceSettingRootPath + Path.GetFileName(targetPath);
                }
                else if (copies.Any(x => Path.GetFileNameWithoutExtension(x.Destination) == Path.GetFileNameWithoutExtension(targetPath) &&
                                    x.Source != fullDeviceSettingPath))
                {
                    // rename it
                    var hash = copies.Where(x => Path.GetFileNameWithoutExtension(x.Destination).StartsWith(Path.GetFileNameWithoutExtension(targetPath)))
                        .Select(x => Path.GetFileNameWithoutExtension(x.Destination).TrimStart(Path.GetFileNameWithoutExtension(targetPath)).TrimStart("_")).ToHashSet();
                    // A different source whose name clashes with an existing destination gets a
                    // random suffix that avoids the suffixes already taken. Names are compared
                    // without extension, so io.xml and io.bin clash too. For example, a/io.xml
                    // then b/io.xml gives DeviceSetting/io.xml and then DeviceSetting/io_Ab3x.xml.
                    // Four characters are tried first, then five; if both fail, the call fails
                    // before anything is saved.
                    string suffix = GenerateRandomString(hash, 4);
                    if (string.IsNullOrEmpty(suffix))
                        suffix = GenerateRandomString(hash, 5);
                    if (string.IsNullOrEmpty(suffix))
                    {
                        return MyResult.Failure("Allocating new file name failed.");
                    }

                    string newFileName = Path.GetFileNameWithoutExtension(targetPath) + "_" + suffix + Path.GetExtension(targetPath);
                    targetPath = Path.Combine(Path.GetDirectoryName(targetPath), newFileName);
                    xmlText = deviceSettingRootPath + newFileName;
                }

                // Only the first occurrence of a source adds a copy entry; repeats just have their
                // element text rewritten.
                if (!copies.Any(x => x.Source == fullDeviceSettingPath))
                {
                    copies.Add(new FileToCopy(fullDeviceSettingPath, targetPath));
                }
                xmlNode.InnerText = xmlText;
            }

            // Reached only when every element got a name; XmlDocument.Save replaces whatever file
            // is at the reader's path.
            xmlDoc.Save(ObledexEtherCATReader.FullPath);
            return MyResult.OK();
        }

        /// <summary>
        /// Makes up to ten attempts, each drawing length characters from the 62 letters and digits.
        /// Returns the first string not in existingStrings, or an empty string when all ten
        /// collide; with length 4 there are 62^4 = 14,776,336 possible strings.
        /// </summary>
        private static string GenerateRandomString(HashSet<string> existingStrings, int length)
        {
            Random random = new Random();
            for (int i = 0; i < 10; i++)
            {
                string randomString = new string(Enumerable.Repeat("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length)
                    .Select(s => s[random.Next(s.Length)]).ToArray());

                if (!existingStrings.Contains(randomString))
                {
                    return randomString;
                }
            }

            return string.Empty;
        }

        private static void WaitUntilDbInitialized()
        {
            // Polls until the database reports that initialization is complete, and throws once
            // 300,000 ms (five minutes) pass without that.
            const int timeout = 300_000;
            if (!SpinWait.SpinUntil(() => DatabaseEnvironmentManager.IsInitializationComplete, timeout))
                throw new InvalidOperationException("ESI library initialization is taking too long");
        }

        private IDiagramControlManager GetDiagramControlManager()
        {
            return _v.GetDiagramControlManager();
        }

        private EcatProjectTreeManager GetEcatProjectTreeManager()
        {
            return _ecatModel.EcatProjectTreeManager;
        }

        private Guid GetStationId()
        {
            return _ecatModel.StationId;
        }

        private PelreLin.DranoVel.Network.EtherCAT.Network GetNetwork()
        {
            return _ecatModel.Network;
        }

        private void NetworkView_OnDiagramControlSelectionChanged()
        {
            OnDiagramControlSelectionChanged?.Invoke();
        }

        /// <summary>
        /// Points the static logger, message-box and splash-screen providers at shared singletons
        /// bound to this resource; constructing another manager attaches its resource to the same
        /// instances.
        /// </summary>
        private void RedirectSomeGlobalServices()
        {
            LoggerAdapter.Instance.AttachResource(_resource);
            Log.SetProvider(LoggerAdapter.Instance);
            MessageBoxShower.Instance.AttachResource(_resource);
            SplashScreenShower.Instance.AttachResource(_resource);
            MyRestrictMessageBox.SetProvider(MessageBoxShower.Instance);
            MySplashScreenManager.SetProvider(SplashScreenShower.Instance);
        }
    }
}
