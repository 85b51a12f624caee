using System;
using System.ComponentModel;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// Model of the small dialog that asks for the name of a new item. Check returns the name of a
    /// CheckResult member for a good name (the subclasses use Pass, Successful or None), else the
    /// message shown at the name box; OK is offered only for a good name.
    /// </summary>
    public abstract class AddItemViewModel : ViewModelBase, IDataErrorInfo
    {
        protected string newItemName = string.Empty;

        /// <summary>True where the new item also takes a comment (the dialog then shows a comment box).</summary>
        protected bool supportComment;

        protected string comment = string.Empty;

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

        public bool SupportComment
        {
            get { return supportComment; }
        }

        public string Comment
        {
            get { return comment; }
            set
            {
                if (comment != value)
                {
                    comment = value;
                    RaisePropertyChanged("Comment");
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
                return IsPass(result) ? string.Empty : result;
            }
        }

        public bool CanConfirm()
        {
            return IsPass(Check());
        }

        private static bool IsPass(string result)
        {
            return Enum.IsDefined(typeof(CheckResult), result ?? string.Empty);
        }

        public void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        protected abstract void OnConfirm();

        protected abstract string Check();
    }
}
