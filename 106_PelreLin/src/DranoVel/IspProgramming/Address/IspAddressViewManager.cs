/*
 * Opens the modal transfer setup window for the address edit grid and guards how it closes.
 * OnPopUpAddressEditTransferView builds an AddressEditUpDownloadView inside a PopupWindowView,
 * binds an IspAddressEditUpDownloadViewModel fed from the shared addressFunction, and shows the
 * window with ShowDialog. The Closing handler asks for confirmation while the view model reports
 * IsProcessing. On any accepted close it unregisters the view model's events and clears the view's
 * DataContext.
 */
using System.Text;
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Address.View.Module;
using PelreLin.DranoVel.Undo;

namespace PelreLin.DranoVel.IspProgramming.Address
{
    public class IspAddressViewManager : AddressViewManager
    {
        public IspAddressViewManager(AddressFunction addressFunction) : base(addressFunction)
        {
        }

        public override void OnPopUpAddressEditTransferView(AddressEditGridViewModel gridViewModel, UndoableActionManager undoActionManager)
        {
            AddressEditUpDownloadView view = new AddressEditUpDownloadView();
            PopupWindowView popUpwindow = new PopupWindowView();
            popUpwindow.Title = UIFrameworkManager.LanguageManager.GetString("PRG_AddresEditTransferSetup");

            // 將 DevExpress Layout 嵌入 Window 內呈現
            popUpwindow.CustomContent = view;
            popUpwindow.ResizeMode = System.Windows.ResizeMode.NoResize;
            popUpwindow.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            popUpwindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            //設定待顯示的內容
            IspAddressEditUpDownloadViewModel viewModel = new IspAddressEditUpDownloadViewModel(gridViewModel, addressFunction.CommunicationProcessMgr);
            viewModel.UndoActionManager = undoActionManager;
            viewModel.DeviceInfoObject = this.addressFunction.DeviceInfoObject;
            viewModel.AddressManager = this.addressFunction.AddressManager;
    
            //註冊取消的事件，讓使用者取消時可以關掉視窗
            viewModel.Cancel += () => { popUpwindow.Close(); };
            //註冊當要關閉的前置作業，強制使用者沒有按取消時，要按取消，才可以關掉視窗
            popUpwindow.Closing += AddressEditTransferView_Closing;

            view.DataContext = viewModel;
            popUpwindow.ShowIcon = false;
            // ShowDialog blocks until the window closes.
            popUpwindow.ShowDialog();
        }
        private void AddressEditTransferView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The view model is reached through the hosted content rather than a stored reference,
            // so the handler works for whichever window raised the event.
            AddressEditUpDownloadView window = (sender as PopupWindowView).CustomContent as AddressEditUpDownloadView;
            var viewModel = window.DataContext as IspAddressEditUpDownloadViewModel;

            if (viewModel.IsProcessing)
            {
                var result = MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_Address_Edit_Confirm_Abort"),
                            UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "",
                            System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning, ButtonType.Default);

                if (result == System.Windows.MessageBoxResult.Yes)
                {
                    viewModel.IsProcessing = false;
                    viewModel.UnregisterAllEvent();
                    window.DataContext = null;

                }
                else
                {

                    // Declining keeps the window open: the close is cancelled and
                    // DXWindow.IsClosing is reset to false.
                    e.Cancel = true;
                    DXWindow DXwindow = sender as DXWindow;
                    DXwindow.IsClosing = false;

                }
            }
            else
            {
                // With nothing running, the window closes without a prompt and releases the view
                // model the same way as after a confirmed abort.
                viewModel.IsProcessing = false;
                viewModel.UnregisterAllEvent();
                window.DataContext = null;
            }
        }
    }
}
