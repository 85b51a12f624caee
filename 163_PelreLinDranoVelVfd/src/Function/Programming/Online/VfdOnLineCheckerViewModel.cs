/*
 * Backs the online-check dialog. It holds the list of failed CheckItem entries and the user's
 * choice of ONLINE_CHECK_ACTION_RESULT in RadioEnum. Confirm is enabled only once the choice is
 * not None; it sets IsUserSelectedAnyItem and passes the choice to Confirmed. Cancel, by command
 * or the Escape key, raises the Cancel event.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace PelreLin.DranoVel.Vfd.Function.Programming.Online
{
    public class VfdOnLineCheckerViewModel : ViewModelBase
    {

        public event EventHandler Cancel;
        /// <summary>
        /// A single assignable callback rather than an event, so assigning it replaces any earlier
        /// handler.
        /// </summary>
        public Action<VfdOnlineChecker.ONLINE_CHECK_ACTION_RESULT> Confirmed;

        public VfdOnLineCheckerViewModel(VfdOnlineChecker vfdOnlineChecker)
        {
            this.vfdOnlineChecker = vfdOnlineChecker;
            // Starting at None keeps ConfirmCommand disabled until the user picks an action.
            RadioEnum = VfdOnlineChecker.ONLINE_CHECK_ACTION_RESULT.None;
            ErrorMessageList = new List<CheckItem>();
        }

        private ICommand confirmCommand;
        private ICommand cancelCommand;

        private VfdOnlineChecker vfdOnlineChecker;

        public VfdOnlineChecker.ONLINE_CHECK_ACTION_RESULT RadioEnum
        {
            get { return GetProperty(() => RadioEnum); }
            set { SetProperty(() => RadioEnum, value); }
        }
        /// <summary>
        /// The command is created on first access and reused afterwards, with CanConfirmExecute as
        /// its enable rule.
        /// </summary>
        public ICommand ConfirmCommand => confirmCommand ?? (confirmCommand = DelegateCommandFactory.Create(OnConfirm, CanConfirmExecute));

        private bool CanConfirmExecute()
        {
            return !(RadioEnum == VfdOnlineChecker.ONLINE_CHECK_ACTION_RESULT.None);
        }

        public ICommand CancelCommand => cancelCommand ?? (cancelCommand = DelegateCommandFactory.Create(OnCancel, true));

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

        public bool Visibility
        {
            // Reads the checker's not-compiled flag each time; no property change is raised when
            // that flag changes.
            get { return vfdOnlineChecker.deviceIsNotCompile_Programing; }
        }

        /// <summary>
        /// A null list leaves the current entries as they are. Otherwise the existing list is
        /// cleared and refilled in place rather than replaced, so no ErrorMessageList property
        /// change is raised.
        /// </summary>
        public void UpdateErrorList(List<CheckItem> updList)
        {
            if (updList == null)
            {
                return;
            }

            ErrorMessageList.Clear();
            foreach (CheckItem tmp in updList)
            {
                ErrorMessageList.Add(tmp);
            }
        }

        #region Command
        public void OnConfirm()
        {
            IsUserSelectedAnyItem = true;
            Confirmed?.Invoke(this.RadioEnum);
        }

        public void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Enter confirms only under the same rule as ConfirmCommand, so it does nothing while
        /// RadioEnum is None.
        /// </summary>
        public void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                OnCancel();
            }
            else if (e.Key == Key.Return && CanConfirmExecute())
            {
                OnConfirm();
            }
        }
        #endregion
    }
}
