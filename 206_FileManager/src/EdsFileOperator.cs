using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface.DescriptionFile;
using DevExpress.Utils.Extensions;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Ookii.Dialogs.WinForms;
using IDevice = SolsaVel.Common.Interface.DescriptionFile.IDevice;
using IEdsDevice = SolsaVel.Common.Interface.DescriptionFile.EDS.IEdsDevice;
using IEdsInfo = SolsaVel.Common.Interface.DescriptionFile.EDS.IEdsInfo;

namespace FileManager
{
    /// <summary>
    /// Lists EtherNet/IP electronic data sheet (.eds) files for install, one group a vendor, and
    /// installed ones for removal, and applies the chosen changes to the description database.
    /// </summary>
    internal sealed class EdsFileOperator : FileOperatorBase
    {
        public override string BrowseFolder_Click(VistaFolderBrowserDialog folderBrowserDialog)
        {
            this.FileList.Clear();
            folderBrowserDialog.SelectedPath = !string.IsNullOrEmpty(Properties.Settings.Default.EDS_FOLDER_PATH)
                ? Properties.Settings.Default.EDS_FOLDER_PATH
                : Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
            {
                return string.Empty;
            }

            var folderPath = folderBrowserDialog.SelectedPath;
            if (Directory.GetFiles(folderPath).Any() == false && Directory.GetDirectories(folderPath).Any() == false)
            {
                return string.Empty;
            }

            this.FileList.AddRange(Directory.EnumerateFiles(folderPath, "*", SearchOption.AllDirectories)
                .Where(filePath => Path.GetExtension(filePath).Equals(".eds", StringComparison.OrdinalIgnoreCase)));
            Properties.Settings.Default.EDS_FOLDER_PATH = folderPath;
            Properties.Settings.Default.Save();
            return folderPath;
        }

        public override string BrowseFile_Click(OpenFileDialog openFileDialog)
        {
            this.FileList.Clear();
            openFileDialog.InitialDirectory = !string.IsNullOrEmpty(Properties.Settings.Default.EDS_FILE_PATH)
                ? Properties.Settings.Default.EDS_FILE_PATH
                : Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            openFileDialog.Filter = @"EDS File (.eds)|*.eds";
            openFileDialog.Multiselect = true;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return string.Empty;
            }

            this.FileList.AddRange(openFileDialog.FileNames);
            if (this.FileList.Any())
            {
                Properties.Settings.Default.EDS_FILE_PATH = Path.GetDirectoryName(this.FileList.First());
                Properties.Settings.Default.Save();
            }

            return this.GetFilenameList();
        }

        public override void TextEdit_File_DragDrop(string[] files)
        {
            this.FileList.Clear();
            this.FileList.AddRange(files.Where(filePath => Path.GetExtension(filePath).Equals(".eds", StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Builds the install tree: one group a vendor holding a row a readable file; files that
        /// fail to parse go under an "Error Files" group shown last.
        /// </summary>
        public override void CreateInstallTreeList(MyRowMergeTreeList treeList, IReadOnlyList<IDevice> moduleInUsedList, out bool? isSelectAllClick)
        {
            this.TreeList = treeList;
            int fileCount = 0;
            this.InstallList = new List<ViewModuleBase>();
            ViewModuleBase errorRoot = null;
            foreach (var filePath in this.FileList)
            {
                fileCount++;
                this.UpdateProgress?.Invoke((int)(100.0 * fileCount / this.FileList.Count));

                var msg = EdsReader.GetEdsInfo(filePath);
                if (!msg.Result || msg.ReturnValue == null)
                {
                    errorRoot ??= new ViewModuleBase(ViewModuleType.ErrorGroup, 0) { Name = "Error Files", Image = Properties.Resources.error_16x16 };
                    this.InstallList.Add(new ViewModuleBase(ViewModuleType.ErrorGroup, errorRoot.ID) { Name = $@"{Path.GetFileName(filePath)} {msg.ErrorMessage}" });
                    continue;
                }

                IEdsInfo edsInfo = msg.ReturnValue;
                IEdsDevice device = edsInfo.Basic.Device;
                var vendorGroup = this.InstallList.FirstOrDefault(x => x.ViewModuleType == ViewModuleType.VendorGroup && x.VendorID == device.VendCode);
                if (vendorGroup == null)
                {
                    vendorGroup = new ViewModuleBase(ViewModuleType.VendorGroup, 0) { Name = edsInfo.Device.VendName, VendorID = device.VendCode };
                    this.InstallList.Add(vendorGroup);
                }

                var fileInformation = new ViewModuleBase(ViewModuleType.Device, vendorGroup.ID)
                {
                    Name = edsInfo.Device.ProdName,
                    Revision = $"{device.MajRev}.{device.MinRev}",
                    ProdCode = device.ProdCode.ToString(),
                    VendorID = device.VendCode,
                    IsChecked = true,
                    FileStatus = FileManagerEnum.FileStatus.Normal,
                    FileInfo = edsInfo,
                    FileInfoList = new List<IFile> { edsInfo },
                };
                if (edsInfo.Basic.DeviceIcon != null)
                {
                    fileInformation.Image = edsInfo.Basic.DeviceIcon.ResizeImage(16);
                }

                if (EdsReader.CheckFileExistedByEdsUnique(device))
                {
                    fileInformation.IsChecked = false;
                    fileInformation.FileStatus = FileManagerEnum.FileStatus.Warning;
                    fileInformation.Message = Properties.Resources.DeviceExist;
                }

                if (moduleInUsedList.OfType<IEdsDevice>().Any(module => module.Equals(device)))
                {
                    fileInformation.IsModuleInUsed = true;
                    fileInformation.IsReadOnly = true;
                    fileInformation.IsChecked = false;
                    fileInformation.FileStatus = FileManagerEnum.FileStatus.Warning;
                    fileInformation.Message = Properties.Resources.DeviceIsExistAndUsed;
                }

                this.InstallList.Add(fileInformation);
            }

            if (errorRoot != null)
            {
                this.InstallList.Add(errorRoot);
            }

            isSelectAllClick = this.GetAllEnableCheckState();
            this.UpdateProgress?.Invoke(100);
            this.ShowInstallList(Properties.Resources.Install);
        }

        public override void GetWarningMessage(LabelControl labelControl)
        {
            labelControl.Visible = this.InstallList.Any(x => x.IsModuleInUsed);
            if (labelControl.Visible)
            {
                labelControl.Text = Properties.Resources.DescriptionFileCannotReImported;
                labelControl.ForeColor = AutoColorDefine.FromSkin.TEXT_WARNING;
            }
        }

        public override MyResult Install(ReferenceBool isNeedToUpdateProductList, List<IDevice> reloadModuleList)
        {
            this.ValidInstallList();
            int fileCount = 0;
            this.InstallList = this.InstallList.Where(x => x.IsChecked && x.ViewModuleType == ViewModuleType.Device && x.Visible).ToList();
            var errorMsg = string.Empty;
            foreach (var viewModule in this.InstallList)
            {
                fileCount++;
                this.UpdateProgress?.Invoke((int)(100.0 * fileCount / this.InstallList.Count));
                MyResult result = DiaReader.ImportEdsDescription((IEdsInfo)viewModule.FileInfo, false);
                if (!result.Result)
                {
                    errorMsg += $"Install \"{Path.GetFileName(viewModule.FileInfo.FilePath)}\" error: {result.ErrorMessage}.\r\n";
                }
            }

            DiaReader.SaveDb();
            if (!string.IsNullOrEmpty(errorMsg))
            {
                return MyResult.Failure(errorMsg);
            }

            if (this.InstallList.Any())
            {
                isNeedToUpdateProductList.Value = true;
            }

            reloadModuleList.AddRange(this.InstallList.Where(x => x.IsModuleInUsed).Select(x => ((IEdsInfo)x.FileInfo).Basic.Device));
            return MyResult.OK();
        }

        public override void CreateRemoveTreeList(MyRowMergeTreeList treeList, IReadOnlyList<IDevice> moduleInUsedList, out bool? isSelectAllClick)
        {
            this.TreeList = treeList;
            int fileCount = 0;
            this.InstallList = new List<ViewModuleBase>();
            List<UninstallInfoBase> unInstallList = DiaReader.GetUninstallInfoList(SolsaVel.Define.Enum.FileTypeCode.EDS);
            foreach (var info in unInstallList.OfType<EdsUninstallInfo>())
            {
                fileCount++;
                this.UpdateProgress?.Invoke((int)(100.0 * fileCount / unInstallList.Count));
                var vendorGroup = this.InstallList.FirstOrDefault(x => x.ViewModuleType == ViewModuleType.VendorGroup && x.Name == info.VendorName);
                if (vendorGroup == null)
                {
                    vendorGroup = new ViewModuleBase(ViewModuleType.VendorGroup, 0) { Name = info.VendorName };
                    this.InstallList.Add(vendorGroup);
                }

                var fileInformation = new ViewModuleBase(ViewModuleType.Device, vendorGroup.ID)
                {
                    Name = info.ProdName,
                    Revision = info.EdsDevice == null ? string.Empty : $"{info.EdsDevice.MajRev}.{info.EdsDevice.MinRev}",
                    ProdSeries = info.ProdSeries,
                    ProdCode = info.EdsDevice?.ProdCode.ToString(),
                    IsChecked = true,
                    FileStatus = FileManagerEnum.FileStatus.Normal,
                    DiaDeviceId = info.DiaDeviceId
                };
                if (info.ProdImage != null)
                {
                    fileInformation.Image = info.ProdImage.ResizeImage(16);
                }

                if (info.EdsDevice != null && moduleInUsedList.OfType<IEdsDevice>().Any(module => module.Equals(info.EdsDevice)))
                {
                    fileInformation.IsModuleInUsed = true;
                    fileInformation.IsChecked = false;
                    fileInformation.IsReadOnly = true;
                    fileInformation.FileStatus = FileManagerEnum.FileStatus.Warning;
                    fileInformation.Message = Properties.Resources.DeviceIsUseAndCanNotRemove;
                }

                if (info.IsLock == true)
                {
                    fileInformation.IsChecked = false;
                    fileInformation.IsReadOnly = true;
                    fileInformation.FileStatus = FileManagerEnum.FileStatus.Warning;
                    fileInformation.Message = Properties.Resources.DefaultFileCannotRemoved;
                }

                this.InstallList.Add(fileInformation);
            }

            isSelectAllClick = this.GetAllEnableCheckState();
            this.UpdateProgress?.Invoke(100);
            this.ShowInstallList(Properties.Resources.Uninstall);
        }

        public override void Uninstall(ReferenceBool isNeedToUpdateProductList)
        {
            this.ValidUninstallList();
            int fileCount = 0;
            this.InstallList = this.InstallList.Where(x => x.Visible && x.IsChecked && x.ViewModuleType == ViewModuleType.Device).ToList();
            foreach (var viewModule in this.InstallList)
            {
                DiaReader.RemoveRow(SolsaVel.Define.Enum.FileTypeCode.EDS, viewModule.DiaDeviceId);
                fileCount++;
                this.UpdateProgress?.Invoke((int)(100.0 * fileCount / this.InstallList.Count));
            }

            this.UpdateProgress?.Invoke(100);
            DiaReader.SaveDb();
            if (this.InstallList.Any())
            {
                isNeedToUpdateProductList.Value = true;
            }
        }

        public override bool? GetAllEnableCheckState()
        {
            var enableList = this.InstallList.Where(x => x.ViewModuleType == ViewModuleType.Device && x.FileStatus != FileManagerEnum.FileStatus.Warning && x.IsReadOnly == false).ToList();
            if (enableList.All(x => x.IsChecked == false))
            {
                return false;
            }

            return enableList.All(x => x.IsChecked) ? true : (bool?)null;
        }

        public override void SetCanClickValueState(bool enable)
        {
            this.InstallList.Where(x => x.ViewModuleType == ViewModuleType.Device && x.IsReadOnly == false && x.FileStatus != FileManagerEnum.FileStatus.Warning)
                .ForEach(x => x.IsChecked = enable);
        }

        private void ShowInstallList(string checkCaption)
        {
            this.TreeList.SafeInvoke(() =>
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
                            column.Caption = checkCaption;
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
            });
        }
    }
}
