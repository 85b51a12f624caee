/*
 * Code-behind for the axis settings panel: it refreshes six combo boxes when the UI language
 * changes, sets six check boxes from the axis-enable flags of the AxisSettingViewModel in
 * DataContext, and validates numeric text input. The constructor subscribes to the language
 * manager's LanguageChanged event and UnBindingEvent removes that subscription. Until
 * UnBindingEvent is called, the language manager's event keeps a reference to this control. The
 * combo refresh is queued on the application dispatcher, so the binding updates run on the UI
 * thread.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.PositionPlanTable.Resources;
using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>
    /// AxisSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class AxisSettingView : UserControl
    {
        public AxisSettingView()
        {
            this.InitializeComponent();

            //语言设置绑定事件
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }


        /// <summary>
        /// Dispose时需要执行的对应事件
        /// </summary>
        public void UnBindingEvent()
        {
            UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
        }

        /// <summary>
        /// 语言切换触发事件
        /// </summary>
        void LanguageManager_LanguageChanged(Object sender, EventArgs e)
        {
            // UpdateTarget re-reads ItemsSource and SelectedValue from their binding sources, so
            // each combo box picks up its item list and its selected value again in the new
            // language.
            Application.Current.Dispatcher.BeginInvoke(
               new Action(() =>
               {
                   // GetBindingExpression returns null for a property without a binding, so such a
                   // case throws here. That exception, like any other, is swallowed, and the combo
                   // boxes after the failing one are not refreshed.
                   try
                   {
                       this.combox1.GetBindingExpression(ComboBox.ItemsSourceProperty).UpdateTarget();
                       this.combox1.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();

                       this.combox2.GetBindingExpression(ComboBox.ItemsSourceProperty).UpdateTarget();
                       this.combox2.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();

                       this.combox3.GetBindingExpression(ComboBox.ItemsSourceProperty).UpdateTarget();
                       this.combox3.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();

                       this.combox4.GetBindingExpression(ComboBox.ItemsSourceProperty).UpdateTarget();
                       this.combox4.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();

                       this.combox5.GetBindingExpression(ComboBox.ItemsSourceProperty).UpdateTarget();
                       this.combox5.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();

                       this.combox6.GetBindingExpression(ComboBox.ItemsSourceProperty).UpdateTarget();
                       this.combox6.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();
                   }
                   catch (Exception)
                   { }
               }));
        }

        /// <summary>
        /// Each of the six handlers sets its box from the view model flag for its axis
        /// (IsEnableAxis1 to IsEnableAxis6), whatever value the edit produced. The DataContext must
        /// be an AxisSettingViewModel, or the cast yields null and the handler throws.
        /// </summary>
        private void CheckEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            (sender as CheckEdit).IsChecked = (this.DataContext as AxisSettingViewModel).IsEnableAxis1;
        }

        private void CheckEdit_EditValueChanged_1(object sender, EditValueChangedEventArgs e)
        {
            (sender as CheckEdit).IsChecked = (this.DataContext as AxisSettingViewModel).IsEnableAxis2;
        }

        private void CheckEdit_EditValueChanged_2(object sender, EditValueChangedEventArgs e)
        {
            (sender as CheckEdit).IsChecked = (this.DataContext as AxisSettingViewModel).IsEnableAxis3;
        }

        private void CheckEdit_EditValueChanged_3(object sender, EditValueChangedEventArgs e)
        {
            (sender as CheckEdit).IsChecked = (this.DataContext as AxisSettingViewModel).IsEnableAxis4;
        }

        private void CheckEdit_EditValueChanged_4(object sender, EditValueChangedEventArgs e)
        {
            (sender as CheckEdit).IsChecked = (this.DataContext as AxisSettingViewModel).IsEnableAxis5;
        }

        private void CheckEdit_EditValueChanged_5(object sender, EditValueChangedEventArgs e)
        {
            (sender as CheckEdit).IsChecked = (this.DataContext as AxisSettingViewModel).IsEnableAxis6;
        }

        /// <summary>
        /// Empty input passes; otherwise the value must lie in 1..65535. Text that is not a number
        /// is rejected as well.
        /// </summary>
        private void TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // Example: "0" and "70000" fail the range check, "abc" fails parsing, and null or ""
            // pass untouched. The bounds 1 and 65535 are accepted. A failure is marked Critical
            // and shows the localized out-of-range text.
            if (e.Value !=null && e.Value.ToString() != string.Empty)
            {
                int value;
                if (!int.TryParse(e.Value.ToString(), out value) || value < 1 || value > 65535)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE");
                    e.Handled = true;
                }
            }
        }
    }
}
