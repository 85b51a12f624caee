namespace Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.DataExchange.Dnp3.DeviceUsageStatistics
{
    partial class Form_DeviceUsage
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼
        /// 編輯器修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_DeviceUsage));
            this.userControl_DeviceUsageList = new Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.DataExchange.Dnp3.DeviceUsageStatistics.UserControl_DeviceUsageList();
            this.SuspendLayout();
            // 
            // userControl_DeviceUsageList1
            // 
            this.userControl_DeviceUsageList.Appearance.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.userControl_DeviceUsageList.Appearance.Options.UseFont = true;
            this.userControl_DeviceUsageList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userControl_DeviceUsageList.Location = new System.Drawing.Point(0, 0);
            this.userControl_DeviceUsageList.Name = "userControl_DeviceUsageList1";
            this.userControl_DeviceUsageList.Size = new System.Drawing.Size(800, 450);
            this.userControl_DeviceUsageList.TabIndex = 0;
            // 
            // Form_DeviceUsage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.userControl_DeviceUsageList);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("Form_DeviceUsage.IconOptions.Icon")));
            this.Name = "Form_DeviceUsage";
            this.Text = "FormDeviceUsage";
            this.ResumeLayout(false);

        }

        #endregion

        private UserControl_DeviceUsageList userControl_DeviceUsageList;
    }
}
