namespace PelreLin.Plc.AH.Motion.Axis.UI
{
    public class XtraUserControl_AxisMonitor_AH : Component.Common.UI.XtraUserControlBase
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraEditors.GroupControl GroupControl_AxisMonitor;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_Monitor;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_MonitorLeft;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_AxisState;
        private DevExpress.XtraEditors.LabelControl LabelControl_AxisStateDisplay;
        private DevExpress.XtraEditors.LabelControl LabelControl_AxisState;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_Form;
        private DevExpress.XtraTreeList.TreeList TreeList_Monitor;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_Variable;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_SetValue;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_ActualValue;
        private XtraUserControl_AxisMonitorTestRunBase XtraUserControl_AxisMonitor_TestRun1;

        public XtraUserControl_AxisMonitor_AH()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hide the "TabHeader" if the user control is used in the page.
        /// </summary>
        /// <param name="ishideTabHeader">true = hide the tabHeader</param>
        public XtraUserControl_AxisMonitor_AH(bool ishideTabHeader)
        {
            InitializeComponent();
            if (ishideTabHeader)
            {
                this.XtraUserControl_AxisMonitor_TestRun1.HideTabHeader();
            }
        }

        protected override void BindingControls()
        {
        }

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_AxisMonitor_AH));
            GroupControl_AxisMonitor = new DevExpress.XtraEditors.GroupControl();
            TableLayoutPanel_Monitor = new System.Windows.Forms.TableLayoutPanel();
            TableLayoutPanel_MonitorLeft = new System.Windows.Forms.TableLayoutPanel();
            TreeList_Monitor = new DevExpress.XtraTreeList.TreeList();
            TreeListColumn_Variable = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            TreeListColumn_SetValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            TreeListColumn_ActualValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            TableLayoutPanel_AxisState = new System.Windows.Forms.TableLayoutPanel();
            LabelControl_AxisStateDisplay = new DevExpress.XtraEditors.LabelControl();
            LabelControl_AxisState = new DevExpress.XtraEditors.LabelControl();
            TableLayoutPanel_Form = new System.Windows.Forms.TableLayoutPanel();
            XtraUserControl_AxisMonitor_TestRun1 = new XtraUserControl_AxisMonitorTestRunBase();
            ((System.ComponentModel.ISupportInitialize)(GroupControl_AxisMonitor)).BeginInit();
            GroupControl_AxisMonitor.SuspendLayout();
            TableLayoutPanel_Monitor.SuspendLayout();
            TableLayoutPanel_MonitorLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(TreeList_Monitor)).BeginInit();
            TableLayoutPanel_AxisState.SuspendLayout();
            TableLayoutPanel_Form.SuspendLayout();
            SuspendLayout();
            // 
            // GroupControl_AxisMonitor
            // 
            GroupControl_AxisMonitor.Controls.Add(TableLayoutPanel_Monitor);
            resources.ApplyResources(GroupControl_AxisMonitor, "GroupControl_AxisMonitor");
            GroupControl_AxisMonitor.Name = "GroupControl_AxisMonitor";
            // 
            // TableLayoutPanel_Monitor
            // 
            resources.ApplyResources(TableLayoutPanel_Monitor, "TableLayoutPanel_Monitor");
            TableLayoutPanel_Monitor.Controls.Add(TableLayoutPanel_MonitorLeft, 0, 0);
            TableLayoutPanel_Monitor.Name = "TableLayoutPanel_Monitor";
            // 
            // TableLayoutPanel_MonitorLeft
            // 
            resources.ApplyResources(TableLayoutPanel_MonitorLeft, "TableLayoutPanel_MonitorLeft");
            TableLayoutPanel_MonitorLeft.Controls.Add(TreeList_Monitor, 0, 1);
            TableLayoutPanel_MonitorLeft.Controls.Add(TableLayoutPanel_AxisState, 0, 0);
            TableLayoutPanel_MonitorLeft.Name = "TableLayoutPanel_MonitorLeft";
            // 
            // TreeList_Monitor
            // 
            TreeList_Monitor.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { TreeListColumn_Variable, TreeListColumn_SetValue, TreeListColumn_ActualValue });
            resources.ApplyResources(TreeList_Monitor, "TreeList_Monitor");
            TreeList_Monitor.Name = "TreeList_Monitor";
            // 
            // TreeListColumn_Variable
            // 
            resources.ApplyResources(TreeListColumn_Variable, "TreeListColumn_Variable");
            TreeListColumn_Variable.FieldName = "Variable";
            TreeListColumn_Variable.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            TreeListColumn_Variable.Name = "TreeListColumn_Variable";
            // 
            // TreeListColumn_SetValue
            // 
            resources.ApplyResources(TreeListColumn_SetValue, "TreeListColumn_SetValue");
            TreeListColumn_SetValue.FieldName = "Set Value";
            TreeListColumn_SetValue.Name = "TreeListColumn_SetValue";
            // 
            // TreeListColumn_ActualValue
            // 
            resources.ApplyResources(TreeListColumn_ActualValue, "TreeListColumn_ActualValue");
            TreeListColumn_ActualValue.FieldName = "Actual Value";
            TreeListColumn_ActualValue.Name = "TreeListColumn_ActualValue";
            // 
            // TableLayoutPanel_AxisState
            // 
            resources.ApplyResources(TableLayoutPanel_AxisState, "TableLayoutPanel_AxisState");
            TableLayoutPanel_AxisState.Controls.Add(LabelControl_AxisStateDisplay, 0, 0);
            TableLayoutPanel_AxisState.Controls.Add(LabelControl_AxisState, 0, 0);
            TableLayoutPanel_AxisState.Name = "TableLayoutPanel_AxisState";
            // 
            // LabelControl_AxisStateDisplay
            // 
            LabelControl_AxisStateDisplay.Appearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            LabelControl_AxisStateDisplay.Appearance.Options.UseBorderColor = true;
            LabelControl_AxisStateDisplay.Appearance.Options.UseTextOptions = true;
            LabelControl_AxisStateDisplay.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            LabelControl_AxisStateDisplay.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            resources.ApplyResources(LabelControl_AxisStateDisplay, "LabelControl_AxisStateDisplay");
            LabelControl_AxisStateDisplay.Name = "LabelControl_AxisStateDisplay";
            // 
            // LabelControl_AxisState
            // 
            resources.ApplyResources(LabelControl_AxisState, "LabelControl_AxisState");
            LabelControl_AxisState.Name = "LabelControl_AxisState";
            // 
            // TableLayoutPanel_Form
            // 
            resources.ApplyResources(TableLayoutPanel_Form, "TableLayoutPanel_Form");
            TableLayoutPanel_Form.Controls.Add(GroupControl_AxisMonitor, 0, 0);
            TableLayoutPanel_Form.Controls.Add(XtraUserControl_AxisMonitor_TestRun1, 0, 1);
            TableLayoutPanel_Form.Name = "TableLayoutPanel_Form";
            // 
            // XtraUserControl_AxisMonitor_TestRun1
            // 
            resources.ApplyResources(XtraUserControl_AxisMonitor_TestRun1, "XtraUserControl_AxisMonitor_TestRun1");
            XtraUserControl_AxisMonitor_TestRun1.Name = "XtraUserControl_AxisMonitor_TestRun1";
            // 
            // XtraUserControl_AxisMonitor_AH
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(TableLayoutPanel_Form);
            Name = "XtraUserControl_AxisMonitor_AH";
            ((System.ComponentModel.ISupportInitialize)(GroupControl_AxisMonitor)).EndInit();
            GroupControl_AxisMonitor.ResumeLayout(false);
            TableLayoutPanel_Monitor.ResumeLayout(false);
            TableLayoutPanel_MonitorLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(TreeList_Monitor)).EndInit();
            TableLayoutPanel_AxisState.ResumeLayout(false);
            TableLayoutPanel_AxisState.PerformLayout();
            TableLayoutPanel_Form.ResumeLayout(false);
            ResumeLayout(false);

        }
    }
}
