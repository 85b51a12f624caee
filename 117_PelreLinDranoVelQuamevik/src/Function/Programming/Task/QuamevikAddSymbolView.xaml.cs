/*
 * Code-behind for a user control that gives the OK button keyboard focus once the control has
 * loaded. It also validates the name editor through a DevExpress validation handler, which rejects
 * a null or exactly empty value with a critical, localized error.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// Interaction logic for QuamevikAddSymbolView.xaml
    /// </summary>
    public partial class QuamevikAddSymbolView:UserControl
    {
        public QuamevikAddSymbolView()
        {
            this.InitializeComponent();
            // Focus is deferred to the Loaded event because the button cannot take focus before
            // the control is part of a live visual tree.
            this.Loaded += AddAddressCommentView_Loaded;
        }
        void AddAddressCommentView_Loaded(object sender, RoutedEventArgs e)
        {
            this.OKButton.Focus();
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    break;
            }
        }
        private void QuamevikName_Textedit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Only null and the exact empty string fail, so a value such as a single space passes.
            // Both failing branches set the same critical error and localized message and mark the
            // event handled.
            if (e.Value != null && e.Value.ToString() == string.Empty)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                e.Handled = true;
            }
            else if (e.Value == null)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                e.Handled = true;
            }
        }
    }
}
