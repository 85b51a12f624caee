namespace PelreLin.Component.Motion.Axis.UI
{
    partial class XtraUserControl_TransmissionMechanismSetting
    {
        /// <summary> 
        /// 设计器必需的变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_TransmissionMechanismSetting));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_MachineParameter = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Pitch = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Diameter = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Unit2 = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Diameter = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Unit1 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_unitM = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_unitN = new DevExpress.XtraEditors.LabelControl();
            this.textEdit_M = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_N = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_M = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_N = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_GearRatio = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SimpleButton_ServoGearRatio = new DevExpress.XtraEditors.SimpleButton();
            this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.GroupControl_ServoGearRatio = new DevExpress.XtraEditors.GroupControl();
            this.GroupControl_Setting = new DevExpress.XtraEditors.GroupControl();
            this.LabelControl_MachanismType = new DevExpress.XtraEditors.LabelControl();
            this.ComboBoxEdit_MachanismType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.dxErrorProvider_MachineParameter = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_GearBoxOutput = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_GearBoxInput = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Pitch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Diameter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_M.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_N.Properties)).BeginInit();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_ServoGearRatio)).BeginInit();
            this.GroupControl_ServoGearRatio.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting)).BeginInit();
            this.GroupControl_Setting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_MachanismType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_MachineParameter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_GearBoxOutput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_GearBoxInput)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_MachineParameter, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_Pitch, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_Diameter, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_Unit2, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_Diameter, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_Unit1, 3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // LabelControl_MachineParameter
            // 
            resources.ApplyResources(this.LabelControl_MachineParameter, "LabelControl_MachineParameter");
            this.LabelControl_MachineParameter.Name = "LabelControl_MachineParameter";
            // 
            // TextEdit_Pitch
            // 
            resources.ApplyResources(this.TextEdit_Pitch, "TextEdit_Pitch");
            this.TextEdit_Pitch.Name = "TextEdit_Pitch";
            this.TextEdit_Pitch.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_Diameter
            // 
            resources.ApplyResources(this.LabelControl_Diameter, "LabelControl_Diameter");
            this.LabelControl_Diameter.Name = "LabelControl_Diameter";
            // 
            // LabelControl_Unit2
            // 
            resources.ApplyResources(this.LabelControl_Unit2, "LabelControl_Unit2");
            this.LabelControl_Unit2.Name = "LabelControl_Unit2";
            // 
            // TextEdit_Diameter
            // 
            resources.ApplyResources(this.TextEdit_Diameter, "TextEdit_Diameter");
            this.TextEdit_Diameter.Name = "TextEdit_Diameter";
            this.TextEdit_Diameter.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_Unit1
            // 
            resources.ApplyResources(this.LabelControl_Unit1, "LabelControl_Unit1");
            this.LabelControl_Unit1.Name = "LabelControl_Unit1";
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.labelControl3);
            this.panelControl1.Controls.Add(this.labelControl2);
            this.panelControl1.Controls.Add(this.LabelControl_unitM);
            this.panelControl1.Controls.Add(this.LabelControl_unitN);
            this.panelControl1.Controls.Add(this.textEdit_M);
            this.panelControl1.Controls.Add(this.textEdit_N);
            this.panelControl1.Controls.Add(this.LabelControl_M);
            this.panelControl1.Controls.Add(this.LabelControl_N);
            this.panelControl1.Controls.Add(this.LabelControl_GearRatio);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // labelControl3
            // 
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.LineLocation = DevExpress.XtraEditors.LineLocation.Center;
            this.labelControl3.LineOrientation = DevExpress.XtraEditors.LabelLineOrientation.Vertical;
            this.labelControl3.LineVisible = true;
            this.labelControl3.Name = "labelControl3";
            // 
            // labelControl2
            // 
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.LineLocation = DevExpress.XtraEditors.LineLocation.Center;
            this.labelControl2.LineOrientation = DevExpress.XtraEditors.LabelLineOrientation.Vertical;
            this.labelControl2.LineVisible = true;
            this.labelControl2.Name = "labelControl2";
            // 
            // LabelControl_unitM
            // 
            resources.ApplyResources(this.LabelControl_unitM, "LabelControl_unitM");
            this.LabelControl_unitM.Name = "LabelControl_unitM";
            // 
            // LabelControl_unitN
            // 
            resources.ApplyResources(this.LabelControl_unitN, "LabelControl_unitN");
            this.LabelControl_unitN.Name = "LabelControl_unitN";
            // 
            // textEdit_M
            // 
            resources.ApplyResources(this.textEdit_M, "textEdit_M");
            this.textEdit_M.Name = "textEdit_M";
            this.textEdit_M.Properties.ValidateOnEnterKey = true;
            // 
            // textEdit_N
            // 
            resources.ApplyResources(this.textEdit_N, "textEdit_N");
            this.textEdit_N.Name = "textEdit_N";
            this.textEdit_N.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_M
            // 
            resources.ApplyResources(this.LabelControl_M, "LabelControl_M");
            this.LabelControl_M.Name = "LabelControl_M";
            // 
            // LabelControl_N
            // 
            resources.ApplyResources(this.LabelControl_N, "LabelControl_N");
            this.LabelControl_N.Name = "LabelControl_N";
            // 
            // LabelControl_GearRatio
            // 
            resources.ApplyResources(this.LabelControl_GearRatio, "LabelControl_GearRatio");
            this.LabelControl_GearRatio.Name = "LabelControl_GearRatio";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel2, 3, 0);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_MachanismType, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.ComboBoxEdit_MachanismType, 1, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel4.SetColumnSpan(this.tableLayoutPanel3, 2);
            this.tableLayoutPanel3.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // panel1
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.SimpleButton_ServoGearRatio);
            this.panel1.Controls.Add(this.pictureEdit1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // SimpleButton_ServoGearRatio
            // 
            this.SimpleButton_ServoGearRatio.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.SimpleButton_ServoGearRatio.LookAndFeel.UseDefaultLookAndFeel = false;
            this.SimpleButton_ServoGearRatio.Appearance.Options.UseTextOptions = true;
            this.SimpleButton_ServoGearRatio.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.SimpleButton_ServoGearRatio.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.SimpleButton_ServoGearRatio.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.TopLeft;
            resources.ApplyResources(this.SimpleButton_ServoGearRatio, "SimpleButton_ServoGearRatio");
            this.SimpleButton_ServoGearRatio.Name = "SimpleButton_ServoGearRatio";
            // 
            // pictureEdit1
            // 
            resources.ApplyResources(this.pictureEdit1, "pictureEdit1");
            this.pictureEdit1.Name = "pictureEdit1";
            this.pictureEdit1.Properties.AllowFocused = false;
            this.pictureEdit1.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.pictureEdit1.Properties.Appearance.Options.UseBackColor = true;
            this.pictureEdit1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pictureEdit1.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            this.pictureEdit1.Properties.ShowMenu = false;
            this.pictureEdit1.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.GroupControl_ServoGearRatio, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.GroupControl_Setting, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel4.SetRowSpan(this.tableLayoutPanel2, 2);
            // 
            // GroupControl_ServoGearRatio
            // 
            this.GroupControl_ServoGearRatio.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.GroupControl_ServoGearRatio, "GroupControl_ServoGearRatio");
            this.GroupControl_ServoGearRatio.Name = "GroupControl_ServoGearRatio";
            // 
            // GroupControl_Setting
            // 
            this.GroupControl_Setting.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.GroupControl_Setting, "GroupControl_Setting");
            this.GroupControl_Setting.Name = "GroupControl_Setting";
            // 
            // LabelControl_MachanismType
            // 
            resources.ApplyResources(this.LabelControl_MachanismType, "LabelControl_MachanismType");
            this.LabelControl_MachanismType.Name = "LabelControl_MachanismType";
            // 
            // ComboBoxEdit_MachanismType
            // 
            resources.ApplyResources(this.ComboBoxEdit_MachanismType, "ComboBoxEdit_MachanismType");
            this.ComboBoxEdit_MachanismType.Name = "ComboBoxEdit_MachanismType";
            this.ComboBoxEdit_MachanismType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBoxEdit_MachanismType.Properties.Buttons"))))});
            this.ComboBoxEdit_MachanismType.Properties.Items.AddRange(new object[] {
            resources.GetString("ComboBoxEdit_MachanismType.Properties.Items"),
            resources.GetString("ComboBoxEdit_MachanismType.Properties.Items1"),
            resources.GetString("ComboBoxEdit_MachanismType.Properties.Items2")});
            this.ComboBoxEdit_MachanismType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // dxErrorProvider_MachineParameter
            // 
            this.dxErrorProvider_MachineParameter.ContainerControl = this;
            // 
            // dxErrorProvider_GearBoxOutput
            // 
            this.dxErrorProvider_GearBoxOutput.ContainerControl = this;
            // 
            // dxErrorProvider_GearBoxInput
            // 
            this.dxErrorProvider_GearBoxInput.ContainerControl = this;
            // 
            // XtraUserControl_TransmissionMechanismSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel4);
            this.Name = "XtraUserControl_TransmissionMechanismSetting";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Pitch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Diameter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_M.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_N.Properties)).EndInit();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_ServoGearRatio)).EndInit();
            this.GroupControl_ServoGearRatio.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting)).EndInit();
            this.GroupControl_Setting.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_MachanismType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_MachineParameter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_GearBoxOutput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_GearBoxInput)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.LabelControl LabelControl_MachanismType;
        private DevExpress.XtraEditors.ComboBoxEdit ComboBoxEdit_MachanismType;
        private DevExpress.XtraEditors.LabelControl LabelControl_MachineParameter;
        private DevExpress.XtraEditors.TextEdit TextEdit_Pitch;
        private DevExpress.XtraEditors.LabelControl LabelControl_Unit1;
        private DevExpress.XtraEditors.LabelControl LabelControl_Diameter;
        private DevExpress.XtraEditors.TextEdit TextEdit_Diameter;
        private DevExpress.XtraEditors.LabelControl LabelControl_Unit2;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl LabelControl_unitM;
        private DevExpress.XtraEditors.LabelControl LabelControl_unitN;
        private DevExpress.XtraEditors.TextEdit textEdit_M;
        private DevExpress.XtraEditors.TextEdit textEdit_N;
        private DevExpress.XtraEditors.LabelControl LabelControl_M;
        private DevExpress.XtraEditors.LabelControl LabelControl_N;
        private DevExpress.XtraEditors.LabelControl LabelControl_GearRatio;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_MachineParameter;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_GearBoxOutput;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_GearBoxInput;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_ServoGearRatio;
        private DevExpress.XtraEditors.PictureEdit pictureEdit1;
        private DevExpress.XtraEditors.GroupControl GroupControl_ServoGearRatio;
        private DevExpress.XtraEditors.GroupControl GroupControl_Setting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Panel panel1;
    }
}
