/*
 * Ribbon command handlers for the main form, plus helpers that refresh devices, apply the skin and
 * layout, and create document tabs. Most handlers first check `_uiState` and return early if it is
 * not allowed. They then take the active diagram view from `DiagramControlManager` and find its
 * master building block and station in `Project.UserProject`. Before a download, and before going
 * online, they compile the hardware configuration and the data-exchange table, and only then pass
 * the action to the view's `Communication` object. The device-manager handler runs a modal
 * `FileManagerForm` while holding a named semaphore, then reloads product lists, description files
 * and IO-Link devices that the project uses. Settings, skin and help handlers read
 * `EnvironmentSettingInfo.Instance`, and the tab creators add documents to `documentManager` and
 * register them for ribbon status updates.
 */
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using Obledex.Diagram.ControlManager;
using Obledex.Diagram.PlcTagView;
using Obledex.Diagram.Shared;
using Obledex.Diagram.Shared.Forms.EnvironmentSetting;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Station;
using FileManager;
using HWCONFIG.Project;
using HWCONFIG.View;
using HWCONFIG.View.ToolBar.PurchasingList;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Message = SolsaVel.Language.Message;

namespace HWCONFIG
{
    internal sealed partial class Form_Main : XtraForm, ISkinChangeable, ICreateDocument
    {
        #region 內建項目
        /// <summary>
        /// 下載
        /// </summary>
        private void BarButtonDownloader_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Download is only accepted in `UiState.Normal`; in any other state the click is
            // ignored without feedback.
            if (_uiState != UiState.Normal)
            {
                return;
            }

            // `Validate()` validates the focused control, so a pending edit is committed before
            // the station is compiled and downloaded.
            Validate();

            // The ribbon acts on the active diagram view only; with no active view the command
            // does nothing.
            var diagramView = DiagramControlManager.GetActiveDiagramView();
            if (diagramView == null)
            {
                return;
            }

            // An empty `NodeId` means the view has no master block, so there is no station to
            // compile or download to.
            Guid masterBlockId = diagramView.MasterBuildingBlock.NodeId;
            if (masterBlockId == Guid.Empty)
            {
                return;
            }

            // Compilation works per station, so the master node is first mapped to the station
            // that contains it.
            Guid stationId = Project.UserProject.Station.GetStationIdOfNode(masterBlockId);

            // 檢查硬體
            var hardwareResult = Project.UserProject.Station.CompileHardwareConfiguration(stationId);
            // The hardware check runs before the data-exchange check. A failure shows the
            // compiler's error text below the configuration-error message and stops before
            // anything is sent.
            if (!hardwareResult.Result)
            {
                MyRestrictMessageBox.ShowDialog(
                    Message.WrongConfiguration + Environment.NewLine + hardwareResult.ErrorMessage,
                    Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error
                );
                return;
            }

            // 檢查交握位址
            var handshakeResult = Project.UserProject.Station.CompileDataExchangeTable(stationId);
            // This point is reached only when the hardware compiled. Download then needs a valid
            // data-exchange table as well.
            if (!handshakeResult.Result)
            {
                MyRestrictMessageBox.ShowDialog(Message.WrongDataExchangeSetting_FixFirst + Environment.NewLine + handshakeResult.ErrorMessage,
                    Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error
                );
                return;
            }

            // 當前組態表有Focus Node進行Download動作
            diagramView.Communication.Download.PerformClick?.Invoke();
        }

        /// <summary>
        /// 上傳
        /// </summary>
        private void BarButtonUploader_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Upload uses the same gate as download (`Normal` only) but runs no compile checks.
            if (_uiState != UiState.Normal)
            {
                return;
            }

            Validate();

            var diagramView = DiagramControlManager.GetActiveDiagramView();
            if (diagramView == null)
            {
                return;
            }

            // 當前組態表有Focus Node進行Upload動作
            bool? isUploadSuccessfully = diagramView.Communication.Upload.PerformClick?.Invoke();
            // `PerformClick` is invoked through `?.`, so the result is null when no upload
            // delegate is set. Only an explicit true triggers a redraw; null or false leaves the
            // view unchanged.
            if (isUploadSuccessfully.HasValue && isUploadSuccessfully.Value)
            {
                // 上傳成功，確認重繪
                Guid focusNodeId = diagramView.CurrentFocus.NodeId;
                // The redraw starts from the focused node's id. Scan, by contrast, redraws from
                // the master block.
                Redraw(focusNodeId);
            }
        }

        /// <summary>
        /// 掃描
        /// </summary>
        private void BarButtonScanNW_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Scan checks only the state gate; it does not call `Validate()` and does not compile.
            if (_uiState != UiState.Normal)
            {
                return;
            }

            var diagramView = DiagramControlManager.GetActiveDiagramView();
            if (diagramView == null)
            {
                return;
            }

            // 當前組態表有Focus Node進行Scan動作
            bool? isScanSuccessfully = diagramView.Communication.Scan.PerformClick?.Invoke();
            if (isScanSuccessfully.HasValue && isScanSuccessfully.Value)
            {
                // 掃瞄成功，確認重繪
                Guid masterBlockId = diagramView.MasterBuildingBlock.NodeId;
                // After a successful scan the view is redrawn from the master block id, so the
                // whole configuration under that master is refreshed.
                Redraw(masterBlockId);
            }
        }

        /// <summary>
        /// 連線
        /// </summary>
        private void BarCheckItemOnlineMode_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The handler reads `Checked` as the state the user has just requested. For that
            // reason every rejected path below sets it back to false, so the toggle never shows
            // online without a connection.
            if (_uiState != UiState.Normal &&
                _uiState != UiState.Online &&
                _uiState != UiState.Online)
            {
                barCheckItemOnlineMode.Checked = false;
                return;
            }

            // Going online is refused while any panel is floating. The user is told, the toggle is
            // cleared, and the floating panels are returned to their default placement.
            if (DiagramControlManager.IsAnyFloating())
            {
                MyRestrictMessageBox.ShowDialog(Message.FloatingError, Common.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Information);
                barCheckItemOnlineMode.Checked = false;
                DiagramControlManager.SetFloatingToDefault();
                return;
            }

            var activeDiagramView = DiagramControlManager.GetActiveDiagramView();
            if (activeDiagramView == null)
            {
                barCheckItemOnlineMode.Checked = false;
                return;
            }

            Guid masterBlockId = activeDiagramView.MasterBuildingBlock.NodeId;
            if (masterBlockId == Guid.Empty)
            {
                barCheckItemOnlineMode.Checked = false;
                return;
            }

            // Simulator connections cannot go online. In that case only a warning is logged, with
            // no dialog.
            if (Project.UserProject.Node.GetNodeOperator(masterBlockId).ConnectorSetting.IsSimulator)
            {
                Log.Write(Level.Warning, Message.SimulatorNotSupport);

                barCheckItemOnlineMode.Checked = false;
                return;
            }

            Guid stationId = Project.UserProject.Station.GetStationIdOfNode(masterBlockId);

            // The compile checks run only when switching on, so going offline does not depend on
            // the current configuration compiling.
            if (barCheckItemOnlineMode.Checked)
            {
                // 檢查硬體
                var hardwareResult = Project.UserProject.Station.CompileHardwareConfiguration(stationId);
                if (!hardwareResult.Result)
                {
                    MyRestrictMessageBox.ShowDialog(Message.WrongConfiguration + Environment.NewLine + hardwareResult.ErrorMessage,
                        Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error
                    );
                    barCheckItemOnlineMode.Checked = false;
                    return;
                }

                // 檢查交握位址
                var handshakeResult = Project.UserProject.Station.CompileDataExchangeTable(stationId);
                if (!handshakeResult.Result)
                {
                    MyRestrictMessageBox.ShowDialog(Message.WrongDataExchangeSetting_FixFirst + Environment.NewLine + handshakeResult.ErrorMessage,
                        Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error
                    );
                    barCheckItemOnlineMode.Checked = false;
                    return;
                }
            }

            // 當前組態表有Focus Node進行連線動作
            if (barCheckItemOnlineMode.Checked)
            {
                // 檢查是否可以連線
                if (!activeDiagramView.Online())
                {
                    // `Online()` returned false, so the toggle is cleared to match the view's real
                    // state.
                    barCheckItemOnlineMode.Checked = false;
                    return;
                }
            }
            else
            {
                // `Checked` is now false, so the view is taken offline.
                activeDiagramView.Offline();
            }
        }

        /// <summary>
        /// 通訊設定
        /// </summary>
        private void BarButtonCommSetting_ItemClick(object sender, ItemClickEventArgs e)
        {
            // `&&` binds tighter than `||`, so the dialog is blocked either when the project state
            // forbids connection changes or when the UI state is neither `Normal` nor `Online`.
            if (!Project.UserProject.State.CanChangeConnectionSetting ||
                _uiState != UiState.Normal &&
                _uiState != UiState.Online)
            {
                return;
            }

            // Under the `HW001` startup type the communication-setting dialog is not offered.
            if (ProjectInfo.StartupType == AppStartupMethod.HW001)
            {
                return;
            }

            // At least one master node must exist in the project before the active view is
            // examined.
            if (!UserProject.Station.GetAllMasterNodeId().Any())
            {
                return;
            }

            if (DiagramControlManager.GetActiveDiagramView() == null)
            {
                return;
            }

            // The dialog is scoped to the master block of the active view.
            Guid masterBlockId = DiagramControlManager.GetActiveDiagramView().MasterBuildingBlock.NodeId;
            if (masterBlockId == Guid.Empty)
            {
                return;
            }

            // 開啟通訊設定表單
            var form = GetForms.GetForm_CommunicationSetting(masterBlockId);
            // The dialog result is discarded; this handler does nothing different based on how the
            // dialog closed.
            _ = form.ShowDialog();
        }

        /// <summary>
        /// 設備管理
        /// </summary>
        private void BarButtonDevManager_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Device management is allowed in `Normal`, `SoftwareFrame` and `Online` states.
            if (_uiState != UiState.Normal &&
                _uiState != UiState.SoftwareFrame &&
                _uiState != UiState.Online)
            {
                return;
            }

            // 判斷是否已開啟設備管理
            int managerCount = (from x in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location))
                                where x.MainModule.FileName == Assembly.GetEntryAssembly().Location
                                select x).Count();
            // The count covers processes whose main module path equals this executable's path, and
            // it includes the current process. A value above 1 therefore means another instance of
            // the same executable is running, and device management is refused with a warning.
            if (managerCount > 1)
            {
                MyRestrictMessageBox.ShowDialog(Message.MultipleHwRunningAlarm, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // 開啟設備管理
            using (var mutex = new Semaphore(1, 1, "FileManager"))
            {
                // The named semaphore has one slot, so `WaitOne` blocks while any other holder of
                // the name "FileManager" has it. The slot is released only after the modal form
                // has closed and every reload below has finished.
                mutex.WaitOne();
                // Culture, dark-skin flag and developer mode come from the current settings.
                // `ModuleInUsedList` carries the modules the project currently uses.
                var form = new FileManagerForm(new FileManagerInformation
                {
                    Culture = EnvironmentSettingInfo.Instance.InternationalInfo.OldLanguage.GetPrimaryKeyword(),
                    IsDarkStyle = EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark,
                    IsDeveloperMode = ProjectInfo.IsDeveloperMode,
                    ModuleInUsedList = UserProject.GetUniqueListWhenModuleIsInUsed(),
                });
                // The form is modal, so the refresh steps below run only after the user closes it.
                form.ShowDialog();

                // A splash screen covers the refresh and is closed once the reloads are done.
                MySplashScreenManager.ShowForm(Message.UpdatingInformation, string.Empty);

                // 重新載入產品系列/產品型號列表
                if (form.IsNeedToUpdateProductList.Value)
                {
                    // Product lists are reloaded in every open diagram view, not just the active
                    // one.
                    DiagramControlManager.GetAllDiagramViews().ForEach(x => x.ReloadProductList());
                }

                // 若裝置管理器有更新的IDevice，就重新Reload已加載在系統內的設備
                if (form.ReloadModuleList.Any())
                {
                    // Only the devices that the manager reported as updated are passed on.
                    ReloadModules(form.ReloadModuleList);
                }
                // IO-Link devices are re-resolved every time the manager closes, whatever the
                // manager reported.
                ReloadIOLinkDevice();

                MySplashScreenManager.CloseForm();

                _ = mutex.Release();
            }
        }

        /// <summary>
        /// This handler and the two below have no UI-state gate; each one only forwards to
        /// `_externalSoftwareHelper`.
        /// </summary>
        private void BarButtonDHCPServer_ItemClick(object sender, ItemClickEventArgs e)
        {
            _externalSoftwareHelper.OpenDhcpServer();
        }

        private void BarButtonIPManager_ItemClick(object sender, ItemClickEventArgs e)
        {
            _externalSoftwareHelper.OpenIpManager();
        }

        private void BarButtonPingTestTool_ItemClick(object sender, ItemClickEventArgs e)
        {
            _externalSoftwareHelper.OpenPingTestTool();
        }

        /// <summary>
        /// 重新Reload使用中的硬體設備
        /// </summary>
        private void ReloadModules(List<IDevice> reloadModuleList)
        {
            // Each reloaded device that is an `IDdfDevice` is compared by `Equals` with the device
            // of every in-use module's hardware configuration, and each match calls `Reload()`.
            // Devices in the list that are not `IDdfDevice` are ignored. The work grows with
            // devices × modules.
            var moduleBaseList = UserProject.GetModuleBaseListWhenModuleIsInUsed();

            foreach (var device in reloadModuleList)
            {
                if (device is IDdfDevice ddfDevice)
                {
                    foreach (ModuleBase moduleBase in moduleBaseList)
                    {
                        // Modules without a hardware configuration are skipped before `DdfInfo` is
                        // read.
                        if (moduleBase.FieldBus.HardwareConfiguration != null && ddfDevice.Equals(moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device))
                        {
                            moduleBase.FieldBus.HardwareConfiguration.Reload();
                        }
                    }
                }
            }
        }

        private void ReloadIOLinkDevice()
        {
            // Only modules in use are visited. Among them, only configurations whose `SupportInfo`
            // reports IO-Link support are processed below.
            var moduleBaseList = UserProject.GetModuleBaseListWhenModuleIsInUsed();

            // 1. 更換v1.0及v1.1的設備
            // 2. 更換Known但ID再DIA中找不到的設備
            foreach (var moduleBase in moduleBaseList)
            {
                if (moduleBase.FieldBus.HardwareConfiguration != null && moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink)
                {
                    // The IO-Link master is reached through the `IIoLinkInfo` view of the same
                    // hardware configuration.
                    var master = moduleBase.FieldBus.HardwareConfiguration as IIoLinkInfo;
                    foreach (var device in master.IoLinkMaster.DeviceList)
                    {
                        // An unknown device is looked up in the DIA data by version, vendor id,
                        // device id and product id. On success a known device with the DIA id is
                        // added at the same port index and an info line is logged.
                        if (device is IOLinkDeviceIsUnknown unknown)
                        {
                            var ioddDevice = new SolsaVel.Common.Interface.DescriptionFile.IoddDevice(unknown.Version, unknown.VendorId, unknown.DeviceId, unknown.ProductId);
                            var createFileResult = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.IODD, ioddDevice);

                            if (createFileResult.Result)
                            {
                                var knownDevice = new IOLinkDeviceIsKnown(unknown.PortIndex, createFileResult.ReturnValue, unknown.ProductId);
                                master.IoLinkMaster.AddIOLinkDevice(knownDevice);
                                Log.Write(Level.Info, $"{unknown.ProductId}：{Message.IoddHasBeenReload}");
                            }
                            else if (unknown.Version == IoddVersion.V11)
                            {
                                ioddDevice = new SolsaVel.Common.Interface.DescriptionFile.IoddDevice(IoddVersion.V10, unknown.VendorId, unknown.DeviceId, unknown.ProductId);
                                createFileResult = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.IODD, ioddDevice);
                                if (createFileResult.Result)
                                {
                                    var knownDevice = new IOLinkDeviceIsKnown(unknown.PortIndex, createFileResult.ReturnValue, unknown.ProductId);
                                    master.IoLinkMaster.AddIOLinkDevice(knownDevice);
                                    Log.Write(Level.Warning, $"{unknown.ProductId}：{Message.IoddVersionSupported}");
                                }
                            }
                        }
                        else if (device is IOLinkDeviceIsKnown known)
                        {
                            // A known device is re-resolved only when it also implements
                            // `IIoddUnique`. A failed lookup leaves it unchanged and logs nothing.
                            if (device is IIoddUnique unique)
                            {
                                var ioddDevice = new SolsaVel.Common.Interface.DescriptionFile.IoddDevice(known.Version, known.VendorId, known.DeviceId, known.ProductId);
                                var createFileResult = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.IODD, ioddDevice);

                                if (createFileResult.Result)
                                {
                                    // The new entry keeps the port index of the old device and
                                    // takes its product id from the `IIoddUnique` view.
                                    var knownDevice = new IOLinkDeviceIsKnown(device.PortIndex, createFileResult.ReturnValue, unique.ProductId);
                                    master.IoLinkMaster.AddIOLinkDevice(knownDevice);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion 內建項目

        #region 公用
        private void BarButtonPOList_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The purchasing list opens only in `UiState.Normal`.
            if (_uiState != UiState.Normal)
            {
                return;
            }

            // With no active diagram view the form receives a null node id; otherwise it is scoped
            // to the active view's master block.
            var frmPOList = DiagramControlManager.GetActiveDiagramView() == null
                ? new Form_PurchasingList(null)
                : new Form_PurchasingList(DiagramControlManager.GetActiveDiagramView().MasterBuildingBlock.NodeId);

            //BH-753
            frmPOList.Text = Project.UserProject.Name + " - " + frmPOList.Text;

            // The dialog is shown modally with this form as its owner.
            _ = frmPOList.ShowDialog(this);
        }

        private void BarButtonEnvironmentSetting_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Environment settings use the same three-state gate as device management.
            if (_uiState != UiState.Normal &&
                _uiState != UiState.SoftwareFrame &&
                _uiState != UiState.Online)
            {
                return;
            }

            // 開啟環境設定
            var form = new Form_EnvironmentSettings();
            // Changes are applied only when the dialog returns OK. The skin is applied first, then
            // the ribbon and panel layout, under a splash screen with empty texts.
            if (form.ShowDialog() == DialogResult.OK)
            {
                MySplashScreenManager.ShowForm(string.Empty, string.Empty);
                ChangeSkin();
                ChangeDisplayMode();
                MySplashScreenManager.CloseForm();
            }
        }

        private void ChangeDisplayMode()
        {
            // `UiDisplayMode.Simple` selects the simplified ribbon layout; every other mode
            // selects Classic.
            if (EnvironmentSettingInfo.Instance.GeneralInfo.DisplayMode == UiDisplayMode.Simple)
            {
                ribbonControlMain.CommandLayout = CommandLayout.Simplified;
            }
            else
            {
                ribbonControlMain.CommandLayout = CommandLayout.Classic;
            }

            // With no diagram manager, only the ribbon layout is changed.
            if(DiagramControlManager == null)
            {
                return;
            }
            // The active view is captured before the panel layout of every view is reset, and is
            // given focus again afterwards if one existed.
            System.Windows.Forms.Control focus = DiagramControlManager.GetActiveDiagramView();
            // `OfType` limits the reset to views that derive from `DiagramViewBase`.
            DiagramControlManager.GetAllDiagramViews().OfType<DiagramViewBase>().ToList().ForEach(x => x.SetDefaultPanelLayout(EnvironmentSettingInfo.Instance.GeneralInfo.DisplayMode));

            if (focus == null) { return; }
            focus.Focus();
        }

        private void BarButtonItemUserManual_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The language picks the PDF: Simplified Chinese gives CHS, Traditional Chinese gives
            // CHT, and English or any other language gives EN. The file lives under
            // `Help\UserManual` in the startup folder.
            string sourceFileName = "HWCONFIG4_EN.pdf";
            switch (EnvironmentSettingInfo.Instance.InternationalInfo.OldLanguage)
            {
                case EnvironmentSettingLanguage.ChineseSimplified:
                    sourceFileName = "HWCONFIG4_CHS.pdf";
                    break;
                case EnvironmentSettingLanguage.ChineseTraditional:
                    sourceFileName = "HWCONFIG4_CHT.pdf";
                    break;
                case EnvironmentSettingLanguage.English:
                    sourceFileName = "HWCONFIG4_EN.pdf";
                    break;
                default:
                    sourceFileName = "HWCONFIG4_EN.pdf";
                    break;
            }

            string outputPDFurl = Path.Combine(Application.StartupPath, "Help", "UserManual", sourceFileName);

            try
            {
                // The path is wrapped in quotes so a startup folder that contains spaces stays a
                // single argument.
                Process.Start("\"" + outputPDFurl + "\"");
            }
            catch (FileNotFoundException)
            {
                return;
            }
            catch { }
        }

        private void BarButtonHelp_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Help uses the same language-to-PDF choice and the same `UserManual` path as the
            // user-manual button.
            string sourceFileName = "HWCONFIG4_EN.pdf";
            switch (EnvironmentSettingInfo.Instance.InternationalInfo.OldLanguage)
            {
                case EnvironmentSettingLanguage.ChineseSimplified:
                    sourceFileName = "HWCONFIG4_CHS.pdf";
                    break;
                case EnvironmentSettingLanguage.ChineseTraditional:
                    sourceFileName = "HWCONFIG4_CHT.pdf";
                    break;
                case EnvironmentSettingLanguage.English:
                    sourceFileName = "HWCONFIG4_EN.pdf";
                    break;
                default:
                    sourceFileName = "HWCONFIG4_EN.pdf";
                    break;
            }
            string outputPDFurl = Path.Combine(Application.StartupPath, "Help", "UserManual", sourceFileName);

            try
            {
                Process.Start("\"" + outputPDFurl + "\"");
            }
            catch (FileNotFoundException)
            {
                return;
            }
            catch { }
        }

        private void BarButtonItemDeviceManual_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The language folder is CHT, CHS or EN (EN for English and any other language). It
            // sits under `Help\ProductOperationManual`.
            string sourceLanguage = string.Empty;
            switch (EnvironmentSettingInfo.Instance.InternationalInfo.OldLanguage)
            {
                case EnvironmentSettingLanguage.ChineseTraditional:
                    sourceLanguage = "CHT";
                    break;

                case EnvironmentSettingLanguage.ChineseSimplified:
                    sourceLanguage = "CHS";
                    break;

                case EnvironmentSettingLanguage.English:
                default:
                    sourceLanguage = "EN";
                    break;
            }

            string productManualFolder = Path.Combine(Application.StartupPath, "Help", "ProductOperationManual", sourceLanguage);

            // 是否有focus到裝置
            BuildingBlock focusedBuildingBlock = null;
            DiagramViewBase diagramViewBase = DiagramControlManager.GetActiveDiagramView();
            if (diagramViewBase != null)
            {
                focusedBuildingBlock = diagramViewBase.CurrentFocus;
            }

            // With no active view, no focused block, or an empty node id, the language folder
            // itself is opened.
            if (focusedBuildingBlock == null || focusedBuildingBlock.NodeId == Guid.Empty)
            {
                OpenFolder(productManualFolder);
                return;
            }
            string specifiedDeviceFolder = string.Empty;

            // AH_CPU or AS_CPU
            var deviceType = Project.UserProject.Node.GetNodeOperator(focusedBuildingBlock.NodeId).GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.DeviceType;
            // The main module of the focused node decides the folder: `AS_CPU`, `AH_CPU` and `IFD`
            // map to their series subfolders, and any other device type opens the language folder.
            switch (deviceType)
            {
                case DeviceType.AS_CPU:
                    specifiedDeviceFolder = Path.Combine(productManualFolder, "AS Series");
                    break;

                case DeviceType.AH_CPU:
                    specifiedDeviceFolder = Path.Combine(productManualFolder, "AH Series");
                    break;

                case DeviceType.IFD:
                    specifiedDeviceFolder = Path.Combine(productManualFolder, "IFD Series");
                    break;

                default:
                    specifiedDeviceFolder = productManualFolder;
                    break;
            }

            OpenFolder(specifiedDeviceFolder);

            // Local helper shared by both paths above. A missing folder is logged and reported as
            // a warning; exceptions while launching are swallowed.
            void OpenFolder(string path)
            {
                try
                {
                    if (!Directory.Exists(path))
                    {
                        Log.Write(Level.Warning, Message.NotFoundProductManual);
                        MyRestrictMessageBox.ShowDialog(Message.NotFoundProductManual, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // Explorer receives the `/separate` switch followed by the quoted folder path.
                    var startInfo = $@"/separate, ""{path}""";

                    Process.Start("explorer.exe", startInfo);
                }
                catch (FileNotFoundException)
                {
                }
                catch
                {
                }
            }
        }
        #endregion 公用

        public void ChangeSkin()
        {
            string currentSkinName = EnvironmentSettingInfo.Instance.GeneralInfo.SkinName;
            // The skin name is assigned only when it differs, so an unchanged setting does not
            // reassign the same skin.
            if (UserLookAndFeel.Default.SkinName != currentSkinName)
            {
                UserLookAndFeel.Default.SkinName = currentSkinName;
            }

            // The dock-window button element is taken from the skin now in use, and its content
            // margins are set to 10 on every side.
            var myPropertyPanelTitleButtonImageNormal = SkinManager.GetSkinElement(SkinProductId.Docking, UserLookAndFeel.Default, "DockWindowButton");
            myPropertyPanelTitleButtonImageNormal.ContentMargins.All = 10;

            // The default look-and-feel change is raised even when the skin name did not change,
            // so controls pick up the margin edit.
            LookAndFeelHelper.ForceDefaultLookAndFeelChanged();
            // The output panel and every diagram view implementing `ISkinChangeable` are updated;
            // the null-conditionals let this run before they exist.
            _outputMessage?.ChangeSkin();

            var viewList = DiagramControlManager?.GetAllDiagramViews();
            viewList?.OfType<ISkinChangeable>().ToList().ForEach(x => x.ChangeSkin());
        }

        #region 產生Tab內容
        public BaseDocument CreateTagViewTab(Guid stationId)
        {
            // The tag view receives the station, its master node and the station's tag set.
            IStationTag tag = Project.UserProject.GetIStationTag(stationId);
            Guid masterNodeId = Project.UserProject.Station.GetMasterNodeId(stationId);

            var tagViewForm = new UserControl_PlcTagView(stationId, masterNodeId, tag)
            {
                Dock = DockStyle.Fill,
            };

            string stationName = Project.UserProject.Station.GetStationName(stationId);
            // Example: a station named "S1" and caption "Tag" give the tab title "S1 Tag".
            tagViewForm.Text = stationName + " " + tagViewForm.Caption;

            // The document is created from the title text, and the control is kept in its `Tag`.
            var tagDocument = documentManager.View.AddDocument(tagViewForm.Text, string.Empty);
            tagDocument.Tag = tagViewForm;
            RegisterBarButtonStatus(tagViewForm);

            // The tag view can then ask this form to redraw and to change the UI state through
            // these handlers.
            tagViewForm.Notify_Redraw += Redraw;
            tagViewForm.Notify_SetUiState += SetUiState;

            return tagDocument;
        }

        public BaseDocument CreateGenericViewTab(UserControl userControl)
        {
            // Every generic tab gets the fixed title "Test Tab" and fills its document.
            userControl.Text = "Test Tab";
            userControl.Dock = DockStyle.Fill;
            BaseDocument document = documentManager.View.AddDocument(userControl);
            var ribbonStatus = userControl as IHwConfigMainFormRibbonStatus;
            RegisterBarButtonStatus(ribbonStatus);

            // Generic tabs can be closed and floated, and the new document is activated.
            document.Properties.AllowClose = DefaultBoolean.True;
            document.Properties.AllowFloat = DefaultBoolean.True;
            documentManager.View.Controller.Activate(document);
            // After activation, each ribbon group (bar, file, edit, view, communication, tool,
            // help) is refreshed from the control's `IHwConfigMainFormRibbonStatus`.
            UpdateUiStatusBar(ribbonStatus);
            UpdateUiStatusFile(ribbonStatus);
            UpdateUiStatusEdit(ribbonStatus);
            UpdateUiStatusView(ribbonStatus);
            UpdateUiStatusCommunication(ribbonStatus);
            UpdateUiStatusTool(ribbonStatus);
            UpdateUiStatusHelp(ribbonStatus);
            return document;
        }
        #endregion 產生Tab內容
    }
}
