/*
 * Holds the view-model state for one password level of a device: a password to set, a password to
 * verify this level's lock, permission flags and four linked lock flags that decide which input
 * box is shown. The lock flags IsSeclectedLock, IsLevelLock, IsSelectedDefaultLock and
 * IsDefaultLock update one another from their setters. Each of those setters acts only when the
 * value changes and writes its backing field before cascading, so a re-entrant call that arrives
 * with the value already in place stops at the change check. The two Validate methods turn a
 * four-digit hex string into a 16-bit value, write it to a device address through ITcCommunication
 * and read the address back. They then set the permission and lock flags from the result.
 * ResetPassword and Initial return the flags and box visibility to a starting state.
 */
using PelreLin.DranoVel.Tc.Function.Communication;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor.Password
{
    /// <summary>
    /// Defines the <see cref="PasswordItem" />.
    /// </summary>
    public class PasswordItem : NotifyPropertyChangedModel
    {
        #region VM Property   
        /// <summary>
        /// Gets or sets 密碼執行檢視權益.
        /// </summary>
        public bool CanPasswordBeChecked
        {
            get
            {
                return this.GetProperty(() => this.CanPasswordBeChecked);
            }

            set
            {
                this.SetProperty(() => this.CanPasswordBeChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets 鎖定檢視權益.
        /// </summary>
        public bool CanLockBeSelected
        {
            get
            {
                return this.GetProperty(() => this.CanLockBeSelected);
            }

            set
            {
                this.SetProperty(() => this.CanLockBeSelected, value);
            }
        }

        /// <summary>
        /// Gets 密碼位址.
        /// </summary>
        public int PasswordAddress
        {
            get
            {
                return this.GetProperty(() => this.PasswordAddress);
            }

            // Private, so the address is fixed once the constructor assigns it.
            private set
            {
                this.SetProperty(() => this.PasswordAddress, value);
            }
        }

        /// <summary>
        /// Gets Level等級鎖定位址.
        /// </summary>
        public int LockAddress
        {
            get
            {
                return this.GetProperty(() => this.LockAddress);
            }

            private set
            {
                this.SetProperty(() => this.LockAddress, value);
            }
        }

        /// <summary>
        /// Defines the isEnablePassword.
        /// </summary>
        private bool isEnablePassword = false;

        /// <summary>
        /// Gets or sets 使用密碼保護功能.
        /// </summary>
        public bool IsEnablePassword
        {
            get
            {
                // The getter reads the field rather than GetProperty, so the field is the value
                // other members and the linked setters see.
                return this.isEnablePassword;
            }

            set
            {
                if (this.isEnablePassword != value)
                {
                    this.isEnablePassword = value;
                    // Both branches make the same call, so turning the password on or off shows
                    // the set box and hides the verify box.
                    if (!value)
                    {
                        this.SetPasswordBoxSatus(true, false);
                    }
                    else
                    {
                        this.SetPasswordBoxSatus(true, false);
                    }

                    // This runs only on a real change and after the box switch, so the box
                    // visibility is already updated by the time this property is stored.
                    this.SetProperty(() => this.IsEnablePassword, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets 設置用密碼.
        /// 設置current level use密碼.
        /// </summary>
        public string Password
        {
            get
            {
                return this.GetProperty(() => this.Password);
            }

            set
            {
                this.SetProperty(() => this.Password, value);
            }
        }

        /// <summary>
        /// Gets or sets 驗證用密碼.
        /// 只有較高level密碼才可以驗證current level的鎖定層級.
        /// </summary>
        public string LevelLockPassword
        {
            get
            {
                return this.GetProperty(() => this.LevelLockPassword);
            }

            set
            {
                this.SetProperty(() => this.LevelLockPassword, value);
            }
        }

        #region 權限lock系列. 
        /// <summary>
        /// Defines the isSelectedLock.
        /// </summary>
        private bool isSelectedLock = false;

        /// <summary>
        /// Gets or sets 權限lock.
        /// 使用Password得檢視權限.
        /// </summary>
        public bool IsSeclectedLock
        {
            get
            {
                return this.isSelectedLock;
            }

            set
            {
                if (this.isSelectedLock != value)
                {
                    // The field is written before any cascade so that linked setters calling back
                    // into this one find the value unchanged and stop.
                    this.isSelectedLock = value;
                    // The cascade runs only while the password is enabled. Example: with the
                    // password on, setting true makes IsSelectedDefaultLock false and shows the
                    // verify box with the set box hidden. Setting false makes
                    // IsSelectedDefaultLock true and leaves the boxes alone.
                    if (this.IsEnablePassword)
                    {                       
                        this.IsSelectedDefaultLock = (this.isSelectedLock == false);
                        if (value)
                        {
                            this.SetPasswordBoxSatus(false, true);
                        }                       
                    }
                    RaisePropertyChanged(() => this.IsSeclectedLock);
                }
            }
        }

        /// <summary>
        /// Defines the isLevelLock.
        /// </summary>
        private bool isLevelLock = false;

        /// <summary>
        /// Gets or sets a value indicating whether 權限lock.
        /// High level 可使用驗證功能.
        /// </summary>
        public bool IsLevelLock
        {
            get
            {
                return this.isLevelLock;
            }

            set
            {
                // The property returns the field, so this is the same change check the other
                // linked flags use.
                if (this.IsLevelLock != value)
                {
                    this.isLevelLock = value;
                    // Turning the level lock on or off also selects or clears the selected lock,
                    // which may switch the boxes and IsSelectedDefaultLock as that setter
                    // describes.
                    this.IsSeclectedLock = value;
                    if (value)
                    {                        
                        // Because IsSeclectedLock ran first, a level lock set while the password
                        // was off skipped that setter's box switch. Turning the password on here
                        // then shows the set box and hides the verify box.
                        this.IsEnablePassword = true;
                    }

                    if (this.isEnablePassword)
                    {
                        // With the password on, IsDefaultLock is kept the opposite of IsLevelLock.
                        // Its setter feeds back into IsLevelLock, which already holds the matching
                        // value and stops.
                        this.IsDefaultLock = this.isLevelLock == false;
                    }
                    RaisePropertyChanged(() => this.IsLevelLock);
                }
            }
        }

        /// <summary>
        /// Defines the isSelectedDefaultLock.
        /// </summary>
        private bool isSelectedDefaultLock = false;

        /// <summary>
        /// Gets or sets a value indicating whether 預設權限.
        /// </summary>
        public bool IsSelectedDefaultLock
        {
            get
            {
                return this.isSelectedDefaultLock;
            }

            set
            {
                if (this.isSelectedDefaultLock != value)
                {
                    this.isSelectedDefaultLock = value;
                    // With the password on, IsSeclectedLock is kept the opposite of this flag.
                    if (this.IsEnablePassword)
                    {
                        this.IsSeclectedLock = !this.isSelectedDefaultLock;
                    }

                    // Only a true value reaches IsLevelLock, which it clears. Trace with the
                    // password on and true set: IsSeclectedLock becomes false. IsLevelLock becomes
                    // false. IsDefaultLock becomes true. IsSelectedDefaultLock is already true, so
                    // the chain stops. Setting false leaves IsLevelLock alone.
                    if (value)
                    {
                        this.IsLevelLock = !this.isSelectedDefaultLock;
                    }
                    RaisePropertyChanged(() => this.IsSelectedDefaultLock);
                }
            }
        }
        #endregion

        /// <summary>
        /// Defines the ADDRESS_DEFAULT_LOCK address.
        /// </summary>
        private readonly int ADDRESS_DEFAULT_LOCK = 4203;

        /// <summary>
        /// Defines the isDefaultLock.
        /// </summary>
        private bool isDefaultLock = false;

        /// <summary>
        /// Defines the level.
        /// </summary>
        private int level;

        /// <summary>
        /// Defines the communication.
        /// </summary>
        private ITcCommunication communication;

        /// <summary>
        /// Gets or sets a value indicating whether 預設載入 on 密碼默認未啟動.
        /// 啟動 => 關閉密碼保護功能
        /// 關閉 => 啟動密碼保護功能.
        /// </summary>
        public bool IsDefaultLock
        {
            get
            {
                return this.isDefaultLock;
            }

            set
            {
                // IsSelectedDefaultLock always follows this flag. IsLevelLock takes the opposite
                // value only while the password is enabled.
                if (this.IsDefaultLock != value)
                {
                    this.isDefaultLock = value;
                    this.IsSelectedDefaultLock = value;
                    if (this.isEnablePassword)
                    {
                        this.IsLevelLock = this.isDefaultLock == false;
                    }                    
                    RaisePropertyChanged(() => this.IsDefaultLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets IsSetPasswordBoxVisible.
        /// </summary>
        public bool IsSetPasswordBoxVisible
        {
            get
            {
                return this.GetProperty(() => this.IsSetPasswordBoxVisible);
            }

            // Private; the value changes only through SetPasswordBoxSatus, ResetPassword and
            // Initial.
            private set
            {
                this.SetProperty(() => this.IsSetPasswordBoxVisible, value);
            }
        }

        /// <summary>
        /// Gets or sets IsLevelLockPasswordBoxVisible.
        /// </summary>
        public bool IsLevelLockPasswordBoxVisible
        {
            get
            {
                return this.GetProperty(() => this.IsLevelLockPasswordBoxVisible);
            }

            private set
            {
                this.SetProperty(() => this.IsLevelLockPasswordBoxVisible, value);
            }
        }

        /// <summary>
        /// Gets or sets 是否可以按"設置".
        /// </summary>
        public bool IsEnableSetPasswordSetButton
        {
            get
            {
                return this.GetProperty(() => this.IsEnableSetPasswordSetButton);
            }

            set
            {
                this.SetProperty(() => this.IsEnableSetPasswordSetButton, value);
            }
        }

        /// <summary>
        /// Gets or sets 是否可以按"驗證".
        /// </summary>
        public bool IsEnableLevelLockPasswordSetButton
        {
            get
            {
                return this.GetProperty(() => this.IsEnableLevelLockPasswordSetButton);
            }

            set
            {
                this.SetProperty(() => this.IsEnableLevelLockPasswordSetButton, value);
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordItem"/> class.
        /// </summary>
        /// <param name="level">The level<see cref="int"/>.</param>
        /// <param name="passwordAddr">The passwordAddr<see cref="int"/>.</param>
        /// <param name="lockAddr">The lockAddr<see cref="int"/>.</param>
        /// <param name="communication">The communication<see cref="ITcCommunication"/>.</param>
        public PasswordItem(int level, int passwordAddr, int lockAddr, ITcCommunication communication)
        {
            // The two address properties have private setters, so this is the only place an item
            // is bound to its password and lock addresses.
            this.level = level;
            this.PasswordAddress = passwordAddr;
            this.LockAddress = lockAddr;
            this.communication = communication;
        }

        #region Function
        /// <summary>
        /// The SetPasswordBoxStatus.
        /// </summary>
        /// <param name="showSetPasswordBox">The showSetPasswordBox<see cref="bool"/>.</param>
        /// <param name="showVerifyPasswordBox">The showVerifyPasswordBox<see cref="bool"/>.</param>
        public void SetPasswordBoxSatus(bool showSetPasswordBox, bool showVerifyPasswordBox)
        {
            // The two visibilities are set independently. The lock setters in this class pass
            // (true,false) to show password entry and (false,true) to show lock verification.
            this.IsSetPasswordBoxVisible = showSetPasswordBox;
            this.IsLevelLockPasswordBoxVisible = showVerifyPasswordBox;
        }

        /// <summary>
        /// 可否執行執行修改密碼.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool CanExecuteSetPassword()
        {
            // The result always equals IsEnablePassword.
            bool canExecuteSet = false;

            if (this.IsEnablePassword)
            {
                canExecuteSet = true;
            }

            return canExecuteSet;
        }

        /// <summary>
        /// The IsPasswordLegal.
        /// 是否符合格式.
        /// </summary>
        /// <param name="pwd">The pwd<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool IsPasswordLegal(string pwd)
        {
            // A null value fails at once. Count() counts characters, so an empty string or any
            // length other than four also fails.
            bool isStringLegal = false;

            ////是否為空字串
            if (pwd != null)
            {
                if (pwd.Count() == 4)
                {
                    // The pattern accepts hex digits in either case. Example: "1a2F" is legal,
                    // while "12G4" fails on the G.
                    string pattern = @"^[A-Fa-f0-9]+$";
                    isStringLegal = Regex.IsMatch(pwd, pattern);
                }
            }

            return isStringLegal;
        }

        /// <summary>
        /// The ValidatePasswordByCommunication.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool ValidatePasswordByCommunication()
        {
            // This stays false unless the password is legal and every write and read-back below
            // returns true.
            bool isValidatePasswordAndLockSucceed = false;
            byte errorCode;

            // A legal password is parsed in base 16 into a 16-bit signed value. Example: "1A2F"
            // becomes 6703, and values from 8000 upward wrap to negatives, so "FFFF" becomes -1.
            if (this.IsPasswordLegal(this.Password))
            {
                //16位元轉10位元轉short
                short twoBytePassword = Convert.ToInt16(this.Password, 16);

                //設password
                int getBackPwdValue;
                bool setPasswordSucceed = this.communication.SetValue(this.PasswordAddress, twoBytePassword, out errorCode);
                bool getPasswordSucceed = this.communication.GetValue(this.PasswordAddress, out getBackPwdValue, out errorCode);
                // Success needs both the write and the read-back to return true; if the write
                // fails, the read result is ignored.
                isValidatePasswordAndLockSucceed = setPasswordSucceed ? getPasswordSucceed : false;

                ////等級1資料
                if (this.IsLevelLock)
                {
                    // The same value also goes to ADDRESS_DEFAULT_LOCK. The two ternaries below
                    // AND this step into the earlier result, so any failure makes the whole call
                    // false.
                    setPasswordSucceed = this.communication.SetValue(this.ADDRESS_DEFAULT_LOCK, twoBytePassword, out errorCode);
                    getPasswordSucceed = this.communication.GetValue(this.PasswordAddress, out getBackPwdValue, out errorCode);
                    isValidatePasswordAndLockSucceed = isValidatePasswordAndLockSucceed ? setPasswordSucceed : false;
                    isValidatePasswordAndLockSucceed = isValidatePasswordAndLockSucceed ? getPasswordSucceed : false;
                }
            }
            else
            {
                isValidatePasswordAndLockSucceed = false;
            }

            // IsDefaultLock is assigned through its setter, so a change here also ripples into
            // IsSelectedDefaultLock and, while the password is enabled, into IsLevelLock as the
            // opposite value. CanPasswordBeChecked ends true on both paths; only lock selection
            // depends on the outcome.
            if(isValidatePasswordAndLockSucceed == true && this.isEnablePassword == true)
            {
                this.CanPasswordBeChecked = true;
                this.CanLockBeSelected = true;
                this.IsDefaultLock = true;
            }
            else
            {
                this.CanPasswordBeChecked = true;
                this.CanLockBeSelected = false;
                this.IsDefaultLock = false;
            }

            return isValidatePasswordAndLockSucceed;
        }

        /// <summary>
        /// The ValidateLockPasswordByCommunication.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool ValidateLockPasswordByCommunication()
        {
            bool isValidateLockPasswordSucceed = false;
            byte errorCode;

            // This writes the verify password to this level's own LockAddress, while the method
            // above writes PasswordAddress.
            if (this.IsPasswordLegal(this.LevelLockPassword))
            {
                //16位元轉10位元轉short
                short levelLockpassword = Convert.ToInt16(this.LevelLockPassword, 16);

                //設password
                bool setLockPasswordSucceed = this.communication.SetValue(this.LockAddress, levelLockpassword, out errorCode);
                int getBackLockPwdValue;
                bool getLockPwdSucceed = this.communication.GetValue(this.LockAddress, out getBackLockPwdValue, out errorCode);
                // As above, the write and the read-back must both return true.
                isValidateLockPasswordSucceed = setLockPasswordSucceed ? getLockPwdSucceed : false;
            }
            else
            {
                isValidateLockPasswordSucceed = false;
            }

            if (isValidateLockPasswordSucceed && this.isEnablePassword)
            {
                // IsLevelLock = true runs its cascade: the lock is selected, the password stays on
                // and IsDefaultLock is cleared.
                this.IsLevelLock = true;
                this.CanPasswordBeChecked = true;
                this.CanLockBeSelected = true;
            }
            else
            {
                // 如果沒有密碼通過，回default
                this.isSelectedDefaultLock = true;
                // The default-lock field was written directly, with no setter, so no cascade runs
                // for it. If IsLevelLock then turns from true to false with the password on, its
                // chain sets IsSelectedDefaultLock to true; that finds the field already true and
                // stops, and the chain goes on to set IsDefaultLock. If IsLevelLock is already
                // false, nothing more happens.
                this.IsLevelLock = false;
             }            

            return isValidateLockPasswordSucceed;
        }

        public void LevelLockToDefaultLockByCommunication()
        {

        }

        /// <summary>
        /// 重置元件狀態.
        /// </summary>
        public void ResetPassword()
        {
            // These permission flags are cleared before the password is switched off.
            this.CanPasswordBeChecked = false;
            this.CanLockBeSelected = false;
            // The password is switched off early so the lock setters below skip their enabled-only
            // cascades. This setter also shows the set box, which the last two lines hide again.
            this.IsEnablePassword = false;
            this.Password = string.Empty;
            this.LevelLockPassword = string.Empty;
            // With the password off, each flag below only updates itself, except IsLevelLock,
            // which also clears IsSeclectedLock, and IsDefaultLock, which also clears
            // IsSelectedDefaultLock.
            this.IsSeclectedLock = false;
            this.IsLevelLock = false;
            this.IsSelectedDefaultLock = false;
            this.IsDefaultLock = false;
            // This must come after IsEnablePassword is cleared, since that setter makes the set
            // box visible.
            this.IsSetPasswordBoxVisible = false;
            this.IsLevelLockPasswordBoxVisible = false;
        }

        /// <summary>
        /// 初始狀態元件狀態.
        /// </summary>
        public void Initial()
        {
            // Lock selection follows IsEnablePassword. Password checking is turned on
            // unconditionally, and both input boxes start hidden.
            this.CanLockBeSelected = this.IsEnablePassword;
            this.CanPasswordBeChecked = true;
            this.IsSetPasswordBoxVisible = false;
            this.IsLevelLockPasswordBoxVisible = false;
        }
        #endregion
    }
}
