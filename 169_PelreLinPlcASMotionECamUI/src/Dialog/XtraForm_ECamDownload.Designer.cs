using System;
using PelreLin.Component.Common.UI;

namespace PelreLin.Plc.AS.Motion.ECam.UI.Dialog
{
    public class XtraForm_ECamDownload : DevExpress.XtraEditors.XtraForm
    {
        #region Components propertype

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Disposing propertype

        /// <summary>
        /// Clean up any resources being used.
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

        #endregion
        #region Declar
        /// <summary>
        /// FR起始位置
        /// </summary>
        private DevExpress.XtraEditors.TextEdit maskEdit_FRStart;
        /// <summary>
        /// FR结束位置
        /// </summary>
        private DevExpress.XtraEditors.TextEdit textEdit_FREnd;
        /// <summary>
        /// 伺服起始位置
        /// </summary>
        private DevExpress.XtraEditors.TextEdit maskEdit_ServoStart;
        /// <summary>
        /// 伺服结束位置
        /// </summary>
        private DevExpress.XtraEditors.TextEdit textEdit_ServoEnd;

        /// <summary>
        /// ViewModel
        /// </summary>
        private ViewModel.ViewModel_XtraForm_ECamDownloadAS VModel;

        /// <summary>
        /// 操作提示
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// 右下方
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        /// <summary>
        /// 传输请求
        /// </summary>
        private DevExpress.XtraEditors.GroupControl groupControl_DataTrans;
        /// <summary>
        /// 伺服/FR
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        /// <summary>
        /// FR Setting，start&end
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        /// <summary>
        /// FR起始位置
        /// </summary>
        private DevExpress.XtraEditors.LabelControl labelControl_FRStart;
        /// <summary>
        /// FR结束位置
        /// </summary>
        private DevExpress.XtraEditors.LabelControl labelControl_FREnd;
        /// <summary>
        /// FR checkbox
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit radioEdit_FR;
        /// <summary>
        /// Servo checkbox
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit radioEdit_Servo;
        /// <summary>
        /// Servo Setting，servoNum，start&end，synsToPLC
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        /// <summary>
        /// Servo伺服索引号
        /// </summary>
        private DevExpress.XtraEditors.LabelControl labelControl_ServoNum;
        /// <summary>
        /// 伺服起始位置
        /// </summary>
        private DevExpress.XtraEditors.LabelControl labelControl_ServoStart;
        /// <summary>
        /// 伺服结束位置
        /// </summary>
        private DevExpress.XtraEditors.LabelControl labelControl_ServoEnd;
        /// <summary>
        /// 同步到PLC
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit checkEdit_SyncToPLC;
        /// <summary>
        /// Row area，ECAMAreaNum.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        /// <summary>
        /// ECAM Area Num.
        /// </summary>
        private DevExpress.XtraEditors.LabelControl labelControl_ECamAreaNum;
        /// <summary>
        /// ECAM Area 编号值
        /// </summary>
        private DevExpress.XtraEditors.TextEdit textEdit_ECamAreaNum;
        /// <summary>
        /// 传输按钮
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton simpleButton_Transfer;
        /// <summary>
        /// 取消按钮
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton simpleButton_Cancel;
        /// <summary>
        /// 伺服编号选择
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_ServoNum;
        /// <summary>
        /// FR行检查
        /// </summary>
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_FR;
        /// <summary>
        /// Servo
        /// </summary>
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_Servo;
        /// <summary>
        /// Trans area check
        /// </summary>
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_TransArea;

        #endregion

        #region Constuct

        /// <param name="vModel">ViewModel</param>
        internal XtraForm_ECamDownload(ViewModel.ViewModel_XtraForm_ECamDownloadAS vModel)
        {
            this.VModel = vModel;
            InitializeComponent();
            this.DoubleBuffered = true;//消除闪烁
            BindingObject();
        }

        #endregion

        #region Method Implemeted
        /// 鉴于ViewModel里已经实现UI和Model交互，且IsClosed()主窗口特殊逻辑，所以不做窗体关闭时执行Model的Close()方法
        public void BindingObject()
        {
            ViewModel.ViewModel_XtraForm_ECamDownloadAS vModel = this.VModel;
            this.DataBindings.Add("Text", vModel, "FormCaption");

            if (vModel.VM_RadioEditFR != null)
            {
                vModel.VM_RadioEditFR.BindingCheckBoxEditor(radioEdit_FR);
            }
            if (vModel.VM_RadioEditServo != null)
            {
                vModel.VM_RadioEditServo.BindingCheckBoxEditor(radioEdit_Servo);
            }

            if (vModel.Vm_FRStartPosition != null)
            {
                //绑定起始位置
                vModel.Vm_FRStartPosition.BindingTextEditor(this.maskEdit_FRStart, true);
                //绑定错误提示
                this.dxErrorProvider_FR.DataSource = vModel.Vm_FRStartPosition;
                this.dxErrorProvider_FR.ContainerControl = this;
            }
            if (vModel.Vm_FREndPosition != null)
            {
                vModel.Vm_FREndPosition.BindingTextEditor(this.textEdit_FREnd, false);
            }

            if (vModel.Vm_ServoStartPosition != null)
            {
                //绑定起始位置
                vModel.Vm_ServoStartPosition.BindingTextEditor(this.maskEdit_ServoStart, true);
                //绑定错误提示
                this.dxErrorProvider_Servo.DataSource = vModel.Vm_ServoStartPosition;
                this.dxErrorProvider_Servo.ContainerControl = this;
            }
            if (vModel.Vm_ServoEndPosition != null)
            {
                vModel.Vm_ServoEndPosition.BindingTextEditor(this.textEdit_ServoEnd, false);
            }

            if(vModel.Vm_TransAreaNum != null)
            {
                //绑定Area Num
                vModel.Vm_TransAreaNum.BindingTextEditor(this.textEdit_ECamAreaNum, true);
                //绑定错误提示
                this.dxErrorProvider_TransArea.DataSource = vModel.Vm_TransAreaNum;
                this.dxErrorProvider_TransArea.ContainerControl = this;
            }

            this.checkEdit_SyncToPLC.DataBindings.Add("Enabled", vModel, "IsSyncToPLCEditable");
            this.checkEdit_SyncToPLC.DataBindings.Add("Checked", vModel, "IsSyncToPLC");
            this.comboBoxEdit_ServoNum.DataBindings.Add("Enabled", vModel, "IsComboServoNumEditable",true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            this.comboBoxEdit_ServoNum.DataBindings.Add("Text", vModel, "ServoNumText");
        }

        #endregion

        #region Event Function

        ///鉴于ViewModel里已经实现UI和Model交互，且IsClosed()主窗口特殊逻辑，所以不做窗体关闭时执行Model的Close()方法
        protected override void OnClosed(EventArgs e)
        {
            this.Dispose();
            base.OnClosed(e);
        }

        private void SimpleButton_Transfer_Click(object sender, EventArgs e)
        {
            ViewModel.ViewModel_XtraForm_ECamDownloadAS vm = this.VModel;
            try
            {
                vm.ButtonEdit_TransferClick(sender, e);
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            catch (Exception ex)
            {
                DisplayTool.MessageBox(ex.Message, PelreLin.Component.Common.MultiLangMsg.ResourceGeneral.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        private void SimpleButton_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraForm_ECamDownload));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupControl_DataTrans = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_FRStart = new DevExpress.XtraEditors.LabelControl();
            this.labelControl_FREnd = new DevExpress.XtraEditors.LabelControl();
            this.maskEdit_FRStart = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_FREnd = new DevExpress.XtraEditors.TextEdit();
            this.radioEdit_FR = new DevExpress.XtraEditors.CheckEdit();
            this.radioEdit_Servo = new DevExpress.XtraEditors.CheckEdit();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_ServoNum = new DevExpress.XtraEditors.LabelControl();
            this.labelControl_ServoStart = new DevExpress.XtraEditors.LabelControl();
            this.labelControl_ServoEnd = new DevExpress.XtraEditors.LabelControl();
            this.maskEdit_ServoStart = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_ServoEnd = new DevExpress.XtraEditors.TextEdit();
            this.checkEdit_SyncToPLC = new DevExpress.XtraEditors.CheckEdit();
            this.comboBoxEdit_ServoNum = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_ECamAreaNum = new DevExpress.XtraEditors.LabelControl();
            this.textEdit_ECamAreaNum = new DevExpress.XtraEditors.TextEdit();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButton_Transfer = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.dxErrorProvider_FR = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_Servo = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_TransArea = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_DataTrans)).BeginInit();
            this.groupControl_DataTrans.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maskEdit_FRStart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_FREnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioEdit_FR.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioEdit_Servo.Properties)).BeginInit();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maskEdit_ServoStart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ServoEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_SyncToPLC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_ServoNum.Properties)).BeginInit();
            this.tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ECamAreaNum.Properties)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_FR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Servo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_TransArea)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.groupControl_DataTrans, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel6, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // groupControl_DataTrans
            // 
            this.groupControl_DataTrans.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
            this.groupControl_DataTrans.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.groupControl_DataTrans, "groupControl_DataTrans");
            this.groupControl_DataTrans.GroupStyle = DevExpress.Utils.GroupStyle.Card;
            this.groupControl_DataTrans.Name = "groupControl_DataTrans";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel4, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.radioEdit_FR, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.radioEdit_Servo, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel5, 1, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.labelControl_FRStart, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.labelControl_FREnd, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.maskEdit_FRStart, 2, 0);
            this.tableLayoutPanel4.Controls.Add(this.textEdit_FREnd, 2, 1);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // labelControl_FRStart
            // 
            resources.ApplyResources(this.labelControl_FRStart, "labelControl_FRStart");
            this.labelControl_FRStart.Name = "labelControl_FRStart";
            // 
            // labelControl_FREnd
            // 
            resources.ApplyResources(this.labelControl_FREnd, "labelControl_FREnd");
            this.labelControl_FREnd.Name = "labelControl_FREnd";
            // 
            // maskEdit_FRStart
            // 
            resources.ApplyResources(this.maskEdit_FRStart, "maskEdit_FRStart");
            this.maskEdit_FRStart.Name = "maskEdit_FRStart";
            this.maskEdit_FRStart.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.maskEdit_FRStart.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.maskEdit_FRStart.Properties.BeepOnError = ((bool)(resources.GetObject("maskEdit_FRStart.Properties.BeepOnError")));
            this.maskEdit_FRStart.Properties.ValidateOnEnterKey = true;
            // 
            // textEdit_FREnd
            // 
            resources.ApplyResources(this.textEdit_FREnd, "textEdit_FREnd");
            this.textEdit_FREnd.Name = "textEdit_FREnd";
            this.textEdit_FREnd.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.textEdit_FREnd.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.textEdit_FREnd.Properties.ReadOnly = true;
            this.textEdit_FREnd.TabStop = false;
            // 
            // radioEdit_FR
            // 
            resources.ApplyResources(this.radioEdit_FR, "radioEdit_FR");
            this.radioEdit_FR.Name = "radioEdit_FR";
            this.radioEdit_FR.Properties.Caption = resources.GetString("radioEdit_FR.Properties.Caption");
            this.radioEdit_FR.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
            this.radioEdit_FR.Properties.RadioGroupIndex = 1;
            // 
            // radioEdit_Servo
            // 
            resources.ApplyResources(this.radioEdit_Servo, "radioEdit_Servo");
            this.radioEdit_Servo.Name = "radioEdit_Servo";
            this.radioEdit_Servo.Properties.Caption = resources.GetString("radioEdit_Servo.Properties.Caption");
            this.radioEdit_Servo.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
            this.radioEdit_Servo.Properties.RadioGroupIndex = 1;
            this.radioEdit_Servo.TabStop = false;
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.labelControl_ServoNum, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.labelControl_ServoStart, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this.labelControl_ServoEnd, 1, 2);
            this.tableLayoutPanel5.Controls.Add(this.maskEdit_ServoStart, 2, 1);
            this.tableLayoutPanel5.Controls.Add(this.textEdit_ServoEnd, 2, 2);
            this.tableLayoutPanel5.Controls.Add(this.checkEdit_SyncToPLC, 1, 3);
            this.tableLayoutPanel5.Controls.Add(this.comboBoxEdit_ServoNum, 2, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // labelControl_ServoNum
            // 
            resources.ApplyResources(this.labelControl_ServoNum, "labelControl_ServoNum");
            this.labelControl_ServoNum.Name = "labelControl_ServoNum";
            // 
            // labelControl_ServoStart
            // 
            resources.ApplyResources(this.labelControl_ServoStart, "labelControl_ServoStart");
            this.labelControl_ServoStart.Name = "labelControl_ServoStart";
            // 
            // labelControl_ServoEnd
            // 
            resources.ApplyResources(this.labelControl_ServoEnd, "labelControl_ServoEnd");
            this.labelControl_ServoEnd.Name = "labelControl_ServoEnd";
            // 
            // maskEdit_ServoStart
            // 
            resources.ApplyResources(this.maskEdit_ServoStart, "maskEdit_ServoStart");
            this.maskEdit_ServoStart.Name = "maskEdit_ServoStart";
            this.maskEdit_ServoStart.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.maskEdit_ServoStart.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.maskEdit_ServoStart.Properties.BeepOnError = ((bool)(resources.GetObject("maskEdit_ServoStart.Properties.BeepOnError")));
            this.maskEdit_ServoStart.Properties.ValidateOnEnterKey = true;
            // 
            // textEdit_ServoEnd
            // 
            resources.ApplyResources(this.textEdit_ServoEnd, "textEdit_ServoEnd");
            this.textEdit_ServoEnd.Name = "textEdit_ServoEnd";
            this.textEdit_ServoEnd.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.textEdit_ServoEnd.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.textEdit_ServoEnd.Properties.ReadOnly = true;
            this.textEdit_ServoEnd.TabStop = false;
            // 
            // checkEdit_SyncToPLC
            // 
            this.tableLayoutPanel5.SetColumnSpan(this.checkEdit_SyncToPLC, 2);
            resources.ApplyResources(this.checkEdit_SyncToPLC, "checkEdit_SyncToPLC");
            this.checkEdit_SyncToPLC.Name = "checkEdit_SyncToPLC";
            this.checkEdit_SyncToPLC.Properties.Caption = resources.GetString("checkEdit_SyncToPLC.Properties.Caption");
            // 
            // comboBoxEdit_ServoNum
            // 
            resources.ApplyResources(this.comboBoxEdit_ServoNum, "comboBoxEdit_ServoNum");
            this.comboBoxEdit_ServoNum.Name = "comboBoxEdit_ServoNum";
            this.comboBoxEdit_ServoNum.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.comboBoxEdit_ServoNum.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.comboBoxEdit_ServoNum.Properties.AppearanceItemDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.comboBoxEdit_ServoNum.Properties.AppearanceItemDisabled.Options.UseForeColor = true;
            this.comboBoxEdit_ServoNum.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEdit_ServoNum.Properties.Buttons")))),});
            this.comboBoxEdit_ServoNum.Properties.Items.AddRange(new object[] {
            resources.GetString("comboBoxEdit_ServoNum.Properties.Items"),
            resources.GetString("comboBoxEdit_ServoNum.Properties.Items1"),
            resources.GetString("comboBoxEdit_ServoNum.Properties.Items2"),
            resources.GetString("comboBoxEdit_ServoNum.Properties.Items3"),
            resources.GetString("comboBoxEdit_ServoNum.Properties.Items4"),
            resources.GetString("comboBoxEdit_ServoNum.Properties.Items5"),
            resources.GetString("comboBoxEdit_ServoNum.Properties.Items6"),
            resources.GetString("comboBoxEdit_ServoNum.Properties.Items7")});
            this.comboBoxEdit_ServoNum.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.labelControl_ECamAreaNum, 2, 0);
            this.tableLayoutPanel6.Controls.Add(this.textEdit_ECamAreaNum, 3, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // labelControl_ECamAreaNum
            // 
            resources.ApplyResources(this.labelControl_ECamAreaNum, "labelControl_ECamAreaNum");
            this.labelControl_ECamAreaNum.Name = "labelControl_ECamAreaNum";
            // 
            // textEdit_ECamAreaNum
            // 
            resources.ApplyResources(this.textEdit_ECamAreaNum, "textEdit_ECamAreaNum");
            this.textEdit_ECamAreaNum.Name = "textEdit_ECamAreaNum";
            this.textEdit_ECamAreaNum.Properties.ValidateOnEnterKey = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.simpleButton_Transfer, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.simpleButton_Cancel, 3, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // simpleButton_Transfer
            // 
            resources.ApplyResources(this.simpleButton_Transfer, "simpleButton_Transfer");
            this.simpleButton_Transfer.Name = "simpleButton_Transfer";
            this.tableLayoutPanel2.SetRowSpan(this.simpleButton_Transfer, 2);
            this.simpleButton_Transfer.Click += new System.EventHandler(this.SimpleButton_Transfer_Click);
            // 
            // simpleButton_Cancel
            // 
            resources.ApplyResources(this.simpleButton_Cancel, "simpleButton_Cancel");
            this.simpleButton_Cancel.Name = "simpleButton_Cancel";
            this.tableLayoutPanel2.SetRowSpan(this.simpleButton_Cancel, 2);
            this.simpleButton_Cancel.Click += new System.EventHandler(this.SimpleButton_Cancel_Click);
            // 
            // dxErrorProvider_FR
            // 
            this.dxErrorProvider_FR.ContainerControl = this;
            // 
            // dxErrorProvider_Servo
            // 
            this.dxErrorProvider_Servo.ContainerControl = this;
            // 
            // dxErrorProvider_TransArea
            // 
            this.dxErrorProvider_TransArea.ContainerControl = this;
            // 
            // XtraForm_ECamDownload
            // 
            this.AcceptButton = this.simpleButton_Transfer;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraForm_ECamDownload";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_DataTrans)).EndInit();
            this.groupControl_DataTrans.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maskEdit_FRStart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_FREnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioEdit_FR.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioEdit_Servo.Properties)).EndInit();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maskEdit_ServoStart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ServoEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_SyncToPLC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_ServoNum.Properties)).EndInit();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ECamAreaNum.Properties)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_FR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Servo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_TransArea)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
