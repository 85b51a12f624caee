/*
 * Code-behind for the inertia estimation screen, which reads and writes the
 * SolradexInertiaEstimationViewModel set as DataContext. TextEdit_Validate checks each editor
 * against the range of the parameter it edits and stores rejected text in that parameter's buffer.
 * It keeps a set of failing editor names so that CanDownload is true only while the set is empty.
 * The two jog buttons work as press-and-hold: mouse down downloads a communication timeout, the
 * jog speed and a direction code, and mouse up downloads a stop value and then clears the timeout.
 * A per-button flag makes repeated mouse downs do nothing until the matching mouse up.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// SolradexInertiaEstimationView xmal
    /// </summary>
    public partial class SolradexInertiaEstimationView : UserControl
    {
        #region before change
        #region ControlBoxProperty 
        /// <summary>
        /// TEXT_ACCTIME
        /// </summary>
        public const string TEXT_ACCTIME = "P1_34AccTime";

        /// <summary>
        /// TEXT_DECTIME
        /// </summary>
        public const string TEXT_DECTIME = "P1_35DecTime";

        /// <summary>
        /// TEXT_ACCDECSCURVE
        /// </summary>
        public const string TEXT_ACCDECSCURVE = "P1_36AccDecSCurve";

        /// <summary>
        /// TEXT_JOGSPEED
        /// </summary>
        public const string TEXT_JOGSPEED = "JogSpeed";

        /// <summary>
        /// TEXT_TIMEINTERVAL
        /// </summary>
        public const string TEXT_TIMEINTERVAL = "TimeInterval";

        /// <summary>
        /// Set true by the negative button's mouse down and false by its mouse up. While it is
        /// true, a further mouse down sends nothing to the device and only writes the "DataContext
        /// is null" log line.
        /// </summary>
        private bool flag_btnMoveNegetive_Run;
        /// <summary>
        /// Same press and release gating as the negative flag, used by the positive jog button.
        /// </summary>
        private bool flag_btnMovePositive_Run;

        /// <summary>
        /// Names of the editors whose last validation failed.
        /// </summary>
        private readonly HashSet<string> invalidFields = new HashSet<string>();
        #endregion
        #endregion

        /// <summary>
        /// init SolradexInertiaEstimationView
        /// </summary>
        public SolradexInertiaEstimationView()
        {
            InitializeComponent();
            // Both flags start false so the first press on each button goes through.
            this.flag_btnMoveNegetive_Run = false;
            this.flag_btnMovePositive_Run = false;
        }

        #region before change
        #region Event

        /// <summary>
        /// The range is chosen by matching the editor's Name against the TEXT_ constants, so each
        /// editor's x:Name must equal one of them to get a real range.
        /// </summary>
        private void TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                if (this.DataContext != null && sender != null)
                {
                    var viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                    var textEdit = sender as TextEdit;

                    if (viewModel != null && e != null && e.Value != null && !string.IsNullOrEmpty(e.Value.ToString()) && textEdit != null)
                    {
                        // If the name matches no constant or the matched parameter is null, max
                        // and min stay 0, and the value is checked against a 0 to 0 range.
                        double max = 0;
                        double min = 0;
                        if (textEdit.Name == TEXT_ACCTIME && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P1_34AccTime != null)
                        {
                            max = viewModel.SolradexInertiaEstimation.P1_34AccTime.Maximum ;
                            min = viewModel.SolradexInertiaEstimation.P1_34AccTime.Minimum ;
                        }
                        else if (textEdit.Name == TEXT_DECTIME && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P1_35DecTime != null)
                        {
                            max = viewModel.SolradexInertiaEstimation.P1_35DecTime.Maximum ;
                            min = viewModel.SolradexInertiaEstimation.P1_35DecTime.Minimum ;
                        }
                        else if (textEdit.Name == TEXT_ACCDECSCURVE && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P1_36AccDecSCurve != null)
                        {
                            max = viewModel.SolradexInertiaEstimation.P1_36AccDecSCurve.Maximum ;
                            min = viewModel.SolradexInertiaEstimation.P1_36AccDecSCurve.Minimum ;
                        }
                        else if (textEdit.Name == TEXT_JOGSPEED && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P5_60JogSpeed != null)
                        {
                            // The jog speed editor shows the parameter divided by ten, so its
                            // range is scaled the same way: a parameter Maximum of 6000 and
                            // Minimum of 0 give an editor range of 0 to 600.
                            max = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.Maximum / 10d;
                            min = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.Minimum / 10d;
                        }
                        else if (textEdit.Name == TEXT_TIMEINTERVAL && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted != null)
                        {
                            max = viewModel.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted.Maximum;
                            min = viewModel.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted.Minimum;
                        }

                        string result = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), max, min);
                        if (!string.IsNullOrEmpty(result))
                        {
                            e.IsValid = false;
                            e.ErrorType = ErrorType.Critical;
                            e.ErrorContent = result;

                            // The rejected text is still written to the matching parameter's
                            // buffer, so the typed value is kept while download stays blocked.
                            if (textEdit.Name == TEXT_ACCTIME && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P1_34AccTime != null)
                            {
                                viewModel.SolradexInertiaEstimation.P1_34AccTime.BufferValue = e.Value.ToString();
                            }
                            else if (textEdit.Name == TEXT_DECTIME && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P1_35DecTime != null)
                            {
                                viewModel.SolradexInertiaEstimation.P1_35DecTime.BufferValue = e.Value.ToString();
                            }
                            else if (textEdit.Name == TEXT_ACCDECSCURVE && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P1_36AccDecSCurve != null)
                            {
                                viewModel.SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue = e.Value.ToString();
                            }

                            else if (textEdit.Name == TEXT_JOGSPEED)
                            {
                                // Unlike the other branches, this one does not test P5_60JogSpeed
                                // for null, and it stores the text in the view-model's JogSpeed
                                // property instead of a parameter buffer.
                                viewModel.JogSpeed = e.Value.ToString();
                            }

                            else if (textEdit.Name == TEXT_TIMEINTERVAL && viewModel.SolradexInertiaEstimation != null && viewModel.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted != null)
                            {
                                viewModel.SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted.BufferValue = e.Value.ToString();
                            }

                            // Recording the name keeps CanDownload false when a different editor
                            // passes later.
                            this.invalidFields.Add(textEdit.Name);
                            viewModel.CanDownload = false;
                        }
                        else
                        {
                            // A passing field re-enables download only when no other field
                            // is still failing.
                            this.invalidFields.Remove(textEdit.Name);
                            // Example: AccTime and DecTime both fail, so the set holds both names.
                            // AccTime then passes, which leaves DecTime in the set, the count at 1
                            // and CanDownload false. Once DecTime passes, the count is 0 and
                            // CanDownload becomes true.
                            viewModel.CanDownload = this.invalidFields.Count == 0;

                        }
                    }
                    else
                    {
                        // Reached when the view-model cast fails, sender is not a TextEdit, or the
                        // value is null or empty. Only a non-null empty value is rejected here,
                        // with the localized cannot-be-empty text.
                        if (e.Value != null && string.IsNullOrEmpty(e.Value.ToString()))
                        {
                            e.IsValid = false;
                            e.ErrorType = ErrorType.Critical;
                            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                            if (textEdit != null)
                            {
                                this.invalidFields.Add(textEdit.Name);
                            }
                            viewModel.CanDownload = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failure never leaves the validation
                // event.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Press half of the negative jog. It downloads, in order, the timeout set to 2, the
        /// whole-number jog speed into P4_05JogOperation, and then the direction code into the same
        /// parameter. Each download result is written to IsEnableInertiaEstimation.
        /// </summary>
        private void MoveNegetive_Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {

                // A true flag means this button's press is still active, so the device is not sent
                // the sequence a second time.
                if (this.DataContext != null &&
                    this.flag_btnMoveNegetive_Run == false)
                {
                    var viewModel = this.DataContext as SolradexInertiaEstimationViewModel;


                    if (viewModel != null &&
                        viewModel.SolradexInertiaEstimation != null &&
                        viewModel.SolradexInertiaEstimation.Tuning != null
                    )
                    {

                        //Set the communication timeout as 2 second
                        viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = 2.ToString();
                        // The boolean result of each download decides whether the later steps run.
                        bool sent = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(
                                                                viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut);
                        viewModel.IsEnableInertiaEstimation = sent;


                        //Set jog speed
                        string JogSpeed = string.Empty;
                        // Only the part before the first dot is written, so "123.7" becomes "123"
                        // and "80" stays "80".
                        if (viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue.Contains("."))
                        {
                            JogSpeed = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue.Split('.')[0];
                        }
                        else
                        {
                            JogSpeed = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue;
                        }

                        // P4_05JogOperation is loaded twice in this handler, first with the speed
                        // and then with the direction code, and each value has its own download.
                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = JogSpeed;
                        // Because && short-circuits, the speed is not downloaded when the timeout
                        // download failed. In that case sent and IsEnableInertiaEstimation both
                        // end false.
                        viewModel.IsEnableInertiaEstimation = sent = sent && viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(
                                                                viewModel.SolradexInertiaEstimation.P4_05JogOperation);

                        //Jog in negative direction
                        // The direction code is sent only when the timeout and speed downloads
                        // both succeeded.
                        if (sent)
                        {
                            viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = 4998.ToString();
                            viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(
                                                                    viewModel.SolradexInertiaEstimation.P4_05JogOperation);
                        }

                    }
                    else if (viewModel == null)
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
                    // The flag is set even on the null-check paths that only log, so the next
                    // press is ignored until mouse up clears it.
                    this.flag_btnMoveNegetive_Run = true;

                }
                else
                {
                    // Also reached while the flag is already true, and the same log text is
                    // written.
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "DataContext is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Release half of the negative jog. It runs whether or not the press sent anything,
        /// downloading 0 to the jog operation first and then 0 to the timeout.
        /// </summary>
        private void MoveNegetive_Button_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {

                if (this.DataContext != null)
                {
                    var viewModel = this.DataContext as SolradexInertiaEstimationViewModel;


                    if (viewModel != null &&
                        viewModel.SolradexInertiaEstimation != null &&
                        viewModel.SolradexInertiaEstimation.Tuning != null
                    )
                    {

                        // The stop value goes out before the timeout is cleared.
                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = 0.ToString();
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(
                                                                viewModel.SolradexInertiaEstimation.P4_05JogOperation);


                        //Set the communication timeout as 0 second
                        viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = 0.ToString();
                        // This download runs even if the stop download failed.
                        // IsEnableInertiaEstimation therefore reflects only this last step.
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(
                                                                viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut);

                    }
                    else if (viewModel == null)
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
                    // Cleared on every path that has a DataContext, so the next press is accepted
                    // again.
                    this.flag_btnMoveNegetive_Run = false;

                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "DataContext is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }



        /// <summary>
        /// Mirrors the negative press step for step. The only difference is that the final download
        /// carries 4999 instead of 4998.
        /// </summary>
        private void MovePositive_Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {

                if (this.DataContext != null &&
                    this.flag_btnMovePositive_Run == false)
                {
                    var viewModel = this.DataContext as SolradexInertiaEstimationViewModel;


                    if (viewModel != null &&
                        viewModel.SolradexInertiaEstimation != null &&
                        viewModel.SolradexInertiaEstimation.Tuning != null
                    )
                    {

                        //Set the communication timeout as 2 second
                        viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = 2.ToString();
                        bool sent = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(
                                                                viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut);
                        viewModel.IsEnableInertiaEstimation = sent;


                        //Set jog speed
                        string JogSpeed = string.Empty;
                        // Same truncation as the negative press: "250.5" becomes "250".
                        if (viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue.Contains("."))
                        {
                            JogSpeed = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue.Split('.')[0];
                        }
                        else
                        {
                            JogSpeed = viewModel.SolradexInertiaEstimation.P5_60JogSpeed.ActualValue;
                        }

                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = JogSpeed;
                        viewModel.IsEnableInertiaEstimation = sent = sent && viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(
                                                                viewModel.SolradexInertiaEstimation.P4_05JogOperation);

                        //Jog in positive direction
                        // The direction code is sent only when the earlier downloads succeeded.
                        if (sent)
                        {
                            viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = 4999.ToString();
                            viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(
                                                                    viewModel.SolradexInertiaEstimation.P4_05JogOperation);
                        }

                    }
                    else if (viewModel == null)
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
                    // Set on every DataContext path, matching the negative press.
                    this.flag_btnMovePositive_Run = true;

                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "DataContext is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Mirrors the negative release: it downloads the stop value, then a zero timeout, and then
        /// clears the positive flag.
        /// </summary>
        private void MovePositive_Button_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {

                if (this.DataContext != null)
                {
                    var viewModel = this.DataContext as SolradexInertiaEstimationViewModel;


                    if (viewModel != null &&
                        viewModel.SolradexInertiaEstimation != null &&
                        viewModel.SolradexInertiaEstimation.Tuning != null
                    )
                    {

                        viewModel.SolradexInertiaEstimation.P4_05JogOperation.BufferValue = 0.ToString();
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(
                                                                viewModel.SolradexInertiaEstimation.P4_05JogOperation);


                        //Set the communication timeout as 0 second
                        viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = 0.ToString();
                        viewModel.IsEnableInertiaEstimation = viewModel.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(
                                                                viewModel.SolradexInertiaEstimation.P3_04CommunicationTimeOut);

                    }
                    else if (viewModel == null)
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
                    // Cleared here so the next positive press can run again.
                    this.flag_btnMovePositive_Run = false;

                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "DataContext is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }
        /// <summary>
        /// Passes the same P0_11LoadInertiaRatioForView value to both setters, the inertia ratio
        /// first and the bandwidth second. Any exception is logged by the catch.
        /// </summary>
        private void Load_Inertia_Ratio_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext != null)
                {
                    var viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                    viewModel.SetGainTuningInertiaRatio(viewModel.P0_11LoadInertiaRatioForView);
                    viewModel.SetGainTuningBandWidth(viewModel.P0_11LoadInertiaRatioForView);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }

        /// <summary>
        /// PreviewKeyDown tunnels from the grid down to the focused child, so Escape closes the
        /// window through the view-model before any editor can handle it. Other keys pass through
        /// untouched.
        /// </summary>
        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e != null && e.Key == Key.Escape)
                {
                    if (this.DataContext != null)
                    {
                        var viewModel = this.DataContext as SolradexInertiaEstimationViewModel;
                        if (viewModel != null)
                        {
                            viewModel.CloseWindow();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }


        #endregion
        #endregion
    }

}
