/*
 * Code-behind for the inertia-estimation page. It range-checks five text editors against limits
 * read from the view model's SolradexInertiaEstimation and keeps a set of rejected editor names
 * that drives CanDownload. Press-and-release jog buttons are handled by writing values into device
 * parameters through Tuning.DownloadSolradexConfigParmToDevice: a press writes the communication
 * timeout, the jog speed and a direction value, and a release writes zero to the jog parameter and
 * then to the timeout. Two flags stop a held button from resending its press sequence until that
 * button's release handler runs. Escape asks the view model to close the window, and every handler
 * sends exceptions to SolradexTuning.WriteErrorLogMessage instead of letting them escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using System.Windows.Interop;
using PelreLin.DranoVel.Core.Enum;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product.Manager;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Core.Utils;
using DevExpress.XtraEditors;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// 自動慣量估測頁面
    /// </summary>
    public partial class SolradexInertiaEstimationView : UserControl
    {
        /// <summary>
        /// ACC時間參數名稱
        /// </summary>
        public const string TEXT_ACCTIME = "P1_34AccTime";
        /// <summary>
        /// DEC時間參數名稱
        /// </summary>
        public const string TEXT_DECTIME = "P1_35DecTime";
        /// <summary>
        /// ACC/DEC時間參數名稱
        /// </summary>
        public const string TEXT_ACCDECSCURVE = "P1_36AccDecSCurve";
        /// <summary>
        /// JOG時間參數名稱
        /// </summary>
        public const string TEXT_JOGSPEED = "JogSpeed";

        /// <summary>
        /// INTERVAL時間參數名稱
        /// </summary>
        public const string TEXT_TIMEINTERVAL = "TimeInterval";

        /// <summary>
        /// 點選正轉是否放開
        /// </summary>
        private bool flag1;
        /// <summary>
        /// 點選反轉是否放開
        /// </summary>
        private bool flag2;
        /// <summary>
        /// 目前驗證失敗的欄位名稱
        /// </summary>
        private readonly HashSet<string> invalidFields = new HashSet<string>();

        public SolradexInertiaEstimationView()
        {
            InitializeComponent();

            // Both press flags start cleared, so the first press of either jog button runs its
            // full download sequence.
            flag1 = false;
            flag2 = false;
        }

        #region 參數內容控制方法

        /// <summary>
        /// 變更參數
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                if (this.DataContext != null)
                {
                    if (sender != null)
                    {
                        // A DataContext of another type makes viewModel null through the as-cast,
                        // which skips the range-check path below.
                        SolradexInertiaEstimationViewModel viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                        TextEdit currentTextEidt = sender as TextEdit;
                        // Non-empty input takes the range-check path. An empty string falls to the
                        // else-if branch further down, and a null Value skips both branches.
                        if (viewModel != null && e != null && e.Value != null && !string.IsNullOrEmpty(e.Value.ToString()) && currentTextEidt != null)
                        {
                            // Both bounds start at 0. An editor whose Name matches none of the
                            // branches, or whose parameter object is missing, is therefore checked
                            // against a range of 0 to 0.
                            double maxValue = 0;
                            double minValue = 0;

                            // The editor's Name selects which parameter's limits apply. Only
                            // editors named exactly like the TEXT_ constants get limits from the
                            // model.
                            if (currentTextEidt.Name == TEXT_ACCTIME && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P1_34AccTime != null)
                            {
                                // Maximum and Minimum are read again on every validation, so
                                // limits changed on the parameter object apply to the next edit.
                                maxValue = viewModel.SolradexInertiaEstimation.P1_34AccTime.Maximum;
                                minValue = viewModel.SolradexInertiaEstimation.P1_34AccTime.Minimum;
                            }
                            else if (currentTextEidt.Name == TEXT_DECTIME && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P1_35DecTime != null)
                            {
                                maxValue = viewModel.SolradexInertiaEstimation.P1_35DecTime.Maximum;
                                minValue = viewModel.SolradexInertiaEstimation.P1_35DecTime.Minimum;
                            }
                            else if (currentTextEidt.Name == TEXT_ACCDECSCURVE && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P1_36AccDecSCurve != null)
                            {
                                maxValue = viewModel.SolradexInertiaEstimation.P1_36AccDecSCurve.Maximum;
                                minValue = viewModel.SolradexInertiaEstimation.P1_36AccDecSCurve.Minimum;
                            }
                            else if (currentTextEidt.Name == TEXT_JOGSPEED && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P5_60JogSpeed != null)
                            {
                                // The jog-speed limits are divided by 10 before comparison. For
                                // example, a parameter Maximum of 100 and Minimum of 0 give a
                                // compared range of 0 to 10.
                                maxValue = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.Maximum / 10d;
                                minValue = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.Minimum / 10d;
                            }
                            else if (currentTextEidt.Name == TEXT_TIMEINTERVAL && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted != null)
                            {
                                maxValue = viewModel.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted.Maximum;
                                minValue = viewModel.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted.Minimum;
                            }

                            double currentValue = Convert.ToDouble(e.Value);
                            // A non-empty description from CheckValueRange is taken as the
                            // rejection message and shown as the editor's error text; an empty or
                            // null result counts as passing.
                            string description = ValidateService.CheckValueRange(currentValue, maxValue, minValue);
                            if (!(string.IsNullOrEmpty(description)))
                            {
                                e.IsValid = false;
                                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                                e.ErrorContent = description;

                                // A rejected entry is still copied into the matching parameter's
                                // BufferValue, or into the view model's JogSpeed, so the
                                // out-of-range text is kept. The JogSpeed branch, unlike the
                                // others, does not require P5_60JogSpeed to exist.
                                if (currentTextEidt.Name == TEXT_ACCTIME && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P1_34AccTime != null)
                                    viewModel.SolradexInertiaEstimation.P1_34AccTime.BufferValue = e.Value.ToString();
                                else if (currentTextEidt.Name == TEXT_DECTIME && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P1_35DecTime != null)
                                    viewModel.SolradexInertiaEstimation.P1_35DecTime.BufferValue = e.Value.ToString();
                                else if (currentTextEidt.Name == TEXT_ACCDECSCURVE && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P1_36AccDecSCurve != null)
                                    viewModel.SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue = e.Value.ToString();
                                else if (currentTextEidt.Name == TEXT_JOGSPEED)
                                    viewModel.JogSpeed = e.Value.ToString();
                                else if (currentTextEidt.Name == TEXT_TIMEINTERVAL && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted != null)
                                    viewModel.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted.BufferValue = e.Value.ToString();

                                // CanDownload stays false until every rejected field holds a
                                // valid entry again.
                                invalidFields.Add(currentTextEidt.Name);
                                viewModel.CanDownload = false;
                            }
                            else
                            {
                                // Removing a name that is not in the set has no effect, so a valid
                                // entry in a field that never failed only re-evaluates the count.
                                // For example, if only JogSpeed is in the set, a valid JogSpeed
                                // entry empties it and CanDownload becomes true.
                                invalidFields.Remove(currentTextEidt.Name);
                                viewModel.CanDownload = invalidFields.Count == 0;
                            }
                        }
                        else if (e.Value != null && string.IsNullOrEmpty(e.Value.ToString()))
                        {
                            // An empty entry is rejected with the localized text for the
                            // CMS_PAR_EDIT_CANNOTEMPTY key and blocks downloads the same way a
                            // range failure does. No BufferValue is updated on this path.
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                            if (currentTextEidt != null)
                                invalidFields.Add(currentTextEidt.Name);
                            viewModel.CanDownload = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception object carries the detail, so the message text passed alongside it
                // is empty.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 向前移動電動馬達轉動按鈕MOUSE事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveNegetive_Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // flag1 is set by the first PreviewMouseDown and cleared only by the matching
                // PreviewMouseUp. Further down events before the release therefore skip the
                // download sequence and end in the else branch's log call.
                if (this.DataContext != null && flag1 == false)
                {
                    SolradexInertiaEstimationViewModel viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                    if (viewModel != null && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.Tuning != null)
                    {
                        // The order is: communication timeout first, then the jog speed into
                        // P4_05, then 4998 into the same P4_05. A failed download skips the
                        // remaining steps and leaves IsEnableInertiaEstimation false.
                        viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = 2.ToString();
                        bool sent = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut);
                        viewModel.IsEnableInertiaEstimation = sent;

                        string jogSpeedStr = String.Empty;
                        // P4_05 receives only the integer part of ActualValue. For example,
                        // "123.7" is split at the dot and becomes "123", while a value with no dot
                        // such as "80" is sent unchanged; no rounding takes place.
                        if (viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue.Contains("."))
                        {
                            string[] myJogSpeedStr = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue.Split(new Char[] { '.' });
                            jogSpeedStr = myJogSpeedStr[0];
                        }
                        else
                            jogSpeedStr = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue;

                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = jogSpeedStr;
                        // The chained assignment stores the combined result in both sent and
                        // IsEnableInertiaEstimation, and the direction step below reads sent.
                        viewModel.IsEnableInertiaEstimation = sent = sent && viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P4_05JogOperation);

                        //向下
                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = 4998.ToString();
                        viewModel.IsEnableInertiaEstimation = sent && viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P4_05JogOperation);
                    }
                    else
                    {
                        if (viewModel == null)
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel is null", null);
                        else if (viewModel.SolradexInertiaEstimation == null)
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation is null", null);
                        else
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation.Tuning is null", null);
                    }
                    // flag1 is set even when the model or one of its parts was missing and only an
                    // error was logged. If an exception is thrown earlier in the handler, this
                    // line is skipped and flag1 stays false, so the next press tries the sequence
                    // again.
                    flag1 = true;
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "DataContext is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// 向前移動電動馬達轉動按鈕MOUSE事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveNegetive_Button_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The release path does not check flag1, so it writes the zeros even when no press
                // sequence ran.
                if (this.DataContext != null)
                {
                    SolradexInertiaEstimationViewModel viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                    if (viewModel != null && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.Tuning != null)
                    {
                        // The jog parameter is zeroed before the timeout is reset to 0. The second
                        // download runs even if the first one failed, and because each result
                        // overwrites IsEnableInertiaEstimation, it ends up holding only the
                        // timeout download's result.
                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = 0.ToString();
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P4_05JogOperation);
                        viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = 0.ToString();
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut);
                    }
                    else
                    {
                        if (viewModel == null)
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel is null", null);
                        else if (viewModel.SolradexInertiaEstimation == null)
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation is null", null);
                        else
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation.Tuning is null", null);
                    }
                    // Clearing flag1 re-arms the negative button's press sequence. If an exception
                    // is thrown earlier in this handler, flag1 stays true and later presses are
                    // skipped until a release completes.
                    flag1 = false;
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "DataContext is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        } 
        /// <summary>
        /// 向後移動電動馬達轉動按鈕MOUSE事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MovePositive_Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // This handler repeats the negative press sequence with flag2 and with 4999 as the
                // direction value instead of 4998. The two buttons keep separate flags, so one
                // button's press runs even while the other's flag is still set.
                if (this.DataContext != null && flag2 == false)
                {
                    SolradexInertiaEstimationViewModel viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                    if (viewModel != null && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.Tuning != null)
                    {
                        viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = 2.ToString();
                        bool sent = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut);
                        viewModel.IsEnableInertiaEstimation = sent;

                        string jogSpeedStr = String.Empty;
                        // The jog speed is truncated to its integer part here too, for example
                        // "45.9" becomes "45" before it goes into P4_05.
                        if (viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue.Contains("."))
                        {
                            string[] myJogSpeedStr = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue.Split(new Char[] { '.' });
                            jogSpeedStr=myJogSpeedStr[0];
                        }
                        else
                            jogSpeedStr = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue;
                        
                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = jogSpeedStr;
                        viewModel.IsEnableInertiaEstimation = sent = sent && viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P4_05JogOperation);
                        
                        //向上
                        
                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = 4999.ToString();
                        viewModel.IsEnableInertiaEstimation = sent && viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P4_05JogOperation);
                    }
                    else
                    {
                        if (viewModel == null)
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel is null", null);
                        else if (viewModel.SolradexInertiaEstimation == null)
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation is null", null);
                        else
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation.Tuning is null", null);
                    }
                    // As with flag1, the flag is set whether the sequence ran or only logged, and
                    // an exception before this line leaves it false.
                    flag2 = true;
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "DataContext is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// 向後移動電動馬達轉動按鈕MOUSE事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MovePositive_Button_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.DataContext != null)
                {
                    SolradexInertiaEstimationViewModel viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                    if (viewModel != null && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.Tuning != null)
                    {
                        // The same two parameters, P4_05 and P3_04, are zeroed in the same order
                        // as in the negative release, so a release of either button writes
                        // identical values.
                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = 0.ToString();
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P4_05JogOperation);
                        viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = 0.ToString();
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut);
                    }
                    else
                    {
                        if (viewModel == null)
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel is null", null);
                        else if (viewModel.SolradexInertiaEstimation == null)
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation is null", null);
                        else
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "viewModel.SolradexInertiaEstimation.Tuning is null", null);
                    }
                    // Clearing flag2 re-arms only the positive button; flag1 is left untouched.
                    flag2 = false;
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "DataContext is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 套入目前慣量比值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Load_Inertia_Ratio_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext != null)
                {
                    // The same P0_11LoadInertiaRatioForView value goes to both setters below,
                    // first as the inertia ratio and then for the bandwidth.
                    SolradexInertiaEstimationViewModel viewModel = this.DataContext as SolradexInertiaEstimationViewModel;

                    //設定增益調整的慣量比值
                    viewModel.SetGainTuningInertiaRatio(viewModel.P0_11LoadInertiaRatioForView);

                    //設定增益調整的Band Width值
                    viewModel.SetGainTuningBandWidth(viewModel.P0_11LoadInertiaRatioForView);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        #endregion 參數內容控制方法

        /// <summary>
        /// 鍵盤事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // Only Escape is acted on. e.Handled is never set, so every key, Escape
                    // included, still continues on to the child controls after this preview
                    // handler.
                    if (e.Key == System.Windows.Input.Key.Escape)
                    {
                        if (this.DataContext != null)
                        {
                            SolradexInertiaEstimationViewModel viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                            if (viewModel != null)
                            {
                                // Closing is requested through the view model; this handler
                                // changes nothing on the control itself.
                                viewModel.CloseWindow();
                            }
                        } 
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
    }
}
