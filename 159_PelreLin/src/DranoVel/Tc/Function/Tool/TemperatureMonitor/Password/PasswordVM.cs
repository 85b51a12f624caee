/*
 * Keeps three password items and their lock flags in step with a device, and shows or hides
 * temperature-monitor items to match. The three command handlers check an entered password, first
 * by local rules and then through the device link. Each then re-reads the device status word with
 * InterpretLockFromCommunication, which sets the enable, default-lock and level-lock flags on each
 * item. The items' PropertyChanged events reach the three handlers at the end. Those handlers keep
 * one open password box at a time and at most one level lock. They also recompute the derived lock
 * properties and call SetMonitorItemsStatus to update the visibility and read-only flags of the
 * shared monitor items. The three item properties forward to the model, so the view model, the
 * model and these handlers all work on the same item instances.
 */
using PelreLin.DranoVel.Tc.Function.Communication;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor.Password
{
    public partial class PasswordVM : ViewModelBase
    {
        /// <summary>
        /// Device address that SetDefaultLock writes to; the decimal form is in the trailing
        /// comment.
        /// </summary>
        private readonly int ADDRESS_DEFAULT_LOCK = 0x107b;//4203
        /// <summary>
        /// Address used to find one item in the input list; that item stays editable under level 2
        /// and level 3 and stays visible under default lock.
        /// </summary>
        private readonly int ADDRESS_SET_VALUE = 0x1001;//4097

        #region Properties
        /// <summary>
        /// Each item property reads through to passwordModel on every call, so bindings and the
        /// handlers subscribed in the constructor see the model's own item objects.
        /// </summary>
        public PasswordItem FirstPasswordItem { get { return passwordModel.FirstPasswordItem; } }
        public PasswordItem SecondPasswordItem { get { return passwordModel.SecondPasswordItem; } }
        public PasswordItem ThirdPasswordItem { get { return passwordModel.ThirdPasswordItem; } }

        /// <summary>
        /// Cleared while any item has a password box open and set back when the box closes;
        /// InitialPasswordItems also sets it to true.
        /// </summary>
        public bool IsEnableView { get { return this.GetProperty(() => IsEnableView); } set { this.SetProperty(() => IsEnableView, value); } }
        /// <summary>
        /// Check is there any password is set
        /// </summary>
        public bool IsAnyPasswordEnable
        {
            get
            {
                // Computed on every read and never stored, so the change handlers raise
                // PropertyChanged for it themselves after an item's enable flag changes.
                if (FirstPasswordItem.IsEnablePassword || SecondPasswordItem.IsEnablePassword || ThirdPasswordItem.IsEnablePassword)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Derived on every read: true only if some item is enabled, no item is level-locked and no
        /// item has a level lock selected. For example, with only the first item enabled and
        /// nothing locked it reads true, and it flips to false once that item's IsSeclectedLock
        /// becomes true.
        /// </summary>
        public bool IsSelectedDefaultLock
        {
            get
            {
                if (IsAnyPasswordEnable)
                {
                    if (FirstPasswordItem.IsLevelLock || SecondPasswordItem.IsLevelLock || ThirdPasswordItem.IsLevelLock)
                    {
                        return false;
                    }
                    if (FirstPasswordItem.IsSeclectedLock || SecondPasswordItem.IsSeclectedLock || ThirdPasswordItem.IsSeclectedLock)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
            set
            {
                // Nothing is stored here; the getter keeps deriving its value from the items, and
                // passing false has no effect because SetDefaultLock acts only on true.
                SetDefaultLock(value);
            }
        }

        /// <summary>
        /// A level lock on any item overrides default lock. For example, second item IsDefaultLock
        /// true and third item IsLevelLock true gives false; with no level lock, any single
        /// IsDefaultLock gives true.
        /// </summary>
        public bool IsDefultLock
        {
            get
            {
                if (FirstPasswordItem.IsLevelLock || SecondPasswordItem.IsLevelLock || ThirdPasswordItem.IsLevelLock)
                {
                    return false;
                }
                if (FirstPasswordItem.IsDefaultLock || SecondPasswordItem.IsDefaultLock || ThirdPasswordItem.IsDefaultLock)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Default lock only can be selected when any password is enable and no password is level locked
        /// </summary>
        public bool CanDefaultLockBeSelected { get { return this.GetProperty(() => CanDefaultLockBeSelected); } set { this.SetProperty(() => CanDefaultLockBeSelected, value); } }

        /// <summary>
        /// Recomputed by SetPasswordSetButtonStatus whenever an item's Password or
        /// LevelLockPassword changes.
        /// </summary>
        public bool IsEnablePasswordSetButton { get { return this.GetProperty(() => IsEnablePasswordSetButton); } set { this.SetProperty(() => IsEnablePasswordSetButton, value); } }
        #endregion

        #region Command Proporty
        /// <summary>
        /// Backing fields for the commands below; each is built on first read and the same instance
        /// is returned afterwards.
        /// </summary>
        private ICommand setPasswordCommand ;
        private ICommand cancelSetPasswordCommand;
        private ICommand lockPasswordCommand;
        private ICommand cancelLockPasswordCommand;

        public System.Windows.Input.ICommand SetPasswordCommand
        {
            get
            {
                // The command parameter is the PasswordItem whose password the view submits; it
                // goes to SetPassword.
                return this.setPasswordCommand ?? (this.setPasswordCommand = DelegateCommandFactory.Create<PasswordItem>(SetPassword, true));
            }
        }
        public System.Windows.Input.ICommand CancelSetPasswordCommand
        {
            get
            {
                // Routes to CancelPassword, which inverts the item's enable flag.
                return this.cancelSetPasswordCommand ?? (this.cancelSetPasswordCommand = DelegateCommandFactory.Create<PasswordItem>(CancelPassword, true));
            }
        }
        public System.Windows.Input.ICommand LockPasswordCommand
        {
            get
            {
                // Routes to SetLockPassword, which checks the level-lock password rather than the
                // plain one.
                return this.lockPasswordCommand ?? (this.lockPasswordCommand = DelegateCommandFactory.Create<PasswordItem>(SetLockPassword, true));
            }
        }
        public System.Windows.Input.ICommand CancelLockPasswordCommand
        {
            get
            {
                // Routes to CancelLockPassword, which inverts the item's lock selection.
                return this.cancelLockPasswordCommand ?? (this.cancelLockPasswordCommand = DelegateCommandFactory.Create<PasswordItem>(CancelLockPassword, true));
            }
        }
        #endregion
    }
    public partial class PasswordVM
    {
        /// <summary>
        /// Owns the three PasswordItem instances and supplies the communication link.
        /// </summary>
        private PasswordModel passwordModel;
        private TcTemperatureMonitor temperatureMonitor;
        /// <summary>
        /// Every monitor item that SetMonitorItemsStatus changes; filled once by
        /// InitialMonitorItems.
        /// </summary>
        private List<TcTemperatureMonitorItem> allMonitorItems;
        /// <summary>
        /// Device link used to read the lock status word and to write the default-lock address.
        /// </summary>
        private ITcCommunication communication;

        public PasswordVM(PasswordModel passwordmodel,TcTemperatureMonitor temperatureMonitor)
        {
            this.passwordModel = passwordmodel;
            this.communication = passwordmodel.Communication;
            this.temperatureMonitor = temperatureMonitor;
            // Reads temperatureMonitor, so it must come after the assignment above or it would
            // fail on a null reference.
            InitialMonitorItems();
            // Subscribed last, after the monitor item list exists, so any change event from here
            // on can reach SetMonitorItemsStatus with the list in place.
            this.FirstPasswordItem.PropertyChanged += FirstPasswordItem_PropertyChanged;
            this.SecondPasswordItem.PropertyChanged += SecondPasswordItem_PropertyChanged;
            this.ThirdPasswordItem.PropertyChanged += ThirdPasswordItem_PropertyChanged;
        }
        /// <summary>
        /// Initial/Reset item's status
        /// </summary>
        public void InitialPasswordItems()
        {
            // Calls Initial on each item, enables the view again and announces IsDefultLock, which
            // is derived and has no setter of its own to raise it.
            this.FirstPasswordItem.Initial();
            this.SecondPasswordItem.Initial();
            this.ThirdPasswordItem.Initial();
            this.IsEnableView = true;
            this.RaisePropertyChanged(() => this.IsDefultLock);
        }

        /// <summary>
        /// Reads one status word from the first item's address and splits it into flags for all
        /// three items: bits 0–2 enable the first, second and third item, bit 3 is the shared
        /// default lock, and bits 6, 5 and 4 are the level locks of the first, second and third
        /// item. Example: 73 (64+8+1) enables only the first item and gives it both default lock
        /// and level lock; the other two get all flags false.
        /// </summary>
        public bool InterpretLockFromCommunication()
        {
            try
            {
                short lockValue;
                byte returnCode;
                // When GetValue reports failure, no item is touched, but IsDefultLock is still
                // announced and false is returned.
                bool isSucceed = this.communication.GetValue( FirstPasswordItem.PasswordAddress, out lockValue ,out returnCode);
                if( isSucceed)
                {
                    // Masks bit 0; the default-lock and level-lock flags below are derived from
                    // the enable flag just set, so this assignment comes first.
                    this.FirstPasswordItem.IsEnablePassword = ((lockValue & 1) == 1);
                    this.FirstPasswordItem.IsDefaultLock = this.FirstPasswordItem.IsEnablePassword && (((lockValue >> 3) & 1) == 1);
                    // Only the first item's level lock requires its own enable bit; the second and
                    // third items take bits 5 and 4 as they are.
                    this.FirstPasswordItem.IsLevelLock = this.FirstPasswordItem.IsEnablePassword && (((lockValue >> 6) & 1) == 1);
                    // Closes both password boxes on each item after its flags are loaded.
                    this.FirstPasswordItem.SetPasswordBoxSatus(false, false);

                    this.SecondPasswordItem.IsEnablePassword = (((lockValue >> 1) & 1) == 1);
                    this.SecondPasswordItem.IsDefaultLock = this.SecondPasswordItem.IsEnablePassword && (((lockValue >> 3) & 1) == 1);
                    this.SecondPasswordItem.IsLevelLock = (((lockValue >> 5) & 1) == 1);
                    this.SecondPasswordItem.SetPasswordBoxSatus(false, false);

                    this.ThirdPasswordItem.IsEnablePassword = (((lockValue >> 2) & 1) == 1);
                    this.ThirdPasswordItem.IsDefaultLock = this.ThirdPasswordItem.IsEnablePassword && (((lockValue >> 3) & 1) == 1);
                    this.ThirdPasswordItem.IsLevelLock = (((lockValue >> 4) & 1) == 1);
                    this.ThirdPasswordItem.SetPasswordBoxSatus(false, false);
                }
                this.RaisePropertyChanged(() => this.IsDefultLock);
                return isSucceed;
            }
            catch (Exception)
            {
                // Any exception turns into false; item flags already assigned before the throw
                // keep their new values.
                return false;
            }
        }
       
        #region Command Handler
        /// <summary>
        /// Runs only when the view sets IsSelectedDefaultLock to true. Every enabled item with a
        /// level lock selected is marked as default-lock selected and has its boxes closed. The
        /// device is written at most once, after all three items are checked.
        /// </summary>
        private void SetDefaultLock(bool value)
        {
            if (value)
            {
                PasswordItem workItem = null;
                // The three checks are independent, so more than one item can match; workItem ends
                // as the last match but is used only to tell whether any item matched.
                if (this.FirstPasswordItem.IsEnablePassword && this.FirstPasswordItem.IsSeclectedLock)
                {
                    workItem = this.FirstPasswordItem;
                    this.FirstPasswordItem.IsSelectedDefaultLock = value;
                    this.FirstPasswordItem.SetPasswordBoxSatus(false, false);
                    this.RaisePropertyChanged(() => IsSelectedDefaultLock);
                }
                if (this.SecondPasswordItem.IsEnablePassword && this.SecondPasswordItem.IsSeclectedLock)
                {
                    workItem = this.SecondPasswordItem;
                    this.SecondPasswordItem.IsSelectedDefaultLock = value;
                    this.SecondPasswordItem.SetPasswordBoxSatus(false, false);
                    this.RaisePropertyChanged(() => IsSelectedDefaultLock);
                }
                if (this.ThirdPasswordItem.IsEnablePassword && this.ThirdPasswordItem.IsSeclectedLock)
                {
                    workItem = this.ThirdPasswordItem;
                    this.ThirdPasswordItem.IsSelectedDefaultLock = value;
                    this.ThirdPasswordItem.SetPasswordBoxSatus(false, false);
                    this.RaisePropertyChanged(() => IsSelectedDefaultLock);
                }
                if (workItem != null)
                {
                    // The value written is zero whichever item matched.
                    short settingValue = 0;
                    byte returnCode;
                    communication.SetValue(ADDRESS_DEFAULT_LOCK, settingValue, out returnCode);
                }
            }
        }

        /// <summary>
        /// Handles a submitted password: the item's own rules and then the device must both accept
        /// it. Either way all items are reset and reloaded from the device afterwards.
        /// </summary>
        private void SetPassword(PasswordItem passwordItem)
        {
            // The && short-circuits, so the device is asked only when IsPasswordLegal accepts the
            // text.
            if (passwordItem.IsPasswordLegal(passwordItem.Password) && passwordItem.ValidatePasswordByCommunication())
            {
                passwordItem.SetPasswordBoxSatus(false, false);
            }
            else
            {
                string strMsg = UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_PWD_MSG_PWD_VERIFY_ERROR");
                string strCaption = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                MessageBoxService.Show(strMsg , strCaption, MessageBoxImage.Error);
                // Clears the rejected text from the item after the error message.
                passwordItem.Password = string.Empty;
            }
            // The reset comes before the re-read so that the flags shown afterwards come from the
            // device, whatever the outcome.
            this.InitialPasswordItems();
            this.InterpretLockFromCommunication();
        }

        /// <summary>
        /// Same pattern as SetPassword, but it checks LevelLockPassword through the lock-specific
        /// validation and does not reset the items before re-reading.
        /// </summary>
        private void SetLockPassword(PasswordItem passwordItem)
        {
            if (passwordItem.IsPasswordLegal(passwordItem.LevelLockPassword) && passwordItem.ValidateLockPasswordByCommunication())
            {
                passwordItem.SetPasswordBoxSatus(false, false);
            }
            else
            {
                
                string strMsg = UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_PWD_MSG_PWD_VERIFY_ERROR");
                string strCaption = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                MessageBoxService.Show(strMsg, strCaption, MessageBoxImage.Error);

                // On rejection the level-lock selection is undone and the item goes back to
                // default-lock selected.
                passwordItem.IsSeclectedLock = false;
                passwordItem.IsSelectedDefaultLock = true;

            }
            // Re-reads the device so the lock flags match its state after the attempt.
            this.InterpretLockFromCommunication();
        }

        private void CancelPassword(PasswordItem passwordItem)
        {
            // Inverts the enable flag and closes both boxes; when the item raises a change for it,
            // the handler below recomputes default-lock availability and monitor visibility.
            passwordItem.IsEnablePassword = !passwordItem.IsEnablePassword;
            passwordItem.SetPasswordBoxSatus(false, false);
        }

        private void CancelLockPassword(PasswordItem passwordItem)
        {
            // Inverts the level-lock selection and closes both boxes on the item.
            passwordItem.IsSeclectedLock = !passwordItem.IsSeclectedLock;
            passwordItem.SetPasswordBoxSatus(false, false);
        }
        #endregion Command Handler
    }
    public partial class PasswordVM
    {
        #region Property Change Handler
        /// <summary>
        /// For Single item Visible status check
        /// </summary>
        /// <param name="passwordItem"></param>
        private void ShowSinglePasswordBox(PasswordItem passwordItem)
        {
            // Closes the boxes of the other two items so that only the given item keeps an open
            // box; an item that matches none of the three changes nothing.
            if (passwordItem.Equals(this.FirstPasswordItem))
            {
                this.SecondPasswordItem.SetPasswordBoxSatus(false, false);
                this.ThirdPasswordItem.SetPasswordBoxSatus(false, false);
            }
            if (passwordItem.Equals(this.SecondPasswordItem))
            {
                this.FirstPasswordItem.SetPasswordBoxSatus(false, false);
                this.ThirdPasswordItem.SetPasswordBoxSatus(false, false);
            }
            if (passwordItem.Equals(this.ThirdPasswordItem))
            {
                this.FirstPasswordItem.SetPasswordBoxSatus(false, false);
                this.SecondPasswordItem.SetPasswordBoxSatus(false, false);
            }
        }

        /// <summary>
        /// For Single password item
        /// If level lock selected, can not select default
        /// </summary>
        /// <param name="passwordItem"></param>
        private void SetSingLevelLockSelected(PasswordItem passwordItem)
        {
            // When one item selects a level lock, every other enabled item is set to default-lock
            // selected; disabled items are left alone.
            if (passwordItem.Equals(this.FirstPasswordItem))
            {
                if (this.SecondPasswordItem.IsEnablePassword)
                {
                    this.SecondPasswordItem.IsSelectedDefaultLock = true;
                }
                if (this.ThirdPasswordItem.IsEnablePassword)
                {
                    this.ThirdPasswordItem.IsSelectedDefaultLock = true;
                }
            }
            if (passwordItem.Equals(this.SecondPasswordItem))
            {
                if (this.FirstPasswordItem.IsEnablePassword)
                {
                    this.FirstPasswordItem.IsSelectedDefaultLock = true;
                }
                if (this.ThirdPasswordItem.IsEnablePassword)
                {
                    this.ThirdPasswordItem.IsSelectedDefaultLock = true;
                }
            }
            if (passwordItem.Equals(this.ThirdPasswordItem))
            {
                if (this.FirstPasswordItem.IsEnablePassword)
                {
                    this.FirstPasswordItem.IsSelectedDefaultLock = true;
                }
                if (this.SecondPasswordItem.IsEnablePassword)
                {
                    this.SecondPasswordItem.IsSelectedDefaultLock = true;
                }
            }
        }

        /// <summary>
        /// For Single password item
        /// If one level lock is selected, any other one can not be selected
        /// </summary>
        /// <param name="passwordItem"></param>
        private void SetSingleLevelLock(PasswordItem passwordItem)
        {
            // Clears the level lock on every other enabled item, so at most one enabled item holds
            // a level lock; disabled items keep whatever flag they have.
            if (passwordItem.Equals(this.FirstPasswordItem))
            {
                if (this.SecondPasswordItem.IsEnablePassword)
                {
                    this.SecondPasswordItem.IsLevelLock = false;
                }
                if (this.ThirdPasswordItem.IsEnablePassword)
                {
                    this.ThirdPasswordItem.IsLevelLock = false;
                }
            }
            if (passwordItem.Equals(this.SecondPasswordItem))
            {
                if (this.FirstPasswordItem.IsEnablePassword)
                {
                    this.FirstPasswordItem.IsLevelLock = false;
                }
                if (this.ThirdPasswordItem.IsEnablePassword)
                {
                    this.ThirdPasswordItem.IsLevelLock = false;
                }
            }
            if (passwordItem.Equals(this.ThirdPasswordItem))
            {
                if (this.FirstPasswordItem.IsEnablePassword)
                {
                    this.FirstPasswordItem.IsLevelLock = false;
                }
                if (this.SecondPasswordItem.IsEnablePassword)
                {
                    this.SecondPasswordItem.IsLevelLock = false;
                }
            }
            // These values depend on the level-lock flags just changed, so they are announced
            // after all of them are cleared.
            this.RaisePropertyChanged(() => this.IsSelectedDefaultLock);
            this.RaisePropertyChanged(() => this.IsDefultLock);
            this.RaisePropertyChanged(() => this.CanDefaultLockBeSelected);
        }



        /// <summary>
        /// With status false every item loses its checkbox and lock selection. With status true the
        /// checkboxes come back for all items, but lock selection comes back only for enabled
        /// items.
        /// </summary>
        private void SetPasswordCheckableStatus(PasswordItem passwordItem, bool status)
        {
            this.FirstPasswordItem.CanPasswordBeChecked = status;
            this.SecondPasswordItem.CanPasswordBeChecked = status;
            this.ThirdPasswordItem.CanPasswordBeChecked = status;

            // The passwordItem argument plays no part; the three items are always set together.
            if (status)
            {
                this.FirstPasswordItem.CanLockBeSelected = this.FirstPasswordItem.IsEnablePassword;
                this.SecondPasswordItem.CanLockBeSelected = this.SecondPasswordItem.IsEnablePassword;
                this.ThirdPasswordItem.CanLockBeSelected = this.ThirdPasswordItem.IsEnablePassword;
            }
            else
            {
                this.FirstPasswordItem.CanLockBeSelected = status;
                this.SecondPasswordItem.CanLockBeSelected = status;
                this.ThirdPasswordItem.CanLockBeSelected = status; 
            }
        }
        private void SetLockableStatus(bool status)
        {
            // True copies each item's enable flag into CanLockBeSelected, so disabled items stay
            // unselectable; false turns lock selection off for all items.
            if (status)
            {
                this.FirstPasswordItem.CanLockBeSelected = this.FirstPasswordItem.IsEnablePassword;
                this.SecondPasswordItem.CanLockBeSelected = this.SecondPasswordItem.IsEnablePassword;
                this.ThirdPasswordItem.CanLockBeSelected = this.ThirdPasswordItem.IsEnablePassword;
            }
            else
            {
                this.FirstPasswordItem.CanLockBeSelected = status;
                this.SecondPasswordItem.CanLockBeSelected = status;
                this.ThirdPasswordItem.CanLockBeSelected = status;
            }
        }

        /// <summary>
        /// Default lock only can be selected when any password is enable and no password is level locked
        /// </summary>
        /// <param name="passwordItem"></param>
        private void SetDefaultLockable(PasswordItem passwordItem)
        {
            // The first case disables default lock while the changed item is enabled but holds
            // neither lock. The second disables it when no item is enabled. The last enables it
            // when some item is enabled. Example: the first item is enabled with no locks, so the
            // result is false even if the second item is also enabled.
            if (passwordItem.IsEnablePassword && !passwordItem.IsLevelLock && !passwordItem.IsDefaultLock )
            {
                this.CanDefaultLockBeSelected = false;
            }
            else if (!this.FirstPasswordItem.IsEnablePassword && !this.SecondPasswordItem.IsEnablePassword && !this.ThirdPasswordItem.IsEnablePassword)
            {
                this.CanDefaultLockBeSelected = false;
            }
            else if( this.IsAnyPasswordEnable)
            {
                this.CanDefaultLockBeSelected = true;
            }
        }
        /// <summary>
        /// Runs both status setters with the same flag, so CanLockBeSelected is assigned twice with
        /// the same result.
        /// </summary>
        private void SetPasswordNLockStatus(PasswordItem passwordItem, bool status)
        {
            this.SetPasswordCheckableStatus(passwordItem, status);
            this.SetLockableStatus(status);
        }

        /// <summary>
        /// Enables the set button when the open box on the given item holds text that passes
        /// IsPasswordLegal; the plain password box is checked before the level-lock box. Any object
        /// other than the three items disables it.
        /// </summary>
        private void SetPasswordSetButtonStatus(PasswordItem passwordItem)
        {
            if (passwordItem.Equals(this.FirstPasswordItem))
            {
                if (this.FirstPasswordItem.IsSetPasswordBoxVisible && this.FirstPasswordItem.IsPasswordLegal(this.FirstPasswordItem.Password))
                {
                    this.IsEnablePasswordSetButton = true ;
                }
                else if ( this.FirstPasswordItem.IsLevelLockPasswordBoxVisible && this.FirstPasswordItem.IsPasswordLegal(this.FirstPasswordItem.LevelLockPassword))
                {
                    this.IsEnablePasswordSetButton = true;
                }
                else
                { this.IsEnablePasswordSetButton = false; }
            }
            else if (passwordItem.Equals(this.SecondPasswordItem))
            { 
                if (this.SecondPasswordItem.IsSetPasswordBoxVisible && this.SecondPasswordItem.IsPasswordLegal(this.SecondPasswordItem.Password))
                {
                    this.IsEnablePasswordSetButton = true;
                }
                else if (this.SecondPasswordItem.IsLevelLockPasswordBoxVisible && this.SecondPasswordItem.IsPasswordLegal(this.SecondPasswordItem.LevelLockPassword))
                {
                    this.IsEnablePasswordSetButton = true;
                }
                else
                { this.IsEnablePasswordSetButton = false; }
            }
            else if (passwordItem.Equals(this.ThirdPasswordItem))
            {
                if (this.ThirdPasswordItem.IsSetPasswordBoxVisible && this.ThirdPasswordItem.IsPasswordLegal(this.ThirdPasswordItem.Password))
                {
                    this.IsEnablePasswordSetButton = true;
                }
                else if (this.ThirdPasswordItem.IsLevelLockPasswordBoxVisible && this.ThirdPasswordItem.IsPasswordLegal(this.ThirdPasswordItem.LevelLockPassword))
                {
                    this.IsEnablePasswordSetButton = true;
                }
                else
                { this.IsEnablePasswordSetButton = false; }
            }
            else
            {
                this.IsEnablePasswordSetButton = false; 
            }
        }

        private void InitialMonitorItems()
        {
            // Builds a new list, so the list returned by the monitor manager is not changed when
            // the six alarm items are appended below.
            this.allMonitorItems = new List<TcTemperatureMonitorItem>();
            List<TcTemperatureMonitorItem> tmpTCTemperatureMonitorItems = temperatureMonitor.TcMonitorManager.GetAllMonitorSetupItemList();
            this.allMonitorItems.AddRange(tmpTCTemperatureMonitorItems);
            TcTemperatureMonitorItem AlarmMode_1 = this.temperatureMonitor.AlarmMode_1;
            TcTemperatureMonitorItem AlarmUpper_1 = this.temperatureMonitor.AlarmUpper_1;
            TcTemperatureMonitorItem AlarmLower_1 = this.temperatureMonitor.AlarmLower_1;
            TcTemperatureMonitorItem AlarmMode_2 = this.temperatureMonitor.AlarmMode_2;
            TcTemperatureMonitorItem AlarmUpper_2 = this.temperatureMonitor.AlarmUpper_2;
            TcTemperatureMonitorItem AlarmLower_2 = this.temperatureMonitor.AlarmLower_2;

            // The six alarm items are added after the manager's setup items so they get the same
            // password-driven flags.
            this.allMonitorItems.Add(AlarmMode_1);
            this.allMonitorItems.Add(AlarmUpper_1);
            this.allMonitorItems.Add(AlarmLower_1);
            this.allMonitorItems.Add(AlarmMode_2);
            this.allMonitorItems.Add(AlarmUpper_2);
            this.allMonitorItems.Add(AlarmLower_2);
            
        }

        /// <summary>
        /// Rules by priority: level 1 lock shows every item and leaves read-only flags as they are;
        /// level 2 shows every item and makes all read-only except control items and the set
        /// value; level 3 hides everything but the set value;
        /// default lock hides everything but the set value and makes all read-only. Only one branch
        /// runs.
        /// </summary>
        private void SetMonitorItemsStatus()
        {
            // The null-conditional reads let a missing monitor yield null lists, which the Count
            // checks below skip.
            List<TcTemperatureMonitorItem> controlList = this.temperatureMonitor?.ItemsSource_Control;
            List<TcTemperatureMonitorItem> settingList = this.temperatureMonitor?.ItemsSource_Input;
            // The branches are tried in order, level 1 then 2 then 3 then default lock, and the
            // first match returns; if some password is enabled but none matches, no item changes.
            if (this.IsAnyPasswordEnable)
            {
                if (this.FirstPasswordItem.IsLevelLock)
                {
                    // Level 1 only makes visible again any item hidden earlier; read-only flags
                    // are left as they are.
                    if (this.allMonitorItems?.Count > 0)
                    {
                        foreach (TcTemperatureMonitorItem item in this.allMonitorItems)
                        {
                            item.IsVisible_PWD = true;
                        }
                    }
                    // Each branch ends by telling the manager that all areas changed, so the new
                    // flags reach the displayed items.
                    this.temperatureMonitor.TcMonitorManager.OnlineUpdatedMonitorItems(MonitorAreaType.All);
                    return;
                }
                else if (this.SecondPasswordItem.IsLevelLock)
                {
                    if (this.allMonitorItems?.Count > 0)
                    {
                        foreach (TcTemperatureMonitorItem item in this.allMonitorItems)
                        {
                            // Every item is first set read-only and visible; the control list and
                            // the set-value item are then made writable again, so this order
                            // matters.
                            item.IsReadOnly_PWD = true;
                            item.IsVisible_PWD = true;
                        }                        
                    }
                    if (controlList?.Count > 0)
                    {
                        foreach (TcTemperatureMonitorItem item in controlList)
                        {
                            item.IsReadOnly_PWD = false;
                        }
                    }
                    // Looks up the set-value item by address in the input list and makes it
                    // writable.
                    TcTemperatureMonitorItem item_0x1001 = this.temperatureMonitor.TcMonitorManager.GetMonitorItemInList(settingList, ADDRESS_SET_VALUE);
                    item_0x1001.IsReadOnly_PWD = false;
                    this.temperatureMonitor.TcMonitorManager.OnlineUpdatedMonitorItems(MonitorAreaType.All);
                    return;
                }
                else if (this.ThirdPasswordItem.IsLevelLock)
                {
                    TcTemperatureMonitorItem item_0x1001 = this.temperatureMonitor.TcMonitorManager.GetMonitorItemInList(settingList, ADDRESS_SET_VALUE);
                    if (this.allMonitorItems?.Count > 0)
                    {
                        foreach (TcTemperatureMonitorItem item in this.allMonitorItems)
                        {
                            // The set-value item only has its read-only flag cleared here; its
                            // visibility stays as it was.
                            if (item == item_0x1001)
                            {
                                item_0x1001.IsReadOnly_PWD = false;
                            }
                            else
                            {
                                item.IsReadOnly_PWD = true;
                                item.IsVisible_PWD = false;
                            }
                        }
                    }
                    this.temperatureMonitor.TcMonitorManager.OnlineUpdatedMonitorItems(MonitorAreaType.All);
                    return;
                }
                else if (this.IsDefultLock)
                {
                    TcTemperatureMonitorItem item_0x1001 = this.temperatureMonitor.TcMonitorManager.GetMonitorItemInList(settingList, ADDRESS_SET_VALUE);
                    if (this.allMonitorItems?.Count > 0)
                    {
                        foreach (TcTemperatureMonitorItem item in this.allMonitorItems)
                        {
                            // Every item except the set-value item is hidden, but all of them, the
                            // set-value item included, become read-only.
                            if (item != item_0x1001)
                            {
                                item.IsVisible_PWD = false;
                            }
                           
                            item.IsReadOnly_PWD = true; 
                        }
                    }
                    this.temperatureMonitor.TcMonitorManager.OnlineUpdatedMonitorItems(MonitorAreaType.All);
                    return;
                }
            }
            else if (!this.IsAnyPasswordEnable && !this.IsDefultLock && !this.FirstPasswordItem.IsLevelLock && !this.SecondPasswordItem.IsLevelLock && !this.ThirdPasswordItem.IsLevelLock)
            {
                if (this.allMonitorItems?.Count > 0)
                {
                    foreach (TcTemperatureMonitorItem item in this.allMonitorItems)
                    {
                        item.IsReadOnly_PWD = false;
                        item.IsVisible_PWD = true;
                    }
                }
                this.temperatureMonitor.TcMonitorManager.OnlineUpdatedMonitorItems(MonitorAreaType.All);
            }
        }

        #endregion 

        #region PasswordItem1
        /// <summary>
        /// Dispatches on the name of the first item's changed property; each matched name returns,
        /// so only one reaction runs per event.
        /// </summary>
        private void FirstPasswordItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnablePassword")
            {
                // Default-lock availability is updated before IsAnyPasswordEnable is announced and
                // the monitor items are updated.
                this.SetDefaultLockable(this.FirstPasswordItem);
                this.RaisePropertyChanged(() => this.IsAnyPasswordEnable);
                this.SetMonitorItemsStatus();
                return;
            }
            if (e.PropertyName == "IsSelectedDefaultLock")
            {
                this.RaisePropertyChanged(() => this.IsSelectedDefaultLock);
                return;
            }
            if (e.PropertyName == "IsSeclectedLock")
            {
                // When the selection is cleared, execution falls through and no later name
                // matches, so nothing else runs.
                if (this.FirstPasswordItem.IsSeclectedLock)
                {
                    SetSingLevelLockSelected(FirstPasswordItem);
                    return;
                }
            }
            if (e.PropertyName == "IsDefaultLock")
            {
                this.RaisePropertyChanged(() => this.IsSelectedDefaultLock);
                this.SetMonitorItemsStatus();
                return;
            }
            if (e.PropertyName == "IsLevelLock")
            {
                // Only setting a level lock enforces single ownership; clearing one just updates
                // the monitor items.
                if (this.FirstPasswordItem.IsLevelLock)
                {
                    SetSingleLevelLock(this.FirstPasswordItem);
                    this.SetDefaultLockable(this.FirstPasswordItem);
                }
                this.SetMonitorItemsStatus();
                return;
            }
            if (e.PropertyName == "IsSetPasswordBoxVisible")
            {
                // Both box events use the same test: while either box is open, the other items'
                // boxes close, checkboxes and lock selection are disabled and the view is locked;
                // once both are closed, they are enabled again.
                if (this.FirstPasswordItem.IsSetPasswordBoxVisible || this.FirstPasswordItem.IsLevelLockPasswordBoxVisible)
                {
                    this.ShowSinglePasswordBox(this.FirstPasswordItem);
                    this.SetPasswordNLockStatus(this.FirstPasswordItem, false);
                    this.IsEnableView = false;
                }
                else
                {
                    this.SetPasswordNLockStatus(this.FirstPasswordItem, true);
                    this.IsEnableView = true;
                }
                return;
            }
            if (e.PropertyName == "IsLevelLockPasswordBoxVisible")
            {
                if (this.FirstPasswordItem.IsSetPasswordBoxVisible || this.FirstPasswordItem.IsLevelLockPasswordBoxVisible)
                {
                    this.ShowSinglePasswordBox(this.FirstPasswordItem);
                    this.SetPasswordNLockStatus(this.FirstPasswordItem, false);
                    this.IsEnableView = false;
                }
                else
                {
                    this.SetPasswordNLockStatus(this.FirstPasswordItem, true);
                    this.IsEnableView = true;
                }
                return;
            }
            // The last check has no return because nothing follows it.
            if (e.PropertyName == "Password" || e.PropertyName == "LevelLockPassword" )
            {
                this.SetPasswordSetButtonStatus(this.FirstPasswordItem);
            }
        }
        #endregion
        #region PasswordItem2
        /// <summary>
        /// Same dispatch as the first item's handler, applied to the second item.
        /// </summary>
        private void SecondPasswordItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnablePassword")
            {
                this.SetDefaultLockable(this.SecondPasswordItem);
                this.RaisePropertyChanged(() => this.IsAnyPasswordEnable);
                this.SetMonitorItemsStatus();
                return;
            }
            if (e.PropertyName == "IsSelectedDefaultLock")
            {
                this.RaisePropertyChanged(() => this.IsSelectedDefaultLock);
                return;
            }
            if (e.PropertyName == "IsSeclectedLock")
            {
                if (this.SecondPasswordItem.IsSeclectedLock)
                {
                    SetSingLevelLockSelected(SecondPasswordItem);
                    return;
                }
            }
            if (e.PropertyName == "IsDefaultLock")
            {
                this.RaisePropertyChanged(() => this.IsSelectedDefaultLock);
                this.SetMonitorItemsStatus();
                return;
            }
            if (e.PropertyName == "IsLevelLock")
            {
                if (this.SecondPasswordItem.IsLevelLock)
                {
                    SetSingleLevelLock(this.SecondPasswordItem);
                    this.SetDefaultLockable(this.SecondPasswordItem);
                }
                this.SetMonitorItemsStatus();
                return;
            }
            if (e.PropertyName == "IsSetPasswordBoxVisible")
            {
                if (this.SecondPasswordItem.IsSetPasswordBoxVisible || this.SecondPasswordItem.IsLevelLockPasswordBoxVisible)
                {
                    this.ShowSinglePasswordBox(this.SecondPasswordItem);
                    this.SetPasswordNLockStatus(this.SecondPasswordItem, false);
                    this.IsEnableView = false;
                }
                else
                {
                    this.SetPasswordNLockStatus(this.SecondPasswordItem, true);
                    this.IsEnableView = true;
                }
                return;
            }
            if (e.PropertyName == "IsLevelLockPasswordBoxVisible")
            {
                if (this.SecondPasswordItem.IsSetPasswordBoxVisible || this.SecondPasswordItem.IsLevelLockPasswordBoxVisible)
                {
                    this.ShowSinglePasswordBox(this.SecondPasswordItem);
                    this.SetPasswordNLockStatus(this.SecondPasswordItem, false);
                    this.IsEnableView = false;
                }
                else
                {
                    this.SetPasswordNLockStatus(this.SecondPasswordItem, true);
                    this.IsEnableView = true;
                }
                return;
            }
            if (e.PropertyName == "Password" || e.PropertyName == "LevelLockPassword")
            {
                this.SetPasswordSetButtonStatus(this.SecondPasswordItem);
            }
        }
        #endregion
        #region PasswordItem3
        /// <summary>
        /// Same dispatch as the first item's handler, applied to the third item.
        /// </summary>
        private void ThirdPasswordItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnablePassword")
            {
                this.SetDefaultLockable(this.ThirdPasswordItem);
                this.RaisePropertyChanged(() => this.IsAnyPasswordEnable);
                this.SetMonitorItemsStatus();
                return;
            }
            if (e.PropertyName == "IsSelectedDefaultLock")
            {
                this.RaisePropertyChanged(() => this.IsSelectedDefaultLock);
                return;
            }
            if (e.PropertyName == "IsSeclectedLock")
            {
                if (this.ThirdPasswordItem.IsSeclectedLock)
                {
                    SetSingLevelLockSelected(ThirdPasswordItem);
                    return;
                }
            }
            if (e.PropertyName == "IsDefaultLock")
            {
                this.RaisePropertyChanged(() => this.IsSelectedDefaultLock);
                this.SetMonitorItemsStatus();
                return;
            }
            if (e.PropertyName == "IsLevelLock")
            {
                if (this.ThirdPasswordItem.IsLevelLock)
                {
                    SetSingleLevelLock(this.ThirdPasswordItem);
                    this.SetDefaultLockable(this.ThirdPasswordItem);
                }
                this.SetMonitorItemsStatus();
                return;
            }
            if (e.PropertyName == "IsSetPasswordBoxVisible")
            {
                if (this.ThirdPasswordItem.IsSetPasswordBoxVisible || this.ThirdPasswordItem.IsLevelLockPasswordBoxVisible)
                {
                    this.ShowSinglePasswordBox(this.ThirdPasswordItem);
                    this.SetPasswordNLockStatus(this.ThirdPasswordItem, false);
                    this.IsEnableView = false;
                }
                else
                {
                    this.SetPasswordNLockStatus(this.ThirdPasswordItem, true);
                    this.IsEnableView = true;
                }
                return;
            }
            if (e.PropertyName == "IsLevelLockPasswordBoxVisible")
            {
                if (this.ThirdPasswordItem.IsSetPasswordBoxVisible || this.ThirdPasswordItem.IsLevelLockPasswordBoxVisible)
                {
                    this.ShowSinglePasswordBox(this.ThirdPasswordItem);
                    this.SetPasswordNLockStatus(this.ThirdPasswordItem, false);
                    this.IsEnableView = false;
                }
                else
                {
                    this.SetPasswordNLockStatus(this.ThirdPasswordItem, true);
                    this.IsEnableView = true;
                }
                return;
            }
            if (e.PropertyName == "Password" || e.PropertyName == "LevelLockPassword")
            {
                this.SetPasswordSetButtonStatus(this.ThirdPasswordItem);
            }
        }
        #endregion
    }
}
