/*
 * A user control collects a password and its confirmation and ties both fields to a
 * password-setting view model. BindingControls binds the two entries, the confirmation row's
 * visibility and the group's enabled state to view-model properties, and binds nothing unless the
 * base's _VModelPtr holds that view model type. The show-characters check box switches masking on
 * both entries at once.
 */
using PelreLin.Component.Common.UI.ViewModel;
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI
{
    public partial class XtraUserControl_PasswordSetting : XtraUserControlBase
    {
        #region Constructors

        /// <summary>
        /// 預設constructor
        /// </summary>
        public XtraUserControl_PasswordSetting() : base()
        {
            // Builds the layout and hooks the check box handler; both entries start masked and
            // capped at 16 characters.
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Binding controls
        /// </summary>
        /// <remarks>
        /// 結合ViewModel屬性的部分
        /// </remarks>
        protected override void BindingControls()
        {
            // 檢查 ViewModel 物件是否存在
            if (this._VModelPtr == null || !(this._VModelPtr is ViewModel_XtraUserControl_PasswordSetting))
            {
                // With no view model, or one of another type, every control stays unbound.
                return;
            }

            //宣告VM物件，方便操作
            ViewModel_XtraUserControl_PasswordSetting VMPtr = (ViewModel_XtraUserControl_PasswordSetting)this._VModelPtr;

            //密碼 + 確認密碼

            this.TextEdit_Password.DataBindings.Add(nameof(TextEdit.EditValue), VMPtr, nameof(ViewModel_XtraUserControl_PasswordSetting.UserPassword), true, DataSourceUpdateMode.OnPropertyChanged);
            // OnPropertyChanged writes each edit to the view model as it happens, not only when
            // focus leaves the box.
            this.TextEdit_PasswordConfirm.DataBindings.Add(nameof(TextEdit.EditValue), VMPtr, nameof(ViewModel_XtraUserControl_PasswordSetting.UserPasswordConfirm), true, DataSourceUpdateMode.OnPropertyChanged);

            // The label and its text box are bound to the same flag, so they show or hide as a
            // pair.
            this.LabelControl_PasswordConfirm.DataBindings.Add(nameof(LabelControl.Visible), VMPtr, nameof(ViewModel_XtraUserControl_PasswordSetting.IsPasswordConfirmVisible), true, DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_PasswordConfirm.DataBindings.Add(nameof(LabelControl.Visible), VMPtr, nameof(ViewModel_XtraUserControl_PasswordSetting.IsPasswordConfirmVisible), true, DataSourceUpdateMode.OnPropertyChanged);

            //啟動與否

            this.GroupControl_Password.DataBindings.Add(nameof(GroupControl.Enabled), VMPtr, nameof(ViewModel_XtraUserControl_PasswordSetting.IsSecurityEnable), true, DataSourceUpdateMode.OnPropertyChanged);
        }

        #endregion Methods

        #region Events

        /// <summary>
        /// CheckEdit 值。應用到 密碼與二次密碼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckEdit_ShowCharacters_CheckedChanged(object sender, EventArgs e)
        {
            CheckEdit checkedState = this.CheckEdit_ShowCharacters;
            // Checked means show characters, so masking is its inverse; both boxes take the same
            // value and never differ.
            this.TextEdit_Password.Properties.UseSystemPasswordChar = !checkedState.Checked;
            this.TextEdit_PasswordConfirm.Properties.UseSystemPasswordChar = !checkedState.Checked;
        }

        #endregion
    }
}
