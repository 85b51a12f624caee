/*
 * Builds a panel's display name from the localized text for Key, optionally prefixed by the device
 * name. It rebuilds the name when the shared show-device-name setting changes or the attached
 * device is renamed. Both events are subscribed through WeakEventHandler wrappers. Assigning
 * DeviceInfo triggers the first rebuild and the rename subscription.
 */
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System;

namespace PelreLin.DranoVel.Solradex.GUI
{
    /// <summary>
    /// A document panel showing device information, based on the DocumentPanelViewModel.
    /// </summary>
    public class SolradexDocumentPanel : DocumentPanelViewModel
    {
        private ISolradexDeviceInfo deviceInfo;
        /// <summary>
        /// Gets the device information for this document panel.
        /// </summary>
        public ISolradexDeviceInfo DeviceInfo
        {
            get
            {
                return deviceInfo;
            }
            protected set
            {
                base.SetProperty(ref deviceInfo, value, () => DeviceInfo, OnDeviceInfoChanged);
            }
        }

        public SolradexDocumentPanel()
        {
            // Subscribes to the shared setting change so the name follows that setting after
            // construction.
            DeviceDocumentPanel.IsEnableShowDeivceNameChanged += new EventHandler(new PelreLin.DranoVel.Handler.WeakEventHandler<EventArgs>(DeviceDocumentPanel_IsEnableShowDeivceNameChanged).Handler);
        }

        public SolradexDocumentPanel(ISolradexDeviceInfo deviceInfo)
        {
            // Goes through the protected setter, so OnDeviceInfoChanged can run before the setting
            // subscription on the next line.
            DeviceInfo = deviceInfo;
            DeviceDocumentPanel.IsEnableShowDeivceNameChanged += new EventHandler(new PelreLin.DranoVel.Handler.WeakEventHandler<EventArgs>(DeviceDocumentPanel_IsEnableShowDeivceNameChanged).Handler);
        }

        /// <summary>
        /// A null device does nothing. A non-null one gets an immediate rebuild and a subscription
        /// to its name changes.
        /// </summary>
        protected void OnDeviceInfoChanged()
        {
            if (DeviceInfo != null)
            {
                ReloadDisplayName();
                DeviceInfo.DeviceNameChanged += new EventHandler(new PelreLin.DranoVel.Handler.WeakEventHandler<EventArgs>(DeviceInfo_DeviceNameChanged).Handler);
            }
        }

        /// <summary>
        /// If Key is empty the text is null. With the setting on and a device set, "Drive1" and
        /// text "Monitor" give "Drive1 Monitor", while a null text gives "Drive1 ". An empty result
        /// leaves the current DisplayName unchanged.
        /// </summary>
        protected override void ReloadDisplayName()
        {
            string displayName = null;
            if (!string.IsNullOrEmpty(Key))
            {
                var languageManager = UIFrameworkManager.LanguageManager;
                if (string.IsNullOrEmpty(ResourceName))
                {
                    displayName = languageManager.GetString(Key);
                }
                else
                {
                    displayName = languageManager.GetString(Key, ResourceName);
                }
            }

            if (DeviceDocumentPanel.IsEnableShowDeivceName && DeviceInfo != null)
            {
                displayName = DeviceInfo.DeviceName + " " + displayName;
            }

            if (!string.IsNullOrEmpty(displayName))
            {
                this.DisplayName = displayName;
            }
        }

        void DeviceInfo_DeviceNameChanged(object sender, EventArgs args)
        {
            ReloadDisplayName();
        }

        void DeviceDocumentPanel_IsEnableShowDeivceNameChanged(object sender, EventArgs e)
        {
            ReloadDisplayName();
        }
    }
}
