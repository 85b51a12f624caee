/*
 * Code-behind for the EtherNet/IP property editor. Create builds the view and binds it to a new
 * view model for one EIPData row. Most validation handlers pass the typed text to a matching
 * EIPData check method. When the check fails, the handler marks the value invalid as Critical and
 * shows the message the check returned. Enter or loss of focus commits the configure size, a data
 * type change recomputes the total configuration bytes, and the parameter grid greys cells that
 * cannot be edited.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Configuration.CommonModel;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Common;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Product.DDF.Parser;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    /// <summary>
    /// EIPPropertyView.xaml 的互動邏輯
    /// </summary>
    public partial class EIPPropertyView
    {
        #region public methods

        /// <summary>
        /// Returns null whenever DataContext is not an EIPPropertyViewModel. Handlers that test for
        /// null then let every value pass.
        /// </summary>
        public EIPPropertyViewModel ViewModel
        {
            get
            {
                return this.DataContext as EIPPropertyViewModel;
            }
        }

        public EIPPropertyView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Create is the only place in this code that assigns the view model. A view built with the
        /// bare constructor has none from here.
        /// </summary>
        public static EIPPropertyView Create(EIPData rowData)
        {
            EIPPropertyView view = new EIPPropertyView();
            EIPPropertyViewModel viewmodel = new EIPPropertyViewModel(rowData);
            view.DataContext = viewmodel;
            return view;
        }

        #endregion

        /// <summary>
        /// Every check method reports its message through the ref argument. On success the event
        /// args are left untouched, so the editor's own validation state stands.
        /// </summary>
        private void ReadLength_TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            string value = e.Value?.ToString();
            string mesg = null;
            if (!ViewModel.EIPData.CheckReadLengthTextFormat(value, ref mesg))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = mesg;
            }
        }

        /// <summary>
        /// Uses the same pattern as the read length handler, but runs the write length check.
        /// </summary>
        private void WriteLength_TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            string value = e.Value?.ToString();
            string mesg = null;
            if (!ViewModel.EIPData.CheckWriteLengthTextFormat(value, ref mesg))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = mesg;
            }
        }

        private void ConfigureSize_TextEdit_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The key is read from the keyboard state. When KeyboardDevice is missing, `?? false`
            // treats Return as not pressed.
            if (e.KeyboardDevice?.IsKeyDown(System.Windows.Input.Key.Return) ?? false)
            {
                object content = (sender as TextEdit).EditValue;
                // Empty text is not committed. The key is also left unhandled, so Enter continues
                // to other handlers.
                if (!string.IsNullOrEmpty(content as string))
                {
                    // The configure size is applied first. Then the key is marked handled and
                    // keyboard focus is cleared, which ends editing in the box.
                    ViewModel.SetConfigSize();
                    e.Handled = true;
                    System.Windows.Input.Keyboard.ClearFocus();
                }
            }
        }

        /// <summary>
        /// Handles Enter for the other text boxes. It only ends editing by clearing focus on
        /// non-empty text and makes no view model call.
        /// </summary>
        private void TextEdit_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.KeyboardDevice?.IsKeyDown(System.Windows.Input.Key.Return) ?? false)
            {
                if (string.IsNullOrEmpty((sender as TextEdit).EditValue as string))
                {
                    return;
                }
                else
                {
                    e.Handled = true;
                    System.Windows.Input.Keyboard.ClearFocus();
                }
            }
        }

        /// <summary>
        /// 設置cell屬性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void paraGrid_CustomCellAppearance(object sender, DevExpress.Xpf.Grid.CustomCellAppearanceEventArgs e)
        {
            // Only background colour requests on real rows are answered. The "No." column is
            // always dark grey. Name and Value cells are transparent when the Configure row allows
            // editing that field and dark grey otherwise.
            var task = (sender as TableView).Grid.GetRow(e.RowHandle);

            if (e.Column != null)
            {
                SolidColorBrush brush = new SolidColorBrush();

                if (e.Property == System.Windows.Documents.TextElement.BackgroundProperty && task != null)
                {
                    #region  只读cell属性
                    // Column field names are matched exactly and case-sensitively. A column with
                    // another name keeps its default look.
                    if (e.Column.FieldName.Equals("No."))
                    {
                        brush.Color = Colors.DarkGray;
                        e.Result = brush;
                        e.Handled = true;
                    }
                    if (e.Column.FieldName.Equals("Name"))
                    {
                        if ((task as Configure).CanEditCfgName)
                        {
                            brush.Color = Colors.Transparent;
                        }
                        else
                        {
                            brush.Color = Colors.DarkGray;
                        }
                        e.Result = brush;
                        e.Handled = true;
                    }
                    if (e.Column.FieldName.Equals("Value"))
                    {
                        if ((task as Configure).CanEditCfgValue)
                        {
                            brush.Color = Colors.Transparent;
                        }
                        else
                        {
                            brush.Color = Colors.DarkGray;
                        }
                        e.Result = brush;
                        e.Handled = true;
                    }
                    #endregion
                }
            }
        }

        private void PortNumber_TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            string value = e.Value?.ToString();
            string mesg = null;

            // With no view model, the port number is accepted without a check.
            if (ViewModel != null)
            {
                if (!ViewModel.EIPData.CheckPortNumberTextFormat(value, ref mesg))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = mesg;
                }
            }
        }

        private void LinkAddress_TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            string value = e.Value?.ToString();
            string mesg = null;

            if (ViewModel != null)
            {
                if (!ViewModel.EIPData.CheckLinkAddressTextFormat(value, ref mesg))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = mesg;
                }
            }
        }

        private void ConfigureInstance_TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            string value = e.Value?.ToString();
            string mesg = null;
            if (ViewModel != null)
            {
                if (!ViewModel.EIPData.CheckConfigureInstanceTextFormat(value, ref mesg))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = mesg;
                }
            }
        }

        private void OutputInstance_TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            string value = e.Value?.ToString();
            string mesg = null;

            if (ViewModel != null)
            {
                if (!ViewModel.EIPData.CheckOutputInstanceTextFormat(value, ref mesg))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = mesg;
                }
            }
        }

        private void InputInstance_TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            string value = e.Value?.ToString();
            string mesg = null;

            if (ViewModel != null)
            {
                if (!ViewModel.EIPData.CheckInputInstanceTextFormat(value, ref mesg))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = mesg;
                }
            }
        }

        private void ConfigureSize_TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            string value = e.Value?.ToString();
            string mesg = null;

            if (ViewModel != null)
            {
                if (!ViewModel.EIPData.CheckConfigureSizeTextFormat(value, ref mesg))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = mesg;
                }
            }
        }

        /// <summary>
        /// Losing focus also applies the configure size, so leaving the box with the mouse commits
        /// it just as Enter does.
        /// </summary>
        private void ConfigureSize_TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            ViewModel.SetConfigSize();
        }

        /// <summary>
        /// Only Configure rows that are not combo-style are checked as text. On failure, the cell
        /// is marked Critical and the event is marked handled.
        /// </summary>
        private void CfgValue_TextEdit_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            string strTmp = e.Value?.ToString();
            string strMesg = null;
            if (ViewModel != null)
            {
                Configure config = e.Row as Configure;
                if (null != config && !config.IsComboStyle)
                {
                    if (!ViewModel.EIPData.CheckCfgValueTextFormat(strTmp, config, ref strMesg))
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = strMesg;
                        e.Handled = true;
                    }
                }
            }
        }

        private void CfgDataType_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (null != ViewModel)
            {
                // Recomputes the total configuration byte count whenever a row's data type
                // changes, so the total follows the selected type.
                ViewModel.EIPData.UpdateConfigDataTotalBytes();
            }
        }

        private void RpiCheckEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {

        }

        private void TimeoutCheckEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {

        }

        /// <summary>
        /// A null value or a missing view model passes. The range is inclusive: with RpiMin 10 and
        /// RpiMax 1000, a value of 5 is rejected and 10 is accepted. The value is unboxed as uint.
        /// </summary>
        private void RpiSpinEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if(e.Value == null)
            {
                return;
            }

            if (!(this.DataContext is EIPPropertyViewModel viewmodel))
            {
                return;
            }

            if (viewmodel.EIPData.RpiMax < (uint)e.Value || viewmodel.EIPData.RpiMin > (uint)e.Value)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                // The message text comes from the language manager under a fixed resource key.
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE");
                e.Handled = true;
            }
        }
    }
}
