/*
 * Drives the main form's command surface. It opens network views for a chosen module, loads
 * plug-in dialogs into the ribbon's tool group, builds the docked panels, and mirrors each ribbon
 * and status-bar item's Enabled/Visibility from the active diagram view. InitForm wires the output
 * and project-tree panels and the communication notifications, adds the shared ribbon items, then
 * calls InitPlugin and InitProjectPlugin. Those two fill the shared _Plugins map that
 * Plugin_ItemClick reads. UpdateUIActiveStatus refreshes every group at once from the active view,
 * while each *_PropertyChanged handler re-reads a single item from that same view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
//209 using DevExpress.XtraBars.Docking2010.Views.Widget;
//209 using DevExpress.XtraBars.FluentDesignSystem;
using DevExpress.XtraBars.Ribbon;
//209 using DevExpress.XtraBars.Ribbon.ViewInfo;
using DevExpress.XtraEditors;
using Ookii.Dialogs.WinForms;
using Obledex.Diagram.ControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Communication;
//209 using SolsaVel.Common.Communication.AhSeries;
using SolsaVel.Common.CustomUI;
//209 using SolsaVel.Common.Enum;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.Plugin;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using HWCONFIG.View.ToolWindow_ProjectTreeView;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network;
using SolsaVel.Network.ProjectConverter;
using FileManager;
//209 using FileManager.FileSetting;
//209 using HWCONFIG.FunctionBlock;
using HWCONFIG.Plugin;
//209 using SolsaVel.Common.ProjectFile.V0008.file.template;
//209 using SolsaVel.ProjectFile.Setting;
using SolsaVel.ProjectFile.V0008;
using System.Runtime.Remoting.Lifetime;
//209 using Obledex.Diagram.FBS.DiagramView.Common;
using HWCONFIG.Project;
using System.Drawing;
using SolsaVel.Network.Operator;
using DevExpress.XtraEditors.Repository;
using DevExpress.Skins;
using System.Text.RegularExpressions;
using Obledex.Diagram.EIP.NetworkView;
//209 using Obledex.Diagram.EtherCAT.NetworkView;
//209 using SolsaVel.Network.EtherCAT.Node;
using DevExpress.XtraEditors.Drawing;
//209 using SolsaVel.Network.EtherCAT.Node.Device;
//209 using HWCONFIG.Connector;
using SolsaVel.Network.EtherCAT.Structure;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP;
using Obledex.Diagram.Base.DeviceView;
//209 using SolsaVel.Network.EtherNetIP.SourceManageSystem;
//209 using SolsaVel.Network.ProjectConverter.Converter;
//209 using FileManager.FileAction;
using System.Runtime.CompilerServices;
using Obledex.Diagram.ECAT.NetworkView;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Network.EtherNetIP.Basic;
//209 using SolsaVel.Network.EtherNetIP.Util;
using MoreLinq;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
//209 using SolsaVel.Network.EtherNetIP.Module;

namespace HWCONFIG
{
    internal sealed partial class Form_Main : XtraForm, ISkinChangeable, ICreateDocument
    {
        /// <summary>
        /// Opens the network view for the module at buildingBlock. It first resolves the module,
        /// refuses an EIP master whose hardware lacks EDS support, then adds the network to the
        /// node's station or reuses it. A new EtherNet/IP network gets its main module wired to a
        /// fresh bus before the view is shown.
        /// </summary>
        private void Uc_Notify_OpenNetworkView(BuildingBlock buildingBlock, ProtocolType protocolType) 
        {
            // Wires the first node's first module's first port onto a newly added bus. With no
            // node in the network it does nothing. Otherwise it expects that node to have at least
            // one module with at least one port.
            void ConnectMainModuleToNewBus(SolsaVel.Network.EtherNetIP.Network network)
            {
                var nodeInfo = network.GetNodeBasicInfoList().FirstOrDefault();
                if (nodeInfo == null)
                    return;

                var port = nodeInfo.ModuleBasicInfoList.FirstOrDefault().PortBasicInfoList[0];
                var busId = network.AddBus();
                var result = network.AddConnection(busId, port.PortBuildingBlock);
                // A failed connection is only logged; the bus added just above stays in the
                // network and the view still opens.
                if (result.Result == false)
                    Log.Write(Level.Error, result.ErrorMessage);
            }

            // The module is found through the node operator by rack and module id; if it is
            // missing, no network is added and no view opens.
            var module = UserProject.Node.GetNodeOperator(buildingBlock.NodeId)
                                         .GetModuleBase(buildingBlock.RackId, buildingBlock.ModuleId);
            if (module == null)
                return;

            #region DeviceDescriptionFile Missing check
            // Applies only to EIP_Master with a hardware configuration present. Returning here
            // happens before AddNetwork, so a module without EDS support never gets a network
            // created.
            if (module.FieldBus.HardwareConfiguration != null &&
                protocolType == ProtocolType.EIP_Master &&
                module.FieldBus.HardwareConfiguration.SupportInfo.IsSupportEds == false)
            {
                var moduleName = module.FieldBus.HardwareConfiguration.ProductInfo.Name;
                MyRestrictMessageBox.ShowDialog(
                    string.Format(Message.EdsHasNotImported, moduleName),
                    Common.HWCONFIG,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);

                return;
            }
            #endregion

            var stationId = UserProject.Station.GetStationIdOfNode(buildingBlock.NodeId);

            // Recorded before AddNetwork so the bus wiring below runs only when this call creates
            // the network, not each time an existing one is reopened.
            var existed = UserProject.Station.HasAnyNetwork(stationId, buildingBlock, protocolType);
            var nw = UserProject.Station.AddNetwork(stationId, buildingBlock, protocolType);

            if (existed == false)
            {
                // Only EtherNet/IP networks get the automatic bus; any other network type is shown
                // as AddNetwork returned it.
                if (nw is SolsaVel.Network.EtherNetIP.Network eip)
                    ConnectMainModuleToNewBus(eip);
            }

            // Picks the master tab only when the node in nw with this id is a NodeInfo_EIP_Master.
            // Any other node type, or no matching node at all (null fails the type test), falls
            // back to the slave tab.
            var nodeViewType = nw.Nodes.FirstOrDefault(x => x.Id == buildingBlock.NodeId) is NodeInfo_EIP_Master ?
                EditAreaInnerTab.EIPmView : EditAreaInnerTab.EIPsView;

            DiagramControlManager.ShowNetworkView(
                new ShowNetworkViewEventArgs(nw.Id, buildingBlock.NodeId, buildingBlock.ModuleId),
                false, 
                nodeViewType);

        }

        /// <summary>
        /// Scans each immediate subfolder of the relative "Plugins" folder, resolved against the
        /// current working directory. Every plug-in DllLoader returns is registered in _Plugins
        /// under its Name and gets its own button in ribbonPageGroupTool2. Without the folder no
        /// buttons are added.
        /// </summary>
        private void InitPlugin() 
        {
            string dictory = "Plugins";
            if (!System.IO.Directory.Exists(dictory))
                return;

            // Only subfolders are passed to the loader, so libraries placed directly in Plugins
            // are not searched by this loop.
            foreach (var folder in System.IO.Directory.GetDirectories(dictory))// 先找Plugins下的所有資料夾
            {
                foreach (var plugin in DllLoader.LoadPlugins(folder))
                {
                    _Plugins.Add(plugin.Name, plugin);

                    // The button's Name must equal the key used in _Plugins, because
                    // Plugin_ItemClick looks the plug-in up by the clicked item's Name.
                    var barButtonItemPlugin = new BarButtonItem() { Name = plugin.Name , Caption = plugin.Name};
                    barButtonItemPlugin.ImageOptions.Image = plugin.Icon;
                    barButtonItemPlugin.ImageOptions.LargeImage = plugin.Icon;
                    barButtonItemPlugin.ItemClick += Plugin_ItemClick;
                    ribbonPageGroupTool2.ItemLinks.Add(barButtonItemPlugin);
                }
            }
        }

        /// <summary>
        /// Does the same as InitPlugin for the "ProjectFile" folder. It shares the same _Plugins
        /// map and tool group, so a plug-in name must be distinct across both folders for its
        /// button to reach the right dialog.
        /// </summary>
        private void InitProjectPlugin()
        {
            string dictory = "ProjectFile";
            if (!System.IO.Directory.Exists(dictory))
                return;

            foreach (var folder in System.IO.Directory.GetDirectories(dictory))
            {
                foreach (var plugin in DllLoader.LoadPlugins(folder))
                {
                    _Plugins.Add(plugin.Name, plugin);

                    var barButtonItemPlugin = new BarButtonItem() { Name = plugin.Name, Caption = plugin.Name };
                    barButtonItemPlugin.ImageOptions.Image = plugin.Icon;
                    barButtonItemPlugin.ImageOptions.LargeImage = plugin.Icon;
                    barButtonItemPlugin.ItemClick += Plugin_ItemClick;
                    ribbonPageGroupTool2.ItemLinks.Add(barButtonItemPlugin);
                }
            }
        }

        /// <summary>
        /// Shows the dialog of the plug-in whose key matches the clicked button's Name, owned by
        /// this form; a name not found in _Plugins is ignored.
        /// </summary>
        private void Plugin_ItemClick(object sender, ItemClickEventArgs e)
        {
            var item = e.Item as BarButtonItem;
            var pluginName = item.Name.ToString();

            if (_Plugins.ContainsKey(pluginName))
            {
                _Plugins[pluginName].ShowDialog(this);
            }
        }

        /// <summary>
        /// Hides the three status-bar items and drops the Caption binding UpdateUIActiveStatus
        /// places on the comm-setting button, so it no longer follows a connector setting.
        /// </summary>
        private void HideAndClearBarStatusButton()
        {
            barStatusButtonCommSetting.Visibility = BarItemVisibility.Never;
            barStatusButtonCommSetting.DataBindings.Clear();

            barHeaderItemIsOnline.Visibility = BarItemVisibility.Never;
            barStatusButtonItemCommunication.Visibility = BarItemVisibility.Never;
        }

        /// <summary>
        /// Keeps the Output Window check item in step with the dock panel: only Visible checks it,
        /// while AutoHide or Hidden unchecks it.
        /// </summary>
        private void OutputMessagePanel_VisibilityChanged(object sender, VisibilityChangedEventArgs e)
        {
            if (outputMessagePanel.Visibility == DockVisibility.Visible)
            {
                barCheckItemOutputWindow.Checked = true;
            }
            else
            {
                barCheckItemOutputWindow.Checked = false;
            }
        }

        /// <summary>
        /// Builds the form once. It creates the output and project-tree controls before docking
        /// them, hooks the project and communication notifications, and fills the common ribbon
        /// groups. It finishes with the plug-in buttons, so they follow the built-in items in the
        /// tool group.
        /// </summary>
        private void InitForm()
        {
            KeyPreview = true;

            // The output control starts on the default logger's file; the handler below lets the
            // project move it to another path later.
            _outputMessage = new UserControl_OutputMessage(
                                    DefaultLogger.DEFAULT_LOG_FILE_PATH,
                                    DefaultLogger.FILE_NAME,
                                    false);

            UserProject.Notify_ChangeOutputMessageMonitorPath += (path) =>
            {
                _outputMessage.ChangeMonitorPath(path);
            };

            // One helper instance is shared by the project model's tree and the project-tree
            // control. It receives the save step and SetUiState as callbacks.
            _externalSoftwareHelper = new ExternalSoftwareHelper(SaveBeforeOpenExternalSoftware, SetUiState);

            UserProject.ProjectTree.ExternalSoftwareHelper = _externalSoftwareHelper;
            _projectTree = new UserControl_ProjectTree(_externalSoftwareHelper);

            _previousLink = null;

            WindowState = System.Windows.Forms.FormWindowState.Maximized;

            // - Dispatch COMMGR send/receive
            SolsaVel.Common.Communication.Connector.COMMGR.PacketChangeNotify += PacketChangeNotify;
            // Packets from both COMMGR and the Modbus master reach the same PacketChangeNotify
            // handler.
            SolsaVel.Common.Communication.Connector.ModbusMaster.PacketChangeNotify += PacketChangeNotify;

            barButtonCut.RibbonStyle = RibbonItemStyles.SmallWithText;
            barButtonCopy.RibbonStyle = RibbonItemStyles.SmallWithText;

            // Both controls must implement ICaption, since the dock panel takes its title from it.
            AddUserControlToDock(projectTreePanel, _projectTree);
            AddUserControlToDock(outputMessagePanel, _outputMessage);
            // The file-change notification later calls outputMessagePanel.Show, so the panel must
            // already hold its control by then.
            _outputMessage.OutputMessageFileChangedNotify += OutputMessageFileChangedNotify;
            outputMessagePanel.VisibilityChanged += OutputMessagePanel_VisibilityChanged;

            // When launched by a PLC open with no station in the project yet, the UI waits for the
            // user to create a project instead of offering the normal commands.
            if (ProjectInfo.StartupType == AppStartupMethod.StartupByPlcOpen &&
                UserProject.Station.GetAllStationId().Any() == false)
            {
                SetUiState(UiState.WaitUserCreateProject);
            }

            // - Add Items to Ribbon Group
            ribbonPageGroupCommonSave.ItemLinks.Add(barButtonSaveFile);

            ribbonPageGroupCommonEdit.ItemLinks.Add(barButtonCut);
            ribbonPageGroupCommonEdit.ItemLinks.Add(barButtonCopy);
            ribbonPageGroupCommonEdit.ItemLinks.Add(barButtonPaste);

            ribbonPageGroupCommonDelete.ItemLinks.Add(barButtonDelete);

            ribbonPageGroupCommonCommunication.ItemLinks.Add(barButtonUploader);
            ribbonPageGroupCommonCommunication.ItemLinks.Add(barButtonDownloader);
            ribbonPageGroupCommonCommunication.ItemLinks.Add(barButtonScanNW);

            ribbonPageGroupCommonOnline.ItemLinks.Add(barCheckItemOnlineMode);

            //Show Developermode UI, disable by default
            ProjectInfo.DeveloperModeChanged += DeveloperModeChanged;

            // The Help2 group is only ever turned on here, never off, while the Develop group
            // follows the developer-mode flag in both directions.
            if (ProjectInfo.IsDeveloperMode)
            {
                ribbonPageGroupHelp2.Visible = true;
            }
            ribbonPageGroup_Develop.Visible = ProjectInfo.IsDeveloperMode;

            // The plug-in buttons of the Plugins and ProjectFile folders join the tool group.
            InitPlugin();
            InitProjectPlugin();
        }

        /// <summary>
        /// Refreshes every ribbon group and the status bar from the active diagram view. The
        /// status-bar part runs before the node lookup, so it is applied even when the view's node
        /// has no operator. In that case the caption binding and the six group updates are skipped
        /// and keep their previous state.
        /// </summary>
        private void UpdateUIActiveStatus()
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null) return;

            UpdateUiStatusBar(view);

            var nodeId = view.MasterBuildingBlock.NodeId;
            var nodeOpVm = UserProject.Node.GetNodeOperator(nodeId);

            if (nodeOpVm == null) return;

            var connSetting = nodeOpVm.ConnectorSetting;
            
            // Clearing first is needed because WinForms throws if a second binding targets the
            // same Caption property; the caption then follows the connector setting's Description.
            barStatusButtonCommSetting.DataBindings.Clear();
            barStatusButtonCommSetting.DataBindings.Add("Caption", connSetting, nameof(connSetting.Description), false, DataSourceUpdateMode.OnPropertyChanged);

            UpdateUiStatusFile(view);
            UpdateUiStatusEdit(view);
            UpdateUiStatusView(view);
            UpdateUiStatusCommunication(view);
            UpdateUiStatusTool(view);
            UpdateUiStatusHelp(view);
        }

        /// <summary>
        /// Copies the three status-bar items' Enabled and Visibility straight from the view's
        /// BarStatus; nothing here is computed.
        /// </summary>
        private void UpdateUiStatusBar(ISupportBarStatus view)
        {
            barStatusButtonItemCommunication.Enabled = view.BarStatus.Communication.Enabled;
            barStatusButtonItemCommunication.Visibility = view.BarStatus.Communication.Visibility;

            barHeaderItemIsOnline.Enabled = view.BarStatus.IsOnlineText.Enabled;
            barHeaderItemIsOnline.Visibility = view.BarStatus.IsOnlineText.Visibility;

            barStatusButtonCommSetting.Enabled = view.BarStatus.CommSetting.Enabled;
            barStatusButtonCommSetting.Visibility = view.BarStatus.CommSetting.Visibility;
        }

        /// <summary>
        /// Each UpdateUiStatus* method takes only the narrow group interface it reads, so any view
        /// exposing that group can drive those buttons.
        /// </summary>
        private void UpdateUiStatusFile(ISupportFileGroup view)
        {
            barButtonAddDevice.Enabled = view.File.AddDevice.Enabled; // 新增裝置
            barButtonAddDevice.Visibility = view.File.AddDevice.Visibility;

            barButtonNewFile.Enabled = view.File.New.Enabled; // 新檔專案
            barButtonNewFile.Visibility = view.File.New.Visibility;

            barButtonItemOpen.Enabled = view.File.Open.Enabled; // 開啟專案
            barButtonItemOpen.Visibility = view.File.Open.Visibility;

            barButtonSaveFile.Enabled = view.File.Save.Enabled; // 儲存專案
            barButtonSaveFile.Visibility = view.File.Save.Visibility;

            barButtonSaveAsFile.Enabled = view.File.SaveAs.Enabled; // 專案另存
            barButtonSaveAsFile.Visibility = view.File.SaveAs.Visibility;

            barButtonPrint.Enabled = view.File.Print.Enabled; // 打印
            barButtonPrint.Visibility = view.File.Print.Visibility;

            barButtonExit.Enabled = view.File.Exit.Enabled; // 離開
            barButtonExit.Visibility = view.File.Exit.Visibility;
        }

        private void UpdateUiStatusEdit(ISupportEditGroup view)
        {
            barButtonPaste.Enabled = view.Edit.Paste.Enabled; // 貼上
            barButtonPaste.Visibility = view.Edit.Paste.Visibility;
            
            barButtonCut.Enabled = view.Edit.Cut.Enabled; // 剪下
            barButtonCut.Visibility = view.Edit.Cut.Visibility;
            
            barButtonCopy.Enabled = view.Edit.Copy.Enabled; // 複製
            barButtonCopy.Visibility = view.Edit.Copy.Visibility;

            barButtonDelete.Enabled = view.Edit.Delete.Enabled; // 刪除
            barButtonDelete.Visibility = view.Edit.Delete.Visibility;
        }

        private void UpdateUiStatusView(ISupportViewGroup view) 
        {
            barCheckItemOutputWindow.Enabled = view.View.OutputWindow.Enabled; // 輸出窗格
            barCheckItemOutputWindow.Visibility = view.View.OutputWindow.Visibility;

            barButtonItemResetLayout.Enabled = view.View.ResetLayout.Enabled; // 重置窗格
            barButtonItemResetLayout.Visibility = view.View.ResetLayout.Visibility;
        }

        private void UpdateUiStatusCommunication(ISupportCommunicationGroup view)
        {
            barButtonUploader.Enabled = view.Communication.Upload.Enabled; // 上傳
            barButtonUploader.Visibility = view.Communication.Upload.Visibility;

            barButtonDownloader.Enabled = view.Communication.Download.Enabled; // 下載
            barButtonDownloader.Visibility = view.Communication.Download.Visibility;

            barButtonScanNW.Enabled = view.Communication.Scan.Enabled; // 搜尋網路拓樸
            barButtonScanNW.Visibility = view.Communication.Scan.Visibility;

            barCheckItemOnlineMode.Enabled = view.Communication.OnlineMode.Enabled; // 連線模式
            barCheckItemOnlineMode.Visibility = view.Communication.OnlineMode.Visibility;

            barButtonCommSetting.Enabled = view.Communication.CommunicationSetting.Enabled; // 通訊設定
            barButtonCommSetting.Visibility = view.Communication.CommunicationSetting.Visibility;
        }

        /// <summary>
        /// Sets the tool group's buttons from the view; the plug-in buttons added by InitPlugin are
        /// not touched here.
        /// </summary>
        private void UpdateUiStatusTool(ISupportToolGroup view)
        {
            //工具Group顯示內容
            barButtonDevManager.Enabled = view.Tool.DeviceDescriptionFileManager.Enabled; // 裝置描述檔
            barButtonDevManager.Visibility = view.Tool.DeviceDescriptionFileManager.Visibility;

            barButtonEnvironmentSetting.Enabled = view.Tool.Environment.Enabled; // 環境設定
            barButtonEnvironmentSetting.Visibility = view.Tool.Environment.Visibility;

            barButtonPOList.Enabled = view.Tool.POList.Enabled; // PO List
            barButtonPOList.Visibility = view.Tool.POList.Visibility;

            barButtonPingTestTool.Enabled = view.Tool.PingTestTool.Enabled; // Ping test tool
            barButtonPingTestTool.Visibility = view.Tool.PingTestTool.Visibility;

            barButtonIPManager.Enabled = view.Tool.IpManagerTool.Enabled; // IP 管理
            barButtonIPManager.Visibility = view.Tool.IpManagerTool.Visibility;

            barButtonDHCPServer.Enabled = view.Tool.DhcpServer.Enabled; // DHCP server
            barButtonDHCPServer.Visibility = view.Tool.DhcpServer.Visibility;
        }

        /// <summary>
        /// Enabled and Visibility for About and Help come from the view, while Revision History
        /// takes only Enabled from it.
        /// </summary>
        private void UpdateUiStatusHelp(ISupportHelpGroup view)
        {
            barButtonAbout.Enabled = view.Help.About.Enabled; // 關於
            barButtonAbout.Visibility = view.Help.About.Visibility;

            barButtonHelp.Enabled = view.Help.Help.Enabled; // 線上幫助
            barButtonHelp.Visibility = view.Help.Help.Visibility;

            barButtonRevisionHistory.Enabled = view.Help.RevisionHistory.Enabled; // 修訂紀錄
            // Revision History is forced hidden whatever the view reports; only its Enabled state
            // follows the view.
            barButtonRevisionHistory.Visibility = BarItemVisibility.Never;
        }

        /// <summary>
        /// Called when the output log file changes. Show brings the panel back first, then the
        /// check item decides its mode: checked pins it Visible, unchecked leaves it AutoHide so it
        /// stays out of the way.
        /// </summary>
        private void OutputMessageFileChangedNotify() 
        {
            this.SafeInvoke(() =>  
            {
                var status = barCheckItemOutputWindow.Checked;
                outputMessagePanel.Show();
                if (status)
                    outputMessagePanel.Visibility = DockVisibility.Visible;
                else
                    outputMessagePanel.Visibility = DockVisibility.AutoHide;
            });
        }

        /// <summary>
        /// The control must implement ICaption, since a failed as-cast gives null and reading
        /// Caption then throws NullReferenceException. Docking with Fill makes it take the panel's
        /// whole container.
        /// </summary>
        private void AddUserControlToDock(DockPanel panel, System.Windows.Forms.Control control)
        {
            panel.Text = (control as ICaption).Caption;
            panel.ControlContainer.Controls.Add(control);
            control.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Same rule as UpdateUiStatusHelp: Enabled follows the active view, but the button stays
        /// hidden.
        /// </summary>
        private void RevisionHistory_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barButtonRevisionHistory.Enabled = view.Help.RevisionHistory.Enabled; // 修訂紀錄
            barButtonRevisionHistory.Visibility = BarItemVisibility.Never;
        }

        /// <summary>
        /// This and each handler below re-read one item from the current active view rather than
        /// from the sender, and do nothing when no diagram view is active.
        /// </summary>
        private void Help_PropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barButtonHelp.Enabled = view.Help.Help.Enabled;
            barButtonHelp.Visibility = view.Help.Help.Visibility;

        }

        private void About_PropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barButtonAbout.Enabled = view.Help.About.Enabled; // 關於
            barButtonAbout.Visibility = view.Help.About.Visibility;
        }

        /// <summary>
        /// Tool-group handlers: each mirrors one tool button and matches what UpdateUiStatusTool
        /// sets for it.
        /// </summary>
        private void POList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barButtonPOList.Enabled = view.Tool.POList.Enabled; // PO List
            barButtonPOList.Visibility = view.Tool.POList.Visibility;

        }

        private void DhcpServer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barButtonDHCPServer.Enabled = view.Tool.DhcpServer.Enabled; // DHCP server
            barButtonDHCPServer.Visibility = view.Tool.DhcpServer.Visibility;
        }

        private void PingTestTool_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barButtonPingTestTool.Enabled = view.Tool.PingTestTool.Enabled; // Ping test tool
            barButtonPingTestTool.Visibility = view.Tool.PingTestTool.Visibility;
        }

        private void IpManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barButtonIPManager.Enabled = view.Tool.IpManagerTool.Enabled; // IP 管理
            barButtonIPManager.Visibility = view.Tool.IpManagerTool.Visibility;
        }

        private void Environment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barButtonEnvironmentSetting.Enabled = view.Tool.Environment.Enabled; // 環境設定
            barButtonEnvironmentSetting.Visibility = view.Tool.Environment.Visibility;
        }

        private void DeviceDescriptionFileManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barButtonDevManager.Enabled = view.Tool.DeviceDescriptionFileManager.Enabled; // 裝置描述檔
            barButtonDevManager.Visibility = view.Tool.DeviceDescriptionFileManager.Visibility;
        }
        
        /// <summary>
        /// Communication-group handlers: each mirrors one button and matches what
        /// UpdateUiStatusCommunication sets for it.
        /// </summary>
        private void CommunicationSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barButtonCommSetting.Enabled = view.Communication.CommunicationSetting.Enabled; // 通訊設定
            barButtonCommSetting.Visibility = view.Communication.CommunicationSetting.Visibility;
        }

        private void OnlineMode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barCheckItemOnlineMode.Enabled = view.Communication.OnlineMode.Enabled; // 連線模式
            barCheckItemOnlineMode.Visibility = view.Communication.OnlineMode.Visibility;

        }

        private void Scan_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barButtonScanNW.Enabled = view.Communication.Scan.Enabled; // 搜尋網路拓樸
            barButtonScanNW.Visibility = view.Communication.Scan.Visibility;
        }

        private void Download_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barButtonDownloader.Enabled = view.Communication.Download.Enabled;
            barButtonDownloader.Visibility = view.Communication.Download.Visibility;
        }

        private void Upload_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view == null)
                return;

            barButtonUploader.Enabled = view.Communication.Upload.Enabled;
            barButtonUploader.Visibility = view.Communication.Upload.Visibility;
        }
    }
}
