/*
 * Attaches the PLC memory reset dialog to a tree node and keeps the node usable only while the
 * device is offline. AppendTreeNode must run first: it stores the node, wires the node's
 * double-click to open the dialog, and subscribes to the device info's property changes through
 * WeekRegisterEvent. Every reported change re-reads IsOnline, sets the node's enabled state and
 * records it. A double-click while online only shows a message; otherwise it opens a modal popup
 * around a new reset view and view model, and the view model's Cancel event disposes the view
 * model and closes the window.
 */
using PelreLin.DranoVel.Plc.Function;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Plc.Function.PlcReset
{
    /// <summary>
    /// Manager for PLC reset action and program clean
    /// </summary>
    public class PlcResetManager : PlcNodeBase
    {
        private IPlcResource deviceResource;
        private DeviceInfoObject deviceInfoObject;

        private ITreeNodeItem sourceNode;

        /// <summary>
        /// Holds the inverse of the node's enabled state. It stays false until the first change
        /// event arrives, so a double-click before then opens the dialog.
        /// </summary>
        private bool isOnline;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="resource">IPlcResource</param>
        /// <param name="deviceInfo">DeviceInfoObject</param>
        public PlcResetManager(IPlcResource resource, DeviceInfoObject deviceInfo)
          : base(resource)
        {
            deviceInfoObject = deviceInfo;
            deviceResource = resource;
        }

        /// <summary>
        /// The override function to add one new tree node to parent node
        /// </summary>
        /// <param name="sourceNode">ITreeNodeItem</param>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            this.sourceNode = sourceNode;
            sourceNode.DoubleClick = OnShowResetSetting;
            // Registered after sourceNode is stored, because RaiseOnlineChanged writes to
            // sourceNode.
            deviceInfoObject.WeekRegisterEvent(new EventHandler<PropertyChangedEventArgs>(RaiseOnlineChanged));
        }

        /// <summary>
        /// The handler to raise while the online status changed.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        private void RaiseOnlineChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the device info re-evaluates the state, not only a change to
            // IsOnline, and the sender replaces the stored device info. For example, IsOnline true
            // gives IsEnabled false and isOnline true.
            if (sender is DeviceInfoObject)
            {
                deviceInfoObject = sender as DeviceInfoObject;
                sourceNode.IsEnabled = !deviceInfoObject.IsOnline;
                isOnline = !sourceNode.IsEnabled;
            }
        }

        private void OnShowResetSetting()
        {
            if (isOnline)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_StepPosition_CanNotUseWhenOnline"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), MessageBoxImage.Hand);
                return;
            }

            var resetView = new PlcResetView();
            // A new view model is built each time the dialog opens, and its constructor subscribes
            // to the process manager's finish events. The Cancel handler below disposes it, which
            // removes those subscriptions.
            var resetViewModel = new PlcResetViewModel(this.deviceResource);
            resetView.DataContext = resetViewModel;
            PopupWindowView view = new PopupWindowView();
            view.Title = UIFrameworkManager.LanguageManager.GetString("HWC_FORMAT_PLC_MEMORY");
            view.CustomContent = resetView;
            view.SizeToContent = SizeToContent.WidthAndHeight;
            view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            view.ShowIcon = false;
            view.ResizeMode = ResizeMode.NoResize;
            // Escape in the popup goes to the view model's OnCancel, so it closes the dialog the
            // same way as the Cancel command.
            view.KeyDown += new KeyEventHandler(DXWindow_PreviewKeyDown);

            resetViewModel.Cancel += (s, e) =>
            {
                resetViewModel.Dispose();
                resetView = null;
                view.Close();
            };

            // Blocks until the window closes.
            view.ShowDialog();
        }

        /// <summary>
        /// Event to determine preview key name
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">KeyEventArgs</param>
        private void DXWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Finds the view model through the popup's custom content, which is the PlcResetView
            // whose DataContext was set when the dialog opened.
            var viewmodel = (((PopupWindowView)sender).CustomContent as FrameworkElement)?.DataContext as PlcResetViewModel;
            if (e.Key == Key.Escape)
            {
                viewmodel.OnCancel();
            }
        }

        #region IDispose
        private bool disposedValue = false;

        /// <summary>
        /// Dispose function to release resource (virtual function could be rewritten)
        /// </summary>
        /// <param name="disposing">bool</param>
        public virtual void Dispose(bool disposing)
        {
            // Only records that disposal happened; no handlers are detached here.
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~PlcResetManager()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Dispose function
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion
    }
}
