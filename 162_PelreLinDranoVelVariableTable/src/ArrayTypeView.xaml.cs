/*
 * Code-behind for a DevExpress-based WPF control that edits an array's element type and the lower
 * and upper bounds of up to three dimensions. Every handler reaches the view model through
 * DataContext, so it must already hold an ArrayTypeViewModel when the user interacts. The
 * element-type combo is checked against the view model's type parser and its FbPouList. Each bound
 * editor gets spin-up and spin-down handlers that step the value by one within limits picked by
 * ArraySupportFb. All six bound editors send their Validate events to CheckIsValid, which marks
 * the event and also writes the result into the single ViewModel.IsValid flag.
 */
#region Using Directives

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors.Validation;
using PelreLin.DranoVel.Programming.Utility;

#endregion //Using Directives

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// Interaction logic for ArrayTypeView.xaml
    /// </summary>
    public partial class ArrayTypeView : UserControl
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public ArrayTypeView()
        {
            // Builds the XAML tree and assigns the named editor fields; the handlers below use
            // those fields, so they must not run before this call.
            InitializeComponent();
        }
        #endregion //Constructors

        #region Properties
        /// <summary>
        /// The 'as' cast yields null when DataContext is unset or holds another type; every handler
        /// dereferences this directly, so the control depends on the view model being set first.
        /// </summary>
        public ArrayTypeViewModel ViewModel => (DataContext as ArrayTypeViewModel);
        #endregion //Properties

        #region Event Handlers
        /// <summary>
        /// Rules for the element-type text: an empty value fails only when RadioEnum is DutType,
        /// and otherwise passes untouched. A non-empty value fails when the parser cannot resolve
        /// it, or when it names an FbPouList entry while ArraySupportFb is off. For example, "ton"
        /// against an entry "TON" with ArraySupportFb false is rejected.
        /// </summary>
        private void ComboBoxEdit_Validate(object sender, ValidationEventArgs e)
        {
            // The null-conditional makes a null value count as empty, so a cleared combo with
            // DutType selected is reported as an invalid type.
            if (string.IsNullOrEmpty(e.Value?.ToString()) && ViewModel.RadioEnum == DataTypeRadioEnum.DutType)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_ERROR_TYPE_IS_INVALID");
                // The message comes from the language manager, so it is localized, unlike the
                // bound errors further down.
                e.Handled = true;
            }
            else if (!string.IsNullOrEmpty(e.Value?.ToString()))
            {
                // Both sides are upper-cased, so the match ignores case; the query is lazy and
                // runs only if Any() is reached below.
                var item = ViewModel.FbPouList.Where(type => type.Name.ToUpper().Equals(e.Value.ToString().ToUpper()));

                // The resolved dataType is discarded; only success matters. Because ||
                // short-circuits, the function-block lookup runs only when parsing succeeds, and
                // the && means it only matters when ArraySupportFb is false.
                if (!ViewModel.VarTypeParser.TryGetVariableTableType(e.Value.ToString().ToUpper(), out BaseType dataType) ||
                    (!ViewModel.VariableOptionManager.ArraySupportFb && item.Any()))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_ERROR_TYPE_IS_INVALID");
                    // The same critical error is used as for the empty DutType case, so the user
                    // sees one message for every type rejection.
                    e.Handled = true;
                }
            }
        }
        #endregion Event Handlers

        /// <summary>
        /// The work is queued on the dispatcher, so it runs after the current click handling
        /// returns. Re-validating then runs ComboBoxEdit_Validate against the radio state now in
        /// effect, and focus moves to the type combo.
        /// </summary>
        private void DerivedTypeRadioButton_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() => { DataTypeListComboBoxEdit.DoValidate(); DataTypeListComboBoxEdit.Focus(); }));
        }

        /// <summary>
        /// The increment is applied only if the result stays at or below 511 with ArraySupportFb,
        /// or at or below 9999 without it. At the limit, the click does nothing. For example, 511
        /// with ArraySupportFb stays 511. A null EditValue is ignored.
        /// </summary>
        private void DimensionOneLowerSpinButtonInfo_SpinUpClick(object sender, RoutedEventArgs e)
        {
            if (DimensionOneLowerButtonEdit.EditValue != null)
            {
                // ArraySupportFb selects which upper limit applies. The same flag also chooses the
                // range in CheckIsValid.
                if (ViewModel.VariableOptionManager.ArraySupportFb)
                {
                    if ((int)(DimensionOneLowerButtonEdit.EditValue) + 1 <= 511)
                    {
                        DimensionOneLowerButtonEdit.EditValue = (int)(DimensionOneLowerButtonEdit.EditValue) + 1;
                    }
                }
                else
                {
                    if ((int)(DimensionOneLowerButtonEdit.EditValue) + 1 <= 9999)
                    {
                        DimensionOneLowerButtonEdit.EditValue = (int)(DimensionOneLowerButtonEdit.EditValue) + 1;
                    }
                }
            }
        }

        /// <summary>
        /// The decrement is applied only if the result stays at or above -512 with ArraySupportFb,
        /// or at or above 0 without it. For example, 0 without ArraySupportFb stays 0, and -512
        /// with it stays -512.
        /// </summary>
        private void DimensionOneLowerSpinButtonInfo_SpinDownClick(object sender, RoutedEventArgs e)
        {
            if (DimensionOneLowerButtonEdit.EditValue != null)
            {
                if (ViewModel.VariableOptionManager.ArraySupportFb)
                {
                    if ((int)(DimensionOneLowerButtonEdit.EditValue) - 1 >= -512)
                    {
                        DimensionOneLowerButtonEdit.EditValue = (int)(DimensionOneLowerButtonEdit.EditValue) - 1;
                    }
                }
                else
                {
                    if ((int)(DimensionOneLowerButtonEdit.EditValue) - 1 >= 0)
                    {
                        DimensionOneLowerButtonEdit.EditValue = (int)(DimensionOneLowerButtonEdit.EditValue) - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Same stepping rule as the first lower-bound spin-up, applied to the first dimension's
        /// upper-bound editor.
        /// </summary>
        private void DimensionOneUpperSpinButtonInfo_SpinUpClick(object sender, RoutedEventArgs e)
        {
            if (DimensionOneUpperSpinEdit.EditValue != null)
            {
                if (ViewModel.VariableOptionManager.ArraySupportFb)
                {
                    if ((int)(DimensionOneUpperSpinEdit.EditValue) + 1 <= 511)
                    {
                        DimensionOneUpperSpinEdit.EditValue = (int)(DimensionOneUpperSpinEdit.EditValue) + 1;
                    }
                }
                else
                {
                    if ((int)(DimensionOneUpperSpinEdit.EditValue) + 1 <= 9999)
                    {
                        DimensionOneUpperSpinEdit.EditValue = (int)(DimensionOneUpperSpinEdit.EditValue) + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Same decrement rule, with floor -512 or 0, for the first dimension's upper bound.
        /// </summary>
        private void DimensionOneUpperSpinButtonInfo_SpinDownClick(object sender, RoutedEventArgs e)
        {
            if (DimensionOneUpperSpinEdit.EditValue != null)
            {
                if (ViewModel.VariableOptionManager.ArraySupportFb)
                {
                    if ((int)(DimensionOneUpperSpinEdit.EditValue) - 1 >= -512)
                    {
                        DimensionOneUpperSpinEdit.EditValue = (int)(DimensionOneUpperSpinEdit.EditValue) - 1;
                    }
                }
                else
                {
                    if ((int)(DimensionOneUpperSpinEdit.EditValue) - 1 >= 0)
                    {
                        DimensionOneUpperSpinEdit.EditValue = (int)(DimensionOneUpperSpinEdit.EditValue) - 1;
                    }
                }
            }
        }
        
        /// <summary>
        /// Increment for the second dimension's lower bound, with ceiling 511 or 9999 depending on
        /// ArraySupportFb.
        /// </summary>
        private void DimensionTwoLowerSpinButtonInfo_SpinUpClick(object sender, RoutedEventArgs e)
        {
            if (DimensionTwoLowerSpinEdit.EditValue != null)
            {
                if (ViewModel.VariableOptionManager.ArraySupportFb)
                {
                    if ((int)(DimensionTwoLowerSpinEdit.EditValue) + 1 <= 511)
                    {
                        DimensionTwoLowerSpinEdit.EditValue = (int)(DimensionTwoLowerSpinEdit.EditValue) + 1;
                    }
                }
                else
                {
                    if ((int)(DimensionTwoLowerSpinEdit.EditValue) + 1 <= 9999)
                    {
                        DimensionTwoLowerSpinEdit.EditValue = (int)(DimensionTwoLowerSpinEdit.EditValue) + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Decrement for the second dimension's lower bound, with floor -512 or 0 depending on
        /// ArraySupportFb.
        /// </summary>
        private void DimensionTwoLowerSpinButtonInfo_SpinDownClick(object sender, RoutedEventArgs e)
        {
            if (DimensionTwoLowerSpinEdit.EditValue != null)
            {
                if (ViewModel.VariableOptionManager.ArraySupportFb)
                {
                    if ((int)(DimensionTwoLowerSpinEdit.EditValue) - 1 >= -512)
                    {
                        DimensionTwoLowerSpinEdit.EditValue = (int)(DimensionTwoLowerSpinEdit.EditValue) - 1;
                    }
                }
                else
                {
                    if ((int)(DimensionTwoLowerSpinEdit.EditValue) - 1 >= 0)
                    {
                        DimensionTwoLowerSpinEdit.EditValue = (int)(DimensionTwoLowerSpinEdit.EditValue) - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Increment for the second dimension's upper bound, with the same ceilings as the other
        /// spin-up handlers.
        /// </summary>
        private void DimensionTwoUpperSpinButtonInfo_SpinUpClick(object sender, RoutedEventArgs e)
        {
            if (DimensionTwoUpperSpinEdit.EditValue != null)
            {
                if (ViewModel.VariableOptionManager.ArraySupportFb)
                {
                    if ((int)(DimensionTwoUpperSpinEdit.EditValue) + 1 <= 511)
                    {
                        DimensionTwoUpperSpinEdit.EditValue = (int)(DimensionTwoUpperSpinEdit.EditValue) + 1;
                    }
                }
                else
                {
                    if ((int)(DimensionTwoUpperSpinEdit.EditValue) + 1 <= 9999)
                    {
                        DimensionTwoUpperSpinEdit.EditValue = (int)(DimensionTwoUpperSpinEdit.EditValue) + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Decrement for the second dimension's upper bound, with the same floors as the other
        /// spin-down handlers.
        /// </summary>
        private void DimensionTwoUpperSpinButtonInfo_SpinDownClick(object sender, RoutedEventArgs e)
        {
            if (DimensionTwoUpperSpinEdit.EditValue != null)
            {
                if (ViewModel.VariableOptionManager.ArraySupportFb)
                {
                    if ((int)(DimensionTwoUpperSpinEdit.EditValue) - 1 >= -512)
                    {
                        DimensionTwoUpperSpinEdit.EditValue = (int)(DimensionTwoUpperSpinEdit.EditValue) - 1;
                    }
                }
                else
                {
                    if ((int)(DimensionTwoUpperSpinEdit.EditValue) - 1 >= 0)
                    {
                        DimensionTwoUpperSpinEdit.EditValue = (int)(DimensionTwoUpperSpinEdit.EditValue) - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Increment for the third dimension's lower bound, with ceiling 511 or 9999.
        /// </summary>
        private void DimensionThreeLowerSpinButtonInfo_SpinUpClick(object sender, RoutedEventArgs e)
        {
            if (DimensionThreeLowerSpinEdit.EditValue != null)
            {
                if (ViewModel.VariableOptionManager.ArraySupportFb)
                {
                    if ((int)(DimensionThreeLowerSpinEdit.EditValue) + 1 <= 511)
                    {
                        DimensionThreeLowerSpinEdit.EditValue = (int)(DimensionThreeLowerSpinEdit.EditValue) + 1;
                    }
                }
                else
                {
                    if ((int)(DimensionThreeLowerSpinEdit.EditValue) + 1 <= 9999)
                    {
                        DimensionThreeLowerSpinEdit.EditValue = (int)(DimensionThreeLowerSpinEdit.EditValue) + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Decrement for the third dimension's lower bound, with floor -512 or 0.
        /// </summary>
        private void DimensionThreeLowerSpinButtonInfo_SpinDownClick(object sender, RoutedEventArgs e)
        {
            if (DimensionThreeLowerSpinEdit.EditValue != null)
            {
                if (ViewModel.VariableOptionManager.ArraySupportFb)
                {
                    if ((int)(DimensionThreeLowerSpinEdit.EditValue) - 1 >= -512)
                    {
                        DimensionThreeLowerSpinEdit.EditValue = (int)(DimensionThreeLowerSpinEdit.EditValue) - 1;
                    }
                }
                else
                {
                    if ((int)(DimensionThreeLowerSpinEdit.EditValue) - 1 >= 0)
                    {
                        DimensionThreeLowerSpinEdit.EditValue = (int)(DimensionThreeLowerSpinEdit.EditValue) - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Increment for the third dimension's upper bound, with ceiling 511 or 9999.
        /// </summary>
        private void DimensionThreeUpperSpinButtonInfo_SpinUpClick(object sender, RoutedEventArgs e)
        {
            if (DimensionThreeUpperSpinEdit.EditValue != null)
            {
                if (ViewModel.VariableOptionManager.ArraySupportFb)
                {
                    if ((int)(DimensionThreeUpperSpinEdit.EditValue) + 1 <= 511)
                    {
                        DimensionThreeUpperSpinEdit.EditValue = (int)(DimensionThreeUpperSpinEdit.EditValue) + 1;
                    }
                }
                else
                {
                    if ((int)(DimensionThreeUpperSpinEdit.EditValue) + 1 <= 9999)
                    {
                        DimensionThreeUpperSpinEdit.EditValue = (int)(DimensionThreeUpperSpinEdit.EditValue) + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Decrement for the third dimension's upper bound, with floor -512 or 0.
        /// </summary>
        private void DimensionThreeUpperSpinButtonInfo_SpinDownClick(object sender, RoutedEventArgs e)
        {
            if (DimensionThreeUpperSpinEdit.EditValue != null)
            {
                if(ViewModel.VariableOptionManager.ArraySupportFb)
                {
                    if ((int)(DimensionThreeUpperSpinEdit.EditValue) - 1 >= -512)
                    {
                        DimensionThreeUpperSpinEdit.EditValue = (int)(DimensionThreeUpperSpinEdit.EditValue) - 1;
                    }
                }
                else
                {
                    if ((int)(DimensionThreeUpperSpinEdit.EditValue) - 1 >= 0)
                    {
                        DimensionThreeUpperSpinEdit.EditValue = (int)(DimensionThreeUpperSpinEdit.EditValue) - 1;
                    }
                }
            }
        } 
        
        /// <summary>
        /// Each of the six bound editors forwards its Validate event to CheckIsValid, so all bounds
        /// share one range rule and one shared validity flag.
        /// </summary>
        private void DimensionOneLowerButtonEdit_Validate(object sender, ValidationEventArgs e)
        {
            this.CheckIsValid(e);
        }

        private void DimensionOneUpperSpinEdit_Validate(object sender, ValidationEventArgs e)
        {
            this.CheckIsValid(e);
        }

        private void DimensionTwoLowerSpinEdit_Validate(object sender, ValidationEventArgs e)
        {
            this.CheckIsValid(e);
        }

        private void DimensionTwoUpperSpinEdit_Validate(object sender, ValidationEventArgs e)
        {
            this.CheckIsValid(e);
        }

        private void DimensionThreeLowerSpinEdit_Validate(object sender, ValidationEventArgs e)
        {
            this.CheckIsValid(e);
        }

        private void DimensionThreeUpperSpinEdit_Validate(object sender, ValidationEventArgs e)
        {
            this.CheckIsValid(e);
        }

        /// <summary>
        /// A null or empty value leaves both the event and ViewModel.IsValid unchanged, so clearing
        /// a field keeps the previous flag. Text that is not an integer fails, and so does a lone
        /// minus sign. Integers must lie in -512..511 with ArraySupportFb and in 0..511 without it.
        /// For example, "600" fails in both modes, while "-3" passes only with ArraySupportFb.
        /// </summary>
        private void CheckIsValid(ValidationEventArgs e)
        {
            if (e.Value != null && !string.IsNullOrEmpty(e.Value.ToString()))
            {
                // A lone "-" is what the user has typed while starting a negative number; it is
                // treated as bad input, not as empty.
                if (!e.Value.ToString().Equals("-") && int.TryParse(e.Value.ToString(), out int number))
                {
                    if (ViewModel.VariableOptionManager.ArraySupportFb)
                    {
                        if (number > 511 || number < -512)
                        {
                            // ViewModel.IsValid is one flag shared by all six bound editors, so it
                            // reflects whichever editor validated last, not all bounds together.
                            ViewModel.IsValid = false;
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            // The error text is a fixed literal, not looked up through the
                            // language manager like the type error.
                            e.ErrorContent = "Error input";
                            e.Handled = true;
                        }
                        else
                        {
                            // A value in range sets the shared flag back to true, which can clear
                            // a failure recorded earlier by a different bound editor.
                            ViewModel.IsValid = true;
                            e.IsValid = true;
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        // Without ArraySupportFb, negative bounds are rejected and the ceiling is
                        // 511.
                        if (number < 0 || number > 511)
                        {
                            ViewModel.IsValid = false;
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = "Error input";
                            e.Handled = true;
                        }
                        else
                        {
                            ViewModel.IsValid = true;
                            e.IsValid = true;
                            e.Handled = true;
                        }
                    }
                }
                else
                {
                    // Reached for a lone minus sign or text int.TryParse rejects, such as letters
                    // or a number beyond the Int32 range.
                    ViewModel.IsValid = false;
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = "Error input";
                    e.Handled = true;
                }
            }
        }
    }
}
