/*
 * Printer dialog view model whose two lazily created commands only raise events: PreviewCommand
 * raises Preview and CancelCommand raises Canceled. The handling is left to subscribers.
 */
using System;
using System.ComponentModel.Composition;

using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Caliburn.Micro;

namespace PelreLin.DranoVel.UIFramework.Modules.Print
{
    public class PrinterViewModel : ViewModelBase
    {
        public PrinterViewModel()
        {
          
        }

        private ICommand _PreviewCommand;

        private ICommand _CancelCommand;

        /// <summary>
        /// Shared raiser for both events; it receives the delegate as it stands at call time and
        /// skips it when it is null, meaning no subscribers.
        /// </summary>
        private void RaiseDeviceEvent(EventHandler notification)
        {
            notification?.Invoke(this, EventArgs.Empty);
        }

        #region "Event"
        public event EventHandler Preview;

        public event EventHandler Canceled;
        #endregion

        public ICommand PreviewCommand
        {
            get { return _PreviewCommand ?? (_PreviewCommand = DelegateCommandFactory.Create(OnPreview, true)); }
        }

        public ICommand CancelCommand
        {
            get { return _CancelCommand ?? (_CancelCommand = DelegateCommandFactory.Create(OnCancel, true)); }
        }

        private void OnPreview()
        {
           
            RaiseDeviceEvent(Preview);
        }

        private void OnCancel()
        {
            RaiseDeviceEvent(Canceled);
        }
    }
}
