/*
 * Shows a list of upload items in a WPF control and exposes Cancel, OK and set-password actions
 * through its view model. Cancel and OK only raise events for the host to handle. Setting a
 * password opens a modal password window and copies the entered password onto the chosen item only
 * when that window confirms.
 */
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Product.Function
{
    /// <summary>
    /// Interaction logic for UploadItemView.xaml
    /// </summary>
    public partial class UploadItemView : UserControl
    {
        public UploadItemViewModel ViewModel { get; }

        /// <summary>
        /// ViewModel is get-only and is created before InitializeComponent, so it already exists
        /// when the XAML loads.
        /// </summary>
        public UploadItemView()
        {
            ViewModel = new UploadItemViewModel();
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so ViewModel exists before the list is
        /// assigned.
        /// </summary>
        public UploadItemView(System.Collections.Generic.IList<PelreLin.DranoVel.Product.Function.UploadItem> uploadItems) : this()
        {
            ViewModel.UploadItems = uploadItems;
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            ItemsTreeListView.ExpandToLevel(0);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            CancelButton.Focus();
        }
    }

    public class UploadItemViewModel : NotifyPropertyChanged
    {
        #region Private Fileds
        private System.Collections.Generic.IList<PelreLin.DranoVel.Product.Function.UploadItem> _uploadItems;
        #endregion

        #region Public Properties

        public System.Windows.Input.ICommand CancelCommand { get; }
        public System.Windows.Input.ICommand OkCommand { get; }
        public System.Windows.Input.ICommand SetPasswordCommand { get; }

        public event System.EventHandler Canceled;

        public event System.EventHandler Confirmed;

        public System.Collections.Generic.IList<UploadItem> UploadItems
        {
            get { return _uploadItems; }
            set { Set(ref _uploadItems, value, "UploadItems"); }
        }

        #endregion

        #region Construct

        public UploadItemViewModel()
        {
            CancelCommand = DelegateCommandFactory.Create(OnCancel, true);
            OkCommand = DelegateCommandFactory.Create(OnOk, true);
            // The password command takes the item as its parameter. It can execute only for a
            // non-null item whose IsSupportPassword is true.
            SetPasswordCommand = DelegateCommandFactory.Create<UploadItem>(OnSetPassword, item => CanSetPasswordCommadExecute(item));
        }

        private bool CanSetPasswordCommadExecute(UploadItem item)
        {
            return item?.IsSupportPassword ?? false;
        }

        #endregion

        #region Private Methods

        private void OnCancel()
        {
            // With no subscriber, the null-conditional invoke does nothing, so the command has no
            // effect.
            Canceled?.Invoke(this, System.EventArgs.Empty);
        }

        private void OnOk()
        {
            Confirmed?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Cancelling closes the window and leaves item.Password unchanged. ShowDialog blocks until
        /// either handler closes the window.
        /// </summary>
        private void OnSetPassword(UploadItem item)
        {
            var passwordWin = new PasswordWin();
            // The window is its own DataContext, so its bindings resolve against its own members.
            passwordWin.DataContext = passwordWin;
            var winbdow = PelreLin.DranoVel.UIFramework.Modules.WindowView.WindowService.CreateWindow(
                PelreLin.DranoVel.Localization.Resources.Language.PRG_Password, passwordWin);
            passwordWin.Canceled += (s, e) => { winbdow.Close(); };
            passwordWin.Confirmed += (s, e) =>
            {
                item.Password = passwordWin.pbeNewPassword.Password;
                winbdow.Close();
            };
            winbdow.ShowDialog();
        }

        #endregion
    }
}
