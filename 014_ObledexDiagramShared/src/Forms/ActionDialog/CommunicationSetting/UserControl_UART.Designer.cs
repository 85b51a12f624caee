namespace Obledex.Diagram.Shared.Forms.ActionDialog.CommunicationSetting
{
    partial class UserControl_UART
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_UART));
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.textEditStationAddress = new DevExpress.XtraEditors.TextEdit();
            this.textEditRetryCount = new DevExpress.XtraEditors.TextEdit();
            this.textEditPortName = new DevExpress.XtraEditors.TextEdit();
            this.textEditMode = new DevExpress.XtraEditors.TextEdit();
            this.textEditDataLength = new DevExpress.XtraEditors.TextEdit();
            this.textEditParity = new DevExpress.XtraEditors.TextEdit();
            this.textEditStopBits = new DevExpress.XtraEditors.TextEdit();
            this.textEditBaudRate = new DevExpress.XtraEditors.TextEdit();
            this.textEditTimeout = new DevExpress.XtraEditors.TextEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemStationAddress = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemMode = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemDataLength = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemParity = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemStopBits = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemRetryCount = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemBaudRate = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemPortName = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemTimeout = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditStationAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditRetryCount.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPortName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditDataLength.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditParity.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditStopBits.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditBaudRate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditTimeout.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemStationAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemDataLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemParity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemStopBits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemRetryCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemBaudRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPortName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemTimeout)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            resources.ApplyResources(this.layoutControl1, "layoutControl1");
            this.layoutControl1.AllowCustomization = false;
            this.layoutControl1.Controls.Add(this.textEditStationAddress);
            this.layoutControl1.Controls.Add(this.textEditRetryCount);
            this.layoutControl1.Controls.Add(this.textEditPortName);
            this.layoutControl1.Controls.Add(this.textEditMode);
            this.layoutControl1.Controls.Add(this.textEditDataLength);
            this.layoutControl1.Controls.Add(this.textEditParity);
            this.layoutControl1.Controls.Add(this.textEditStopBits);
            this.layoutControl1.Controls.Add(this.textEditBaudRate);
            this.layoutControl1.Controls.Add(this.textEditTimeout);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(619, 218, 986, 654);
            this.layoutControl1.Root = this.Root;
            // 
            // textEditStationAddress
            // 
            resources.ApplyResources(this.textEditStationAddress, "textEditStationAddress");
            this.textEditStationAddress.Name = "textEditStationAddress";
            this.textEditStationAddress.Properties.ReadOnly = true;
            this.textEditStationAddress.StyleController = this.layoutControl1;
            // 
            // textEditRetryCount
            // 
            resources.ApplyResources(this.textEditRetryCount, "textEditRetryCount");
            this.textEditRetryCount.Name = "textEditRetryCount";
            this.textEditRetryCount.Properties.ReadOnly = true;
            this.textEditRetryCount.StyleController = this.layoutControl1;
            // 
            // textEditPortName
            // 
            resources.ApplyResources(this.textEditPortName, "textEditPortName");
            this.textEditPortName.Name = "textEditPortName";
            this.textEditPortName.Properties.ReadOnly = true;
            this.textEditPortName.StyleController = this.layoutControl1;
            // 
            // textEditMode
            // 
            resources.ApplyResources(this.textEditMode, "textEditMode");
            this.textEditMode.Name = "textEditMode";
            this.textEditMode.Properties.ReadOnly = true;
            this.textEditMode.StyleController = this.layoutControl1;
            // 
            // textEditDataLength
            // 
            resources.ApplyResources(this.textEditDataLength, "textEditDataLength");
            this.textEditDataLength.Name = "textEditDataLength";
            this.textEditDataLength.Properties.ReadOnly = true;
            this.textEditDataLength.StyleController = this.layoutControl1;
            // 
            // textEditParity
            // 
            resources.ApplyResources(this.textEditParity, "textEditParity");
            this.textEditParity.Name = "textEditParity";
            this.textEditParity.Properties.ReadOnly = true;
            this.textEditParity.StyleController = this.layoutControl1;
            this.textEditParity.FormatEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.TextEditParity_FormatEditValue);
            // 
            // textEditStopBits
            // 
            resources.ApplyResources(this.textEditStopBits, "textEditStopBits");
            this.textEditStopBits.Name = "textEditStopBits";
            this.textEditStopBits.Properties.ReadOnly = true;
            this.textEditStopBits.StyleController = this.layoutControl1;
            this.textEditStopBits.FormatEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.TextEditStopBits_FormatEditValue);
            // 
            // textEditBaudRate
            // 
            resources.ApplyResources(this.textEditBaudRate, "textEditBaudRate");
            this.textEditBaudRate.Name = "textEditBaudRate";
            this.textEditBaudRate.Properties.ReadOnly = true;
            this.textEditBaudRate.StyleController = this.layoutControl1;
            // 
            // textEditTimeout
            // 
            resources.ApplyResources(this.textEditTimeout, "textEditTimeout");
            this.textEditTimeout.Name = "textEditTimeout";
            this.textEditTimeout.Properties.ReadOnly = true;
            this.textEditTimeout.StyleController = this.layoutControl1;
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemStationAddress,
            this.layoutControlItemMode,
            this.layoutControlItemDataLength,
            this.layoutControlItemParity,
            this.layoutControlItemStopBits,
            this.layoutControlItemRetryCount,
            this.layoutControlItemBaudRate,
            this.layoutControlItemPortName,
            this.layoutControlItemTimeout});
            this.Root.Name = "Root";
            this.Root.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.Root.Size = new System.Drawing.Size(307, 216);
            this.Root.TextVisible = false;
            // 
            // layoutControlItemStationAddress
            // 
            resources.ApplyResources(this.layoutControlItemStationAddress, "layoutControlItemStationAddress");
            this.layoutControlItemStationAddress.Control = this.textEditStationAddress;
            this.layoutControlItemStationAddress.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItemStationAddress.Name = "layoutControlItemStationAddress";
            this.layoutControlItemStationAddress.Size = new System.Drawing.Size(307, 24);
            this.layoutControlItemStationAddress.TextSize = new System.Drawing.Size(108, 14);
            // 
            // layoutControlItemMode
            // 
            resources.ApplyResources(this.layoutControlItemMode, "layoutControlItemMode");
            this.layoutControlItemMode.Control = this.textEditMode;
            this.layoutControlItemMode.Location = new System.Drawing.Point(0, 48);
            this.layoutControlItemMode.Name = "layoutControlItemMode";
            this.layoutControlItemMode.Size = new System.Drawing.Size(307, 24);
            this.layoutControlItemMode.TextSize = new System.Drawing.Size(108, 14);
            // 
            // layoutControlItemDataLength
            // 
            resources.ApplyResources(this.layoutControlItemDataLength, "layoutControlItemDataLength");
            this.layoutControlItemDataLength.Control = this.textEditDataLength;
            this.layoutControlItemDataLength.Location = new System.Drawing.Point(0, 72);
            this.layoutControlItemDataLength.Name = "layoutControlItemDataLength";
            this.layoutControlItemDataLength.Size = new System.Drawing.Size(307, 24);
            this.layoutControlItemDataLength.TextSize = new System.Drawing.Size(108, 14);
            // 
            // layoutControlItemParity
            // 
            resources.ApplyResources(this.layoutControlItemParity, "layoutControlItemParity");
            this.layoutControlItemParity.Control = this.textEditParity;
            this.layoutControlItemParity.Location = new System.Drawing.Point(0, 96);
            this.layoutControlItemParity.Name = "layoutControlItemParity";
            this.layoutControlItemParity.Size = new System.Drawing.Size(307, 24);
            this.layoutControlItemParity.TextSize = new System.Drawing.Size(108, 14);
            // 
            // layoutControlItemStopBits
            // 
            resources.ApplyResources(this.layoutControlItemStopBits, "layoutControlItemStopBits");
            this.layoutControlItemStopBits.Control = this.textEditStopBits;
            this.layoutControlItemStopBits.Location = new System.Drawing.Point(0, 120);
            this.layoutControlItemStopBits.Name = "layoutControlItemStopBits";
            this.layoutControlItemStopBits.Size = new System.Drawing.Size(307, 24);
            this.layoutControlItemStopBits.TextSize = new System.Drawing.Size(108, 14);
            // 
            // layoutControlItemRetryCount
            // 
            resources.ApplyResources(this.layoutControlItemRetryCount, "layoutControlItemRetryCount");
            this.layoutControlItemRetryCount.Control = this.textEditRetryCount;
            this.layoutControlItemRetryCount.Location = new System.Drawing.Point(0, 192);
            this.layoutControlItemRetryCount.Name = "layoutControlItemRetryCount";
            this.layoutControlItemRetryCount.Size = new System.Drawing.Size(307, 24);
            this.layoutControlItemRetryCount.TextSize = new System.Drawing.Size(108, 14);
            // 
            // layoutControlItemBaudRate
            // 
            resources.ApplyResources(this.layoutControlItemBaudRate, "layoutControlItemBaudRate");
            this.layoutControlItemBaudRate.Control = this.textEditBaudRate;
            this.layoutControlItemBaudRate.Location = new System.Drawing.Point(0, 144);
            this.layoutControlItemBaudRate.Name = "layoutControlItemBaudRate";
            this.layoutControlItemBaudRate.Size = new System.Drawing.Size(307, 24);
            this.layoutControlItemBaudRate.TextSize = new System.Drawing.Size(108, 14);
            // 
            // layoutControlItemPortName
            // 
            resources.ApplyResources(this.layoutControlItemPortName, "layoutControlItemPortName");
            this.layoutControlItemPortName.Control = this.textEditPortName;
            this.layoutControlItemPortName.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemPortName.Name = "layoutControlItemPortName";
            this.layoutControlItemPortName.Size = new System.Drawing.Size(307, 24);
            this.layoutControlItemPortName.TextSize = new System.Drawing.Size(108, 14);
            // 
            // layoutControlItemTimeout
            // 
            resources.ApplyResources(this.layoutControlItemTimeout, "layoutControlItemTimeout");
            this.layoutControlItemTimeout.Control = this.textEditTimeout;
            this.layoutControlItemTimeout.Location = new System.Drawing.Point(0, 168);
            this.layoutControlItemTimeout.Name = "layoutControlItemTimeout";
            this.layoutControlItemTimeout.Size = new System.Drawing.Size(307, 24);
            this.layoutControlItemTimeout.TextSize = new System.Drawing.Size(108, 14);
            // 
            // UserControl_UART
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl1);
            this.Name = "UserControl_UART";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textEditStationAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditRetryCount.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPortName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditDataLength.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditParity.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditStopBits.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditBaudRate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditTimeout.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemStationAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemDataLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemParity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemStopBits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemRetryCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemBaudRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPortName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemTimeout)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraEditors.TextEdit textEditRetryCount;
        private DevExpress.XtraEditors.TextEdit textEditStationAddress;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemStationAddress;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemRetryCount;
        private DevExpress.XtraEditors.TextEdit textEditPortName;
        private DevExpress.XtraEditors.TextEdit textEditMode;
        private DevExpress.XtraEditors.TextEdit textEditDataLength;
        private DevExpress.XtraEditors.TextEdit textEditParity;
        private DevExpress.XtraEditors.TextEdit textEditStopBits;
        private DevExpress.XtraEditors.TextEdit textEditBaudRate;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemPortName;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemMode;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemDataLength;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemParity;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemStopBits;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemBaudRate;
        private DevExpress.XtraEditors.TextEdit textEditTimeout;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemTimeout;
    }
}
