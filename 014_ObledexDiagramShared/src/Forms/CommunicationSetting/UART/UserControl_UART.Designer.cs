using System.ComponentModel;

namespace Obledex.Diagram.Shared.Forms.CommunicationSetting.UART
{
    partial class UserControl_UART
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            this.Destroy();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 元件設計工具產生的程式碼

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_UART));
            this.layoutControl3 = new DevExpress.XtraLayout.LayoutControl();
            this.lookUpEditConnectivityOption = new DevExpress.XtraEditors.LookUpEdit();
            this.textEditTimeout = new DevExpress.XtraEditors.TextEdit();
            this.textEditRetryCount = new DevExpress.XtraEditors.TextEdit();
            this.comboBoxEditComPort = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditStationAddress = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditDataLength = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditParity = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditBaudRate = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditStopBits = new DevExpress.XtraEditors.ComboBoxEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroupSetting = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemConnectivityOption = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemTimeout = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemRetryCount = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.simpleButtonRefreshComPort = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl3)).BeginInit();
            this.layoutControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditConnectivityOption.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditTimeout.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditRetryCount.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditComPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditStationAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditDataLength.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditParity.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditBaudRate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditStopBits.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemConnectivityOption)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemRetryCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl3
            // 
            this.layoutControl3.AllowCustomization = false;
            this.layoutControl3.Controls.Add(this.simpleButtonRefreshComPort);
            this.layoutControl3.Controls.Add(this.lookUpEditConnectivityOption);
            this.layoutControl3.Controls.Add(this.textEditTimeout);
            this.layoutControl3.Controls.Add(this.textEditRetryCount);
            this.layoutControl3.Controls.Add(this.comboBoxEditComPort);
            this.layoutControl3.Controls.Add(this.comboBoxEditStationAddress);
            this.layoutControl3.Controls.Add(this.comboBoxEditMode);
            this.layoutControl3.Controls.Add(this.comboBoxEditDataLength);
            this.layoutControl3.Controls.Add(this.comboBoxEditParity);
            this.layoutControl3.Controls.Add(this.comboBoxEditBaudRate);
            this.layoutControl3.Controls.Add(this.comboBoxEditStopBits);
            resources.ApplyResources(this.layoutControl3, "layoutControl3");
            this.layoutControl3.Name = "layoutControl3";
            this.layoutControl3.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(674, 253, 794, 692);
            this.layoutControl3.Root = this.Root;
            // 
            // lookUpEditConnectivityOption
            // 
            resources.ApplyResources(this.lookUpEditConnectivityOption, "lookUpEditConnectivityOption");
            this.lookUpEditConnectivityOption.Name = "lookUpEditConnectivityOption";
            this.lookUpEditConnectivityOption.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEditConnectivityOption.Properties.Buttons"))))});
            this.lookUpEditConnectivityOption.StyleController = this.layoutControl3;
            // 
            // textEditTimeout
            // 
            resources.ApplyResources(this.textEditTimeout, "textEditTimeout");
            this.textEditTimeout.Name = "textEditTimeout";
            this.textEditTimeout.StyleController = this.layoutControl3;
            // 
            // textEditRetryCount
            // 
            resources.ApplyResources(this.textEditRetryCount, "textEditRetryCount");
            this.textEditRetryCount.Name = "textEditRetryCount";
            this.textEditRetryCount.StyleController = this.layoutControl3;
            // 
            // comboBoxEditComPort
            // 
            resources.ApplyResources(this.comboBoxEditComPort, "comboBoxEditComPort");
            this.comboBoxEditComPort.Name = "comboBoxEditComPort";
            this.comboBoxEditComPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEditComPort.Properties.Buttons"))))});
            this.comboBoxEditComPort.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditComPort.StyleController = this.layoutControl3;
            // 
            // comboBoxEditStationAddress
            // 
            resources.ApplyResources(this.comboBoxEditStationAddress, "comboBoxEditStationAddress");
            this.comboBoxEditStationAddress.Name = "comboBoxEditStationAddress";
            this.comboBoxEditStationAddress.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEditStationAddress.Properties.Buttons"))))});
            this.comboBoxEditStationAddress.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditStationAddress.StyleController = this.layoutControl3;
            // 
            // comboBoxEditMode
            // 
            resources.ApplyResources(this.comboBoxEditMode, "comboBoxEditMode");
            this.comboBoxEditMode.Name = "comboBoxEditMode";
            this.comboBoxEditMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEditMode.Properties.Buttons"))))});
            this.comboBoxEditMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditMode.StyleController = this.layoutControl3;
            // 
            // comboBoxEditDataLength
            // 
            resources.ApplyResources(this.comboBoxEditDataLength, "comboBoxEditDataLength");
            this.comboBoxEditDataLength.Name = "comboBoxEditDataLength";
            this.comboBoxEditDataLength.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEditDataLength.Properties.Buttons"))))});
            this.comboBoxEditDataLength.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditDataLength.StyleController = this.layoutControl3;
            // 
            // comboBoxEditParity
            // 
            resources.ApplyResources(this.comboBoxEditParity, "comboBoxEditParity");
            this.comboBoxEditParity.Name = "comboBoxEditParity";
            this.comboBoxEditParity.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEditParity.Properties.Buttons"))))});
            this.comboBoxEditParity.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditParity.StyleController = this.layoutControl3;
            // 
            // comboBoxEditBaudRate
            // 
            resources.ApplyResources(this.comboBoxEditBaudRate, "comboBoxEditBaudRate");
            this.comboBoxEditBaudRate.Name = "comboBoxEditBaudRate";
            this.comboBoxEditBaudRate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEditBaudRate.Properties.Buttons"))))});
            this.comboBoxEditBaudRate.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditBaudRate.StyleController = this.layoutControl3;
            // 
            // comboBoxEditStopBits
            // 
            resources.ApplyResources(this.comboBoxEditStopBits, "comboBoxEditStopBits");
            this.comboBoxEditStopBits.Name = "comboBoxEditStopBits";
            this.comboBoxEditStopBits.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEditStopBits.Properties.Buttons"))))});
            this.comboBoxEditStopBits.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditStopBits.StyleController = this.layoutControl3;
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroupSetting});
            this.Root.Name = "Root";
            this.Root.OptionsItemText.TextToControlDistance = 10;
            this.Root.Size = new System.Drawing.Size(622, 593);
            this.Root.TextVisible = false;
            // 
            // layoutControlGroupSetting
            // 
            this.layoutControlGroupSetting.GroupBordersVisible = false;
            this.layoutControlGroupSetting.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemConnectivityOption,
            this.layoutControlItemTimeout,
            this.layoutControlItemRetryCount,
            this.layoutControlItem1,
            this.layoutControlItem2,
            this.layoutControlItem3,
            this.layoutControlItem4,
            this.layoutControlItem5,
            this.layoutControlItem6,
            this.layoutControlItem7,
            this.layoutControlItem8,
            this.emptySpaceItem1});
            this.layoutControlGroupSetting.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroupSetting.Name = "layoutControlGroupSetting";
            this.layoutControlGroupSetting.Padding = new DevExpress.XtraLayout.Utils.Padding(7, 7, 4, 7);
            this.layoutControlGroupSetting.Size = new System.Drawing.Size(602, 573);
            resources.ApplyResources(this.layoutControlGroupSetting, "layoutControlGroupSetting");
            // 
            // layoutControlItemConnectivityOption
            // 
            resources.ApplyResources(this.layoutControlItemConnectivityOption, "layoutControlItemConnectivityOption");
            this.layoutControlItemConnectivityOption.Control = this.lookUpEditConnectivityOption;
            this.layoutControlItemConnectivityOption.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItemConnectivityOption.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemConnectivityOption.Name = "layoutControlItemConnectivityOption";
            this.layoutControlItemConnectivityOption.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItemConnectivityOption.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItemConnectivityOption.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItemTimeout
            // 
            resources.ApplyResources(this.layoutControlItemTimeout, "layoutControlItemTimeout");
            this.layoutControlItemTimeout.Control = this.textEditTimeout;
            this.layoutControlItemTimeout.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItemTimeout.Location = new System.Drawing.Point(0, 221);
            this.layoutControlItemTimeout.Name = "layoutControlItemTimeout";
            this.layoutControlItemTimeout.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItemTimeout.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItemTimeout.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItemRetryCount
            // 
            resources.ApplyResources(this.layoutControlItemRetryCount, "layoutControlItemRetryCount");
            this.layoutControlItemRetryCount.Control = this.textEditRetryCount;
            this.layoutControlItemRetryCount.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItemRetryCount.Location = new System.Drawing.Point(0, 248);
            this.layoutControlItemRetryCount.Name = "layoutControlItemRetryCount";
            this.layoutControlItemRetryCount.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItemRetryCount.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItemRetryCount.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItem1
            // 
            resources.ApplyResources(this.layoutControlItem1, "layoutControlItem1");
            this.layoutControlItem1.Control = this.comboBoxEditComPort;
            this.layoutControlItem1.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 27);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(182, 27);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(476, 32);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItem2
            // 
            resources.ApplyResources(this.layoutControlItem2, "layoutControlItem2");
            this.layoutControlItem2.Control = this.comboBoxEditStationAddress;
            this.layoutControlItem2.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 59);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItem2.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItem3
            // 
            resources.ApplyResources(this.layoutControlItem3, "layoutControlItem3");
            this.layoutControlItem3.Control = this.comboBoxEditMode;
            this.layoutControlItem3.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 86);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItem3.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItem4
            // 
            resources.ApplyResources(this.layoutControlItem4, "layoutControlItem4");
            this.layoutControlItem4.Control = this.comboBoxEditDataLength;
            this.layoutControlItem4.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 113);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItem4.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItem4.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItem5
            // 
            resources.ApplyResources(this.layoutControlItem5, "layoutControlItem5");
            this.layoutControlItem5.Control = this.comboBoxEditParity;
            this.layoutControlItem5.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 140);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItem5.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItem5.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItem6
            // 
            resources.ApplyResources(this.layoutControlItem6, "layoutControlItem6");
            this.layoutControlItem6.Control = this.comboBoxEditBaudRate;
            this.layoutControlItem6.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 194);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItem6.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItem6.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItem7
            // 
            resources.ApplyResources(this.layoutControlItem7, "layoutControlItem7");
            this.layoutControlItem7.Control = this.comboBoxEditStopBits;
            this.layoutControlItem7.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItem7.Location = new System.Drawing.Point(0, 167);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItem7.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItem7.TextSize = new System.Drawing.Size(112, 14);
            // 
            // simpleButtonRefreshComPort
            // 
            resources.ApplyResources(this.simpleButtonRefreshComPort, "simpleButtonRefreshComPort");
            this.simpleButtonRefreshComPort.Name = "simpleButtonRefreshComPort";
            this.simpleButtonRefreshComPort.StyleController = this.layoutControl3;
            this.simpleButtonRefreshComPort.Click += new System.EventHandler(this.SimpleButtonRefreshComPort_Click);
            // 
            // layoutControlItem8
            // 
            resources.ApplyResources(this.layoutControlItem8, "layoutControlItem8");
            this.layoutControlItem8.Control = this.simpleButtonRefreshComPort;
            this.layoutControlItem8.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItem8.Location = new System.Drawing.Point(476, 27);
            this.layoutControlItem8.MaxSize = new System.Drawing.Size(0, 32);
            this.layoutControlItem8.MinSize = new System.Drawing.Size(56, 32);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Size = new System.Drawing.Size(106, 32);
            this.layoutControlItem8.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem8.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 4, 2, 2);
            this.layoutControlItem8.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem8.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new System.Drawing.Point(0, 275);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(582, 260);
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // UserControl_UART
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl3);
            this.DoubleBuffered = true;
            this.Name = "UserControl_UART";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl3)).EndInit();
            this.layoutControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditConnectivityOption.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditTimeout.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditRetryCount.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditComPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditStationAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditDataLength.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditParity.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditBaudRate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditStopBits.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemConnectivityOption)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemRetryCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
        private DevExpress.XtraLayout.LayoutControl layoutControl3;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupSetting;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditConnectivityOption;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemConnectivityOption;
        private DevExpress.XtraEditors.TextEdit textEditTimeout;
        private DevExpress.XtraEditors.TextEdit textEditRetryCount;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemTimeout;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemRetryCount;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditComPort;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditStationAddress;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditMode;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditDataLength;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditParity;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditBaudRate;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditStopBits;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraEditors.SimpleButton simpleButtonRefreshComPort;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
    }
}
