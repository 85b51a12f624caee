namespace PelreLin.DranoVel.Auxiliary.Function.PlcReset
{
    using System;
    using System.ComponentModel;

    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.Programming.UI.Utility.Device;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
    using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;
    using PelreLin.DranoVel.UIFramework.Modules.WindowView;

    using Localization = PelreLin.DranoVel.UIFramework.UIFrameworkManager;

    /// <summary>
    /// The plc reset manager.
    /// </summary>
    public class PlcResetManager
    {
        #region Fields

        /// <summary>
        /// The process manager.
        /// </summary>
        private CommProcessManager processManager;

        /// <summary>
        /// The device.
        /// </summary>
        private DeviceInfoObject deviceInfoObject;

        /// <summary>
        /// The source node.
        /// </summary>
        private ITreeNodeItem sourceNode;

        /// <summary>
        /// The is online.
        /// </summary>
        private bool isOnline;

        /// <summary>
        /// The disposed value.
        /// </summary>
        private bool disposedValue;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcResetManager"/> class.
        /// </summary>
        /// <param name="processManager">
        /// The process manager.
        /// </param>
        /// <param name="deviceInfo">
        /// The device info.
        /// </param>
        public PlcResetManager(CommProcessManager processManager, DeviceInfoObject deviceInfo)
        {
            this.deviceInfoObject = deviceInfo;
            this.processManager = processManager;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Appends plc reset view to tool tree node.
        /// </summary>
        /// <returns>
        /// The <see cref="ITreeNodeItem"/>.
        /// </returns>
        public ITreeNodeItem AppendTreeNode()
        {
            // The node key is the same string as the resource key of the dialog title set in
            // OnShowResetSetting.
            ITreeNodeItem node = TreeNodeItem.Create("Reset", " /PelreLin.DranoVel.PI;component/Resources/Images/Communication/COM_FormatPLCMemory.ico");
            node.Key = "HWC_FORMAT_PLC_MEMORY";
            this.sourceNode = node;
            // Double-clicking the node opens the reset dialog, subject to the online check.
            this.sourceNode.DoubleClick = this.OnShowResetSetting;
            // From here on, device property changes keep the node's enabled state and isOnline in
            // step with the device.
            this.deviceInfoObject.WeekRegisterEvent(this.RaiseOnlineChanged);
            return node;
        }

        /// <summary>
        /// Updates the node state when the device online status changes.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private void RaiseOnlineChanged(object sender, PropertyChangedEventArgs e)
        {
            // Notifications from any other sender are ignored, and a matching sender replaces the
            // stored device.
            if (sender is DeviceInfoObject)
            {
                this.deviceInfoObject = sender as DeviceInfoObject;
                this.sourceNode.IsEnabled = !this.deviceInfoObject.IsOnline;
                // isOnline is read back from the node, so the two agree after every notification.
                // Before the first notification it stays false.
                this.isOnline = !this.sourceNode.IsEnabled;
            }
        }

        /// <summary>
        /// Showing plc reset
        /// </summary>
        private void OnShowResetSetting()
        {
            // This checks the cached flag, so a double-click that reaches the node while the
            // device is online still cannot open the dialog.
            if (this.isOnline)
            {
                MessageBoxService.Show(Localization.LanguageManager.GetString("PRG_StepPosition_CanNotUseWhenOnline"), Localization.LanguageManager.GetString("EPT_INFO"), System.Windows.MessageBoxImage.Hand);
            }
            else
            {
                // Each opening gets a new view and view model, so each dialog has its own event
                // subscriptions and status text.
                PlcResetView view = new PlcResetView();
                PlcResetViewModel viewModel = new PlcResetViewModel(this.processManager);
                view.DataContext = viewModel;
                PopupWindowView window = new PopupWindowView();
                window.Title = Localization.LanguageManager.GetString("HWC_FORMAT_PLC_MEMORY");
                window.CustomContent = view;
                window.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                window.ShowIcon = false;
                window.ResizeMode = System.Windows.ResizeMode.NoResize;

                viewModel.Cancel += (s, e) => window.Close();
                // Disposing on close detaches the view model from the shared process manager.
                // Without it, the manager's handlers keep the view model alive and it keeps
                // receiving results.
                window.Closed += (s, e) =>
                {
                    viewModel.Dispose();
                    view = null;
                };

                // This is modal: it returns only after the window has closed and the view model
                // has been disposed.
                window.ShowDialog();
            }
        }
        #region IDisposable Support

        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        public virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }
        /// <summary>
        /// Finalizes an instance of the <see cref="PlcResetManager"/> class.
        /// </summary>
        ~PlcResetManager()
        {
            // 請勿變更這個程式碼。請將清除程式碼放在上述的 Dispose(bool disposing) 中。
            this.Dispose(false);
        }

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            // 請勿變更這個程式碼。請將清除程式碼放在上述的 Dispose(bool disposing) 中。
            this.Dispose(true);
        }

        #endregion
        #endregion
    }
}
