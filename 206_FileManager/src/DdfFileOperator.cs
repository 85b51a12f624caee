/*
 * Builds and runs the install and uninstall flows for .ddf description files. The browse and
 * drag-drop handlers fill the shared FileList. CreateInstallTreeList reads each file into a tree
 * of view rows kept in InstallList, and CreateRemoveTreeList does the same from the database's
 * uninstall records. Install and Uninstall then narrow InstallList to the checked device rows and
 * act on them. The tree-building methods run first and set TreeList and InstallList, which the
 * later calls depend on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Extensions;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using Ookii.Dialogs.WinForms;

// ReSharper disable PossibleMultipleEnumeration

namespace FileManager
{
    /// <summary>
    /// Operator for the .ddf file type. Each public method overrides the shared file-operator
    /// contract and works on the base class's FileList, InstallList and TreeList.
    /// </summary>
    internal sealed class DdfFileOperator : FileOperatorBase
    {
        /// <summary>
        /// Clears FileList before showing the dialog, so a cancelled or empty pick leaves no stale
        /// files and returns an empty string.
        /// </summary>
        public override string BrowseFolder_Click(VistaFolderBrowserDialog folderBrowserDialog)
        {
            this.FileList.Clear();
            if (!string.IsNullOrEmpty(Properties.Settings.Default.DDF_FOLDER_PATH))
            {
                folderBrowserDialog.SelectedPath = Properties.Settings.Default.DDF_FOLDER_PATH;
            }
            else
            {
                folderBrowserDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
            {
                return string.Empty;
            }

            var folderPath = folderBrowserDialog.SelectedPath;
            // An empty folder returns early, so the remembered folder path is not saved for it.
            if (Directory.GetFiles(folderPath).Any() == false && Directory.GetDirectories(folderPath).Any() == false)
            {
                return string.Empty;
            }

            // 搜尋所選目錄 Root 的全部檔案
            var fileList = Directory.EnumerateFiles(folderPath, "*", SearchOption.AllDirectories);
            // The search is recursive and matches the extension without regard to case, so both
            // "a.DDF" and "sub/b.ddf" are kept.
            foreach (var filePath in fileList)
            {
                if (Path.GetExtension(filePath).Equals(".ddf", StringComparison.OrdinalIgnoreCase))
                {
                    this.FileList.Add(filePath);
                }
            }

            // Runs only after a successful, non-empty pick, so the next dialog opens in this
            // folder.
            Properties.Settings.Default.DDF_FOLDER_PATH = folderBrowserDialog.SelectedPath;
            Properties.Settings.Default.Save();

            return folderBrowserDialog.SelectedPath;
        }

        /// <summary>
        /// Multi-select file pick. It replaces FileList with the chosen paths and remembers their
        /// folder for the next dialog.
        /// </summary>
        public override string BrowseFile_Click(OpenFileDialog openFileDialog)
        {
            this.FileList.Clear();

            if (!string.IsNullOrEmpty(Properties.Settings.Default.DDF_FILE_PATH))
            {
                openFileDialog.InitialDirectory = Properties.Settings.Default.DDF_FILE_PATH;
            }
            else
            {
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            // 方便使用者找檔案，凡是目錄都要列出來，但只有 .ddf 檔可供選擇
            openFileDialog.Filter = @"DDF File (.ddf)|*.ddf";
            openFileDialog.Multiselect = true;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return string.Empty;
            }

            this.FileList.AddRange(openFileDialog.FileNames);
            if (this.FileList.Any())
            {
                // All selected files share one folder, so the first path is enough to store it.
                string filePath = this.FileList.FirstOrDefault();
                Properties.Settings.Default.DDF_FILE_PATH = Path.GetDirectoryName(filePath);
                Properties.Settings.Default.Save();
            }

            return this.GetFilenameList();
        }

        /// <summary>
        /// Replaces FileList with the dropped paths whose names end in ".ddf". Other dropped files
        /// are dropped silently.
        /// </summary>
        public override void TextEdit_File_DragDrop(string[] files)
        {
            this.FileList.Clear();
            foreach (var filePath in files)
            {
                if (filePath.EndsWith(".ddf"))
                {
                    this.FileList.Add(filePath);
                }
            }
        }

        /// <summary>
        /// Reads every file in FileList into InstallList as a flat list of rows linked by parent
        /// ID. The tree groups valid devices under one vendor row and failures under one error row,
        /// then binds the list to the tree on the UI thread. moduleInUsedList marks devices the
        /// caller is using, which makes their rows read-only.
        /// </summary>
        public override void CreateInstallTreeList(
            MyRowMergeTreeList treeList,
            IReadOnlyList<IDevice> moduleInUsedList,
            out bool? isSelectAllClick)
        {
            isSelectAllClick = false;
            this.TreeList = treeList;
            int fileCount = 0;
            this.InstallList = new List<ViewModuleBase>();
            // Made lazily by getErrorRoot, so at most one error group exists and only when some
            // file fails. Its children point to its ID before it is added to the list.
            ViewModuleBase errorRoot = null;            
            var getErrorRoot = new System.Func<ViewModuleBase>(() =>
            {
                if (errorRoot == null)
                {
                    errorRoot = new ViewModuleBase(ViewModuleType.ErrorGroup, 0)
                    {
                        Name = "Error Files",
                        Image = Properties.Resources.error_16x16
                    };
                }

                return errorRoot;
            });

            foreach (var filePath in this.FileList)
            {
                fileCount++;
                // Percentage of files handled so far. With 3 files this reports 33, 66 and then
                // 100.
                var progressValue = (int)(100.0 * ((double)fileCount / this.FileList.Count));
                this.UpdateProgress(progressValue);

                var msg = DdfReader.GetDdfInfoList(filePath, true);
                // Error File
                if (!msg.Result)
                {
                    ViewModuleBase errorRootTemp = getErrorRoot();
                    ViewModuleBase fileInfo = new(ViewModuleType.ErrorGroup, errorRootTemp.ID)
                    {
                        Name = msg.ErrorMessage
                    };
                    this.InstallList.Add(fileInfo);
                    continue;
                }

                var ddfInfoList = msg.ReturnValue.ToList();
                // The last entry read from the file stands for the whole file in every check and
                // display field below. A file with no entries adds no row.
                var lastKnownDdfInfo = ddfInfoList.LastOrDefault();
                if (lastKnownDdfInfo == null)
                {
                    continue;
                }

                // 是否支援底座
                if (lastKnownDdfInfo.UserDefine.PLC.SupportBackplaneList.Any())
                {
                    var backplaneIdList = lastKnownDdfInfo.UserDefine.PLC.SupportBackplaneList.Select(x => x.ModuleID).ToList();
                    MyResult result = this.CheckFileExisted(backplaneIdList);

                    if (!result.Result)
                    {
                        ViewModuleBase errorRootTemp = getErrorRoot();

                        ViewModuleBase fileInfo = new(ViewModuleType.ErrorGroup, errorRootTemp.ID)
                        {
                            Name = $@"{Path.GetFileName(filePath)} {result.ErrorMessage}"
                        };
                        this.InstallList.Add(fileInfo);
                        continue;
                    }
                }

                // 是否支援電源
                if (lastKnownDdfInfo.UserDefine.PLC.SupportPowerList.Any())
                {
                    var powerIdList = lastKnownDdfInfo.UserDefine.PLC.SupportPowerList.Select(x => x.PowerId).ToList();
                    MyResult result = this.CheckFileExisted(powerIdList);

                    if (!result.Result)
                    {
                        ViewModuleBase errorRootTemp = getErrorRoot();
                        ViewModuleBase fileInfo = new(ViewModuleType.ErrorGroup, errorRootTemp.ID)
                        {
                            Name = $@"{Path.GetFileName(filePath)} {result.ErrorMessage}"
                        };
                        this.InstallList.Add(fileInfo);
                        continue;
                    }
                }

                // All valid devices share one vendor group. It is created by the first valid file,
                // so it is listed ahead of every device row.
                var vendorGroup = this.InstallList.FirstOrDefault(x => x.ViewModuleType == ViewModuleType.VendorGroup);

                if (vendorGroup == null)
                {
                    vendorGroup = new ViewModuleBase(ViewModuleType.VendorGroup, 0)
                    {
                        Name = "Obledex electronics, inc."
                    };
                    this.InstallList.Add(vendorGroup);
                }

                // A new device starts checked with normal status. The checks below may downgrade
                // it.
                var fileInformation = new ViewModuleBase(ViewModuleType.Device, vendorGroup.ID)
                {
                    Name = lastKnownDdfInfo.Product.ProductInformation.ProdType,
                    Revision = lastKnownDdfInfo.Basic.FWVer,
                    ProdSeries = lastKnownDdfInfo.Product.ProductInformation.ProdSeries.GetDisplayName(),
                    ProdCode = lastKnownDdfInfo.Product.ProductInformation.ProdCode,
                    IsChecked = true,
                    FileStatus = FileManagerEnum.FileStatus.Normal,
                    FileInfoList = ddfInfoList,
                };

                if (lastKnownDdfInfo.Basic.SimulateIcon != null)
                {
                    // If the icon cannot be loaded or resized, the row shows the "unknown" image
                    // instead of failing the whole build.
                    try
                    {
                        fileInformation.Image = new Bitmap(lastKnownDdfInfo.Basic.SimulateIcon).ResizeImage(16);
                        fileInformation.Image.MakeTransparent(Color.Transparent);
                    }
                    catch (Exception)
                    {
                        fileInformation.Image = Properties.Resources.unknown;
                    }
                }

                // 模組已複製、已匯入 DB ( Uninstall List 已有此模組 )
                if (DdfReader.CheckFileExistedByDdfUnique(lastKnownDdfInfo.Basic.Device))
                {
                    fileInformation.IsChecked = false;
                    fileInformation.FileStatus = FileManagerEnum.FileStatus.Warning;
                    fileInformation.Message = Properties.Resources.DeviceExist;
                }

                // 模組已被使用
                if (moduleInUsedList.Any())
                {
                    foreach (var module in moduleInUsedList)
                    {
                        if (module is not IDdfDevice device)
                        {
                            continue;
                        }

                        // A used module matches only when both ProdCode and ProdClass are equal.
                        if (device.ProdCode != lastKnownDdfInfo.Basic.Device.ProdCode ||
                            device.ProdClass != lastKnownDdfInfo.Basic.Device.ProdClass)
                        {
                            continue;
                        }

                        fileInformation.IsModuleInUsed = true;
                        fileInformation.IsReadOnly = true;
                        fileInformation.IsChecked = false;
                        fileInformation.FileStatus = FileManagerEnum.FileStatus.Warning;
                        fileInformation.Message = Properties.Resources.DeviceIsExistAndUsed;
                        break;
                    }
                }

                this.InstallList.Add(fileInformation);
            }

            // 如果有 error 檔就呈現在 Tree List
            if (errorRoot != null)
            {
                this.InstallList.Add(errorRoot);
            }

            // Computed before the UI update, from the final flags of the rows.
            isSelectAllClick = this.GetAllEnableCheckState();
            this.UpdateProgress(100);
            // Columns are cleared and then rebuilt by binding InstallList. The loop below only
            // renames and widens the columns the binding created.
            this.TreeList.SafeInvoke(new MethodInvoker(() =>
            {
                this.TreeList.Columns.Clear();
                this.TreeList.BeginUpdate();
                this.TreeList.DataSource = this.InstallList;
                this.TreeList.MoveFirst();
                this.TreeList.ExpandToLevel(1);

                this.TreeList.Columns.ForEach(column =>
                {
                    column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                    switch (column.FieldName)
                    {
                        case nameof(ViewModuleBase.IsChecked):
                            column.Caption = Properties.Resources.Install;
                            column.MinWidth = DPI.LogicalToDeviceUnits(80);
                            break;
                        case nameof(ViewModuleBase.Name):
                            column.Caption = Properties.Resources.ProductName;
                            break;
                    }
                });

                this.TreeList.RefreshDataSource();
                this.TreeList.EndUpdate();
            }));
        }

        /// <summary>
        /// Shows the warning label only when some row's module is in use. Otherwise the label is
        /// hidden.
        /// </summary>
        public override void GetWarningMessage(LabelControl labelControl)
        {
            var anyOneExisted = this.InstallList.Any(x => x.IsModuleInUsed);
            if (anyOneExisted)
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
        /// Imports every checked, visible device row. Failures are gathered into one message
        /// instead of stopping the loop. InstallList is replaced by the filtered rows, so group
        /// rows and unchecked rows are gone afterwards.
        /// </summary>
        public override MyResult Install(ReferenceBool isNeedToUpdateProductList, List<IDevice> reloadModuleList)
        {
            this.ValidInstallList();
            int fileCount = 0;
            this.InstallList = this.InstallList.Where(x => x.IsChecked && x.ViewModuleType == ViewModuleType.Device && x.Visible).ToList();
            var errorMsg = string.Empty;
            foreach (var viewModule in this.InstallList)
            {
                fileCount++;
                // Same percentage scheme as the tree build. With 4 rows this reports 25, 50, 75
                // and 100.
                var progressValue = (int)(100.0 * fileCount / this.InstallList.Count);
                this.UpdateProgress(progressValue);

                // Imports all entries read from the file, not only the last one that was shown in
                // the tree.
                MyResult result = DiaReader.ImportDdfDescription(viewModule.FileInfoList.OfType<IDdfInfo>().ToList(), false);
                if (result.Result)
                {
                    continue;
                }

                var fileName = Path.GetFileName(viewModule.FileInfoList.FirstOrDefault()?.FilePath);
                errorMsg += $"Install \"{fileName}\" error: {result.ErrorMessage}.\r\n";
            }

            // Saved even when some imports failed, so the successful imports are kept.
            DiaReader.SaveDb();

            // On any failure the method returns here. The product-list flag is not raised and no
            // modules are queued for reload.
            if (!string.IsNullOrEmpty(errorMsg))
            {
                return MyResult.Failure(errorMsg);
            }

            // Only ever raises the shared flag and never clears it, so a flag already set by
            // another operator stays set.
            if (this.InstallList.Any() && isNeedToUpdateProductList.Value == false)
            {
                isNeedToUpdateProductList.Value = true;
            }

            var moduleInUsedList = this.InstallList.Where(x => x.IsModuleInUsed && x.ViewModuleType == ViewModuleType.Device);
            if (moduleInUsedList.Any())
            {
                moduleInUsedList.ForEach(module =>
                {
                    if (module.FileInfo is IDdfInfo fileInfo)
                    {
                        reloadModuleList.Add(fileInfo.Basic.Device);
                    }
                });
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Builds the uninstall tree from the database's DDF uninstall records instead of from
        /// FileList. It uses the same vendor-group layout as the install tree and binds it on the
        /// UI thread.
        /// </summary>
        public override void CreateRemoveTreeList(
            MyRowMergeTreeList treeList,
            IReadOnlyList<IDevice> moduleInUsedList,
            out bool? isSelectAllClick)
        {
            isSelectAllClick = false;
            int fileCount = 0;
            this.TreeList = treeList;
            this.InstallList = new List<ViewModuleBase>();
            List<UninstallInfoBase> unInstallList = DiaReader.GetUninstallInfoList(SolsaVel.Define.Enum.FileTypeCode.DDF);

            foreach (var uninstallInfo in unInstallList)
            {
                fileCount++;
                var progressValue = (int)(100.0 * ((double)fileCount / unInstallList.Count));
                this.UpdateProgress(progressValue);

                // Records of another kind are skipped but still count toward progress.
                if (uninstallInfo is not DdfUninstallInfo info)
                {
                    continue;
                }

                var vendorGroup = this.InstallList.FirstOrDefault(x => x.ViewModuleType == ViewModuleType.VendorGroup);
                if (vendorGroup == null)
                {
                    vendorGroup = new ViewModuleBase(ViewModuleType.VendorGroup, 0)
                    {
                        Name = "Obledex electronics, inc."
                    };
                    this.InstallList.Add(vendorGroup);
                }

                var fileInformation = new ViewModuleBase(ViewModuleType.Device, vendorGroup.ID)
                {
                    Name = uninstallInfo.ProdName,
                    Revision = info.Version,
                    ProdSeries = uninstallInfo.ProdSeries,
                    ProdCode = info.DdfDevice.ProdCode,
                    FileStatus = FileManagerEnum.FileStatus.Normal,
                    DiaDeviceId = uninstallInfo.DiaDeviceId
                };

                if (uninstallInfo.ProdImage != null)
                {
                    fileInformation.Image = uninstallInfo.ProdImage.ResizeImage(16);
                    fileInformation.Image.MakeTransparent(Color.Transparent);
                }

                if (moduleInUsedList.Any())
                {
                    foreach (var module in moduleInUsedList)
                    {
                        // Matches on ProdClass and ProdCode, the same rule as in the install tree.
                        if (module is not IDdfDevice ddfModule || info.DdfDevice.ProdClass != ddfModule.ProdClass ||
                            info.DdfDevice.ProdCode != ddfModule.ProdCode)
                        {
                            continue;
                        }

                        fileInformation.IsModuleInUsed = true;
                        break;
                    }
                }

                if (fileInformation.IsModuleInUsed)
                {
                    fileInformation.IsChecked = false;
                    fileInformation.IsReadOnly = true;
                    fileInformation.FileStatus = FileManagerEnum.FileStatus.Warning;
                    fileInformation.Message = Properties.Resources.DeviceIsUseAndCanNotRemove;
                }
                else
                {
                    fileInformation.IsChecked = true;
                    fileInformation.IsReadOnly = false;
                    fileInformation.FileStatus = FileManagerEnum.FileStatus.Normal;
                }

                // Checked after the in-use rule, so a locked record always ends read-only with the
                // lock message, whatever the in-use result.
                if (uninstallInfo.IsLock == true)
                {
                    fileInformation.IsChecked = false;
                    fileInformation.IsReadOnly = true;
                    fileInformation.FileStatus = FileManagerEnum.FileStatus.Warning;
                    fileInformation.Message = Properties.Resources.DefaultFileCannotRemoved;
                }

                this.InstallList.Add(fileInformation);
            }

            isSelectAllClick = this.GetAllEnableCheckState();

            this.UpdateProgress(100);
            this.TreeList.SafeInvoke(new MethodInvoker(() =>
            {
                this.TreeList.Columns.Clear();
                this.TreeList.BeginUpdate();
                this.TreeList.DataSource = this.InstallList;
                this.TreeList.Columns.ForEach(column =>
                {
                    column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                    switch (column.FieldName)
                    {
                        case nameof(ViewModuleBase.IsChecked):
                            column.Caption = Properties.Resources.Uninstall;
                            column.MinWidth = DPI.LogicalToDeviceUnits(80);
                            break;
                        case nameof(ViewModuleBase.Name):
                            column.Caption = Properties.Resources.ProductName;
                            break;
                    }
                });

                this.TreeList.RefreshDataSource();
                this.TreeList.EndUpdate();
                this.TreeList.ExpandToLevel(1);
            }));
        }

        /// <summary>
        /// Removes each checked, visible device row from the database by its DiaDeviceId, then
        /// saves once at the end. Like Install, it narrows InstallList to those rows.
        /// </summary>
        public override void Uninstall(ReferenceBool isNeedToUpdateProductList)
        {
            this.ValidUninstallList();
            int fileCount = 0;
            this.InstallList = this.InstallList.Where(x => x.Visible && x.IsChecked && x.ViewModuleType == ViewModuleType.Device).ToList();
            foreach (var viewModule in this.InstallList)
            {
                DiaReader.RemoveRow(SolsaVel.Define.Enum.FileTypeCode.DDF, viewModule.DiaDeviceId);
                fileCount++;
                var progressValue = (int)(100.0 * fileCount / this.InstallList.Count);
                this.UpdateProgress(progressValue);
            }

            this.UpdateProgress(100);
            DiaReader.SaveDb();

            // Raised only when at least one row was removed, and never cleared.
            if (this.InstallList.Any() && isNeedToUpdateProductList.Value == false)
            {
                isNeedToUpdateProductList.Value = true;
            }
        }

        /// <summary>
        /// Tri-state result for the select-all box, counted over device rows that are not read-only
        /// and not in warning. With none, or all unchecked, it returns false. With all checked it
        /// returns true. A mix, such as 2 of 3 checked, returns null.
        /// </summary>
        public override bool? GetAllEnableCheckState()
        {
            var enableList = this.InstallList.Where(x => x.ViewModuleType == ViewModuleType.Device && x.FileStatus != FileManagerEnum.FileStatus.Warning && x.IsReadOnly == false);
            int count = enableList.Count();
            int checkedCount = enableList.Count(x => x.IsChecked);
            int uncheckedCount = enableList.Count(x => x.IsChecked == false);
            if (count == 0 || count == uncheckedCount)
            {
                return false;
            }

            if (count == checkedCount)
            {
                return true;
            }

            return null;
        }

        /// <summary>
        /// Select-all or clear-all. It touches only the rows that GetAllEnableCheckState counts, so
        /// read-only and warning rows keep their state.
        /// </summary>
        public override void SetCanClickValueState(bool enable)
        {
            this.InstallList.Where(x => x.ViewModuleType == ViewModuleType.Device && x.IsReadOnly == false && x.FileStatus != FileManagerEnum.FileStatus.Warning)
                .ForEach(x => x.IsChecked = enable);
        }

        /// <summary>
        /// Checks each dependency ID in turn. An ID passes if the database already has it or if a
        /// file named "0001" plus the ID is in FileList. An empty list or all-passing IDs return
        /// OK. Otherwise it fails, with every missing file named in one message.
        /// </summary>
        private MyResult CheckFileExisted(List<string> fileList)
        {
            if (fileList.Any() == false)
            {
                return MyResult.OK();
            }

            // The IDs that are not installed; the database lookup adds the "0x" prefix to the ID.
            var notInstalledList = fileList.Where(tempFileName => DdfReader.CheckFileExistedByProdCode("0x" + tempFileName) == false).ToList();

            if (notInstalledList.Any() == false)
            {
                return MyResult.OK();
            }

            var message = string.Empty;
            notInstalledList.ForEach(tempFileName =>
            {
                // The name is compared with the extension removed. The comparison is exact and
                // case-sensitive.
                var fileName = "0001" + tempFileName;
                var file = this.FileList.FirstOrDefault(x => Path.GetFileNameWithoutExtension(x) == fileName);
                if (file == null)
                {
                    // The first missing file fills the resource text, and each later one is
                    // appended with ".ddf".
                    if (string.IsNullOrEmpty(message))
                    {
                        message = string.Format(Properties.Resources.CanNotFindBackplane, fileName);
                    }
                    else
                    {
                        message += $" {fileName}.ddf";
                    }
                }
            });

            if (!string.IsNullOrEmpty(message))
            {
                return MyResult.Failure(message);
            }

            return MyResult.OK();
        }
    }
}
