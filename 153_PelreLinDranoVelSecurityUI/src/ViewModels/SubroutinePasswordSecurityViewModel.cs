/*
 * The view model for the subroutine password tab. Its constructor creates the inner
 * SubroutinePasswordViewModel, gives it a localized group title and a default description, then
 * subscribes to its OverHover event so each hover message replaces Description. It also holds a
 * status message, a confirm-button flag and a refresh event for its owner.
 * SetPlcSubroutinePwdRange passes length limits down to the inner view model. Dispose releases the
 * inner view model once and sets it to null.
 */
using PelreLin.DranoVel.Security.UI.Utility;
using PelreLin.DranoVel.UIFramework;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace PelreLin.DranoVel.Security.UI.ViewModels
{
    public class SubroutinePasswordSecurityViewModel : UIViewModelBase, UIFramework.Modules.TabView.ITabItemViewModel
    {
        #region Private Members

        private ICommand confirmCommand;
        private bool disposedValue = false;

        #endregion Private Members

        #region Constructor

        public SubroutinePasswordSecurityViewModel()
        {
            SubroutinePasswordVM = new SubroutinePasswordViewModel(true);
            SubroutinePasswordVM.GroupBoxTitle = UIFrameworkManager.LanguageManager.GetString("SEC_SUBROUTINE_PASSWORD");
            Description = UIFrameworkManager.LanguageManager.GetString("SEC_SUBROUTINE_PASSWORD_DESCRIPTION");

            SubscribeHover();
        }

        #endregion Constructor

        #region Properties

        public SubroutinePasswordViewModel SubroutinePasswordVM
        {
            get => GetProperty(() => SubroutinePasswordVM);
            set => SetProperty(() => SubroutinePasswordVM, value);
        }

        #endregion Properties

        #region ITabItemViewModel Members

        /// <summary>
        /// Each read returns a new Guid, so two reads of ContentId never compare equal. Content
        /// likewise builds a new view on every access.
        /// </summary>
        public object ContentId => Guid.NewGuid();

        public object Content => new Views.SubroutinePasswordSecurityView();

        #endregion ITabItemViewModel Members

        #region IDispose Members

        ~SubroutinePasswordSecurityViewModel()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
        }

        #endregion IDispose Members

        #region Refresh

        public string Description
        {
            get => GetProperty(() => Description);
            set => SetProperty(() => Description, value);
        }

        public bool IsEnabledConfirmBtn
        {
            get => GetProperty(() => IsEnabledConfirmBtn);
            set => SetProperty(() => IsEnabledConfirmBtn, value);
        }

        public string StatusMessage
        {
            get => GetProperty(() => StatusMessage);
            set => SetProperty(() => StatusMessage, value);
        }

        public event EventHandler RefreshHandler;
        public void OnRefresh()
        {
            // The status is reset to "Not Set" before RefreshHandler is raised, so handlers run
            // after the reset and can replace it with the real state.
            this.StatusMessage = "Not Set";
            RefreshHandler?.Invoke(this, EventArgs.Empty);
        }
        #endregion
        /// <summary>
        /// The limits are copied to the inner view model as they are, and nothing here checks that
        /// minValue is at most maxValue.
        /// </summary>
        public void SetPlcSubroutinePwdRange(int minValue, int maxValue)
        {
            SubroutinePasswordVM.PasswordMinLength = minValue;
            SubroutinePasswordVM.PasswordMaxLength = maxValue;
        }
        private void UpdateDescription(string msg)
        {
            Description = msg;
        }

        private void SubscribeHover()
        {
            SubroutinePasswordVM.OverHover += UpdateDescription;
        }

        private void UnSubscribeHover()
        {
            // Removes the same handler that SubscribeHover added, so Description stops following
            // hover messages.
            SubroutinePasswordVM.OverHover -= UpdateDescription;
        }
        /// <summary>
        /// disposedValue makes repeated calls dispose the inner view model only once, and both the
        /// finalizer and Dispose take the same path whatever the flag. Afterwards
        /// SubroutinePasswordVM is null, so members that use it, such as SetPlcSubroutinePwdRange,
        /// must not be called.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                SubroutinePasswordVM.Dispose();
                SubroutinePasswordVM = null;
                disposedValue = true;
            }
        }
    }
}
