/*
 * A document tab view model whose title and tooltip follow a device's name. It also follows a
 * global switch for showing device names and the current language. The DeviceInfo setter calls
 * OnDeviceInfoChanged, which refreshes both texts and subscribes to that device's name changes.
 * The static switch event is subscribed in each constructor. Both subscriptions are removed in
 * OnDispose, and the device reference is cleared there.
 */
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Text;

namespace PelreLin.DranoVel.Quamevik.GUI
{
    public class QuamevikDocumentPanel : DocumentPanelViewModel
    {
        private IQuamevikDeviceInfo deviceInfo = null;
        /// <summary>
        /// Set only in the second constructor; when present, the tooltip shows the tree-layer name
        /// instead of DisplayName.
        /// </summary>
        private readonly ITreeNodeItem quamevikFunctionNodeItem = null;

        /// <summary>
        /// 模組設定取得的 NodeInfo
        /// </summary>
        public IQuamevikDeviceInfo DeviceInfo
        {
            get
            {
                return deviceInfo;
            }
            protected set
            {
                // Passes OnDeviceInfoChanged as the change callback, so assigning a device
                // refreshes the texts and hooks its name event.
                base.SetProperty(ref deviceInfo, value, () => DeviceInfo, OnDeviceInfoChanged);
            }
        }

        /// <summary>
        /// 沒有DeviceInfo的狀況下创建单独的用途
        /// </summary>
        public QuamevikDocumentPanel()
            : base()
        {
            // The handler is wrapped in a WeakEventHandler before it is attached to the static
            // event.
            DeviceDocumentPanel.IsEnableShowDeivceNameChanged += new WeakEventHandler<EventArgs>(DeviceDocumentPanelIsEnableShowDeivceNameChanged).Handler;
        }

        public QuamevikDocumentPanel(IQuamevikDeviceInfo deviceInfo, ITreeNodeItem functionNodeItem = null)
            : base()
        {
            // Assigned through the property, not the field, so the change callback runs and
            // subscribes to the device's name changes.
            DeviceInfo = deviceInfo;
            DeviceDocumentPanel.IsEnableShowDeivceNameChanged += new WeakEventHandler<EventArgs>(DeviceDocumentPanelIsEnableShowDeivceNameChanged).Handler;
            if (functionNodeItem != null)
            {
                quamevikFunctionNodeItem = functionNodeItem;
                // Set here as well as in ReloadToolTip, because the DeviceInfo assignment above
                // ran before the function node was stored.
                ToolTip = quamevikFunctionNodeItem.GetTreeNodeLayerDisplayName();
            }            
        }

        /// <summary>
        /// 清空事件及關閉頁籤傳入物件參考
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            // Unhooks the device event before dropping the reference; a panel built without device
            // info skips this step.
            if (deviceInfo != null)
            {
                deviceInfo.DeviceNameChanged -= DeviceInfoDeviceNameChanged;
                deviceInfo = null;
            }
            DeviceDocumentPanel.IsEnableShowDeivceNameChanged -= DeviceDocumentPanelIsEnableShowDeivceNameChanged;
        }

        /// <summary>
        /// 重新顯示 ToolTip
        /// </summary>
        protected virtual void ReloadToolTip()
        {
            // Without a function node the tooltip falls back to the current DisplayName, so it
            // should be reloaded after ReloadDisplayName.
            if (quamevikFunctionNodeItem == null)
            {
                ToolTip = DisplayName;
                return;
            }
            ToolTip = quamevikFunctionNodeItem.GetTreeNodeLayerDisplayName();
        }

        /// <summary>
        /// 重新整理 DisplayName
        /// </summary>
        protected override void ReloadDisplayName()
        {
            // Resolves Key through the language manager, using ResourceName when it is set. When
            // the global switch is on, it prefixes the device name. Example: text "Ladder" and
            // device "PLC1" give "PLC1 Ladder". With an empty Key it gives "PLC1 ", which is still
            // non-empty and is applied.
            string displayName = null;

            if (!String.IsNullOrEmpty(Key))
            {
                if (String.IsNullOrEmpty(ResourceName))
                {
                    displayName = UIFrameworkManager.LanguageManager.GetString(Key);
                }
                else
                {
                    displayName = UIFrameworkManager.LanguageManager.GetString(Key, ResourceName);
                }
            }

            if (DeviceDocumentPanel.IsEnableShowDeivceName && DeviceInfo != null)
            {
                displayName = DeviceInfo.DeviceName + " " + displayName;
            }

            // If nothing resolved, the previous DisplayName is kept rather than cleared.
            if (!String.IsNullOrEmpty(displayName))
            {
                DisplayName = displayName;
            }
        }

        /// <summary>
        /// 顯示 Loading
        /// </summary>
        protected void ShowLoadingDecorator()
        {
            // Show and hide use the same resource key and differ only in the LoadState they send.
            SetLoadState(new LoadStateEventArgs(LoadState.Loading, "BOP_Loading"));
        }

        /// <summary>
        /// 隱藏 Loading
        /// </summary>
        protected void HideLoadingDecorator()
        {
            SetLoadState(new LoadStateEventArgs(LoadState.LoadComplete, "BOP_Loading"));
        }

        /// <summary>
        /// 刷新
        /// </summary>
        protected void OnDeviceInfoChanged()
        {
            // A null DeviceInfo leaves the texts and subscriptions unchanged.
            if (DeviceInfo != null)
            {
                ReloadDisplayName();
                ReloadToolTip();

                DeviceInfo.DeviceNameChanged += DeviceInfoDeviceNameChanged;
            }
        }

        private void DeviceInfoDeviceNameChanged(object sender, EventArgs args)
        {            
            ReloadDisplayName();
            ReloadToolTip();
        }

        /// <summary>
        /// Fires when the global show-device-name switch flips, so open tabs add or drop the device
        /// prefix.
        /// </summary>
        private void DeviceDocumentPanelIsEnableShowDeivceNameChanged(object sender, EventArgs e)
        {
            ReloadDisplayName();
            ReloadToolTip();
        }

        /// <summary>
        /// Refreshes the tooltip after the base handles the language change, so a tooltip that
        /// copies DisplayName picks up the translated text.
        /// </summary>
        protected override void OnLanguageChanged()
        {
            base.OnLanguageChanged();
            
            ReloadToolTip();
        }
    }
}
