/*
 * Code-behind for a settings panel that edits character counts and symbol widths, with a view
 * model in the DataContext. The constructor creates the view model. Each Loaded event rebuilds
 * that view model's color and layout sample views and keeps the scroll position the panel had. Two
 * spin editors check their displayed number against the view model's permitted lists, and each
 * step of a spin button runs validation at once. Two combo boxes check their value against their
 * own ItemsSource. Every validator writes the result both to the event args and to a private
 * validity flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// LDUISettingView.xaml 的互動邏輯
    /// </summary>
    public partial class LDUISettingView : UserControl
    {
        public LDUISettingView()
        {
            InitializeComponent();
            // The view model is created here, before Loaded can fire, because the Loaded handler
            // and every spin-edit validator cast DataContext back to LDUISettingViewModel.
            this.DataContext = new LDUISettingViewModel();
            this.Loaded += ProgrammigUISettingView_Loaded;
        }
        public delegate Boolean IsAllDeviceOfflineHandler();
        public event IsAllDeviceOfflineHandler OnIsAllDeviceOffLineEvent;

        public Boolean OperandCharIsValid { get; set; }
        public Boolean BlockCharIsValid { get; set; }
        public Boolean SymbolWidthIsValid { get; set; }
        public Boolean BlockWidthIsValid { get; set; }

        /// <summary>
        /// Shared by both spin-edit validators. When it is false, a validator sets it and queues
        /// one more DoValidate, and that queued run then clears it. Each validation pass therefore
        /// runs twice and stops there.
        /// </summary>
        private Boolean isValidateAgain;
        /// <summary>
        /// These flags start true, so an editor that has not been validated yet counts as valid.
        /// Each validator overwrites only its own flag.
        /// </summary>
        private Boolean operandCharIsValid = true;
        private Boolean blockCharIsValid = true;
        private Boolean symbolWidthIsValid = true;
        private Boolean blockWidthIsValid = true;

        /// <summary>
        /// Loaded can fire again when the control is re-attached, so the sample views are rebuilt
        /// on each load rather than once in the constructor.
        /// </summary>
        private void ProgrammigUISettingView_Loaded(Object sender, RoutedEventArgs e)
        {
            // Stays 0 if the scroll viewer does not exist yet, so the deferred restore then
            // scrolls to the top.
            Double? oldPos = 0;
            if (this.CanvasScroll != null)
            {
                oldPos = this.CanvasScroll.VerticalOffset;
            }
            var vm = this.DataContext as LDUISettingViewModel;
            vm.LDOfflineColorTemplateView = LDColorTemplateView.Create();
            vm.LDOnlineColorTemplateView = LDColorTemplateView.Create();
            // Color samples are filled only after both the offline and the online template views
            // are assigned. Layout samples follow the same order with their own view.
            vm.InitColorSample();
            vm.LDLayoutTemplateView = LDColorTemplateView.Create();
            vm.InitLayoutSample();
            vm.UpateColorListTableItemName();

            // Gets its value from IsAllDeviceOffLine, which gives true every time.
            vm.IsAllDeviceOffline = this.IsAllDeviceOffLine();
            
            // The restore is queued at Background priority so it runs after layout of the rebuilt
            // content. Restoring it right away would be undone by that layout.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                this.CanvasScroll.ScrollToVerticalOffset((Double)oldPos);
            }));
        }

        /// <summary>
        /// Returns a constant true and does no device check.
        /// </summary>
        public Boolean IsAllDeviceOffLine()
        {
            return true;
        }

        #region NumericUpDown工件
        private void OperandCharSpinEdit_Validate(Object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            var buttonEdit = this.OperandCharSpinEdit as DevExpress.Xpf.Editors.ButtonEdit;
            if (buttonEdit == null) return;

            // On the first entry this queues a second DoValidate at Background priority. On the
            // queued entry it only clears the flag, so there is no endless chain.
            if (this.isValidateAgain)
                this.isValidateAgain = false;
            else
            {
                this.isValidateAgain = true;
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    (this.OperandCharSpinEdit as DevExpress.Xpf.Editors.BaseEdit).DoValidate();
                }));
            }//若沒寫這段, 在DoValidate兩次後, 會依順序EditValueChanged >> SpinUp/Dwon >> Validate >> SpinUp/Dwon, 非預期的過程

            var tmpList = (this.DataContext as LDUISettingViewModel).OperandCharList;
            // The check is a string match of DisplayText against OperandCharList. For example, if
            // the list holds "16" and the editor shows 16, validation passes. A null list always
            // fails.
            if (tmpList != null && tmpList.Contains(buttonEdit.DisplayText.ToString()))
            {
                e.IsValid = true;
                this.operandCharIsValid = true;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Default;
                e.ErrorContent = null;
            }
            else
            {
                e.IsValid = false;
                this.operandCharIsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                // The localized text gets ":10 ~ 42" appended. These two numbers are fixed in the
                // text and are not derived from OperandCharList.
                e.ErrorContent = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_CharAmountNoMatchItem") +
                    ":" + 10.ToString() + " ~ " + 42.ToString();
            }
        }

        private void OperandCharSpinButtonInfo_SpinUpClick(Object sender, RoutedEventArgs e)
        {
            if (this.OperandCharSpinEdit.EditValue != null)
            {
                // The new value comes from DisplayText rather than EditValue, so "12" becomes 13.
                // Text is then synced to the new display, and the value is validated straight
                // away.
                this.OperandCharSpinEdit.EditValue = Convert.ToInt32(this.OperandCharSpinEdit.DisplayText) + 1;
                this.OperandCharSpinEdit.Text = this.OperandCharSpinEdit.DisplayText;
                this.OperandCharSpinEdit.DoValidate();
            }
        }

        private void OperandChar_EditValueChanged(Object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            this.OperandCharSpinEdit.DoValidate();
        }

        private void OperandCharSpinButtonInfo_SpinDownClick(Object sender, RoutedEventArgs e)
        {
            // This guard keeps the value from going below zero. A current value of 1 steps down to
            // 0, and a value of 0 is left alone. The cast expects EditValue to be a boxed int.
            if ((this.OperandCharSpinEdit.EditValue != null) && ( (int)(this.OperandCharSpinEdit.EditValue) - 1 >= 0 ))
            {
                this.OperandCharSpinEdit.EditValue = Convert.ToInt32(this.OperandCharSpinEdit.DisplayText) - 1;
                this.OperandCharSpinEdit.Text = this.OperandCharSpinEdit.DisplayText;
                this.OperandCharSpinEdit.DoValidate();
            }
        }

        private void BlockCharSpinEdit_Validate(Object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            var buttonEdit = this.BlockCharSpinEdit as DevExpress.Xpf.Editors.ButtonEdit;
            if (buttonEdit == null) return;

            if (this.isValidateAgain)
                this.isValidateAgain = false;
            else
            {
                this.isValidateAgain = true;
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    (this.BlockCharSpinEdit as DevExpress.Xpf.Editors.BaseEdit).DoValidate();
                }));
            }//若沒寫這段, 在DoValidate兩次後, 會依順序EditValueChanged >> SpinUp/Dwon >> Validate >> SpinUp/Dwon, 非預期的過程

            // Same rule as the operand editor, but checked against BlockCharList and writing
            // blockCharIsValid.
            var tmpList = (this.DataContext as LDUISettingViewModel).BlockCharList;
            if (tmpList != null && tmpList.Contains(buttonEdit.DisplayText.ToString()))
            {
                e.IsValid = true;
                this.blockCharIsValid = true;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Default;
                e.ErrorContent = null;
            }
            else
            {
                e.IsValid = false;
                this.blockCharIsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_CharAmountNoMatchItem") +
                    ":" + 10.ToString() + " ~ " + 42.ToString();
            }
        }

        private void BlockCharSpinButtonInfo_SpinUpClick(Object sender, RoutedEventArgs e)
        {
            if (this.BlockCharSpinEdit.EditValue != null)
            {
                this.BlockCharSpinEdit.EditValue = Convert.ToInt32(this.BlockCharSpinEdit.DisplayText) + 1;
                this.BlockCharSpinEdit.Text = this.BlockCharSpinEdit.DisplayText;
                this.BlockCharSpinEdit.DoValidate();
            }
        }

        private void BlockChar_EditValueChanged(Object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            this.BlockCharSpinEdit.DoValidate();
        }

        private void BlockCharSpinButtonInfo_SpinDownClick(Object sender, RoutedEventArgs e)
        {
            // The lower bound of zero is the same as for the operand editor. For example, 1 steps
            // down to 0, and 0 does not change.
            if ((this.BlockCharSpinEdit.EditValue != null) && ((int)(this.BlockCharSpinEdit.EditValue) - 1 >= 0))
            {
                this.BlockCharSpinEdit.EditValue = Convert.ToInt32(this.BlockCharSpinEdit.DisplayText) - 1;
                this.BlockCharSpinEdit.Text = this.BlockCharSpinEdit.DisplayText;
                this.BlockCharSpinEdit.DoValidate();
            }
        }
        #endregion

        private void SymbolWidthCombobox_Validate(Object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // The permitted values are read from the sending ComboBoxEdit's ItemsSource, not from
            // the view model.
            var cmbBox = ((e as DevExpress.Xpf.Editors.ValidationEventArgs).Source as DevExpress.Xpf.Editors.ComboBoxEdit);
            ObservableCollection<String> permitValueList = cmbBox.ItemsSource as ObservableCollection<String>;
            // If ItemsSource is not an ObservableCollection<String>, the handler returns and
            // leaves e and symbolWidthIsValid unchanged.
            if (permitValueList == null) return;

            if(permitValueList != null)
            {
                // A null value turns into a null string. It then fails the check unless the list
                // itself contains null.
                if(permitValueList.Contains(e.Value?.ToString()))
                {
                    e.IsValid = true;
                    this.symbolWidthIsValid = true;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Default;
                    e.ErrorContent = null;
                    return;
                }
            }

            // This point is reached only when the value is not in the permitted list.
            e.IsValid = false;
            this.symbolWidthIsValid = false;
            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
            e.ErrorContent = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_SymbolWidthNoMatchItem");
        }

        private void SymbolWidthSpinButtonInfo_SpinUpClick(Object sender, RoutedEventArgs e)
        {
        }

        private void SymbolWidthSpinButtonInfo_SpinDownClick(Object sender, RoutedEventArgs e)
        {
        }

        private void BlockWidthCombobox_Validate(Object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Works the same way as the symbol width check, but updates blockWidthIsValid.
            var cmbBox = ((e as DevExpress.Xpf.Editors.ValidationEventArgs).Source as DevExpress.Xpf.Editors.ComboBoxEdit);
            ObservableCollection<String> permitValueList = cmbBox.ItemsSource as ObservableCollection<String>;
            if (permitValueList == null) return;
            if (permitValueList != null)
            {
                if(permitValueList.Contains(e.Value?.ToString()))
                {
                    e.IsValid = true;
                    this.blockWidthIsValid = true;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Default;
                    e.ErrorContent = null;
                    return;
                }
            }

            // The error message comes from the same localized key that the symbol width check
            // uses.
            e.IsValid = false;
            this.blockWidthIsValid = false;
            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
            e.ErrorContent = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_SymbolWidthNoMatchItem");
        }

        private void BlockWidthSpinButtonInfo_SpinUpClick(Object sender, RoutedEventArgs e)
        {
        }

        private void BlockWidthSpinButtonInfo_SpinDownClick(Object sender, RoutedEventArgs e)
        {
        }
    }
}
