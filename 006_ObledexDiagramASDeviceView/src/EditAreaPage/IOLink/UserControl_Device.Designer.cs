using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink
{
    internal sealed partial class UserControl_Device
    {
        private IContainer components = null;

        private XtraTabControl xtraTabControlMaster;
        private XtraTabPage xtraTabPageParameter;
        private XtraTabPage xtraTabPageOnline;
        private XtraTabPage xtraTabPageProcessData;

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 元件設計工具產生的程式碼

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UserControl_Device));
            this.xtraTabPageParameter = new XtraTabPage();
            this.xtraTabControlMaster = new XtraTabControl();
            this.xtraTabPageProcessData = new XtraTabPage();
            this.xtraTabPageOnline = new XtraTabPage();
            ((ISupportInitialize)(this.xtraTabControlMaster)).BeginInit();
            this.xtraTabControlMaster.SuspendLayout();
            this.SuspendLayout();
            // 
            // xtraTabPageParameter
            // 
            resources.ApplyResources(this.xtraTabPageParameter, "xtraTabPageParameter");
            this.xtraTabPageParameter.Name = "xtraTabPageParameter";
            this.xtraTabPageParameter.PageVisible = false;
            // 
            // xtraTabControlMaster
            // 
            resources.ApplyResources(this.xtraTabControlMaster, "xtraTabControlMaster");
            this.xtraTabControlMaster.Name = "xtraTabControlMaster";
            this.xtraTabControlMaster.SelectedTabPage = this.xtraTabPageParameter;
            this.xtraTabControlMaster.TabPages.AddRange(new XtraTabPage[] {
            this.xtraTabPageParameter,
            this.xtraTabPageProcessData,
            this.xtraTabPageOnline});
            // 
            // xtraTabPageProcessData
            // 
            resources.ApplyResources(this.xtraTabPageProcessData, "xtraTabPageProcessData");
            this.xtraTabPageProcessData.Name = "xtraTabPageProcessData";
            this.xtraTabPageProcessData.PageVisible = false;
            // 
            // xtraTabPageOnline
            // 
            resources.ApplyResources(this.xtraTabPageOnline, "xtraTabPageOnline");
            this.xtraTabPageOnline.Name = "xtraTabPageOnline";
            this.xtraTabPageOnline.PageVisible = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.xtraTabControlMaster);
            this.Name = "UserControl_Device";
            ((ISupportInitialize)(this.xtraTabControlMaster)).EndInit();
            this.xtraTabControlMaster.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
