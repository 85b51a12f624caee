/*
 * Binds a CommgrConnectorSource's driver, station address, IP target, port, label and type to
 * DevExpress editors laid out in one layout group. RefreshUi is the entry point: it enables the
 * panel only for that connector type, fills the driver list and the 0–255 station list, adds
 * two-way bindings, then rebuilds the IP list. The view controller kept in WeakVc is the state
 * shared with ResetComboBoxIpAddress and the tooltip handler, and ClearDataBindings drops both the
 * bindings and that reference. The CanChangeConnectionSetting event decides whether the combo
 * boxes are made to look read-only, and changing the driver reloads the IP choices and shows or
 * hides the IP rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Communication.ConnectorSource;
using System.Data;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.CommunicationSetting
{
    internal sealed class UserControl_COMMGR : UserControlCommunicationSetting
    {
        public UserControl_COMMGR()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Asked through Invoke_CanChangeConnectionSetting; with no handler changes count as
        /// allowed, and with several handlers only the last handler's result is used.
        /// </summary>
        public event Func<bool> CanChangeConnectionSetting = null;




        /// <summary>
        /// Hands the host the root group so it can place these layout items in its own layout.
        /// </summary>
        public override DevExpress.XtraLayout.LayoutControlGroup ExtractLayoutControlGroup()
        {
            return Root;
        }

        public override void RefreshUi(Form_ActionDialog.ViewController vc)
        {
            CommgrConnectorSource commgrSetting;
            // The assignment inside the condition both tests the type and captures the source; any
            // other source, or a null controller, disables the panel and leaves it unbound here.
            if (vc != null && (commgrSetting = vc.ConnectorSetting.DataSource as CommgrConnectorSource) != null)
            {
                this.Enabled = true;
            }
            else
            {
                this.Enabled = false;
                return;
            }

            // Old bindings must go first, because WinForms throws when a second binding is added
            // for the same property of a control.
            this.ClearDataBindings();
            this.WeakVc.SetTarget(vc);

            this.comboBoxDriver.Properties.Items.Clear();
            this.comboBoxStationAddress.Properties.Items.Clear();

            var driverNameIdPairList = new List<CommgrSetInfo.DriverNameIdPair>();
            CommgrSetInfo.GetDriverNameAndIdList(ref driverNameIdPairList);

            // Matches by string, so DriverId 3 matches the entry whose DriverID is "3".
            var item = driverNameIdPairList.FirstOrDefault(x => x.DriverID == commgrSetting.DriverId.ToString());
            // Locks the panel when no drivers exist, or when the stored driver is not among them
            // and changes are refused; the IP rows are hidden and no bindings are made.
            if (driverNameIdPairList.Any() == false || (item == null && Invoke_CanChangeConnectionSetting() == false))
            {
                foreach (Control cs in this.GetInteractiveControls())
                {
                    cs.Enabled = false;
                }

                force_disable_if_not_allow(true);

                this.SetVisibilityForIpTypeUi(DevExpress.XtraLayout.Utils.LayoutVisibility.Never);
                return;
            }

            foreach (Control cs in this.GetInteractiveControls())
            {
                cs.Enabled = true;
            }

            foreach (var item1 in driverNameIdPairList)
            {
                this.comboBoxDriver.Properties.Items.Add(item1);
            }

            // Station addresses 0 through 255, 256 entries.
            for (int i = 0; i < 256; i++)
            {
                this.comboBoxStationAddress.Properties.Items.Add(i);
            }


            // OnPropertyChanged writes each edit back to the source at once; the station address
            // binds to SlaveID on ConnectorSetting, not on the COMMGR source.
            this.comboBoxDriver.DataBindings.Add("Text", commgrSetting, "DriverName", false, DataSourceUpdateMode.OnPropertyChanged);
            this.comboBoxStationAddress.DataBindings.Add("Text", vc.ConnectorSetting, "SlaveID", false, DataSourceUpdateMode.OnPropertyChanged);
            this.comboBoxIpAddress.DataBindings.Add("Text", commgrSetting.TargetIpAddressInfo, "DisplayName", false, DataSourceUpdateMode.OnPropertyChanged);
            this.textEditPort.DataBindings.Add("Text", commgrSetting.TargetIpAddressInfo, "Port", false, DataSourceUpdateMode.OnPropertyChanged);
            this.textEditLabel.DataBindings.Add("Text", commgrSetting, "RemoteComment", false, DataSourceUpdateMode.OnPropertyChanged);
            this.textEditType.DataBindings.Add("Text", commgrSetting, "RemoteDeviceTypeStr", false, DataSourceUpdateMode.OnPropertyChanged);

            // Runs after binding, so setting the IP combo's Text here goes through its binding
            // into TargetIpAddressInfo.
            ResetComboBoxIpAddress();


            #region force_disable_if_not_allow

            // force disable
            void force_disable_if_not_allow(bool forceDisable)
            {
                // forceDisable true skips the event check; false applies the read-only look only
                // when changes are refused.
                if (forceDisable || Invoke_CanChangeConnectionSetting() == false)
                {
                    comboBoxDriver.MakeComboBoxEditLooksLikeReadOnlyTextField();
                    comboBoxIpAddress.MakeComboBoxEditLooksLikeReadOnlyTextField();
                    comboBoxStationAddress.MakeComboBoxEditLooksLikeReadOnlyTextField();
                }
            }

            #endregion force_disable_if_not_allow

            force_disable_if_not_allow(false);
        }

        /// <summary>
        /// Clears bindings on every editor listed by GetInteractiveControls and forgets the
        /// controller, so later handlers return early.
        /// </summary>
        public override void ClearDataBindings()
        {
            foreach (var item in this.GetInteractiveControls())
            {
                item.DataBindings.Clear();
            }

            WeakVc.SetTarget(null);
        }

        /// <summary>
        /// The single list used for enabling, disabling and unbinding; an editor left out of it
        /// keeps stale bindings.
        /// </summary>
        private Control[] GetInteractiveControls()
        {
            return new Control[]
            {
                comboBoxDriver, //0, // Driver Name
                textEditPort,   //1, // Port(TCP/IP)
                textEditLabel,  //2, // Label
                textEditType,   //3, // Type
                comboBoxStationAddress, //4, // Station address
                comboBoxIpAddress,      //5, // IP Address
            };
        }

        private void ComboBoxDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResetComboBoxIpAddress();
        }

        private void ResetComboBoxIpAddress()
        {
            // The controller is held weakly and cleared on unbind, so the method does nothing once
            // it is gone.
            if (this.WeakVc.TryGetTarget(out var vc) == false)
            {
                return;
            }

            this.comboBoxIpAddress.Properties.Items.Clear();

            var ipInfoList = new List<IpAddressInfo>();
            CommgrSetInfo.DriverInterface interfaceType;

            // The "is var" pattern always matches; the real test is the null check that follows.
            if ((vc.ConnectorSetting.DataSource as CommgrConnectorSource) is var commgrSetting &&
                commgrSetting == null)
            {
                return;
            }

            CommgrSetInfo.GetIpList(commgrSetting.DriverId, ipInfoList, true);
            foreach (IpAddressInfo item in ipInfoList)
            {
                this.comboBoxIpAddress.Properties.Items.Add(item.DisplayName);
            }

            if (ipInfoList.Any())
            {
                // Keeps the stored target if it is still listed, otherwise falls back to the first
                // entry; with an empty list the text is left unchanged.
                if (ipInfoList.Any(x => x.DisplayName == commgrSetting.TargetIpAddressInfo.DisplayName))
                {
                    this.comboBoxIpAddress.Text = commgrSetting.TargetIpAddressInfo.DisplayName;
                }
                else
                {
                    this.comboBoxIpAddress.Text = ipInfoList.FirstOrDefault().DisplayName;
                }
            }

            // Only IP-type drivers show the IP address, port, label and type rows.
            CommgrSetInfo.GetDriverType(commgrSetting.DriverId, out interfaceType);
            if (interfaceType == CommgrSetInfo.DriverInterface.IPType)
            {
                this.SetVisibilityForIpTypeUi(DevExpress.XtraLayout.Utils.LayoutVisibility.Always);
            }
            else
            {
                this.SetVisibilityForIpTypeUi(DevExpress.XtraLayout.Utils.LayoutVisibility.Never);
            }
        }

        private void SetVisibilityForIpTypeUi(DevExpress.XtraLayout.Utils.LayoutVisibility v)
        {
            this.layoutControlItemIpAddress.Visibility = v;
            this.layoutControlItemPort.Visibility = v;
            this.layoutControlItemLabel.Visibility = v;
            this.layoutControlItemType.Visibility = v;
        }

        /// <summary>
        /// Hooks the popup's list box so hovering over an item shows details for that address.
        /// </summary>
        void ComboBoxIpAddress_Popup(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.Popup.PopupListBoxForm editorPopup = ((sender as DevExpress.Utils.Win.IPopupControl).PopupWindow as DevExpress.XtraEditors.Popup.PopupListBoxForm);
            editorPopup.ListBox.MouseMove += ListBox_MouseMove;
            editorPopup.ListBox.MouseLeave += ListBox_MouseLeave;
        }
        void ListBox_MouseLeave(object sender, EventArgs e)
        {
            this.toolTipController1.HideHint();
        }
        void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            if(this.WeakVc.TryGetTarget(out var vc) == false)
            {
                return;
            }

            DevExpress.XtraEditors.Popup.PopupListBox listBox = sender as DevExpress.XtraEditors.Popup.PopupListBox;
            DevExpress.XtraEditors.ComboBoxEdit editor = listBox.OwnerEdit;
            // IndexFromPoint gives -1 when the pointer is not over an item, which hides the hint.
            int index = listBox.IndexFromPoint(new Point(e.X, e.Y));
            if (index == -1)
            {
                toolTipController1.HideHint();
            }
            else
            {
                // Rebuilds an IpAddressInfo from the listed display string, then shows the remote
                // comment and device type on two lines at the pointer's screen position.
                IpAddressInfo tempIp = new IpAddressInfo(editor.Properties.Items[index].ToString());
                var commgrSetting = vc.ConnectorSetting.DataSource as CommgrConnectorSource;
                if (commgrSetting != null)
                {
                    int id = commgrSetting.DriverId;

                    string toolTipStr =
                        CommgrSetInfo.GetRemoteComment(id, tempIp) + "\n" +
                        CommgrSetInfo.GetRemoteDeviceTypeStr(id, tempIp);

                    this.toolTipController1.ShowHint(toolTipStr, listBox.PointToScreen(new Point(e.X, e.Y)));
                }

            }
        }
        bool Invoke_CanChangeConnectionSetting()
        {
            // A missing handler yields null, which the coalescing turns into true.
            return this.CanChangeConnectionSetting?.Invoke() ?? true;
        }

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);

            // Cleared after base disposal so the control no longer holds references to
            // subscribers.
            this.CanChangeConnectionSetting = null;
        }
        #region Component Designer generated code
        /// <summary>
        /// Stacks six layout items at 24-pixel steps under Root and wires the driver-change and
        /// IP-popup handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_COMMGR));
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.textEditType = new DevExpress.XtraEditors.TextEdit();
            this.textEditLabel = new DevExpress.XtraEditors.TextEdit();
            this.textEditPort = new DevExpress.XtraEditors.TextEdit();
            this.comboBoxIpAddress = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxStationAddress = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxDriver = new DevExpress.XtraEditors.ComboBoxEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemDriver = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemStationAddress = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemIpAddress = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemPort = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemLabel = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemType = new DevExpress.XtraLayout.LayoutControlItem();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditLabel.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxIpAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxStationAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxDriver.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemDriver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemStationAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemIpAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemType)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.AllowCustomization = false;
            this.layoutControl1.Controls.Add(this.textEditType);
            this.layoutControl1.Controls.Add(this.textEditLabel);
            this.layoutControl1.Controls.Add(this.textEditPort);
            this.layoutControl1.Controls.Add(this.comboBoxIpAddress);
            this.layoutControl1.Controls.Add(this.comboBoxStationAddress);
            this.layoutControl1.Controls.Add(this.comboBoxDriver);
            resources.ApplyResources(this.layoutControl1, "layoutControl1");
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.Root;
            // 
            // textEditType
            // 
            resources.ApplyResources(this.textEditType, "textEditType");
            this.textEditType.Name = "textEditType";
            this.textEditType.Properties.AllowFocused = false;
            this.textEditType.Properties.Mask.EditMask = resources.GetString("textEditType.Properties.Mask.EditMask");
            this.textEditType.Properties.NullValuePrompt = resources.GetString("textEditType.Properties.NullValuePrompt");
            this.textEditType.Properties.ReadOnly = true;
            this.textEditType.StyleController = this.layoutControl1;
            // 
            // textEditLabel
            // 
            resources.ApplyResources(this.textEditLabel, "textEditLabel");
            this.textEditLabel.Name = "textEditLabel";
            this.textEditLabel.Properties.AllowFocused = false;
            this.textEditLabel.Properties.Mask.EditMask = resources.GetString("textEditLabel.Properties.Mask.EditMask");
            this.textEditLabel.Properties.NullValuePrompt = resources.GetString("textEditLabel.Properties.NullValuePrompt");
            this.textEditLabel.Properties.ReadOnly = true;
            this.textEditLabel.StyleController = this.layoutControl1;
            // 
            // textEditPort
            // 
            resources.ApplyResources(this.textEditPort, "textEditPort");
            this.textEditPort.Name = "textEditPort";
            this.textEditPort.Properties.AllowFocused = false;
            this.textEditPort.Properties.Mask.EditMask = resources.GetString("textEditPort.Properties.Mask.EditMask");
            this.textEditPort.Properties.NullValuePrompt = resources.GetString("textEditPort.Properties.NullValuePrompt");
            this.textEditPort.Properties.ReadOnly = true;
            this.textEditPort.StyleController = this.layoutControl1;
            // 
            // comboBoxIpAddress
            // 
            resources.ApplyResources(this.comboBoxIpAddress, "comboBoxIpAddress");
            this.comboBoxIpAddress.Name = "comboBoxIpAddress";
            this.comboBoxIpAddress.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxIpAddress.Properties.Buttons"))))});
            this.comboBoxIpAddress.Properties.NullValuePrompt = resources.GetString("comboBoxIpAddress.Properties.NullValuePrompt");
            this.comboBoxIpAddress.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxIpAddress.StyleController = this.layoutControl1;
            this.comboBoxIpAddress.Popup += ComboBoxIpAddress_Popup;
            // 
            // comboBoxStationAddress
            // 
            resources.ApplyResources(this.comboBoxStationAddress, "comboBoxStationAddress");
            this.comboBoxStationAddress.Name = "comboBoxStationAddress";
            this.comboBoxStationAddress.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxStationAddress.Properties.Buttons"))))});
            this.comboBoxStationAddress.Properties.NullValuePrompt = resources.GetString("comboBoxStationAddress.Properties.NullValuePrompt");
            this.comboBoxStationAddress.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxStationAddress.StyleController = this.layoutControl1;
            // 
            // comboBoxDriver
            // 
            resources.ApplyResources(this.comboBoxDriver, "comboBoxDriver");
            this.comboBoxDriver.Name = "comboBoxDriver";
            this.comboBoxDriver.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxDriver.Properties.Buttons"))))});
            this.comboBoxDriver.Properties.NullValuePrompt = resources.GetString("comboBoxDriver.Properties.NullValuePrompt");
            this.comboBoxDriver.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxDriver.StyleController = this.layoutControl1;
            this.comboBoxDriver.SelectedIndexChanged += ComboBoxDriver_SelectedIndexChanged;
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemDriver,
            this.layoutControlItemStationAddress,
            this.layoutControlItemIpAddress,
            this.layoutControlItemPort,
            this.layoutControlItemLabel,
            this.layoutControlItemType});
            this.Root.Name = "Root";
            this.Root.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.Root.Size = new System.Drawing.Size(324, 175);
            this.Root.TextVisible = false;
            // 
            // layoutControlItemDriver
            // 
            this.layoutControlItemDriver.Control = this.comboBoxDriver;
            this.layoutControlItemDriver.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemDriver.Name = "layoutControlItemDriver";
            this.layoutControlItemDriver.Size = new System.Drawing.Size(324, 24);
            resources.ApplyResources(this.layoutControlItemDriver, "layoutControlItemDriver");
            this.layoutControlItemDriver.TextSize = new System.Drawing.Size(90, 14);
            // 
            // layoutControlItemStationAddress
            // 
            this.layoutControlItemStationAddress.Control = this.comboBoxStationAddress;
            this.layoutControlItemStationAddress.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItemStationAddress.Name = "layoutControlItemStationAddress";
            this.layoutControlItemStationAddress.Size = new System.Drawing.Size(324, 24);
            resources.ApplyResources(this.layoutControlItemStationAddress, "layoutControlItemStationAddress");
            this.layoutControlItemStationAddress.TextSize = new System.Drawing.Size(90, 14);
            // 
            // layoutControlItemIpAddress
            // 
            this.layoutControlItemIpAddress.Control = this.comboBoxIpAddress;
            this.layoutControlItemIpAddress.Location = new System.Drawing.Point(0, 48);
            this.layoutControlItemIpAddress.Name = "layoutControlItemIpAddress";
            this.layoutControlItemIpAddress.Size = new System.Drawing.Size(324, 24);
            resources.ApplyResources(this.layoutControlItemIpAddress, "layoutControlItemIpAddress");
            this.layoutControlItemIpAddress.TextSize = new System.Drawing.Size(90, 14);
            // 
            // layoutControlItemPort
            // 
            this.layoutControlItemPort.Control = this.textEditPort;
            this.layoutControlItemPort.Location = new System.Drawing.Point(0, 72);
            this.layoutControlItemPort.Name = "layoutControlItemPort";
            this.layoutControlItemPort.Size = new System.Drawing.Size(324, 24);
            resources.ApplyResources(this.layoutControlItemPort, "layoutControlItemPort");
            this.layoutControlItemPort.TextSize = new System.Drawing.Size(90, 14);
            // 
            // layoutControlItemLabel
            // 
            this.layoutControlItemLabel.Control = this.textEditLabel;
            this.layoutControlItemLabel.Location = new System.Drawing.Point(0, 96);
            this.layoutControlItemLabel.Name = "layoutControlItemLabel";
            this.layoutControlItemLabel.Size = new System.Drawing.Size(324, 24);
            resources.ApplyResources(this.layoutControlItemLabel, "layoutControlItemLabel");
            this.layoutControlItemLabel.TextSize = new System.Drawing.Size(90, 14);
            // 
            // layoutControlItemType
            // 
            this.layoutControlItemType.Control = this.textEditType;
            this.layoutControlItemType.Location = new System.Drawing.Point(0, 120);
            this.layoutControlItemType.Name = "layoutControlItemType";
            this.layoutControlItemType.Size = new System.Drawing.Size(324, 55);
            resources.ApplyResources(this.layoutControlItemType, "layoutControlItemType");
            this.layoutControlItemType.TextSize = new System.Drawing.Size(90, 14);
            // 
            // UserControl_COMMGR
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl1);
            this.Name = "UserControl_COMMGR";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textEditType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditLabel.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxIpAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxStationAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxDriver.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemDriver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemStationAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemIpAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemType)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Designer
        private IContainer components;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxDriver;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemDriver;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxStationAddress;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemStationAddress;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxIpAddress;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemIpAddress;
        private DevExpress.XtraEditors.TextEdit textEditPort;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemPort;
        private DevExpress.XtraEditors.TextEdit textEditLabel;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemLabel;
        private DevExpress.XtraEditors.TextEdit textEditType;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemType;
        /// <summary>
        /// Created with the components container, so it is disposed along with it in Dispose.
        /// </summary>
        private DevExpress.Utils.ToolTipController toolTipController1;
        #endregion
    }
}
