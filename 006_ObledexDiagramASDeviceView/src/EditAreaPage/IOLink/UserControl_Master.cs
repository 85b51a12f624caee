/*
 * Hosts an IO-Link master view as three tab pages and shows either the offline pair (ports and
 * process data) or the single online page, depending on the node's mode. UpdateFocus first checks
 * that the module's hardware configuration supports IO-Link and exposes an IO-Link master,
 * throwing InvalidOperationException otherwise. It then refreshes, docks and places the matching
 * child controls and switches page visibility. The three child controls are created once in the
 * constructor and reused on every focus change.
 */
#region using directives

using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.Common.CustomUI;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink
{
    internal sealed class UserControl_Master : UserControl
    {
        private UserControl_Master_Ports _userControlMasterPorts;
        private UserControl_ProcessData_Offline _userControlProcessData;
        private UserControl_ProcessData_Online _userControlOnline;

        public UserControl_Master()
        {
            InitializeComponent();

            _userControlMasterPorts = new UserControl_Master_Ports();
            // Both process data views start with the default IOLinkType value; UpdateFocus later
            // supplies the node and module to them.
            _userControlProcessData = new UserControl_ProcessData_Offline(default(IOLinkType));
            _userControlOnline = new UserControl_ProcessData_Online(default(IOLinkType));
        }

        public void UpdateFocus(NodeInfoShell nodeInfoShell, Guid nodeId, ModuleBase moduleBase)
        {
            var nodeOperator = Shared.Operator.GetNodeOperator(nodeInfoShell);
            // The mode is read once here, so the content branch and the page visibility below
            // always agree within one call.
            bool isOnline = nodeOperator.IsOnlineMode();


            if (!moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink)
            {
                throw new InvalidOperationException();
            }
            // The 'as' cast yields null when the configuration does not implement IIoLinkInfo,
            // which the next guard turns into an exception.
            IIoLinkInfo ioLinkInfo = moduleBase.FieldBus.HardwareConfiguration as IIoLinkInfo;
            if (ioLinkInfo == null)
            {
                throw new InvalidOperationException();
            }
            if (ioLinkInfo.IoLinkMaster == null)
            {
                throw new InvalidOperationException();
            }



            if (!isOnline)
            {
                _userControlMasterPorts.UpdateFocus(nodeInfoShell, nodeId, moduleBase);
                _userControlMasterPorts.Dock = DockStyle.Fill;
                xtraTabPagePorts.Controls.Add(_userControlMasterPorts);

                _userControlProcessData.UpdateFocus(nodeInfoShell, moduleBase, nodeId);
                _userControlProcessData.Dock = DockStyle.Fill;
                xtraTabPageProcessData.Controls.Add(_userControlProcessData);

            }
            else
            {
                _userControlOnline.UpdateFocus(nodeInfoShell, moduleBase, nodeId);
                _userControlOnline.Dock = DockStyle.Fill;
                xtraTabPageOnline.Controls.Add(_userControlOnline);
            }


            
            // Pages for the other mode are hidden, not emptied, so a child added to them by an
            // earlier call stays on its page.
            xtraTabPagePorts.PageVisible = !isOnline;
            xtraTabPageProcessData.PageVisible = !isOnline;
            xtraTabPageOnline.PageVisible = isOnline;



        }
        public void UpdatePortInformation()
        {
            // Forwards to the ports control whatever the current mode is.
            _userControlMasterPorts.UpdatePortInformation();
        }

        private void XtraTabPagePorts_ClientSizeChanged(object sender, EventArgs e)
        {
            // Keeps an 800 by 700 logical minimum, scaled to device units, so the ports page
            // scrolls instead of shrinking below it.
            xtraTabPagePorts.AutoScrollMinSize = DPI.LogicalToDeviceUnits(new
   System.Drawing.Size(800, 700));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region 元件設計工具產生的程式碼

        /// <summary> 
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_Master));
            this.xtraTabPageProcessData = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPageOnline = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPagePorts = new DevExpress.XtraTab.XtraTabPage();

            this.xtraTabControlMaster = new DevExpress.XtraTab.XtraTabControl();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControlMaster)).BeginInit();
            this.xtraTabControlMaster.SuspendLayout();
            this.SuspendLayout();
            // 
            // xtraTabPageProcessData
            // 
            resources.ApplyResources(this.xtraTabPageProcessData, "xtraTabPageProcessData");
            this.xtraTabPageProcessData.Name = "xtraTabPageProcessData";
            // 
            // xtraTabPageOnline
            // 
            resources.ApplyResources(this.xtraTabPageOnline, "xtraTabPageOnline");
            this.xtraTabPageOnline.Name = "xtraTabPageOnline";
            // 
            // xtraTabPagePorts
            // 
            resources.ApplyResources(this.xtraTabPagePorts, "xtraTabPagePorts");
            this.xtraTabPagePorts.Name = "xtraTabPagePorts";
            this.xtraTabPagePorts.ClientSizeChanged += new System.EventHandler(this.XtraTabPagePorts_ClientSizeChanged);

            // 
            // xtraTabControlMaster
            // 
            resources.ApplyResources(this.xtraTabControlMaster, "xtraTabControlMaster");
            this.xtraTabControlMaster.Name = "xtraTabControlMaster";
            this.xtraTabControlMaster.SelectedTabPage = this.xtraTabPagePorts;
            this.xtraTabControlMaster.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPagePorts,
            this.xtraTabPageProcessData,
            this.xtraTabPageOnline});
            //
            // UserControl_Master
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xtraTabControlMaster);
            this.Name = "UserControl_Master";
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControlMaster)).EndInit();
            this.xtraTabControlMaster.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageProcessData;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageOnline;
        private DevExpress.XtraTab.XtraTabPage xtraTabPagePorts;
        /// <summary>
        /// Holds the ports, process data and online pages in that order, with ports selected at
        /// start.
        /// </summary>
        private DevExpress.XtraTab.XtraTabControl xtraTabControlMaster;
    }
}
