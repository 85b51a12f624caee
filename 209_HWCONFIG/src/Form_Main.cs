/*
 * Hosts the main window's state machine and its command routing. SetUiState folds many incoming
 * state values into five form states, stores the result in _uiState and pushes it to every diagram
 * view, the project tree and the output panel. The closing, tab-activating and tab-closing
 * handlers read _uiState to decide whether to cancel. The ribbon click handlers also check
 * _uiState (and, for most, the startup method) before doing anything, then pass the command to the
 * active diagram view or to the project-level operations. State changes should go through
 * SetUiState so that the children stay in step with _uiState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility;
using HWCONFIG.View.ToolWindow_ProjectTreeView;

namespace HWCONFIG {
    internal sealed partial class Form_Main : DevExpress.XtraEditors.XtraForm, SolsaVel.Common.Utility.ISkinChangeable, Obledex.Diagram.ControlManager.ICreateDocument {
        private Obledex.Diagram.Shared.IExternalSoftwareHelper _externalSoftwareHelper;
        private UserControl_ProjectTree _projectTree;
        private SolsaVel.Common.CustomUI.UserControl_OutputMessage _outputMessage;
        private DevExpress.XtraBars.BarItemLink _previousLink;
        private DevExpress.XtraSplashScreen.IOverlaySplashScreenHandle _overlaySplashScreenHandle;
        /// <summary>
        /// Result of the last project load. When it is non-null and its Result is false,
        /// Form_Main_FormClosing lets the window close at once, skipping every state check and
        /// prompt.
        /// </summary>
        private MyResult _loadProjectResult;
        private Int32 _defaultProjectTreeWidth;
        private Int32 _defaultOutputMessageHeight;
        private System.ComponentModel.IContainer components;
        private SolsaVel.Common.CustomUI.MyDockManager dockManager;
        private DevExpress.XtraBars.Docking2010.DocumentManager documentManager;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView tabbedView1;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarButtonItem barButtonNewFile;
        private DevExpress.XtraBars.BarButtonItem barButtonSaveFile;
        private DevExpress.XtraBars.BarButtonItem barButtonSaveAsFile;
        private DevExpress.XtraBars.BarButtonItem barButtonPrint;
        private DevExpress.XtraBars.BarButtonItem barButtonExit;
        private DevExpress.XtraBars.BarButtonItem barButtonUndo;
        private DevExpress.XtraBars.BarButtonItem barButtonRedo;
        private DevExpress.XtraBars.BarButtonItem barButtonCut;
        private DevExpress.XtraBars.BarButtonItem barButtonCopy;
        private DevExpress.XtraBars.BarButtonItem barButtonPaste;
        private DevExpress.XtraBars.BarButtonItem barButtonDelete;
        private DevExpress.XtraBars.BarButtonItem barButtonPOList;
        private DevExpress.XtraBars.BarCheckItem barCheckProjectTree;
        private DevExpress.XtraBars.BarCheckItem barCheckProductList;
        private DevExpress.XtraBars.BarCheckItem barCheckEditWindow;
        private DevExpress.XtraBars.BarButtonItem barButtonScanNW;
        private DevExpress.XtraBars.BarButtonItem barButtonCheck;
        private DevExpress.XtraBars.BarButtonItem barButtonUploader;
        private DevExpress.XtraBars.BarButtonItem barButtonDownloader;
        private DevExpress.XtraBars.BarButtonItem barButtonCommSetting;
        private DevExpress.XtraBars.BarButtonItem barButtonDevManager;
        private DevExpress.XtraBars.BarButtonItem barButtonAbout;
        private DevExpress.XtraBars.BarButtonItem barButtonRevisionHistory;
        private DevExpress.XtraBars.BarButtonItem barButtonEnvironmentSetting;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbonControlMain;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPageFile;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupFile2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupFile3;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupFile4;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupFile5;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPageEdit;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupEdit1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupEdit2;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPageView;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupView2;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPageCommunication;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupCommunication1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupCommunication2;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPageTool;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupTool1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupTool2;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPageHelp;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupHelp1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupHelp2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.RibbonGalleryBarItem ribbonGalleryBarItem1;
        private DevExpress.XtraBars.RibbonGalleryBarItem ribbonGalleryBarItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;
        private DevExpress.XtraBars.RibbonGalleryBarItem ribbonGalleryBarItemPaste;
        private DevExpress.XtraBars.BarButtonItem barRibbonButtonPaste;
        private DevExpress.XtraBars.RibbonGalleryBarItem ribbonGalleryBarItem3;
        private DevExpress.XtraBars.Docking.DockPanel projectTreePanel;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel1_Container;
        private DevExpress.XtraBars.Docking.DockPanel outputMessagePanel;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel4_Container;
        private DevExpress.XtraBars.BarCheckItem barCheckItemOnlineMode;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupCommunication3;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBarMain;
        private DevExpress.XtraBars.BarButtonItem barButtonItem9;
        private DevExpress.XtraBars.BarButtonItem barButtonItem10;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup1;
        private DevExpress.XtraBars.BarButtonItem barStatusButtonCommSetting;
        private DevExpress.XtraBars.BarStaticItem barStaticItemCommuncation;
        private DevExpress.XtraBars.BarHeaderItem barHeaderItemIsOnline;
        private DevExpress.XtraBars.BarButtonItem barStatusButtonItemCommunication;
        private DevExpress.XtraBars.BarButtonItem barButtonAddDevice;
        private DevExpress.XtraBars.BarButtonItem barButtonItemResetLayout;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupView3;
        private DevExpress.XtraBars.BarCheckItem barCheckItemOutputWindow;
        private DevExpress.XtraBars.BarButtonItem barButtonUpdate;
        private DevExpress.XtraBars.BarButtonItem barButtonItem6;
        private DevExpress.XtraBars.BarButtonItem barButtonItemOpen;
        private DevExpress.XtraBars.BarSubItem barSubItem1;
        private DevExpress.XtraBars.Docking.AutoHideContainer hideContainerBottom;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupTool3;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupFile1;
        private DevExpress.XtraBars.BarLinkContainerItem barLinkContainerItemHelp;
        private DevExpress.XtraBars.BarButtonItem barButtonItemUserManual;
        private DevExpress.XtraBars.BarButtonItem barButtonItemDeviceManual;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPageCommon;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupCommonSave;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupCommonEdit;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupCommonDelete;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupCommonCommunication;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupCommonOnline;
        private DevExpress.XtraBars.BarButtonItem barButtonHelp;
        private DevExpress.XtraBars.BarButtonItem barButtonDHCPServer;
        private DevExpress.XtraBars.BarButtonItem barButtonIPManager;
        private DevExpress.XtraBars.BarButtonItem barButtonPingTestTool;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_eniDownload;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup_Develop;
        /// <summary>
        /// Native user32 call, passed a FLASHWINFO structure by reference; it returns the Win32
        /// success flag as a Boolean.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern Boolean FlashWindowEx(ref FLASHWINFO pwfi);
        #region UIState

        /// <summary>
        /// Returns the last value stored by SetUiState, which is already normalized, so callers
        /// never see raw values such as Down or Edit here.
        /// </summary>
        public SolsaVel.Common.Utility.UiState GetUiState() => _uiState;

        public void SetUiState(SolsaVel.Common.Utility.UiState uiState) {
            // Setting the same state again is a no-op. The diagram views, project tree and output
            // panel are only updated on a real change.
            // The external-software helper locks the UI with Down and frees it with Up; the AS
            // device view names its editable state Edit (Offline when it goes back offline), which is the form's Normal. A loaded project
            // (OpenDevice) or a station just added (SoftwareFrame) is Normal; no project (waiting
            // for one, or a failed load) is NewProject.
            uiState = uiState == UiState.Down ? UiState.ExternalSoftwareOpened : uiState == UiState.Up || uiState == UiState.Edit || uiState == UiState.Offline || uiState == UiState.OpenDevice || uiState == UiState.SoftwareFrame ? UiState.Normal : uiState == UiState.WaitUserCreateProject || uiState == UiState.NoOpenDevice ? UiState.NewProject : uiState;
            // The comparison uses the normalized value, so passing Edit while the form is already
            // Normal returns here and triggers no UI work.
            if (_uiState == uiState)
                return;

            // _uiState is written before the per-state handlers and child updates run, so anything
            // that reads GetUiState during those calls already sees the new value.
            _uiState = uiState;

            switch (uiState) {
                case UiState.ExternalSoftwareOpened:
                    ExternalSoftwareOpenedUi();
                    break;
                case UiState.Normal:
                    NormalUi();
                    break;
                case UiState.NewProject:
                    NewProjectUi();
                    break;
                case UiState.Online:
                    OnlineUi();
                    break;
                case UiState.ModbusRTU:
                    ThirdRtuUi();
                    break;
                // Only the five normalized states have a case; any other value raises
                // ArgumentOutOfRangeException.
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(uiState));
            }

            // update UiState
            DiagramControlManager?.GetAllDiagramViews().ForEach(x => x.SetUiState(uiState, false));
            _projectTree?.SetUiState(uiState);
            _outputMessage?.SetUiState(uiState);

        }

        /// <summary>
        /// Visits every item link in every group of every ribbon page. It enables an item only when
        /// its designer Name is in the list below and disables every other item. An item linked in
        /// several groups is set the same way each time. Renaming a designer item removes it from
        /// this list without any warning.
        /// </summary>
        public void NewProjectUi() {
            foreach (var page in this.ribbonControlMain.Pages) {
                foreach (var group in ((DevExpress.XtraBars.Ribbon.RibbonPage)page).Groups) {
                    foreach (DevExpress.XtraBars.BarItemLink command in ((DevExpress.XtraBars.Ribbon.RibbonPageGroup)group).ItemLinks) {
                        if (command.Item.Name == "barButtonNewFile" ||
                            command.Item.Name == "barButtonExit" ||
                            command.Item.Name == "barButtonItemOpen" ||
                            command.Item.Name == "barCheckProjectTree" ||
                            command.Item.Name == "barCheckProductList" ||
                            command.Item.Name == "barCheckEditWindow" ||
                            command.Item.Name == "barCheckItemOutputWindow" ||
                            command.Item.Name == "barButtonItemResetLayout" ||
                            command.Item.Name == "barButtonAbout" ||
                            command.Item.Name == "barLinkContainerItemHelp" ||
                            command.Item.Name == "barButtonDevManager" ||
                            command.Item.Name == "barButtonEnvironmentSetting" ||
                            command.Item.Name == "barButtonPingTestTool" ||
                            command.Item.Name == "barButtonIPManager" ||
                            command.Item.Name == "barButtonDHCPServer" ||
                            command.Item.Name == "barButtonItem_eniDownload")
                            command.Item.Enabled = true;
                        else
                            command.Item.Enabled = false;
                    }
                }
            }

            // Runs after the loop, so any change it makes to ribbon items is not overwritten by
            // the whitelist pass.
            this.DeveloperModeChanged();
        }

        public void NormalUi() {
            // Going back to Normal shows the offline caption and unchecks the online-mode toggle,
            // so the toggle matches the state.
            barHeaderItemIsOnline.Caption = SolsaVel.Language.UserInterface.Offline;
            barCheckItemOnlineMode.Checked = false;
        }

        /// <summary>
        /// Only the caption changes here; the online toggle is left as the user set it.
        /// </summary>
        public void OnlineUi() {
            barHeaderItemIsOnline.Caption = SolsaVel.Language.UserInterface.Online;
        }

        /// <summary>
        /// Nothing on the form itself changes for this state; only the children updated at the end
        /// of SetUiState react to it.
        /// </summary>
        public void ExternalSoftwareOpenedUi() {
        }

        /// <summary>
        /// Like ExternalSoftwareOpenedUi, this leaves the form unchanged and relies on the child
        /// updates in SetUiState.
        /// </summary>
        public void ThirdRtuUi() {
        }

        #endregion UIState

        /// <summary>
        /// While this handler runs, it removes itself and attaches a handler that cancels any
        /// user-initiated close. A second close request made while a dialog below is open is
        /// therefore refused rather than re-entering this code. The finally block swaps the two
        /// back.
        /// </summary>
        private void Form_Main_FormClosing(Object sender, System.Windows.Forms.FormClosingEventArgs e) {
            System.Windows.Forms.FormClosingEventHandler cancelUserClosing = (s, ee) => { if (ee.CloseReason == System.Windows.Forms.CloseReason.UserClosing) ee.Cancel = true; };
            try {
                this.FormClosing -= Form_Main_FormClosing;
                this.FormClosing += cancelUserClosing;

                // Brings the window forward so that the prompts shown below appear over it.
                this.BringToFront();

                // A failed project load lets the window close without any project checks, because
                // the return leaves e.Cancel untouched.
                if (_loadProjectResult != null && !_loadProjectResult.Result) {
                    return;

                } else if (_uiState == UiState.Online) {
                    // Closing is refused while online and while external software is open. The
                    // user only gets a logged message, not a dialog.
                    e.Cancel = true;
                    SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Message, SolsaVel.Language.Message.OnlineCannotClose);

                } else if (_uiState == UiState.ExternalSoftwareOpened) {
                    e.Cancel = true;
                    SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Message, SolsaVel.Language.Message.CloseOtherBuilder);

                } else if (_uiState == UiState.NewProject) {
                    // do nothing

                } else {
                    // For Normal and ModbusRTU the current project must agree to close first; a
                    // refusal cancels the whole close.
                    if (!CanCloseCurrentProject()) {
                        e.Cancel = true;
                        return;
                    }

                    // Once the project may close, each station is checked for forced devices, so
                    // that the user decides what happens to the force settings.
                    var stationIdList = Project.UserProject.Station.GetAllStationId();

                    if (stationIdList.Any()) {
                        // An immediately invoked lambda gathers the IDs of stations where
                        // ExistedForceDevice is true. For example, stations A, B and C with a
                        // force only on B give a list holding B alone.
                        var stationIdListWithForceDevice = new Func<List<Guid>>(() => {
                            var result = new List<Guid>();
                            foreach (var stationId in stationIdList) {
                                if (Project.UserProject.Station.ExistedForceDevice(stationId)) {
                                    result.Add(stationId);
                                }
                            }
                            return result;
                        })();

                        if (stationIdListWithForceDevice.Any()) {
                            // Yes clears the force restrictions on each listed station and then
                            // closes. No closes and leaves them in place. Cancel, or any other
                            // result, keeps the window open.
                            var result = SolsaVel.Common.CustomUI.MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.ForceDeviceClosingCheck, SolsaVel.Language.Common.Warning, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            switch (result) {
                                case System.Windows.Forms.DialogResult.Yes: {
                                        foreach (var stationId in stationIdListWithForceDevice) {
                                            Project.UserProject.Station.CleanAllModuleForceOnOffRestriction(stationId);
                                        }
                                        break;
                                    }
                                case System.Windows.Forms.DialogResult.No: {
                                        break;
                                    }
                                default: {
                                        e.Cancel = true;
                                        break;
                                    }
                            }
                        }
                    }
                }
            } finally {
                // Runs on every exit path, including the early returns and exceptions, so the
                // normal closing handler is always reattached.
                this.FormClosing -= cancelUserClosing;
                this.FormClosing += Form_Main_FormClosing;
            }
        }

        /// <summary>
        /// Switching tabs with the mouse is blocked in Online and ExternalSoftwareOpened; other
        /// states fall through and allow it. The message is logged only when the clicked tab is not
        /// already active, so clicking the current tab is cancelled silently.
        /// </summary>
        private void TabbedView1_TabMouseActivating(Object sender, DevExpress.XtraBars.Docking2010.Views.DocumentCancelEventArgs e) {
            switch (_uiState) {
                case UiState.Online: {
                        e.Cancel = true;
                        if (e.Document != DiagramControlManager.GetActiveDocument()) {
                            SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Message, SolsaVel.Language.Message.MessageTurnOffOnlineModeFirstToSwitchTab);
                        }

                        break;
                    }
                case UiState.ExternalSoftwareOpened: {
                        e.Cancel = true;
                        if (e.Document != DiagramControlManager.GetActiveDocument()) {
                            SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Message, SolsaVel.Language.Message.MessageTurnOffExternalSoftwareToSwitchTab);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Closing a tab is refused in Online and ExternalSoftwareOpened with a logged reason. In
        /// any other state, diagram views are first asked whether they may close.
        /// </summary>
        private void TabbedView1_DocumentClosing(Object sender, DevExpress.XtraBars.Docking2010.Views.DocumentCancelEventArgs e) {
            switch (_uiState) {
                case UiState.Online: {
                        e.Cancel = true;
                        SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Message, SolsaVel.Language.Message.MessageTurnOffOnlineModeFirstToCloseTab);
                        break;
                    }
                case UiState.ExternalSoftwareOpened: {
                        e.Cancel = true;
                        SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Message, SolsaVel.Language.Message.MessageTurnOffExternalSoftwareToCloseTab);
                        break;
                    }
                default: {
                        // Only documents whose control is a diagram view container are asked
                        // CanClose. Other documents, or a container with no view, close without a
                        // check.
                        if (FindControlInDocument(e.Document) is Obledex.Diagram.Shared.IDiagramViewContainer diagramViewContainer) {
                            var diagramViewBase = diagramViewContainer.GetDiagramViewBase();
                            if (diagramViewBase != null) {
                                // When the view refuses, the close is cancelled before its
                                // bar-button status is unregistered, so the ribbon stays wired to
                                // the view that remains open.
                                if (!diagramViewBase.CanClose()) {
                                    e.Cancel = true;
                                    return;
                                }

                                UnRegisterBarButtonStatus(diagramViewBase);
                            }
                        }

                        // Deferred with BeginInvoke so that it runs after the close has finished.
                        // If no document is then active, the first remaining document is
                        // activated; with none left, the null-conditional passes null to
                        // ActivateDocument.
                        BeginInvoke(new Action(() => {
                            if (DiagramControlManager != null && DiagramControlManager.GetActiveDocument() == null) {
                                this.documentManager.View.ActivateDocument(DiagramControlManager.GetAllDocuments().FirstOrDefault()?.Control);
                            }
                        }));
                        break;
                    }
            }
        }

        /// <summary>
        /// Adding a controller is ignored when the application was started by external command, and
        /// works only in Normal or ModbusRTU.
        /// </summary>
        private void BarButtonAddController_ItemClick(Object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (SolsaVel.Define.Project.ProjectInfo.StartupType == SolsaVel.Define.Enum.AppStartupMethod.ExternalCommand) return;

            if (_uiState != UiState.Normal && _uiState != UiState.ModbusRTU)
                return;

            var form = new Form_AddDeviceMode();

            // Either branch selects Manual, so the switch below takes the Manual case.
            if (SolsaVel.Define.Project.ProjectInfo.IsDeveloperMode) {
                form.Mode = Form_AddDeviceMode.AddDeviceMode.Manual;
            } else {
                form.Mode = Form_AddDeviceMode.AddDeviceMode.Manual;
            }

            switch (form.Mode) {
                case Form_AddDeviceMode.AddDeviceMode.Manual: {
                        // The device picker is disposed in finally whatever the result. On OK the
                        // picked device is added through AddStation with true as its second
                        // argument.
                        var view = new View.Form_SelectDevice();
                        try {
                            if (view.ShowDialog(this) == System.Windows.Forms.DialogResult.OK) {
                                AddStation(view.PickedDevice.DeviceId, true);
                            }
                        } finally {
                            view.Dispose();
                        }

                        break;
                    }
                case Form_AddDeviceMode.AddDeviceMode.Scan: {
                        // The scan dialog reads and writes the saved network adapter through the
                        // two delegates, so the choice persists in the application settings.
                        var view = new Obledex.Diagram.Shared.Forms.ScanDevice.Form_Scan_Device(() => HWCONFIG.Properties.Settings.Default.Adapter, name => HWCONFIG.Properties.Settings.Default.Adapter = name);
                        if (view.ShowDialog(this) == System.Windows.Forms.DialogResult.OK) {
                            // Set for the duration of the loop and reset after it, together with
                            // the splash screen and wait cursor.
                            SolsaVel.Common.CustomUI.MyRestrictMessageBox.IsSkipDialogAsk = true;

                            SolsaVel.Common.CustomUI.MySplashScreenManager.ShowForm("", "");
                            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                            // Only active scan results are used, and an entry with a non-blank
                            // Comment is skipped.
                            foreach (var item in view.ViewController.VM_Setting.DeviceInfoList.Where(x => x.IsActive)) {
                                if (!string.IsNullOrWhiteSpace(item.Comment)) {
                                    continue;
                                }

                                // The lookup key is the product code with its first four
                                // characters removed and "0x" put in front; an 8-character code
                                // keeps its last four. A code shorter than four characters makes
                                // Substring throw. A return of -1 means no matching device, and
                                // the entry is skipped.
                                var deviceId = SolsaVel.DescriptionFile.Manager.DiaReader.GetDiaDeviceIdByProdCode($"0x{item.ProdCode.Substring(4)}").ReturnValue;
                                if (deviceId == -1) {
                                    continue;
                                }

                                SolsaVel.Common.CustomUI.MySplashScreenManager.ShowForm(string.Format(SolsaVel.Language.Message.AddingStation, item.Device, item.IPAddress, item.MacAddress), "");

                                // AddStation is called with false here. The new station's master
                                // node then gets a TCP connector built from the scanned IP address
                                // before the hardware scan runs against it.
                                var stationId = this.AddStation(deviceId, false);

                                var masterNodeId = Project.UserProject.Station.GetMasterNodeId(stationId);

                                var connectorSource = new SolsaVel.Common.Communication.ConnectorSource.TcpConnectorSource(item.IPAddress);
                                Project.UserProject.Node.GetNodeOperator(masterNodeId).ConnectorSetting.DataSource = connectorSource;

                                SolsaVel.Common.CustomUI.MySplashScreenManager.ShowForm(string.Format(SolsaVel.Language.Message.ScanningStation, item.Device, item.IPAddress, item.MacAddress), "");

                                // The delegate returned through applyScanResult is invoked only
                                // when Scan reports success, so a failed scan leaves the newly
                                // added station as AddStation created it.
                                if (Project.UserProject.GetHwCommunication(stationId, masterNodeId).Scan(null, out var applyScanResult, new ReferenceBool(), true, true).Result) {
                                    applyScanResult();
                                }
                            }

                            SolsaVel.Common.CustomUI.MyRestrictMessageBox.IsSkipDialogAsk = false;
                            // After all devices are processed, the form is set to Normal, the
                            // project tree is redrawn to show the new stations, and the splash
                            // screen and cursor are restored.
                            this.SetUiState(UiState.Normal);
                            this._projectTree.Redraw();

                            SolsaVel.Common.CustomUI.MySplashScreenManager.CloseForm();
                            this.Cursor = System.Windows.Forms.Cursors.Default;
                        }

                        break;
                    }

                default: {
                        break;
                    }
            }

            return;
        }

        /// <summary>
        /// Starts a new project: blocked under external-command startup, allowed in Normal,
        /// NewProject or ModbusRTU, and stopped if the current project refuses to close.
        /// </summary>
        private void BarButtonNewFile_ItemClick(Object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (SolsaVel.Define.Project.ProjectInfo.StartupType == SolsaVel.Define.Enum.AppStartupMethod.ExternalCommand) return;

            if (_uiState != UiState.Normal &&
                _uiState != UiState.NewProject &&
                _uiState != UiState.ModbusRTU) {
                return;
            }

            if (!CanCloseCurrentProject()) {
                return;
            }

            // The order matters: masters are cleared and the title reset before the state change.
            // NewProjectUi then disables all but the whitelisted commands while the user is asked
            // to create the project.
            ClearMasters();
            SetWindowTitleOnNoProjectIsOpened();
            SetUiState(UiState.NewProject);
            AskUserToCreateNewProject();
        }

        /// <summary>
        /// Opens a project from a .hwc file, with the same startup, state and close-current-project
        /// guards as creating a new one.
        /// </summary>
        private void BarButtonItem9_ItemClick(Object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (SolsaVel.Define.Project.ProjectInfo.StartupType == SolsaVel.Define.Enum.AppStartupMethod.ExternalCommand) return;

            if (_uiState != UiState.Normal &&
                _uiState != UiState.NewProject &&
                _uiState != UiState.ModbusRTU) {
                return;
            }

            if (!CanCloseCurrentProject()) {
                return;
            }

            var openFileDialog = new System.Windows.Forms.OpenFileDialog {
                Filter = $"HWCONFIG File (.hwc)|*.hwc",
                InitialDirectory = Project.UserProject.RootDirectory,
                RestoreDirectory = true,
            };

            if (openFileDialog.ShowDialog(this) != System.Windows.Forms.DialogResult.OK) {
                return;
            }

            // Messages from the previous project are cleared before anything from the new load is
            // written.
            this._outputMessage.ClearMessages();

            // Global notifications stay suspended through the description-file import and the
            // project load. They are resumed after the load, or before the exception is rethrown
            // when the import fails.
            SolsaVel.Common.Utility.Extension.GlobalMyEventHandlerNotify.SuspendNotify();

            var rootDirectory = System.IO.Path.GetDirectoryName(openFileDialog.FileName);
            // A named semaphore with a count of 1. Every process that opens the same name shares
            // it, so only one of them imports description files at a time.
            var semaphore = new System.Threading.Semaphore(1, 1, "ImportAttachDescriptionFile");
            if (semaphore.SafeWaitHandle.IsInvalid) {
                SolsaVel.Common.CustomUI.MySplashScreenManager.ShowForm(SolsaVel.Language.Message.WaitOtherHwLoad, "");
            }

            // Blocks until any other holder releases it. The finally block below releases and
            // disposes it even when the import throws.
            semaphore.WaitOne();
            try {
                // Description files stored beside the chosen .hwc file are imported from its
                // directory before the project itself is loaded.
                SolsaVel.DescriptionFile.Manager.DiaReader.ImportAttachDescriptionFile(rootDirectory);
            } catch {
                SolsaVel.Common.Utility.Extension.GlobalMyEventHandlerNotify.ResumeNotify();
                throw;
            } finally {
                semaphore.Release();
                semaphore.Dispose();
            }

            // Loads the chosen file by its full path after the import has finished and the
            // semaphore has been released.
            this.LoadProjectFromHwc(openFileDialog.FileName);

            SolsaVel.Common.Utility.Extension.GlobalMyEventHandlerNotify.ResumeNotify();
        }

        /// <summary>
        /// Save runs in Normal or ModbusRTU and, unlike Save As, is not blocked under
        /// external-command startup. SaveUserProject receives false and true.
        /// </summary>
        private void BarButtonSaveFile_ItemClick(Object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (_uiState != UiState.Normal &&
                _uiState != UiState.ModbusRTU) {
                return;
            }
            this.SaveUserProject(false, true);
        }

        /// <summary>
        /// Save As shares Save's state guard and also returns under external-command startup. It
        /// calls SaveUserProject with true as the first argument where Save passes false.
        /// </summary>
        private void BarButtonSaveAsFile_ItemClick(Object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (SolsaVel.Define.Project.ProjectInfo.StartupType == SolsaVel.Define.Enum.AppStartupMethod.ExternalCommand) return;

            if (_uiState != UiState.Normal &&
                _uiState != UiState.ModbusRTU) {
                return;
            }

            if (SolsaVel.Define.Project.ProjectInfo.StartupType == SolsaVel.Define.Enum.AppStartupMethod.ExternalCommand) {
                SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Message, "Unsupported operation");
                return;
            }

            this.SaveUserProject(true, true);
        }

        /// <summary>
        /// Printing is passed to the active view's own Print command. It does nothing when the
        /// active view is not a DiagramViewBase or has no PerformClick delegate.
        /// </summary>
        private void BarButtonPrint_ItemClick(Object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (_uiState != UiState.Normal &&
                _uiState != UiState.ModbusRTU) {
                return;
            }

            if (DiagramControlManager.GetActiveDiagramView() is Obledex.Diagram.Shared.DiagramViewBase diagramView) {
                diagramView.File.Print.PerformClick?.Invoke();
            }
        }

        /// <summary>
        /// Paste, and likewise Cut, Copy and Delete below, run only in Normal, not in ModbusRTU.
        /// Each passes the command to the active DiagramViewBase through the null-conditional
        /// PerformClick.
        /// </summary>
        private void BarButtonPaste_ItemClick(Object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (this._uiState != UiState.Normal) {
                return;
            }

            if (!(DiagramControlManager.GetActiveDiagramView() is Obledex.Diagram.Shared.DiagramViewBase diagramView)) {
                return;
            }

            diagramView.Edit.Paste.PerformClick?.Invoke();
        }

        private void BarButtonCut_ItemClick(Object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (this._uiState != UiState.Normal) {
                return;
            }

            if (!(DiagramControlManager.GetActiveDiagramView() is Obledex.Diagram.Shared.DiagramViewBase diagramView)) {
                return;
            }

            diagramView.Edit.Cut.PerformClick?.Invoke();
        }

        private void BarButtonCopy_ItemClick(Object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (this._uiState != UiState.Normal) {
                return;
            }

            if (!(DiagramControlManager.GetActiveDiagramView() is Obledex.Diagram.Shared.DiagramViewBase diagramView)) {
                return;
            }

            diagramView.Edit.Copy.PerformClick?.Invoke();
        }

        private void BarButtonDelete_ItemClick(Object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (this._uiState != UiState.Normal) {
                return;
            }

            if (!(DiagramControlManager.GetActiveDiagramView() is Obledex.Diagram.Shared.DiagramViewBase diagramView)) {
                return;
            }

            diagramView.Edit.Delete.PerformClick?.Invoke();
        }
    }
}
