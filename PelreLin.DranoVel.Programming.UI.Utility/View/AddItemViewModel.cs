using System;
using System.ComponentModel;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// Model of the small dialog that asks for the name of a new item. Check returns
    /// CheckResult.Pass's name for a good name, else the message shown at the name box; OK is
    /// offered only for a good name.
    /// </summary>
    public abstract class AddItemViewModel : ViewModelBase, IDataErrorInfo
    {
        protected string newItemName = string.Empty;

        private ICommand confirmCommand;

        private ICommand cancelCommand;

        public event EventHandler Cancel;

        public string NewItemName
        {
            get { return newItemName; }
            set
            {
                if (newItemName != value)
                {
                    newItemName = value;
                    RaisePropertyChanged("NewItemName");
                }
            }
        }

        public ICommand ConfirmCommand
        {
            get { return confirmCommand = confirmCommand ?? DelegateCommandFactory.Create(OnConfirm, CanConfirm); }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand = cancelCommand ?? DelegateCommandFactory.Create(OnCancel); }
        }

        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName != "NewItemName")
                {
                    return string.Empty;
                }
                string result = Check();
                return result == CheckResult.Pass.ToString() ? string.Empty : result;
            }
        }

        public bool CanConfirm()
        {
            return Check() == CheckResult.Pass.ToString();
        }

        public void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        protected abstract void OnConfirm();

        protected abstract string Check();
    }
}
