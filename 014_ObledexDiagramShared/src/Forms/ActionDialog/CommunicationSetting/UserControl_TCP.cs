/*
 * Shows a TCP connector's settings as a read-only panel inside the action dialog. RefreshUi reads
 * the view controller's connector data source. If that source is a TcpConnectorSource, it enables
 * the panel, drops old bindings, keeps the controller in WeakVc, and binds five read-only editors
 * one way to the source's properties. ClearDataBindings undoes both the bindings and WeakVc.
 * ExtractLayoutControlGroup hands the Root group to a host layout.
 */
using System.ComponentModel;
using System.Windows.Forms;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.ConnectorSource;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.CommunicationSetting
{
    internal class UserControl_TCP : UserControlCommunicationSetting
    {
        private IContainer components;
        private LayoutControl layoutControl1;
        private LayoutControlGroup Root;
        private TextEdit textEditRetryCount;
        private TextEdit textEditTimeout;
        private TextEdit textEditStationAddress;
        private TextEdit textEditPort;
        private TextEdit textEditIpAddress;
        private LayoutControlItem layoutControlItemIpAddress;
        private LayoutControlItem layoutControlItemPort;
        private LayoutControlItem layoutControlItemStationAddress;
        private LayoutControlItem layoutControlItemTimeout;
        private LayoutControlItem layoutControlItemRetryCount;

        public UserControl_TCP()
        {
            InitializeComponent();
        }

        // ==========================================
        // Implementation of UserControlCommunicationSetting
        // ==========================================

        public override LayoutControlGroup ExtractLayoutControlGroup()
        {
            return this.Root; 
        }

        public override void RefreshUi(Form_ActionDialog.ViewController vc)
        {
            // A null controller or any other source type disables the panel and leaves its current
            // bindings in place.
            if (vc == null || !(vc.ConnectorSetting.DataSource is TcpConnectorSource currentSetting))
            {
                this.Enabled = false;
                return;
            }

            this.Enabled = true;
            // Clearing first is required, because WinForms throws when a second "Text" binding is
            // added to the same editor.
            ClearDataBindings();
            WeakVc.SetTarget(vc);

            // 綁定 TcpConnectorSource 的屬性，使用 DataSourceUpdateMode.Never 配合 UI 只讀
            this.textEditIpAddress.DataBindings.Add("Text", currentSetting, nameof(TcpConnectorSource.IpAddressString), false, DataSourceUpdateMode.Never);
            this.textEditPort.DataBindings.Add("Text", currentSetting, nameof(TcpConnectorSource.Port), false, DataSourceUpdateMode.Never);
            
            this.textEditStationAddress.DataBindings.Add("Text", currentSetting, nameof(TcpConnectorSource.SlaveID), false, DataSourceUpdateMode.Never);
            
            // Binding uses Never, so edits never flow back into the source.
            this.textEditTimeout.DataBindings.Add("Text", currentSetting, nameof(TcpConnectorSource.TimeoutMs), false, DataSourceUpdateMode.Never);
            this.textEditRetryCount.DataBindings.Add("Text", currentSetting, nameof(TcpConnectorSource.RetryCount), false, DataSourceUpdateMode.Never);
        }

        /// <summary>
        /// Each editor returned by GetInteractiveControls loses all its bindings.
        /// </summary>
        public override void ClearDataBindings()
        {
            foreach (var control in GetInteractiveControls())
            {
                control.DataBindings.Clear();
            }
            WeakVc.SetTarget(null);
        }

        /// <summary>
        /// This array must list every editor bound in RefreshUi. An editor left out keeps its
        /// binding, and the next refresh throws.
        /// </summary>
        private Control[] GetInteractiveControls()
        {
            return new Control[]
            {
                this.textEditIpAddress, this.textEditPort,
                this.textEditStationAddress, this.textEditTimeout, this.textEditRetryCount
            };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Items stack 24 pixels apart (0, 24, 48, 72, 96). The last item is 79 high, so 96 + 79
        /// fills Root's height of 175.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UserControl_TCP));
            this.layoutControl1 = new LayoutControl();
            this.textEditIpAddress = new TextEdit();
            this.textEditPort = new TextEdit();
            this.textEditStationAddress = new TextEdit();
            this.textEditTimeout = new TextEdit();
            this.textEditRetryCount = new TextEdit();
            this.Root = new LayoutControlGroup();
            this.layoutControlItemIpAddress = new LayoutControlItem();
            this.layoutControlItemPort = new LayoutControlItem();
            this.layoutControlItemStationAddress = new LayoutControlItem();
            this.layoutControlItemTimeout = new LayoutControlItem();
            this.layoutControlItemRetryCount = new LayoutControlItem();
            ((ISupportInitialize)this.layoutControl1).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((ISupportInitialize)this.textEditIpAddress.Properties).BeginInit();
            ((ISupportInitialize)this.textEditPort.Properties).BeginInit();
            ((ISupportInitialize)this.textEditStationAddress.Properties).BeginInit();
            ((ISupportInitialize)this.textEditTimeout.Properties).BeginInit();
            ((ISupportInitialize)this.textEditRetryCount.Properties).BeginInit();
            ((ISupportInitialize)this.Root).BeginInit();
            ((ISupportInitialize)this.layoutControlItemIpAddress).BeginInit();
            ((ISupportInitialize)this.layoutControlItemPort).BeginInit();
            ((ISupportInitialize)this.layoutControlItemStationAddress).BeginInit();
            ((ISupportInitialize)this.layoutControlItemTimeout).BeginInit();
            ((ISupportInitialize)this.layoutControlItemRetryCount).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            resources.ApplyResources(this.layoutControl1, "layoutControl1");
            this.layoutControl1.AllowCustomization = false;
            this.layoutControl1.Controls.Add(this.textEditIpAddress);
            this.layoutControl1.Controls.Add(this.textEditPort);
            this.layoutControl1.Controls.Add(this.textEditStationAddress);
            this.layoutControl1.Controls.Add(this.textEditTimeout);
            this.layoutControl1.Controls.Add(this.textEditRetryCount);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(619, 218, 986, 654);
            this.layoutControl1.Root = this.Root;
            // 
            // textEditIpAddress
            // 
            resources.ApplyResources(this.textEditIpAddress, "textEditIpAddress");
            this.textEditIpAddress.Name = "textEditIpAddress";
            this.textEditIpAddress.Properties.ReadOnly = true;
            this.textEditIpAddress.StyleController = this.layoutControl1;
            // 
            // textEditPort
            // 
            resources.ApplyResources(this.textEditPort, "textEditPort");
            this.textEditPort.Name = "textEditPort";
            this.textEditPort.Properties.ReadOnly = true;
            this.textEditPort.StyleController = this.layoutControl1;
            // 
            // textEditStationAddress
            // 
            resources.ApplyResources(this.textEditStationAddress, "textEditStationAddress");
            this.textEditStationAddress.Name = "textEditStationAddress";
            this.textEditStationAddress.Properties.ReadOnly = true;
            this.textEditStationAddress.StyleController = this.layoutControl1;
            // 
            // textEditTimeout
            // 
            resources.ApplyResources(this.textEditTimeout, "textEditTimeout");
            this.textEditTimeout.Name = "textEditTimeout";
            this.textEditTimeout.Properties.ReadOnly = true;
            this.textEditTimeout.StyleController = this.layoutControl1;
            // 
            // textEditRetryCount
            // 
            resources.ApplyResources(this.textEditRetryCount, "textEditRetryCount");
            this.textEditRetryCount.Name = "textEditRetryCount";
            this.textEditRetryCount.Properties.ReadOnly = true;
            this.textEditRetryCount.StyleController = this.layoutControl1;
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new BaseLayoutItem[]
            {
                this.layoutControlItemIpAddress,
                this.layoutControlItemPort,
                this.layoutControlItemStationAddress,
                this.layoutControlItemTimeout,
                this.layoutControlItemRetryCount
            });
            this.Root.Name = "Root";
            this.Root.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.Root.Size = new System.Drawing.Size(324, 175);
            this.Root.TextVisible = false;
            // 
            // layoutControlItemIpAddress
            // 
            resources.ApplyResources(this.layoutControlItemIpAddress, "layoutControlItemIpAddress");
            this.layoutControlItemIpAddress.Control = this.textEditIpAddress;
            this.layoutControlItemIpAddress.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemIpAddress.Name = "layoutControlItemIpAddress";
            this.layoutControlItemIpAddress.Size = new System.Drawing.Size(324, 24);
            this.layoutControlItemIpAddress.TextSize = new System.Drawing.Size(98, 14);
            // 
            // layoutControlItemPort
            // 
            resources.ApplyResources(this.layoutControlItemPort, "layoutControlItemPort");
            this.layoutControlItemPort.Control = this.textEditPort;
            this.layoutControlItemPort.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItemPort.Name = "layoutControlItemPort";
            this.layoutControlItemPort.Size = new System.Drawing.Size(324, 24);
            this.layoutControlItemPort.TextSize = new System.Drawing.Size(98, 14);
            // 
            // layoutControlItemStationAddress
            // 
            resources.ApplyResources(this.layoutControlItemStationAddress, "layoutControlItemStationAddress");
            this.layoutControlItemStationAddress.Control = this.textEditStationAddress;
            this.layoutControlItemStationAddress.Location = new System.Drawing.Point(0, 48);
            this.layoutControlItemStationAddress.Name = "layoutControlItemStationAddress";
            this.layoutControlItemStationAddress.Size = new System.Drawing.Size(324, 24);
            this.layoutControlItemStationAddress.TextSize = new System.Drawing.Size(98, 14);
            // 
            // layoutControlItemTimeout
            // 
            resources.ApplyResources(this.layoutControlItemTimeout, "layoutControlItemTimeout");
            this.layoutControlItemTimeout.Control = this.textEditTimeout;
            this.layoutControlItemTimeout.Location = new System.Drawing.Point(0, 72);
            this.layoutControlItemTimeout.Name = "layoutControlItemTimeout";
            this.layoutControlItemTimeout.Size = new System.Drawing.Size(324, 24);
            this.layoutControlItemTimeout.TextSize = new System.Drawing.Size(98, 14);
            // 
            // layoutControlItemRetryCount
            // 
            resources.ApplyResources(this.layoutControlItemRetryCount, "layoutControlItemRetryCount");
            this.layoutControlItemRetryCount.Control = this.textEditRetryCount;
            this.layoutControlItemRetryCount.Location = new System.Drawing.Point(0, 96);
            this.layoutControlItemRetryCount.Name = "layoutControlItemRetryCount";
            this.layoutControlItemRetryCount.Size = new System.Drawing.Size(324, 79);
            this.layoutControlItemRetryCount.TextSize = new System.Drawing.Size(98, 14);
            // 
            // UserControl_TCP
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl1);
            this.Name = "UserControl_TCP";
            ((ISupportInitialize)this.layoutControl1).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((ISupportInitialize)this.textEditIpAddress.Properties).EndInit();
            ((ISupportInitialize)this.textEditPort.Properties).EndInit();
            ((ISupportInitialize)this.textEditStationAddress.Properties).EndInit();
            ((ISupportInitialize)this.textEditTimeout.Properties).EndInit();
            ((ISupportInitialize)this.textEditRetryCount.Properties).EndInit();
            ((ISupportInitialize)this.Root).EndInit();
            ((ISupportInitialize)this.layoutControlItemIpAddress).EndInit();
            ((ISupportInitialize)this.layoutControlItemPort).EndInit();
            ((ISupportInitialize)this.layoutControlItemStationAddress).EndInit();
            ((ISupportInitialize)this.layoutControlItemTimeout).EndInit();
            ((ISupportInitialize)this.layoutControlItemRetryCount).EndInit();
            this.ResumeLayout(false);
        }
    }
}
