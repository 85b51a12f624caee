/*
 * Holds the download items and three commands. OK and cancel only raise Confirmed or Canceled, and
 * a listener decides what happens next. Set-password opens a modal password dialog and, on
 * confirm, copies the typed password onto the item passed as the command parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Product.Function
{
    public class DownloadItemViewModel : NotifyPropertyChanged
    {
        private IList<DownloadItem> _downloadItems;

        public ICommand CancelCommand
        {
            get; private set;
        }
        
        public IList<DownloadItem> DownloadItems
        {
            get { return _downloadItems; }
            set { base.Set(ref _downloadItems, value); }
        }

        public ICommand OkCommand
        {
            get; private set;
        }

        public ICommand SetPasswordCommand
        {
            get; private set;
        }

        public event EventHandler Canceled;

        public event EventHandler Confirmed;

        public DownloadItemViewModel()
        {
            CancelCommand = DelegateCommandFactory.Create(OnCancel, true);
            OkCommand = DelegateCommandFactory.Create(OnOk, true);
            // The set-password command takes a DownloadItem parameter and is enabled only when
            // CanSetPasswordCommadExecute allows it.
            SetPasswordCommand = DelegateCommandFactory.Create<DownloadItem>(OnSetPassword, CanSetPasswordCommadExecute);
        }

        private bool CanSetPasswordCommadExecute(DownloadItem item)
        {
            // Returns false for a null parameter or for an item whose IsSupportPassword is false.
            return item?.IsSupportPassword ?? false;
        }

        private void OnCancel()
        {
            Canceled?.Invoke(this, EventArgs.Empty);
        }

        private void OnOk()
        {
            Confirmed?.Invoke(this, EventArgs.Empty);
        }

        private void OnSetPassword(DownloadItem item)
        {
            PasswordWin passwordWin = new PasswordWin();
            // The control is its own data context, so its OKCommand and CancelCommand properties
            // are the binding targets.
            passwordWin.DataContext = passwordWin;

            var window = WindowService.CreateWindow(Language.PRG_Password, passwordWin);

            // Both handlers are attached before ShowDialog, which blocks until one of them closes
            // the window.
            passwordWin.Canceled += (s, e) =>
            {
                window.Close();
            };

            passwordWin.Confirmed += (s, e) =>
            {
                // Only confirm writes the password; cancel leaves item.Password unchanged.
                item.Password = passwordWin.pbeNewPassword.Password;
                window.Close();
            };

            window.ShowDialog();
        }

    }
}
