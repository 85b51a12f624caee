/*
 * Lets the user pick IODD description files by folder, file dialog or drag-drop, shows them as a
 * tree, and installs or removes them through DiaReader. The pick methods fill FileList, which
 * CreateInstallTreeList reads. CreateInstallTreeList and CreateRemoveTreeList replace InstallList
 * and bind it to the tree. GetWarningMessage, Install, Uninstall and the check-state methods then
 * work on that list, so a tree must be built before any of them is called. Rows are flat
 * ViewModuleBase items linked by parent ID: vendor rows hold file rows, file rows hold device
 * rows, and failed files sit under one error group. Install and Uninstall cut InstallList down to
 * checked, visible file rows, report progress per row and save the database once at the end.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.IODD;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using DevExpress.Utils;
using DevExpress.Utils.Extensions;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using Ookii.Dialogs.WinForms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TEConcept.IOLink.IODD.Types;
using static FileManager.FileManagerEnum;

namespace FileManager
{
    internal sealed class IoddFileOperator : FileOperatorBase
    {
        /// <summary>
        /// Name suffixes that mark IODD 1.0.1 and 1.1 files. Browsing and drag-drop test them with
        /// Contains, so the suffix may appear anywhere in the name. They also build the patterns of
        /// the open-file dialog filter.
        /// </summary>
        private readonly string IODD_VERSION_101 = "-IODD1.0.1.xml";
        private readonly string IODD_VERSION_11 = "-IODD1.1.xml";

        #region Override Methods

        #region Browse Button, Drag Drop

        /// <summary>
        /// Returns the chosen folder, or an empty string on cancel or an empty folder. FileList is
        /// cleared first, so a cancelled dialog still leaves no files. The dialog starts at the
        /// last saved folder, or at the desktop if none is saved.
        /// </summary>
        public override string BrowseFolder_Click(VistaFolderBrowserDialog folderBrowserDialog)
        {
            FileList.Clear();

            if (!string.IsNullOrEmpty(Properties.Settings.Default.IODD_FOLDER_PATH))
            {
                folderBrowserDialog.SelectedPath = Properties.Settings.Default.IODD_FOLDER_PATH;
            }
            else
            {
                folderBrowserDialog.SelectedPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            var result = folderBrowserDialog.ShowDialog();
            if (result != DialogResult.OK)
                return string.Empty;

            var selectedPath = folderBrowserDialog.SelectedPath;
            // A folder with no files and no subfolders returns early. It is then not saved as the
            // remembered path.
            if (!Directory.GetFiles(selectedPath).Any() && !Directory.GetDirectories(selectedPath).Any())
            {
                return string.Empty;
            }

            // Searches all subfolders. A name such as "X-IODD1.1.xml" is kept, and so is
            // "X-IODD1.1.xml.bak", because the test is Contains.
            var files = Directory.EnumerateFiles(selectedPath, "*", SearchOption.AllDirectories);
            foreach (var file in files)
            {
                var fileName = Path.GetFileName(file);
                if (fileName.Contains(IODD_VERSION_101) || fileName.Contains(IODD_VERSION_11))
                {
                    FileList.Add(file);
                }
            }

            // The folder is remembered once the dialog succeeds and the folder is not empty, even
            // if no file in it matched.
            Properties.Settings.Default.IODD_FOLDER_PATH = folderBrowserDialog.SelectedPath;
            Properties.Settings.Default.Save();

            return folderBrowserDialog.SelectedPath;
        }

        /// <summary>
        /// Replaces FileList with the files picked in a multi-select dialog and returns the result
        /// of GetFilenameList. A cancel returns an empty string and leaves the list empty.
        /// </summary>
        public override string BrowseFile_Click(OpenFileDialog openFileDialog)
        {
            FileList.Clear();
            if (!string.IsNullOrEmpty(Properties.Settings.Default.IODD_FILE_PATH))
            {
                openFileDialog.InitialDirectory = Properties.Settings.Default.IODD_FILE_PATH;
            }
            else
            {
                openFileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            // The first filter entry joins both suffixes, so both versions are shown by default.
            // The next two entries show one version each.
            openFileDialog.Filter = $"All IODD Files|*{IODD_VERSION_101};*{IODD_VERSION_11}|IODD V1.0.1 File|*{IODD_VERSION_101}|IODD V1.1 File|*{IODD_VERSION_11}";
            openFileDialog.Multiselect = true;
            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return string.Empty;

            FileList.AddRange(openFileDialog.FileNames);
            // The remembered folder is taken from the first selected file only.
            if (FileList.Any())
            {
                var firstOrDefault = FileList.FirstOrDefault();
                Properties.Settings.Default.IODD_FILE_PATH = Path.GetDirectoryName(firstOrDefault);
                Properties.Settings.Default.Save();
            }

            return GetFilenameList();
        }

        /// <summary>
        /// Replaces FileList with the dropped paths whose file name contains one of the two
        /// suffixes. Any other dropped paths are left out without notice.
        /// </summary>
        public override void TextEdit_File_DragDrop(string[] files)
        {
            FileList.Clear();
            FileList.AddRange(files.Where(x => Path.GetFileName(x).Contains(IODD_VERSION_101) || Path.GetFileName(x).Contains(IODD_VERSION_11)));
        }

        #endregion

        #region Create TreeList

        /// <summary>
        /// Reads each file in FileList and builds a flat row list. A vendor row is shared by all
        /// files of that vendor, a file row is created per readable file, and a device row per
        /// variant. Files that fail to read go under one error group. Checks are preset so that
        /// files already installed or in use start unchecked. The list is then bound to the tree,
        /// and isSelectAllClick reports the resulting select-all state.
        /// </summary>
        public override void CreateInstallTreeList(MyRowMergeTreeList treeList, IReadOnlyList<IDevice> moduleInUsedList, out bool? isSelectAllClick)
        {
            isSelectAllClick = false;
            int completeCount = 0;

            TreeList = treeList;
            InstallList = new List<ViewModuleBase>();

            ViewModuleBase errorRoot = null;
            // Creates the error group on first use only. A run with no failing file therefore adds
            // no error group.
            ViewModuleBase ErrorRow()
            {
                if (errorRoot == null)
                {
                    errorRoot = new ViewModuleBase(ViewModuleType.ErrorGroup, 0)
                    {
                        Name = "Error Files",
                        Image = Properties.Resources.error_16x16,
                    };
                }
                return errorRoot;
            }

            foreach (var filePath in FileList)
            {
                completeCount++;
                // Progress is in whole percent of files handled. With 3 files it reports 33, 66
                // (from 66.67, cut by the int cast) and 100.
                var percentage = (int)(100 * ((double)completeCount / (double)FileList.Count));
                UpdateProgress(percentage);

                var ioddInfoResult = IoddReader.GetIoddInfo(filePath);
                if (!ioddInfoResult.Result)
                {
                    // An unreadable file becomes one child row of the error group, linked by the
                    // group's ID. Nothing else is built for it.
                    var errorRow = ErrorRow();
                    var errors = new ViewModuleBase(ViewModuleType.ErrorGroup, errorRow.ID)
                    {
                        Name = $"{Path.GetFileName(filePath)} +  ({ioddInfoResult.ErrorMessage})",
                    };

                    InstallList.Add(errors);
                    continue;
                }

                var ioddInfo = ioddInfoResult.ReturnValue;
                // A vendor row already in InstallList with the same VendorId is reused. Otherwise
                // a new one is created below, named from Item1 of the vendor lookup.
                var vendorRow = InstallList.FirstOrDefault(x => x.ViewModuleType == ViewModuleType.VendorGroup && x.VendorID == ioddInfo.IoddModel.DeviceBasicInfo.VendorId);
                if (vendorRow == null)
                {
                    var vendorInfoIsSucceeded = DiaReader.GetIoddVendorInfo((uint)ioddInfo.IoddModel.DeviceBasicInfo.VendorId);
                    var vendorName = vendorInfoIsSucceeded.Item1;

                    vendorRow = new ViewModuleBase(ViewModuleType.VendorGroup, 0)
                    {
                        VendorID = ioddInfo.IoddModel.DeviceBasicInfo.VendorId,
                        Name = vendorName,
                    };
                    // The logo path is resolved from the IODD file's own folder. A missing file,
                    // or any exception while loading or resizing to 16 px, leaves the vendor row
                    // without an image.
                    var imagePath = Path.Combine(Path.GetDirectoryName(filePath), ioddInfo.IoddModel.DeviceBasicInfo.VendorLogo);
                    if (File.Exists(imagePath))
                    {
                        try
                        {
                            vendorRow.Image = ImageExtension.GetImage(imagePath).ResizeImage(16);
                            vendorRow.Image.MakeTransparent(Color.Transparent);
                        }
                        catch (Exception)
                        {
                            vendorRow.Image = null;
                        }

                    }
                    InstallList.Add(vendorRow);
                }

                // New file rows start checked with Normal status. The steps below may change that.
                var fileRow = new ViewModuleBase(ViewModuleType.FileGroup, vendorRow.ID)
                {
                    Name = Path.GetFileName(filePath),
                    FileInfo = ioddInfo,
                    Revision = ioddInfo.IoddModel.DeviceBasicInfo.IoddVersion.ToString(),
                    ProdCode = ioddInfo.IoddModel.DeviceBasicInfo.DeviceId.ToString(),
                    ProdSeries = ioddInfo.IoddModel.DeviceBasicInfo.DeviceFamily,
                    FileStatus = FileStatus.Normal,
                    IsChecked = true,
                };

                if (!string.IsNullOrEmpty(ioddInfo.IoddModel.DeviceBasicInfo.DeviceName))
                {
                    fileRow.Name += $" ({ioddInfo.IoddModel.DeviceBasicInfo.DeviceName})";
                }

                // The same IODD version, vendor and device already installed makes the row
                // unchecked, sets Warning and appends the DeviceExist text to Message.
                if (IoddReader.CheckFileExistedByIoddUnique(ioddInfo.IoddModel.DeviceBasicInfo.IoddVersion, ioddInfo.IoddModel.DeviceBasicInfo.VendorId, ioddInfo.IoddModel.DeviceBasicInfo.DeviceId))
                {
                    fileRow.IsChecked = false;
                    fileRow.FileStatus = FileStatus.Warning;
                    fileRow.Message += Properties.Resources.DeviceExist;
                }
                // A match in moduleInUsedList also makes the row read-only and replaces Message
                // rather than appending to it. IODD 1.0.1 maps to V10 and any other version to
                // V11. The loop stops at the first match.
                if (moduleInUsedList.Any())
                {
                    foreach (var module in moduleInUsedList)
                    {
                        var dev = module as IIoddDevice;
                        if (dev is not null)
                        {
                            var version = ioddInfo.IoddModel.DeviceBasicInfo.IoddVersion == IODDVersion._1_0_1 ? IoddVersion.V10 : IoddVersion.V11;
                            if (dev.Version == version && dev.DeviceId == ioddInfo.IoddModel.DeviceBasicInfo.DeviceId && dev.VendorId == ioddInfo.IoddModel.DeviceBasicInfo.VendorId)
                            {
                                fileRow.IsModuleInUsed = true;
                                fileRow.IsChecked = false;
                                fileRow.IsReadOnly = true;
                                fileRow.FileStatus = FileStatus.Warning;
                                fileRow.Message = Properties.Resources.DeviceIsExistAndUsed;
                                break;
                            }
                        }
                    }
                }

                InstallList.Add(fileRow);

                // Each device variant becomes a Device row under the file row. Its icon comes from
                // DeviceSymbol, resolved and loaded the same way as the vendor logo.
                var deviceVariantCollection = ioddInfo.IoddModel.DeviceBasicInfo.DeviceVariantCollection;
                if (deviceVariantCollection != null)
                {
                    var deviceVariants = deviceVariantCollection.DeviceVariants;
                    if (deviceVariants.Any())
                    {
                        deviceVariants.ToList().ForEach(deviceVariant =>
                        {
                            var productRow = new ViewModuleBase(ViewModuleType.Device, fileRow.ID)
                            {
                                Name = deviceVariant.Name.Value,
                            };
                            var imagePath = Path.Combine(Path.GetDirectoryName(filePath), deviceVariant.DeviceSymbol);
                            if (File.Exists(imagePath))
                            {
                                try
                                {
                                    productRow.Image = ImageExtension.GetImage(imagePath).ResizeImage(16);
                                    productRow.Image.MakeTransparent(Color.Transparent);
                                }
                                catch (Exception)
                                {
                                    productRow.Image = null;
                                }

                            }
                            InstallList.Add(productRow);
                        });
                    }
                }
            }

            // The error group is added last. Its children were added earlier and are linked to it
            // only by parent ID.
            if (errorRoot is not null)
            {
                InstallList.Add(errorRoot);
            }

            // The select-all state is computed from the finished list before binding. The 100%
            // progress and the short pause then come before the tree is rebuilt.
            isSelectAllClick = GetAllEnableCheckState();
            UpdateProgress(100);
            Thread.Sleep(100);

            // Binding and column setup run inside TreeList.SafeInvoke between BeginUpdate and
            // EndUpdate. The IsChecked column gets the product-name caption and a minimum width
            // scaled by DPI. The Name column is hidden with VisibleIndex -1. Rows are expanded to
            // level 1.
            TreeList.SafeInvoke(() =>
            {
                TreeList.Columns.Clear();

                TreeList.BeginUpdate();
                TreeList.DataSource = InstallList;
                TreeList.Columns.ForEach(column =>
                {
                    column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;

                    switch (column.FieldName)
                    {
                        case nameof(ViewModuleBase.IsChecked):
                            column.Caption = Properties.Resources.ProductName;
                            column.Width = 200;
                            column.MinWidth = DPI.LogicalToDeviceUnits(150);
                            break;
                        case nameof(ViewModuleBase.Name):
                            column.VisibleIndex = -1;
                            break;
                        default:
                            break;
                    }
                });

                TreeList.ExpandToLevel(1);
                TreeList.EndUpdate();
            });
        }

        #endregion

        #region Install / Uninstall

        /// <summary>
        /// Shows the cannot-reimport warning if any row in the current InstallList is marked in
        /// use. Otherwise it hides the label.
        /// </summary>
        public override void GetWarningMessage(LabelControl labelControl)
        {
            if (InstallList.Any(x => x.IsModuleInUsed))
            {
                labelControl.Visible = true;
                labelControl.Text = Properties.Resources.DescriptionFileCannotReImported;
                labelControl.ForeColor = AutoColorDefine.FromSkin.TEXT_WARNING;
                return;
            }
            else
            {
                labelControl.Visible = false;
            }
        }

        /// <summary>
        /// Imports each checked, visible file row through DiaReader.ImportIoddDescription after
        /// ValidInstallList runs. A failing import does not stop the loop: each error is added as a
        /// line to one message. SaveDb runs even when some imports failed, and then a failure
        /// result with all the messages is returned.
        /// </summary>
        public override MyResult Install(ReferenceBool isNeedToUpdateProductList, List<IDevice> reloadModuleList)
        {
            ValidInstallList();

            int completeCount = 0;
            // InstallList is overwritten with the filtered rows. Later calls such as
            // GetWarningMessage see only these rows.
            InstallList = InstallList.Where(x => x.IsChecked && x.ViewModuleType == ViewModuleType.FileGroup && x.Visible).ToList();

            var errorMessage = string.Empty;
            foreach (var row in InstallList)
            {
                completeCount++;
                var percentage = (int)(100 * (double)completeCount / (double)InstallList.Count);
                UpdateProgress(percentage);
                // Rows whose FileInfo is not an IIoddInfo are skipped without an error.
                if (row.FileInfo is IIoddInfo info)
                {
                    var installResult = DiaReader.ImportIoddDescription(info, false);
                    if (!installResult.Result)
                    {
                        var fileName = Path.GetFileName(row.FileInfo.FilePath);
                        errorMessage += $"Install \"{fileName}\" error: {installResult.ErrorMessage}.\r\n";
                    }
                }
            }

            DiaReader.SaveDb();

            if (!string.IsNullOrEmpty(errorMessage))
            {
                return MyResult.Failure(errorMessage);
            }

            // Installed rows marked in use are each turned into a new IoddDevice, with the same
            // 1.0.1-to-V10 mapping as above, and added to reloadModuleList for the caller.
            var isOverwriteItemList = InstallList.Where(x => x.IsModuleInUsed && x.ViewModuleType == ViewModuleType.FileGroup);
            if (isOverwriteItemList.Any())
            {
                isOverwriteItemList.ForEach(module =>
                {
                    if (module.FileInfo is IFile file)
                    {
                        if (file is IIoddInfo ioddInfo)
                        {
                            var iodd = new IoddDevice(ioddInfo.IoddModel.DeviceBasicInfo.IoddVersion == IODDVersion._1_0_1 ? IoddVersion.V10 : IoddVersion.V11,
                                                      (uint)ioddInfo.IoddModel.DeviceBasicInfo.VendorId,
                                                      ioddInfo.IoddModel.DeviceBasicInfo.DeviceId);
                            reloadModuleList.Add(iodd);
                        }
                    }
                });
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Builds the remove tree from the IODD entries DiaReader reports as uninstallable. It uses
        /// the same vendor, file and device grouping as the install tree. Images come from stored
        /// data, not files, and file rows carry the DiaDeviceId that Uninstall needs.
        /// </summary>
        public override void CreateRemoveTreeList(MyRowMergeTreeList treeList, IReadOnlyList<IDevice> moduleInUsedList, out bool? isSelectAllClick)
        {
            isSelectAllClick = false;

            TreeList = treeList;
            InstallList = new List<ViewModuleBase>();

            var infoList = DiaReader.GetUninstallInfoList(FileTypeCode.IODD);
            int completeCount = 0;

            foreach (var item in infoList)
            {
                completeCount++;
                // Progress counts every item in infoList, including items skipped by the type
                // check below.
                var percentage = (int)(100 * ((double)completeCount / (double)infoList.Count));
                UpdateProgress(percentage);

                if (item is not IoddUninstallInfo ioddInfo)
                    continue;

                var vendorRow = InstallList.FirstOrDefault(x => x.ViewModuleType == ViewModuleType.VendorGroup && x.VendorID == ioddInfo.IoddDevice.VendorId);
                if (vendorRow == null)
                {
                    var vendorInfoIsSucceeded = DiaReader.GetIoddVendorInfo(ioddInfo.IoddDevice.VendorId);
                    var vendorName = vendorInfoIsSucceeded.Item1;

                    vendorRow = new ViewModuleBase(ViewModuleType.VendorGroup, 0)
                    {
                        VendorID = ioddInfo.IoddDevice.VendorId,
                        Name = vendorName,
                    };
                    if (ioddInfo.VendorImage != null)
                    {
                        vendorRow.Image = ioddInfo.VendorImage.ResizeImage(16);
                        vendorRow.Image.MakeTransparent(Color.Transparent);
                    }
                    InstallList.Add(vendorRow);
                }

                var fileRow = new ViewModuleBase(ViewModuleType.FileGroup, vendorRow.ID)
                {
                    Name = Path.GetFileName(ioddInfo.FileName),
                    DiaDeviceId = ioddInfo.DiaDeviceId,
                    Revision = ioddInfo.IoddDevice.Version.ToString(),
                    ProdCode = ioddInfo.IoddDevice.DeviceId.ToString(),
                    ProdSeries = ioddInfo.ProdSeries,
                    FileStatus = FileStatus.Normal,
                    IsChecked = true,
                };

                // A module counts as in use when its version, device ID and vendor ID all match
                // the entry.
                if (moduleInUsedList.Any())
                {
                    foreach (var module in moduleInUsedList)
                    {
                        var dev = module as IIoddDevice;
                        if (dev is not null)
                        {
                            if (dev.Version == ioddInfo.IoddDevice.Version && dev.DeviceId == ioddInfo.IoddDevice.DeviceId && dev.VendorId == ioddInfo.IoddDevice.VendorId)
                            {
                                fileRow.IsModuleInUsed = true;
                                break;
                            }
                        }
                    }
                }

                // In-use rows become unchecked and read-only with a warning. Other rows stay
                // checked and Normal.
                if (fileRow.IsModuleInUsed)
                {
                    fileRow.IsChecked = false;
                    fileRow.IsReadOnly = true;
                    fileRow.FileStatus = FileStatus.Warning;
                    fileRow.Message = Properties.Resources.DeviceIsUseAndCanNotRemove;
                }
                else
                {
                    fileRow.IsChecked = true;
                    fileRow.FileStatus = FileStatus.Normal;
                }

                // This check comes after the in-use check, so a locked entry always ends read-only
                // with the default-file message, even when it is also in use.
                if (ioddInfo.IsLock)
                {
                    fileRow.IsChecked = false;
                    fileRow.IsReadOnly = true;
                    fileRow.FileStatus = FileStatus.Warning;
                    fileRow.Message = Properties.Resources.DefaultFileCannotRemoved;
                }

                InstallList.Add(fileRow);

                // Each product entry supplies an optional image (Item1) and a name (Item2). The
                // image is copied into a new Bitmap and resized to 16 px.
                if (ioddInfo.ProductIdList.Any())
                {
                    foreach (var productId in ioddInfo.ProductIdList)
                    {
                        var productRow = new ViewModuleBase(ViewModuleType.Device, fileRow.ID)
                        {
                            Name = productId.Item2
                        };
                        if (productId.Item1 != null)
                        {
                            productRow.Image = new Bitmap(productId.Item1).ResizeImage(16);
                            productRow.Image.MakeTransparent(Color.Transparent);
                        }
                        InstallList.Add(productRow);
                    }
                }
            }

            isSelectAllClick = GetAllEnableCheckState();
            UpdateProgress(100);

            TreeList.SafeInvoke(() =>
            {
                TreeList.Columns.Clear();

                TreeList.BeginUpdate();
                TreeList.DataSource = InstallList;
                // Set up like the install tree, except that sorting is turned off on every column.
                TreeList.Columns.ForEach(column =>
                {
                    column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                    column.OptionsColumn.AllowSort = false;

                    switch (column.FieldName)
                    {
                        case nameof(ViewModuleBase.IsChecked):
                            column.Caption = Properties.Resources.ProductName;
                            column.Width = 200;
                            column.MinWidth = DPI.LogicalToDeviceUnits(150);
                            break;
                        case nameof(ViewModuleBase.Name):
                            column.VisibleIndex = -1;
                            break;
                        default:
                            break;
                    }
                });

                TreeList.ExpandToLevel(1);
                TreeList.EndUpdate();
            });
        }

        /// <summary>
        /// Removes the database row of each checked, visible file row by its DiaDeviceId, after
        /// ValidUninstallList. Progress is reported after each removal. SaveDb runs once at the
        /// end, and InstallList is left holding only the removed rows.
        /// </summary>
        public override void Uninstall(ReferenceBool isNeedToUpdateProductList)
        {
            ValidUninstallList();

            int completeCount = 0;
            InstallList = InstallList.Where(x => x.Visible && x.IsChecked && x.ViewModuleType == ViewModuleType.FileGroup).ToList();
            foreach (var row in InstallList)
            {
                DiaReader.RemoveRow(FileTypeCode.IODD, row.DiaDeviceId);

                completeCount++;
                var percentage = (int)(100 * (double)completeCount / (double)InstallList.Count);
                UpdateProgress(percentage);
            }
            UpdateProgress(100);
            DiaReader.SaveDb();
        }

        #endregion

        #region Other

        /// <summary>
        /// Looks only at file rows that are neither Error nor read-only. uncheckCount holds the
        /// checked ones and checkedCount the unchecked ones. The result is false if there are none
        /// or all are unchecked, true if all are checked, and null if they are mixed. For example,
        /// 3 such rows with 2 checked gives null.
        /// </summary>
        public override bool? GetAllEnableCheckState()
        {
            var visibleItem = InstallList.Where(x => x.ViewModuleType == ViewModuleType.FileGroup && x.FileStatus != FileStatus.Error && x.IsReadOnly == false);
            var enableCount = visibleItem.Count();
            var uncheckCount = visibleItem.Count(x => x.IsChecked == true);
            var checkedCount = visibleItem.Count(x => x.IsChecked == false);

            if (enableCount == 0 || enableCount == checkedCount)
                return false;
            else if (enableCount == uncheckCount)
                return true;
            else
                return null;
        }

        /// <summary>
        /// Sets IsChecked on the same rows GetAllEnableCheckState counts. Read-only and Error rows
        /// keep their state.
        /// </summary>
        public override void SetCanClickValueState(bool enable)
        {
            InstallList.Where(x => x.ViewModuleType == ViewModuleType.FileGroup && x.IsReadOnly == false && x.FileStatus != FileStatus.Error).ForEach(x => x.IsChecked = enable);
        }

        #endregion
        #endregion
    }
}
