namespace Obledex.Diagram.EIP.NetworkView
{
    partial class UserControl_SlaveInfo
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_SlaveInfo));
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.memoEditComment = new DevExpress.XtraEditors.MemoEdit();
            this.myGridControlPorts = new SolsaVel.Common.CustomUI.MyGridControl();
            this.myGridViewPorts = new SolsaVel.Common.CustomUI.MyGridView();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.labelControl23 = new DevExpress.XtraEditors.LabelControl();
            this.labelControlMinRev = new DevExpress.XtraEditors.LabelControl();
            this.labelControlMajRev = new DevExpress.XtraEditors.LabelControl();
            this.labelControlProdCode = new DevExpress.XtraEditors.LabelControl();
            this.labelControlProdType = new DevExpress.XtraEditors.LabelControl();
            this.labelControlVendCode = new DevExpress.XtraEditors.LabelControl();
            this.labelControlRevision = new DevExpress.XtraEditors.LabelControl();
            this.labelControlProductName = new DevExpress.XtraEditors.LabelControl();
            this.labelControlUserDefineName = new DevExpress.XtraEditors.LabelControl();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditComment.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.myGridControlPorts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.myGridViewPorts)).BeginInit();
            this.SuspendLayout();
            // 
            // tablePanel1
            // 
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 30F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 150F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 30F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 63F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 380F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F)});
            this.tablePanel1.Controls.Add(this.memoEditComment);
            this.tablePanel1.Controls.Add(this.myGridControlPorts);
            this.tablePanel1.Controls.Add(this.labelControl23);
            this.tablePanel1.Controls.Add(this.labelControlMinRev);
            this.tablePanel1.Controls.Add(this.labelControlMajRev);
            this.tablePanel1.Controls.Add(this.labelControlProdCode);
            this.tablePanel1.Controls.Add(this.labelControlProdType);
            this.tablePanel1.Controls.Add(this.labelControlVendCode);
            this.tablePanel1.Controls.Add(this.labelControlRevision);
            this.tablePanel1.Controls.Add(this.labelControlProductName);
            this.tablePanel1.Controls.Add(this.labelControlUserDefineName);
            this.tablePanel1.Controls.Add(this.labelControl11);
            this.tablePanel1.Controls.Add(this.labelControl10);
            this.tablePanel1.Controls.Add(this.labelControl6);
            this.tablePanel1.Controls.Add(this.labelControl9);
            this.tablePanel1.Controls.Add(this.labelControl8);
            this.tablePanel1.Controls.Add(this.labelControl7);
            this.tablePanel1.Controls.Add(this.labelControl5);
            this.tablePanel1.Controls.Add(this.labelControl4);
            this.tablePanel1.Controls.Add(this.labelControl3);
            this.tablePanel1.Controls.Add(this.labelControl2);
            resources.ApplyResources(this.tablePanel1, "tablePanel1");
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 3F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 3F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 3F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 3F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 3F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 3F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 3F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 3F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 3F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            // 
            // memoEditComment
            // 
            this.tablePanel1.SetColumn(this.memoEditComment, 6);
            this.tablePanel1.SetColumnSpan(this.memoEditComment, 2);
            resources.ApplyResources(this.memoEditComment, "memoEditComment");
            this.memoEditComment.Name = "memoEditComment";
            this.tablePanel1.SetRow(this.memoEditComment, 11);
            this.tablePanel1.SetRowSpan(this.memoEditComment, 8);
            // 
            // myGridControlPorts
            // 
            this.tablePanel1.SetColumn(this.myGridControlPorts, 6);
            resources.ApplyResources(this.myGridControlPorts, "myGridControlPorts");
            this.myGridControlPorts.MainView = this.myGridViewPorts;
            this.myGridControlPorts.Name = "myGridControlPorts";
            this.tablePanel1.SetRow(this.myGridControlPorts, 2);
            this.tablePanel1.SetRowSpan(this.myGridControlPorts, 8);
            this.myGridControlPorts.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.myGridControlPorts.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.myGridViewPorts});
            // 
            // myGridViewPorts
            // 
            this.myGridViewPorts.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1,
            this.gridColumn2,
            this.gridColumn3});
            this.myGridViewPorts.GridControl = this.myGridControlPorts;
            this.myGridViewPorts.Name = "myGridViewPorts";
            this.myGridViewPorts.OptionsFind.AllowFindPanel = false;
            this.myGridViewPorts.OptionsSelection.EnableAppearanceHotTrackedRow = DevExpress.Utils.DefaultBoolean.True;
            this.myGridViewPorts.OptionsView.ShowGroupPanel = false;
            this.myGridViewPorts.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.MyGridViewPorts_CustomRowCellEdit);
            // 
            // gridColumn1
            // 
            resources.ApplyResources(this.gridColumn1, "gridColumn1");
            this.gridColumn1.FieldName = "PortNo";
            this.gridColumn1.Name = "gridColumn1";
            // 
            // gridColumn2
            // 
            resources.ApplyResources(this.gridColumn2, "gridColumn2");
            this.gridColumn2.FieldName = "IpAddress";
            this.gridColumn2.Name = "gridColumn2";
            // 
            // gridColumn3
            // 
            resources.ApplyResources(this.gridColumn3, "gridColumn3");
            this.gridColumn3.FieldName = "NetworkName";
            this.gridColumn3.Name = "gridColumn3";
            // 
            // labelControl23
            // 
            this.labelControl23.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl23.Appearance.Font")));
            this.labelControl23.Appearance.Options.UseFont = true;
            this.tablePanel1.SetColumn(this.labelControl23, 1);
            this.tablePanel1.SetColumnSpan(this.labelControl23, 2);
            resources.ApplyResources(this.labelControl23, "labelControl23");
            this.labelControl23.Name = "labelControl23";
            this.tablePanel1.SetRow(this.labelControl23, 0);
            // 
            // labelControlMinRev
            // 
            this.tablePanel1.SetColumn(this.labelControlMinRev, 3);
            resources.ApplyResources(this.labelControlMinRev, "labelControlMinRev");
            this.labelControlMinRev.Name = "labelControlMinRev";
            this.tablePanel1.SetRow(this.labelControlMinRev, 16);
            // 
            // labelControlMajRev
            // 
            this.tablePanel1.SetColumn(this.labelControlMajRev, 3);
            resources.ApplyResources(this.labelControlMajRev, "labelControlMajRev");
            this.labelControlMajRev.Name = "labelControlMajRev";
            this.tablePanel1.SetRow(this.labelControlMajRev, 14);
            // 
            // labelControlProdCode
            // 
            this.tablePanel1.SetColumn(this.labelControlProdCode, 3);
            resources.ApplyResources(this.labelControlProdCode, "labelControlProdCode");
            this.labelControlProdCode.Name = "labelControlProdCode";
            this.tablePanel1.SetRow(this.labelControlProdCode, 12);
            // 
            // labelControlProdType
            // 
            this.tablePanel1.SetColumn(this.labelControlProdType, 3);
            resources.ApplyResources(this.labelControlProdType, "labelControlProdType");
            this.labelControlProdType.Name = "labelControlProdType";
            this.tablePanel1.SetRow(this.labelControlProdType, 10);
            // 
            // labelControlVendCode
            // 
            this.tablePanel1.SetColumn(this.labelControlVendCode, 3);
            resources.ApplyResources(this.labelControlVendCode, "labelControlVendCode");
            this.labelControlVendCode.Name = "labelControlVendCode";
            this.tablePanel1.SetRow(this.labelControlVendCode, 8);
            // 
            // labelControlRevision
            // 
            this.tablePanel1.SetColumn(this.labelControlRevision, 3);
            resources.ApplyResources(this.labelControlRevision, "labelControlRevision");
            this.labelControlRevision.Name = "labelControlRevision";
            this.tablePanel1.SetRow(this.labelControlRevision, 6);
            // 
            // labelControlProductName
            // 
            this.tablePanel1.SetColumn(this.labelControlProductName, 3);
            resources.ApplyResources(this.labelControlProductName, "labelControlProductName");
            this.labelControlProductName.Name = "labelControlProductName";
            this.tablePanel1.SetRow(this.labelControlProductName, 4);
            // 
            // labelControlUserDefineName
            // 
            this.tablePanel1.SetColumn(this.labelControlUserDefineName, 3);
            resources.ApplyResources(this.labelControlUserDefineName, "labelControlUserDefineName");
            this.labelControlUserDefineName.Name = "labelControlUserDefineName";
            this.tablePanel1.SetRow(this.labelControlUserDefineName, 2);
            // 
            // labelControl11
            // 
            this.labelControl11.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl11.Appearance.Font")));
            this.labelControl11.Appearance.Options.UseFont = true;
            this.tablePanel1.SetColumn(this.labelControl11, 5);
            resources.ApplyResources(this.labelControl11, "labelControl11");
            this.labelControl11.Name = "labelControl11";
            this.tablePanel1.SetRow(this.labelControl11, 10);
            // 
            // labelControl10
            // 
            this.labelControl10.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl10.Appearance.Font")));
            this.labelControl10.Appearance.Options.UseFont = true;
            this.tablePanel1.SetColumn(this.labelControl10, 5);
            resources.ApplyResources(this.labelControl10, "labelControl10");
            this.labelControl10.Name = "labelControl10";
            this.tablePanel1.SetRow(this.labelControl10, 0);
            // 
            // labelControl6
            // 
            this.tablePanel1.SetColumn(this.labelControl6, 2);
            resources.ApplyResources(this.labelControl6, "labelControl6");
            this.labelControl6.Name = "labelControl6";
            this.tablePanel1.SetRow(this.labelControl6, 16);
            // 
            // labelControl9
            // 
            this.tablePanel1.SetColumn(this.labelControl9, 2);
            resources.ApplyResources(this.labelControl9, "labelControl9");
            this.labelControl9.Name = "labelControl9";
            this.tablePanel1.SetRow(this.labelControl9, 14);
            // 
            // labelControl8
            // 
            this.tablePanel1.SetColumn(this.labelControl8, 2);
            resources.ApplyResources(this.labelControl8, "labelControl8");
            this.labelControl8.Name = "labelControl8";
            this.tablePanel1.SetRow(this.labelControl8, 12);
            // 
            // labelControl7
            // 
            this.tablePanel1.SetColumn(this.labelControl7, 2);
            resources.ApplyResources(this.labelControl7, "labelControl7");
            this.labelControl7.Name = "labelControl7";
            this.tablePanel1.SetRow(this.labelControl7, 10);
            // 
            // labelControl5
            // 
            this.tablePanel1.SetColumn(this.labelControl5, 2);
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            this.tablePanel1.SetRow(this.labelControl5, 8);
            // 
            // labelControl4
            // 
            this.tablePanel1.SetColumn(this.labelControl4, 2);
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            this.tablePanel1.SetRow(this.labelControl4, 6);
            // 
            // labelControl3
            // 
            this.tablePanel1.SetColumn(this.labelControl3, 2);
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            this.tablePanel1.SetRow(this.labelControl3, 4);
            // 
            // labelControl2
            // 
            this.tablePanel1.SetColumn(this.labelControl2, 2);
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            this.tablePanel1.SetRow(this.labelControl2, 2);
            // 
            // UserControl_SlaveInfo
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tablePanel1);
            this.Name = "UserControl_SlaveInfo";
            this.Load += new System.EventHandler(this.UserControl_SlaveInfo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            this.tablePanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditComment.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.myGridControlPorts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.myGridViewPorts)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private SolsaVel.Common.CustomUI.MyGridControl myGridControlPorts;
        private SolsaVel.Common.CustomUI.MyGridView myGridViewPorts;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraEditors.LabelControl labelControl23;
        private DevExpress.XtraEditors.LabelControl labelControlMinRev;
        private DevExpress.XtraEditors.LabelControl labelControlMajRev;
        private DevExpress.XtraEditors.LabelControl labelControlProdCode;
        private DevExpress.XtraEditors.LabelControl labelControlProdType;
        private DevExpress.XtraEditors.LabelControl labelControlVendCode;
        private DevExpress.XtraEditors.LabelControl labelControlRevision;
        private DevExpress.XtraEditors.LabelControl labelControlProductName;
        private DevExpress.XtraEditors.LabelControl labelControlUserDefineName;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraEditors.MemoEdit memoEditComment;
    }
}
