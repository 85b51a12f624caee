/*
 * User control for entering a password. It exposes OK and cancel commands that are created on
 * first use. Running a command raises Confirmed or Canceled; reading the password and closing any
 * window are left to the subscriber.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Product.Function
{
    /// <summary>
    /// PasswordWin.xaml 的交互逻辑
    /// </summary>
    public partial class PasswordWin : UserControl
    {
        private ICommand _okCommand;

        private ICommand _cancelCommand;

        public event EventHandler Confirmed;

        public event EventHandler Canceled;

        public PasswordWin()
        {
            this.InitializeComponent();
        }

        public ICommand OKCommand
        {
            get
            {
                // Built on first access and cached, so every later read returns the same command
                // instance.
                return _okCommand ?? (_okCommand = DelegateCommandFactory.Create(OnOK, true));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = DelegateCommandFactory.Create(OnCancel, true));
            }
        }

        /// <summary>
        /// Overridable; the base implementation only raises Confirmed through RaiseCreated.
        /// </summary>
        protected virtual void OnOK()
        {
            RaiseCreated();
        }

        protected virtual void OnCancel()
        {
            RaiseCanceled();
        }

        private void RaiseCreated()
        {
            // With no subscriber attached, the null-conditional call makes an OK press do nothing.
            Confirmed?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseCanceled()
        {
            Canceled?.Invoke(this, EventArgs.Empty);
        }
    }
}
