/*
 * Hosts part of the main form: loading a project from its .hwc file and opening its views,
 * creating a new project, saving before an external tool starts, resetting the dock layout, and
 * downloading an EtherCAT ENI file to an AH station. Project data is read and written through
 * UserProject. The diagram tabs are driven through DiagramControlManager, and SetUiState decides
 * which commands are enabled. Loading opens the device and network views for each master node,
 * selects the first document and then takes the UI state from the active view. The ENI download
 * compresses a chosen XML file with an external lzma.exe, prepends a 32-byte header with checksums
 * and sends the result through AhSeries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using SolsaVel.Common.CustomUI;
//209 using SolsaVel.Common.CustomUI.DataGridView_Table;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AhSeries;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network;
//209 using SolsaVel.Relay.Relay_4A;
using SolsaVel.Station;
using HWCONFIG.Project;
using HWCONFIG.View;
using HWCONFIG.View.MainUI;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using System.Linq;
using MoreLinq;
using SolsaVel.Network.Structure.Node;
//209 using SolsaVel.Relay.Interface.UserSetting;
using SolsaVel.Network.Operator;
using SolsaVel.Network.EtherNetIP.Node;
//209 using SolsaVel.Network.Structure.Master.Module;
//209 using SolsaVel.Network.IFD.Node;
//209 using SolsaVel.Device.IFD.Module;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Xml.Linq;

//209 using HWCONFIG.View.Pages.WorkspacePage;
//209 using HWCONFIG.View.Pages.WorkspacePage.DeviceView;
//209 using HWCONFIG.View.Pages.WorkspacePage.NetworkView;
using HWCONFIG.View.ToolWindow_ProjectTreeView;
//209 using HWCONFIG.View.ToolWindow_OutputMessage;
using System;
//209 using SolsaVel.Common.CustomUI.MessageBox;
using SolsaVel.Common.Communication;
using Obledex.Diagram.EIP.NetworkView;
using Obledex.Diagram.Base.NetworkView;
using SolsaVel.Network.EtherNetIP.Structure;
using Obledex.Diagram.Base.DeviceView;
using SolsaVel.Network.EtherCAT.Structure;
using Obledex.Diagram.AS.DeviceView;
using Obledex.Diagram.AH.DeviceView;
using Obledex.Diagram.IFD.DeviceView;
//209 using SolsaVel.Network.IFD.Structure;

namespace HWCONFIG
{
    internal sealed partial class Form_Main : XtraForm, ISkinChangeable, Obledex.Diagram.ControlManager.ICreateDocument
    {
        /// <summary>
        /// The method opens file and adds contents to the editor.
        /// </summary>
        /// <param name="filePath">Open project file path.</param>
        private bool LoadProjectFromHwc(string filePath)
        {
            // Masters from any earlier project are cleared before loading, so views are opened
            // only for the nodes of the newly loaded project.
            ClearMasters();

            string fileExt;
            string fileName;
            string directory;

            fileName = System.IO.Path.GetFileName(filePath);
            fileExt = System.IO.Path.GetFileNameWithoutExtension(filePath);
            directory = System.IO.Path.GetDirectoryName(filePath);
            MySplashScreenManager.ShowForm(string.Empty, UserInterface.Loading);
            Cursor = Cursors.WaitCursor;

            // The .hwc path keeps the chosen file's directory and stem and only changes the
            // extension; for example, for dir\Demo.xyz, fileName is "Demo.xyz", fileExt is "Demo"
            // and hwcFilePath becomes dir\Demo.hwc.
            string hwcFilePath = filePath.Replace(fileName, fileExt + ".hwc");

            MyResult<Guid> loadResult = UserProject.Io.LoadHwc(hwcFilePath, null, out _);

            if (loadResult.Result)
            {
                // Each master node gets a device view on rack index 0 showing its main module,
                // plus one network view for every network under its station. Opening these with
                // isNeedToSwitchTab false keeps the tab selection steady until SelectFirstDocument
                // runs after the loop.
                foreach (var masterNodeId in UserProject.Station.GetAllMasterNodeId())
                {
                    var masterNodeOperator = UserProject.Node.GetNodeOperator(masterNodeId);
                    var rackId = masterNodeOperator.GetRackIdByRackIndex(0);
                    var mainModuleId = masterNodeOperator.GetMainModuleBase().Id;
                    // device view is always opened by default
                    var args = new Obledex.Diagram.Shared.ShowDeviceViewEventArgs(masterNodeId, rackId, mainModuleId, null);
                    DiagramControlManager.ShowDeviceView(args, isNeedToSwitchTab: false, innerTab: EditAreaInnerTab.Tab_Configuration);

                    var stationId = UserProject.Station.GetStationIdOfNode(masterNodeId);

                    // network view
                    var networkIds = UserProject.Station.GetAllNetworkIdUnderStation(stationId);
                    foreach (var networkId in networkIds)
                    {
                        // The inner tab is Tab_EIP only when this master appears in the network's
                        // node list as NodeInfo_EIP_Master; any other type, or a master missing
                        // from the list (FirstOrDefault gives null), selects Tab_Ecat.
                        var selectedTab = UserProject.Station.GetNetwork(networkId).Nodes.FirstOrDefault(x => x.Id == masterNodeId) is NodeInfo_EIP_Master
                            ? EditAreaInnerTab.Tab_EIP
                            : EditAreaInnerTab.Tab_Ecat;
                        DiagramControlManager.ShowNetworkView(
                            new Obledex.Diagram.Shared.ShowNetworkViewEventArgs(networkId, masterNodeId, mainModuleId),
                            false,
                            selectedTab);
                    }
                }

                DiagramControlManager.SelectFirstDocument();

                // OpenDevice is the fallback when no diagram view is active; otherwise the active
                // view's own UiState decides which commands are enabled.
                var uiState = UiState.OpenDevice;
                if (DiagramControlManager.GetActiveDiagramView() != null)
                {
                    uiState = DiagramControlManager.GetActiveDiagramView().UiState;
                }
                SetUiState(uiState);

                RefreshProjectNameField();
                // The project name is the file stem without its extension, so a later save targets
                // the same directory and name the file was loaded from.
                UserProject.SetNameAndDirectory(fileExt, directory);

            }
            else
            {
                // On failure the error is logged and the UI drops to NoOpenDevice before the
                // dialog appears; the splash and wait cursor are cleared only after the user
                // closes the dialog, then false is returned.
                Log.Write(Level.Error, loadResult.ErrorMessage);
                SetUiState(UiState.NoOpenDevice);
                MyRestrictMessageBox.ShowDialog(
                    loadResult.ErrorMessage,
                    Common.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
                MySplashScreenManager.CloseForm();
                Cursor = Cursors.Default;
                return false;
            }

            // Finish loading
            MySplashScreenManager.CloseForm();
            Cursor = Cursors.Default;

            return true;
        }


        private System.Windows.Forms.Control FindControlInDocument(BaseDocument document)
        {
            return document.Control;
        }

        private void BarStatusButtonItemCommunication_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (ProjectInfo.IsDeveloperMode)
            {
                // The packet form is shown modally on its own thread. STA apartment state is set
                // because WinForms dialogs need it, and IsBackground lets the process exit even
                // while this dialog is open. Only developer mode reaches this code.
                var thread = new Thread(() =>
                {
                    var frm = new HWCONFIG.View.ToolBar.Packet.Form_Packet();
                    frm.ShowDialog();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// If the mouse pointer hovers the item with a submenu, the ribbon shows its popup form.
        /// See https://www.devexpress.com/Support/Center/Question/DownloadFile/403009?fileName=T954006.zip
        /// </summary>
        private void RibbonControlMain_MouseMove(object sender, MouseEventArgs e)
        {
            var ribbonControl = (RibbonControl)sender;
            var hitInfo = ribbonControl.CalcHitInfo(e.Location);
            if (hitInfo.InItem)
            {
                // Only the link under the pointer is passed on; moving over an empty area of the
                // ribbon leaves any open popup as it is.
                TryToShowPopup(ribbonControl, hitInfo.Item);
            }
        }

        private void TryToShowPopup(RibbonControl ribbon, BarItemLink link)
        {
            // Button links open through ShowPopup and sub-item links through OpenMenu; other link
            // types are ignored.
            if (link is BarButtonItemLink barButtonItemLink)
            {
                ShowPopup(ribbon, link, () => barButtonItemLink.ShowPopup());
            }
            else if (link is BarSubItemLink barSubItemLink)
            {
                ShowPopup(ribbon, link, () => barSubItemLink.OpenMenu());
            }
        }

        private void ShowPopup(RibbonControl ribbon, BarItemLink link, Action doShowPopup)
        {
            // Menus are closed only when the pointer has moved to a different link, so repeated
            // MouseMove events over the same item do not close and reopen its popup.
            if (!ReferenceEquals(_previousLink, link))
            {
                ribbon.Manager.CloseMenus();
            }

            // BeginInvoke defers the popup until the current mouse message has been handled.
            // _previousLink is updated on every call, so the next call compares against the most
            // recently hovered link.
            BeginInvoke(new MethodInvoker(() => doShowPopup()));
            _previousLink = link;
        }

        private void BarButtonItemResetLayout_ItemClick(object sender, ItemClickEventArgs e)
        {
            SetDefaultLayout();
        }

        private void SetDefaultLayout()
        {
            // The default layout docks the output panel at the bottom and hides it, shows the
            // project tree as the first panel, and restores both to their stored default sizes.
            MySplashScreenManager.ShowForm("", "");
            outputMessagePanel.Dock = DockingStyle.Bottom;
            SetPanelVisibility(outputMessagePanel, false); // close output message panel
            SetPanelVisibility(projectTreePanel, true);    // open project tree panel
            projectTreePanel.Index = 0;
            outputMessagePanel.Index = -1;
            projectTreePanel.Width = _defaultProjectTreeWidth;
            outputMessagePanel.Height = _defaultOutputMessageHeight;
            ChangeDisplayMode();

            // Floating diagram windows are reset as well, and ForceInitialize makes the dock
            // manager apply the new panel settings before the splash closes.
            DiagramControlManager.SetFloatingToDefault();

            dockManager.ForceInitialize();
            MySplashScreenManager.CloseForm();
        }

        private void BarButtonExit_ItemClick(object sender, ItemClickEventArgs e)
        {
            Close();
        }

        private void BarManager_ShortcutItemClick(object sender, ShortcutItemClickEventArgs e)
        {
            // Cancelling these shortcuts stops the bar manager from running the bar item bound to
            // them. Any other key combination is processed normally.
            var deprecatingShortcutKeys = new List<Keys>
            {
                Keys.Delete,
                Keys.Control | Keys.Z,
                Keys.Control | Keys.Y,
                Keys.Control | Keys.C,
                Keys.Control | Keys.X,
                Keys.Control | Keys.V,
                Keys.Control | Keys.Back,
            };
            var cancel = deprecatingShortcutKeys.Contains(e.Shortcut.Key);
            e.Cancel = cancel;
        }

        private void BarButtonItem6_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The updater is looked up relative to the running executable, not the working
            // directory; if Update.exe is missing, the click does nothing.
            var directoryPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            if (File.Exists(Path.Combine(directoryPath, @"Tools\Update\Update.exe")))
            {
                // The updater receives the application directory and this process's id as two
                // quoted arguments. WaitForExit blocks the UI thread until the updater ends, and
                // any start failure is only logged at Debug level.
                var startInfoUpdate = new ProcessStartInfo
                {
                    CreateNoWindow = false,
                    UseShellExecute = false,
                    FileName = Path.Combine(directoryPath, @"Tools\Update\Update.exe"),
                    WindowStyle = ProcessWindowStyle.Normal,
                    Arguments = string.Format("\"{0}\" \"{1}\"", directoryPath, Process.GetCurrentProcess().Id)
                };
                try
                {
                    using (var exeProcess = Process.Start(startInfoUpdate))
                    {
                        exeProcess.WaitForExit();
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Level.Debug, ex.Message);
                }
            }
        }

        private void AskUserToCreateNewProject()
        {
            // Creating a project needs two confirmed dialogs, the name and directory first and
            // then the device; cancelling either one returns before UserProject is touched.
            var newProjectFrom = new Form_NewProject();
            if (newProjectFrom.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            using (var form = new Form_SelectDevice())
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                CreateNewProjectWithDeviceId(newProjectFrom.ProjectName, newProjectFrom.ProjectRootDirectory, form.PickedDevice.DeviceId);
            }
        }

        private Guid CreateNewProjectWithDeviceId(string projectName, string projectRootDir, int deviceId, bool isShowSplashScreenManager = true)
        {
            // Name and directory are set before AddStation, so the window title and the new
            // station already belong to the new project. The returned Guid is whatever AddStation
            // produces for the picked device.
            UserProject.SetNameAndDirectory(projectName, projectRootDir);
            SetWindowTitleFromProjectName();
            return AddStation(deviceId, isShowSplashScreenManager);
        }

        private bool IsDataUpdateRequired()
        {
            // A missing project data directory always counts as needing an update, without asking
            // DiaReader.
            if (!Directory.Exists(ProjectInfo.PROJECT_DATA_PATH))
            {
                return true;
            }

            return DiaReader.IsDataUpdateRequired();
        }

        private void CopyDescriptionFile()
        {
            // Copies the Data folder shipped next to the executable into the per-project data
            // path.
            var sourcePath = Path.Combine(Application.StartupPath, "Data");
            var destDir = Path.Combine(ProjectInfo.PROJECT_DATA_PATH, "Data");
            DirectoryExtension.Copy(sourcePath, destDir, false);
        }
        private void RefreshProjectNameField()
        {
            SetWindowTitleFromProjectName();
        }

        private void Redraw(Guid nodeId)
        {
            _projectTree.Redraw();

            // Every open diagram view is redrawn together with the project tree, not only the view
            // for the given node.
            DiagramControlManager.GetAllDiagramViews().ForEach(x => x.Redraw(false));
        }

        private bool SaveBeforeOpenExternalSoftware()
        {
            // Returns true at once when there is nothing to save. Otherwise the user is asked,
            // with a different message depending on whether the project was ever saved to a file,
            // and any answer other than Yes returns false.
            if (!UserProject.State.NeedToSaveProject())
            {
                return true;
            }

            DialogResult dialogResult;
            if (!UserProject.State.ProjectFileExists())
            {
                dialogResult = MyRestrictMessageBox.ShowDialog(
                    Message.NeverSaveProjectBeforeOpenSoftware,
                    Common.Confirm,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1);
            }
            else
            {
                dialogResult = MyRestrictMessageBox.ShowDialog(
                    Message.SaveBeforeOpenSoftware,
                    Common.Confirm,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1);
            }

            if (dialogResult != DialogResult.Yes)
            {
                return false;
            }

            // The callback given to SaveToFile shows the saving splash and wait cursor through
            // SafeInvoke. Both are cleared here once SaveToFile returns, whether it succeeded or
            // not.
            var getSaveResult = UserProject.Io.SaveToFile(false, () =>
            {
                this.SafeInvoke(
                    new MethodInvoker(() =>
                    {
                        MySplashScreenManager.ShowForm(UserInterface.Saving, "");
                        Cursor = Cursors.WaitCursor;
                    }));
            });

            MySplashScreenManager.CloseForm();
            Cursor = Cursors.Default;

            if (!getSaveResult.Result)
            {
                Log.Write(Level.Error, getSaveResult.ErrorMessage);
                MyRestrictMessageBox.ShowDialog(
                    getSaveResult.ErrorMessage,
                    Common.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
            }

            // The title is refreshed even after a failed save. The caller gets the save result, so
            // a failed save blocks the external software the same way a No answer does.
            RefreshProjectNameField();

            return getSaveResult.Result;
        }

        /// <summary>
        /// 打開Action Dialog
        /// </summary>
        private DialogResult DiagramView_OpenActionDialog(Obledex.Diagram.Shared.Forms.ActionDialog.ActionDialogEventArgs args)
        {
            return View.GetForms.GetForm_ActionDialog(false, args).ShowDialog();
        }

        private void DiagramView_OpenCommunicationSetting(Guid nodeId)
        {
            // When the project state forbids changing the connection settings, the dialog is not
            // opened at all.
            if (!UserProject.State.CanChangeConnectionSetting)
            {
                return;
            }

            View.GetForms.GetForm_CommunicationSetting(nodeId).ShowDialog();
        }

        private void CopyEnvSetting()
        {
            // An existing environment file is never overwritten; the Setting folder is copied from
            // the startup path only when the file is missing.
            if (File.Exists(ENVIRONMENT_FILE_PATH))
            {
                return;
            }
            var _env_xmlFile_path = Path.Combine(Application.StartupPath, "Setting");
            var destDir = Path.Combine(ProjectInfo.PROJECT_DATA_PATH, "Setting");
            DirectoryExtension.Copy(_env_xmlFile_path, destDir, false);
        }

        private void DockManager_Collapsing(object sender, DockPanelEventArgs e)
        {

        }

        private void BarButtonItem_eniDownload_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (_uiState != UiState.Normal)   // SetUiState keeps an open device as Normal
            {
                return;
            }

            // Validate is called before reading the active view, so the value in the focused
            // control is validated before the station lookup.
            Validate();
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
            {
                return;
            }

            // The station is matched by the active view's StationId; only a Station_AH result
            // leads to a download, and any other result ends the click without a message.
            var station = UserProject.Station.GetStationBases()
                .FirstOrDefault(x => x.Id == view.StationId);

            MyResult CompressWithLzma(string source, string destination)
            {
                if (!File.Exists(source))
                {
                    return MyResult.Failure("compressing utility does not exist");
                }

                try
                {
                    // The command "e source destination -mt2" is passed to lzma.exe from the
                    // ThirdPartyExe folder; a non-zero exit code returns the captured
                    // standard-error text as the failure.
                    var lzmaPath = Path.Combine(Application.StartupPath, "ThirdPartyExe", "lzma.exe");
                    var processStartInfo = new ProcessStartInfo();
                    processStartInfo.CreateNoWindow = true;
                    processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    processStartInfo.UseShellExecute = false;
                    processStartInfo.RedirectStandardOutput = true;
                    processStartInfo.RedirectStandardError = true;
                    processStartInfo.FileName = lzmaPath;
                    processStartInfo.Arguments = "e \"" + source + "\" \"" + destination + "\" -mt2";
                    using (var process = Process.Start(processStartInfo))
                    {
                        // Both streams are read to the end before WaitForExit so the child cannot
                        // block on a full pipe buffer. Standard output is read completely before
                        // standard error, and a non-zero exit code returns a failure.
                        var output = process.StandardOutput.ReadToEnd();
                        var error = process.StandardError.ReadToEnd();

                        // 等待程序执行完退出进程
                        process.WaitForExit();
                        if (process.ExitCode != 0)
                        {
                            return MyResult.Failure(error);
                        }
                    }
                }
                catch (Exception ex)
                {
                    return MyResult.Failure(ex.Message);
                }

                return MyResult.OK();
            }

            byte[] FormatEniHeader(ushort masterCycleTime, byte[] eniFileData)
            {
                // The header is 32 bytes: 8 bytes of ENI size, 2 bytes of master cycle time, 16
                // zero reserved bytes, a 2-byte checksum over those first 26 bytes, and a 4-byte
                // checksum over the ENI data. Each numeric field goes through ReverseBytes before
                // it is written.
                using (var ms = new System.IO.MemoryStream())
                using (var writer = new BinaryWriter(ms))
                {
                    ulong eniFileSize = (ulong)eniFileData.Length;
                    writer.Write(eniFileSize.ReverseBytes());
                    writer.Write(masterCycleTime.ReverseBytes());
                    byte[] _reserved = new byte[16]; // 16 bytes reserved
                    writer.Write(_reserved, 0, _reserved.Length);
                    // ms.ToArray is read before the header checksum is written, so that checksum
                    // covers only bytes 0 to 25. Casting to ushort keeps the low 16 bits of the
                    // 32-bit result.
                    ushort headerCheckSum = (ushort)GetChecksum(ms.ToArray());
                    writer.Write(headerCheckSum.ReverseBytes());
                    uint dataCheckSum = GetChecksum(eniFileData);
                    writer.Write(dataCheckSum.ReverseBytes());
                    var result = ms.ToArray();
                    writer.Close();
                    ms.Close();
                    return result;
                }
            }

            uint GetChecksum(byte[] data)
            {
                // The checksum is the two's complement of the unsigned byte sum, so the sum plus
                // the checksum wraps to zero. For example, bytes {1, 2, 3} sum to 6, which gives
                // 0xFFFFFFFA, and the header's ushort cast of that is 0xFFFA.
                uint result = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    result += data[i];
                }

                result = ~result + 1;

                return result;
            }

            if (station is SolsaVel.Station.Station_AH)
            {
                var fileDialog = new OpenFileDialog
                {
                    Title = Common.Open,
                    Filter = "EtherCAT Network Information|*.xml"
                };

                if (fileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    var srcEniPath = fileDialog.FileName;
                    // The compressed output is written next to the chosen XML with ".tmp"
                    // appended. If compression fails, the method returns without showing a
                    // message.
                    var eniPath = srcEniPath + ".tmp";
                    if (!CompressWithLzma(srcEniPath, eniPath).Result)
                    {
                        return;
                    }

                    var eniData = File.ReadAllBytes(eniPath);

                    // The data sent is the 32-byte header followed by the compressed bytes, with a
                    // master cycle time of 1000.
                    byte[] mergedData = FormatEniHeader(1000, eniData).Concat(eniData).ToArray();

                    var ahSeries = new AhSeries((station as Station_AH).MasterNode.ConnectorSetting.GetConnector());
                    // Rack and slot come from where the master's main module sits, and the
                    // connector's SlaveID is narrowed to Int16 for the download call.
                    station.MasterNode.GetModuleLocation(station.MasterNode.GetMainModuleBase(), out var rackIndex, out var slotIndex);
                    MySplashScreenManager.ShowForm("", "");
                    bool result = ahSeries.DownloadEcatEniFile((Int16)(station as Station_AH).MasterNode.ConnectorSetting.SlaveID, rackIndex, slotIndex, null, mergedData, new ReferenceBool(false), null);
                    MySplashScreenManager.CloseForm();
                    if (result)
                    {
                        MyRestrictMessageBox.ShowDialog("下載成功", "下載", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        MyRestrictMessageBox.ShowDialog("下載失敗:" + ahSeries.LastErrorMessage, "下載", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Activate is queued through SafeInvoke after the form is first shown, so the main
            // window ends up in the foreground.
            this.SafeInvoke(new MethodInvoker(() => Activate()));
        }

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer's component container is disposed only on an explicit Dispose call, not
            // during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
