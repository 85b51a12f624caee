/*
 * Holds a project's devices and moves them between memory, the project's XML file and the
 * Project_Project model. Loading goes through LoadXml or LoadProjectStructure, which create each
 * device from its product class, code and version and add it to the item collection. Each addition
 * runs through Items_CollectionChanged, which hooks the device's change events and marks the
 * project modified. Saving goes through Save or GetLatestProject: both clear and rebuild the
 * per-device folders under Directory, write each device's file there, and prune stale SCM data.
 * File writes are serialized through a named mutex. An Init overload must run first, so that
 * collection changes are tracked.
 */
namespace PelreLin.DranoVel.Project
{
    using PelreLin.DIAStudio.Interface;
    using PelreLin.DIAStudio.DIAStudio.Common.Device;
    using PelreLin.DIAStudio.IO;
    using Caliburn.Micro;
    using PelreLin.DranoVel.DranoVel.Common.Device;
    using PelreLin.DIAStudio.DIAStudio.Common.Project;
    using PelreLin.DranoVel.DranoVel.Common.Services;
    using PelreLin.DranoVel.Common.Utility;
    using PelreLin.DranoVel.Configuration.CommonModel;
    using PelreLin.DranoVel.Core.IniFile;
    using PelreLin.DranoVel.IO;
    using PelreLin.DranoVel.Product.Device;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using PelreLin.DranoVel.Product.DescriptionFile.Models;
    using PelreLin.DranoVel.Programming.Project;
    using PelreLin.DranoVel.ProjectFile.Latest;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Globalization;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;
    using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.IO;
    using File = System.IO.File;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Xml.Linq;

    /// <summary>
    /// Directory and FileName must be set before loading or saving, because every device path is
    /// resolved against Directory.
    /// </summary>
    public class Project : NotifyPropertyChanged, IProject, IFileInfo, INotifyPropertyChanged, IDisposable, IReloadDocument
    {
        public const string DeviceXmlNodeName = "Device";
        public const string NodeName = "SollaNia";
        public const string RelativePath = "Path";

        /// <summary>
        /// These constants are used only by DoVFDC2000DeviceConversion to map C2000 product codes
        /// ending in "FFF" onto codes ending in "000".
        /// </summary>
        private const string PRODCLASSCODE_VFD = "0006";
        private const string PRODSUBSERIES_C2000 = "C2000";
        private const string LASTTHREEDIGITQIP_C2000 = "FFF";
        private const string LASTTHREEDIGITQIP_C2000PLUS = "000";

        /// <summary>
        /// Names the system mutex that Save and GetLatestProject take around their file writes. Any
        /// process that opens a mutex with this name shares the same lock.
        /// </summary>
        private static readonly string mutextName = "Project";
        private object _contentId;

        private string _directory;

        private string _displayName;

        private string _fileName = string.Empty;
        /// <summary>
        /// Holds devices and possibly other objects. Its CollectionChanged event is hooked in Init
        /// and unhooked in OnDispose.
        /// </summary>
        private readonly ObservableCollection<object> _items = new ObservableCollection<object>();

        private bool _isModified = false;

        private string _projectAuthor;

        private string _projectCompany;

        private string _projectDescription;

        private Project_NetworkTopology _projectNetworkTopology;
        private readonly ISplashScreenService _splashScreenService;

        /// <summary>
        /// Chains with a null path, so Init subscribes to the collection but loads nothing.
        /// </summary>
        public Project()
            : this(null, Guid.NewGuid())
        {
            IoC.Get<ILanguageManager>().KeepNonPrjLanguageChangedEvent();
        }

        public Project(ISplashScreenService splashScreenService)
            : this()
        {
            _splashScreenService = splashScreenService;
        }

        public Project(string fullPath)
            : this(fullPath, Guid.NewGuid())
        {
        }

        /// <summary>
        /// A null or missing file path leaves the project empty; otherwise Init sets Directory and
        /// FileName from the path and then loads the XML.
        /// </summary>
        public Project(string fullPath, object contentID)
        {
            _contentId = contentID;
            this.Init(fullPath);
        }

        /// <summary>
        /// The element is loaded only if its local name is NodeName; otherwise the project stays
        /// empty.
        /// </summary>
        public Project(XElement xmlProject)
        {
            _contentId = Guid.NewGuid();
            this.Init(xmlProject);
        }

        public object ContentID
        {
            get
            {
                // A Guid is created lazily when none was set. This covers a loaded XML file that
                // had no ContentID attribute.
                if (_contentId == null)
                {
                    _contentId = Guid.NewGuid();
                }

                return _contentId;
            }
        }

        public Action CurrentProject_DeviceOnlineChanged { get; set; }

        public event Action DeviceOnlineChangeEvent;

        public DeviceOperationManager DeviceOperationManager { get; set; }

        public IEnumerable<IDevice> Devices
        {
            get
            {
                // Filters out any non-device objects held in Items.
                return _items.OfType<IDevice>();
            }
        }

        public string Directory
        {
            get
            {
                return _directory ?? string.Empty;
            }

            set
            {
                this.Set(ref _directory, value);
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }

            set
            {
                value = value ?? string.Empty;
                // DisplayName and FileName update each other. For example, with _fileName
                // "old.prj", setting DisplayName to "A" sets FileName to "A.prj". That setter then
                // sets DisplayName to "A" again, which is unchanged, so Set returns false and the
                // recursion ends.
                if (this.Set(ref _displayName, value))
                {
                    this.FileName = value + System.IO.Path.GetExtension(_fileName);
                }
            }
        }

        public string Extension
        {
            get
            {
                return System.IO.Path.GetExtension(FileName);
            }
        }

        public string FileName
        {
            get
            {
                return _fileName ?? string.Empty;
            }

            set
            {
                value = value ?? string.Empty;
                // Setting "B.prj" makes DisplayName "B", whose setter rebuilds "B.prj". That value
                // is equal, so no further change is raised.
                if (this.Set(ref _fileName, value))
                {
                    DisplayName = System.IO.Path.GetFileNameWithoutExtension(value);
                    RaisePropertyChanged(nameof(Extension));
                }
            }
        }

        public bool IsExampleProject
        {
            get
            {
                if (Directory == null)
                {
                    return false;
                }

                return ExampleProjectHelper.IsExampleProject(Directory);
            }
        }

        public bool IsModified
        {
            get
            {
                return _isModified;
            }

            protected set
            {
                this.Set(ref _isModified, value);
            }
        }

        public IList<object> Items
        {
            get
            {
                return _items;
            }
        }

        public INetworkFileInfo NetworkFileInfo { get; protected set; }

        public virtual string ProjectAuthor
        {
            get
            {
                return _projectAuthor;
            }

            set
            {
                this.Set(ref _projectAuthor, value);
            }
        }

        public virtual string ProjectCompany
        {
            get
            {
                return _projectCompany;
            }

            set
            {
                this.Set(ref _projectCompany, value);
            }
        }

        public virtual string ProjectDescription
        {
            get
            {
                return _projectDescription;
            }

            set
            {
                this.Set(ref _projectDescription, value);
            }
        }

        public event NotifyCollectionChangedEventHandler ItemCollectionChanged;

        public event Func<Project_NetworkTopology> GetLatestNetworkTopologyEvent;
        public event Func<Dictionary<FieldbusType, IEnumerable<string>>> GetAllEDSsEvent;
        public event Action SetNetworkFileInfoEvent;

        /// <summary>
        /// DeviceManager may return null for an unknown type name, in which case nothing is added.
        /// </summary>
        public void AddDevice(string typeName, string deviceName)
        {
            var device = DeviceManager.CreateDevice(typeName, deviceName);
            if (device != null)
            {
                _items.Add(device);
            }
        }

        public void AppendNetworkFileInfo(INetworkFileInfo nwFileInfo)
        {
            NetworkFileInfo = nwFileInfo;
        }

        /// <summary>
        /// Rewrites the project folder and fills the given root element with project attributes and
        /// one element per device. The order matters: old device folders are deleted first, then
        /// AppendDeviceXml recreates them and saves each device file.
        /// </summary>
        public virtual void AppendXml(XElement source)
        {
            foreach (var old_Folder in System.IO.Directory.GetDirectories(Directory).ToList())
            {
                // Folders whose full path contains one of these keywords keep user or SCM data and
                // survive the wipe. Because the match is on the whole path string, the keyword can
                // appear anywhere in it.
                if (old_Folder.Contains("ParameterBackupRestore") || old_Folder.Contains("UserDataTemp_ASDASoft") || old_Folder.Contains("DiaTag") || old_Folder.Contains("SCM"))
                {
                    continue;
                }
                DirectoryInfo directoryInfo = new DirectoryInfo(old_Folder);
                // Resets the folder's own attributes to Normal before the recursive delete.
                directoryInfo.Attributes = FileAttributes.Normal;
                System.IO.Directory.Delete(old_Folder, true);
            }

            var projectElement = source;
            projectElement.Add(
                new XAttribute("FileName", this.FileName),
                new XAttribute("ContentID", this.ContentID));

            if (!string.IsNullOrEmpty(this.ProjectAuthor))
            {
                projectElement.Add(new XAttribute("Author", this.ProjectAuthor));
            }

            if (!string.IsNullOrEmpty(this.ProjectCompany))
            {
                projectElement.Add(new XAttribute("Company", this.ProjectCompany));
            }

            if (!string.IsNullOrEmpty(this.ProjectDescription))
            {
                // The description goes into a CDATA child rather than an attribute, so line breaks
                // and markup characters survive. LoadXml reads it back through the element's
                // Value.
                var element = new XElement("Comment");
                element.Add(new XCData(this.ProjectDescription));
                projectElement.Add(element);
            }

            this.AppendDeviceXml(projectElement);

            var scmPath = System.IO.Path.Combine(this.Directory, "SCM");

            if (System.IO.Directory.Exists(scmPath))
            {
                // The SCM folder is pruned only after AppendDeviceXml, so its ini files can be
                // matched against the current device IDs. The folder itself is removed only when
                // nothing is left in it.
                this.RemoveSCMFile(System.IO.Directory.GetFiles(scmPath, "*.ini").ToList());

                if (!System.IO.Directory.EnumerateFileSystemEntries(scmPath).Any())
                {
                    System.IO.Directory.Delete(scmPath);
                }
            }

            SetNetworkFileInfoEvent?.Invoke();

            // Saving counts as a clean state. Without this reset, the modified flag raised by
            // earlier edits would remain set.
            this.IsModified = false;
        }

        /// <summary>
        /// Splits a full path into Directory and FileName. FileName in turn updates DisplayName and
        /// Extension.
        /// </summary>
        public void ChangePath(string fullPath)
        {
            this.Directory = System.IO.Path.GetDirectoryName(fullPath);
            this.FileName = System.IO.Path.GetFileName(fullPath);
        }

        /// <summary>
        /// 檢查專案中的裝置是否有需要額外作的選項
        /// </summary>
        public void CheckDeviceFunctionsBeforeClose()
        {
            // Maps each check-item type found on any device to the user's single answer for that
            // type. Each type starts as false.
            var checkItemTypeDic = new Dictionary<CheckItemType, bool>();
            var deviceCheckItemsDic = new Dictionary<IDevice, Dictionary<ICheckItem, bool>>();

            //先找出有列的item
            foreach (var device in this.Devices)
            {
                var checkItemResultDic = new Dictionary<ICheckItem, bool>();
                // Every device gets an entry in deviceCheckItemsDic, even with no items. If one
                // device returns the same item twice, the Add below throws.
                var deviceCheckItems = device.GetCheckItemsBeforeClose();
                if (deviceCheckItems != null && deviceCheckItems.Any())
                {
                    foreach (var deviceCheckItem in deviceCheckItems)
                    {
                        if (!checkItemTypeDic.ContainsKey(deviceCheckItem.CheckItemType))
                        {
                            checkItemTypeDic.Add(deviceCheckItem.CheckItemType, false);
                        }

                        checkItemResultDic.Add(deviceCheckItem, false);
                    }
                }

                deviceCheckItemsDic.Add(device, checkItemResultDic);
            }

            //有要額外處理的話將使用者選擇結果放入dic中準備丟給裝置處理
            if (checkItemTypeDic.Any())
            {
                //針對有但不固定的選項進行額外處理，如果是固定
                foreach (var checkItemType in checkItemTypeDic.Keys.ToList())
                {
                    //依之前固定的action做
                    switch (checkItemType)
                    {
                        case CheckItemType.IOMappingReleaseAll:
                            //對話窗，代問問題
                            var result = this.DoIOMappingReleaseAllConfirmation();
                            if (result == MessageBoxResult.Yes)
                            {
                                checkItemTypeDic[checkItemType] = true;
                            }

                            break;

                        case CheckItemType.SaveAsWordFileForInfomationFromDevice:
                            break;
                    }
                }
            }

            if (deviceCheckItemsDic.Any())
            {
                foreach (var device in deviceCheckItemsDic.Keys)
                {
                    foreach (var checkItemType in checkItemTypeDic.Keys)
                    {
                        // Only the first item of each type on a device receives the shared answer.
                        // A second item of the same type keeps false.
                        var item = deviceCheckItemsDic[device].FirstOrDefault(p => p.Key.CheckItemType == checkItemType).Key;
                        if (item != null)
                        {
                            deviceCheckItemsDic[device][item] = checkItemTypeDic[checkItemType];
                        }
                    }

                    // The device gets its full item-to-answer map. Afterwards, if any answer is
                    // true, the loop waits up to 10 rounds of 100 ms, about one second per device,
                    // for IsFinishedExecutionBeforClose. With all answers false there is no wait.
                    device.ExecuteCheckItemsBeforeClose(deviceCheckItemsDic[device]);
                    int retryCount = 0;
                    while (retryCount < 10 && deviceCheckItemsDic[device].Values.Any(x => x))
                    {
                        SpinWait.SpinUntil(
                            () => device.IsFinishedExecutionBeforClose,
                            100);
                        retryCount++;

                        if (device.IsFinishedExecutionBeforClose)
                        {
                            break;
                        }
                    }
                }
            }
        }

        public virtual IDevice CreateDevice(string productClass, string productCode, string ddfVersion)
        {
            return DeviceCommonFunctionManager.CreateDeviceByDDF(productClass, productCode, ddfVersion);
        }

        /// <summary>
        /// Builds the project model for saving. It also rewrites device folders on disk, prunes SCM
        /// files and copies EDS and ESI files into DeviceData. The model is returned and IsModified
        /// is cleared.
        /// </summary>
        public Project_Project GetLatestProject()
        {
            var project = new Project_Project()
            {
                FileName = this.FileName,
                ContentID = this.ContentID.ToString(),
                ProjectAuthor = this.ProjectAuthor,
                ProjectCompany = this.ProjectCompany,
                ProjectDescription = this.ProjectDescription,
            };

            //取得網路拓樸
            project.NetworkTopology = GetLatestNetworkTopologyEvent?.Invoke();

            //取得所有EDS-Device路徑(為分開存接點信息:EIP、CAN專用使用)
            var allEDSNames = GetAllEDSsEvent?.Invoke();

            // Collects devices whose files must be written to disk. All devices still go into the
            // model's DeviceList.
            var saveFileDeviceList = new List<(IDevice Device, Project_Device latestProjectDevice)>();

            // Runs only while the project mutex is held. Old device folders are deleted before new
            // ones are created and filled, so a folder left from a renamed or removed device does
            // not survive.
            void SaveFileDevice()
            {
                //先將device讀取出來的檔案(Device、DLL、Image、網站檔、Resource)檔名COPY到相對的專案路徑
                foreach (var old_Folder in System.IO.Directory.GetDirectories(Directory))
                {
                    var directorySet = new DirectoryInfo(old_Folder).Name;
                    // Unlike AppendXml, only the folder's own name is tested against the protected
                    // keywords.
                    if (directorySet.Contains("ParameterBackupRestore") || directorySet.Contains("UserDataTemp_ASDASoft") || directorySet.Contains("DiaTag")
                                         || directorySet.Contains("SCM"))
                    {
                        continue;
                    }

                    DirectoryUtility.Delete(old_Folder);
                }

                var allEsiPathCollection = new HashSet<(string Path, string FolderName)>();
                foreach (var (device, latestProjectDevice) in saveFileDeviceList)
                {
                    var devicePath = System.IO.Path.Combine(this.Directory, device.Name);
                    if (!System.IO.Directory.Exists(devicePath))
                    {
                        System.IO.Directory.CreateDirectory(devicePath);
                    }

                    // Uses the same Directory\Name\Name layout that LoadProjectStructure assumes
                    // when a device has no RelativePath.
                    latestProjectDevice.AbsolutePath = System.IO.Path.Combine(devicePath, device.Name);
                    latestProjectDevice.RelativePath = PelreLin.DranoVel.IO.Path.GetRelativePath(this.Directory, latestProjectDevice.AbsolutePath);

                    device.File?.Save(latestProjectDevice.AbsolutePath);

                    // The HashSet drops ESI entries that several devices share, so each path and
                    // folder pair is copied once.
                    allEsiPathCollection.UnionWith(device.GetAllEsiInstallPath() ?? Enumerable.Empty<(string, string)>());
                }

                var scmPath = System.IO.Path.Combine(this.Directory, "SCM");

                if (System.IO.Directory.Exists(scmPath))
                {
                    this.RemoveSCMFile(System.IO.Directory.GetFiles(scmPath, "*.ini").ToList());

                    if (!System.IO.Directory.EnumerateFileSystemEntries(scmPath).Any())
                    {
                        System.IO.Directory.Delete(scmPath);
                    }
                }

                this.CopyEDSsToProj(allEDSNames);

                this.CopyEsisToProj(allEsiPathCollection);
            }

            foreach (var item in this.Items.OfType<IDevice>())
            {
                var latestProjectDevice = item.GetLatestProjectDevice();
                // A device is queued for file saving unless both flags are set, meaning neither
                // its data nor its programming part is kept only in the model.
                if (!latestProjectDevice.IsNotLoadFromXML || !latestProjectDevice.IsProgrammingNotLoadFromXML)
                {
                    saveFileDeviceList.Add((item, latestProjectDevice));
                }

                project.DeviceList.Add(latestProjectDevice);
            }

            // Holding the named mutex keeps this folder rewrite from overlapping a Save, here or
            // in another process using the same name.
            using (Mutex mutex = new Mutex(false, mutextName))
            {
                try
                {
                    if (mutex.WaitOne())
                    {
                        SaveFileDevice();
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }

            this.IsModified = false;

            return project;
        }

        /// <summary>
        /// 將Project內所有ESI資料夾名稱複製到Project/DeviceData/ESI目錄下
        /// </summary>
        /// <param name="allEsiNames"></param>
        /// <returns></returns>
        private bool CopyEsisToProj(IEnumerable<(string Path, string FolderName)> allEsiNames)
        {
            // An empty collection needs no folder and counts as success. The method returns true
            // in every case it reaches.
            if (!allEsiNames.Any())
            {
                return true;
            }

            //define project path.
            string esiPathInCurrenetProjectDeviceData = System.IO.Path.Combine(this.Directory, "DeviceData", "ESI");

            if (!System.IO.Directory.Exists(esiPathInCurrenetProjectDeviceData))
            {
                System.IO.Directory.CreateDirectory(esiPathInCurrenetProjectDeviceData);
            }

            //複製ESI資料夾到Project內
            System.Threading.Tasks.Parallel.ForEach(allEsiNames, pathInfo =>
            {
                var (sourceFilePath, folderName) = pathInfo;
                CopyEsiFileToProjectDeviceData(sourceFilePath, folderName, esiPathInCurrenetProjectDeviceData);
            });

            return true;
        }

        /// <summary>
        /// Copies one ESI file below the ESI folder while keeping the part of its source path that
        /// starts at folderName. sourceFilePath must contain folderName, because otherwise
        /// LastIndexOf yields -1 and Substring throws.
        /// </summary>
        private static void CopyEsiFileToProjectDeviceData(string sourceFilePath, string folderName, string esiPathInCurrenetProjectDeviceData)
        {
            var targetDirectoryPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(esiPathInCurrenetProjectDeviceData, folderName));
            int index = sourceFilePath.LastIndexOf(folderName);
            var rightString = sourceFilePath.Substring(index); //xxx\ABC\Test.esi_or_xml -> result:= ABC\Test.esi_or_xml
            var targetFilePath = System.IO.Path.Combine(esiPathInCurrenetProjectDeviceData, rightString);
            // The target directory includes any subfolders below folderName, so it is created from
            // the target file path.
            targetDirectoryPath = System.IO.Path.GetDirectoryName(targetFilePath);

            try
            {
                if (!System.IO.Directory.Exists(targetDirectoryPath))
                {
                    System.IO.Directory.CreateDirectory(targetDirectoryPath);
                }
            }
            catch
            {
            }

            var sourceFileInfo = new FileInfo(sourceFilePath);

            var targetFileInfo = new FileInfo(targetFilePath);

            // Skips the copy when the project already has a copy at least as new as the source.
            if (sourceFileInfo.Exists && targetFileInfo.Exists && sourceFileInfo.LastWriteTime <= targetFileInfo.LastWriteTime)
            {
                return;
            }

            // A read-only target would make the overwriting copy fail, so the flag is cleared
            // first.
            if (targetFileInfo.Exists && targetFileInfo.IsReadOnly)
            {
                targetFileInfo.IsReadOnly = false;
            }

            try
            {
                File.Copy(sourceFilePath, targetFilePath, true);
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// 將Project內所有eds複製到Project/DeviceData/EDS目錄下
        /// </summary>
        /// <param name="edsNames"></param>
        /// <returns></returns>
        private bool CopyEDSsToProj(Dictionary<FieldbusType, IEnumerable<string>> edsNames)
        {
            bool result = false;
            try
            {
                if (edsNames.Any())
                {
                    //define project path.
                    string curProjDevData_EdsEIP = System.IO.Path.Combine(this.Directory, "DeviceData", "EDS", "EtherNetIP");
                    string curProjDevData_EdsCanopen = System.IO.Path.Combine(this.Directory, "DeviceData", "EDS", "CANopen");

                    if (edsNames[FieldbusType.EtherNetIP].Any() && !System.IO.Directory.Exists(curProjDevData_EdsEIP))
                    {
                        System.IO.Directory.CreateDirectory(curProjDevData_EdsEIP);
                    }

                    if (edsNames[FieldbusType.CANopen].Any() && !System.IO.Directory.Exists(curProjDevData_EdsCanopen))
                    {
                        System.IO.Directory.CreateDirectory(curProjDevData_EdsCanopen);
                    }

                    //複製EDS到Project內 for EIP.
                    System.Threading.Tasks.Parallel.ForEach(edsNames[FieldbusType.EtherNetIP], eipEdsName =>
                    {
                        var curEdsNameRadarEds = EdsManager.GetEIPEdsPath($"{eipEdsName}.eds", true, false);
                        var curEdsNameCurProjEds = System.IO.Path.Combine(curProjDevData_EdsEIP, $"{eipEdsName}.eds");

                        // When the first lookup path is missing, nothing is copied. An error is
                        // logged only if the second lookup path is missing too.
                        if (File.Exists(curEdsNameRadarEds))
                        {
                            File.Copy(curEdsNameRadarEds, curEdsNameCurProjEds, true);
                            // Clears attributes such as read-only on the copy so a later save can
                            // overwrite it.
                            File.SetAttributes(curEdsNameCurProjEds, FileAttributes.Normal);
                        }
                        else
                        {
                            var curRadarEdsCompleteFileName = EdsManager.GetEIPEdsPath($"{eipEdsName}.eds", false, false);
                            if (!File.Exists(curRadarEdsCompleteFileName))
                            {
                                LogService.Error($"Could not find the file {curEdsNameRadarEds} and {curRadarEdsCompleteFileName}.");
                            }
                        }
                    });

                    //複製EDS到Project內 for CAN.
                    System.Threading.Tasks.Parallel.ForEach(edsNames[FieldbusType.CANopen], canEdsName =>
                    {
                        var curEdsNameRadarEds = EdsManager.GetCANEdsPath($"{canEdsName}.eds", true, false);
                        var curEdsNameCurProjEds = System.IO.Path.Combine(curProjDevData_EdsCanopen, $"{canEdsName}.eds");
                        var curEdsNameRadarEds_Incomplete = EdsManager.GetCANEdsPath($"{canEdsName}.eds", false, true);
                        var curEdsNameCurProjEds_Incomplete = System.IO.Path.Combine(curProjDevData_EdsCanopen, "IncompleteFile", $"{canEdsName}.eds");

                        if (File.Exists(curEdsNameRadarEds))
                        {
                            File.Copy(curEdsNameRadarEds, curEdsNameCurProjEds, true);
                            File.SetAttributes(curEdsNameCurProjEds, FileAttributes.Normal);
                        }
                        else if (File.Exists(curEdsNameRadarEds_Incomplete))
                        {
                            //複製不完整edsFile
                            if (!System.IO.Directory.Exists(System.IO.Path.Combine(curProjDevData_EdsCanopen, "IncompleteFile")))
                            {
                                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(curProjDevData_EdsCanopen, "IncompleteFile"));
                            }

                            File.Copy(curEdsNameRadarEds_Incomplete, curEdsNameCurProjEds_Incomplete, true);
                            File.SetAttributes(curEdsNameCurProjEds_Incomplete, FileAttributes.Normal);
                        }
                        else
                        {
                            var curRadarEdsCompleteFileName = EdsManager.GetCANEdsPath($"{canEdsName}.eds", false, false);
                            if (!File.Exists(curRadarEdsCompleteFileName))
                            {
                                LogService.Error($"Could not find the file {curEdsNameRadarEds} and {curRadarEdsCompleteFileName}.");
                            }
                        }
                    });
                }

                // Also reached when edsNames is empty, which needs no copying.
                result = true;
            }
            catch (Exception ex)
            {
                PelreLin.DranoVel.IO.LogService.Error(ex.ToString());
            }

            return result;
        }

        public string GetProjectDirectory()
        {
            if (this.Directory != null)
            {
                return this.Directory;
            }

            return string.Empty;
        }

        /// <summary>
        /// A null model, or a product the factory cannot create, adds nothing. State is None while
        /// the device loads and Loaded afterwards.
        /// </summary>
        public virtual void LoadProjectDevice(Project_Device projectDevice)
        {
            var device = this.CreateDevice(projectDevice);
            if (device != null && projectDevice != null)
            {
                if (device is IProgrammingProjectInfo)
                {
                    (device as IProgrammingProjectInfo).State = StateOfCreateProgrammingProject.None;
                }

                device.Name = projectDevice.Name;
                // The device loads from the model itself when IsNotLoadFromXML is set, and from
                // its file at AbsolutePath otherwise.
                if (projectDevice.IsNotLoadFromXML)
                {
                    device.Load(projectDevice);
                }
                else
                {
                    device.Load(projectDevice.AbsolutePath);
                }

                if (device is IProgrammingProjectInfo)
                {
                    (device as IProgrammingProjectInfo).State = StateOfCreateProgrammingProject.Loaded;
                }

                _items.Add(device);
            }
        }

        /// <summary>
        /// Returns the topology stored by LoadProjectStructure, and false when none was loaded.
        /// </summary>
        public bool LoadProjectNetworkTopology(out Project_NetworkTopology projectNetworkTopology)
        {
            projectNetworkTopology = this._projectNetworkTopology;
            return projectNetworkTopology != null;
        }

        /// <summary>
        /// Fills the project from a model. Directory must already be set, since each device's
        /// absolute path is resolved against it. Returns false only for a null model.
        /// </summary>
        public bool LoadProjectStructure(Project_Project project, Action progressing = null)
        {
            if (project != null)
            {
                this.FileName = project.FileName;
                this._contentId = project.ContentID;
                this.ProjectAuthor = project.ProjectAuthor;
                this.ProjectCompany = project.ProjectCompany;
                this.ProjectDescription = project.ProjectDescription;

                foreach (var projectDevice in project.DeviceList)
                {
                    // The progress callback runs once per device, before that device loads.
                    if (progressing != null)
                    {
                        progressing();
                    }

                    if (string.IsNullOrEmpty(projectDevice.RelativePath))
                    {
                        // Falls back to the Name\Name layout written by GetLatestProject. For
                        // example, a device named "Drive1" gets Drive1\Drive1.
                        projectDevice.RelativePath = System.IO.Path.Combine(projectDevice.Name, projectDevice.Name);
                    }

                    projectDevice.AbsolutePath = PelreLin.DranoVel.IO.Path.GetAbsolutePath(this.Directory, projectDevice.RelativePath);
                    this.LoadProjectDevice(projectDevice);
                }

                this._projectNetworkTopology = project.NetworkTopology;

                // Adding devices marked the project modified through Items_CollectionChanged, so
                // the freshly loaded state is reset to clean.
                this.IsModified = false;
            }
            else
            {
                return false;
            }

            return true;
        }

        public void LoadXml(string fullPath)
        {
            var xDocument = XDocument.Load(fullPath);
            // Only the first NodeName element in the document is used.
            var xmlProject = xDocument?.Descendants(NodeName)?.FirstOrDefault();
            this.LoadXml(xmlProject);
        }

        public void LoadXml(XElement xmlProject)
        {
            this.FileName = xmlProject.Attribute("FileName")?.Value;
            // Stores the attribute text as is. ContentID then creates a Guid only if the attribute
            // was absent.
            this._contentId = xmlProject.Attribute("ContentID")?.Value;
            this.ProjectAuthor = xmlProject.Attribute("Author")?.Value;
            this.ProjectCompany = xmlProject.Attribute("Company")?.Value;

            if (xmlProject.Element("Comment") != null)
            {
                this.ProjectDescription = xmlProject.Element("Comment").Value;
            }

            var devices = xmlProject?.Descendants(DeviceXmlNodeName);
            if (devices != null)
            {
                foreach (var xmlDevice in devices)
                {
                    this.ParserDeviceXml(xmlDevice);
                }
            }

            // Device additions above set IsModified, so the loaded state is reset to clean here.
            this.IsModified = false;
        }

        /// <summary>
        /// Reads the "Path" attribute written by AppendDeviceXml and resolves it against Directory
        /// before the device loads its file.
        /// </summary>
        public virtual void ParserDeviceXml(XElement xmlDevice)
        {
            var device = this.CreateDevice(xmlDevice);

            if (device != null)
            {
                IProgrammingProjectInfo deviceProgrammingProjectInfo = null;
                if (device is IProgrammingProjectInfo)
                {
                    deviceProgrammingProjectInfo = (device as IProgrammingProjectInfo);
                    deviceProgrammingProjectInfo.State = StateOfCreateProgrammingProject.None;
                }

                var relativePath = xmlDevice.Attribute(RelativePath)?.Value;
                var fullPath = PelreLin.DranoVel.IO.Path.GetAbsolutePath(this.Directory, relativePath);
                device.Name = xmlDevice.Attribute("Name")?.Value;
                device.Load(fullPath);

                if (device is IProgrammingProjectInfo)
                {
                    deviceProgrammingProjectInfo.State = StateOfCreateProgrammingProject.Loaded;
                }

                _items.Add(device);
            }
        }

        /// <summary>
        /// Writes the project file at Directory\FileName. AppendXml runs first and rewrites the
        /// device folders outside the mutex; only the XML write itself is locked.
        /// </summary>
        public virtual bool Save()
        {
            var xdoc = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                new XComment("Project save only"));

            var projectElement = new XElement(NodeName);
            xdoc.Add(projectElement);

            this.AppendXml(projectElement);

            var fileString = System.IO.Path.Combine(this.Directory, this.FileName);

            using (Mutex mutex = new Mutex(false, mutextName))
            {
                try
                {
                    if (mutex.WaitOne())
                    {
                        xdoc.Save(fileString);
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }

            return true;
        }

        /// <summary>
        /// Changes Directory and FileName to the new location before saving, so device folders are
        /// also rebuilt there.
        /// </summary>
        public virtual void Save(string fullPath)
        {
            this.ChangePath(fullPath);
            this.Save();
        }

        public void SetIsModified(bool isModified)
        {
            this.IsModified = isModified;
        }

        #region protected

        /// <summary>
        /// Product class and code are required and the version may be null. The project directory
        /// and name are given to programming-capable devices before they load, and the creation
        /// time is logged.
        /// </summary>
        protected IDevice CreateDevice(XElement xmlDevice)
        {
            IDevice device = null;
            var productClass = xmlDevice.Attribute("ProductClass")?.Value;
            var productCode = xmlDevice.Attribute("ProductCode")?.Value;
            var version = xmlDevice.Attribute("CurrentVersion")?.Value;
            if (!string.IsNullOrEmpty(productClass) && !string.IsNullOrEmpty(productCode))
            {
                DateTime startTime = DateTime.Now;

                device = this.CreateDevice(productClass, productCode, version);

                if (device != null && device is IProgrammingProjectInfo)
                {
                    var deviceProject = device as IProgrammingProjectInfo;
                    deviceProject.ProjectDriectory = this.Directory;
                    deviceProject.ProjectName = System.IO.Path.GetFileNameWithoutExtension(this.FileName);
                }

                var timeSpan = DateTime.Now - startTime;
                PelreLin.DranoVel.IO.LogService.Info($"The DDF of {xmlDevice.Attribute("Name")?.Value} Loading Time Consuming is: {timeSpan} sec.");
            }

            return device;
        }

        protected IDevice CreateDevice(Project_Device projectDevice)
        {
            IDevice device = null;
            if (projectDevice != null)
            {
                // Formats the class byte as four hex digits. For example, 6 becomes "0006", which
                // matches PRODCLASSCODE_VFD.
                var productClass = $"{(byte)projectDevice.ProductClass:X4}";
                var productCode = projectDevice.ProductCode;
                var version = projectDevice.CurrentVersion;

                if (!string.IsNullOrEmpty(productClass) && !string.IsNullOrEmpty(productCode))
                {
                    DateTime startTime = DateTime.Now;

                    //載入Project時,C2000產品代碼末三碼為FFF者需轉換為000,因此另外加入裝置轉換用的Method
                    if (productClass == PRODCLASSCODE_VFD && DoVFDC2000DeviceConversion(productClass, productCode, out var rltProdClass, out var rltProdCode))
                    {
                        productClass = rltProdClass;
                        productCode = rltProdCode;
                    }

                    device = this.CreateDevice(productClass, productCode, version);

                    if (device != null && device is IProgrammingProjectInfo)
                    {
                        (device as IProgrammingProjectInfo).ProjectDriectory = this.Directory;
                        (device as IProgrammingProjectInfo).ProjectName = System.IO.Path.GetFileNameWithoutExtension(this.FileName);
                    }

                    var timeSpan = DateTime.Now - startTime;
                    PelreLin.DranoVel.IO.LogService.Info($"The DDF of {projectDevice.Name} Loading Time Consuming is: {timeSpan} sec.");
                }
            }

            return device;
        }

        /// <summary>
        /// Subscribes to the collection before loading, so every loaded device gets its change
        /// handlers.
        /// </summary>
        protected virtual void Init(string fullPath)
        {
            this._items.CollectionChanged += this.Items_CollectionChanged;

            if (!string.IsNullOrEmpty(fullPath) && File.Exists(fullPath))
            {
                this.ChangePath(fullPath);
                this.LoadXml(fullPath);
            }
        }

        /// <summary>
        /// C2000各裝置圖由於FFF與000皆相同，檢查裝置時若代碼有變更則需要更改
        /// </summary>
        /// <param name="productClassCode"></param>
        /// <param name="productCode"></param>
        /// <param name="rltProdClass"></param>
        /// <param name="rltProdCode"></param>
        /// <returns></returns>
        private bool DoVFDC2000DeviceConversion(string productClassCode, string productCode, out string rltProdClass, out string rltProdCode)
        {
            var result = false;
            rltProdClass = productClassCode;
            rltProdCode = productCode;

            if (!DdfManager.TryGetDevice(productClassCode + productCode.Substring(2), out DeviceModel deviceModel)
                  && productClassCode == PRODCLASSCODE_VFD && productCode.Substring(11) == LASTTHREEDIGITQIP_C2000)
            {
                string newPClassCode = productCode.Substring(2, 9) + LASTTHREEDIGITQIP_C2000PLUS;

                DdfManager.TryGetDevice(productClassCode, newPClassCode, out deviceModel);
                if (deviceModel?.ProdSubseries?.Contains(PRODSUBSERIES_C2000) == true)
                {
                    rltProdClass = productClassCode;
                    rltProdCode = newPClassCode;
                    result = true;
                }
            }

            return result;
        }

        protected virtual void Init(XElement xmlProject)
        {
            this._items.CollectionChanged += this.Items_CollectionChanged;

            // string.Compare returns 0 only for an equal name, so any other root element is
            // ignored.
            if (string.Compare(xmlProject.Name.LocalName, NodeName) == 0)
            {
                this.LoadXml(xmlProject);
            }
        }

        #endregion protected

        #region private

        /// <summary>
        /// Each device's cast from Items to IDevice throws for any non-device item. The attributes
        /// written here, ProductClass, ProductCode, CurrentVersion, Name and Path, are the ones
        /// CreateDevice and ParserDeviceXml read back.
        /// </summary>
        private void AppendDeviceXml(XElement source)
        {
            foreach (IDevice device in Items)
            {
                //這裡會先CREAT FOLDER，為確認路徑有無出問題創建
                var folderName = System.IO.Path.Combine(this.Directory, device.Name);
                var fileName = System.IO.Path.Combine(folderName, device.Name);
                if (!System.IO.Directory.Exists(folderName))
                {
                    System.IO.Directory.CreateDirectory(folderName);
                }

                var relativePath = PelreLin.DranoVel.IO.Path.GetRelativePath(this.Directory, fileName);

                XElement xml = new XElement(
                    DeviceXmlNodeName,
                    new XAttribute("Name", device.Name),
                    new XAttribute("ID", device.ID),
                    new XAttribute("Type", device.Type),
                    new XAttribute("ProductClass", device.DeviceDescription.Product.ProdClassCode),
                    new XAttribute("ProductCode", device.DeviceDescription.Product.ProdCode),
                    new XAttribute("CurrentVersion", device.DeviceDescription.CurrentVersion),
                    new XAttribute(RelativePath, relativePath));

                source.Add(xml);

                if (device != null)
                {
                    device.File?.Save(fileName);
                }
            }
        }

        /// <summary>
        /// Shows a Yes/No warning with Yes as the default button. Only a Yes answer makes
        /// CheckDeviceFunctionsBeforeClose pass true to the devices.
        /// </summary>
        private MessageBoxResult DoIOMappingReleaseAllConfirmation()
        {
            string warningMsg = UIFrameworkManager.LanguageManager.GetString("CMS_MONITOR_MSG_CONFIRM_RELEASE_ALL_FORCE_STATUS");
            string title = UIFrameworkManager.LanguageManager.GetString("BOP_Warning");
            return MessageBoxService.Show(warningMsg, title, null, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, ButtonType.Yes);
        }

        private void OnItemAdded(object item)
        {
            this.ItemCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }

        private void OnItemRemoved(object item)
        {
            this.ItemCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
        }

        #endregion private

        /// <summary>
        /// Removes SCM data whose ini file names match no current device ID. For example, with
        /// device IDs 3 and 5, the files 3.ini and 5.ini are kept. If 7.ini names PROJECT_NAME
        /// "Line", Line.scm and 7.ini are deleted.
        /// </summary>
        private void RemoveSCMFile(List<string> filePathList)
        {
            var fileNameList = new List<string>();

            foreach (var filePath in filePathList)
            {
                fileNameList.Add(System.IO.Path.GetFileName(filePath));
            }

            foreach (IDevice device in _items)
            {
                // Matching is on the exact file name "ID.ini", with case significant.
                fileNameList.Remove(device.ID + ".ini");
            }

            var scmPath = System.IO.Path.Combine(this.Directory, "SCM");

            foreach (var fileName in fileNameList)
            {
                var filePath = System.IO.Path.Combine(scmPath, fileName);

                if (File.Exists(filePath))
                {
                    var projectName = new IniParser(filePath).ReadIniFile("PRJ_DATA", "PROJECT_NAME", string.Empty);
                    var scmFilePath = System.IO.Path.Combine(scmPath, projectName + ".scm");
                    if (!string.IsNullOrEmpty(projectName) && File.Exists(scmFilePath))
                    {
                        File.Delete(scmFilePath);
                    }

                    File.Delete(filePath);
                }
            }
        }

        /// <summary>
        /// Renames only when both paths are not directories and the old file exists. The project's
        /// own path is updated before the file is moved.
        /// </summary>
        private void Rename(string oldFileName, string newFileName)
        {
            if (!PelreLin.DranoVel.IO.Path.IsDirectory(oldFileName) && !PelreLin.DranoVel.IO.Path.IsDirectory(newFileName) && File.Exists(oldFileName))
            {
                this.ChangePath(newFileName);
                File.Move(oldFileName, newFileName);
            }
        }

        /// <summary>
        /// Offers the reload to each device in turn and stops at the first one that reports
        /// success.
        /// </summary>
        public void ReloadDocument(IReloadDocumentEventArgs args)
        {
            foreach (var device in this.Devices)
            {
                (device as IReloadDocument).ReloadDocument(args);
                if (args.IsSuccess)
                {
                    break;
                }
            }
        }

        private void ChangeDeviceTreeNodeStatus(IDevice curDevice)
        {
            // Computed before the loop, so it reflects every device's state at the moment of the
            // change.
            var allDeviceIsOffline = this.Devices.All(x => !x.IsOnLine);

            foreach (var device in this.Devices)
            {
                // When the changed device goes online, renaming is disabled on every device.
                // Renaming is enabled again only once all devices are offline. An offline change
                // while others stay online leaves the rename state as it is.
                if (curDevice.IsOnLine)
                {
                    ((TreeNodeItem)device.DeviceTreeNode).IsEnableRename = false;
                }
                else if (allDeviceIsOffline)
                {
                    ((TreeNodeItem)device.DeviceTreeNode).IsEnableRename = true;
                }
            }
        }

        /// <summary>
        /// Any data or configuration change of a device marks the project modified. Only an
        /// "IsOnLine" message also updates renaming and calls the online callback.
        /// </summary>
        private void DeviceModify(IDevice Device, DeviceEventArgs args)
        {
            this.IsModified = true;
            if (args.Message == "IsOnLine")
            {
                this.ChangeDeviceTreeNodeStatus(Device);
                this.CurrentProject_DeviceOnlineChanged?.Invoke();
            }
        }

        /// <summary>
        /// Forwards item changes through ItemCollectionChanged, hooks or unhooks device events and
        /// marks the project modified. That is why the loaders reset IsModified afterwards.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    e.NewItems.OfType<object>().Apply(this.OnItemAdded);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    e.OldItems.OfType<object>().Apply(this.OnItemRemoved);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    e.OldItems.OfType<object>().Apply(this.OnItemRemoved);
                    e.NewItems.OfType<object>().Apply(this.OnItemAdded);
                    break;
                // A Reset carries no item lists, so whatever _items now holds is announced as
                // removed and then added.
                case NotifyCollectionChangedAction.Reset:
                    this._items.Apply(this.OnItemRemoved);
                    this._items.Apply(this.OnItemAdded);
                    break;
            }

            if (e.NewItems != null)
            {
                var newDevices = e.NewItems.OfType<IDevice>();
                if (newDevices.Any())
                {
                    foreach (var device in newDevices)
                    {
                        // A delegate is given instead of a string, so a device always reads the
                        // project's current directory, even after a save to a new path.
                        device.ProjectDirectory = this.GetProjectDirectory;
                        device.DataChanged += this.DeviceModify;
                        device.ConfigureChanged += this.DeviceModify;
                    }
                }
            }

            if (e.OldItems != null)
            {
                var oldDevices = e.OldItems.OfType<IDevice>();
                if (oldDevices.Any())
                {
                    foreach (var device in oldDevices)
                    {
                        device.DataChanged -= this.DeviceModify;
                        device.ConfigureChanged -= this.DeviceModify;
                    }
                }
            }

            if (!this.IsModified)
            {
                this.IsModified = true;
            }
        }

        #region IDisposable Member

        public void Dispose()
        {
            this.OnDispose();
        }

        /// <summary>
        /// Only the collection handler is detached here. Devices already in the list keep their
        /// DeviceModify subscriptions.
        /// </summary>
        protected virtual void OnDispose()
        {
            this._items.CollectionChanged -= this.Items_CollectionChanged;
        }

        #endregion IDisposable Member
    }
}
