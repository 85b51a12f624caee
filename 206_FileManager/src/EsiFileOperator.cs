/*
 * Collects EtherCAT description XML files from a folder scan, a multi-select file dialog or a
 * drop, and turns them into a flat list of vendor, file, device and error rows, linked by parent
 * IDs, that a tree list binds to. The browse and drop methods fill FileList. CreateInstallTreeList
 * then reads each file into InstallList, and Install passes the checked file rows' stored file
 * data to DiaReader. For removal, CreateRemoveTreeList rebuilds InstallList from what DiaReader
 * reports as installed, and Uninstall removes the device rows under each checked file row.
 * InstallList and TreeList are shared state set by the two Create methods, so one of them must run
 * before Install, Uninstall, GetWarningMessage or the check-state methods.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils.Extensions;
using DevExpress.XtraTreeList.Nodes;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Xml.ESI;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using IDevice = SolsaVel.Common.Interface.DescriptionFile.IDevice;
using System.IO;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using System.Linq;
using DevExpress.XtraTreeList.Columns;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.CustomUI;
using System.Threading;
using Ookii.Dialogs.WinForms;
using SolsaVel.Common.CustomUI.Appearance;

namespace FileManager
{
    internal sealed class EsiFileOperator : FileOperatorBase
    {
        /// <summary>
        /// Returns the chosen folder path, or an empty string when the dialog is cancelled or the
        /// folder has neither files nor subfolders. FileList is cleared first, so in those cases it
        /// is left empty rather than holding the previous selection.
        /// </summary>
        public override string BrowseFolder_Click(VistaFolderBrowserDialog folderBrowserDialog)
        {
            FileList.Clear();

            // Opens at the last folder that was saved, or at the desktop when nothing has been
            // saved yet.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.ESI_FOLDER_PATH))
            {
                folderBrowserDialog.SelectedPath = Properties.Settings.Default.ESI_FOLDER_PATH;
            }
            else
            {
                folderBrowserDialog.SelectedPath =
                    Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            var result = folderBrowserDialog.ShowDialog();

            if (result != DialogResult.OK) return string.Empty;

            var folderPath = folderBrowserDialog.SelectedPath;
            var filePathList = Directory.GetFiles(folderPath);
            var folderPathList = Directory.GetDirectories(folderPath);

            // Only the top level is checked here, so a folder holding nothing but empty subfolders
            // passes and is scanned, and the method can return its path with FileList still empty.
            if (!filePathList.Any() && !folderPathList.Any()) return string.Empty;

            MySplashScreenManager.ShowForm("", "");

            // Walks every subdirectory and takes files of any extension; EsiReader's content
            // check, not the extension, decides what is kept.
            foreach (string filePath in Directory.EnumerateFiles(folderPath, "*", SearchOption.AllDirectories))
            {
                if (EsiReader.CheckFileIsEtherCATInfo(filePath))
                {
                    FileList.Add(filePath);
                }
            }

            MySplashScreenManager.CloseForm();
            // The folder is remembered only once the dialog was confirmed and the folder was not
            // empty.
            Properties.Settings.Default.ESI_FOLDER_PATH = folderBrowserDialog.SelectedPath;
            Properties.Settings.Default.Save();
            return folderBrowserDialog.SelectedPath;
        }

        /// <summary>
        /// Lets the user pick several .xml files, keeps those EsiReader accepts in FileList, and
        /// returns GetFilenameList(). FileList is cleared first, so a cancelled dialog leaves it
        /// empty and returns an empty string.
        /// </summary>
        public override string BrowseFile_Click(OpenFileDialog openFileDialog)
        {
            FileList.Clear();

            if (!string.IsNullOrEmpty(Properties.Settings.Default.ESI_FILE_PATH))
            {
                openFileDialog.InitialDirectory = Properties.Settings.Default.ESI_FILE_PATH;
            }
            else
            {
                openFileDialog.InitialDirectory =
                    Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            openFileDialog.Filter = "ESI File (.xml)|*.xml";
            openFileDialog.Multiselect = true;
            openFileDialog.RestoreDirectory = true;
            var result = openFileDialog.ShowDialog();

            if (result != DialogResult.OK) return string.Empty;

            MySplashScreenManager.ShowForm("", "");

            foreach (string filePath in openFileDialog.FileNames)
            {
                if (EsiReader.CheckFileIsEtherCATInfo(filePath))
                {
                    FileList.Add(filePath);
                }
            }

            MySplashScreenManager.CloseForm();

            // The remembered directory is that of the first accepted file; when no file passes the
            // check, the setting stays as it was.
            if (FileList.Any())
            {
                var path = FileList.FirstOrDefault();
                Properties.Settings.Default.ESI_FILE_PATH = Path.GetDirectoryName(path);
                Properties.Settings.Default.Save();
            }

            return GetFilenameList();
        }

        /// <summary>
        /// Unlike the two browse methods, dropped files are not checked for content. They are only
        /// filtered by a case-sensitive ".xml" ending, so a name ending in ".XML" is dropped.
        /// </summary>
        public override void TextEdit_File_DragDrop(string[] files)
        {
            FileList.Clear();

            FileList.AddRange(files.Where(x => Path.GetFileName(x).EndsWith(".xml")));
        }

        /// <summary>
        /// Reads every file in FileList into rows for installation and binds them to the tree,
        /// reporting progress per file. isSelectAllClick receives the tri-state of the enabled file
        /// rows' checkboxes.
        /// </summary>
        public override void CreateInstallTreeList(MyRowMergeTreeList treeList, IReadOnlyList<IDevice> moduleInUsedList, out bool? isSelectAllClick)
        {
            isSelectAllClick = false;

            TreeList = treeList;
            int index = 0;
            InstallList = new List<ViewModuleBase>();
            List<ViewModuleBase> errorVendorGroup = new List<ViewModuleBase>();

            // GetInstallList looks up vendor rows in InstallList, so adding each file's rows here
            // before the next file is read lets later files reuse a vendor row created by an
            // earlier one.
            foreach (string filePath in FileList)
            {
                index++;
                // Progress is the share of files processed, truncated; with 3 files it reports 33,
                // 66 and then 100.
                int persent = (int)(100.0 * ((double)index / FileList.Count));
                UpdateProgress.Invoke(persent);

                // Files that cannot be read produce no rows here but add rows to errorVendorGroup,
                // which is shared across all files through the ref argument.
                var typeInfoList = GetInstallList(filePath, moduleInUsedList, ref errorVendorGroup);

                if (typeInfoList.Any())
                {
                    InstallList.AddRange(typeInfoList);
                }
            }

            InstallList = InstallList.OrderBy(x => x.Name).ToList();
            // Error rows are appended after the sort, so they follow all vendor, file and device
            // rows in the list.
            InstallList.AddRange(errorVendorGroup);
            isSelectAllClick = GetAllEnableCheckState();
            UpdateProgress.Invoke(100);
            Thread.Sleep(100);
            TreeList.SafeInvoke(() =>
            {
                TreeList.Columns.Clear();
                TreeList.BeginUpdate();
                TreeList.DataSource = InstallList;
                TreeList.SetFocusedNode(TreeList.GetNodeByVisibleIndex(0));
                TreeList.ExpandToLevel(1);
                // The IsChecked column is captioned with the product name and given a DPI-scaled
                // minimum width, while the Name column is hidden with a visible index of -1.
                TreeList.Columns.ForEach(column =>
                {
                    column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;

                    switch (column.FieldName)
                    {
                        case "IsChecked":
                            column.Caption = Properties.Resources.ProductName;
                            column.Width = 200;
                            column.MinWidth = DPI.LogicalToDeviceUnits(150);
                            break;

                        case "Name":
                            column.VisibleIndex = -1;
                            break;

                        default:
                            break;
                    }
                });
                TreeList.EndUpdate();
            });
        }

        /// <summary>
        /// Shows the warning text only when some row in the current InstallList is marked as a
        /// module in use; otherwise the label is hidden.
        /// </summary>
        public override void GetWarningMessage(LabelControl labelControl)
        {
            if (InstallList.Any(x => x.IsModuleInUsed))
            {
                labelControl.Visible = true;
                labelControl.Text = Properties.Resources.DescriptionFileCannotReImported;
                labelControl.ForeColor = AutoColorDefine.FromSkin.TEXT_WARNING;
            }
            else
            {
                labelControl.Visible = false;
            }
        }

        /// <summary>
        /// Builds the removal view from DiaReader's installed ESI entries, grouped as vendor row,
        /// then file row, then one device row per entry. File rows start checked unless a device in
        /// them is in use or locked.
        /// </summary>
        public override void CreateRemoveTreeList(MyRowMergeTreeList treeList, IReadOnlyList<IDevice> moduleInUsedList, out bool? isSelectAllClick)
        {
            isSelectAllClick = false;

            TreeList = treeList;
            InstallList = new List<ViewModuleBase>();

            var uninstallInfoList = DiaReader.GetUninstallInfoList(FileTypeCode.ESI);
            int index = 0;

            foreach (UninstallInfoBase uninstallInfo in uninstallInfoList)
            {
                index++;
                // Progress counts every entry, including those skipped by the type check below.
                int persent = (int)(100.0 * ((double)index / uninstallInfoList.Count));
                UpdateProgress.Invoke(persent);

                if (uninstallInfo is not EsiUninstallInfo esiUninstallInfo) continue;

                // Vendor rows are matched by vendor ID, so entries from different files with the
                // same vendor share one group.
                var vendorGroupRow = InstallList.FirstOrDefault(x => x.ViewModuleType == ViewModuleType.VendorGroup && x.VendorID == esiUninstallInfo.Basic.VendorId);

                if (vendorGroupRow == null)
                {
                    vendorGroupRow = new ViewModuleBase(ViewModuleType.VendorGroup, 0)
                    {
                        Name = uninstallInfo.VendorName,
                        Image = uninstallInfo.VendorImage,
                        VendorID = esiUninstallInfo.Basic.VendorId,
                    };
                    InstallList.Add(vendorGroupRow);
                }
                else
                {
                    if (vendorGroupRow.Image == null && uninstallInfo.VendorImage != null)
                    {
                        vendorGroupRow.Image = uninstallInfo.VendorImage;
                    }

                    // The longer vendor name wins; a 5-character name is replaced by a
                    // 12-character one for the same ID.
                    if (vendorGroupRow.Name.Length < uninstallInfo.VendorName.Length)
                    {
                        vendorGroupRow.Name = uninstallInfo.VendorName;
                    }
                }

                // File rows are matched by file name alone, so a second entry with the same file
                // name is attached to the first matching row, whatever vendor it sits under.
                var fileRow = InstallList.FirstOrDefault(x => x.ViewModuleType == ViewModuleType.FileGroup && x.Name == uninstallInfo.FileName);

                if (fileRow == null)
                {
                    fileRow = new ViewModuleBase(ViewModuleType.FileGroup, vendorGroupRow.ID)
                    {
                        Name = uninstallInfo.FileName,
                        FileStatus = FileManagerEnum.FileStatus.Normal,
                        IsChecked = true,
                    };
                    InstallList.Add(fileRow);
                }

                // IDs are shown as "#x" plus eight upper-case hex digits; a revision of 0x12
                // becomes "#x00000012".
                var deviceRow = new ViewModuleBase(ViewModuleType.Device, fileRow.ID)
                {
                    Name = $"{uninstallInfo.ProdName} ({esiUninstallInfo.ProdDesc})",
                    Image = uninstallInfo.ProdImage,
                    Revision = $"#x{esiUninstallInfo.Basic.RevisionNo:X8}",
                    ProdSeries = uninstallInfo.ProdSeries,
                    ProdCode = $"#x{esiUninstallInfo.Basic.ProductCode:X8}",
                    FileStatus = FileManagerEnum.FileStatus.Normal,
                    DiaDeviceId = esiUninstallInfo.DiaDeviceId,
                };

                // A device matching an in-use module on vendor ID, product code and revision makes
                // its whole file row unchecked and read-only. Because Uninstall removes per file,
                // that file's other devices stay installed too.
                foreach (IEsiDevice device in moduleInUsedList.OfType<IEsiDevice>())
                {
                    if (device.VendorId == esiUninstallInfo.Basic.VendorId &&
                        device.ProductCode == esiUninstallInfo.Basic.ProductCode &&
                        device.RevisionNo == esiUninstallInfo.Basic.RevisionNo)
                    {
                        fileRow.FileStatus = FileManagerEnum.FileStatus.Warning;
                        fileRow.Message = Properties.Resources.FileSummaryWarning;
                        fileRow.IsChecked = false;
                        fileRow.IsReadOnly = true;
                        deviceRow.IsModuleInUsed = true;
                        deviceRow.FileStatus = FileManagerEnum.FileStatus.Warning;
                        deviceRow.Message = Properties.Resources.DeviceIsUseAndCanNotRemove;
                        break;
                    }
                }

                // Locked entries block removal of their file in the same way, but the device row
                // is not marked as in use.
                if (((UninstallInfoBase)esiUninstallInfo).IsLock)
                {
                    fileRow.FileStatus = FileManagerEnum.FileStatus.Warning;
                    fileRow.Message = Properties.Resources.FileSummaryWarning;
                    fileRow.IsChecked = false;
                    fileRow.IsReadOnly = true;
                    deviceRow.FileStatus = FileManagerEnum.FileStatus.Warning;
                    deviceRow.Message = Properties.Resources.DefaultFileCannotRemoved;
                }

                InstallList.Add(deviceRow);
            }

            InstallList = InstallList.OrderBy(x => x.Name).ToList();
            isSelectAllClick = GetAllEnableCheckState();
            UpdateProgress.Invoke(100);
            Thread.Sleep(100);
            TreeList.SafeInvoke(() =>
            {
                TreeList.Columns.Clear();
                TreeList.BeginUpdate();
                TreeList.DataSource = InstallList;
                TreeList.SetFocusedNode(TreeList.GetNodeByVisibleIndex(0));
                TreeList.ExpandToLevel(1);
                TreeList.Columns.ForEach(column =>
                {
                    column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;

                    switch (column.FieldName)
                    {
                        case "IsChecked":
                            column.Caption = Properties.Resources.ProductName;
                            column.Width = 200;
                            column.MinWidth = DPI.LogicalToDeviceUnits(150);
                            break;

                        case "Name":
                            column.VisibleIndex = -1;
                            break;

                        default:
                            break;
                    }
                });
                TreeList.EndUpdate();
            });
        }

        public override MyResult Install(ReferenceBool isNeedToUpdateProductList, List<IDevice> reloadModuleList)
        {
            // ValidInstallList runs before the rows are gathered.
            ValidInstallList();
            int index = 0;
            // Only visible, checked file rows of type EsiViewModel are installed; vendor and
            // device rows are display-only here.
            var myViewModelList = InstallList.OfType<EsiViewModel>()
                .Where(x => x.IsChecked && x.ViewModuleType == ViewModuleType.FileGroup && x.Visible)
                .ToList();
            string errorMessage = string.Empty;

            foreach (var myViewModel in myViewModelList)
            {
                index++;
                int persent = (int)(100.0 * index / myViewModelList.Count);
                UpdateProgress.Invoke(persent);
                var filePath = myViewModel.FilePath;
                var externalFilePathList = myViewModel.ExternalFilePathList;
                var vendorType = myViewModel.EsiVendorType;
                var groupTypes = myViewModel.EsiGroupTypeList;
                // The vendor, groups and valid devices stored on the row by GetInstallList are
                // passed in, so the file is not read again here.
                var result = DiaReader.InstallEsiDeviceList(filePath, externalFilePathList, vendorType, groupTypes, myViewModel.EsiDeviceTypeList, SolsaVel.Define.Project.DescriptionFileStatus.NotLocked);

                // A failing file does not stop the loop; each failure adds one line to a combined
                // message and the remaining files are still installed.
                if (!result.Result)
                {
                    var fileName = Path.GetFileName(myViewModel.FilePath);
                    errorMessage += $"Install \"{fileName}\" error: {result.ErrorMessage}.\r\n";
                }
            }

            // The database is saved even when some installs failed, so successful files persist
            // and the failure is returned afterwards.
            DiaReader.SaveDb();

            if (!string.IsNullOrEmpty(errorMessage))
            {
                return MyResult.Failure(errorMessage);
            }

            // The flag is only ever raised, never cleared, and only when every file installed
            // without error.
            if (InstallList.Any() && !isNeedToUpdateProductList.Value)
            {
                isNeedToUpdateProductList.Value = true;
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Removes every device row under each visible, checked file row from DiaReader by its DIA
        /// device ID, then saves the database once.
        /// </summary>
        public override void Uninstall(ReferenceBool isNeedToUpdateProductList)
        {
            ValidUninstallList();
            int index = 0;
            var removeModuleList = InstallList
                .Where(x => x.Visible && x.IsChecked && x.ViewModuleType == ViewModuleType.FileGroup).ToList();

            foreach (ViewModuleBase fileRow in removeModuleList)
            {
                index++;
                int persent = (int)(100.0 * index / removeModuleList.Count);
                UpdateProgress.Invoke(persent);

                // Device rows are found by ParentID equal to the file row's ID, so removal relies
                // on the parent links built by CreateRemoveTreeList.
                foreach (ViewModuleBase deviceRow in InstallList.Where(x => x.ParentID == fileRow.ID))
                {
                    DiaReader.RemoveRow(FileTypeCode.ESI, deviceRow.DiaDeviceId);
                }
            }

            UpdateProgress.Invoke(100);
            DiaReader.SaveDb();
        }

        /// <summary>
        /// Returns the tri-state of the select-all box over file rows that are neither read-only
        /// nor in Warning state. It returns false when none exist or none are checked, true when
        /// all are checked, and null for a mix; with 3 enabled rows and 2 checked it returns null.
        /// </summary>
        public override bool? GetAllEnableCheckState()
        {
            var enableViewModelList = InstallList.Where(x => x.ViewModuleType == ViewModuleType.FileGroup && x.FileStatus != FileManagerEnum.FileStatus.Warning && !x.IsReadOnly);
            int enableCountSum = enableViewModelList.Count();
            int checkedCount = enableViewModelList.Count(x => x.IsChecked);
            int unCheckedCount = enableViewModelList.Count(x => !x.IsChecked);

            if (enableCountSum == 0 || enableCountSum == unCheckedCount)
            {
                return false;
            }

            if (enableCountSum == checkedCount)
            {
                return true;
            }

            return null;
        }

        /// <summary>
        /// Acts on the same set of rows that GetAllEnableCheckState counts, so after a call with
        /// true that method returns true whenever any enabled row exists.
        /// </summary>
        public override void SetCanClickValueState(bool enable)
        {
            InstallList.Where(x => x.ViewModuleType == ViewModuleType.FileGroup && x.IsReadOnly == false && x.FileStatus != FileManagerEnum.FileStatus.Warning).ForEach(x => x.IsChecked = enable);
        }

        /// <summary>
        /// Builds the rows for one file: a vendor row (only when InstallList has none for this
        /// vendor ID), one file row and one device row per device entry. A file that cannot be read
        /// yields an empty list and adds rows to errorGroup instead.
        /// </summary>
        private List<ViewModuleBase> GetInstallList(string esiFilePath, IReadOnlyList<IDevice> moduleInUsedList, ref List<ViewModuleBase> errorGroup)
        {
            var viewModelList = new List<ViewModuleBase>();

            var typeInfoResult = EsiReader.GetEsiInformation(esiFilePath);

            if (!typeInfoResult.Result)
            {
                // All unreadable files share one "Error Files" root row, created on the first
                // failure; each failed file then gets a child row carrying the reader's error
                // message.
                var errorVendorGroup = errorGroup.FirstOrDefault(x => x.ParentID == 0 && x.ViewModuleType == ViewModuleType.ErrorGroup);

                if (errorVendorGroup == null)
                {
                    errorVendorGroup = new ViewModuleBase(ViewModuleType.ErrorGroup, 0)
                    {
                        Name = "Error Files",
                        Image = Properties.Resources.error_16x16
                    };

                    errorGroup.Add(errorVendorGroup);
                }

                var errorFileRow = new ViewModuleBase(ViewModuleType.ErrorGroup, errorVendorGroup.ID)
                {
                    Name = Path.GetFileName(esiFilePath) + " (" + typeInfoResult.ErrorMessage + ")",
                };
                errorGroup.Add(errorFileRow);
                return viewModelList;
            }

            var (etherCATInfo, deviceInfoList, externalFilePathList) = typeInfoResult.ReturnValue;
            // The vendor ID text is parsed by EsiReader and cast to uint so it can be compared
            // with the uint IDs of in-use modules below.
            uint vendorId = (uint)EsiReader.ParseHexDecValue(etherCATInfo.Vendor.Id);
            var vendor = EsiReader.GetDisplayName(etherCATInfo.Vendor.Name);
            var image = EsiReader.GetImage(Path.GetDirectoryName(esiFilePath)!, etherCATInfo.Vendor.Item);
            // Vendor rows from earlier files live in InstallList, not in the returned list, so
            // only a new vendor row is returned for adding.
            var vendorRow = InstallList.FirstOrDefault(x => x.ViewModuleType == ViewModuleType.VendorGroup && x.VendorID == vendorId);

            if (vendorRow == null)
            {
                vendorRow = new ViewModuleBase(ViewModuleType.VendorGroup, 0)
                {
                    VendorID = vendorId,
                    Name = vendor,
                    Image = image,
                };
                viewModelList.Add(vendorRow);
            }
            else
            {
                if (vendorRow.Image == null && image != null)
                {
                    vendorRow.Image = image;
                }

                if (vendorRow.Name.Length < vendor.Length)
                {
                    vendorRow.Name = vendor;
                }
            }

            // The file row is an EsiViewModel because it carries the parsed data that Install
            // later hands to DiaReader.
            var fileRow = new EsiViewModel(ViewModuleType.FileGroup, vendorRow.ID)
            {
                Name = Path.GetFileName(esiFilePath),
                FileStatus = FileManagerEnum.FileStatus.Normal,
                IsChecked = true,
            };

            var correctDeviceInfo = deviceInfoList.Where(x => x.Result);

            // With no devices, or none read correctly, the file is marked Error, unchecked and
            // read-only, so it cannot be installed.
            if (!deviceInfoList.Any() || !correctDeviceInfo.Any())
            {
                fileRow.FileStatus = FileManagerEnum.FileStatus.Error;
                fileRow.Message = Properties.Resources.FileSummaryWarning;
                fileRow.IsReadOnly = true;
                fileRow.IsChecked = false;
            }
            else if (deviceInfoList.Count != correctDeviceInfo.Count())
            {
                fileRow.FileStatus = FileManagerEnum.FileStatus.Warning;
                fileRow.Message = Properties.Resources.FileSummaryWarning;
            }

            fileRow.FilePath = esiFilePath;
            fileRow.EsiVendorType = etherCATInfo.Vendor;
            fileRow.EsiGroupTypeList = etherCATInfo.Descriptions.Groups;
            var deviceList = correctDeviceInfo.Select(x => x.ReturnValue).ToList();
            fileRow.EsiDeviceTypeList = deviceList;
            fileRow.ExternalFilePathList = externalFilePathList;
            viewModelList.Add(fileRow);

            // Every device entry, failed ones included, gets a row, so failures show up as Error
            // rows under the file.
            foreach (MyResult<EtherCATInfoDescriptionsDevice> deviceInfo in deviceInfoList)
            {
                EtherCATInfoDescriptionsDevice device = deviceInfo.ReturnValue;
                var deviceRow = new ViewModuleBase(ViewModuleType.Device, fileRow.ID)
                {
                    Name = $"{device.Type.Value} ({EsiReader.GetDisplayName(device.Name)})",
                };

                if (!string.IsNullOrEmpty(device.GroupType))
                {
                    deviceRow.ProdSeries = device.GroupType;
                }

                if (!string.IsNullOrEmpty(device.Type.ProductCode))
                {
                    deviceRow.ProdCode = device.Type.ProductCode;
                }

                if (!string.IsNullOrEmpty(device.Type.RevisionNo))
                {
                    deviceRow.Revision = device.Type.RevisionNo;
                }

                deviceRow.Image = EsiReader.GetImage(Path.GetDirectoryName(esiFilePath)!, device.Item);

                // The product code and revision are passed as the strings written in the file, and
                // the vendor ID as its decimal text.
                bool deviceIsAlreadyExists = EsiReader.CheckFileIsAlreadyExists(vendorId.ToString(), deviceRow.ProdCode, deviceRow.Revision);

                if (!deviceInfo.Result)
                {
                    deviceRow.FileStatus = FileManagerEnum.FileStatus.Error;
                    deviceRow.Message = deviceInfo.ErrorMessage;
                }
                else
                {
                    // An already installed device unchecks the whole file; the user can still
                    // re-check it unless the device is also in use.
                    if (deviceIsAlreadyExists)
                    {
                        fileRow.FileStatus = FileManagerEnum.FileStatus.Warning;
                        fileRow.Message = Properties.Resources.FileSummaryWarning;
                        fileRow.IsChecked = false;
                        deviceRow.FileStatus = FileManagerEnum.FileStatus.Warning;
                        deviceRow.Message = Properties.Resources.DeviceExist;

                        foreach (IEsiDevice moduleInfo in moduleInUsedList.OfType<IEsiDevice>())
                        {
                            // In-use modules are formatted as "#x" plus eight hex digits and
                            // compared without case. Product code 0x1A2B gives "#x00001A2B", which
                            // matches a file value of "#x00001a2b", but not the same code written
                            // in another form such as decimal.
                            string moduleProdCode = $"#x{moduleInfo.ProductCode:X8}";
                            string moduleRevision = $"#x{moduleInfo.RevisionNo:X8}";

                            if (moduleInfo.VendorId == vendorId &&
                                moduleProdCode.Equals(deviceRow.ProdCode, StringComparison.OrdinalIgnoreCase) &&
                                moduleRevision.Equals(deviceRow.Revision, StringComparison.OrdinalIgnoreCase))
                            {
                                // A matching in-use module makes both the file row and the device
                                // row read-only, and the file stays unchecked, so that file cannot
                                // be installed from this list.
                                fileRow.IsReadOnly = true;
                                deviceRow.IsModuleInUsed = true;
                                deviceRow.IsReadOnly = true;
                                deviceRow.Message = Properties.Resources.DeviceIsExistAndUsed;
                                break;
                            }
                        }
                    }
                    else
                    {
                        deviceRow.FileStatus = FileManagerEnum.FileStatus.Normal;
                    }
                }

                viewModelList.Add(deviceRow);
            }

            return viewModelList;
        }
    }
}
