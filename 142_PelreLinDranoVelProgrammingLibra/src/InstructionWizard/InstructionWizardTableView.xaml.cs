/*
 * Shows one ApiInfo as an editable pin table, with InstructionWizardTableVM created from the
 * shared InstructionWizardManager as its DataContext. SetApiInfo passes data to the VM, and the
 * VM's ApiInfoChanged and FbInstanceBaseTypesChanged events drive grid row sizing and the refresh
 * of the FB instance suggestions. Each cell validator parses the typed text for its pin's input
 * type, writes it into the PinInfo row, checks it against the row's bounds or the manager's
 * address rules, and then calls vm.RaiseIsValidApiInfoEvent. The IntelliSense combo box handlers
 * keep suggestions current and use tmpVarName, captured at PopupClosing, to join a chosen
 * completion onto the text after its last dot.
 */
using PelreLin.DranoVel.IntelliSense.CustomControl;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Grid;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using PelreLin.DranoVel.Programming.Utility;
using System.Globalization;
using PelreLin.DranoVel.Programming.UI.Utility.View;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    /// <summary>
    /// 指令導引Table的View
    /// </summary>
    public partial class InstructionWizardTableView : UserControl, IDisposable
    {
        /// <summary>
        /// View model created in the constructor and also used as DataContext, so XAML bindings and
        /// these handlers work on the same state.
        /// </summary>
        private InstructionWizardTableVM vm;

        /// <summary>
        /// Shared with the view model; the handlers use it for spin stepping, address validation
        /// and the reserved-word check.
        /// </summary>
        private InstructionWizardManager instructionWizardManager;

        /// <summary>
        /// Holds the combo box display text captured in PopupClosing, so PopupClosed can compare it
        /// with the selected completion; it starts empty.
        /// </summary>
        private string tmpVarName = "";

        /// <summary>
        /// Guards Dispose(bool) so its body runs only once.
        /// </summary>
        private bool disposedValue;

        public InstructionWizardTableView(InstructionWizardManager instructionWizardManager)
        {
            InitializeComponent();
            // The VM must be assigned before AttachEvents runs, because AttachEvents subscribes to
            // the VM's events.
            this.DataContext = this.vm = new InstructionWizardTableVM(instructionWizardManager);
            this.instructionWizardManager = instructionWizardManager;

            AttachEvents();
        }

        private void AttachEvents()
        {
            vm.ApiInfoChanged += OnApiInfoChanged;
            vm.FbInstanceBaseTypesChanged += OnFbInstanceBaseTypesChanged;
        }

        /// <summary>
        /// Rebuilds the FB instance suggestion list when the base types change, and keeps the popup
        /// from opening on its own.
        /// </summary>
        private void OnFbInstanceBaseTypesChanged()
        {
            FbInstanceComboBoxEdit.SetString();
            FbInstanceComboBoxEdit.IsPopupOpen = false;
        }

        private void OnApiInfoChanged(ApiInfo apiInfo)
        {
            AdjustRowHeights(apiInfo);
        }

        /// <summary>
        /// For API scope, the parameter and support type grids split the height evenly (1* and 1*).
        /// For FB, FC and Library, the parameter grid takes 2* and the support type grid shrinks to
        /// its content (Auto). A null ApiInfo or any other scope leaves the heights unchanged.
        /// </summary>
        private void AdjustRowHeights(ApiInfo apiInfo)
        {
            if (apiInfo != null)
            {
                if (apiInfo.SearchScope == SearchScope.API)
                {
                    ParameterGridControlRow.Height = new GridLength(1, GridUnitType.Star);
                    SupportTypeGridControlRow.Height = new GridLength(1, GridUnitType.Star);
                }
                else if (apiInfo.SearchScope == SearchScope.FB ||
                    apiInfo.SearchScope == SearchScope.FC ||
                    apiInfo.SearchScope == SearchScope.Library)
                {
                    ParameterGridControlRow.Height = new GridLength(2, GridUnitType.Star);
                    SupportTypeGridControlRow.Height = new GridLength(1, GridUnitType.Auto);
                }
            }
        }

        /// <summary>
        /// 設定ApiInfo給ViewModel顯示
        /// </summary>
        /// <param name="info">ApiInfo</param>
        public void SetApiInfo(ApiInfo info)
        {
            vm.ApiInfo = info;
        }

        /// <summary>
        /// Clicking a cell that shows "*" switches the row's InputType to the enum member named by
        /// that column's header. For example, a "*" under header "K" sets PinInputType.K. Rows that
        /// are not PinInfo, cells with no data and headers that are not enum names are ignored.
        /// </summary>
        private void View_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var view = (sender as GridControl)?.View;
            if (view == null)
            {
                return;
            }
            var celleditor = view.GetCellElementByMouseEventArgs(e);
            if (celleditor is LightweightCellEditor cell)
            {
                if (cell.CellData != null)
                {
                    if (cell.RowData.Row is PinInfo pinInfo)
                    {
                        if (cell.CellData.Value?.ToString()?.Equals("*") == true)
                        {
                            if (Enum.TryParse<PinInputType>(cell.CellData.Column.Header.ToString(), out PinInputType pinInputType))
                            {
                                pinInfo.InputType = pinInputType;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the spin editor's default step with the next valid address from the manager.
        /// The text is parsed as decimal, or as hex for H pins, in the current UI culture. For
        /// example, an H pin showing "1F" parses to 31; if the manager returns 32, Value becomes
        /// "20".
        /// </summary>
        private void Value_Spin(object sender, DevExpress.Xpf.Editors.SpinEventArgs e)
        {
            if (e == null || !(ParameterGridControl.CurrentItem is PinInfo))
            {
                return;
            }
            var info = UIFrameworkManager.LanguageManager.CurrentCulture;
            var numStyle = NumberStyles.Number;
            var formatStr = "D";
            // The target row comes from the spinning editor's own cell data, not from CurrentItem,
            // which only gates entry into the method.
            if (((sender as FrameworkElement)?.DataContext as EditGridCellData)?.RowData?.Row is PinInfo pinInfo)
            {
                if (pinInfo.InputType == PinInputType.H)
                {
                    numStyle = NumberStyles.HexNumber;
                    formatStr = "X";
                }
                if (int.TryParse(pinInfo.Value, numStyle, info, out int value))
                {
                    bool isDescending = !e.IsSpinUp;
                    if (instructionWizardManager.TryGetNextValidAddressOffset(pinInfo, value, out int result, isDescending))
                    {
                        pinInfo.Value = result.ToString(formatStr);
                    }
                }
            }
            // This line is reached whenever the current item is a PinInfo, so unparseable text
            // still suppresses the default increment and stays unchanged.
            e.Handled = true;
        }

        /// <summary>
        /// Steps Nibble through the manager in the spin direction. The result is stored only when
        /// the manager reports a valid next offset, and the default spin step is always suppressed
        /// once past the guard.
        /// </summary>
        private void Nibble_Spin(object sender, DevExpress.Xpf.Editors.SpinEventArgs e)
        {
            if (e == null || !(ParameterGridControl.CurrentItem is PinInfo))
            {
                return;
            }
            if (((sender as FrameworkElement)?.DataContext as EditGridCellData)?.RowData?.Row is PinInfo pinInfo)
            {
                var value = pinInfo.Nibble;
                bool isDescending = !e.IsSpinUp;
                if (instructionWizardManager.TryGetNextNibbleOffset(pinInfo, value, out int result, isDescending))
                {
                    pinInfo.Nibble = result;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// A null value returns without raising the validity event. Blank text skips the check
        /// entirely, so no error is shown. The parsed number is stored in Nibble before the range
        /// test, so an out-of-range value stays in the row while the editor shows the error.
        /// </summary>
        private void Nibble_Validate(object sender, ValidationEventArgs e)
        {
            if (e?.Value == null)
            {
                return;
            }
            var isValid = false;
            if (!string.IsNullOrWhiteSpace(e.Value.ToString()))
            {
                if (((sender as FrameworkElement)?.DataContext as EditGridCellData)?.RowData?.Row is PinInfo pinInfo)
                {
                    if (pinInfo != null && pinInfo.HasNibble && int.TryParse(e.Value.ToString(), out int v))
                    {
                        pinInfo.Nibble = v;
                        if (pinInfo != null && pinInfo.HasNibble)
                        {
                            var tmpL = pinInfo.NibbleLowerBound;
                            var tmpU = pinInfo.NibbleUpperBound;
                            // Bounds of -1 and -1 mean no limit. Otherwise the value must lie
                            // within the inclusive range; for example, bounds 0..7 accept 7 and
                            // reject 8.
                            if ((v >= pinInfo.NibbleLowerBound && v <= pinInfo.NibbleUpperBound) ||
                                (pinInfo.NibbleLowerBound == -1 && pinInfo.NibbleUpperBound == -1))
                            {
                                isValid = true;
                            }
                        }
                    }
                }
                if (!isValid)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE");
                    e.Handled = true;
                }
            }
            // Called after every validation so the VM can re-evaluate whether the whole ApiInfo is
            // complete and valid.
            vm.RaiseIsValidApiInfoEvent();
        }

        /// <summary>
        /// K and H pins are checked against the inclusive value bounds. Other input types are
        /// treated as addresses and checked by the manager against the current search scope. That
        /// check runs on a deep copy, so the row is not changed by it.
        /// </summary>
        private void DecimalValue_Validate(object sender, ValidationEventArgs e)
        {
            if (e?.Value == null)
            {
                return;
            }
            var isValid = false;
            if (!string.IsNullOrWhiteSpace(e.Value.ToString()))
            {
                if (((sender as FrameworkElement)?.DataContext as EditGridCellData)?.RowData?.Row is PinInfo pinInfo)
                {
                    if (pinInfo != null)
                    {
                        // The raw text is written to the row before any parsing, so even rejected
                        // input is kept in the PinInfo.
                        pinInfo.Value = e.Value.ToString();
                        if (int.TryParse(e.Value.ToString(), out int value))
                        {
                            if (pinInfo.InputType == PinInputType.K || pinInfo.InputType == PinInputType.H)
                            {
                                isValid = (value >= pinInfo.ValueLowerBound) && (value <= pinInfo.ValueUpperBound);
                            }
                            else
                            {
                                // With no ApiInfo loaded there is no scope to validate against, so
                                // the value stays invalid.
                                if (vm?.ApiInfo != null)
                                {
                                    var tmpPinInfo = pinInfo.DeepCopy();
                                    tmpPinInfo.Value = e.Value as string;
                                    isValid = instructionWizardManager.IsValidAddress(vm.ApiInfo.SearchScope, tmpPinInfo);
                                }
                            }
                        }
                    }
                }
            }
            // This check sits outside the blank-text test, so empty or whitespace input is
            // reported as out of range, unlike the nibble validator.
            if (!isValid)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE");
                e.Handled = true;
            }
            vm.RaiseIsValidApiInfoEvent();
        }

        /// <summary>
        /// Parses the text as hex in the current UI culture and checks it against the inclusive
        /// value bounds. For example, "FF" gives 255, which passes with bounds 0..255 and fails
        /// with 0..254. Text that is not valid hex, or is blank, is flagged as out of range.
        /// </summary>
        private void HexValue_Validate(object sender, ValidationEventArgs e)
        {
            if (e?.Value == null)
            {
                return;
            }
            var isValid = false;
            if (!string.IsNullOrWhiteSpace(e.Value.ToString()))
            {
                if (((sender as FrameworkElement)?.DataContext as EditGridCellData)?.RowData?.Row is PinInfo pinInfo)
                {
                    var info = UIFrameworkManager.LanguageManager.CurrentCulture;
                    if (pinInfo != null)
                    {
                        pinInfo.Value = e.Value.ToString();
                        if (int.TryParse(e.Value.ToString(), NumberStyles.HexNumber, info, out int v))
                        {
                            if (pinInfo != null)
                            {
                                var tmpL = pinInfo.ValueLowerBound;
                                var tmpU = pinInfo.ValueUpperBound;
                                if (v >= pinInfo.ValueLowerBound && v <= pinInfo.ValueUpperBound)
                                {
                                    isValid = true;
                                }
                            }
                        }
                    }
                }
            }
            if (!isValid)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE");
                e.Handled = true;
            }
            vm.RaiseIsValidApiInfoEvent();
        }

        /// <summary>
        /// Any text that float.TryParse accepts is valid; the text is stored in Value before
        /// parsing.
        /// </summary>
        private void RealValue_Validate(object sender, ValidationEventArgs e)
        {
            if (e?.Value == null)
            {
                return;
            }
            var isValid = false;
            if (!string.IsNullOrWhiteSpace(e.Value.ToString()))
            {
                if (((sender as FrameworkElement)?.DataContext as EditGridCellData)?.RowData?.Row is PinInfo pinInfo)
                {
                    if (pinInfo != null)
                    {
                        pinInfo.Value = e.Value.ToString();
                        if (float.TryParse(e.Value.ToString(), out float value))
                        {
                            // 這個Pin不是KH沒有上下界,Value直接過即可
                            isValid = true;
                        }
                    }
                }
            }
            if (!isValid)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE");
                e.Handled = true;
            }
            vm.RaiseIsValidApiInfoEvent();
        }

        /// <summary>
        /// Free-text IntelliSense cells are always accepted here; the call below only refreshes the
        /// VM's overall validity.
        /// </summary>
        private void IntelliSense_Validate(object sender, ValidationEventArgs e)
        {
            e.IsValid = true;
            e.Handled = true;
            vm.RaiseIsValidApiInfoEvent();
        }

        private void IntelliSenseComboBoxEdit_TextChanged(object sender, RoutedEventArgs e)
        {
            var intelliSenseComboBoxEdit = sender as IntelliSenseComboBoxEdit;
            if (intelliSenseComboBoxEdit != null)
            {
                // Rebuilds the suggestion list from the text typed so far.
                intelliSenseComboBoxEdit.SetString();
            }
        }

        /// <summary>
        /// The name is taken from the chosen completion's Text, or from the raw string if typed. It
        /// goes through ValidationNameHelper with 42, then through the reserved-word check. The
        /// result is mirrored into vm.IsValidFbInstanceComboBoxEdit, so the VM sees the same
        /// verdict as the editor. A value that is neither a completion nor a string is checked as
        /// null.
        /// </summary>
        private void FbInstanceComboBoxEdit_Validate(object sender, ValidationEventArgs e)
        {
            string checkStr = string.Empty;
            if (e.Value is ICompletionData completionData)
            {
                checkStr = completionData.Text;
            }
            else
            {
                checkStr = e.Value as string;
            }
            string message = ValidationNameHelper.GetNameError(checkStr, 42);

            if (!string.IsNullOrEmpty(message))
            {
                e.IsValid = false;
                vm.IsValidFbInstanceComboBoxEdit = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = message;
            }
            else
            {
                // 在Valid Rule 中使用KeyWordManager作Function Call, 確認變數名稱
                // 有無與系統保留字衝突
                if (!instructionWizardManager.KeyWordManager.IsValidObjectName(checkStr))
                {
                    e.IsValid = false;
                    vm.IsValidFbInstanceComboBoxEdit = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SYSTEM_RESERVED_WORD_VIOLATION");
                }
                else
                {
                    e.IsValid = true;
                    vm.IsValidFbInstanceComboBoxEdit = true;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
                    e.ErrorContent = null;
                }
            }
            vm.RaiseIsValidApiInfoEvent();
        }

        /// <summary>
        /// Fills the suggestions when the editor first appears and makes sure the popup starts
        /// closed.
        /// </summary>
        private void IntelliSenseComboBoxEdit_Loaded(object sender, RoutedEventArgs e)
        {
            var intelliSenseComboBoxEdit = sender as IntelliSenseComboBoxEdit;
            if (intelliSenseComboBoxEdit != null)
            {
                intelliSenseComboBoxEdit.SetString();
                intelliSenseComboBoxEdit.IsPopupOpen = false;
            }
        }

        private void IntelliSenseComboBoxEdit_PopupOpened(object sender, RoutedEventArgs e)
        {
            var intelliSenseComboBoxEdit = sender as IntelliSenseComboBoxEdit;
            if (intelliSenseComboBoxEdit != null)
            {
                // Refreshes the suggestions each time the popup opens, so they match the current
                // text.
                intelliSenseComboBoxEdit.SetString();
            }
        }

        private void IntelliSenseComboBoxEdit_PopupClosing(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            var intelliSenseComboBoxEdit = sender as IntelliSenseComboBoxEdit;
            if (intelliSenseComboBoxEdit != null)
            {
                // Captures the text the user typed before the selection replaces it, for use in
                // PopupClosed.
                tmpVarName = intelliSenseComboBoxEdit.DisplayText;
            }
        }

        /// <summary>
        /// Replaces only the segment after the last dot with the chosen completion. For example,
        /// "Motor.Sp" with "Speed" becomes "Motor.Speed", "Motor." becomes "Motor.Speed", and "Mo"
        /// becomes "Speed". Nothing changes when the selection is empty or equals the captured
        /// text.
        /// </summary>
        private void IntelliSenseComboBoxEdit_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            var intelliSenseComboBoxEdit = sender as IntelliSenseComboBoxEdit;
            if (intelliSenseComboBoxEdit != null)
            {
                if (tmpVarName != intelliSenseComboBoxEdit.SelectedText && !string.IsNullOrEmpty(intelliSenseComboBoxEdit.SelectedText))
                {
                    if (tmpVarName.Contains("."))
                    {
                        if (tmpVarName.EndsWith("."))
                        {
                            intelliSenseComboBoxEdit.Text = tmpVarName + intelliSenseComboBoxEdit.SelectedText;
                        }
                        else
                        {
                            intelliSenseComboBoxEdit.Text = tmpVarName.Remove(tmpVarName.LastIndexOf(".") + 1) + intelliSenseComboBoxEdit.SelectedText;
                        }
                    }
                    else
                    {
                        intelliSenseComboBoxEdit.Text = intelliSenseComboBoxEdit.SelectedText;
                    }
                    // Moves the caret to the end of the joined text and closes the popup, so
                    // typing continues after the completion.
                    intelliSenseComboBoxEdit.Select(intelliSenseComboBoxEdit.Text.Length, 0);
                    intelliSenseComboBoxEdit.IsPopupOpen = false;
                }
            }
        }

        /// <summary>
        /// Disposes the web control only when called from Dispose(). The field is cleared either
        /// way, and the flag makes repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    InstructionWizardTableWebControl.Dispose();
                }
                InstructionWizardTableWebControl = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放到 'Dispose(bool disposing)' 方法中
            Dispose(disposing: true);
            // No finalizer needs to run once cleanup has happened here.
            GC.SuppressFinalize(this);
        }
    }
}
