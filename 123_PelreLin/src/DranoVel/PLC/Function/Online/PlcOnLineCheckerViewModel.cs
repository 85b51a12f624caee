/*
 * View model for the go-online check dialog: it shows a list of CheckItem rows and lets the user
 * pick an ONLINE_CHECK_ACTION_RESULT. Confirming, by the command or the Enter key, is allowed only
 * once a value other than None is chosen, and passes that value to Confirmed. Cancelling, by the
 * command or the Escape key, raises Cancel.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;

namespace PelreLin.DranoVel.Plc.Function.Online
{
    class PlcOnLineCheckerViewModel : ViewModelBase
    {
        /// <summary>
        /// This is a delegate field rather than an event, so assigning to it replaces any handler
        /// already set. It receives RadioEnum as it stands at the moment of confirmation.
        /// </summary>
        public System.Action<PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT> Confirmed;

        private ICommand confirmCommand;
        private ICommand cancelCommand;

        PlcOnlineChecker plcOnlineChecker;

        public event EventHandler Cancel;

        public PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT RadioEnum
        {
            get { return GetProperty(() => RadioEnum); }
            set { SetProperty(() => RadioEnum, value); }
        }

        public ICommand ConfirmCommand
        {
            get 
            { 
                return confirmCommand ?? (confirmCommand = DelegateCommandFactory.Create(OnConfirm, CanConfirmExecute)); 
            }
        }

        private bool CanConfirmExecute()
        {
            return RadioEnum != PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.None;
        }

        public ICommand CancelCommand
        {
            get 
            { 
                return cancelCommand ?? (cancelCommand = DelegateCommandFactory.Create(OnCancel, true)); 
            }
        }

        public List<CheckItem> ErrorMessageList
        {
            get { return GetProperty(() => ErrorMessageList); }
            set { SetProperty(() => ErrorMessageList, value); }
        }

        public bool IsUserSelectedAnyItem
        {
            get { return GetProperty(() => IsUserSelectedAnyItem); }
            set { SetProperty(() => IsUserSelectedAnyItem, value); }
        }

        /// <summary>
        /// Reads the checker's not-compiled flag on every access rather than keeping a copy.
        /// </summary>
        public bool Visibility
        {
            get { return plcOnlineChecker.deviceIsNotCompile_Programing; }
        }

        public PlcOnLineCheckerViewModel(PlcOnlineChecker plcOnlineChecker)
        {
            this.plcOnlineChecker = plcOnlineChecker;
            RadioEnum = PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.None;
            ErrorMessageList = new List<CheckItem>();
        }

        /// <summary>
        /// A null list is ignored. Otherwise the rows are replaced inside the same list instance,
        /// so the property setter is not called again.
        /// </summary>
        public void UpdateErrorList(List<CheckItem> updList)
        {
            if (null == updList) return;
            ErrorMessageList.Clear();
            foreach (CheckItem item in updList)
            {
                ErrorMessageList.Add(item);
            }
        }

        public void OnConfirm()
        {
            // This is set before Confirmed runs, so handlers already see it as true.
            IsUserSelectedAnyItem = true;
            Confirmed?.Invoke(RadioEnum);
        }

        public void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }
        
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                OnCancel();
            }
            else if (e.Key == Key.Enter)
            {
                if (CanConfirmExecute())
                {
                    OnConfirm();
                }
            }
            else
            {
                return;
            }
        }
    }
}
