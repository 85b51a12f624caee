namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General
{
    sealed partial class UserControl_DdfGeneralPageParameterSetting
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_DdfGeneralPageParameterSetting));
            treeListParameterSetting = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumnMappingAddress = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumnPresentValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn4 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn5 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn6 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn7 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
            ((System.ComponentModel.ISupportInitialize)treeListParameterSetting).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xtraTabControl1).BeginInit();
            xtraTabControl1.SuspendLayout();
            xtraTabPage1.SuspendLayout();
            SuspendLayout();
            // 
            // treeListParameterSetting
            // 
            treeListParameterSetting.AlwaysExpanded = false;
            treeListParameterSetting.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { treeListColumn1, treeListColumnMappingAddress, treeListColumnPresentValue, treeListColumn2, treeListColumn3, treeListColumn4, treeListColumn5, treeListColumn6, treeListColumn7 });
            treeListParameterSetting.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.treeListParameterSetting, "treeListParameterSetting");
            treeListParameterSetting.Name = "treeListParameterSetting";
            treeListParameterSetting.OptionsBehavior.SmartMouseHover = false;
            treeListParameterSetting.OptionsCustomization.AllowColumnMoving = false;
            treeListParameterSetting.OptionsCustomization.AllowFilter = false;
            treeListParameterSetting.OptionsCustomization.AllowSort = false;
            treeListParameterSetting.OptionsMenu.EnableColumnMenu = false;
            treeListParameterSetting.OptionsMenu.ShowAutoFilterRowItem = false;
            treeListParameterSetting.OptionsMenu.ShowExpandCollapseItems = false;
            treeListParameterSetting.OptionsNavigation.UseTabKey = false;
            treeListParameterSetting.OptionsSelection.EnableAppearanceFocusedRow = false;
            treeListParameterSetting.OptionsSelection.SelectNodesOnRightClick = true;
            treeListParameterSetting.CustomNodeCellEdit += TreeListParameterSetting_CustomNodeCellEdit;
            treeListParameterSetting.NodeCellStyle += TreeListParameterSetting_NodeCellStyle;
            treeListParameterSetting.CustomDrawNodeCell += TreeListParameterSetting_CustomDrawNodeCell;
            treeListParameterSetting.ShowingEditor += TreeListParameterSetting_ShowingEditor;
            treeListParameterSetting.CustomRowFilter += TreeListParameterSetting_CustomRowFilter;
            // 
            // treeListColumn1
            // 
            treeListColumn1.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumn1.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            treeListColumn1.FieldName = "Name";
            treeListColumn1.Name = "treeListColumn1";
            treeListColumn1.OptionsColumn.AllowEdit = false;
            // 
            // treeListColumnMappingAddress
            // 
            treeListColumnMappingAddress.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumnMappingAddress.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnMappingAddress, "treeListColumnMappingAddress");
            treeListColumnMappingAddress.FieldName = "MappingAddress";
            treeListColumnMappingAddress.Name = "treeListColumnMappingAddress";
            // 
            // treeListColumnPresentValue
            // 
            treeListColumnPresentValue.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumnPresentValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnPresentValue, "treeListColumnPresentValue");
            treeListColumnPresentValue.FieldName = "PresentValue";
            treeListColumnPresentValue.Name = "treeListColumnPresentValue";
            // 
            // treeListColumn2
            // 
            treeListColumn2.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumn2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
            treeListColumn2.FieldName = "SetValue";
            treeListColumn2.Name = "treeListColumn2";
            // 
            // treeListColumn3
            // 
            treeListColumn3.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumn3.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn3, "treeListColumn3");
            treeListColumn3.FieldName = "Unit";
            treeListColumn3.Name = "treeListColumn3";
            treeListColumn3.OptionsColumn.AllowEdit = false;
            // 
            // treeListColumn4
            // 
            treeListColumn4.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumn4.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn4, "treeListColumn4");
            treeListColumn4.FieldName = "Default";
            treeListColumn4.Name = "treeListColumn4";
            treeListColumn4.OptionsColumn.AllowEdit = false;
            // 
            // treeListColumn5
            // 
            treeListColumn5.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumn5.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn5, "treeListColumn5");
            treeListColumn5.FieldName = "Minimum";
            treeListColumn5.Name = "treeListColumn5";
            treeListColumn5.OptionsColumn.AllowEdit = false;
            // 
            // treeListColumn6
            // 
            treeListColumn6.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumn6.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn6, "treeListColumn6");
            treeListColumn6.FieldName = "Maximum";
            treeListColumn6.Name = "treeListColumn6";
            treeListColumn6.OptionsColumn.AllowEdit = false;
            // 
            // treeListColumn7
            // 
            treeListColumn7.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumn7.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn7, "treeListColumn7");
            treeListColumn7.FieldName = "UserComment";
            treeListColumn7.Name = "treeListColumn7";
            // 
            // xtraTabControl1
            // 
            resources.ApplyResources(this.xtraTabControl1, "xtraTabControl1");
            xtraTabControl1.Name = "xtraTabControl1";
            xtraTabControl1.SelectedTabPage = xtraTabPage1;
            xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { xtraTabPage1 });
            // 
            // xtraTabPage1
            // 
            xtraTabPage1.Controls.Add(treeListParameterSetting);
            xtraTabPage1.Name = "xtraTabPage1";
            resources.ApplyResources(this.xtraTabPage1, "xtraTabPage1");
            // 
            // UserControl_DdfGeneralPageParameterSetting
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(xtraTabControl1);
            Name = "UserControl_DdfGeneralPageParameterSetting";
            ((System.ComponentModel.ISupportInitialize)treeListParameterSetting).EndInit();
            ((System.ComponentModel.ISupportInitialize)xtraTabControl1).EndInit();
            xtraTabControl1.ResumeLayout(false);
            xtraTabPage1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn4;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn5;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn6;
        private SolsaVel.Common.CustomUI.MyRestrictTreeList treeListParameterSetting;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnMappingAddress;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnPresentValue;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn7;
    }
}
