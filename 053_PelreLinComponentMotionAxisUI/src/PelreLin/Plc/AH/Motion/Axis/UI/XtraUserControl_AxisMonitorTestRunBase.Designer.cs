namespace PelreLin.Plc.AH.Motion.Axis.UI
{
    partial class XtraUserControl_AxisMonitorTestRunBase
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
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_AxisMonitorTestRunBase));
            this.TableLayoutPanel_Form = new System.Windows.Forms.TableLayoutPanel();
            this.GroupControl_TestRun = new DevExpress.XtraEditors.GroupControl();
            this.TableLayoutPanel_TestRun = new System.Windows.Forms.TableLayoutPanel();
            this.XtraTabControl_TabPages = new DevExpress.XtraTab.XtraTabControl();
            this.XtraTabPage_Jog = new DevExpress.XtraTab.XtraTabPage();
            this.TableLayoutPanel_Jog = new System.Windows.Forms.TableLayoutPanel();
            this.SimpleButton_Jog_Backward = new DevExpress.XtraEditors.SimpleButton();
            this.LabelControl_Jog_AccUnit = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Jog_Acc = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Jog_Acc = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Jog_Vel = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Jog_Vel = new DevExpress.XtraEditors.TextEdit();
            this.SimpleButton_Jog_Forward = new DevExpress.XtraEditors.SimpleButton();
            this.LabelControl_Jog_Dec = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Jog_Dec = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Jog_DecUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Jog_VelUnit = new DevExpress.XtraEditors.LabelControl();
            this.XtraTabPage_Homing = new DevExpress.XtraTab.XtraTabPage();
            this.TableLayoutPanel_Homing = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_Homing_State = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Homing_StateDisplay = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Homing_Mode = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Homing_Mode = new DevExpress.XtraEditors.TextEdit();
            this.SimpleButton_Homing_Execute = new DevExpress.XtraEditors.SimpleButton();
            this.SimpleButton_Homing_Stop = new DevExpress.XtraEditors.SimpleButton();
            this.XtraTabPage_Velocity = new DevExpress.XtraTab.XtraTabPage();
            this.TableLayoutPanel_Velocity = new System.Windows.Forms.TableLayoutPanel();
            this.SimpleButton_Velocity_Backward = new DevExpress.XtraEditors.SimpleButton();
            this.LabelControl_Velocity_AccUnit = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Velocity_Acc = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Velocity_Acc = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Velocity_VelUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Velocity_Vel = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Velocity_Vel = new DevExpress.XtraEditors.TextEdit();
            this.SimpleButton_Velocity_Forward = new DevExpress.XtraEditors.SimpleButton();
            this.LabelControl_Velocity_Dec = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Velocity_Dec = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Velocity_DecUnit = new DevExpress.XtraEditors.LabelControl();
            this.SimpleButton_Velocity_Stop = new DevExpress.XtraEditors.SimpleButton();
            this.XtraTabPage_RelativePos = new DevExpress.XtraTab.XtraTabPage();
            this.TableLayoutPanel_Rel = new System.Windows.Forms.TableLayoutPanel();
            this.SimpleButton_Rel_Enabled = new DevExpress.XtraEditors.SimpleButton();
            this.LabelControl_Rel_AccUnit = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Rel_Acc = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Rel_Acc = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Rel_PosUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Rel_Pos = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Rel_Pos = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Rel_Dec = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Rel_Dec = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Rel_DecUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Rel_VelUnit = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Rel_Vel = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Rel_Vel = new DevExpress.XtraEditors.LabelControl();
            this.SimpleButton_Rel_Stop = new DevExpress.XtraEditors.SimpleButton();
            this.XtraTabPage_AbsolutePos = new DevExpress.XtraTab.XtraTabPage();
            this.TableLayoutPanel_Abs = new System.Windows.Forms.TableLayoutPanel();
            this.SimpleButton_Abs_Enabled = new DevExpress.XtraEditors.SimpleButton();
            this.LabelControl_Abs_AccUnit = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Abs_Acc = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Abs_Acc = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Abs_PosUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Abs_Pos = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Abs_Pos = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Abs_Dec = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Abs_Dec = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Abs_DecUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Abs_VelUnit = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Abs_Vel = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Abs_Vel = new DevExpress.XtraEditors.LabelControl();
            this.SimpleButton_Abs_Stop = new DevExpress.XtraEditors.SimpleButton();
            this.TableLayoutPanel_Fetch = new System.Windows.Forms.TableLayoutPanel();
            this.ComboBoxEdit_TestMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.LabelControl_Fetch = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_AxisServoOnOff = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_TestMode = new DevExpress.XtraEditors.LabelControl();
            this.SimpleButton_ServoOnOff = new DevExpress.XtraEditors.SimpleButton();
            this.SimpleButton_Fetch = new DevExpress.XtraEditors.SimpleButton();
            this.separatorControl1 = new DevExpress.XtraEditors.SeparatorControl();
            this.SimpleButton_ClearAllAxisErrorLog = new DevExpress.XtraEditors.SimpleButton();
            this.TableLayoutPanel_Form.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_TestRun)).BeginInit();
            this.GroupControl_TestRun.SuspendLayout();
            this.TableLayoutPanel_TestRun.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.XtraTabControl_TabPages)).BeginInit();
            this.XtraTabControl_TabPages.SuspendLayout();
            this.XtraTabPage_Jog.SuspendLayout();
            this.TableLayoutPanel_Jog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Jog_Acc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Jog_Vel.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Jog_Dec.Properties)).BeginInit();
            this.XtraTabPage_Homing.SuspendLayout();
            this.TableLayoutPanel_Homing.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Homing_Mode.Properties)).BeginInit();
            this.XtraTabPage_Velocity.SuspendLayout();
            this.TableLayoutPanel_Velocity.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity_Acc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity_Vel.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity_Dec.Properties)).BeginInit();
            this.XtraTabPage_RelativePos.SuspendLayout();
            this.TableLayoutPanel_Rel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Rel_Acc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Rel_Pos.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Rel_Dec.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Rel_Vel.Properties)).BeginInit();
            this.XtraTabPage_AbsolutePos.SuspendLayout();
            this.TableLayoutPanel_Abs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Abs_Acc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Abs_Pos.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Abs_Dec.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Abs_Vel.Properties)).BeginInit();
            this.TableLayoutPanel_Fetch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_TestMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.separatorControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // TableLayoutPanel_Form
            // 
            resources.ApplyResources(this.TableLayoutPanel_Form, "TableLayoutPanel_Form");
            this.TableLayoutPanel_Form.Controls.Add(this.GroupControl_TestRun, 0, 0);
            this.TableLayoutPanel_Form.Controls.Add(this.SimpleButton_ClearAllAxisErrorLog, 0, 1);
            this.TableLayoutPanel_Form.Name = "TableLayoutPanel_Form";
            // 
            // GroupControl_TestRun
            // 
            this.GroupControl_TestRun.Controls.Add(this.TableLayoutPanel_TestRun);
            resources.ApplyResources(this.GroupControl_TestRun, "GroupControl_TestRun");
            this.GroupControl_TestRun.Name = "GroupControl_TestRun";
            // 
            // TableLayoutPanel_TestRun
            // 
            resources.ApplyResources(this.TableLayoutPanel_TestRun, "TableLayoutPanel_TestRun");
            this.TableLayoutPanel_TestRun.Controls.Add(this.XtraTabControl_TabPages, 0, 2);
            this.TableLayoutPanel_TestRun.Controls.Add(this.TableLayoutPanel_Fetch, 0, 0);
            this.TableLayoutPanel_TestRun.Controls.Add(this.separatorControl1, 0, 1);
            this.TableLayoutPanel_TestRun.Name = "TableLayoutPanel_TestRun";
            // 
            // XtraTabControl_TabPages
            // 
            resources.ApplyResources(this.XtraTabControl_TabPages, "XtraTabControl_TabPages");
            this.XtraTabControl_TabPages.Name = "XtraTabControl_TabPages";
            this.XtraTabControl_TabPages.SelectedTabPage = this.XtraTabPage_Jog;
            this.XtraTabControl_TabPages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.XtraTabPage_Jog,
            this.XtraTabPage_Homing,
            this.XtraTabPage_Velocity,
            this.XtraTabPage_RelativePos,
            this.XtraTabPage_AbsolutePos});
            // 
            // XtraTabPage_Jog
            // 
            this.XtraTabPage_Jog.Controls.Add(this.TableLayoutPanel_Jog);
            this.XtraTabPage_Jog.Name = "XtraTabPage_Jog";
            resources.ApplyResources(this.XtraTabPage_Jog, "XtraTabPage_Jog");
            // 
            // TableLayoutPanel_Jog
            // 
            resources.ApplyResources(this.TableLayoutPanel_Jog, "TableLayoutPanel_Jog");
            this.TableLayoutPanel_Jog.Controls.Add(this.SimpleButton_Jog_Backward, 6, 0);
            this.TableLayoutPanel_Jog.Controls.Add(this.LabelControl_Jog_AccUnit, 5, 0);
            this.TableLayoutPanel_Jog.Controls.Add(this.TextEdit_Jog_Acc, 4, 0);
            this.TableLayoutPanel_Jog.Controls.Add(this.LabelControl_Jog_Acc, 3, 0);
            this.TableLayoutPanel_Jog.Controls.Add(this.LabelControl_Jog_Vel, 0, 0);
            this.TableLayoutPanel_Jog.Controls.Add(this.TextEdit_Jog_Vel, 1, 0);
            this.TableLayoutPanel_Jog.Controls.Add(this.SimpleButton_Jog_Forward, 7, 0);
            this.TableLayoutPanel_Jog.Controls.Add(this.LabelControl_Jog_Dec, 3, 1);
            this.TableLayoutPanel_Jog.Controls.Add(this.TextEdit_Jog_Dec, 4, 1);
            this.TableLayoutPanel_Jog.Controls.Add(this.LabelControl_Jog_DecUnit, 5, 1);
            this.TableLayoutPanel_Jog.Controls.Add(this.LabelControl_Jog_VelUnit, 2, 0);
            this.TableLayoutPanel_Jog.Name = "TableLayoutPanel_Jog";
            // 
            // SimpleButton_Jog_Backward
            // 
            resources.ApplyResources(this.SimpleButton_Jog_Backward, "SimpleButton_Jog_Backward");
            this.SimpleButton_Jog_Backward.Name = "SimpleButton_Jog_Backward";
            this.SimpleButton_Jog_Backward.Click += new System.EventHandler(this.SimpleButton_Jog_Backward_Click);
            // 
            // LabelControl_Jog_AccUnit
            // 
            resources.ApplyResources(this.LabelControl_Jog_AccUnit, "LabelControl_Jog_AccUnit");
            this.LabelControl_Jog_AccUnit.Name = "LabelControl_Jog_AccUnit";
            // 
            // TextEdit_Jog_Acc
            // 
            resources.ApplyResources(this.TextEdit_Jog_Acc, "TextEdit_Jog_Acc");
            this.TextEdit_Jog_Acc.Name = "TextEdit_Jog_Acc";
            // 
            // LabelControl_Jog_Acc
            // 
            resources.ApplyResources(this.LabelControl_Jog_Acc, "LabelControl_Jog_Acc");
            this.LabelControl_Jog_Acc.Name = "LabelControl_Jog_Acc";
            // 
            // LabelControl_Jog_Vel
            // 
            resources.ApplyResources(this.LabelControl_Jog_Vel, "LabelControl_Jog_Vel");
            this.LabelControl_Jog_Vel.Name = "LabelControl_Jog_Vel";
            // 
            // TextEdit_Jog_Vel
            // 
            resources.ApplyResources(this.TextEdit_Jog_Vel, "TextEdit_Jog_Vel");
            this.TextEdit_Jog_Vel.Name = "TextEdit_Jog_Vel";
            // 
            // SimpleButton_Jog_Forward
            // 
            resources.ApplyResources(this.SimpleButton_Jog_Forward, "SimpleButton_Jog_Forward");
            this.SimpleButton_Jog_Forward.Name = "SimpleButton_Jog_Forward";
            this.SimpleButton_Jog_Forward.Click += new System.EventHandler(this.SimpleButton_Jog_Forward_Click);
            // 
            // LabelControl_Jog_Dec
            // 
            resources.ApplyResources(this.LabelControl_Jog_Dec, "LabelControl_Jog_Dec");
            this.LabelControl_Jog_Dec.Name = "LabelControl_Jog_Dec";
            // 
            // TextEdit_Jog_Dec
            // 
            resources.ApplyResources(this.TextEdit_Jog_Dec, "TextEdit_Jog_Dec");
            this.TextEdit_Jog_Dec.Name = "TextEdit_Jog_Dec";
            // 
            // LabelControl_Jog_DecUnit
            // 
            resources.ApplyResources(this.LabelControl_Jog_DecUnit, "LabelControl_Jog_DecUnit");
            this.LabelControl_Jog_DecUnit.Name = "LabelControl_Jog_DecUnit";
            // 
            // LabelControl_Jog_VelUnit
            // 
            resources.ApplyResources(this.LabelControl_Jog_VelUnit, "LabelControl_Jog_VelUnit");
            this.LabelControl_Jog_VelUnit.Name = "LabelControl_Jog_VelUnit";
            // 
            // XtraTabPage_Homing
            // 
            this.XtraTabPage_Homing.Controls.Add(this.TableLayoutPanel_Homing);
            this.XtraTabPage_Homing.Name = "XtraTabPage_Homing";
            resources.ApplyResources(this.XtraTabPage_Homing, "XtraTabPage_Homing");
            // 
            // TableLayoutPanel_Homing
            // 
            resources.ApplyResources(this.TableLayoutPanel_Homing, "TableLayoutPanel_Homing");
            this.TableLayoutPanel_Homing.Controls.Add(this.LabelControl_Homing_State, 0, 0);
            this.TableLayoutPanel_Homing.Controls.Add(this.LabelControl_Homing_StateDisplay, 1, 0);
            this.TableLayoutPanel_Homing.Controls.Add(this.LabelControl_Homing_Mode, 0, 1);
            this.TableLayoutPanel_Homing.Controls.Add(this.TextEdit_Homing_Mode, 1, 1);
            this.TableLayoutPanel_Homing.Controls.Add(this.SimpleButton_Homing_Execute, 3, 0);
            this.TableLayoutPanel_Homing.Controls.Add(this.SimpleButton_Homing_Stop, 3, 1);
            this.TableLayoutPanel_Homing.Name = "TableLayoutPanel_Homing";
            // 
            // LabelControl_Homing_State
            // 
            resources.ApplyResources(this.LabelControl_Homing_State, "LabelControl_Homing_State");
            this.LabelControl_Homing_State.Name = "LabelControl_Homing_State";
            // 
            // LabelControl_Homing_StateDisplay
            // 
            resources.ApplyResources(this.LabelControl_Homing_StateDisplay, "LabelControl_Homing_StateDisplay");
            this.LabelControl_Homing_StateDisplay.Name = "LabelControl_Homing_StateDisplay";
            // 
            // LabelControl_Homing_Mode
            // 
            resources.ApplyResources(this.LabelControl_Homing_Mode, "LabelControl_Homing_Mode");
            this.LabelControl_Homing_Mode.Name = "LabelControl_Homing_Mode";
            // 
            // TextEdit_Homing_Mode
            // 
            resources.ApplyResources(this.TextEdit_Homing_Mode, "TextEdit_Homing_Mode");
            this.TextEdit_Homing_Mode.Name = "TextEdit_Homing_Mode";
            // 
            // SimpleButton_Homing_Execute
            // 
            resources.ApplyResources(this.SimpleButton_Homing_Execute, "SimpleButton_Homing_Execute");
            this.SimpleButton_Homing_Execute.Name = "SimpleButton_Homing_Execute";
            this.SimpleButton_Homing_Execute.Click += new System.EventHandler(this.SimpleButton_Homing_Execute_Click);
            // 
            // SimpleButton_Homing_Stop
            // 
            resources.ApplyResources(this.SimpleButton_Homing_Stop, "SimpleButton_Homing_Stop");
            this.SimpleButton_Homing_Stop.Name = "SimpleButton_Homing_Stop";
            this.SimpleButton_Homing_Stop.Click += new System.EventHandler(this.SimpleButton_Homing_Stop_Click);
            // 
            // XtraTabPage_Velocity
            // 
            this.XtraTabPage_Velocity.Controls.Add(this.TableLayoutPanel_Velocity);
            this.XtraTabPage_Velocity.Name = "XtraTabPage_Velocity";
            resources.ApplyResources(this.XtraTabPage_Velocity, "XtraTabPage_Velocity");
            // 
            // TableLayoutPanel_Velocity
            // 
            resources.ApplyResources(this.TableLayoutPanel_Velocity, "TableLayoutPanel_Velocity");
            this.TableLayoutPanel_Velocity.Controls.Add(this.SimpleButton_Velocity_Backward, 6, 0);
            this.TableLayoutPanel_Velocity.Controls.Add(this.LabelControl_Velocity_AccUnit, 5, 0);
            this.TableLayoutPanel_Velocity.Controls.Add(this.TextEdit_Velocity_Acc, 4, 0);
            this.TableLayoutPanel_Velocity.Controls.Add(this.LabelControl_Velocity_Acc, 3, 0);
            this.TableLayoutPanel_Velocity.Controls.Add(this.LabelControl_Velocity_VelUnit, 2, 0);
            this.TableLayoutPanel_Velocity.Controls.Add(this.LabelControl_Velocity_Vel, 0, 0);
            this.TableLayoutPanel_Velocity.Controls.Add(this.TextEdit_Velocity_Vel, 1, 0);
            this.TableLayoutPanel_Velocity.Controls.Add(this.SimpleButton_Velocity_Forward, 7, 0);
            this.TableLayoutPanel_Velocity.Controls.Add(this.LabelControl_Velocity_Dec, 3, 1);
            this.TableLayoutPanel_Velocity.Controls.Add(this.TextEdit_Velocity_Dec, 4, 1);
            this.TableLayoutPanel_Velocity.Controls.Add(this.LabelControl_Velocity_DecUnit, 5, 1);
            this.TableLayoutPanel_Velocity.Controls.Add(this.SimpleButton_Velocity_Stop, 6, 1);
            this.TableLayoutPanel_Velocity.Name = "TableLayoutPanel_Velocity";
            // 
            // SimpleButton_Velocity_Backward
            // 
            resources.ApplyResources(this.SimpleButton_Velocity_Backward, "SimpleButton_Velocity_Backward");
            this.SimpleButton_Velocity_Backward.Name = "SimpleButton_Velocity_Backward";
            this.SimpleButton_Velocity_Backward.Click += new System.EventHandler(this.SimpleButton_Velocity_Backward_Click);
            // 
            // LabelControl_Velocity_AccUnit
            // 
            resources.ApplyResources(this.LabelControl_Velocity_AccUnit, "LabelControl_Velocity_AccUnit");
            this.LabelControl_Velocity_AccUnit.Name = "LabelControl_Velocity_AccUnit";
            // 
            // TextEdit_Velocity_Acc
            // 
            resources.ApplyResources(this.TextEdit_Velocity_Acc, "TextEdit_Velocity_Acc");
            this.TextEdit_Velocity_Acc.Name = "TextEdit_Velocity_Acc";
            // 
            // LabelControl_Velocity_Acc
            // 
            resources.ApplyResources(this.LabelControl_Velocity_Acc, "LabelControl_Velocity_Acc");
            this.LabelControl_Velocity_Acc.Name = "LabelControl_Velocity_Acc";
            // 
            // LabelControl_Velocity_VelUnit
            // 
            resources.ApplyResources(this.LabelControl_Velocity_VelUnit, "LabelControl_Velocity_VelUnit");
            this.LabelControl_Velocity_VelUnit.Name = "LabelControl_Velocity_VelUnit";
            // 
            // LabelControl_Velocity_Vel
            // 
            resources.ApplyResources(this.LabelControl_Velocity_Vel, "LabelControl_Velocity_Vel");
            this.LabelControl_Velocity_Vel.Name = "LabelControl_Velocity_Vel";
            // 
            // TextEdit_Velocity_Vel
            // 
            resources.ApplyResources(this.TextEdit_Velocity_Vel, "TextEdit_Velocity_Vel");
            this.TextEdit_Velocity_Vel.Name = "TextEdit_Velocity_Vel";
            // 
            // SimpleButton_Velocity_Forward
            // 
            resources.ApplyResources(this.SimpleButton_Velocity_Forward, "SimpleButton_Velocity_Forward");
            this.SimpleButton_Velocity_Forward.Name = "SimpleButton_Velocity_Forward";
            this.SimpleButton_Velocity_Forward.Click += new System.EventHandler(this.SimpleButton_Velocity_Forward_Click);
            // 
            // LabelControl_Velocity_Dec
            // 
            resources.ApplyResources(this.LabelControl_Velocity_Dec, "LabelControl_Velocity_Dec");
            this.LabelControl_Velocity_Dec.Name = "LabelControl_Velocity_Dec";
            // 
            // TextEdit_Velocity_Dec
            // 
            resources.ApplyResources(this.TextEdit_Velocity_Dec, "TextEdit_Velocity_Dec");
            this.TextEdit_Velocity_Dec.Name = "TextEdit_Velocity_Dec";
            // 
            // LabelControl_Velocity_DecUnit
            // 
            resources.ApplyResources(this.LabelControl_Velocity_DecUnit, "LabelControl_Velocity_DecUnit");
            this.LabelControl_Velocity_DecUnit.Name = "LabelControl_Velocity_DecUnit";
            // 
            // SimpleButton_Velocity_Stop
            // 
            resources.ApplyResources(this.SimpleButton_Velocity_Stop, "SimpleButton_Velocity_Stop");
            this.SimpleButton_Velocity_Stop.Name = "SimpleButton_Velocity_Stop";
            this.SimpleButton_Velocity_Stop.Click += new System.EventHandler(this.SimpleButton_Velocity_Stop_Click);
            // 
            // XtraTabPage_RelativePos
            // 
            this.XtraTabPage_RelativePos.Controls.Add(this.TableLayoutPanel_Rel);
            this.XtraTabPage_RelativePos.Name = "XtraTabPage_RelativePos";
            resources.ApplyResources(this.XtraTabPage_RelativePos, "XtraTabPage_RelativePos");
            // 
            // TableLayoutPanel_Rel
            // 
            resources.ApplyResources(this.TableLayoutPanel_Rel, "TableLayoutPanel_Rel");
            this.TableLayoutPanel_Rel.Controls.Add(this.SimpleButton_Rel_Enabled, 6, 0);
            this.TableLayoutPanel_Rel.Controls.Add(this.LabelControl_Rel_AccUnit, 5, 0);
            this.TableLayoutPanel_Rel.Controls.Add(this.TextEdit_Rel_Acc, 4, 0);
            this.TableLayoutPanel_Rel.Controls.Add(this.LabelControl_Rel_Acc, 3, 0);
            this.TableLayoutPanel_Rel.Controls.Add(this.LabelControl_Rel_PosUnit, 2, 0);
            this.TableLayoutPanel_Rel.Controls.Add(this.LabelControl_Rel_Pos, 0, 0);
            this.TableLayoutPanel_Rel.Controls.Add(this.TextEdit_Rel_Pos, 1, 0);
            this.TableLayoutPanel_Rel.Controls.Add(this.LabelControl_Rel_Dec, 3, 1);
            this.TableLayoutPanel_Rel.Controls.Add(this.TextEdit_Rel_Dec, 4, 1);
            this.TableLayoutPanel_Rel.Controls.Add(this.LabelControl_Rel_DecUnit, 5, 1);
            this.TableLayoutPanel_Rel.Controls.Add(this.LabelControl_Rel_VelUnit, 1, 1);
            this.TableLayoutPanel_Rel.Controls.Add(this.TextEdit_Rel_Vel, 1, 1);
            this.TableLayoutPanel_Rel.Controls.Add(this.LabelControl_Rel_Vel, 0, 1);
            this.TableLayoutPanel_Rel.Controls.Add(this.SimpleButton_Rel_Stop, 6, 1);
            this.TableLayoutPanel_Rel.Name = "TableLayoutPanel_Rel";
            // 
            // SimpleButton_Rel_Enabled
            // 
            resources.ApplyResources(this.SimpleButton_Rel_Enabled, "SimpleButton_Rel_Enabled");
            this.SimpleButton_Rel_Enabled.Name = "SimpleButton_Rel_Enabled";
            this.SimpleButton_Rel_Enabled.Click += new System.EventHandler(this.SimpleButton_Rel_Enabled_Click);
            // 
            // LabelControl_Rel_AccUnit
            // 
            resources.ApplyResources(this.LabelControl_Rel_AccUnit, "LabelControl_Rel_AccUnit");
            this.LabelControl_Rel_AccUnit.Name = "LabelControl_Rel_AccUnit";
            // 
            // TextEdit_Rel_Acc
            // 
            resources.ApplyResources(this.TextEdit_Rel_Acc, "TextEdit_Rel_Acc");
            this.TextEdit_Rel_Acc.Name = "TextEdit_Rel_Acc";
            // 
            // LabelControl_Rel_Acc
            // 
            resources.ApplyResources(this.LabelControl_Rel_Acc, "LabelControl_Rel_Acc");
            this.LabelControl_Rel_Acc.Name = "LabelControl_Rel_Acc";
            // 
            // LabelControl_Rel_PosUnit
            // 
            resources.ApplyResources(this.LabelControl_Rel_PosUnit, "LabelControl_Rel_PosUnit");
            this.LabelControl_Rel_PosUnit.Name = "LabelControl_Rel_PosUnit";
            // 
            // LabelControl_Rel_Pos
            // 
            resources.ApplyResources(this.LabelControl_Rel_Pos, "LabelControl_Rel_Pos");
            this.LabelControl_Rel_Pos.Name = "LabelControl_Rel_Pos";
            // 
            // TextEdit_Rel_Pos
            // 
            resources.ApplyResources(this.TextEdit_Rel_Pos, "TextEdit_Rel_Pos");
            this.TextEdit_Rel_Pos.Name = "TextEdit_Rel_Pos";
            // 
            // LabelControl_Rel_Dec
            // 
            resources.ApplyResources(this.LabelControl_Rel_Dec, "LabelControl_Rel_Dec");
            this.LabelControl_Rel_Dec.Name = "LabelControl_Rel_Dec";
            // 
            // TextEdit_Rel_Dec
            // 
            resources.ApplyResources(this.TextEdit_Rel_Dec, "TextEdit_Rel_Dec");
            this.TextEdit_Rel_Dec.Name = "TextEdit_Rel_Dec";
            // 
            // LabelControl_Rel_DecUnit
            // 
            resources.ApplyResources(this.LabelControl_Rel_DecUnit, "LabelControl_Rel_DecUnit");
            this.LabelControl_Rel_DecUnit.Name = "LabelControl_Rel_DecUnit";
            // 
            // LabelControl_Rel_VelUnit
            // 
            resources.ApplyResources(this.LabelControl_Rel_VelUnit, "LabelControl_Rel_VelUnit");
            this.LabelControl_Rel_VelUnit.Name = "LabelControl_Rel_VelUnit";
            // 
            // TextEdit_Rel_Vel
            // 
            resources.ApplyResources(this.TextEdit_Rel_Vel, "TextEdit_Rel_Vel");
            this.TextEdit_Rel_Vel.Name = "TextEdit_Rel_Vel";
            // 
            // LabelControl_Rel_Vel
            // 
            resources.ApplyResources(this.LabelControl_Rel_Vel, "LabelControl_Rel_Vel");
            this.LabelControl_Rel_Vel.Name = "LabelControl_Rel_Vel";
            // 
            // SimpleButton_Rel_Stop
            // 
            resources.ApplyResources(this.SimpleButton_Rel_Stop, "SimpleButton_Rel_Stop");
            this.SimpleButton_Rel_Stop.Name = "SimpleButton_Rel_Stop";
            this.SimpleButton_Rel_Stop.Click += new System.EventHandler(this.SimpleButton_Rel_Stop_Click);
            // 
            // XtraTabPage_AbsolutePos
            // 
            this.XtraTabPage_AbsolutePos.Controls.Add(this.TableLayoutPanel_Abs);
            this.XtraTabPage_AbsolutePos.Name = "XtraTabPage_AbsolutePos";
            resources.ApplyResources(this.XtraTabPage_AbsolutePos, "XtraTabPage_AbsolutePos");
            // 
            // TableLayoutPanel_Abs
            // 
            resources.ApplyResources(this.TableLayoutPanel_Abs, "TableLayoutPanel_Abs");
            this.TableLayoutPanel_Abs.Controls.Add(this.SimpleButton_Abs_Enabled, 6, 0);
            this.TableLayoutPanel_Abs.Controls.Add(this.LabelControl_Abs_AccUnit, 5, 0);
            this.TableLayoutPanel_Abs.Controls.Add(this.TextEdit_Abs_Acc, 4, 0);
            this.TableLayoutPanel_Abs.Controls.Add(this.LabelControl_Abs_Acc, 3, 0);
            this.TableLayoutPanel_Abs.Controls.Add(this.LabelControl_Abs_PosUnit, 2, 0);
            this.TableLayoutPanel_Abs.Controls.Add(this.LabelControl_Abs_Pos, 0, 0);
            this.TableLayoutPanel_Abs.Controls.Add(this.TextEdit_Abs_Pos, 1, 0);
            this.TableLayoutPanel_Abs.Controls.Add(this.LabelControl_Abs_Dec, 3, 1);
            this.TableLayoutPanel_Abs.Controls.Add(this.TextEdit_Abs_Dec, 4, 1);
            this.TableLayoutPanel_Abs.Controls.Add(this.LabelControl_Abs_DecUnit, 5, 1);
            this.TableLayoutPanel_Abs.Controls.Add(this.LabelControl_Abs_VelUnit, 1, 1);
            this.TableLayoutPanel_Abs.Controls.Add(this.TextEdit_Abs_Vel, 1, 1);
            this.TableLayoutPanel_Abs.Controls.Add(this.LabelControl_Abs_Vel, 0, 1);
            this.TableLayoutPanel_Abs.Controls.Add(this.SimpleButton_Abs_Stop, 6, 1);
            this.TableLayoutPanel_Abs.Name = "TableLayoutPanel_Abs";
            // 
            // SimpleButton_Abs_Enabled
            // 
            resources.ApplyResources(this.SimpleButton_Abs_Enabled, "SimpleButton_Abs_Enabled");
            this.SimpleButton_Abs_Enabled.Name = "SimpleButton_Abs_Enabled";
            this.SimpleButton_Abs_Enabled.Click += new System.EventHandler(this.SimpleButton_Abs_Enabled_Click);
            // 
            // LabelControl_Abs_AccUnit
            // 
            resources.ApplyResources(this.LabelControl_Abs_AccUnit, "LabelControl_Abs_AccUnit");
            this.LabelControl_Abs_AccUnit.Name = "LabelControl_Abs_AccUnit";
            // 
            // TextEdit_Abs_Acc
            // 
            resources.ApplyResources(this.TextEdit_Abs_Acc, "TextEdit_Abs_Acc");
            this.TextEdit_Abs_Acc.Name = "TextEdit_Abs_Acc";
            // 
            // LabelControl_Abs_Acc
            // 
            resources.ApplyResources(this.LabelControl_Abs_Acc, "LabelControl_Abs_Acc");
            this.LabelControl_Abs_Acc.Name = "LabelControl_Abs_Acc";
            // 
            // LabelControl_Abs_PosUnit
            // 
            resources.ApplyResources(this.LabelControl_Abs_PosUnit, "LabelControl_Abs_PosUnit");
            this.LabelControl_Abs_PosUnit.Name = "LabelControl_Abs_PosUnit";
            // 
            // LabelControl_Abs_Pos
            // 
            resources.ApplyResources(this.LabelControl_Abs_Pos, "LabelControl_Abs_Pos");
            this.LabelControl_Abs_Pos.Name = "LabelControl_Abs_Pos";
            // 
            // TextEdit_Abs_Pos
            // 
            resources.ApplyResources(this.TextEdit_Abs_Pos, "TextEdit_Abs_Pos");
            this.TextEdit_Abs_Pos.Name = "TextEdit_Abs_Pos";
            // 
            // LabelControl_Abs_Dec
            // 
            resources.ApplyResources(this.LabelControl_Abs_Dec, "LabelControl_Abs_Dec");
            this.LabelControl_Abs_Dec.Name = "LabelControl_Abs_Dec";
            // 
            // TextEdit_Abs_Dec
            // 
            resources.ApplyResources(this.TextEdit_Abs_Dec, "TextEdit_Abs_Dec");
            this.TextEdit_Abs_Dec.Name = "TextEdit_Abs_Dec";
            // 
            // LabelControl_Abs_DecUnit
            // 
            resources.ApplyResources(this.LabelControl_Abs_DecUnit, "LabelControl_Abs_DecUnit");
            this.LabelControl_Abs_DecUnit.Name = "LabelControl_Abs_DecUnit";
            // 
            // LabelControl_Abs_VelUnit
            // 
            resources.ApplyResources(this.LabelControl_Abs_VelUnit, "LabelControl_Abs_VelUnit");
            this.LabelControl_Abs_VelUnit.Name = "LabelControl_Abs_VelUnit";
            // 
            // TextEdit_Abs_Vel
            // 
            resources.ApplyResources(this.TextEdit_Abs_Vel, "TextEdit_Abs_Vel");
            this.TextEdit_Abs_Vel.Name = "TextEdit_Abs_Vel";
            // 
            // LabelControl_Abs_Vel
            // 
            resources.ApplyResources(this.LabelControl_Abs_Vel, "LabelControl_Abs_Vel");
            this.LabelControl_Abs_Vel.Name = "LabelControl_Abs_Vel";
            // 
            // SimpleButton_Abs_Stop
            // 
            resources.ApplyResources(this.SimpleButton_Abs_Stop, "SimpleButton_Abs_Stop");
            this.SimpleButton_Abs_Stop.Name = "SimpleButton_Abs_Stop";
            this.SimpleButton_Abs_Stop.Click += new System.EventHandler(this.SimpleButton_Abs_Stop_Click);
            // 
            // TableLayoutPanel_Fetch
            // 
            resources.ApplyResources(this.TableLayoutPanel_Fetch, "TableLayoutPanel_Fetch");
            this.TableLayoutPanel_Fetch.Controls.Add(this.ComboBoxEdit_TestMode, 2, 1);
            this.TableLayoutPanel_Fetch.Controls.Add(this.LabelControl_Fetch, 0, 0);
            this.TableLayoutPanel_Fetch.Controls.Add(this.LabelControl_AxisServoOnOff, 1, 0);
            this.TableLayoutPanel_Fetch.Controls.Add(this.LabelControl_TestMode, 2, 0);
            this.TableLayoutPanel_Fetch.Controls.Add(this.SimpleButton_ServoOnOff, 1, 1);
            this.TableLayoutPanel_Fetch.Controls.Add(this.SimpleButton_Fetch, 0, 1);
            this.TableLayoutPanel_Fetch.Name = "TableLayoutPanel_Fetch";
            this.TableLayoutPanel_Fetch.Paint += new System.Windows.Forms.PaintEventHandler(this.TableLayoutPanel_Fetch_Paint);
            // 
            // ComboBoxEdit_TestMode
            // 
            resources.ApplyResources(this.ComboBoxEdit_TestMode, "ComboBoxEdit_TestMode");
            this.ComboBoxEdit_TestMode.Name = "ComboBoxEdit_TestMode";
            this.ComboBoxEdit_TestMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBoxEdit_TestMode.Properties.Buttons"))))});
            this.ComboBoxEdit_TestMode.Properties.Items.AddRange(new object[] {
            resources.GetString("ComboBoxEdit_TestMode.Properties.Items"),
            resources.GetString("ComboBoxEdit_TestMode.Properties.Items1"),
            resources.GetString("ComboBoxEdit_TestMode.Properties.Items2"),
            resources.GetString("ComboBoxEdit_TestMode.Properties.Items3"),
            resources.GetString("ComboBoxEdit_TestMode.Properties.Items4")});
            this.ComboBoxEdit_TestMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.ComboBoxEdit_TestMode.SelectedIndexChanged += new System.EventHandler(this.ComboBoxEdit_TestMode_SelectedIndexChanged);
            // 
            // LabelControl_Fetch
            // 
            resources.ApplyResources(this.LabelControl_Fetch, "LabelControl_Fetch");
            this.LabelControl_Fetch.Name = "LabelControl_Fetch";
            // 
            // LabelControl_AxisServoOnOff
            // 
            resources.ApplyResources(this.LabelControl_AxisServoOnOff, "LabelControl_AxisServoOnOff");
            this.LabelControl_AxisServoOnOff.Name = "LabelControl_AxisServoOnOff";
            // 
            // LabelControl_TestMode
            // 
            resources.ApplyResources(this.LabelControl_TestMode, "LabelControl_TestMode");
            this.LabelControl_TestMode.Name = "LabelControl_TestMode";
            // 
            // SimpleButton_ServoOnOff
            // 
            resources.ApplyResources(this.SimpleButton_ServoOnOff, "SimpleButton_ServoOnOff");
            this.SimpleButton_ServoOnOff.Name = "SimpleButton_ServoOnOff";
            this.SimpleButton_ServoOnOff.Click += new System.EventHandler(this.SimpleButton_ServoOnOff_Click);
            // 
            // SimpleButton_Fetch
            // 
            resources.ApplyResources(this.SimpleButton_Fetch, "SimpleButton_Fetch");
            this.SimpleButton_Fetch.Name = "SimpleButton_Fetch";
            this.SimpleButton_Fetch.Click += new System.EventHandler(this.SimpleButton_Fetch_Click);
            // 
            // separatorControl1
            // 
            resources.ApplyResources(this.separatorControl1, "separatorControl1");
            this.separatorControl1.LineColor = System.Drawing.Color.LightGray;
            this.separatorControl1.LineThickness = 10;
            this.separatorControl1.Name = "separatorControl1";
            // 
            // SimpleButton_ClearAllAxisErrorLog
            // 
            resources.ApplyResources(this.SimpleButton_ClearAllAxisErrorLog, "SimpleButton_ClearAllAxisErrorLog");
            this.SimpleButton_ClearAllAxisErrorLog.Name = "SimpleButton_ClearAllAxisErrorLog";
            this.SimpleButton_ClearAllAxisErrorLog.Click += new System.EventHandler(this.SimpleButton_ClearAllAxisErrorLog_Click);
            // 
            // XtraUserControl_AxisMonitorTestRunBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TableLayoutPanel_Form);
            this.Name = "XtraUserControl_AxisMonitorTestRunBase";
            this.TableLayoutPanel_Form.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_TestRun)).EndInit();
            this.GroupControl_TestRun.ResumeLayout(false);
            this.TableLayoutPanel_TestRun.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.XtraTabControl_TabPages)).EndInit();
            this.XtraTabControl_TabPages.ResumeLayout(false);
            this.XtraTabPage_Jog.ResumeLayout(false);
            this.TableLayoutPanel_Jog.ResumeLayout(false);
            this.TableLayoutPanel_Jog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Jog_Acc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Jog_Vel.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Jog_Dec.Properties)).EndInit();
            this.XtraTabPage_Homing.ResumeLayout(false);
            this.TableLayoutPanel_Homing.ResumeLayout(false);
            this.TableLayoutPanel_Homing.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Homing_Mode.Properties)).EndInit();
            this.XtraTabPage_Velocity.ResumeLayout(false);
            this.TableLayoutPanel_Velocity.ResumeLayout(false);
            this.TableLayoutPanel_Velocity.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity_Acc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity_Vel.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity_Dec.Properties)).EndInit();
            this.XtraTabPage_RelativePos.ResumeLayout(false);
            this.TableLayoutPanel_Rel.ResumeLayout(false);
            this.TableLayoutPanel_Rel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Rel_Acc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Rel_Pos.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Rel_Dec.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Rel_Vel.Properties)).EndInit();
            this.XtraTabPage_AbsolutePos.ResumeLayout(false);
            this.TableLayoutPanel_Abs.ResumeLayout(false);
            this.TableLayoutPanel_Abs.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Abs_Acc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Abs_Pos.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Abs_Dec.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Abs_Vel.Properties)).EndInit();
            this.TableLayoutPanel_Fetch.ResumeLayout(false);
            this.TableLayoutPanel_Fetch.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_TestMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.separatorControl1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_Form;
        private DevExpress.XtraEditors.GroupControl GroupControl_TestRun;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_TestRun;
        private DevExpress.XtraTab.XtraTabControl XtraTabControl_TabPages;
        private DevExpress.XtraTab.XtraTabPage XtraTabPage_Jog;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_Jog;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Jog_Backward;
        private DevExpress.XtraEditors.LabelControl LabelControl_Jog_AccUnit;
        private DevExpress.XtraEditors.TextEdit TextEdit_Jog_Acc;
        private DevExpress.XtraEditors.LabelControl LabelControl_Jog_Acc;
        private DevExpress.XtraEditors.LabelControl LabelControl_Jog_Vel;
        private DevExpress.XtraEditors.TextEdit TextEdit_Jog_Vel;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Jog_Forward;
        private DevExpress.XtraEditors.LabelControl LabelControl_Jog_Dec;
        private DevExpress.XtraEditors.TextEdit TextEdit_Jog_Dec;
        private DevExpress.XtraEditors.LabelControl LabelControl_Jog_DecUnit;
        private DevExpress.XtraEditors.LabelControl LabelControl_Jog_VelUnit;
        private DevExpress.XtraTab.XtraTabPage XtraTabPage_Homing;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_Homing;
        private DevExpress.XtraEditors.LabelControl LabelControl_Homing_State;
        private DevExpress.XtraEditors.LabelControl LabelControl_Homing_StateDisplay;
        private DevExpress.XtraEditors.LabelControl LabelControl_Homing_Mode;
        private DevExpress.XtraEditors.TextEdit TextEdit_Homing_Mode;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Homing_Execute;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Homing_Stop;
        private DevExpress.XtraTab.XtraTabPage XtraTabPage_Velocity;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_Velocity;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Velocity_Backward;
        private DevExpress.XtraEditors.LabelControl LabelControl_Velocity_AccUnit;
        private DevExpress.XtraEditors.TextEdit TextEdit_Velocity_Acc;
        private DevExpress.XtraEditors.LabelControl LabelControl_Velocity_Acc;
        private DevExpress.XtraEditors.LabelControl LabelControl_Velocity_VelUnit;
        private DevExpress.XtraEditors.LabelControl LabelControl_Velocity_Vel;
        private DevExpress.XtraEditors.TextEdit TextEdit_Velocity_Vel;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Velocity_Forward;
        private DevExpress.XtraEditors.LabelControl LabelControl_Velocity_Dec;
        private DevExpress.XtraEditors.TextEdit TextEdit_Velocity_Dec;
        private DevExpress.XtraEditors.LabelControl LabelControl_Velocity_DecUnit;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Velocity_Stop;
        private DevExpress.XtraTab.XtraTabPage XtraTabPage_RelativePos;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_Rel;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Rel_Enabled;
        private DevExpress.XtraEditors.LabelControl LabelControl_Rel_AccUnit;
        private DevExpress.XtraEditors.TextEdit TextEdit_Rel_Acc;
        private DevExpress.XtraEditors.LabelControl LabelControl_Rel_Acc;
        private DevExpress.XtraEditors.LabelControl LabelControl_Rel_PosUnit;
        private DevExpress.XtraEditors.LabelControl LabelControl_Rel_Pos;
        private DevExpress.XtraEditors.TextEdit TextEdit_Rel_Pos;
        private DevExpress.XtraEditors.LabelControl LabelControl_Rel_Dec;
        private DevExpress.XtraEditors.TextEdit TextEdit_Rel_Dec;
        private DevExpress.XtraEditors.LabelControl LabelControl_Rel_DecUnit;
        private DevExpress.XtraEditors.LabelControl LabelControl_Rel_VelUnit;
        private DevExpress.XtraEditors.TextEdit TextEdit_Rel_Vel;
        private DevExpress.XtraEditors.LabelControl LabelControl_Rel_Vel;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Rel_Stop;
        private DevExpress.XtraTab.XtraTabPage XtraTabPage_AbsolutePos;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_Abs;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Abs_Enabled;
        private DevExpress.XtraEditors.LabelControl LabelControl_Abs_AccUnit;
        private DevExpress.XtraEditors.TextEdit TextEdit_Abs_Acc;
        private DevExpress.XtraEditors.LabelControl LabelControl_Abs_Acc;
        private DevExpress.XtraEditors.LabelControl LabelControl_Abs_PosUnit;
        private DevExpress.XtraEditors.LabelControl LabelControl_Abs_Pos;
        private DevExpress.XtraEditors.TextEdit TextEdit_Abs_Pos;
        private DevExpress.XtraEditors.LabelControl LabelControl_Abs_Dec;
        private DevExpress.XtraEditors.TextEdit TextEdit_Abs_Dec;
        private DevExpress.XtraEditors.LabelControl LabelControl_Abs_DecUnit;
        private DevExpress.XtraEditors.LabelControl LabelControl_Abs_VelUnit;
        private DevExpress.XtraEditors.TextEdit TextEdit_Abs_Vel;
        private DevExpress.XtraEditors.LabelControl LabelControl_Abs_Vel;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Abs_Stop;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_Fetch;
        private DevExpress.XtraEditors.ComboBoxEdit ComboBoxEdit_TestMode;
        private DevExpress.XtraEditors.LabelControl LabelControl_Fetch;
        private DevExpress.XtraEditors.LabelControl LabelControl_AxisServoOnOff;
        private DevExpress.XtraEditors.LabelControl LabelControl_TestMode;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_ServoOnOff;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Fetch;
        private DevExpress.XtraEditors.SeparatorControl separatorControl1;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_ClearAllAxisErrorLog;
    }
}
