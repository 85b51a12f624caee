/*
 * Document panel bound to one device, keeping its title and tooltip in step with the device name
 * and the current language. The title is the localized Key text, with the device name put in front
 * when the static DeviceDocumentPanel switch is on. The tooltip is the layer display name of an
 * optional function tree node, or else the title. Both constructors subscribe to the static
 * switch-changed event, and setting DeviceInfo subscribes to its name-changed event. OnDispose
 * removes both handlers, so a panel that is never disposed stays referenced by the static event.
 */
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows.Input;

namespace PelreLin.DranoVel.Tc.GUI
{
    public class TcDocumentPanel : DocumentPanelViewModel
    {
        private ITcDeviceInfo deviceInfo;
        public ITcDeviceInfo DeviceInfo
        {
            get
            {
                return this.deviceInfo;
            }
            protected set
            {
                // OnDeviceInfoChanged is passed to SetProperty as the change callback; it is what
                // refreshes the texts and hooks the new device's name event.
                SetProperty<ITcDeviceInfo>(ref this.deviceInfo, value, () => this.DeviceInfo, OnDeviceInfoChanged);
            }
        }

        private readonly ITreeNodeItem tcFunctionNodeItem;

        public TcDocumentPanel()
        {
            DeviceDocumentPanel.IsEnableShowDeivceNameChanged += DeviceDocumentPanelIsEnableShowDeivceNameChanged;
        }

        public TcDocumentPanel(ITcDeviceInfo deviceInfo, ITreeNodeItem functionNodeItem = null)
        {
            // DeviceInfo is set before tcFunctionNodeItem is assigned, so the callback's
            // ReloadToolTip first sets the tooltip to DisplayName; the code below then replaces it
            // with the node's layer name.
            DeviceInfo = deviceInfo;
            DeviceDocumentPanel.IsEnableShowDeivceNameChanged += DeviceDocumentPanelIsEnableShowDeivceNameChanged;

            if (functionNodeItem != null)
            {
                tcFunctionNodeItem = functionNodeItem;
                ToolTip = tcFunctionNodeItem.GetTreeNodeLayerDisplayName();
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            // The field is cleared directly rather than through the setter, so no change callback
            // runs during disposal.
            if (this.deviceInfo != null)
            {
                this.deviceInfo.DeviceNameChanged -= DeviceInfoDeviceNameChanged;
                this.deviceInfo = null;
            }

            DeviceDocumentPanel.IsEnableShowDeivceNameChanged -= DeviceDocumentPanelIsEnableShowDeivceNameChanged;
        }

        protected virtual void ReloadToolTip()
        {
            if (tcFunctionNodeItem == null)
            {
                ToolTip = DisplayName;
            }
            else
            {
                ToolTip = tcFunctionNodeItem.GetTreeNodeLayerDisplayName();
            }
        }

        protected override void ReloadDisplayName()
        {
            string displayName = null;
            // With an empty Key, displayName stays null and only the device-name prefix below can
            // produce a title.
            if (!string.IsNullOrEmpty(Key))
            {
                if (string.IsNullOrEmpty(ResourceName))
                {
                    displayName = UIFrameworkManager.LanguageManager.GetString(Key);
                }
                else
                {
                    displayName = UIFrameworkManager.LanguageManager.GetString(Key, ResourceName);
                }
            }

            // Example: Key text "Trend" and device name "TC1" give "TC1 Trend". With no Key text
            // the result is "TC1 " because concatenating null adds nothing.
            if (DeviceDocumentPanel.IsEnableShowDeivceName && DeviceInfo != null)
            {
                displayName = DeviceInfo.DeviceName + " " + displayName;
            }

            // An empty result leaves the existing DisplayName unchanged instead of blanking it.
            if (!string.IsNullOrEmpty(displayName))
            {
                DisplayName = displayName;
            }
        }

        protected void ShowLoadingDecorator()
        {
            // Begin and complete states carry the same message key, so each Show call should be
            // matched by a Hide call.
            SetLoadState(new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading"));
        }

        protected void HideLoadingDecorator()
        {
            SetLoadState(new LoadStateEventArgs(LoadState.LoadComplete, "BOP_Loading"));
        }

        protected void OnDeviceInfoChanged()
        {
            if (DeviceInfo != null)
            {
                ReloadDisplayName();
                ReloadToolTip();

                this.deviceInfo.DeviceNameChanged += DeviceInfoDeviceNameChanged;
            }
        }

        private void DeviceInfoDeviceNameChanged(object sender, EventArgs args)
        {
            ReloadDisplayName();
            ReloadToolTip();
        }

        private void DeviceDocumentPanelIsEnableShowDeivceNameChanged(object sender, EventArgs e)
        {
            ReloadDisplayName();
            ReloadToolTip();
        }

        protected override void OnLanguageChanged()
        {
            base.OnLanguageChanged();
            // The tooltip is refreshed after the base handler so that a fallback to DisplayName
            // picks up the newly localized title.
            ReloadToolTip();
        }
    }
}
