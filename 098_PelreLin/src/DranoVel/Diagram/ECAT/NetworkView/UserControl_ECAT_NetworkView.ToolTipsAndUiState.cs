// Adapted from 009 (./UserControl_ECAT_NetworkView.UiState.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Obledex.Diagram.Base.NetworkView;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Language;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using PelreLin.DranoVel.Network.EtherCAT;
using System.Drawing;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent;
using System.IO;
using MoreLinq;
using PelreLin.DranoVel.Network.EtherCAT.HotConnect;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Data;
using Object = System.Object;
using DevExpress.XtraGrid;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, ICaption
    {
        #region Init Method

        #region Other 
        #region ItemToolTip Setting 
        /// <summary>
        /// Builds the hover tip for a module shape. Under a main-module container the tip describes
        /// the master or the slave node itself. Under any other parent it describes the sub-module
        /// taken from a DiagramContainer_Module.
        /// </summary>
        private void ToolTipController_GetActiveObjectInfo_Module(ToolTipControllerGetActiveObjectInfoEventArgs e,
            DiagramShape_Module diagramModule)
        {
            // Init
            var controlInfo = new ToolTipControlInfo(diagramModule, string.Empty);
            var setting = new SuperToolTip();
            var parentItem = diagramModule.ParentItem;
            // 取得模組的父容器
            if (parentItem is DiagramContainer_MainModule diagramContainerMainModule)
            {
                // 父容器為Master
                var node = Network.Nodes.FirstOrDefault(x => x.Id == diagramContainerMainModule.NodeId);
                // Any node under a main-module container that is not the master is handled as a
                // slave device.
                AddNodeToolTipItems(setting, node);
            }
            else
            {
                var dcModule = diagramModule.ParentItem as DiagramContainer_Module;
                var title = new ToolTipTitleItem();
                var content = new ToolTipItem();
                title.Text = dcModule.ModuleName;
                title.ImageOptions.Image = dcModule.ModuleImage;
                content.Text = $"<b>{UserInterface.Description}: </b>" + dcModule.ModuleDesc + "\n";
                // Ident is padded to 8 uppercase hex digits, so 0x1A2B shows as "#x00001A2B". The
                // slot index is padded to 3 digits, so 5 shows as "005".
                content.Text += "<b>Ident: </b>" + $"#x{dcModule.ModuleIdent:X8}" + "\n";
                content.Text += $"<b>{UserInterface.SlotNo}: </b>" + $"{dcModule.ModuleIndex:d3}";

                setting.Items.Add(title);
                setting.Items.Add(content);
            }
            controlInfo.SuperTip = setting;
            e.Info = controlInfo;
        }

        /// <summary>
        /// The hover tip of a node's status icon: the node's module-style tip, followed by the
        /// icon's error message when it has one.
        /// </summary>
        private void ToolTipController_GetActiveObjectInfo_Module(ToolTipControllerGetActiveObjectInfoEventArgs e,
            DiagramImage_Icon image, NodeInfo_ECAT_Base node)
        {
            var setting = new SuperToolTip();
            AddNodeToolTipItems(setting, node);
            if (!string.IsNullOrEmpty(image.ErrorMessage))
            {
                setting.Items.AddSeparator();
                setting.Items.Add(new ToolTipItem { Text = image.ErrorMessage });
            }
            e.Info = new ToolTipControlInfo(image, string.Empty) { SuperTip = setting };
        }

        /// <summary>The master's tip (its port B neighbour) or a slave's (address, description, vendor, ports).</summary>
        private void AddNodeToolTipItems(SuperToolTip setting, SolsaVel.Network.Structure.Node.IFieldBusNode node)
        {
            if (node is NodeInfo_ECAT_Master master)
            {
                // Master
                var title = new ToolTipTitleItem();
                var content = new ToolTipItem();
                title.Text = master.DeviceName;
                // The master tip shows only PortB and its neighbour's name.
                if (master.PortB.ConnectTo == null)
                    content.Text = $"<b>Port {master.PortB.Port}:</b> " + UserInterface.NotConnected;
                else
                    content.Text = $"<b>Port {master.PortB.Port}:</b> " +
                                   (master.PortB.ConnectTo.Node as NodeInfo_ECAT_DeviceBase).Information.Name;
                setting.Items.Add(title);
                setting.Items.Add(content);
            }
            else
            {
                // Slave
                var title = new ToolTipTitleItem();
                var content = new ToolTipItem();
                var device = node as NodeInfo_ECAT_DeviceBase;
                title.ImageOptions.Image = device.DeviceInfo.Image;
                title.Text = device.DeviceInfo.DeviceType.Value;
                content.Text = $"<b>{UserInterface.SlaveAddress}:</b> {device.Information.StationAddress}\n"; // 器設定檔站號
                content.Text += $"<b>{UserInterface.Description}:</b> {device.Information.Description}\n"; // 裝置說明
                content.Text += $"<b>{UserInterface.Vendor}:</b> {device.Information.VendorName}\n"; // 供應商說明

                // PortContent
                var portsTitle = new ToolTipTitleItem();
                portsTitle.Text = "Ports";
                var portsContent = new ToolTipItem();
                // Each call appends one line to portsContent, so the tip lists the ports in
                // call order: A, D, B, C.
                GetPortToolTipPortContent(ref portsContent, device.PortA);
                GetPortToolTipPortContent(ref portsContent, device.PortD);
                GetPortToolTipPortContent(ref portsContent, device.PortB);
                GetPortToolTipPortContent(ref portsContent, device.PortC);

                setting.Items.Add(title);
                setting.Items.Add(content);
                setting.Items.AddSeparator();
                setting.Items.Add(portsTitle);
                setting.Items.Add(portsContent);
            }
        }

        private void ToolTipController_GetActiveObjectInfo_HotConnectGroup(ToolTipControllerGetActiveObjectInfoEventArgs e,
            DiagramShape_HotConnectGroup hotConnectGroup)
        {
            // Module Info
            var parentItem = (hotConnectGroup).ParentItem;
            // No tip is assigned when the shape is not inside a module container or its node is
            // not a slave device, so nothing is shown on hover.
            if (!(parentItem is DiagramContainer_Module diagramContainerModule)) return;
            var node = Network.Nodes.FirstOrDefault(x => x.Id == diagramContainerModule.NodeId);
            if (node == null || !(node is NodeInfo_ECAT_DeviceBase device)) return;

            var group = device.Group;
            ToolTipController_GetActiveObjectInfo_HotConnectGroup(e, hotConnectGroup, group);
        }


        /// <summary>
        /// A null group gives a one-line header. Otherwise the title says whether the device is the
        /// group header or a member, and the content lists the name, offset and value.
        /// </summary>
        private void ToolTipController_GetActiveObjectInfo_HotConnectGroup(ToolTipControllerGetActiveObjectInfoEventArgs e,
            DiagramShape shape, IGroup group)
        {
            var info = new ToolTipControlInfo(shape, string.Empty);
            var tip = new SuperToolTip();
            var header = new ToolTipTitleItem();
            var setup = new SuperToolTipSetupArgs();
            if (group == null)
            {
                // 該站點未連結到Group上
                header.Text = "Device does not connected to any group";
                tip.Items.Add(header);
            }
            else
            {
                // 該站點已連結到Group上
                if (group.IsGroupMaster)
                    setup.Title.Text = "HotConnect Header";
                else
                    setup.Title.Text = "HotConnect Member";

                // The offset is printed in uppercase hex with no padding. For example, 16 gives
                // "0x10", while the value is printed as its own ToString.
                setup.Contents.Text = $"<b>Group Name:</b> {group.GroupName}<br>" +
                                      $"<b>Identification Offset:</b> {"0x" + group.IdentificationOffset.ToString("X")}</p><br>" +
                                      $"<b>Identification Value:</b> {group.IdentificationValue}";
                tip.Setup(setup);
            }
            info.SuperTip = tip;
            e.Info = info;
        }
        #endregion
        #region UiState
        /// <summary>
        /// The whole state change runs as one delegate through SafeInvoke. UiState is stored before
        /// the mode-specific bar setup and before the edit area is told, because the edit area
        /// receives the UiState property. SetDynamicBarItems runs last so it works on the final
        /// item states. States other than Normal and Online leave the bar items as they were but
        /// are still passed on.
        /// </summary>
        public override void SetUiState(UiState uiState, bool raiseNotify)
        {
            this.SafeInvoke((MethodInvoker)(() =>
            {
                UiState = uiState;
                switch (uiState)
                {
                    case UiState.Normal:
                        NormalUi();
                        break;
                    case UiState.Online:
                        OnlineUi();
                        break;
                }
                _userControl_EditArea?.SetUiState(UiState);
                base.SetUiState(UiState, raiseNotify);
                SetDynamicBarItems();
            }));
        }
        protected override void SetUiStatePromptToDiagramView()
        {

        }
        private void NormalUi()
        {
            #region Main
            #region File
            barButtonItemClearNode.Enabled = true;
            File.AddDevice.Enabled = true;
            File.AddDevice.Visibility = BarItemVisibility.Always;

            File.New.Enabled = true;
            File.New.Visibility = BarItemVisibility.Always;

            File.Open.Enabled = true;
            File.Open.Visibility = BarItemVisibility.Always;

            File.Save.Enabled = true;
            File.Save.Visibility = BarItemVisibility.Always;

            // Save As is hidden and disabled for projects started as a PC tool, and shown for
            // every other startup type.
            bool isPcProject = SolsaVel.Define.Project.ProjectInfo.StartupType == SolsaVel.Define.Enum.AppStartupMethod.PcTool;
            File.SaveAs.Enabled = !isPcProject;
            File.SaveAs.Visibility = isPcProject ? BarItemVisibility.Never : BarItemVisibility.Always;

            File.Print.Enabled = true;
            File.Print.Visibility = BarItemVisibility.Always;

            File.Exit.Enabled = true;
            File.Exit.Visibility = BarItemVisibility.Always;
            #endregion
            #region Edit
            // The Edit commands are enabled from the current answers of Paste, Cut, Copy and
            // Delete called with false. They are only re-read when the normal state is applied.
            Edit.Paste.Enabled = Paste(false);
            Edit.Paste.Visibility = BarItemVisibility.Always;
            Edit.Cut.Enabled = Cut(false);
            Edit.Cut.Visibility = BarItemVisibility.Always;
            Edit.Copy.Enabled = Copy(false);
            Edit.Copy.Visibility = BarItemVisibility.Always;
            Edit.Delete.Enabled = Delete(false);
            Edit.Delete.Visibility = BarItemVisibility.Always;
            #endregion
            #region View
            View.OutputWindow.Enabled = true;
            View.OutputWindow.Visibility = BarItemVisibility.Always;
            View.ResetLayout.Enabled = true;
            View.ResetLayout.Visibility = BarItemVisibility.Always;
            #endregion
            #region Communication
            Communication.Upload.Enabled = true;
            Communication.Upload.Visibility = BarItemVisibility.Always;
            Communication.Download.Enabled = true;
            Communication.Download.Visibility = BarItemVisibility.Always;
            Communication.Scan.Enabled = true;
            Communication.Scan.Visibility = BarItemVisibility.Always;
            // OnlineMode is the reverse of the other Communication items: off while editing, and
            // the only one left on in online mode.
            Communication.OnlineMode.Enabled = false;
            Communication.OnlineMode.Visibility = BarItemVisibility.Always;
            Communication.CommunicationSetting.Enabled = true;
            Communication.CommunicationSetting.Visibility = BarItemVisibility.Always;
            #endregion
            #region Tool
            Tool.DeviceDescriptionFileManager.Enabled = true;
            Tool.DeviceDescriptionFileManager.Visibility = BarItemVisibility.Always;
            Tool.Environment.Enabled = true;
            Tool.Environment.Visibility = BarItemVisibility.Always;
            Tool.PingTestTool.Enabled = true;
            Tool.PingTestTool.Visibility = BarItemVisibility.Always;

            Tool.IpManagerTool.Enabled = true;
            Tool.IpManagerTool.Visibility = BarItemVisibility.Always;

            Tool.DhcpServer.Enabled = true;
            Tool.DhcpServer.Visibility = BarItemVisibility.Always;
            #endregion
            #region Help
            Help.About.Enabled = true;
            Help.About.Visibility = BarItemVisibility.Always;
            Help.RevisionHistory.Enabled = true;
            Help.About.Visibility = BarItemVisibility.Always;
            Help.Help.Enabled = true;
            Help.About.Visibility = BarItemVisibility.Always;
            #endregion
            #endregion
        }

        /// <summary>
        /// Online mode only changes Enabled. Visibility keeps whatever NormalUi last set. View,
        /// ping, IP manager, DHCP and Help stay usable while online.
        /// </summary>
        private void OnlineUi()
        {
            barButtonItemClearNode.Enabled = false;
            #region Main
            #region File
            File.AddDevice.Enabled = false;

            File.New.Enabled = false;

            File.Open.Enabled = false;

            File.Save.Enabled = false;

            File.SaveAs.Enabled = false;

            File.Print.Enabled = false;

            File.Exit.Enabled = false;
            #endregion
            #region Edit
            Edit.Cut.Enabled = false;
            Edit.Copy.Enabled = false;
            Edit.Delete.Enabled = false;
            Edit.Paste.Enabled = false;
            #endregion
            #region View
            View.OutputWindow.Enabled = true;
            View.ResetLayout.Enabled = true;
            #endregion
            #region Communication
            Communication.Upload.Enabled = false;
            Communication.Download.Enabled = false;
            Communication.Scan.Enabled = false;
            Communication.OnlineMode.Enabled = true;
            Communication.CommunicationSetting.Enabled = false;
            #endregion
            #region Tool
            Tool.DeviceDescriptionFileManager.Enabled = false;
            Tool.Environment.Enabled = false;
            // POList is only set here. NormalUi leaves its Enabled state unchanged.
            Tool.POList.Enabled = false;
            Tool.PingTestTool.Enabled = true;

            Tool.IpManagerTool.Enabled = true;

            Tool.DhcpServer.Enabled = true;
            #endregion
            #region Help
            Help.About.Enabled = true;
            Help.Help.Enabled = true;
            Help.RevisionHistory.Enabled = true;
            #endregion
            #endregion
        }
        #endregion
        #endregion
        #endregion
        #region UI Event
        /// <summary>
        /// Appends exactly one line per port, each ending in "\n", to whatever Text already holds.
        /// The first matching case wins: not available, then not connected, then a master neighbour
        /// shown by DeviceName, and otherwise the neighbour device's Information.Name.
        /// </summary>
        internal static void GetPortToolTipPortContent(ref ToolTipItem portsContent, PortEtherCAT port)
        {
            if (port.IsAvailable == false)
            {
                portsContent.Text += $"<b>{port.Port}:</b> " + UserInterface.NotAvailable + "\n";
                return;
            }
            if (port.ConnectTo == null)
            {
                portsContent.Text += $"<b>{port.Port}:</b> " + UserInterface.NotConnected + "\n";
                return;
            }
            if (port.ConnectTo.Node is NodeInfo_ECAT_Master master)
            {
                portsContent.Text += $"<b>{port.Port}:</b> {master.DeviceName}\n";
                return;
            }
            portsContent.Text += $"<b>{port.Port}:</b> {(port.ConnectTo.Node as NodeInfo_ECAT_DeviceBase).Information.Name}\n";
        }
        #endregion
    }
}
