namespace PelreLin.Plc.AH.Motion.Axis.UI
{
    public class XtraUserControl_CommunicationEncodePage : Component.Common.UI.XtraUserControlBase
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public XtraUserControl_CommunicationEncodePage()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            _ = (ViewModel.ViewModel_XtraUserControl_CommunicationEncodePage)_VModelPtr;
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
            SuspendLayout();
            // 
            // XtraUserControl_CommunicationEncodePage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "XtraUserControl_CommunicationEncodePage";
            Size = new System.Drawing.Size(768, 621);
            ResumeLayout(false);
        }
    }
}
