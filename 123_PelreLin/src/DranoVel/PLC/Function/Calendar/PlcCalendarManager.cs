/*
 * Adds an entry to the PLC tree that opens a modal real-time-clock window when double-clicked.
 * AppendTreeNode attaches the double-click handler. OnShowCalendar builds a view model for the
 * device resource and asks it whether communication is up. It passes that flag to the view, wraps
 * the view in a popup and blocks until the popup closes. The view model's Cancel event disposes it
 * and closes the popup.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Plc.Function;

namespace PelreLin.DranoVel.Plc.Function.Calendar
{
    /// <summary>
    /// PLC Project (calendar setting)
    /// </summary>
    public class PlcCalendarManager : PlcNodeBase, IDisposable
    {
        /// <summary>
        /// Device resource
        /// </summary>
        PelreLin.DranoVel.Plc.Product.IPlcResource deviceResource;
        private bool disposedValue;

        /// <summary>
        /// PLC Calendar Managet constructor
        /// </summary>
        /// <param name="resource"> PLC resource </param>
        public PlcCalendarManager(Product.IPlcResource resource) : base(resource)
        {
            this.deviceResource = resource;
        }

        /// <summary>
        /// Append calendar setting on plc tree node
        /// </summary>
        /// <param name="sourceNode"> Tree node source </param>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            // Only the node's DoubleClick handler is set here, so nothing is built until the user
            // opens the node.
            sourceNode.DoubleClick = this.OnShowCalendar;
        }

        /// <summary>
        /// Begin calendar view and calendar view model
        /// </summary>
        protected void OnShowCalendar()
        {
            PlcCalendarViewModel viewModel = new PlcCalendarViewModel(this.deviceResource);
            // The connection state is read once, before the view exists, and handed to the view's
            // constructor. A later change in connection is not passed to this view.
            bool isConnect = viewModel.IsCommunicationConnect(this.deviceResource);
            PlcCalendarView _View = new PlcCalendarView(isConnect);
            _View.DataContext = viewModel;
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("HWC_SET_RTC");
            popupWindowView.CustomContent = (FrameworkElement)_View;
            popupWindowView.Owner = Window.GetWindow(Application.Current.MainWindow);
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popupWindowView.ShowIcon = false;
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            // This handler is the path that closes the window from the view model. It disposes the
            // view model before closing so that it is cleaned up before the popup goes away.
            viewModel.Cancel += delegate
            {
                viewModel.Dispose();
                _View = null;
                popupWindowView.Close();
            };

            // ShowDialog is modal and does not return until the popup is closed, for example by
            // the Cancel handler above.
            popupWindowView.ShowDialog();
        }

        private void DXWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var dxWindow = sender as PopupWindowView;
            // The view model is found again through the popup's content DataContext, which
            // OnShowCalendar sets. Escape is then passed to the view model's OnCancel.
            PlcCalendarViewModel viewModel = (dxWindow.CustomContent as System.Windows.FrameworkElement)?.DataContext as PlcCalendarViewModel;
            if (e.Key == Key.Escape)
            {
                viewModel.OnCancel();
            }
        }

        public virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls, including the one from the finalizer, do nothing
            // after the first.
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }

        ~PlcCalendarManager()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
