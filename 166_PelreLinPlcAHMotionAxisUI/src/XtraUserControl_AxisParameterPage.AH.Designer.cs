namespace PelreLin.Plc.AH.Motion.Axis.UI
{
    public class XtraUserControl_AxisParameterPage_AH : Component.Common.UI.XtraUserControlBase
    {
        private DevExpress.XtraEditors.XtraUserControl _basicPage;
        private DevExpress.XtraEditors.XtraUserControl _motionParameterPage;
        private DevExpress.XtraEditors.XtraUserControl _homingPage;
        private DevExpress.XtraEditors.XtraUserControl _parameterSettingPage;

        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private PelreLin.Component.Common.UI.ControlsEx.DXtraTabControl xtraTabControl_AxisServo;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_BasicSetting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_BasicSetting;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_MotionParameters;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_MotionParameter;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_Homing;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Homing;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_ParameterSetting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_ParameterSetting;

        public XtraUserControl_AxisParameterPage_AH()
        {
            InitializeComponent();
            tableLayoutPanel1.AutoScroll = true;
            tableLayoutPanel1.AutoScrollMinSize = new System.Drawing.Size(tableLayoutPanel1.Width - 20, tableLayoutPanel1.Height + 150);
        }

        protected override void BindingControls()
        {
            if (_VModelPtr == null)
                return;

            var vModel = (ViewModel.ViewModel_XtraUserControl_AxisParameterPage_AH)_VModelPtr;

            Text = vModel.IdentifierName;

            if (vModel.AxisType == Model.AxisPropertiesAH.SingleAxisType.Not_Set || vModel.AxisType == Model.AxisPropertiesAH.SingleAxisType.AH)
            {
                var xtraUserControl = new XtraUserControl_ServoPage { Dock = System.Windows.Forms.DockStyle.Fill };
                tableLayoutPanel_BasicSetting.Controls.Add(xtraUserControl);
                xtraUserControl.SetModel(vModel.VModel_XtraUserControl_ServoPage);
                _basicPage = xtraUserControl;

                var xtraUserControlParameter = new Component.Motion.Axis.UI.XtraUserControl_ParameterSetting();
                xtraUserControlParameter.SetModel(vModel.VModel_XtraUserControl_ParameterSetting);
                tableLayoutPanel_ParameterSetting.Controls.Add(xtraUserControlParameter);
                _parameterSettingPage = xtraUserControlParameter;
            }
            else if (vModel.AxisType == Model.AxisPropertiesAH.SingleAxisType.IntEncoder)
            {
                var xtraUserControlInternalEnc = new XtraUserControl_InternalEncoderPage { Dock = System.Windows.Forms.DockStyle.Fill };
                tableLayoutPanel_BasicSetting.Controls.Add(xtraUserControlInternalEnc);
                xtraUserControlInternalEnc.SetModel(vModel.VModel_XtraUserControl_InternalEncoderPage);
                _basicPage = xtraUserControlInternalEnc;

                xtraTabPage_MotionParameters.PageVisible = false;
                xtraTabPage_Homing.PageVisible = false;
                xtraTabPage_ParameterSetting.PageVisible = false;
            }
            else if (vModel.AxisType == Model.AxisPropertiesAH.SingleAxisType.CommEncoder)
            {
                var xtraUserControlCommEncoder = new XtraUserControl_CommunicationEncodePage { Dock = System.Windows.Forms.DockStyle.Fill };
                tableLayoutPanel_BasicSetting.Controls.Add(xtraUserControlCommEncoder);
                xtraUserControlCommEncoder.SetModel(vModel.VModel_XtraUserControl_CommunicationEncodePage);
                _basicPage = xtraUserControlCommEncoder;

                xtraTabPage_MotionParameters.PageVisible = false;
                xtraTabPage_Homing.PageVisible = false;
                xtraTabPage_ParameterSetting.PageVisible = false;
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_AxisParameterPage_AH));
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            xtraTabControl_AxisServo = new Component.Common.UI.ControlsEx.DXtraTabControl();
            xtraTabPage_BasicSetting = new DevExpress.XtraTab.XtraTabPage();
            tableLayoutPanel_BasicSetting = new System.Windows.Forms.TableLayoutPanel();
            xtraTabPage_MotionParameters = new DevExpress.XtraTab.XtraTabPage();
            tableLayoutPanel_MotionParameter = new System.Windows.Forms.TableLayoutPanel();
            xtraTabPage_Homing = new DevExpress.XtraTab.XtraTabPage();
            tableLayoutPanel_Homing = new System.Windows.Forms.TableLayoutPanel();
            xtraTabPage_ParameterSetting = new DevExpress.XtraTab.XtraTabPage();
            tableLayoutPanel_ParameterSetting = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(xtraTabControl_AxisServo)).BeginInit();
            xtraTabControl_AxisServo.SuspendLayout();
            xtraTabPage_BasicSetting.SuspendLayout();
            xtraTabPage_MotionParameters.SuspendLayout();
            xtraTabPage_Homing.SuspendLayout();
            xtraTabPage_ParameterSetting.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(xtraTabControl_AxisServo, 0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // xtraTabControl_AxisServo
            // 
            resources.ApplyResources(xtraTabControl_AxisServo, "xtraTabControl_AxisServo");
            xtraTabControl_AxisServo.Name = "xtraTabControl_AxisServo";
            xtraTabControl_AxisServo.SelectedTabPage = xtraTabPage_BasicSetting;
            xtraTabControl_AxisServo.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { xtraTabPage_BasicSetting, xtraTabPage_MotionParameters, xtraTabPage_Homing, xtraTabPage_ParameterSetting });
            // 
            // xtraTabPage_BasicSetting
            // 
            xtraTabPage_BasicSetting.Controls.Add(tableLayoutPanel_BasicSetting);
            xtraTabPage_BasicSetting.Name = "xtraTabPage_BasicSetting";
            resources.ApplyResources(xtraTabPage_BasicSetting, "xtraTabPage_BasicSetting");
            // 
            // tableLayoutPanel_BasicSetting
            // 
            resources.ApplyResources(tableLayoutPanel_BasicSetting, "tableLayoutPanel_BasicSetting");
            tableLayoutPanel_BasicSetting.Name = "tableLayoutPanel_BasicSetting";
            // 
            // xtraTabPage_MotionParameters
            // 
            xtraTabPage_MotionParameters.Controls.Add(tableLayoutPanel_MotionParameter);
            xtraTabPage_MotionParameters.Name = "xtraTabPage_MotionParameters";
            resources.ApplyResources(xtraTabPage_MotionParameters, "xtraTabPage_MotionParameters");
            // 
            // tableLayoutPanel_MotionParameter
            // 
            resources.ApplyResources(tableLayoutPanel_MotionParameter, "tableLayoutPanel_MotionParameter");
            tableLayoutPanel_MotionParameter.Name = "tableLayoutPanel_MotionParameter";
            // 
            // xtraTabPage_Homing
            // 
            xtraTabPage_Homing.Controls.Add(tableLayoutPanel_Homing);
            xtraTabPage_Homing.Name = "xtraTabPage_Homing";
            resources.ApplyResources(xtraTabPage_Homing, "xtraTabPage_Homing");
            // 
            // tableLayoutPanel_Homing
            // 
            resources.ApplyResources(tableLayoutPanel_Homing, "tableLayoutPanel_Homing");
            tableLayoutPanel_Homing.Name = "tableLayoutPanel_Homing";
            // 
            // xtraTabPage_ParameterSetting
            // 
            xtraTabPage_ParameterSetting.Controls.Add(tableLayoutPanel_ParameterSetting);
            xtraTabPage_ParameterSetting.Name = "xtraTabPage_ParameterSetting";
            resources.ApplyResources(xtraTabPage_ParameterSetting, "xtraTabPage_ParameterSetting");
            // 
            // tableLayoutPanel_ParameterSetting
            // 
            resources.ApplyResources(tableLayoutPanel_ParameterSetting, "tableLayoutPanel_ParameterSetting");
            tableLayoutPanel_ParameterSetting.Name = "tableLayoutPanel_ParameterSetting";
            // 
            // XtraUserControl_AxisParameterPage_AH
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "XtraUserControl_AxisParameterPage_AH";
            tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(xtraTabControl_AxisServo)).EndInit();
            xtraTabControl_AxisServo.ResumeLayout(false);
            xtraTabPage_BasicSetting.ResumeLayout(false);
            xtraTabPage_MotionParameters.ResumeLayout(false);
            xtraTabPage_Homing.ResumeLayout(false);
            xtraTabPage_ParameterSetting.ResumeLayout(false);
            ResumeLayout(false);

        }
    }
}
