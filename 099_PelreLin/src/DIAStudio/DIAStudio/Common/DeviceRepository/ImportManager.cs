/*
 * Collects device description files picked by the user, sorts them by format and content, hands
 * each group to its own file manager, and imports them into the device repository. Progress and
 * results are exposed as bindable properties. A file dialog or a recursive folder scan fills
 * SelectedFileNameList. ClassifyFileAsync then runs ClassifyFileFormat on a worker thread, which
 * splits the paths, probes EDS keys to tell CANopen from EtherNet/IP, and fills DeviceFileList
 * from the managers' device lists. UploadFile imports through each manager, copies user-chosen
 * images and builds ImportFileSummaryMsg. The flags classifiedFile, HaveProcessdFile and
 * HaveEditedImage decide whether a repeated classify or upload call does work.
 */
namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    using LogService = PelreLin.DranoVel.IO.LogService;
    using PelreLin.DranoVel.DranoVel.Common.DeviceRepository;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Security.Policy;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml;
    using PelreLin.DranoVel.Core.IO;
    using PelreLin.DIAStudio.IO;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using PelreLin.DranoVel.Product.FileManager;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using FileInfo = PelreLin.DranoVel.Product.FileManager.FileInfo;
    using EdsManager = PelreLin.DranoVel.Product.DescriptionFile.EdsManager;

    /// <summary>
    /// import class.
    /// </summary>
    public class ImportManager : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Interger count synbol
        /// </summary>
        private int ddfCnt, ddfErrorCnt, canEDSCnt, canEDSErrorCnt, eipEDSCnt, eipEDSErrorCnt, unknownEdsCnt, esiCnt, esiErrorCnt, imgCnt, imgErrorCnt;

        /// <summary>
        /// Default image path.
        /// </summary>
        private static readonly string DDFDefaultImagePath = "pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Hardware/noimg.png";

        /// <summary>
        /// Defalt source path
        /// </summary>
        internal static readonly string Srcpath = "SrcPath";

        /// <summary>
        /// String of source field
        /// </summary>
        internal static readonly string Srcfield = "SrcField";

        /// <summary>
        /// DDF importer.
        /// </summary>
        private DdfImporter ddfImporter;

        /// <summary>
        /// CANopen EDS file manager.
        /// </summary>
        private CANEDSFileManager canEDSFileManager;

        /// <summary>
        /// EtherNet/IP EDS file manager.
        /// </summary>
        private EIPEDSFileManager eipEDSFileManager;

        /// <summary>
        /// ESI file manager.
        /// </summary>
        private ESIFileManager esiFileManager;

        /// <summary>
        /// EtherCAT customized setting manager.
        /// </summary>
        private EtherCATCustomizedSettingManager etherCATCustomizedSettingManager;

        /// <summary>
        /// Flag of classified files.
        /// </summary>
        private bool classifiedFile;

        /// <summary>
        /// Error message.
        /// </summary>
        private string errormsg;

        /// <summary>
        /// Directory information.
        /// </summary>
        private DirectoryInfo dir;

        /// <summary>
        /// EDS parser.
        /// </summary>
        private EdsParser EDSParser;

        /// <summary>
        /// default folder path
        /// </summary>
        private string defaultFolderPath = string.Empty;

        /// <summary>
        /// Flag of disposed
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Get and set imformation in Imported file.
        /// </summary>
        public bool IsDoingImportation
        {
            get => this.GetProperty(() => this.IsDoingImportation);
            set => this.SetProperty(() => this.IsDoingImportation, value);
        }

        /// <summary>
        /// Gets or sets the information of IsInFolderWay.
        /// </summary>
        public bool IsInFolderWay
        {
            get => this.GetProperty(() => this.IsInFolderWay);
            set
            {
                // Switching modes clears the path of the other mode. Setting true empties
                // FolderPathInFileWay and setting false empties FolderPathInFolderWay, so only the
                // path of the active selection mode stays visible.
                this.SetProperty(() => this.IsInFolderWay, value);
                if (value)
                {
                    this.FolderPathInFileWay = string.Empty;
                }
                else
                {
                    this.FolderPathInFolderWay = string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets or sets the information of FolderPathInFileWay.
        /// </summary>
        public string FolderPathInFileWay
        {
            get => this.GetProperty(() => this.FolderPathInFileWay);
            set => this.SetProperty(() => this.FolderPathInFileWay, value);
        }

        /// <summary>
        /// Gets or sets the information of FolderPathInFolderWay.
        /// </summary>
        public string FolderPathInFolderWay
        {
            get => this.GetProperty(() => this.FolderPathInFolderWay);
            set => this.SetProperty(() => this.FolderPathInFolderWay, value);
        }

        /// <summary>
        /// Gets or sets the information of SelectedFileNameList.
        /// </summary>
        public List<string> SelectedFileNameList
        {
            get => this.GetProperty(() => this.SelectedFileNameList);
            // Filled in dialog order by SelectDeviceDescriptionFiles or in scan order by the
            // folder scan. It is set to null by ClearAllImportFiles and after a cancelled scan.
            // ClassifyFileFormat treats null or empty as nothing to classify.
            private set => this.SetProperty(() => this.SelectedFileNameList, value);
        }

        /// <summary>
        /// Gets or sets the information of ErrorFileList.
        /// </summary>
        public ObservableCollection<FileInfo> ErrorFileList
        {
            // Stays null until the first ClassifyFileFormat run creates it, which is why
            // ClearAndReLoad and Dispose test it for null before clearing.
            get => this.GetProperty(() => this.ErrorFileList);
            private set => this.SetProperty(() => this.ErrorFileList, value);
        }

        /// <summary>
        /// Gets or sets the information of DeviceFileList.
        /// </summary>
        public ObservableCollection<IDeviceInfo> DeviceFileList
        {
            // Created in the constructor and refilled by ClassifyFileFormat in a fixed order: DDF,
            // CANopen EDS, EtherNet/IP EDS, ESI, then EtherCAT setting devices. ImportImage walks
            // this list to find images to copy.
            get => this.GetProperty(() => this.DeviceFileList);
            private set => this.SetProperty(() => this.DeviceFileList, value);
        }

        /// <summary>
        /// Gets or sets the information of HaveEditedImage.
        /// </summary>
        public bool HaveEditedImage
        {
            // Set by ChangeFrontViewImage and ChangeSideViewImage. Cleared at the end of every
            // ImportImage call and by each new selection, so a later UploadFile copies images only
            // when a new edit was made.
            get => this.GetProperty(() => this.HaveEditedImage);
            set => this.SetProperty(() => this.HaveEditedImage, value);
        }

        /// <summary>
        /// Gets or sets the information of HaveProcessdFile.
        /// </summary>
        public bool HaveProcessdFile
        {
            // Becomes true only in SetImportFinalResultMsg when an upload reports at least one
            // success. While it is true, ClassifyFileAsync does nothing and UploadFile at most
            // copies edited images.
            get => this.GetProperty(() => this.HaveProcessdFile);
            set => this.SetProperty(() => this.HaveProcessdFile, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether flag of IsLoadingDecoratorVisible for classify.
        /// </summary>
        public bool IsLoadingDecoratorVisible_ClassifyFile
        {
            // True from the moment ClassifyFileAsync starts the worker until ClassifyFileFormat
            // ends. While it is true, ClearAllImportFiles returns without touching the selection
            // that is being classified.
            get => this.GetProperty(() => this.IsLoadingDecoratorVisible_ClassifyFile);
            set => this.SetProperty(() => this.IsLoadingDecoratorVisible_ClassifyFile, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether flag of IsLoadingDecoratorVisible for upload.
        /// </summary>
        public bool IsLoadingDecoratorVisible_UploadFile
        {
            get => this.GetProperty(() => this.IsLoadingDecoratorVisible_UploadFile);
            set => this.SetProperty(() => this.IsLoadingDecoratorVisible_UploadFile, value);
        }

        /// <summary>
        /// Gets or sets the information of device .
        /// </summary>
        public IDeviceInfo SelectedDevice
        {
            get => this.GetProperty(() => this.SelectedDevice);
            set => this.SetProperty(() => this.SelectedDevice, value);
        }

        /// <summary>
        /// Gets or sets the information of ImportFileSummaryMsg.
        /// </summary>
        public string ImportFileSummaryMsg
        {
            get => this.GetProperty(() => this.ImportFileSummaryMsg);
            set => this.SetProperty(() => this.ImportFileSummaryMsg, value);
        }

        /// <summary>
        /// Gets or sets the flag to determin does Upload file or Changed Language.
        /// </summary>
        public bool DoesUploadFiles
        {
            get => this.GetProperty(() => this.DoesUploadFiles);
            set => this.SetProperty(() => this.DoesUploadFiles, value);
        }

        /// <summary>
        /// Gets the information of ProgressPercentageString
        /// </summary>
        public string ProgressPercentageString
        {
            get => this.progressPercentageString;
            // Uses an explicit backing field instead of the base property store.
            // FileManager_PropertyChanged writes both the property and, at 100 percent, the field
            // itself.
            private set => this.SetProperty(ref this.progressPercentageString, value, () => this.ProgressPercentageString);
        }

        /// <summary>
        /// Gets or sets the Event of classifyFile.
        /// </summary>
        public event Action ClassifyFileFinished;

        /// <summary>
        /// Gets or sets the Event of uploadFile.
        /// </summary>
        public event Action UploadFileFinished;

        /// <summary>
        /// Gets the information of device
        /// </summary>
        public int TotalDeviceCount
        {
            get => this.GetProperty(() => this.TotalDeviceCount);
            private set => this.SetProperty(() => this.TotalDeviceCount, value);
        }

        /// <summary>
        /// Gets the information of ImportedCANopenEDSs
        /// </summary>
        public ObservableCollection<FileInfo> ImportedCANopenEDSs
        {
            get
            {
                // Yields null once Dispose has released the CANopen manager.
                return this.canEDSFileManager?.SelectedFileInfoListToImport;
            }
        }

        /// <summary>
        /// Gets the information of ImportedEIPEDSs
        /// </summary>
        public ObservableCollection<FileInfo> ImportedEIPEDSs
        {
            get
            {
                return this.eipEDSFileManager?.SelectedFileInfoListToImport;
            }
        }

        /// <summary>
        /// Gets or sets the information of progress percentage string.
        /// </summary>
        private string progressPercentageString = string.Empty;

        /// <summary>
        /// import manager class.
        /// </summary>
        /// <param name="fileMgrResource">Resource of including CANEDSFileManager, EIPEDSFileManager and ESIFileManager.</param>
        public ImportManager(FileManagerResource fileMgrResource)
        {
            // The file managers come from the shared resource and are not created here. All four
            // must be non-null, because InitialRegistryEvents subscribes to each one without a
            // null check.
            this.ddfImporter = new DdfImporter();
            this.canEDSFileManager = fileMgrResource.CANEDSFileManager;
            this.eipEDSFileManager = fileMgrResource.EIPEDSFileManager;
            this.esiFileManager = fileMgrResource.ESIFileManager;
            this.etherCATCustomizedSettingManager = fileMgrResource.EtherCATCustomizedSettingManager;
            this.EDSParser = new EdsParser();
            // DeviceFileList is created here, but ErrorFileList is left null until classification
            // runs.
            this.DeviceFileList = new ObservableCollection<IDeviceInfo>();
            this.HaveProcessdFile = false;
            this.HaveEditedImage = false;
            this.DoesUploadFiles = false;
            // Must run after the four manager fields are assigned, because it subscribes to their
            // PropertyChanged events.
            this.InitialRegistryEvents();
        }

        /// <summary>
        /// initial registry events method
        /// </summary>
        private void InitialRegistryEvents()
        {
            // All four managers share one handler, which tells them apart by runtime type. Dispose
            // removes these same subscriptions.
            this.canEDSFileManager.PropertyChanged += this.FileManager_PropertyChanged;
            this.eipEDSFileManager.PropertyChanged += this.FileManager_PropertyChanged;
            this.esiFileManager.PropertyChanged += this.FileManager_PropertyChanged;
            this.etherCATCustomizedSettingManager.PropertyChanged += this.FileManager_PropertyChanged;
        }

        /// <summary>
        /// Clear all import files and count,than get import folder path.
        /// </summary>
        public void ClearAndReLoad()
        {
            // Resets results and counters shown in the view. classifiedFile and
            // SelectedFileNameList are left unchanged, so whether the next ClassifyFileAsync call
            // runs still depends on them.
            this.HaveProcessdFile = false;
            this.HaveEditedImage = false;
            this.errormsg = string.Empty;

            // Empties the DDF selection and both EDS file lists in place. The ESI and setting
            // managers are not touched here.
            this.ddfImporter.ClearSelectedFiles();
            this.canEDSFileManager?.SelectedFileInfoListToImport?.Clear();
            this.eipEDSFileManager?.SelectedFileInfoListToImport?.Clear();

            if (this.ErrorFileList != null)
            {
                this.ErrorFileList.Clear();
            }

            if (this.DeviceFileList != null)
            {
                this.DeviceFileList.Clear();
                // The path fields are cleared inside this block, so they are reset only while
                // DeviceFileList exists, which holds from construction until Dispose.
                this.FolderPathInFolderWay = string.Empty;
                this.FolderPathInFileWay = string.Empty;
            }

            this.ImportFileSummaryMsg = string.Empty;
            this.ProgressPercentageString = string.Empty;
        }

        /// <summary>
        /// To select device description files.
        /// </summary>
        public void SelectDeviceDescriptionFiles()
        {
            // The filter offers one combined entry for all three extensions and one entry for each
            // extension alone. Multiselect lets a single dialog pick files of mixed formats.
            System.Windows.Forms.OpenFileDialog pathDlg = new System.Windows.Forms.OpenFileDialog();
            pathDlg.Filter = "All supported description files|*.ddf;*.eds;*.xml|DDF|*.ddf|EDS|*.eds|ESI|*.xml";
            pathDlg.Multiselect = true;
            if (pathDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Resetting these flags lets the next ClassifyFileAsync and UploadFile calls run
                // in full for the new selection.
                this.HaveProcessdFile = false;
                this.classifiedFile = false;
                this.HaveEditedImage = false;
                // Coming from folder mode, both paths are emptied first. Setting IsInFolderWay to
                // false on the next line then clears the folder path again through its setter.
                if (this.IsInFolderWay)
                {
                    this.FolderPathInFolderWay = "";
                    this.FolderPathInFileWay = "";
                }

                this.IsInFolderWay = false;
                // Devices of the previous classification are dropped, so the view is empty until
                // ClassifyFileAsync runs for the new list.
                this.DeviceFileList.Clear();
                SelectedFileNameList = pathDlg?.FileNames?.ToList();
                // Derives the displayed folder by removing the first file's short name from its
                // full path. For example, "C:\dev\a.eds" with short name "a.eds" becomes
                // "C:\dev\".
                this.FolderPathInFileWay = pathDlg.FileNames[0].Replace(pathDlg.SafeFileNames[0], "");
            }
        }

        /// <summary>
        /// To select device description file folder asynchronous.
        /// </summary>
        /// <param name="cancellationToken">cancell Token member.</param>
        /// <returns>Note asynchronous method, no return.</returns>
        public async Task SelectDeviceDescriptionFileFolderAsync(CancellationToken cancellationToken = default)
        {
            // The dialog opens at the last folder chosen in this instance, which is empty until
            // the first successful pick.
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog()
            {
                SelectedPath = this.defaultFolderPath,
            };

            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.HaveProcessdFile = false;
                this.classifiedFile = false;
                this.HaveEditedImage = false;
                // Coming from file mode, both paths are emptied before switching, and the folder
                // path is then set to the new pick below.
                if (!this.IsInFolderWay)
                {
                    this.FolderPathInFolderWay = string.Empty;
                    this.FolderPathInFileWay = string.Empty;
                }

                this.IsInFolderWay = true;
                // The device count and list are reset before the scan so the view does not show
                // devices from the previous selection.
                this.TotalDeviceCount = 0;
                this.DeviceFileList.Clear();
                // Remembered so the next folder dialog starts at this folder.
                this.defaultFolderPath = folderDialog.SelectedPath;
                this.FolderPathInFolderWay = folderDialog.SelectedPath;

                // ToList runs inside Task.Run, so the whole lazy recursive walk of GetImportFiles
                // happens on a pool thread and not on the UI thread. If the token is already
                // cancelled before the task starts, awaiting it throws OperationCanceledException.
                SelectedFileNameList = await Task.Run(() => GetImportFiles(folderDialog.SelectedPath, cancellationToken).ToList(), cancellationToken);
                // A scan cancelled midway returns a partial list, so that list is thrown away and
                // the folder path is cleared. ClassifyFileFormat then finds nothing to classify.
                if (cancellationToken.IsCancellationRequested)
                {
                    SelectedFileNameList = null;
                    this.FolderPathInFolderWay = string.Empty;
                    return;
                }
            }
        }

        /// <summary>
        /// Clear all import files.
        /// </summary>
        public void ClearAllImportFiles()
        {
            // A classification in progress reads SelectedFileNameList and the managers' lists, so
            // clearing is refused while its loading flag is set.
            if (this.IsLoadingDecoratorVisible_ClassifyFile)
            {
                return;
            }

            // classifiedFile goes back to false so a later selection can be classified again.
            this.classifiedFile = false;
            this.SelectedFileNameList = null;
            this.FolderPathInFolderWay = string.Empty;
            this.FolderPathInFileWay = string.Empty;

            this.ddfImporter.ClearSelectedFiles();
            // Passes null for both the file list and the error list, replacing the lists
            // ClassifyFileFormat handed to each EDS manager.
            this.canEDSFileManager.SetSelectedFileInfoListToImport(null, null);
            this.eipEDSFileManager.SetSelectedFileInfoListToImport(null, null);
        }

        /// <summary>
        /// Classify file format asynchronous.
        /// </summary>
        /// <returns>Note asynchronous method, no return.</returns>
        public Task ClassifyFileAsync()
        {
            // Classification runs only once per selection and not after a successful upload.
            // classifiedFile is set on the calling thread before the worker starts, so a second
            // call made while the first is still running returns an already completed task.
            if (!this.classifiedFile && !this.HaveProcessdFile)
            {
                this.IsLoadingDecoratorVisible_ClassifyFile = true;
                this.classifiedFile = true;
                // ClassifyFileFormat catches its own exceptions, so the returned task completes
                // normally. Callers can also learn that it finished through ClassifyFileFinished.
                return Task.Run(() => this.ClassifyFileFormat());
            }
            else
            {
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Classify import file format.
        /// </summary>
        private void ClassifyFileFormat()
        {
            try
            {
                // The count is reset first and is only set again at the end when devices were
                // found, so an empty or failed run leaves it at 0.
                this.TotalDeviceCount = 0;
                this.DeviceFileList?.Clear();
                // The first run creates ErrorFileList. Later runs reuse and empty the same
                // collection, so existing bindings stay attached.
                if (this.ErrorFileList != null)
                {
                    this.ErrorFileList?.Clear();
                }
                else
                {
                    this.ErrorFileList = new ObservableCollection<FileInfo>();
                }

                // Empty defaults let every later step run unchanged when nothing is selected. Each
                // manager then simply gets an empty input.
                IEnumerable<string> ddfFilePaths = Enumerable.Empty<string>(), edsFilePaths = Enumerable.Empty<string>(), esiFilePaths = Enumerable.Empty<string>(), settingFilePaths = Enumerable.Empty<string>();
                var eipEDS = new ObservableCollection<FileInfo>();
                var canEDS = new ObservableCollection<FileInfo>();
                // The Where filters are lazy and are evaluated when used below. Matching ignores
                // case, so "A.EDS" counts as an EDS file.
                if (this.SelectedFileNameList != null && this.SelectedFileNameList.Count() > 0)
                {
                    ddfFilePaths = this.SelectedFileNameList.Where(x => x.EndsWith(".ddf", StringComparison.InvariantCultureIgnoreCase));
                    edsFilePaths = this.SelectedFileNameList.Where(x => x.EndsWith(".eds", StringComparison.InvariantCultureIgnoreCase));

                    // XML files are not split by extension but by their root element. AnalyzeXml
                    // returns ESI paths and EtherCAT customized setting paths separately.
                    AnalyzeXml(this.SelectedFileNameList.Where(x => x.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase)), out var temp1, out var temp2);
                    esiFilePaths = temp1;
                    settingFilePaths = temp2;
                }

                // DDF devices are added first, so they appear at the top of DeviceFileList.
                this.ddfImporter.GetImportFiles(ddfFilePaths.ToList());
                foreach (var ds in this.ddfImporter.SelectFiles)
                {
                    this.DeviceFileList.Add(ds);
                }

                var canErrorEDS = new ObservableCollection<FileInfo>();
                var eipErrorEDS = new ObservableCollection<FileInfo>();
                if (edsFilePaths != null && edsFilePaths.Count() > 0)
                {
                    // Each group of lists below is a lookup table. Entry i of a Section list and
                    // entry i of the matching key list name one INI-style key, and the parser
                    // returns the values through the matching value list. The value lists are
                    // shared across all EDS files in the loop.
                    List<string> CHK_Section = new List<string>()
                    {
                        "DeviceInfo",
                        "DeviceInfo",
                        "DeviceInfo",
                    };
                    List<string> CHK_key = new List<string>()
                    {
                        "VendorNumber",
                        "ProductNumber",
                        "RevisionNumber",
                    };
                    List<string> CHK_value = new List<string>();

                    // The values of this table decide the CANopen probe. A file counts as CANopen
                    // only when all four keys have non-empty values.
                    List<string> VendDev_Section = new List<string>()
                    {
                        "DeviceInfo",
                        "DeviceInfo",
                        "1000",
                        "1018sub1",
                    };

                    List<string> VendDev_key = new List<string>()
                    {
                        "VendorName",
                        "ProductName",
                        "DefaultValue",
                        "DefaultValue",
                    };

                    List<string> VendDev_value = new List<string>();

                    // These four identity values must all be numeric for a CANopen file to be
                    // marked CORRECT.
                    List<string> VenDevCode_Section = new List<string>()
                    {
                        "1018sub1",
                        "1000",
                        "1018sub2",
                        "1018sub3",
                    };

                    List<string> VenDevCode_key = new List<string>()
                    {
                        "DefaultValue",
                        "DefaultValue",
                        "DefaultValue",
                        "DefaultValue",
                    };

                    List<string> VenDevCode_value = new List<string>();

                    // Name and code keys of an EtherNet/IP file. Empty names are filled from these
                    // codes further down.
                    List<string> Cls_Section_2 = new List<string>()
                    {
                        "Device",
                        "Device",
                        "Device",
                        "Device",
                        "Device",
                    };

                    List<string> Cls_key_2 = new List<string>()
                    {
                        "VendName",
                        "VendCode",
                        "ProdName",
                        "ProdCode",
                        "ProdTypeStr",
                    };

                    List<string> Cls_value_2 = new List<string>();

                    // The values of these five keys decide the EtherNet/IP probe. They are also
                    // the codes joined into the modified safe name of an EtherNet/IP file.
                    List<string> Cls_Section_1 = new List<string>()
                    {
                        "Device",
                        "Device",
                        "Device",
                        "Device",
                        "Device",
                    };
                    List<string> Cls_key = new List<string>()
                    {
                        "VendCode",
                        "ProdType",
                        "ProdCode",
                        "MajRev",
                        "MinRev",
                    };
                    List<string> Cls_value = new List<string>();

                    foreach (var edsFilePath in edsFilePaths)
                    {
                        // isCANopen has three states: null when neither probe matched, true when
                        // the CANopen probe matched, and false when only the EtherNet/IP probe
                        // matched. checkFile becomes true when both probes matched.
                        bool? isCANopen = null;
                        bool checkFile = false;
                        FileInfo edsFileInfo = new FileInfo();
                        try
                        {
                            edsFileInfo.FilePath = edsFilePath;
                            // The short name is the text after the last backslash, for example
                            // "a.eds" from "C:\dev\a.eds".
                            edsFileInfo.SafeName = edsFilePath.Split('\\').Last();

                            this.EDSParser.ReadMultiKeyInCANopen(edsFileInfo.FilePath, ref VendDev_Section, ref VendDev_key, ref VendDev_value);
                            // All four CANopen probe values are present, so the file is treated as
                            // CANopen and its identity values are checked next.
                            if (!VendDev_value.Any(x => string.IsNullOrEmpty(x)))
                            {
                                isCANopen = true;

                                this.EDSParser.ReadMultiKeyInCANopen(edsFileInfo.FilePath, ref VenDevCode_Section, ref VenDevCode_key, ref VenDevCode_value);
                                this.EDSParser.ReadMultiKeyInCANopen(edsFileInfo.FilePath, ref CHK_Section, ref CHK_key, ref CHK_value);
                                int value;
                                var venValue = string.Empty;
                                var ven = false;

                                // Each identity value must be hex with a "0x" prefix or a decimal
                                // integer. For example, "0x1A" is padded to "0000001A",
                                // "0x123456789" is cut to its last eight digits, "23456789", and
                                // "4660" parses as decimal. The first value that is neither sets
                                // ven to false and stops the loop.
                                for (int i = 0; i < VenDevCode_value.Count; i++)
                                {
                                    string temps = VenDevCode_value[i];
                                    // A bare "0x" has only two characters, so it goes to
                                    // int.TryParse, fails and rejects the file.
                                    if (temps.Length > 2 && temps.ToLower().Substring(0, 2) == "0x")
                                    {
                                        venValue = temps.Substring(2).PadLeft(8, '0');
                                        if (venValue.Length > 8)
                                        {
                                            venValue = venValue.Substring(venValue.Length - 8);
                                        }

                                        ven = true;
                                    }
                                    else if (int.TryParse(temps, out value))
                                    {
                                        ven = true;
                                    }
                                    else
                                    {
                                        ven = false;
                                        break;
                                    }
                                }

                                // An empty value list leaves ven false, so such a file is marked
                                // ERR_CONTENT like one with a non-numeric value.
                                if (ven)
                                {
                                    edsFileInfo.ModSafeName += ".eds";
                                    edsFileInfo.FileErrorType = DeviceErrorType.CORRECT;
                                }
                                else
                                {
                                    edsFileInfo.FileErrorType = DeviceErrorType.ERR_CONTENT;
                                }

                                // The file is added to the CANopen list whether or not its values
                                // checked out. Its FileErrorType tells the manager which case
                                // applies.
                                canEDS.Add(edsFileInfo);
                            }

                            // The EtherNet/IP probe runs for every file, including those already
                            // taken as CANopen, so that files matching both probes can be
                            // detected.
                            this.EDSParser.ReadMultiKeyInEip(edsFileInfo.FilePath, ref Cls_Section_1, ref Cls_key, ref Cls_value);
                            if (Cls_value != null && Cls_value.All(x => !string.IsNullOrEmpty(x)))
                            {
                                if (isCANopen == true)
                                {
                                    checkFile = true;
                                }
                                else
                                {
                                    isCANopen = false;
                                }
                            }

                            // Files matched only by the EtherNet/IP probe read their name and code
                            // keys, and the class values are read again.
                            if (!checkFile && isCANopen == false)
                            {
                                edsFileInfo.FileFormat = FileFormat.EDS_EIP;
                                this.EDSParser.ReadMultiKeyInEip(edsFileInfo.FilePath, ref Cls_Section_2, ref Cls_key_2, ref Cls_value_2);
                                this.EDSParser.ReadMultiKeyInEip(edsFileInfo.FilePath, ref Cls_Section_1, ref Cls_key, ref Cls_value);
                                // The fallback fill needs all five name and code values. For
                                // example, an empty VendName takes VendCode, an empty ProdName
                                // takes ProdCode, and an empty ProdTypeStr takes ProdType from the
                                // probe values.
                                if (Cls_value_2.Count == Cls_key_2.Count)
                                {
                                    if (string.IsNullOrWhiteSpace(Cls_value_2[0]))
                                    {
                                        Cls_value_2[0] = Cls_value_2[1];
                                    }

                                    if (string.IsNullOrWhiteSpace(Cls_value_2[2]))
                                    {
                                        Cls_value_2[2] = Cls_value_2[3];
                                    }

                                    if (string.IsNullOrWhiteSpace(Cls_value_2[4]))
                                    {
                                        Cls_value_2[4] = Cls_value[1];
                                    }
                                }
                            }

                            // A file matching both probes or neither is reported as an
                            // unknown-format content error. It goes to the overall error list and
                            // to both EtherNet/IP lists.
                            if (checkFile || !isCANopen.HasValue)
                            {
                                edsFileInfo.FileErrorType = DeviceErrorType.ERR_CONTENT;
                                edsFileInfo.FileFormat = FileFormat.UNKNOWN;
                                this.ErrorFileList.Add(edsFileInfo);
                                eipErrorEDS.Add(edsFileInfo);
                                eipEDS.Add(edsFileInfo);
                            }
                            else if (isCANopen == true && VendDev_value.Any(x => string.IsNullOrEmpty(x)))
                            {
                                edsFileInfo.FileErrorType = DeviceErrorType.ERR_CONTENT;
                                edsFileInfo.FileFormat = FileFormat.UNKNOWN;
                                this.ErrorFileList.Add(edsFileInfo);
                                canErrorEDS.Add(edsFileInfo);
                                canEDS.Add(edsFileInfo);
                            }
                            else if (isCANopen != true || VendDev_value.Any(x => string.IsNullOrEmpty(x)))
                            {
                                if (isCANopen == false && Cls_value.Any(x => string.IsNullOrEmpty(x)))
                                {
                                    edsFileInfo.FileErrorType = DeviceErrorType.ERR_LACKMUSTFILLED;
                                    edsFileInfo.FileFormat = FileFormat.UNKNOWN;
                                    this.ErrorFileList.Add(edsFileInfo);
                                    eipErrorEDS.Add(edsFileInfo);
                                    eipEDS.Add(edsFileInfo);
                                    continue;
                                }

                                // Classification continues only when every name and code value,
                                // after the fallback fill, and every class value is non-empty.
                                if (!Cls_value_2.Any(x => string.IsNullOrEmpty(x)) && !Cls_value.Any(x => string.IsNullOrEmpty(x)))
                                {
                                    var categoryList = new List<string>();
                                    // Collects the key names of the "Device Classification"
                                    // section. Each key is tried in turn below.
                                    this.EDSParser.ReadSection(edsFileInfo.FilePath, "Device Classification", ref categoryList);

                                    if (categoryList?.Count > 0)
                                    {
                                        string ModSafeName = string.Empty;
                                        bool findCls = false;
                                        // For each category, the five class codes are joined as
                                        // four hex digits each into ModSafeName. For example,
                                        // "0x1F" gives "001F", decimal "300" gives "012C", and
                                        // "0x12345" is cut to "2345". Five codes give 20 hex
                                        // digits plus ".eds". A non-numeric code stops the join
                                        // and that category fails.
                                        foreach (var cat in categoryList)
                                        {
                                            this.EDSParser.ReadString(edsFileInfo.FilePath, "Device Classification", cat, "", out ModSafeName);
                                            edsFileInfo.FileFormat = FileFormat.EDS_EIP;
                                            bool hextoint = false;

                                            foreach (string CatCode in Cls_value)
                                            {
                                                if (CatCode.ToLower().Contains("0x"))
                                                {
                                                    string FinCatCode = CatCode.Substring(CatCode.ToLower().IndexOf("0x") + 2).PadLeft(4, '0');
                                                    if (FinCatCode.Length > 4)
                                                    {
                                                        FinCatCode = FinCatCode.Substring(FinCatCode.Length - 4);
                                                    }

                                                    edsFileInfo.ModSafeName += FinCatCode;

                                                    hextoint = true;
                                                }
                                                else if (int.TryParse(CatCode, out int value))
                                                {
                                                    string Fvalue = value.ToString("X4");
                                                    edsFileInfo.ModSafeName += Fvalue;

                                                    hextoint = true;
                                                }
                                                else
                                                {
                                                    hextoint = false;
                                                    break;
                                                }
                                            }

                                            // The file is added to the EtherNet/IP list for each
                                            // category tried, before the outcome of that category
                                            // is known.
                                            eipEDS.Add(edsFileInfo);
                                            // The first category whose codes all convert marks the
                                            // file CORRECT and ends the category loop.
                                            if (hextoint)
                                            {
                                                edsFileInfo.ModSafeName += ".eds";
                                                findCls = true;
                                                edsFileInfo.FileErrorType = DeviceErrorType.CORRECT;
                                                break;
                                            }

                                            edsFileInfo.FileErrorType = DeviceErrorType.ERR_LACKMUSTFILLED;
                                            eipErrorEDS.Add(edsFileInfo);
                                        }

                                        // A file with a working category skips the error handling
                                        // that follows and moves on to the next EDS file.
                                        if (findCls)
                                        {
                                            continue;
                                        }

                                        // Every category failed, so the file becomes an
                                        // unknown-format content error in the EtherNet/IP error
                                        // list.
                                        edsFileInfo.FileErrorType = DeviceErrorType.ERR_CONTENT;
                                        edsFileInfo.FileFormat = FileFormat.UNKNOWN;
                                        eipErrorEDS.Add(edsFileInfo);
                                        continue;
                                    }

                                    // A missing or empty "Device Classification" section makes the
                                    // file a content error in all three error and EtherNet/IP
                                    // lists.
                                    edsFileInfo.FileErrorType = DeviceErrorType.ERR_CONTENT;
                                    edsFileInfo.FileFormat = FileFormat.UNKNOWN;
                                    this.ErrorFileList.Add(edsFileInfo);
                                    eipErrorEDS.Add(edsFileInfo);
                                    eipEDS.Add(edsFileInfo);
                                    continue;
                                }

                                // Reached when a name, code or class value is still empty after
                                // the fallback fill.
                                edsFileInfo.FileErrorType = DeviceErrorType.ERR_CONTENT;
                                edsFileInfo.FileFormat = FileFormat.UNKNOWN;
                                this.ErrorFileList.Add(edsFileInfo);
                                eipErrorEDS.Add(edsFileInfo);
                                eipEDS.Add(edsFileInfo);
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception while reading one file marks only that file as a
                            // content error. The loop then continues with the next file.
                            edsFileInfo.FileErrorType = DeviceErrorType.ERR_CONTENT;
                            edsFileInfo.FileFormat = FileFormat.UNKNOWN;
                            eipErrorEDS.Add(edsFileInfo);
                            this.ErrorFileList.Add(edsFileInfo);
                            eipEDS.Add(edsFileInfo);
                        }
                    }
                }

                // Each EDS manager receives its full list and its error list. The device lists it
                // exposes afterwards are what gets added to DeviceFileList.
                this.canEDSFileManager.SetSelectedFileInfoListToImport(canEDS, canErrorEDS);
                this.eipEDSFileManager.SetSelectedFileInfoListToImport(eipEDS, eipErrorEDS);
                // CANopen devices are added before EtherNet/IP devices, which keeps the fixed
                // order of DeviceFileList.
                if (canEDS?.Count > 0)
                {
                    var canDevices = this.canEDSFileManager?.SelectedDeviceListToImport;
                    if (canDevices != null && canDevices.Count() > 0)
                    {
                        foreach (var ds in canDevices)
                        {
                            this.DeviceFileList.Add(ds);
                        }
                    }
                }

                if (eipEDS?.Count > 0)
                {
                    var eipDevices = this.eipEDSFileManager.SelectedDeviceListToImport;
                    if (eipDevices != null && eipDevices.Count() > 0)
                    {
                        foreach (var ds in eipDevices)
                        {
                            this.DeviceFileList.Add(ds);
                        }
                    }
                }

                // ESI paths are checked by their own manager, which then exposes the devices to
                // import.
                this.esiFileManager.CheckEsiFiles(esiFilePaths);
                var esi = this.esiFileManager?.SelectedDeviceListToImport;
                if (esi != null && esi.Count() > 0)
                {
                    foreach (var ds in esi)
                    {
                        this.DeviceFileList.Add(ds);
                    }
                }

                // EtherCAT customized setting files come last in DeviceFileList.
                this.etherCATCustomizedSettingManager.CheckSettingFiles(settingFilePaths);
                var etherCatSetting = this.etherCATCustomizedSettingManager?.SelectedDeviceListToImport;
                if (etherCatSetting != null)
                {
                    foreach (var ds in etherCatSetting)
                    {
                        this.DeviceFileList.Add(ds);
                    }
                }

                // File names are joined with a leading tab each, for example "\ta.eds\tb.eds".
                // They are logged together with the localized error count.
                if (ErrorFileList?.Count > 0)
                {
                    string ErrorFilName = string.Empty;
                    for (int i = 0; i < ErrorFileList.Count; i++)
                    {
                        ErrorFilName = ErrorFilName + "\t" + ErrorFileList[i].SafeName;
                    }

                    LogService.Error(UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_ERRORCONTENTFILENUMBER") + " " +
                        UIFrameworkManager.LanguageManager.GetString("DEVREPOS_FILEERROR_AMOUNT") + ": " + this.ErrorFileList.Count.ToString() +
                        "\n" + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_ERRORCONTENTFILE") + ErrorFilName);
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in classification is logged, and the steps below still run.
                // The loading indicator is therefore cleared and ClassifyFileFinished is raised in
                // every case.
                LogService.Error("There are some problems on classify Files: " + ex.ToString());
            }

            if (this.DeviceFileList?.Count > 0)
            {
                this.TotalDeviceCount = this.DeviceFileList.Count;
            }

            this.IsLoadingDecoratorVisible_ClassifyFile = false;
            // Raised on the worker thread that ClassifyFileAsync started, not on the caller's
            // thread.
            this.ClassifyFileFinished?.Invoke();
        }

        /// <summary>
        /// Analyze XMLs
        /// </summary>
        /// <param name="xmlFilePaths">XML file path</param>
        /// <param name="esis"> get values.</param>
        /// <param name="etherCATCunstomizeds">Get values.</param>
        private static void AnalyzeXml(IEnumerable<string> xmlFilePaths, out List<string> esis, out List<string> etherCATCunstomizeds)
        {
            esis = new List<string>();
            etherCATCunstomizeds = new List<string>();
            // ConformanceLevel.Auto lets the reader accept both whole documents and fragments, so
            // the root test below is not blocked by a conformance error.
            var settings = new XmlReaderSettings
            {
                ConformanceLevel = ConformanceLevel.Auto,
            };

            foreach (var path in xmlFilePaths)
            {
                try
                {
                    using (var reader = XmlReader.Create(path, settings))
                    {
                        // MoveToContent skips the declaration, comments and whitespace, so
                        // LocalName is the name of the first element.
                        reader.MoveToContent();
                        // The local name must match exactly, with case, to count as an EtherCAT
                        // customized setting file. Every other first element, whatever its name,
                        // sends the path to the ESI list.
                        if (reader.LocalName == "DeltaEtherCAT")
                        {
                            etherCATCunstomizeds.Add(path);
                        }
                        else
                        {
                            esis.Add(path);
                        }
                    }
                }
                catch
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// File manager property change method handler.
        /// </summary>
        /// <param name="sender">Sender member.</param>
        /// <param name="e">Event member.</param>
        private void FileManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only progress changes from a file manager are handled. All other property names are
            // ignored.
            if ((sender is IFileManager) && (e.PropertyName == "ProgressPercentage"))
            {
                var sd = sender as IFileManager;
                string FileLongName = string.Empty;

                // The label comes from the runtime type of the sender. A manager of any other type
                // gets an empty label.
                if (sd is CANEDSFileManager)
                {
                    FileLongName = UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN");
                }
                else if (sd is EIPEDSFileManager)
                {
                    FileLongName = UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP");
                }
                else if (sd is ESIFileManager)
                {
                    FileLongName = UIFrameworkManager.LanguageManager.GetString("BOP_ESI");
                }
                else if (sd is EtherCATCustomizedSettingManager)
                {
                    FileLongName = UIFrameworkManager.LanguageManager.GetString("BOP_ECAT_CUSTOMIZED_SETTING");
                }

                // For example, a label "EDS" with progress 45 becomes "EDS(45%)".
                this.ProgressPercentageString = FileLongName + "(" + sd.ProgressPercentage.ToString() + "%)";
                if (sd.ProgressPercentage == 100)
                {
                    // At 100 percent, the localized loading text replaces the percentage in the
                    // backing field.
                    this.progressPercentageString = UIFrameworkManager.LanguageManager.GetString("BOP_Loading");
                }
            }
        }

        /// <summary>
        /// Upload files.
        /// </summary>
        public void UploadFile()
        {
            try
            {
                // The counters are reset first, so later steps add only the counts of this run.
                this.IsLoadingDecoratorVisible_UploadFile = true;
                int succCount = 0, errorCount = 0;
                this.ddfCnt = 0;
                this.ddfErrorCnt = 0;
                this.canEDSCnt = 0;
                this.canEDSErrorCnt = 0;
                this.eipEDSCnt = 0;
                this.eipEDSErrorCnt = 0;
                this.imgCnt = 0;
                this.imgErrorCnt = 0;
                // After a successful upload, a repeated call only copies newly edited images, or
                // does nothing when there are none. Files are never imported twice.
                if (this.HaveProcessdFile && this.HaveEditedImage)
                {
                    this.ImportImage(out this.imgCnt, out this.imgErrorCnt);
                    this.IsLoadingDecoratorVisible_UploadFile = false;
                    return;
                }
                else if (this.HaveProcessdFile)
                {
                    this.IsLoadingDecoratorVisible_UploadFile = false;
                    return;
                }

                // The summary is rebuilt from empty for this run.
                this.ImportFileSummaryMsg = string.Empty;
                string ecatMsg;
                string eipMsg = string.Empty;
                string escMsg = string.Empty;

                int canDiag = 0;

                // The DDF line reports either the success count or a failure. The failure count is
                // appended on the same line below.
                if (this.ddfImporter.Import(true, out this.ddfCnt, out this.ddfErrorCnt))
                {
                    this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + "\n" + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_SUCCESS") + " " +
                                                this.ddfCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_DDF");
                }
                else
                {
                    this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + "\n" + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_FAIL") + " " +
                                                UIFrameworkManager.LanguageManager.GetString("BOP_DDF");
                }

                if (this.ddfErrorCnt > 0)
                {
                    this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + " " + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_FAIL") + " " + this.ddfErrorCnt.ToString() +
                                                " " + UIFrameworkManager.LanguageManager.GetString("BOP_DDF");
                }

                // The summary text of the CANopen manager is appended only when that manager had
                // files selected. The last out value is overwritten by later calls.
                this.canEDSFileManager.ImportFiles(this.canEDSFileManager.SelectedDeviceListToImport, out ecatMsg, out this.canEDSCnt, out this.canEDSErrorCnt, out canDiag);
                if (this.canEDSFileManager?.SelectedFileInfoListToImport?.Count() > 0)
                {
                    this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + ecatMsg;
                }

                // The EtherNet/IP import also reports a count of unknown EDS files. This count is
                // added to the error total.
                this.eipEDSFileManager.ImportFiles(this.eipEDSFileManager.SelectedDeviceListToImport, out eipMsg, out this.eipEDSCnt, out this.eipEDSErrorCnt, out this.unknownEdsCnt);
                if (this.eipEDSFileManager?.SelectedFileInfoListToImport?.Count() > 0)
                {
                    this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + eipMsg;
                }

                // succCount and errorCount are reused to hold the counts of the ESI import.
                escMsg = string.Empty;
                succCount = 0;
                errorCount = 0;
                this.esiFileManager.ImportFiles(this.esiFileManager.SelectedDeviceListToImport, out escMsg, out succCount, out errorCount, out canDiag);
                if ((this.esiFileManager.SelectedDeviceListToImport != null) && (this.esiFileManager.SelectedDeviceListToImport.Count() > 0))
                {
                    this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + escMsg;
                }

                string customizedSettingMsg;
                int settingSuccCnt, settingErrorCnt;
                this.etherCATCustomizedSettingManager.ImportFiles(this.etherCATCustomizedSettingManager.SelectedDeviceListToImport, out customizedSettingMsg, out settingSuccCnt, out settingErrorCnt, out canDiag);
                if (this.etherCATCustomizedSettingManager.SelectedDeviceListToImport.Any())
                {
                    this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + customizedSettingMsg;
                }

                // For example, 2 DDF, 1 EtherNet/IP, 3 CANopen, 4 ESI and 0 setting successes give
                // a total of 10.
                succCount = this.ddfCnt + this.eipEDSCnt + this.canEDSCnt + succCount + settingSuccCnt;
                errorCount = this.ddfErrorCnt + this.eipEDSErrorCnt + this.canEDSErrorCnt + errorCount + this.unknownEdsCnt + settingErrorCnt;

                // Images are copied after all file imports, so the target folders of the imported
                // devices exist by then.
                this.ImportImage(out this.imgCnt, out this.imgErrorCnt);
                // A success line is added only when the success total is above 0, and it sets
                // HaveProcessdFile. An error line is added only when the error total is above 0.
                this.SetImportFinalResultMsg(true, succCount);
                this.SetImportFinalResultMsg(false, errorCount);

                // The category refresh must run before ClearAllImportFiles.
                // GetAllCategoryListFromIndexFile refreshes only the managers that still hold a
                // selection, so clearing first would skip every refresh.
                this.GetAllCategoryListFromIndexFile();
                this.ClearAllImportFiles();
            }
            catch (Exception ex)
            {
                // On failure the categories are still refreshed, but the selection is kept, so the
                // same files can be uploaded again.
                this.GetAllCategoryListFromIndexFile();
                this.IsLoadingDecoratorVisible_UploadFile = false;
                LogService.Error("Device Repository-There are some problems in imported Files: " + ex.ToString());
            }

            // The indicator is cleared on every path. The early returns above clear it themselves.
            this.IsLoadingDecoratorVisible_UploadFile = false;
        }

        /// <summary>
        /// Import image method
        /// </summary>
        /// <param name="successCnt">Set import success counter</param>
        /// <param name="errorCnt">Set import error counter</param>
        private void ImportImage(out int successCnt, out int errorCnt)
        {
            successCnt = 0;
            errorCnt = 0;
            if (this.DeviceFileList?.Count > 0)
            {
                foreach (var device in this.DeviceFileList)
                {
                    // A front image is copied only when it differs from the default image paths.
                    // The front view is compared with both the EDS and the DDF default, and the
                    // side view only with the DDF default.
                    if (!string.IsNullOrEmpty(device.ImagePath_FrontView) &&
                        device.ImagePath_FrontView != EdsManager.GetDefaultImagePath() && device.ImagePath_FrontView != ImportManager.DDFDefaultImagePath)
                    {
                        // The source is the external file picked by the user. The target is the
                        // repository path set by ChangeFrontViewImage.
                        if (this.CanFileBeUsed((string)device.ExternalImagePath_FrontView, device.ImagePath_FrontView))
                        {
                            successCnt++;
                        }
                        else
                        {
                            errorCnt++;
                        }
                    }

                    if (!string.IsNullOrEmpty(device.ImagePath_SideView) && device.ImagePath_SideView != ImportManager.DDFDefaultImagePath)
                    {
                        if (this.CanFileBeUsed((string)device.ExternalImagePath_SideView, device.ImagePath_SideView))
                        {
                            successCnt++;
                        }
                        else
                        {
                            errorCnt++;
                        }
                    }
                }
            }

            // The flag is cleared however many copies failed, so failed images are not retried by
            // the next UploadFile call.
            this.HaveEditedImage = false;
        }

        /// <summary>
        /// Judging whether the file can be used
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="savePath">Save path.</param>
        /// <returns>Gets the result of judging result.</returns>
        private bool CanFileBeUsed(string fileName, string savePath)
        {
            try
            {
                // A missing or null source path counts as a failure without any exception being
                // thrown.
                if (!File.Exists(fileName))
                {
                    return false;
                }

                // The extension is the text after the last dot. A path without a dot yields the
                // whole path as its extension.
                string ext = savePath.Split('.').LastOrDefault();
                if (string.IsNullOrEmpty(ext) || string.IsNullOrEmpty(savePath))
                {
                    return false;
                }

                // Only the extension is lowercased. For example, "C:\img\dev.PNG" becomes
                // "C:\img\dev.png".
                savePath = savePath.Substring(0, savePath.Length - ext.Length) + ext.ToLower();

                // The folder is the part before the last backslash and is created when missing. A
                // path without a backslash makes Substring throw, which is caught below and
                // returns false.
                string directoryPath = savePath.Substring(0, savePath.LastIndexOf(@"\"));
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                // An existing image at the target is overwritten.
                File.Copy(fileName, savePath, true);
                return true;
            }
            catch (Exception e)
            {
                // Every failure is logged with the source file name and then reported as false, so
                // one bad image does not stop the loop in ImportImage.
                LogService.Error("[DeviceRepository] " + fileName + "\n" + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Import message.
        /// </summary>
        /// <param name="isSucess">The flag to determine is import success.</param>
        /// <param name="rltCnt"> Result count.</param>
        private void SetImportFinalResultMsg(bool isSucess, int rltCnt = 0)
        {
            if (isSucess)
            {
                // A zero success count adds nothing and leaves HaveProcessdFile as it was, so a
                // run that imported nothing can be uploaded again.
                if (rltCnt > 0)
                {
                    this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + "\n" + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_COMPLETETASK");
                    this.HaveProcessdFile = true;
                }
            }
            else if (rltCnt > 0)
            {
                this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + "\n" + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_FILE_ERROR");
            }
        }

        /// <summary>
        /// To change front view image.
        /// </summary>
        /// <param name="buttonTag">Button Tag member.</param>
        public void ChangeFrontViewImage(object buttonTag)
        {
            if (this.SelectedDevice != null)
            {
                System.Windows.Forms.OpenFileDialog pathDlg = new System.Windows.Forms.OpenFileDialog();
                pathDlg.Filter = "PNG image files|*.png;";
                pathDlg.Multiselect = false;
                if (pathDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The picked file is shown at once. The path is replaced by the repository
                    // target below when the format has one.
                    this.SelectedDevice.ImagePath_FrontView = pathDlg.FileName;
                    string SafePathName = pathDlg.SafeFileName;
                    string savedPath = string.Empty;

                    // The target path depends on the device format. DDF uses the device file name
                    // without its extension. For CANopen and EtherNet/IP, the device name minus
                    // its last four characters plus the image's last four characters is used. For
                    // example, device "abc.eds" and image "photo.png" give "abc.png".
                    switch (this.SelectedDevice.FileFormat)
                    {
                        case FileFormat.DDF:
                            savedPath = DdfManager.GetDeviceImagePath(Path.GetFileNameWithoutExtension(this.SelectedDevice.FileName), ImageType.FrontView);
                            break;
                        case FileFormat.EDS_CANopen:
                            // When the base names already match, the picked name is used as is.
                            // For example, "abc.eds" with "abc.png" also gives "abc.png". Names
                            // shorter than four characters make Substring throw.
                            if (this.SelectedDevice.FileName.Substring(0, this.SelectedDevice.FileName.Length - 4) == SafePathName.Substring(0, SafePathName.Length - 4))
                            {
                                savedPath = EdsManager.GetCANImagePath(SafePathName);
                            }
                            else
                            {
                                savedPath = EdsManager.GetCANImagePath(this.SelectedDevice.FileName.Substring(0, this.SelectedDevice.FileName.Length - 4) +
                                                                            SafePathName.Substring(SafePathName.Length - 4, 4));
                            }

                            break;
                        case FileFormat.EDS_EIP:
                            if (this.SelectedDevice.FileName.Substring(0, this.SelectedDevice.FileName.Length - 4) == SafePathName.Substring(0, SafePathName.Length - 4))
                            {
                                savedPath = EdsManager.GetEIPImagePath(SafePathName);
                            }
                            else
                            {
                                savedPath = EdsManager.GetEIPImagePath(this.SelectedDevice.FileName.Substring(0, this.SelectedDevice.FileName.Length - 4) +
                                                                            SafePathName.Substring(SafePathName.Length - 4, 4));
                            }

                            break;
                    }

                    // For formats without a case above, such as ESI, savedPath stays empty. The
                    // image path then keeps the picked file and no external path is recorded.
                    if (!string.IsNullOrEmpty(savedPath))
                    {
                        this.SelectedDevice.ExternalImagePath_FrontView = pathDlg.FileName;
                        this.SelectedDevice.ImagePath_FrontView = savedPath;
                    }

                    // Marks an edit so that the next UploadFile copies images even after a
                    // successful import.
                    this.HaveEditedImage = true;
                }
            }
        }

        /// <summary>
        /// To change side view image.
        /// </summary>
        /// <param name="buttonTag">Button Tag member</param>
        public void ChangeSideViewImage(object buttonTag)
        {
            if (this.SelectedDevice != null)
            {
                System.Windows.Forms.OpenFileDialog pathDlg = new System.Windows.Forms.OpenFileDialog();
                pathDlg.Filter = "PNG image files|*.png;";
                pathDlg.Multiselect = false;
                if (pathDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.SelectedDevice.ImagePath_SideView = pathDlg.FileName;
                    string SafePathName = pathDlg.SafeFileName;
                    string savedPath = string.Empty;

                    // Unlike the front view, the side view target for EDS formats is always built
                    // from the device base name and the image extension.
                    switch (this.SelectedDevice.FileFormat)
                    {
                        case FileFormat.DDF:
                            savedPath = DdfManager.GetDeviceImagePath(Path.GetFileNameWithoutExtension(this.SelectedDevice.FileName), ImageType.SideView);
                            break;
                        case FileFormat.EDS_CANopen:
                            savedPath = EdsManager.GetCANImagePath(this.SelectedDevice.FileName.Substring(0, this.SelectedDevice.FileName.Length - 4) + SafePathName.Substring(SafePathName.Length - 4, 4));
                            break;
                        case FileFormat.EDS_EIP:
                            savedPath = EdsManager.GetEIPImagePath(this.SelectedDevice.FileName.Substring(0, this.SelectedDevice.FileName.Length - 4) + SafePathName.Substring(SafePathName.Length - 4, 4));
                            break;
                    }

                    if (!string.IsNullOrEmpty(savedPath))
                    {
                        this.SelectedDevice.ExternalImagePath_SideView = pathDlg.FileName;
                        this.SelectedDevice.ImagePath_SideView = savedPath;
                    }

                    // Has the same effect as in ChangeFrontViewImage: the next UploadFile call
                    // copies images.
                    this.HaveEditedImage = true;
                }
            }
        }

        /// <summary>
        /// To change language of import message.
        /// </summary>
        public void ChangeLanguageImportResultMsg()
        {
            // Rebuilds the summary in the current language from the counter fields, which keep the
            // counts of the last UploadFile run. Success lines come first, then failure lines,
            // then the totals.
            this.ImportFileSummaryMsg = string.Empty;
            this.SetImportResultMsg(true, this.ddfCnt, FileFormat.DDF);
            this.SetImportResultMsg(true, this.eipEDSCnt, FileFormat.EDS_EIP);
            this.SetImportResultMsg(true, this.canEDSCnt, FileFormat.EDS_CANopen);
            this.SetImportResultMsg(true, this.esiCnt, FileFormat.ESI);

            this.SetImportResultMsg(false, this.ddfErrorCnt, FileFormat.DDF);
            this.SetImportResultMsg(false, this.eipEDSErrorCnt, FileFormat.EDS_EIP);
            this.SetImportResultMsg(false, this.unknownEdsCnt, FileFormat.UNKNOWN);
            this.SetImportResultMsg(false, this.canEDSErrorCnt, FileFormat.EDS_CANopen);
            this.SetImportResultMsg(false, this.esiErrorCnt, FileFormat.ESI);

            // For example, 2 DDF, 1 EtherNet/IP and 3 CANopen successes with no ESI give a total
            // of 6.
            int succCount = this.ddfCnt + this.eipEDSCnt + this.canEDSCnt + this.esiCnt;
            int errorCount = this.ddfErrorCnt + this.eipEDSErrorCnt + this.canEDSErrorCnt + this.esiErrorCnt;

            this.SetImportFinalResultMsg(true, succCount);
            this.SetImportFinalResultMsg(false, errorCount);
        }

        /// <summary>
        /// Sets file import summary.
        /// </summary>
        /// <param name="isSucess">The flag to judging is success</param>
        /// <param name="fileCnt"> File counter</param>
        /// <param name="fileFormat"> File format.count</param>
        private void SetImportResultMsg(bool isSucess, int fileCnt, FileFormat fileFormat = FileFormat.UNKNOWN)
        {
            // Zero counts add nothing. FileFormat.UNKNOWN has text only in the failure branch.
            if (isSucess && fileCnt > 0)
            {
                // Adds the prefix and then the count and the format label. For example, success
                // with 3 for EDS_CANopen gives a new line with the success text, "3" and the
                // CANopen label.
                this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + "\n" + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_SUCCESS") + " ";
                switch (fileFormat)
                {
                    case FileFormat.DDF:
                        this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + fileCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_DDF");
                        break;
                    case FileFormat.EDS_CANopen:
                        this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + fileCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN");
                        break;
                    case FileFormat.EDS_EIP:
                        this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + fileCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP");
                        break;
                    case FileFormat.ESI:
                        this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + fileCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_ESI");
                        break;
                }
            }
            else if (!isSucess && fileCnt > 0)
            {
                this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + "\n" + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_FAIL") + " ";
                switch (fileFormat)
                {
                    case FileFormat.DDF:
                        this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + fileCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_DDF");
                        break;
                    case FileFormat.EDS_CANopen:
                        this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + fileCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN");
                        break;
                    case FileFormat.EDS_EIP:
                        this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + fileCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP");
                        break;
                    case FileFormat.ESI:
                        this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + fileCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_ESI");
                        break;
                    case FileFormat.UNKNOWN:
                        this.ImportFileSummaryMsg = this.ImportFileSummaryMsg + fileCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_FILEERROR");
                        break;
                }
            }
        }

        /// <summary>
        /// To Get all category list From Index file.
        /// </summary>
        public void GetAllCategoryListFromIndexFile()
        {
            // The EDS managers are tested by their file lists and the ESI and setting managers by
            // their device lists. Only a manager with something selected refreshes its category
            // list.
            if (this.eipEDSFileManager?.SelectedFileInfoListToImport?.Any() == true)
            {
                this.eipEDSFileManager.GetCategoryListFromIndexFile();
            }

            if (this.canEDSFileManager?.SelectedFileInfoListToImport?.Any() == true)
            {
                this.canEDSFileManager.GetCategoryListFromIndexFile();
            }

            // The ESI and setting managers are accessed without a null check, so they must still
            // be set. Dispose unsubscribes them but keeps the references.
            if (this.esiFileManager.SelectedDeviceListToImport?.Any() == true)
            {
                this.esiFileManager.GetCategoryListFromIndexFile();
            }

            if (this.etherCATCustomizedSettingManager.SelectedDeviceListToImport?.Any() == true)
            {
                this.etherCATCustomizedSettingManager.GetCategoryListFromIndexFile();
            }
        }

        /// <summary>
        /// to Dispose each of element in ImportManager
        /// </summary>
        /// <param name="disposing">flag true</param>
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated calls do nothing. The disposing argument is not
            // consulted.
            if (!this.disposedValue)
            {
                // Unsubscribing keeps the shared managers from calling back into this instance.
                // Only the two EDS manager fields are set to null, so ImportedCANopenEDSs and
                // ImportedEIPEDSs return null afterwards.
                if (this.canEDSFileManager != null)
                {
                    this.canEDSFileManager.PropertyChanged -= this.FileManager_PropertyChanged;
                    this.canEDSFileManager = null;
                }

                if (this.eipEDSFileManager != null)
                {
                    this.eipEDSFileManager.PropertyChanged -= this.FileManager_PropertyChanged;
                    this.eipEDSFileManager = null;
                }

                if (this.esiFileManager != null)
                {
                    this.esiFileManager.PropertyChanged -= this.FileManager_PropertyChanged;
                }

                if (this.etherCATCustomizedSettingManager != null)
                {
                    this.etherCATCustomizedSettingManager.PropertyChanged -= this.FileManager_PropertyChanged;
                }

                this.EDSParser = null;
                this.dir = null;

                // The collections are emptied before release, so any views still bound to them see
                // them cleared.
                if (this.ErrorFileList != null)
                {
                    this.ErrorFileList.Clear();
                    this.ErrorFileList = null;
                }

                if (this.DeviceFileList != null)
                {
                    this.DeviceFileList.Clear();
                    this.DeviceFileList = null;
                }

                // Drops all handlers of ClassifyFileFinished so a classification still running
                // cannot call back into listeners.
                this.ClassifyFileFinished = null;
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// to Dispose object
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
            // Tells the garbage collector not to run a finalizer for this instance, because
            // cleanup has already run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Asynchronous import files.
        /// </summary>
        /// <param name="directoryPath">Directory Path.</param>
        /// <param name="cancellationToken">cancel token.</param>
        /// <returns>Return file path by directory path.</returns>
        private IEnumerable<string> GetImportFiles(string directoryPath, CancellationToken cancellationToken = default)
        {
            // A lazy iterator walks the tree depth first. It yields the matching files of a
            // folder, then recurses into each subfolder. For example, root\a.eds, root\sub\b.DDF
            // and root\sub\c.txt yield root\a.eds and then root\sub\b.DDF. A missing folder yields
            // nothing.
            if (!Directory.Exists(directoryPath))
            {
                yield break;
            }

            // The token is checked before each file and each subfolder, so a cancellation stops
            // the walk within one step.
            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            IEnumerable<string> temp;
            try
            {
                // The extension filter ignores case and matches the same three formats as the file
                // dialog.
                temp = Directory.EnumerateFiles(directoryPath)
                                .Where(y => y.EndsWith(".eds", StringComparison.InvariantCultureIgnoreCase) ||
                                            y.EndsWith(".ddf", StringComparison.InvariantCultureIgnoreCase) ||
                                            y.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase));
            }
            catch
            {
                yield break;
            }

            // The enumerator is driven by hand because C# does not allow yield return inside a try
            // block with a catch clause. Only MoveNext is wrapped, so an access error while
            // listing ends the file list but still lets the subfolders be scanned.
            using (var fileEnumerator = temp.GetEnumerator())
            {
                while (true)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        yield break;
                    }

                    try
                    {
                        if (!fileEnumerator.MoveNext())
                        {
                            break;
                        }
                    }
                    catch
                    {
                        break;
                    }

                    yield return fileEnumerator.Current;
                }
            }

            try
            {
                // Subfolders are listed only after all files of this folder have been yielded.
                temp = Directory.EnumerateDirectories(directoryPath);
            }
            catch
            {
                yield break;
            }

            using (var directoryEnumerator = temp.GetEnumerator())
            {
                while (true)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        yield break;
                    }

                    try
                    {
                        if (!directoryEnumerator.MoveNext())
                        {
                            break;
                        }
                    }
                    catch
                    {
                        break;
                    }

                    // Each recursive call checks the same token, so a cancellation deep in the
                    // tree stops every level above it as well.
                    foreach (var file in this.GetImportFiles(directoryEnumerator.Current, cancellationToken))
                    {
                        yield return file;
                    }
                }
            }
        }
    }
}
