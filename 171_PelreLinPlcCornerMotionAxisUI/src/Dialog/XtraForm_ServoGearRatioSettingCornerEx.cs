/*
 * Shows a dialog for servo gear ratio settings with two pages: on one the pulses-per-revolution
 * box is read-only, on the other it can be edited. All editors are bound to a view model passed in
 * by the caller. The constructor wires each page's editors and error providers to the view model
 * or its nested sub-model. Because tab headers are hidden, the checkbox's property change is what
 * selects the visible page. Pressing OK gathers the first error of each field on the active page;
 * if any exist, it shows them and cancels the close. Closing disposes the form, which detaches the
 * checkbox handler and disposes the view model.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.Dialog
{
    internal partial class XtraForm_ServoGearRatioSettingCornerEx : DevExpress.XtraEditors.XtraForm
    {
        #region 欄位
        /// <summary>
        /// Set once in the constructor. Every binding, the checkbox handler, OK validation and
        /// ReleaseEvent read it, and ReleaseEvent disposes it.
        /// </summary>
        private ViewModel.ViewModel_XtraForm_ServoGearRatioSettingCornerEx _VModel;
        #endregion

        #region 建構
        /// <summary>
        /// The form takes over vModel: it is disposed when the form is disposed, so the caller
        /// should not use it after the dialog closes.
        /// </summary>
        public XtraForm_ServoGearRatioSettingCornerEx(ViewModel.ViewModel_XtraForm_ServoGearRatioSettingCornerEx vModel)
        {
            // Must run first so that the editors and error providers exist before any binding is
            // attached to them.
            InitializeComponent();

            _VModel = vModel;

            // 選項 - 指定馬達一轉之PULSE數量 & Max Resolution Setting
            if (_VModel.CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo != null)
            {
                _VModel.CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo.BindingCheckBoxEditor(checkEdit_SpecifyTheNumOfPulsePerServoRev);
                // The subscription lets each toggle of the checkbox switch pages; ReleaseEvent
                // removes it again.
                _VModel.CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo.PropertyChanged += OnSpecifiesTheNumberOfPulsesPerRevolutionOfTheServoPropertyChanged;
                // With tab headers hidden, the checkbox is the only way the user can change page.
                xtraTabControl_Pages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
                // Called once with null arguments to select the page matching the initial checked
                // state; the handler ignores sender and e.
                OnSpecifiesTheNumberOfPulsesPerRevolutionOfTheServoPropertyChanged(null, null);
            }
            else
            {
                // Without a checkbox model the option is forced off and disabled, leaving the
                // designer's default page, xtraTabPage_NotSpecify, selected.
                checkEdit_SpecifyTheNumOfPulsePerServoRev.Checked = false;
                checkEdit_SpecifyTheNumOfPulsePerServoRev.Enabled = false;
                xtraTabControl_Pages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            }
            // MaxResolution is bound here and again on the second page, so both pages show the
            // same view model value.
            TextEdit_MaxResolution.DataBindings.Add("EditValue", _VModel, "MaxResolution", true, DataSourceUpdateMode.OnPropertyChanged);

            #region 選項 - 最大解析度Setting
            if (_VModel.Vm_UnitNumerator != null)
            {
                // The error provider uses the same field model as its DataSource, so validation
                // results on that model apply to this editor.
                _VModel.Vm_UnitNumerator.BindingTextEditor(TextEdit_UnitNumerator, true);
                if (_VModel.Vm_UnitNumerator != null)
                {
                    dxErrorProvider_UnitNumerator.DataSource = _VModel.Vm_UnitNumerator;
                    dxErrorProvider_UnitNumerator.ContainerControl = this;
                }
            }
            if (_VModel.Vm_UnitDenominator != null)
            {
                _VModel.Vm_UnitDenominator.BindingTextEditor(TextEdit_UnitDenominator, true);
                if (_VModel.Vm_UnitDenominator != null)
                {
                    dxErrorProvider_UnitDenominator.DataSource = _VModel.Vm_UnitDenominator;
                    dxErrorProvider_UnitDenominator.ContainerControl = this;
                }
            }
            // These read-only editors and captions come straight from main view model properties
            // and follow its property change notifications.
            TextEdit_PulsesRotation.DataBindings.Add("EditValue", _VModel, "PPR", true, DataSourceUpdateMode.OnPropertyChanged);
            TextEdit_MotorStroke.DataBindings.Add("EditValue", _VModel, "Stroke", true, DataSourceUpdateMode.OnPropertyChanged);
            LabelControl_MotorStroke.DataBindings.Add("Text", _VModel, "StrokeText", true, DataSourceUpdateMode.OnPropertyChanged);
            TextEdit_PerPulse.DataBindings.Add("EditValue", _VModel, "PerPulse", true, DataSourceUpdateMode.OnPropertyChanged);
            LabelControl_Unit.DataBindings.Add("Text", _VModel, "PerPulseText", true, DataSourceUpdateMode.OnPropertyChanged);
            #endregion

            // 選項 - 馬達1轉是多少PLUSE
            if (_VModel.VModel_SpecifyTheNumberOfPulsesPerServoRev != null)
            {
                // The second page takes its numeric fields from the nested sub-model, but still
                // takes MaxResolution and both caption texts from the main view model.
                var vm = _VModel.VModel_SpecifyTheNumberOfPulsesPerServoRev;

                #region 選項 - 最大解析度Setting2
                TextEdit_MaxResolution2.DataBindings.Add("EditValue", _VModel, "MaxResolution", true, DataSourceUpdateMode.OnPropertyChanged);
                if (vm.Vm_UnitNumerator != null)
                {
                    vm.Vm_UnitNumerator.BindingTextEditor(TextEdit_UnitNumerator2, true);
                    if (vm.Vm_UnitNumerator != null)
                    {
                        dxErrorProvider_UnitNumerator2.DataSource = vm.Vm_UnitNumerator;
                        dxErrorProvider_UnitNumerator2.ContainerControl = this;
                    }
                }
                if (vm.Vm_UnitDenominator != null)
                {
                    vm.Vm_UnitDenominator.BindingTextEditor(TextEdit_UnitDenominator2, true);
                    if (vm.Vm_UnitDenominator != null)
                    {
                        dxErrorProvider_UnitDenominator2.DataSource = vm.Vm_UnitDenominator;
                        dxErrorProvider_UnitDenominator2.ContainerControl = this;
                    }
                }
                if (vm.Vm_PulsePerMotorRotation != null)
                {
                    // Only on this page is the pulses-per-rotation editor writable, so its model
                    // is also checked when OK is pressed.
                    vm.Vm_PulsePerMotorRotation.BindingTextEditor(TextEdit_PulsesRotation2, true);
                }
                LabelControl_MotorStroke2.DataBindings.Add("Text", _VModel, "StrokeText", true, DataSourceUpdateMode.OnPropertyChanged);
                TextEdit_MotorStroke2.DataBindings.Add("EditValue", vm, "Stroke", true, DataSourceUpdateMode.OnPropertyChanged);
                TextEdit_PerPulse2.DataBindings.Add("EditValue", vm, "PerPulse", true, DataSourceUpdateMode.OnPropertyChanged);
                LabelControl_Unit2.DataBindings.Add("Text", _VModel, "PerPulseText", true, DataSourceUpdateMode.OnPropertyChanged);
                #endregion
            }
        }
        #endregion

        #region 覆寫函式
        /// <summary>
        /// dispose视窗时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            // Disposing here runs the Dispose override in the designer part, which calls
            // ReleaseEvent and so disposes the view model; base.OnClosed then raises Closed.
            base.Dispose();
            base.OnClosed(e);
        }
        #endregion

        #region 函式
        /// <summary>
        /// Detaches the checkbox handler, then disposes the view model. The null guard covers a
        /// Dispose call made before the constructor assigned _VModel.
        /// </summary>
        private void ReleaseEvent()
        {
            if (_VModel == null)
                return;
            if (_VModel.CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo != null)
            {
                _VModel.CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo.PropertyChanged -= OnSpecifiesTheNumberOfPulsesPerRevolutionOfTheServoPropertyChanged;
            }
            _VModel.Dispose();
        }
        /// <summary>
        /// 當指定馬達一轉PULSE數量選項切換時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSpecifiesTheNumberOfPulsesPerRevolutionOfTheServoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Selects the page matching the checked state, then refreshes that page's error
            // provider bindings and editors. It also asks both unit field models to refresh their
            // edit values, so the page now shown reflects current values and errors.
            if (_VModel == null)
                return;
            if (_VModel.CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo != null)
            {
                if (_VModel.CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo.Checked)
                {
                    xtraTabControl_Pages.SelectedTabPage = xtraTabPage_Specify;

                    var vModel = _VModel.VModel_SpecifyTheNumberOfPulsesPerServoRev;
                    dxErrorProvider_UnitNumerator2.UpdateBinding();
                    dxErrorProvider_UnitDenominator2.UpdateBinding();
                    TextEdit_UnitNumerator2.Update();
                    TextEdit_UnitDenominator2.Update();
                    vModel.Vm_UnitNumerator.RefreshEditValue(null, null);
                    vModel.Vm_UnitDenominator.RefreshEditValue(null, null);
                }
                else
                {
                    xtraTabControl_Pages.SelectedTabPage = xtraTabPage_NotSpecify;
                    dxErrorProvider_UnitNumerator.UpdateBinding();
                    dxErrorProvider_UnitDenominator.UpdateBinding();
                    TextEdit_UnitNumerator.Update();
                    TextEdit_UnitDenominator.Invalidate();
                    _VModel.Vm_UnitNumerator.RefreshEditValue(null, null);
                    _VModel.Vm_UnitDenominator.RefreshEditValue(null, null);
                }
            }
        }
        /// <summary>
        /// 確認
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimpleButton_Ok_Click(object sender, EventArgs e)
        {
            string warnMsg = string.Empty;

            if (_VModel.VModel_SpecifyTheNumberOfPulsesPerServoRev != null)
            { 
                // When the option reports UnChecked, only the first page's numerator and
                // denominator are checked. Otherwise the nested sub-model's numerator, denominator
                // and pulses-per-rotation are checked. If the nested sub-model is null, nothing is
                // checked and OK closes the dialog.
                if (_VModel.CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo.UnChecked)
                {
                    if (_VModel.Vm_UnitNumerator != null)
                    {
                        // Only the first error of each field is reported, and messages are joined
                        // with newlines. For example, errors in both numerator and denominator
                        // give two lines, numerator first.
                        if (_VModel.Vm_UnitNumerator.ErrorMgr.GetList().Count() > 0)
                        {
                            if (!warnMsg.Equals(string.Empty))
                                warnMsg += "\n";
                            warnMsg += _VModel.Vm_UnitNumerator.ErrorMgr.GetList().FirstOrDefault().FullDescription;
                        }
                    }
                    if (_VModel.Vm_UnitDenominator != null)
                    {
                        if (_VModel.Vm_UnitDenominator.ErrorMgr.GetList().Count() > 0)
                        {
                            if (!warnMsg.Equals(string.Empty))
                                warnMsg += "\n";
                            warnMsg += _VModel.Vm_UnitDenominator.ErrorMgr.GetList().FirstOrDefault().FullDescription;
                        }
                    }
                }
                else
                {
                    var vm = _VModel.VModel_SpecifyTheNumberOfPulsesPerServoRev;
                    if (vm.Vm_UnitNumerator != null)
                    {
                        if (vm.Vm_UnitNumerator.ErrorMgr.GetList().Count() > 0)
                        {
                            if (!warnMsg.Equals(string.Empty))
                                warnMsg += "\n";
                            warnMsg += vm.Vm_UnitNumerator.ErrorMgr.GetList().FirstOrDefault().FullDescription;
                        }
                    }
                    if (vm.Vm_UnitDenominator != null)
                    {
                        if (vm.Vm_UnitDenominator.ErrorMgr.GetList().Count() > 0)
                        {
                            if (!warnMsg.Equals(string.Empty))
                                warnMsg += "\n";
                            warnMsg += vm.Vm_UnitDenominator.ErrorMgr.GetList().FirstOrDefault().FullDescription;
                        }
                    }
                    if (vm.Vm_PulsePerMotorRotation != null)
                    {
                        if (vm.Vm_PulsePerMotorRotation.ErrorMgr.GetList().Count() > 0)
                        {
                            if (!warnMsg.Equals(string.Empty))
                                warnMsg += "\n";
                            warnMsg += vm.Vm_PulsePerMotorRotation.ErrorMgr.GetList().FirstOrDefault().FullDescription;
                        }
                    }
                }
            }
            
            if (!warnMsg.Equals(string.Empty))
            {
                DisplayTool.MessageBox(warnMsg, Component.Common.MultiLangMsg.ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The OK button has DialogResult OK, so clicking it would close the dialog;
                // resetting to None keeps the dialog open for the user to correct the values.
                DialogResult = DialogResult.None;
            }
        }
        #endregion
    }
}
