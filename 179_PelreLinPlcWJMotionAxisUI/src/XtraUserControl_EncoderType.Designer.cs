using System.Drawing;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    partial class XtraUserControl_EncoderType
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 已經使用過的任何資源，清除所有受控資源。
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

        #region 元件設計工具產生的程式碼

        /// <summary> 
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_EncoderType));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_EncoderMode = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit_EncoderMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl_DataSource = new DevExpress.XtraEditors.LabelControl();
            this.textEdit_DataSourceNum = new DevExpress.XtraEditors.TextEdit();
            this.comboBoxEdit_DataSourceAddr = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_EncoderMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_DataSourceNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_DataSourceAddr.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.labelControl_EncoderMode, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.comboBoxEdit_EncoderMode, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.labelControl_DataSource, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.textEdit_DataSourceNum, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.comboBoxEdit_DataSourceAddr, 1, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // labelControl_EncoderMode
            // 
            resources.ApplyResources(this.labelControl_EncoderMode, "labelControl_EncoderMode");
            this.labelControl_EncoderMode.Name = "labelControl_EncoderMode";
            // 
            // comboBoxEdit_EncoderMode
            // 
            this.tableLayoutPanel2.SetColumnSpan(this.comboBoxEdit_EncoderMode, 2);
            resources.ApplyResources(this.comboBoxEdit_EncoderMode, "comboBoxEdit_EncoderMode");
            this.comboBoxEdit_EncoderMode.Name = "comboBoxEdit_EncoderMode";
            this.comboBoxEdit_EncoderMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEdit_EncoderMode.Properties.Buttons"))))});
            this.comboBoxEdit_EncoderMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // labelControl_DataSource
            // 
            resources.ApplyResources(this.labelControl_DataSource, "labelControl_DataSource");
            this.labelControl_DataSource.Name = "labelControl_DataSource";
            // 
            // textEdit_DataSourceNum
            // 
            resources.ApplyResources(this.textEdit_DataSourceNum, "textEdit_DataSourceNum");
            this.textEdit_DataSourceNum.Name = "textEdit_DataSourceNum";
            this.textEdit_DataSourceNum.Properties.ValidateOnEnterKey = true;
            // 
            // comboBoxEdit_DataSourceAddr
            // 
            resources.ApplyResources(this.comboBoxEdit_DataSourceAddr, "comboBoxEdit_DataSourceAddr");
            this.comboBoxEdit_DataSourceAddr.Name = "comboBoxEdit_DataSourceAddr";
            this.comboBoxEdit_DataSourceAddr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEdit_DataSourceAddr.Properties.Buttons"))))});
            this.comboBoxEdit_DataSourceAddr.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // XtraUserControl_EncoderType
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "XtraUserControl_EncoderType";
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_EncoderMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_DataSourceNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_DataSourceAddr.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.LabelControl labelControl_EncoderMode;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_EncoderMode;
        private DevExpress.XtraEditors.LabelControl labelControl_DataSource;
        private DevExpress.XtraEditors.TextEdit textEdit_DataSourceNum;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_DataSourceAddr;
    }
}
