/*
 * Backs a dialog that asks whether a rename refactoring from OldName to NewName should be applied.
 * Each of the four commands is created on first read and calls a handler that raises the matching
 * event, so the owning view can close the dialog and act. Confirm and Deny first check
 * RememberSelection and, when it is true, store a do-not-ask state on the shell resolved through
 * IoC. MessageString is rebuilt from a localized format string whenever NewName is set, so OldName
 * must be assigned before NewName.
 */
using System;
using System.Text;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Option.Interface;

namespace PelreLin.DranoVel.Programming.UI.Utility
{
    public class RefactoringRenameCheckViewModel : UIViewModelBase, IDisposable
    {
        public RefactoringRenameCheckViewModel()
        {
        }

        public event EventHandler Confirmed;

        private System.Windows.Input.ICommand confirmCommand;
        public System.Windows.Input.ICommand ConfirmCommand
        {
            get
            {
                // The command is built only on the first read and cached in the field, so every
                // later read and binding gets the same instance.
                return this.confirmCommand ?? (this.confirmCommand = UIFramework.Mvvm.DelegateCommandFactory.Create(new System.Action(OnConfirm), true));
            }
        }

        public event EventHandler Deny;

        private System.Windows.Input.ICommand denyCommand;
        public System.Windows.Input.ICommand DenyCommand
        {
            get
            {
                return denyCommand ?? (denyCommand = UIFramework.Mvvm.DelegateCommandFactory.Create(new System.Action(OnDeny), true));
            }
        }

        public event EventHandler Cancel;

        private System.Windows.Input.ICommand cancelCommand;
        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = UIFramework.Mvvm.DelegateCommandFactory.Create(new System.Action(OnCancel), true));
            }
        }

        public event EventHandler Option;

        private System.Windows.Input.ICommand optionCommand;
        public System.Windows.Input.ICommand OptionCommand
        {
            get
            {
                return optionCommand ?? (optionCommand = UIFramework.Mvvm.DelegateCommandFactory.Create(new System.Action(OnOption), true));
            }
        }

        /// <summary>
        /// When RememberSelection is set, the automatic-refactoring state is stored before
        /// Confirmed is raised, so listeners already see it. The cast assumes the shell implements
        /// IVarRefactoringRenameFunc; if it does not, the cast throws InvalidCastException.
        /// </summary>
        public void OnConfirm()
        {
            // OnConfirm
            if (RememberSelection == true)
            {
                var uishell = IoC.Get<UIFramework.IShell>();
                if(uishell != null)
                {
                    ((IVarRefactoringRenameFunc)uishell).DoNotAskRefactoringRename = VarRefactoringRenameState.DonotAskAndAutoRefactoring;
                }
            }

            if (Confirmed != null)
            {
                Confirmed(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Mirrors OnConfirm, but stores the state that skips the refactoring before raising Deny.
        /// </summary>
        public void OnDeny()
        {
            // OnDeny
            if(RememberSelection == true)
            {
                var uishell = IoC.Get<UIFramework.IShell>();
                if (uishell != null)
                {
                    ((IVarRefactoringRenameFunc)uishell).DoNotAskRefactoringRename = VarRefactoringRenameState.DonotAskAndDonotRefactoring;
                }
            }
            
            if(Deny != null)
            {
                Deny(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Cancel and Option only raise their events and never change the stored state.
        /// </summary>
        public void OnCancel()
        {
            if (Cancel != null)
            {
                Cancel(this, EventArgs.Empty);
            }
        }

        public void OnOption()
        {
            if (this.Option != null)
            {
                this.Option(this, EventArgs.Empty);
            }
        }

        private bool rememberSelection;
        /// <summary>
        /// Read only by OnConfirm and OnDeny; while it is false, neither of them writes to the
        /// shell.
        /// </summary>
        public bool RememberSelection
        {
            get { return this.rememberSelection; }
            set
            {
                this.rememberSelection = value;
            }
        }

        private string oldName { get; set; }
        public string OldName
        {
            get { return oldName; }
            set
            {
                this.oldName = value;
            }
        }

        private string newName { get; set; }
        public string NewName
        {
            get { return newName; }
            set
            {
                this.newName = value;
                // The message uses whatever OldName holds at this moment; setting OldName later
                // does not rebuild it.
                this.messageString = GetDisplayMessage();
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private string messageString;
        public string MessageString
        {
            get { return messageString; }
            set
            {
                // Assigning through this setter raises PropertyChanged with the name
                // MessageString.
                this.messageString = value;
                this.NotifyPropertyChanged(nameof(this.MessageString));
            }
        }

        private string GetDisplayMessage()
        {
            string strMessage = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_REFACTORING_RENAME");
            // OldName fills placeholder {0} and NewName fills {1}. For example, with the format
            // "Rename {0} to {1}?", OldName "a" and NewName "b", the result is "Rename a to b?". A
            // null name becomes an empty string.
            return string.Format(strMessage, this.OldName, this.NewName);
        }

        #region IDisposable Support
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// Only sets the flag on the first call; later calls and the disposing argument have no
        /// further effect.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer passes false because managed objects must not be used during finalization.
        /// </summary>
        ~RefactoringRenameCheckViewModel()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(false);
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion

    }
}
