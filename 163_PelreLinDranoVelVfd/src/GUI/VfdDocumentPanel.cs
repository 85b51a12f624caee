/*
 * Builds a document panel title from a localized string and, when the global show-device-name
 * switch is on, prefixes it with the device name. The title is rebuilt whenever that switch
 * changes or the panel's device reports a new name. Both sources are subscribed through
 * WeakEventHandler wrappers, and the device subscription is added when DeviceInfo is assigned a
 * non-null value.
 */
namespace PelreLin.DranoVel.Vfd.GUI
{
    using PelreLin.DranoVel.Handler;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Globalization;
    using PelreLin.DranoVel.UIFramework.Modules.Layout;
    using PelreLin.DranoVel.Product.Modules.Layouts;

    /// <summary>
    /// VFD DocumentPanelViewModel.
    /// </summary>
    public class VfdDocumentPanel : DocumentPanelViewModel
    {
        /// <summary>
        /// device info.
        /// </summary>
        private IVfdDeviceInfo deviceInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="VfdDocumentPanel" /> class.
        /// </summary>
        public VfdDocumentPanel()
        {
            // With this constructor DeviceInfo stays null until a subclass assigns it, so
            // ReloadDisplayName shows only the localized text.
            DeviceDocumentPanel.IsEnableShowDeivceNameChanged += (new  WeakEventHandler<System.EventArgs>(DeviceDocumentPanel_IsEnableShowDeivceNameChanged)).Handler;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VfdDocumentPanel" /> class.
        /// </summary>
        /// <param name="deviceInfo">device info.</param>
        public VfdDocumentPanel(IVfdDeviceInfo deviceInfo)
        {
            // Assigning through the property rather than the field lets SetProperty run
            // OnDeviceInfoChanged, which builds the first title and hooks the name-change event.
            this.DeviceInfo = deviceInfo;
            DeviceDocumentPanel.IsEnableShowDeivceNameChanged += (new WeakEventHandler<System.EventArgs>(DeviceDocumentPanel_IsEnableShowDeivceNameChanged)).Handler;
        }

        /// <summary>
        /// Gets device info.
        /// </summary>
        public IVfdDeviceInfo DeviceInfo
        {
            get
            {
                return this.deviceInfo;

            }

            protected set
            {
                this.SetProperty(ref this.deviceInfo, value, () => this.DeviceInfo, this.OnDeviceInfoChanged);
            }
        }

        /// <summary>
        /// Reload display name.
        /// </summary>
        protected void OnDeviceInfoChanged()
        {
            if (this.DeviceInfo != null)
            {
                this.ReloadDisplayName();
                // Each assignment of a non-null DeviceInfo adds a new subscription on that object;
                // earlier DeviceInfo objects are not unsubscribed here.
                this.DeviceInfo.DeviceNameChanged += (new WeakEventHandler<System.EventArgs>(this.DeviceInfo_DeviceNameChanged)).Handler; 
            }
        }

        /// <summary>
        /// Reload display name.
        /// </summary>
        protected override void ReloadDisplayName()
        {
            // result stays null when Key is empty, so only the device-name branch can produce text
            // in that case.
            string result = null;
            if (!string.IsNullOrEmpty(this.Key))
            {
                ILanguageManager manager = UIFrameworkManager.LanguageManager;
                if (string.IsNullOrEmpty(this.ResourceName))
                {
                    result = manager.GetString(this.Key);
                }
                else
                {
                    result = manager.GetString(this.Key, this.ResourceName);
                }
            }

            // Example: a localized text of "Keypad" and a device name of "VFD1" give "VFD1
            // Keypad". With an empty Key this gives "VFD1 " with a trailing space, because
            // concatenating a null string adds nothing.
            if (DeviceDocumentPanel.IsEnableShowDeivceName && this.DeviceInfo != null)
            {
                result = this.DeviceInfo.DeviceName + " " + result;
            }

            // An empty result leaves the previous DisplayName in place rather than blanking the
            // title.
            if (!string.IsNullOrEmpty(result))
            {
                this.DisplayName = result;
            }
        }

        private void DeviceInfo_DeviceNameChanged(object sender, System.EventArgs e)
        {
            this.ReloadDisplayName();
        }

        private void DeviceDocumentPanel_IsEnableShowDeivceNameChanged(object sender, System.EventArgs e)
        {
            this.ReloadDisplayName();
        }

    }
}
