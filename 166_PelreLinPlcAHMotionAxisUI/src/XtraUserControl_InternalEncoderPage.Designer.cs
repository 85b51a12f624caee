namespace PelreLin.Plc.AH.Motion.Axis.UI
{
    public class XtraUserControl_InternalEncoderPage : Component.Common.UI.XtraUserControlBase
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public XtraUserControl_InternalEncoderPage()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            _ = (ViewModel.ViewModel_XtraUserControl_InternalEncoderPage)_VModelPtr;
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

        #region 元件設計工具產生的程式碼

        private DevExpress.XtraEditors.GroupControl groupControl1;

        /// <summary> 
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            groupControl1 = new DevExpress.XtraEditors.GroupControl();
            ((System.ComponentModel.ISupportInitialize)groupControl1).BeginInit();
            SuspendLayout();
            // 
            // groupControl1
            // 
            groupControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            groupControl1.Location = new System.Drawing.Point(0, 0);
            groupControl1.Name = "groupControl1";
            groupControl1.ShowCaption = false;
            groupControl1.Size = new System.Drawing.Size(768, 609);
            groupControl1.TabIndex = 0;
            groupControl1.Text = "groupControl1";
            // 
            // XtraUserControl_InternalEncoderPage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(groupControl1);
            Name = "XtraUserControl_InternalEncoderPage";
            Size = new System.Drawing.Size(768, 609);
            ((System.ComponentModel.ISupportInitialize)groupControl1).EndInit();
            ResumeLayout(false);

        }

        #endregion
    }
}
