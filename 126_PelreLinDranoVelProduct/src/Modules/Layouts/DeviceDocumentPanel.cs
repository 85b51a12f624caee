/*
 * A document panel bound to one device, whose caption comes from a localized key and can be
 * prefixed with the device name, and whose tooltip comes from a delegate the owner assigns. One
 * static flag is shared by every panel. Changing that flag raises a static event that each
 * instance subscribes to in its constructor, so every live panel rebuilds its caption and tooltip.
 * Assigning Device refreshes both and listens for the device's name changes, and disposal detaches
 * the handlers and clears the device.
 */
#region using

using System;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Handler;

#endregion

namespace PelreLin.DranoVel.Product.Modules.Layouts
{
    public class DeviceDocumentPanel : DocumentPanelViewModel
    {
        #region Events

        /// <summary>
        /// Static, so one subscription list serves all panels; it is raised with a null sender.
        /// </summary>
        public static event EventHandler IsEnableShowDeivceNameChanged;

        #endregion

        #region Constructors

        public DeviceDocumentPanel()
        {
            IsEnableShowDeivceNameChanged += new WeakEventHandler<System.EventArgs>(new EventHandler<EventArgs>(DeviceDocumentPanel_IsEnableShowDeivceNameChanged)).Handler;
        }

        /// <summary>
        /// Chaining to the parameterless constructor subscribes to the shared flag event before
        /// Device is assigned.
        /// </summary>
        public DeviceDocumentPanel(IDevice device) : this()
        {
            Device = device;
        }

        #endregion

        #region Fields

        private static bool _isEnableShowDeivceName = false;
        private IDevice _device;

        #endregion

        #region Properties

        public static bool IsEnableShowDeivceName
        {
            get { return _isEnableShowDeivceName; }
            set
            {
                // Only a real change raises the event, so assigning the current value does not
                // reload every panel.
                if (value != _isEnableShowDeivceName)
                {
                    _isEnableShowDeivceName = value;
                    IsEnableShowDeivceNameChanged?.Invoke(null, EventArgs.Empty);
                }
            }
        }

        public IDevice Device
        {
            get { return _device; }
            protected set { Set(ref _device, value, OnDeviceChanged, "Device"); }
        }

        #endregion

        #region Methods

        protected void OnDeviceChanged()
        {
            if (Device != null)
            {
                ReloadDisplayName();

                ReloadToolTip();

                this.Device.DataChanged += new WeakEventHandler<DeviceEventArgs>(Device_DataChanged).Handler;
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            if (Device != null)
            {
                this.Device.DataChanged -= Device_DataChanged;
                Device = null;
            }

            IsEnableShowDeivceNameChanged -= DeviceDocumentPanel_IsEnableShowDeivceNameChanged;
        }

        /// <summary>
        /// With the flag on, a Key resolving to "Monitor" and a device named "PLC1" give the
        /// caption "PLC1 Monitor". With an empty Key the caption becomes "PLC1 ", because
        /// concatenating null yields an empty string.
        /// </summary>
        protected override void ReloadDisplayName()
        {
            string displayName = null;
            if (!string.IsNullOrEmpty(Key))
            {
                ILanguageManager languageManager = UIFrameworkManager.LanguageManager;
                if (string.IsNullOrEmpty(ResourceName))
                {
                    displayName = languageManager.GetString(Key);
                }
                else
                {
                    displayName = languageManager.GetString(Key, ResourceName);
                }
            }

            if (IsEnableShowDeivceName)
            {
                if (Device != null)
                {
                    displayName = _device.Name + @" " + displayName;
                }
            }

            // An empty result, such as no Key with the flag off, leaves the previous DisplayName
            // in place.
            if (!string.IsNullOrEmpty(displayName))
            {
                DisplayName = displayName;
            }
        }

        /// <summary>
        /// When the owner has not assigned GetNodeFullPath, the tooltip is set to null.
        /// </summary>
        protected virtual void ReloadToolTip() => ToolTip = GetNodeFullPath?.Invoke();

        protected override void OnLanguageChanged()
        {
            base.OnLanguageChanged();

            ReloadToolTip();
        }

        #endregion

        #region ExtendMethods

        public System.Func<object> GetNodeName;
        public System.Func<object> GetNodeFullPath;

        #endregion

        #region EventHandlers

        private void Device_DataChanged(object Device, DeviceEventArgs args)
        {
            // Other device data messages leave the caption and tooltip untouched.
            if (args.Message == "Name")
            {
                ReloadDisplayName();

                ReloadToolTip();
            }
        }

        private void DeviceDocumentPanel_IsEnableShowDeivceNameChanged(object sender, EventArgs e)
        {
            ReloadDisplayName();

            ReloadToolTip();
        }

        #endregion
    }
}
