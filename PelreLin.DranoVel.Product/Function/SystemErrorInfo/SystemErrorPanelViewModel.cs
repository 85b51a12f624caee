using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.SysInformation;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// The document of a device's system information and errors (SystemErrorPanelView): it holds
    /// the tabs (MultiTabViewModel, one tab per enabled key of the dictionary), asks its manager to
    /// read the device (RefreshView), tells it which tab is shown (tabIndex) and reports the
    /// communication result of a read.
    /// </summary>
    public class SystemErrorPanelViewModel : DeviceDocumentPanel
    {
        private bool isLoadingDecoratorVisible;
        private bool isDeviceCommunicationFail;

        public SystemErrorPanelViewModel(IDevice device, DeviceType deviceType, Dictionary<string, bool> isEnableTabViewDic, ITreeNodeItem treeNode)
            : base(device)
        {
            TreeNode = treeNode;
            MultiTabVM = new MultiTabViewModel(deviceType, isEnableTabViewDic);
            MultiTabVM.TabVM.SelectedItemChangedEvent += (sender, e) => tabIndex?.Invoke(MultiTabVM.TabVM.SelectedIndex);
        }

        /// <summary>Raised to read the device again; the manager subscribes.</summary>
        public event Action<RefreshType> RefreshView;

        public MultiTabViewModel MultiTabVM { get; private set; }

        public ITreeNodeItem TreeNode { get; }

        /// <summary>Called with the index of the tab that is selected.</summary>
        public Action<int> tabIndex { get; set; }

        public bool IsLoadingDecoratorVisible
        {
            get => isLoadingDecoratorVisible;
            set => Set(ref isLoadingDecoratorVisible, value);
        }

        public bool IsDeviceCommunicationFail
        {
            get => isDeviceCommunicationFail;
            private set => Set(ref isDeviceCommunicationFail, value);
        }

        public void OnRefresh(RefreshType refreshType)
        {
            RefreshView?.Invoke(refreshType);
        }

        /// <summary>
        /// Keeps the result of the last read. A failure is written to the error list with its
        /// message, unless the refresh asks for no message.
        /// </summary>
        public void ShowCommunicationMessage(bool isSuccess, RefreshType refreshType, string deviceName, string message = null)
        {
            IsDeviceCommunicationFail = !isSuccess;
            if (isSuccess || refreshType == RefreshType.NonMessageShow)
                return;
            UIFrameworkManager.ErrorListManager?.AddItem(new ErrorListItem(ErrorListType.DranoVel, ErrorListItemType.Error,
                message ?? string.Empty, UIFrameworkManager.LanguageManager?.GetString("CMS_SystemErrorInfo"), deviceName));
        }

        protected override void OnDispose()
        {
            MultiTabVM?.Dispose();
            MultiTabVM = null;
            RefreshView = null;
            tabIndex = null;
            base.OnDispose();
        }
    }
}
