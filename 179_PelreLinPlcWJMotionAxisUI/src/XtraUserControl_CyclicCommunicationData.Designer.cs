namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    partial class XtraUserControl_CyclicCommunicationData
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_CyclicCommunicationData));
            this.groupControl_CyclicComData = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.checkEdit_Current = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_Torque = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_Velocity = new DevExpress.XtraEditors.CheckEdit();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.checkEdit_UserPara = new DevExpress.XtraEditors.CheckEdit();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_Index = new DevExpress.XtraEditors.LabelControl();
            this.labelControl_SubIndex = new DevExpress.XtraEditors.LabelControl();
            this.labelControl_DataLength = new DevExpress.XtraEditors.LabelControl();
            this.buttonEdit_Index = new DevExpress.XtraEditors.ButtonEdit();
            this.textEdit_SubIndex = new DevExpress.XtraEditors.TextEdit();
            this.comboBoxEdit_DataLength = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_CyclicComData)).BeginInit();
            this.groupControl_CyclicComData.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Current.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Torque.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Velocity.Properties)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_UserPara.Properties)).BeginInit();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEdit_Index.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_SubIndex.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_DataLength.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl_CyclicComData
            // 
            this.groupControl_CyclicComData.Controls.Add(this.tableLayoutPanel1);
            this.groupControl_CyclicComData.GroupStyle = DevExpress.Utils.GroupStyle.Card;
            resources.ApplyResources(this.groupControl_CyclicComData, "groupControl_CyclicComData");
            this.groupControl_CyclicComData.Name = "groupControl_CyclicComData";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.checkEdit_Current, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.checkEdit_Torque, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.checkEdit_Velocity, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // checkEdit_Current
            // 
            this.checkEdit_Current.CausesValidation = false;
            resources.ApplyResources(this.checkEdit_Current, "checkEdit_Current");
            this.checkEdit_Current.Name = "checkEdit_Current";
            this.checkEdit_Current.Properties.Caption = resources.GetString("checkEdit_Current.Properties.Caption");
            // 
            // checkEdit_Torque
            // 
            this.checkEdit_Torque.CausesValidation = false;
            resources.ApplyResources(this.checkEdit_Torque, "checkEdit_Torque");
            this.checkEdit_Torque.Name = "checkEdit_Torque";
            this.checkEdit_Torque.Properties.Caption = resources.GetString("checkEdit_Torque.Properties.Caption");
            // 
            // checkEdit_Velocity
            // 
            this.checkEdit_Velocity.CausesValidation = false;
            resources.ApplyResources(this.checkEdit_Velocity, "checkEdit_Velocity");
            this.checkEdit_Velocity.Name = "checkEdit_Velocity";
            this.checkEdit_Velocity.Properties.Caption = resources.GetString("checkEdit_Velocity.Properties.Caption");
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.checkEdit_UserPara, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel4, 0, 1);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // checkEdit_UserPara
            // 
            this.checkEdit_UserPara.CausesValidation = false;
            resources.ApplyResources(this.checkEdit_UserPara, "checkEdit_UserPara");
            this.checkEdit_UserPara.Name = "checkEdit_UserPara";
            this.checkEdit_UserPara.Properties.AllowFocused = false;
            this.checkEdit_UserPara.Properties.Caption = resources.GetString("checkEdit_UserPara.Properties.Caption");
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.labelControl_Index, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.labelControl_SubIndex, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.labelControl_DataLength, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.buttonEdit_Index, 2, 0);
            this.tableLayoutPanel4.Controls.Add(this.textEdit_SubIndex, 2, 1);
            this.tableLayoutPanel4.Controls.Add(this.comboBoxEdit_DataLength, 2, 2);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // labelControl_Index
            // 
            resources.ApplyResources(this.labelControl_Index, "labelControl_Index");
            this.labelControl_Index.Name = "labelControl_Index";
            // 
            // labelControl_SubIndex
            // 
            resources.ApplyResources(this.labelControl_SubIndex, "labelControl_SubIndex");
            this.labelControl_SubIndex.Name = "labelControl_SubIndex";
            // 
            // labelControl_DataLength
            // 
            resources.ApplyResources(this.labelControl_DataLength, "labelControl_DataLength");
            this.labelControl_DataLength.Name = "labelControl_DataLength";
            // 
            // buttonEdit_Index
            // 
            resources.ApplyResources(this.buttonEdit_Index, "buttonEdit_Index");
            this.buttonEdit_Index.Name = "buttonEdit_Index";
            this.buttonEdit_Index.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            // 
            // textEdit_SubIndex
            // 
            resources.ApplyResources(this.textEdit_SubIndex, "textEdit_SubIndex");
            this.textEdit_SubIndex.Name = "textEdit_SubIndex";
            // 
            // comboBoxEdit_DataLength
            // 
            resources.ApplyResources(this.comboBoxEdit_DataLength, "comboBoxEdit_DataLength");
            this.comboBoxEdit_DataLength.Name = "comboBoxEdit_DataLength";
            this.comboBoxEdit_DataLength.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEdit_DataLength.Properties.Buttons"))))});
            this.comboBoxEdit_DataLength.Properties.Items.AddRange(new object[] {
            resources.GetString("comboBoxEdit_DataLength.Properties.Items"),
            resources.GetString("comboBoxEdit_DataLength.Properties.Items1"),
            resources.GetString("comboBoxEdit_DataLength.Properties.Items2")});
            this.comboBoxEdit_DataLength.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupControl_CyclicComData);
            this.Name = "XtraUserControl_CyclicCommunicationData";
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_CyclicComData)).EndInit();
            this.groupControl_CyclicComData.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Current.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Torque.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Velocity.Properties)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_UserPara.Properties)).EndInit();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEdit_Index.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_SubIndex.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_DataLength.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private DevExpress.XtraEditors.GroupControl groupControl_CyclicComData;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;

        // 固定定義
        private DevExpress.XtraEditors.CheckEdit checkEdit_Current;
        private DevExpress.XtraEditors.CheckEdit checkEdit_Torque;
        private DevExpress.XtraEditors.CheckEdit checkEdit_Velocity;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.CheckEdit checkEdit_UserPara;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.LabelControl labelControl_Index;
        private DevExpress.XtraEditors.LabelControl labelControl_SubIndex;
        private DevExpress.XtraEditors.LabelControl labelControl_DataLength;
       

        // 自訂定義 (簡化版 - 使用 ButtonEdit 帶 CANopen 助手按鈕)
        private DevExpress.XtraEditors.ButtonEdit buttonEdit_Index;
        private DevExpress.XtraEditors.TextEdit textEdit_SubIndex;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_DataLength;
    }
}
