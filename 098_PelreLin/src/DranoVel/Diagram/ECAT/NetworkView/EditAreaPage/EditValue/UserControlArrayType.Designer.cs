// Adapted from 009 (./EditAreaPage/EditValue/UserControlArrayType.Designer.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.EditValue
{
    partial class UserControlArrayType
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlArrayType));
            treeList = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            treeListColumnValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            toolTipController = new DevExpress.Utils.ToolTipController(components);
            ((System.ComponentModel.ISupportInitialize)treeList).BeginInit();
            SuspendLayout();
            // 
            // treeList
            // 
            resources.ApplyResources(treeList, "treeList");
            treeList.AlwaysExpanded = false;
            treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { treeListColumnValue });
            treeList.Name = "treeList";
            treeList.OptionsBehavior.SmartMouseHover = false;
            treeList.OptionsCustomization.AllowColumnMoving = false;
            treeList.OptionsCustomization.AllowFilter = false;
            treeList.OptionsCustomization.AllowSort = false;
            treeList.OptionsFind.AllowFindPanel = false;
            treeList.OptionsMenu.EnableColumnMenu = false;
            treeList.OptionsMenu.ShowAutoFilterRowItem = false;
            treeList.OptionsMenu.ShowExpandCollapseItems = false;
            treeList.OptionsSelection.EnableAppearanceHotTrackedRow = DevExpress.Utils.DefaultBoolean.True;
            treeList.OptionsSelection.SelectNodesOnRightClick = true;
            treeList.ToolTipController = toolTipController;
            treeList.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            treeList.CustomNodeCellEdit += TreeList_CustomNodeCellEdit;
            treeList.CustomDrawNodeIndicator += TreeList_CustomDrawNodeIndicator;
            // 
            // treeListColumnValue
            // 
            resources.ApplyResources(treeListColumnValue, "treeListColumnValue");
            treeListColumnValue.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumnValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            treeListColumnValue.FieldName = "Value";
            treeListColumnValue.Name = "treeListColumnValue";
            // 
            // toolTipController
            // 
            toolTipController.GetActiveObjectInfo += ToolTipController_GetActiveObjectInfo;
            // 
            // UserControlArrayType
            // 
            resources.ApplyResources(this, "$this");
            toolTipController.SetAllowHtmlText(this, (DevExpress.Utils.DefaultBoolean)(resources.GetObject("$this.AllowHtmlText")));
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(treeList);
            Name = "UserControlArrayType";
            toolTipController.SetTitle(this, resources.GetString("$this.Title"));
            toolTipController.SetToolTip(this, resources.GetString("$this.ToolTip"));
            toolTipController.SetToolTipIconType(this, (DevExpress.Utils.ToolTipIconType)resources.GetObject("$this.ToolTipIconType"));
            ((System.ComponentModel.ISupportInitialize)treeList).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private SolsaVel.Common.CustomUI.MyRestrictTreeList treeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnValue;
        private DevExpress.Utils.ToolTipController toolTipController;
    }
}
