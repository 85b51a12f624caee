/*
 * Code-behind for an inertia-estimation tuning view that range-checks parameter text editors and
 * drives a hold-to-jog sequence by writing device parameters through the
 * SolradexInertiaEstimationViewModel bound as DataContext. The jog handlers set a parameter
 * object's BufferValue and pass that object to Tuning.DownloadSolradexConfigParmToDevice, storing
 * each returned value in IsEnableInertiaEstimation, so the last download of a handler decides that
 * property. Pressing either move button writes the communication timeout, then the jog speed, then
 * a fixed command value; releasing writes 0 to the jog parameter and then 0 to the timeout. Two
 * flags pair each press with its release so that a second press before a release sends nothing.
 * Every handler catches all exceptions and writes them to the log through
 * SolradexTuning.WriteErrorLogMessage instead of letting them reach WPF.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.Solradex;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// SolradexInertiaEstimationViewA3.xaml 的互動邏輯
    /// </summary>
    public partial class SolradexInertiaEstimationViewA3 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// These strings must match the Name of the editors declared in the XAML, because
        /// TextEdit_Validate picks both the limits and the parameter to buffer by comparing
        /// textEdit.Name against them.
        /// </summary>
        public const string TEXT_ACCTIME = "P1_34AccTime";
        public const string TEXT_DECTIME = "P1_35DecTime";
        public const string TEXT_ACCDECSCURVE = "P1_36AccDecSCurve";
        public const string TEXT_JOGSPEED = "JogSpeed";
        public const string TEXT_TIMEINTERVAL = "TimeInterval";
        /// <summary>
        /// Set by the negative button's mouse-down and cleared by its mouse-up, so the press
        /// sequence runs once per press until a release is seen.
        /// </summary>
        bool flag1;
        /// <summary>
        /// Same role as flag1, but for the positive move button.
        /// </summary>
        bool flag2;
        public SolradexInertiaEstimationViewA3()
        {
            InitializeComponent();
            // Both buttons start released, so the first press of either one is accepted.
            this.flag1 = false;
            this.flag2 = false;
        }

        /// <summary>
        /// Runs on DevExpress editor validation: it looks up the Maximum and Minimum of the
        /// parameter tied to the editor's name, checks the typed value against them, and sets
        /// CanDownload on the model so that download is blocked while any checked value is out of
        /// range or empty.
        /// </summary>
        private void TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            try
            {
                if (this.DataContext != null && sender != null)
                {
                    SolradexInertiaEstimationViewModel model = this.DataContext as SolradexInertiaEstimationViewModel;
                    DevExpress.Xpf.Editors.TextEdit textEdit = sender as DevExpress.Xpf.Editors.TextEdit;
                    if (model != null && e != null && e.Value != null && !string.IsNullOrEmpty(e.Value.ToString()) && textEdit != null)
                    {
                        // Both limits stay 0 when the editor's name matches no branch or the
                        // matching parameter is null, and 0 and 0 are then passed to the range
                        // check.
                        double inputMax = 0;
                        double inputMin = 0;
                        // Only one branch can match, since the editor names are distinct; every
                        // branch also requires SolradexInertiaEstimation to be non-null.
                        if (textEdit.Name == TEXT_ACCTIME && model.SolradexInertiaEstimation != null && model.SolradexInertiaEstimation.P1_34AccTime != null)
                        {
                            inputMax = model.SolradexInertiaEstimation.P1_34AccTime.Maximum;
                            inputMin = model.SolradexInertiaEstimation.P1_34AccTime.Minimum;
                        }
                        else if (textEdit.Name == TEXT_DECTIME && model.SolradexInertiaEstimation != null && model.SolradexInertiaEstimation.P1_35DecTime != null)
                        {
                            inputMax = model.SolradexInertiaEstimation.P1_35DecTime.Maximum;
                            inputMin = model.SolradexInertiaEstimation.P1_35DecTime.Minimum;
                        }
                        else if (textEdit.Name == TEXT_ACCDECSCURVE && model.SolradexInertiaEstimation != null && model.SolradexInertiaEstimation.P1_36AccDecSCurve != null)
                        {
                            inputMax = model.SolradexInertiaEstimation.P1_36AccDecSCurve.Maximum;
                            inputMin = model.SolradexInertiaEstimation.P1_36AccDecSCurve.Minimum;
                        }
                        else if (textEdit.Name == TEXT_JOGSPEED && model.SolradexInertiaEstimation != null && model.SolradexInertiaEstimation.P5_60JogSpeed != null)
                        {
                            // The jog speed limits are divided by 10 before comparing, so the
                            // editor works on a scale ten times smaller than the parameter; for
                            // example a Maximum of 50000 and Minimum of 0 allow 0 to 5000.0 in the
                            // editor.
                            inputMax = (double)model.SolradexInertiaEstimation.P5_60JogSpeed.Maximum / 10;
                            inputMin = (double)model.SolradexInertiaEstimation.P5_60JogSpeed.Minimum / 10;
                        }
                        else if (textEdit.Name == TEXT_TIMEINTERVAL && model.SolradexInertiaEstimation != null && model.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted != null)
                        {
                            inputMax = model.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted.Maximum;
                            inputMin = model.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted.Minimum;
                        }
                        string content = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), inputMax, inputMin);
                        // On failure the editor is marked with a critical error showing that
                        // message, and the rejected text is still stored so the model holds what
                        // the user typed.
                        if (!string.IsNullOrEmpty(content))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = content;

                            // These branches repeat the name tests above so the rejected text goes
                            // into the BufferValue of the same parameter whose limits were used.
                            if (textEdit.Name == TEXT_ACCTIME && model.SolradexInertiaEstimation != null && model.SolradexInertiaEstimation.P1_34AccTime != null)
                            {
                                model.SolradexInertiaEstimation.P1_34AccTime.BufferValue = e.Value.ToString();
                            }
                            else if (textEdit.Name == TEXT_DECTIME && model.SolradexInertiaEstimation != null && model.SolradexInertiaEstimation.P1_35DecTime != null)
                            {
                                model.SolradexInertiaEstimation.P1_35DecTime.BufferValue = e.Value.ToString();
                            }
                            else if (textEdit.Name == TEXT_ACCDECSCURVE && model.SolradexInertiaEstimation != null && model.SolradexInertiaEstimation.P1_36AccDecSCurve != null)
                            {
                                model.SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue = e.Value.ToString();
                            }
                            else if (textEdit.Name == TEXT_JOGSPEED)
                            {
                                // Jog speed is not buffered in a parameter object; the raw text is
                                // kept in the model's JogSpeed property instead, and this branch
                                // does not check SolradexInertiaEstimation for null.
                                model.JogSpeed = e.Value.ToString();
                            }
                            else if (textEdit.Name == TEXT_TIMEINTERVAL && model.SolradexInertiaEstimation != null && model.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted != null)
                            {
                                model.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted.BufferValue = e.Value.ToString();
                            }
                            // Any out-of-range value disables download until a later validation of
                            // an editor passes.
                            model.CanDownload = false;
                        }
                        else
                        {
                            // A passing value enables download, even if another editor failed
                            // earlier, because CanDownload holds only the latest result.
                            model.CanDownload = true;
                        }
                    }
                    else if (e.Value != null && string.IsNullOrEmpty(e.Value.ToString()))
                    {
                        // Reached only for a non-null value whose text is empty: the editor gets a
                        // localized "cannot be empty" message and download is disabled.
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");

                        model.CanDownload = false;
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors are logged and not rethrown, so a failed validation leaves the editor in
                // whatever state e already had.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, exception);
            }
        }

        /// <summary>
        /// Starts jogging on the negative button: if no press is already active, it sends the
        /// timeout, the jog speed and then the value 4998 to the device in that order.
        /// </summary>
        private void MoveNegetive_Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A press while flag1 is still true falls to the else branch below and sends
                // nothing to the device.
                if (this.DataContext != null && !this.flag1)
                {
                    SolradexInertiaEstimationViewModel viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                    if (viewModel != null && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.Tuning != null)
                    {
                        //設定最小通訊逾時時間
                        viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = 2.ToString();
                        // The timeout is written first, before any jog command goes out;
                        // IsEnableInertiaEstimation gets this result but is overwritten by the
                        // later downloads.
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut);

                        //設定Jog速度
                        string jogSpeed = string.Empty;
                        // The jog parameter gets only the part of ActualValue before the first
                        // '.', for example "300.5" becomes "300", while "300" is sent as it is.
                        if (viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue.Contains("."))
                        {
                            jogSpeed = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue.Split('.')[0];
                        }
                        else
                        {
                            jogSpeed = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue;
                        }
                        // The same P4_05JogOperation object carries the speed first and the
                        // command value second, so these two downloads must stay in this order.
                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = jogSpeed;
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P4_05JogOperation);

                        // The fixed value 4998 is what this button sends; the positive button
                        // sends 4999 to the same parameter.
                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = 4998.ToString();
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P4_05JogOperation);
                    }
                    else
                    {
                        // When the view model or one of its parts is missing, nothing is sent and
                        // the first missing object in the chain is logged.
                        if (viewModel == null)
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel is null", null);
                        }
                        else if (viewModel.SolradexInertiaEstimation == null)
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation is null", null);
                        }
                        else
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation.Tuning is null", null);
                        }
                    }
                    // The flag is set even when nothing was sent, so the next press is ignored
                    // until a mouse-up clears it.
                    this.flag1 = true;
                }
                else
                {
                    // This message is also logged when DataContext is set but a press is already
                    // active.
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "DataContext is null", null);
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, exception);
            }
            
        }

        /// <summary>
        /// Stops the negative jog: it writes 0 to the jog parameter and then 0 to the timeout, then
        /// clears flag1 so a new press is accepted.
        /// </summary>
        private void MoveNegetive_Button_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.DataContext != null)
                {
                    SolradexInertiaEstimationViewModel viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                    if (viewModel != null && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.Tuning != null)
                    {
                        // The jog command is cleared before the timeout is reset, the reverse of
                        // the order used on press.
                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = 0.ToString();
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P4_05JogOperation);

                        //設定最小通訊逾時時間
                        viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = 0.ToString();
                        // IsEnableInertiaEstimation ends up holding the result of this last
                        // download.
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut);
                    }
                    else
                    {
                        if (viewModel == null)
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel is null", null);
                        }
                        else if (viewModel.SolradexInertiaEstimation == null)
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation is null", null);
                        }
                        else
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation.Tuning is null", null);
                        }
                    }
                    // Cleared even when the view model chain was incomplete, so a later press can
                    // try again.
                    this.flag1 = false;
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "DataContext is null", null);
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, exception);
            }
        }

        /// <summary>
        /// Starts jogging on the positive button with the same steps as the negative button, gated
        /// by flag2 instead of flag1.
        /// </summary>
        private void MovePositive_Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A repeated press while flag2 is true sends nothing and logs the DataContext
                // message below.
                if (this.DataContext != null && !this.flag2)
                {
                    SolradexInertiaEstimationViewModel viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                    if (viewModel != null && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.Tuning != null)
                    {
                        //設定最小通訊逾時時間
                        viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = 2.ToString();
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut);

                        //設定Jog速度
                        string jogSpeed = string.Empty;
                        if (viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue.Contains("."))
                        {
                            jogSpeed = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue.Split('.')[0];
                        }
                        else
                        {
                            jogSpeed = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue;
                        }
                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = jogSpeed;
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P4_05JogOperation);

                        // The fixed value 4999 is sent here, in place of the 4998 sent by the
                        // negative button.
                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = 4999.ToString();
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P4_05JogOperation);
                    }
                    else
                    {
                        if (viewModel == null)
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel is null", null);
                        }
                        else if (viewModel.SolradexInertiaEstimation == null)
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation is null", null);
                        }
                        else
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation.Tuning is null", null);
                        }
                    }
                    // Set regardless of whether the downloads ran, pairing this press with the
                    // next mouse-up.
                    this.flag2 = true;
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "DataContext is null", null);
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, exception);
            }
        }

        /// <summary>
        /// Stops the positive jog exactly as the negative mouse-up does, then clears flag2.
        /// </summary>
        private void MovePositive_Button_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.DataContext != null)
                {
                    SolradexInertiaEstimationViewModel viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                    if (viewModel != null && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.Tuning != null)
                    {
                        // The jog parameter is set to 0 before the timeout is restored to 0.
                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = 0.ToString();
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P4_05JogOperation);

                        //設定最小通訊逾時時間
                        viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = 0.ToString();
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut);
                    }
                    else
                    {
                        if (viewModel == null)
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel is null", null);
                        }
                        else if (viewModel.SolradexInertiaEstimation == null)
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation is null", null);
                        }
                        else
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation.Tuning is null", null);
                        }
                    }
                    // Clearing flag2 allows the next positive press to resend the full sequence.
                    this.flag2 = false;
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "DataContext is null", null);
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, exception);
            }
        }

        /// <summary>
        /// Applies the estimated load inertia ratio shown in the view to gain tuning, first as the
        /// inertia ratio and then through the bandwidth setter, which is also given
        /// P0_11LoadInertiaRatioForView.
        /// </summary>
        private void Load_Inertia_Ratio_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext != null)
                {
                    // The result of the cast is not checked for null here; any exception thrown in
                    // this block is caught and logged below.
                    SolradexInertiaEstimationViewModel viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                    //套用慣量值
                    viewModel.SetGainTuningInertiaRatio(viewModel.P0_11LoadInertiaRatioForView);

                    //套用頻寬
                    viewModel.SetGainTuningBandWidth(viewModel.P0_11LoadInertiaRatioForView);
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, exception);
            }
        }

        /// <summary>
        /// Pressing Escape anywhere in the grid asks the view model to close the window; all other
        /// keys are left alone and e.Handled is not set.
        /// </summary>
        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e != null && e.Key == Key.Escape && this.DataContext != null)
                {
                    // A DataContext of some other type makes the cast return null, and then
                    // nothing happens.
                    SolradexInertiaEstimationViewModel viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                    if (viewModel != null)
                    {
                        //結束參數寫入功能
                        viewModel.CloseWindow();
                    }
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, exception);
            }
        }
    }
}
