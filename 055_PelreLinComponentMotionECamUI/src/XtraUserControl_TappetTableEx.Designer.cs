namespace PelreLin.Component.Motion.ECam.UI
{
    partial class XtraUserControl_TappetTableEx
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_TappetTableEx));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.TreeList_TappetTable = new DevExpress.XtraTreeList.TreeList();
            this.TreeListColumn_GroupID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_IsShown = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_ShownColor = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_ID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_MasterPosition = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_SlavePosition = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_PassInPositiveDirection = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_PassInNegativeDirection = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TreeList_TappetTable)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.TreeList_TappetTable, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // TreeList_TappetTable
            // 
            this.TreeList_TappetTable.ActiveFilterEnabled = false;
            this.TreeList_TappetTable.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.TreeListColumn_GroupID,
            this.TreeListColumn_IsShown,
            this.TreeListColumn_ShownColor,
            this.TreeListColumn_ID,
            this.TreeListColumn_MasterPosition,
            this.TreeListColumn_SlavePosition,
            this.TreeListColumn_PassInPositiveDirection,
            this.TreeListColumn_PassInNegativeDirection});
            resources.ApplyResources(this.TreeList_TappetTable, "TreeList_TappetTable");
            this.TreeList_TappetTable.KeyFieldName = "GId";
            this.TreeList_TappetTable.Name = "TreeList_TappetTable";
            this.TreeList_TappetTable.OptionsBehavior.PopulateServiceColumns = true;
            this.TreeList_TappetTable.OptionsCustomization.AllowBandMoving = false;
            this.TreeList_TappetTable.OptionsCustomization.AllowColumnMoving = false;
            this.TreeList_TappetTable.OptionsCustomization.AllowFilter = false;
            this.TreeList_TappetTable.OptionsCustomization.AllowQuickHideColumns = false;
            this.TreeList_TappetTable.OptionsCustomization.AllowSort = false;
            this.TreeList_TappetTable.OptionsCustomization.ShowBandsInCustomizationForm = false;
            this.TreeList_TappetTable.OptionsFilter.AllowFilterEditor = false;
            this.TreeList_TappetTable.OptionsFind.AllowFindPanel = false;
            this.TreeList_TappetTable.OptionsMenu.EnableColumnMenu = false;
            this.TreeList_TappetTable.OptionsMenu.EnableFooterMenu = false;
            this.TreeList_TappetTable.OptionsView.AutoWidth = false;
            this.TreeList_TappetTable.ParentFieldName = "ParentGID";
            this.TreeList_TappetTable.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeList_TappetTable_CustomNodeCellEdit);
            this.TreeList_TappetTable.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.TreeList_TappetTable_FocusedNodeChanged);
            this.TreeList_TappetTable.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.TreeList_TappetTable_CustomDrawNodeCell);
            this.TreeList_TappetTable.PopupMenuShowing += new DevExpress.XtraTreeList.PopupMenuShowingEventHandler(this.TreeList_TappetTable_PopupMenuShowing);
            this.TreeList_TappetTable.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TreeList_TappetTable_KeyDown);
            this.TreeList_TappetTable.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeList_TappetTable_MouseDown);
            // 
            // TreeListColumn_GroupID
            // 
            resources.ApplyResources(this.TreeListColumn_GroupID, "TreeListColumn_GroupID");
            this.TreeListColumn_GroupID.FieldName = "GroupID";
            this.TreeListColumn_GroupID.Name = "TreeListColumn_GroupID";
            this.TreeListColumn_GroupID.OptionsColumn.AllowSort = false;
            this.TreeListColumn_GroupID.OptionsColumn.FixedWidth = true;
            // 
            // TreeListColumn_IsShown
            // 
            resources.ApplyResources(this.TreeListColumn_IsShown, "TreeListColumn_IsShown");
            this.TreeListColumn_IsShown.FieldName = "IsShown";
            this.TreeListColumn_IsShown.Name = "TreeListColumn_IsShown";
            this.TreeListColumn_IsShown.OptionsColumn.AllowSort = false;
            this.TreeListColumn_IsShown.OptionsColumn.FixedWidth = true;
            // 
            // TreeListColumn_ShownColor
            // 
            resources.ApplyResources(this.TreeListColumn_ShownColor, "TreeListColumn_ShownColor");
            this.TreeListColumn_ShownColor.FieldName = "ShownColor";
            this.TreeListColumn_ShownColor.Name = "TreeListColumn_ShownColor";
            this.TreeListColumn_ShownColor.OptionsColumn.AllowSort = false;
            this.TreeListColumn_ShownColor.OptionsColumn.FixedWidth = true;
            // 
            // TreeListColumn_ID
            // 
            this.TreeListColumn_ID.AppearanceCell.Options.UseTextOptions = true;
            this.TreeListColumn_ID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            resources.ApplyResources(this.TreeListColumn_ID, "TreeListColumn_ID");
            this.TreeListColumn_ID.FieldName = "ID";
            this.TreeListColumn_ID.Name = "TreeListColumn_ID";
            this.TreeListColumn_ID.OptionsColumn.AllowFocus = false;
            this.TreeListColumn_ID.OptionsColumn.AllowMove = false;
            this.TreeListColumn_ID.OptionsColumn.AllowSort = false;
            this.TreeListColumn_ID.OptionsColumn.FixedWidth = true;
            this.TreeListColumn_ID.OptionsColumn.ReadOnly = true;
            // 
            // TreeListColumn_MasterPosition
            // 
            resources.ApplyResources(this.TreeListColumn_MasterPosition, "TreeListColumn_MasterPosition");
            this.TreeListColumn_MasterPosition.FieldName = "MasterPosition";
            this.TreeListColumn_MasterPosition.Name = "TreeListColumn_MasterPosition";
            this.TreeListColumn_MasterPosition.OptionsColumn.AllowMove = false;
            this.TreeListColumn_MasterPosition.OptionsColumn.AllowSort = false;
            // 
            // TreeListColumn_SlavePosition
            // 
            resources.ApplyResources(this.TreeListColumn_SlavePosition, "TreeListColumn_SlavePosition");
            this.TreeListColumn_SlavePosition.FieldName = "SlavePosition";
            this.TreeListColumn_SlavePosition.Name = "TreeListColumn_SlavePosition";
            this.TreeListColumn_SlavePosition.OptionsColumn.AllowMove = false;
            this.TreeListColumn_SlavePosition.OptionsColumn.AllowSort = false;
            // 
            // TreeListColumn_PassInPositiveDirection
            // 
            resources.ApplyResources(this.TreeListColumn_PassInPositiveDirection, "TreeListColumn_PassInPositiveDirection");
            this.TreeListColumn_PassInPositiveDirection.FieldName = "PassInPositiveDirection";
            this.TreeListColumn_PassInPositiveDirection.Name = "TreeListColumn_PassInPositiveDirection";
            this.TreeListColumn_PassInPositiveDirection.OptionsColumn.AllowMove = false;
            this.TreeListColumn_PassInPositiveDirection.OptionsColumn.AllowSort = false;
            // 
            // TreeListColumn_PassInNegativeDirection
            // 
            resources.ApplyResources(this.TreeListColumn_PassInNegativeDirection, "TreeListColumn_PassInNegativeDirection");
            this.TreeListColumn_PassInNegativeDirection.FieldName = "PassInNegativeDirection";
            this.TreeListColumn_PassInNegativeDirection.Name = "TreeListColumn_PassInNegativeDirection";
            this.TreeListColumn_PassInNegativeDirection.OptionsColumn.AllowMove = false;
            this.TreeListColumn_PassInNegativeDirection.OptionsColumn.AllowSort = false;
            // 
            // XtraUserControl_TappetTableEx
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "XtraUserControl_TappetTableEx";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TreeList_TappetTable)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraTreeList.TreeList TreeList_TappetTable;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_ID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_MasterPosition;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_SlavePosition;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_PassInPositiveDirection;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_PassInNegativeDirection;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_GroupID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_IsShown;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_ShownColor;
    }
}
