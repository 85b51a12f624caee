/*
 * View model for a dialog that chooses a type and a name. Assigning ItemData picks the first
 * visible type from its TaskTypeCollection, and that choice fills QuamevikName with ItemData's
 * default name for the type, which can then be edited. Confirming raises Confirmed with the type's
 * Type string and the current name, and cancelling raises Cancel. Both paths can be reached
 * through the lazily built commands or through OnKeyDown.
 */
using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows.Input;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    public class QuamevikAddSymbolViewModel : ViewModelBase
    {
        

        #region Ctor
        public QuamevikAddSymbolViewModel()
        {
        }

        #endregion

        #region Property

        ICommand confirmCommand;

        ICommand cancelCommand;

        string quamevikName = string.Empty;

        QuamevikTypeViewModel quamevikType;

        ItemViewModel itemData;

        string selectItem = string.Empty;

        public ItemViewModel ItemData
        {
            get { return itemData; }
            set
            {
                SetProperty(ref itemData, value, "ItemData");
                // Setting QuamevikType also sets QuamevikName from ItemData, so ItemData must be stored
                // before the loop runs.
                if (value != null)
                {
                    foreach (QuamevikTypeViewModel t in value.TaskTypeCollection)
                    {
                        // The first visible type becomes the default; if none is visible, QuamevikType
                        // and QuamevikName keep their earlier values.
                        if (t.IsVisable)
                        {
                            QuamevikType = t;
                            break;
                        }
                    }
                }
            }
        }

        public QuamevikTypeViewModel QuamevikType
        {
            get { return quamevikType; }
            // This setter raises no change notification itself; the bound QuamevikName update comes
            // from the QuamevikName setter.
            set
            {
                quamevikType = value;
                // Both ItemData and value are dereferenced here, so the type must be non-null and
                // ItemData must already be set. Every type change overwrites whatever name had
                // been entered.
                this.QuamevikName = this.ItemData.GetDefaultName(value.Type);
            }
        }

        public string QuamevikName
        {
            get { return quamevikName; }
            set { SetProperty(ref quamevikName, value, "QuamevikName"); }
        }

        public string SelectItem
        {
            get { return selectItem; }
            set { SetProperty(ref selectItem, value, "SelectItem"); }
        }

        /// <summary>
        /// 完成时Action
        /// </summary>
        public event Action<string,string> Confirmed;

        /// <summary>
        /// 取消时Action
        /// </summary>
        public event EventHandler Cancel;
        #endregion
        #region Command
        /// <summary>
        /// 自定义是否能够点击OK按钮
        /// </summary>
        public bool IsValid
        {
            get { return GetProperty(() => IsValid); }
            set { SetProperty(() => IsValid, value); }
        }

        public ICommand ConfirmCommand
        {
            get
            {
                // The command is built on first read and then cached, so every later read and
                // binding gets the same instance.
                return this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(new Action(OnConfirm), true));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(new Action(OnCancel), true));
            }
        }

        #endregion

        #region Method

        public void OnConfirm()
        {
            // With no subscribers nothing happens. With subscribers, QuamevikType must be set,
            // since its Type is read here.
            if (this.Confirmed != null)
                this.Confirmed(this.QuamevikType.Type,this.QuamevikName);
        }

        public void OnCancel()
        {
            // Each cancel raises the event with this view model as sender and a new, empty
            // EventArgs.
            if (this.Cancel != null)
                this.Cancel(this, new EventArgs());
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            // Escape maps to cancel and Enter to confirm, other keys are ignored, and the event is
            // never marked handled here.
            switch (e.Key)
            {
                case Key.Escape:
                    this.OnCancel();
                    break;
                case Key.Enter:
                    this.OnConfirm();
                    break;
            }
        }

        #endregion
    }
}
