namespace PelreLin.Component.Motion.ECam.UI
{
    partial class XtraUserControl_EditTableEx
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_EditTableEx));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.TreeList_CurveEditTable = new DevExpress.XtraTreeList.TreeList();
            this.TreeListColumn_ID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_MasterPosition = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_SlavePosition = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_Velocity = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_Acceleration = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_Jerk = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_CanCurve = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_Symmetry = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_Resolution = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_MinSlavePosition = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_MaxSlavePosition = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TreeList_CurveEditTable)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.TreeList_CurveEditTable, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // TreeList_CurveEditTable
            // 
            this.TreeList_CurveEditTable.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[]
            {
                this.TreeListColumn_ID,
                this.TreeListColumn_MasterPosition,
                this.TreeListColumn_SlavePosition,
                this.TreeListColumn_Velocity,
                this.TreeListColumn_Acceleration,
                this.TreeListColumn_Jerk,
                this.TreeListColumn_CanCurve,
                this.TreeListColumn_Symmetry,
                this.TreeListColumn_Resolution,
                this.TreeListColumn_MinSlavePosition,
                this.TreeListColumn_MaxSlavePosition
            });
            resources.ApplyResources(this.TreeList_CurveEditTable, "TreeList_CurveEditTable");
            this.TreeList_CurveEditTable.Name = "TreeList_CurveEditTable";
            this.TreeList_CurveEditTable.OptionsBehavior.AutoScrollOnSorting = false;
            this.TreeList_CurveEditTable.OptionsBehavior.PopulateServiceColumns = true;
            this.TreeList_CurveEditTable.OptionsCustomization.AllowBandMoving = false;
            this.TreeList_CurveEditTable.OptionsCustomization.AllowColumnMoving = false;
            this.TreeList_CurveEditTable.OptionsCustomization.AllowFilter = false;
            this.TreeList_CurveEditTable.OptionsCustomization.AllowSort = false;
            this.TreeList_CurveEditTable.OptionsCustomization.ShowBandsInCustomizationForm = false;
            this.TreeList_CurveEditTable.OptionsMenu.EnableColumnMenu = false;
            this.TreeList_CurveEditTable.OptionsMenu.EnableFooterMenu = false;
            this.TreeList_CurveEditTable.OptionsView.AutoWidth = false;
            this.TreeList_CurveEditTable.CustomNodeCellEdit +=
                new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeList_CurveEditTable_CustomNodeCellEdit);
            this.TreeList_CurveEditTable.FocusedNodeChanged +=
                new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.TreeList_CurveEditTable_FocusedNodeChanged);
            this.TreeList_CurveEditTable.CustomDrawNodeCell +=
                new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.TreeList_CurveEditTable_CustomDrawNodeCell);
            this.TreeList_CurveEditTable.PopupMenuShowing +=
                new DevExpress.XtraTreeList.PopupMenuShowingEventHandler(this.TreeList_CurveEditTable_PopupMenuShowing);
            this.TreeList_CurveEditTable.KeyDown +=
                new System.Windows.Forms.KeyEventHandler(this.TreeList_CurveEditTable_KeyDown);
            this.TreeList_CurveEditTable.MouseDown +=
                new System.Windows.Forms.MouseEventHandler(this.TreeList_CurveEditTable_MouseDown);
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
            // 
            // TreeListColumn_MasterPosition
            // 
            resources.ApplyResources(this.TreeListColumn_MasterPosition, "TreeListColumn_MasterPosition");
            this.TreeListColumn_MasterPosition.FieldName = "MasterPosition";
            this.TreeListColumn_MasterPosition.Name = "TreeListColumn_MasterPosition";
            this.TreeListColumn_MasterPosition.OptionsColumn.AllowSort = false;
            // 
            // TreeListColumn_SlavePosition
            // 
            resources.ApplyResources(this.TreeListColumn_SlavePosition, "TreeListColumn_SlavePosition");
            this.TreeListColumn_SlavePosition.FieldName = "SlavePosition";
            this.TreeListColumn_SlavePosition.Name = "TreeListColumn_SlavePosition";
            this.TreeListColumn_SlavePosition.OptionsColumn.AllowSort = false;
            // 
            // TreeListColumn_Velocity
            // 
            resources.ApplyResources(this.TreeListColumn_Velocity, "TreeListColumn_Velocity");
            this.TreeListColumn_Velocity.FieldName = "SlaveVelocity";
            this.TreeListColumn_Velocity.Name = "TreeListColumn_Velocity";
            this.TreeListColumn_Velocity.OptionsColumn.AllowSort = false;
            // 
            // TreeListColumn_Acceleration
            // 
            resources.ApplyResources(this.TreeListColumn_Acceleration, "TreeListColumn_Acceleration");
            this.TreeListColumn_Acceleration.FieldName = "SlaveAcceleration";
            this.TreeListColumn_Acceleration.Name = "TreeListColumn_Acceleration";
            this.TreeListColumn_Acceleration.OptionsColumn.AllowSort = false;
            // 
            // TreeListColumn_Jerk
            // 
            resources.ApplyResources(this.TreeListColumn_Jerk, "TreeListColumn_Jerk");
            this.TreeListColumn_Jerk.FieldName = "SlaveJerk";
            this.TreeListColumn_Jerk.Name = "TreeListColumn_Jerk";
            // 
            // TreeListColumn_CanCurve
            // 
            resources.ApplyResources(this.TreeListColumn_CanCurve, "TreeListColumn_CanCurve");
            this.TreeListColumn_CanCurve.FieldName = "CamCurve";
            this.TreeListColumn_CanCurve.Name = "TreeListColumn_CanCurve";
            this.TreeListColumn_CanCurve.OptionsColumn.AllowSort = false;
            // 
            // TreeListColumn_Symmetry
            // 
            resources.ApplyResources(this.TreeListColumn_Symmetry, "TreeListColumn_Symmetry");
            this.TreeListColumn_Symmetry.FieldName = "Symmetry";
            this.TreeListColumn_Symmetry.Name = "TreeListColumn_Symmetry";
            // 
            // TreeListColumn_Resolution
            // 
            resources.ApplyResources(this.TreeListColumn_Resolution, "TreeListColumn_Resolution");
            this.TreeListColumn_Resolution.FieldName = "Resolution";
            this.TreeListColumn_Resolution.Name = "TreeListColumn_Resolution";
            this.TreeListColumn_Resolution.OptionsColumn.AllowSort = false;
            // 
            // TreeListColumn_MinSlavePosition
            // 
            resources.ApplyResources(this.TreeListColumn_MinSlavePosition, "TreeListColumn_MinSlavePosition");
            this.TreeListColumn_MinSlavePosition.FieldName = "MinSlavePosition";
            this.TreeListColumn_MinSlavePosition.Name = "TreeListColumn_MinSlavePosition";
            // 
            // TreeListColumn_MaxSlavePosition
            // 
            resources.ApplyResources(this.TreeListColumn_MaxSlavePosition, "TreeListColumn_MaxSlavePosition");
            this.TreeListColumn_MaxSlavePosition.FieldName = "MaxSlavePosition";
            this.TreeListColumn_MaxSlavePosition.Name = "TreeListColumn_MaxSlavePosition";
            // 
            // XtraUserControl_EditTableEx
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "XtraUserControl_EditTableEx";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TreeList_CurveEditTable)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraTreeList.TreeList TreeList_CurveEditTable;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_ID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_MasterPosition;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_SlavePosition;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_Velocity;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_Acceleration;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_CanCurve;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_Resolution;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_Jerk;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_Symmetry;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_MinSlavePosition;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_MaxSlavePosition;
    }
}
