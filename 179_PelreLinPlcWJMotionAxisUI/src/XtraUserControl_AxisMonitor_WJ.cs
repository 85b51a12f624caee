/*
 * Builds a DevExpress axis monitor panel holding a tree list with variable, set value and actual
 * value columns, a grid of status labels beside colored indicator panels, and an embedded test-run
 * control. The parameterless constructor creates every control. The bool constructor can then hide
 * the embedded control's tab header. When BindingControls runs, it casts the view model in
 * _VModelPtr to the WJ type and hands that view model's test-run sub-model to the embedded
 * control.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using SolsaVel.Common.Utility;
using PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.AH.Motion.Axis.UI;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    /// <summary>
    /// AxisMonitorPage WJ 版本
    /// </summary>
    internal class XtraUserControl_AxisMonitor_WJ : PelreLin.Component.Common.UI.XtraUserControlBase
    {
        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_Form;
        private DevExpress.XtraEditors.GroupControl GroupControl_AxisMonitor;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_Monitor;
        private DevExpress.XtraTreeList.TreeList TreeList_Monitor;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_Variable;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_SetValue;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_ActualValue;
        private DevExpress.XtraEditors.GroupControl GroupControl_AxisEnableInfo;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_AxisEnableInfo;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_AxisEnableInfo_LeftTop;
        private DevExpress.XtraEditors.LabelControl LabelControl_Reverse;
        private DevExpress.XtraEditors.LabelControl LabelControl_Forward;
        private DevExpress.XtraEditors.LabelControl LabelControl_AxisStandstill;
        private DevExpress.XtraEditors.LabelControl LabelControl_EnabledState;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_AxisEnableInfo_LeftBottom;
        private DevExpress.XtraEditors.LabelControl LabelControl_AxisState;
        private DevExpress.XtraEditors.LabelControl LabelControl_ServoAlarm;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_AxisEnableInfo_BottomRight;
        private DevExpress.XtraEditors.LabelControl LabelControl_AxisStateDisplay;
        private DevExpress.XtraEditors.LabelControl LabelControl_ServoAlarmDisplay;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_AxisEnableInfo_RightTop;
        private DevExpress.XtraEditors.PictureEdit PictureEdit_Jog;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_AxisEnableInfo_Color;
        /// <summary>
        /// All four indicator panels start red. Their rows 0 to 3 line up with the labels: enabled
        /// state, standstill, forward, reverse.
        /// </summary>
        private DevExpress.XtraEditors.PanelControl Color_Reverse;
        private DevExpress.XtraEditors.PanelControl PanelControl_Color_EnabledState;
        private DevExpress.XtraEditors.PanelControl Color_AxisStandstill;
        private DevExpress.XtraEditors.PanelControl Color_Forward;
        /// <summary>
        /// Its resource key and Name are "XtraUserControl_AxisMonitor_TestRun1", not the field
        /// name, so renaming one of them breaks the resource lookup.
        /// </summary>
        private PelreLin.Plc.AH.Motion.Axis.UI.XtraUserControl_AxisMonitorTestRunBase XtraUserControl_AxisMonitor_TestRunBase1;

        public XtraUserControl_AxisMonitor_WJ()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() creates the embedded control first; without it HideTabHeader would be
        /// called on null.
        /// </summary>
        public XtraUserControl_AxisMonitor_WJ(bool ishideTabHeader) : this()
        {
            if (ishideTabHeader)
            {
                XtraUserControl_AxisMonitor_TestRunBase1.HideTabHeader();
            }
        }


        //-------------------------V.Model與View介面綁定事件 Start--------------------------
        /// <summary>
        /// 綁定UI控制項，主要是Model View
        /// </summary>
        protected override void BindingControls()
        {
            //判斷是否存在View Model
            if (_VModelPtr == null) { return; }

            // A direct cast, so a view model of any other type throws InvalidCastException here.
            ViewModel_XtraUserControl_AxisMonitor_WJ _VModelTemp = (ViewModel_XtraUserControl_AxisMonitor_WJ)_VModelPtr;

            //Model_AxisMonitorTestRun_WJ
            //Model_AxisMonitorTestRun_WJ修改的實際內容在 XtraUserControl_AxisMonitorTestRunBase裡
            if (_VModelTemp.VModel_AxisMonitorTestRun_WJ != null)
            {
                // When the sub-model is null, this call is skipped and the embedded control keeps
                // whatever model it had.
                XtraUserControl_AxisMonitor_TestRunBase1.SetModel(_VModelTemp.VModel_AxisMonitorTestRun_WJ);
            }
        }
        //-------------------------V.Model與View介面綁定事件 End----------------------------

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Base disposal runs whether or not components was set.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended and ISupportInitialize begun before properties are set, so the
        /// controls are not re-laid out after each assignment. ApplyResources loads sizes, docking
        /// and text from the resource file by string key.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_AxisMonitor_WJ));
            this.TableLayoutPanel_Form = new System.Windows.Forms.TableLayoutPanel();
            this.GroupControl_AxisMonitor = new DevExpress.XtraEditors.GroupControl();
            this.TableLayoutPanel_Monitor = new System.Windows.Forms.TableLayoutPanel();
            this.TreeList_Monitor = new DevExpress.XtraTreeList.TreeList();
            this.TreeListColumn_Variable = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_SetValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_ActualValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.GroupControl_AxisEnableInfo = new DevExpress.XtraEditors.GroupControl();
            this.TableLayoutPanel_AxisEnableInfo = new System.Windows.Forms.TableLayoutPanel();
            this.TableLayoutPanel_AxisEnableInfo_LeftTop = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_Reverse = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Forward = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_AxisStandstill = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_EnabledState = new DevExpress.XtraEditors.LabelControl();
            this.TableLayoutPanel_AxisEnableInfo_LeftBottom = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_AxisState = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_ServoAlarm = new DevExpress.XtraEditors.LabelControl();
            this.TableLayoutPanel_AxisEnableInfo_BottomRight = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_AxisStateDisplay = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_ServoAlarmDisplay = new DevExpress.XtraEditors.LabelControl();
            this.TableLayoutPanel_AxisEnableInfo_RightTop = new System.Windows.Forms.TableLayoutPanel();
            this.PictureEdit_Jog = new DevExpress.XtraEditors.PictureEdit();
            this.TableLayoutPanel_AxisEnableInfo_Color = new System.Windows.Forms.TableLayoutPanel();
            this.Color_Reverse = new DevExpress.XtraEditors.PanelControl();
            this.PanelControl_Color_EnabledState = new DevExpress.XtraEditors.PanelControl();
            this.Color_AxisStandstill = new DevExpress.XtraEditors.PanelControl();
            this.Color_Forward = new DevExpress.XtraEditors.PanelControl();
            this.XtraUserControl_AxisMonitor_TestRunBase1 = new PelreLin.Plc.AH.Motion.Axis.UI.XtraUserControl_AxisMonitorTestRunBase();
            this.TableLayoutPanel_Form.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_AxisMonitor)).BeginInit();
            this.GroupControl_AxisMonitor.SuspendLayout();
            this.TableLayoutPanel_Monitor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TreeList_Monitor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_AxisEnableInfo)).BeginInit();
            this.GroupControl_AxisEnableInfo.SuspendLayout();
            this.TableLayoutPanel_AxisEnableInfo.SuspendLayout();
            this.TableLayoutPanel_AxisEnableInfo_LeftTop.SuspendLayout();
            this.TableLayoutPanel_AxisEnableInfo_LeftBottom.SuspendLayout();
            this.TableLayoutPanel_AxisEnableInfo_BottomRight.SuspendLayout();
            this.TableLayoutPanel_AxisEnableInfo_RightTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureEdit_Jog.Properties)).BeginInit();
            this.TableLayoutPanel_AxisEnableInfo_Color.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Color_Reverse)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PanelControl_Color_EnabledState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Color_AxisStandstill)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Color_Forward)).BeginInit();
            this.SuspendLayout();
            // 
            // TableLayoutPanel_Form
            // 
            resources.ApplyResources(this.TableLayoutPanel_Form, "TableLayoutPanel_Form");
            this.TableLayoutPanel_Form.Controls.Add(this.GroupControl_AxisMonitor, 0, 0);
            this.TableLayoutPanel_Form.Controls.Add(this.XtraUserControl_AxisMonitor_TestRunBase1, 0, 1);
            this.TableLayoutPanel_Form.Name = "TableLayoutPanel_Form";
            // 
            // GroupControl_AxisMonitor
            // 
            this.GroupControl_AxisMonitor.Controls.Add(this.TableLayoutPanel_Monitor);
            resources.ApplyResources(this.GroupControl_AxisMonitor, "GroupControl_AxisMonitor");
            this.GroupControl_AxisMonitor.Name = "GroupControl_AxisMonitor";
            // 
            // TableLayoutPanel_Monitor
            // 
            resources.ApplyResources(this.TableLayoutPanel_Monitor, "TableLayoutPanel_Monitor");
            this.TableLayoutPanel_Monitor.Controls.Add(this.TreeList_Monitor, 0, 0);
            this.TableLayoutPanel_Monitor.Controls.Add(this.GroupControl_AxisEnableInfo, 1, 0);
            this.TableLayoutPanel_Monitor.Name = "TableLayoutPanel_Monitor";
            // 
            // TreeList_Monitor
            // 
            this.TreeList_Monitor.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.TreeListColumn_Variable,
            this.TreeListColumn_SetValue,
            this.TreeListColumn_ActualValue});
            resources.ApplyResources(this.TreeList_Monitor, "TreeList_Monitor");
            this.TreeList_Monitor.Name = "TreeList_Monitor";
            // 
            // TreeListColumn_Variable
            // 
            resources.ApplyResources(this.TreeListColumn_Variable, "TreeListColumn_Variable");
            this.TreeListColumn_Variable.FieldName = "Variable";
            this.TreeListColumn_Variable.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.TreeListColumn_Variable.Name = "TreeListColumn_Variable";
            // 
            // TreeListColumn_SetValue
            // 
            resources.ApplyResources(this.TreeListColumn_SetValue, "TreeListColumn_SetValue");
            this.TreeListColumn_SetValue.FieldName = "Set Value";
            this.TreeListColumn_SetValue.Name = "TreeListColumn_SetValue";
            // 
            // TreeListColumn_ActualValue
            // 
            resources.ApplyResources(this.TreeListColumn_ActualValue, "TreeListColumn_ActualValue");
            this.TreeListColumn_ActualValue.FieldName = "Actual Value";
            this.TreeListColumn_ActualValue.Name = "TreeListColumn_ActualValue";
            // 
            // GroupControl_AxisEnableInfo
            // 
            this.GroupControl_AxisEnableInfo.Appearance.BorderColor = DevExpress.LookAndFeel.DXSkinColors.FillColors.Question;
            this.GroupControl_AxisEnableInfo.Appearance.Options.UseBorderColor = true;
            this.GroupControl_AxisEnableInfo.Controls.Add(this.TableLayoutPanel_AxisEnableInfo);
            resources.ApplyResources(this.GroupControl_AxisEnableInfo, "GroupControl_AxisEnableInfo");
            this.GroupControl_AxisEnableInfo.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.GroupControl_AxisEnableInfo.Name = "GroupControl_AxisEnableInfo";
            // 
            // TableLayoutPanel_AxisEnableInfo
            // 
            resources.ApplyResources(this.TableLayoutPanel_AxisEnableInfo, "TableLayoutPanel_AxisEnableInfo");
            this.TableLayoutPanel_AxisEnableInfo.Controls.Add(this.TableLayoutPanel_AxisEnableInfo_LeftTop, 0, 0);
            this.TableLayoutPanel_AxisEnableInfo.Controls.Add(this.TableLayoutPanel_AxisEnableInfo_LeftBottom, 0, 1);
            this.TableLayoutPanel_AxisEnableInfo.Controls.Add(this.TableLayoutPanel_AxisEnableInfo_BottomRight, 1, 1);
            this.TableLayoutPanel_AxisEnableInfo.Controls.Add(this.TableLayoutPanel_AxisEnableInfo_RightTop, 1, 0);
            this.TableLayoutPanel_AxisEnableInfo.Name = "TableLayoutPanel_AxisEnableInfo";
            // 
            // TableLayoutPanel_AxisEnableInfo_LeftTop
            // 
            resources.ApplyResources(this.TableLayoutPanel_AxisEnableInfo_LeftTop, "TableLayoutPanel_AxisEnableInfo_LeftTop");
            this.TableLayoutPanel_AxisEnableInfo_LeftTop.Controls.Add(this.LabelControl_Reverse, 0, 3);
            this.TableLayoutPanel_AxisEnableInfo_LeftTop.Controls.Add(this.LabelControl_Forward, 0, 2);
            this.TableLayoutPanel_AxisEnableInfo_LeftTop.Controls.Add(this.LabelControl_AxisStandstill, 0, 1);
            this.TableLayoutPanel_AxisEnableInfo_LeftTop.Controls.Add(this.LabelControl_EnabledState, 0, 0);
            this.TableLayoutPanel_AxisEnableInfo_LeftTop.Name = "TableLayoutPanel_AxisEnableInfo_LeftTop";
            // 
            // LabelControl_Reverse
            // 
            resources.ApplyResources(this.LabelControl_Reverse, "LabelControl_Reverse");
            this.LabelControl_Reverse.Name = "LabelControl_Reverse";
            // 
            // LabelControl_Forward
            // 
            resources.ApplyResources(this.LabelControl_Forward, "LabelControl_Forward");
            this.LabelControl_Forward.Name = "LabelControl_Forward";
            // 
            // LabelControl_AxisStandstill
            // 
            resources.ApplyResources(this.LabelControl_AxisStandstill, "LabelControl_AxisStandstill");
            this.LabelControl_AxisStandstill.Name = "LabelControl_AxisStandstill";
            // 
            // LabelControl_EnabledState
            // 
            resources.ApplyResources(this.LabelControl_EnabledState, "LabelControl_EnabledState");
            this.LabelControl_EnabledState.Name = "LabelControl_EnabledState";
            // 
            // TableLayoutPanel_AxisEnableInfo_LeftBottom
            // 
            resources.ApplyResources(this.TableLayoutPanel_AxisEnableInfo_LeftBottom, "TableLayoutPanel_AxisEnableInfo_LeftBottom");
            this.TableLayoutPanel_AxisEnableInfo_LeftBottom.Controls.Add(this.LabelControl_AxisState, 0, 1);
            this.TableLayoutPanel_AxisEnableInfo_LeftBottom.Controls.Add(this.LabelControl_ServoAlarm, 0, 0);
            this.TableLayoutPanel_AxisEnableInfo_LeftBottom.Name = "TableLayoutPanel_AxisEnableInfo_LeftBottom";
            // 
            // LabelControl_AxisState
            // 
            resources.ApplyResources(this.LabelControl_AxisState, "LabelControl_AxisState");
            this.LabelControl_AxisState.Name = "LabelControl_AxisState";
            // 
            // LabelControl_ServoAlarm
            // 
            resources.ApplyResources(this.LabelControl_ServoAlarm, "LabelControl_ServoAlarm");
            this.LabelControl_ServoAlarm.Name = "LabelControl_ServoAlarm";
            // 
            // TableLayoutPanel_AxisEnableInfo_BottomRight
            // 
            resources.ApplyResources(this.TableLayoutPanel_AxisEnableInfo_BottomRight, "TableLayoutPanel_AxisEnableInfo_BottomRight");
            this.TableLayoutPanel_AxisEnableInfo_BottomRight.Controls.Add(this.LabelControl_AxisStateDisplay, 0, 1);
            this.TableLayoutPanel_AxisEnableInfo_BottomRight.Controls.Add(this.LabelControl_ServoAlarmDisplay, 0, 0);
            this.TableLayoutPanel_AxisEnableInfo_BottomRight.Name = "TableLayoutPanel_AxisEnableInfo_BottomRight";
            // 
            // LabelControl_AxisStateDisplay
            // 
            this.LabelControl_AxisStateDisplay.Appearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.LabelControl_AxisStateDisplay.Appearance.Options.UseBorderColor = true;
            this.LabelControl_AxisStateDisplay.Appearance.Options.UseTextOptions = true;
            this.LabelControl_AxisStateDisplay.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.LabelControl_AxisStateDisplay.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            resources.ApplyResources(this.LabelControl_AxisStateDisplay, "LabelControl_AxisStateDisplay");
            this.LabelControl_AxisStateDisplay.Name = "LabelControl_AxisStateDisplay";
            // 
            // LabelControl_ServoAlarmDisplay
            // 
            this.LabelControl_ServoAlarmDisplay.Appearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.LabelControl_ServoAlarmDisplay.Appearance.Options.UseBorderColor = true;
            this.LabelControl_ServoAlarmDisplay.Appearance.Options.UseTextOptions = true;
            this.LabelControl_ServoAlarmDisplay.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.LabelControl_ServoAlarmDisplay.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            resources.ApplyResources(this.LabelControl_ServoAlarmDisplay, "LabelControl_ServoAlarmDisplay");
            this.LabelControl_ServoAlarmDisplay.Name = "LabelControl_ServoAlarmDisplay";
            // 
            // TableLayoutPanel_AxisEnableInfo_RightTop
            // 
            resources.ApplyResources(this.TableLayoutPanel_AxisEnableInfo_RightTop, "TableLayoutPanel_AxisEnableInfo_RightTop");
            this.TableLayoutPanel_AxisEnableInfo_RightTop.Controls.Add(this.PictureEdit_Jog, 1, 0);
            this.TableLayoutPanel_AxisEnableInfo_RightTop.Controls.Add(this.TableLayoutPanel_AxisEnableInfo_Color, 0, 0);
            this.TableLayoutPanel_AxisEnableInfo_RightTop.Name = "TableLayoutPanel_AxisEnableInfo_RightTop";
            // 
            // PictureEdit_Jog
            // 
            resources.ApplyResources(this.PictureEdit_Jog, "PictureEdit_Jog");
            this.PictureEdit_Jog.Name = "PictureEdit_Jog";
            this.PictureEdit_Jog.Properties.AllowFocused = false;
            this.PictureEdit_Jog.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            this.PictureEdit_Jog.Properties.ShowMenu = false;
            // 
            // TableLayoutPanel_AxisEnableInfo_Color
            // 
            resources.ApplyResources(this.TableLayoutPanel_AxisEnableInfo_Color, "TableLayoutPanel_AxisEnableInfo_Color");
            this.TableLayoutPanel_AxisEnableInfo_Color.Controls.Add(this.Color_Reverse, 0, 3);
            this.TableLayoutPanel_AxisEnableInfo_Color.Controls.Add(this.PanelControl_Color_EnabledState, 0, 0);
            this.TableLayoutPanel_AxisEnableInfo_Color.Controls.Add(this.Color_AxisStandstill, 0, 1);
            this.TableLayoutPanel_AxisEnableInfo_Color.Controls.Add(this.Color_Forward, 0, 2);
            this.TableLayoutPanel_AxisEnableInfo_Color.Name = "TableLayoutPanel_AxisEnableInfo_Color";
            // 
            // Color_Reverse
            // 
            this.Color_Reverse.Appearance.BackColor = System.Drawing.Color.Red;
            this.Color_Reverse.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.Color_Reverse, "Color_Reverse");
            this.Color_Reverse.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.Color_Reverse.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Color_Reverse.Name = "Color_Reverse";
            // 
            // PanelControl_Color_EnabledState
            // 
            this.PanelControl_Color_EnabledState.Appearance.BackColor = System.Drawing.Color.Red;
            this.PanelControl_Color_EnabledState.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.PanelControl_Color_EnabledState, "PanelControl_Color_EnabledState");
            this.PanelControl_Color_EnabledState.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.PanelControl_Color_EnabledState.LookAndFeel.UseDefaultLookAndFeel = false;
            this.PanelControl_Color_EnabledState.Name = "PanelControl_Color_EnabledState";
            // 
            // Color_AxisStandstill
            // 
            this.Color_AxisStandstill.Appearance.BackColor = System.Drawing.Color.Red;
            this.Color_AxisStandstill.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.Color_AxisStandstill, "Color_AxisStandstill");
            this.Color_AxisStandstill.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.Color_AxisStandstill.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Color_AxisStandstill.Name = "Color_AxisStandstill";
            // 
            // Color_Forward
            // 
            this.Color_Forward.Appearance.BackColor = System.Drawing.Color.Red;
            this.Color_Forward.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.Color_Forward, "Color_Forward");
            this.Color_Forward.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.Color_Forward.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Color_Forward.Name = "Color_Forward";
            // 
            // XtraUserControl_AxisMonitor_TestRunBase1
            // 
            resources.ApplyResources(this.XtraUserControl_AxisMonitor_TestRunBase1, "XtraUserControl_AxisMonitor_TestRun1");
            this.XtraUserControl_AxisMonitor_TestRunBase1.Name = "XtraUserControl_AxisMonitor_TestRun1";
            // 
            // XtraUserControl_AxisMonitor_WJ
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TableLayoutPanel_Form);
            this.Name = "XtraUserControl_AxisMonitor_WJ";
            this.TableLayoutPanel_Form.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_AxisMonitor)).EndInit();
            this.GroupControl_AxisMonitor.ResumeLayout(false);
            this.TableLayoutPanel_Monitor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TreeList_Monitor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_AxisEnableInfo)).EndInit();
            this.GroupControl_AxisEnableInfo.ResumeLayout(false);
            this.TableLayoutPanel_AxisEnableInfo.ResumeLayout(false);
            this.TableLayoutPanel_AxisEnableInfo_LeftTop.ResumeLayout(false);
            this.TableLayoutPanel_AxisEnableInfo_LeftTop.PerformLayout();
            this.TableLayoutPanel_AxisEnableInfo_LeftBottom.ResumeLayout(false);
            this.TableLayoutPanel_AxisEnableInfo_LeftBottom.PerformLayout();
            this.TableLayoutPanel_AxisEnableInfo_BottomRight.ResumeLayout(false);
            this.TableLayoutPanel_AxisEnableInfo_BottomRight.PerformLayout();
            this.TableLayoutPanel_AxisEnableInfo_RightTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PictureEdit_Jog.Properties)).EndInit();
            this.TableLayoutPanel_AxisEnableInfo_Color.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Color_Reverse)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PanelControl_Color_EnabledState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Color_AxisStandstill)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Color_Forward)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
