/*
 * A WPF user control that overlays coloured text labels on two diagrams, a low-pass filter picture
 * and a moving filter picture, and validates values typed into DevExpress editors. The constructor
 * runs InitializeComponent, builds one label list per diagram, appends each list's labels to its
 * grid, and then subscribes to that grid's SizeChanged event. On each resize, ResetConfigTextBlock
 * shifts every label in the list by half the space between the grid and its image. The validation
 * handlers pick their rule from the editor's DataContext type and report rejections through the
 * event arguments. Dispose(true) releases the labels, nulls the fields and lists, and clears the
 * DataContext.
 */
using PelreLin.DranoVel.Solradex.Function;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration;
using PelreLin.DranoVel.Solradex.View.Wpf.Resources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// Solradex Gain Tuning 介面
    /// </summary>
    public partial class SolradexGainTuningViewA3 : UserControl, IDisposable
    {
        /// <summary>
        /// Set to true only at the end of Dispose(true). Once it is set, later Dispose calls skip
        /// the release block.
        /// </summary>
        private bool disposedValue;

        // 1
        private ConfigTextBlock commandBeforeLowPassFilterText1 = new ConfigTextBlock(new Point(43, 33), nameof(StringTable.CMS_PositionCommand), false) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Blue), CenterTextAlignment = true };
        /// <summary>
        /// Labels for the low-pass filter diagram. Each Point is the label's offset from the
        /// image's top-left corner. nameof passes the StringTable member name as a string, not its
        /// value.
        /// </summary>
        private ConfigTextBlock commandBeforeLowPassFilterText2 = new ConfigTextBlock(new Point(38, 48), nameof(StringTable.CMS_GAIN_TUNING_BEFORE_LOWPASS_FILTER), false) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Blue), CenterTextAlignment = true };
        private ConfigTextBlock commandAfterLowPassFilterText1 = new ConfigTextBlock(new Point(173, 46), nameof(StringTable.CMS_PositionCommand), false) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Green), CenterTextAlignment = true };
        private ConfigTextBlock commandAfterLowPassFilterText2 = new ConfigTextBlock(new Point(170, 61), nameof(StringTable.CMS_GAIN_TUNING_AFTER_LOWPASS_FILTER), false) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Green), CenterTextAlignment = true };


        private ConfigTextBlock beforeLowPassFilterText = new ConfigTextBlock(new Point(15, 170), nameof(StringTable.CMS_GAIN_TUNING_BEFORE_LOWPASS_FILTER), true) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Blue), CenterTextAlignment = true };
        private ConfigTextBlock afterLowPassFilterText = new ConfigTextBlock(new Point(106, 170), nameof(StringTable.CMS_GAIN_TUNING_AFTER_LOWPASS_FILTER), true) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Green), CenterTextAlignment = true };
        private ConfigTextBlock speed = new ConfigTextBlock(new Point(23, 115), nameof(StringTable.CMS_SPEED), false) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Purple) };
        private ConfigTextBlock time = new ConfigTextBlock(new Point(230, 201), nameof(StringTable.CMS_TIME), false) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Purple) };
        private ConfigTextBlock filterTime = new ConfigTextBlock(new Point(48, 225), nameof(StringTable.CMS_GAIN_TUNING_FILTER_TIME), false) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red), Background = new SolidColorBrush(System.Windows.Media.Colors.Yellow) };
        /// <summary>
        /// Unlike the other labels, these two pass literal text instead of a StringTable member
        /// name.
        /// </summary>
        private ConfigTextBlock ninetynineText1 = new ConfigTextBlock(new Point(25, 138), "99.8%", false) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red) };
        private ConfigTextBlock ninetynineText2 = new ConfigTextBlock(new Point(203, 178), "99.8%", false) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red) };
        /// <summary>
        /// Filled with the eleven labels above by InitLowPassFilterTextBlocks. This is the set that
        /// a low-pass grid resize repositions and that Dispose walks.
        /// </summary>
        private List<ConfigTextBlock> lowPassFilterTextBlocks = new List<ConfigTextBlock>();


        // 2
        private ConfigTextBlock positionCurveText = new ConfigTextBlock(new Point(101, 37), nameof(StringTable.CMS_GAIN_TUNING_POSITION_CURVE), false) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red) };
        /// <summary>
        /// Labels for the moving filter diagram, with the same meaning for Point and the text
        /// argument as the first group.
        /// </summary>
        private ConfigTextBlock beforeMovingFilterText = new ConfigTextBlock(new Point(11, 145), nameof(StringTable.CMS_GAIN_TUNING_BEFORE_MOVING_FILTER), true) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Blue), CenterTextAlignment = true };
        private ConfigTextBlock afterMovingFilterText = new ConfigTextBlock(new Point(112, 164), nameof(StringTable.CMS_GAIN_TUNING_AFTER_MOVING_FILTER), false) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Green) };
        private ConfigTextBlock speedCurveText = new ConfigTextBlock(new Point(124, 139), nameof(StringTable.CMS_SPEED_CURVE), false) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red) };
        private ConfigTextBlock delayTimeText = new ConfigTextBlock(new Point(163, 78), nameof(StringTable.CMS_GAIN_TUNING_DELAY_TIME), false) { Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red), Background = new SolidColorBrush(System.Windows.Media.Colors.Yellow) };
        /// <summary>
        /// Filled with the five labels above by InitMovingFilterTextBlocks and repositioned on each
        /// moving filter grid resize.
        /// </summary>
        private List<ConfigTextBlock> movingFilterTextBlocks = new List<ConfigTextBlock>();

        /// <summary>
        /// 建構子
        /// </summary>
        public SolradexGainTuningViewA3()
        {
            // Must run first, because it assigns the named XAML elements (imgLowPassFilterGrid and
            // the others), which are null before it runs. The field initializers have already run,
            // so the labels and lists exist at this point.
            InitializeComponent();

            // These calls add the labels to the grids before the SizeChanged handlers are
            // attached. Once a handler is attached, the first layout pass positions labels that
            // are already in place.
            InitLowPassFilterTextBlocks();
            InitMovingFilterTextBlocks();

            // If the grid is missing, its labels are never repositioned, and the only trace is the
            // log entry.
            if (imgLowPassFilterGrid != null)
            {
                // This subscription stays in place after Dispose. A resize after Dispose reaches
                // ResetConfigTextBlock with a null list, which only writes a "textBlocks is null"
                // log entry.
                imgLowPassFilterGrid.SizeChanged += ImgLowPassFilterGrid_SizeChanged;
            }
            else
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "imgLowPassFilterGrid is null", null);
            }

            if (imgMovingFilterGrid != null)
            {
                imgMovingFilterGrid.SizeChanged += ImgMovingFilterGrid_SizeChanged;
            }
            else
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "imgMovingFilterGrid is null", null);
            }
        }

        /// <summary>
        /// 解構子
        /// </summary>
        ~SolradexGainTuningViewA3() => Dispose(false);

        /// <summary>
        /// 釋放資源
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Guards the release below so it runs at most once per instance, and only from
            // Dispose(), since the finalizer thread must not touch UI objects.
            if (!disposedValue && disposing)
            {
                // Each label is disposed and then its field is set to null. The null check skips
                // fields that have already been released.
                if (commandBeforeLowPassFilterText1 != null)
                {
                    commandBeforeLowPassFilterText1.Dispose();
                    commandBeforeLowPassFilterText1 = null;
                }

                if (commandBeforeLowPassFilterText2 != null)
                {
                    commandBeforeLowPassFilterText2.Dispose();
                    commandBeforeLowPassFilterText2 = null;
                }

                if (commandAfterLowPassFilterText1 != null)
                {
                    commandAfterLowPassFilterText1.Dispose();
                    commandAfterLowPassFilterText1 = null;
                }

                if (commandAfterLowPassFilterText2 != null)
                {
                    commandAfterLowPassFilterText2.Dispose();
                    commandAfterLowPassFilterText2 = null;
                }

                if (beforeLowPassFilterText != null)
                {
                    beforeLowPassFilterText.Dispose();
                    beforeLowPassFilterText = null;
                }

                if (afterLowPassFilterText != null)
                {
                    afterLowPassFilterText.Dispose();
                    afterLowPassFilterText = null;
                }

                if (speed != null)
                {
                    speed.Dispose();
                    speed = null;
                }

                if (time != null)
                {
                    time.Dispose();
                    time = null;
                }

                if (filterTime != null)
                {
                    filterTime.Dispose();
                    filterTime = null;
                }

                if (ninetynineText1 != null)
                {
                    ninetynineText1.Dispose();
                    ninetynineText1 = null;
                }

                if (ninetynineText2 != null)
                {
                    ninetynineText2.Dispose();
                    ninetynineText2 = null;
                }

                // Each list holds references to the same label objects as the fields above. The
                // null check inside the loop guards entries, not the list.
                if (lowPassFilterTextBlocks != null)
                {
                    foreach (var textBlock in lowPassFilterTextBlocks)
                    {
                        if (textBlock != null)
                        {
                            textBlock.Dispose();
                        }
                    }
                    // With the list set to null, a later SizeChanged call has no labels to move,
                    // and InitLowPassFilterTextBlocks would take its null branch.
                    lowPassFilterTextBlocks = null;
                }

                if (positionCurveText != null)
                {
                    positionCurveText.Dispose();
                    positionCurveText = null;
                }

                if (beforeMovingFilterText != null)
                {
                    beforeMovingFilterText.Dispose();
                    beforeMovingFilterText = null;
                }

                if (afterMovingFilterText != null)
                {
                    afterMovingFilterText.Dispose();
                    afterMovingFilterText = null;
                }

                if (speedCurveText != null)
                {
                    speedCurveText.Dispose();
                    speedCurveText = null;
                }

                if (delayTimeText != null)
                {
                    delayTimeText.Dispose();
                    delayTimeText = null;
                }

                if (movingFilterTextBlocks != null)
                {
                    foreach (var textBlock in movingFilterTextBlocks)
                    {
                        if (textBlock != null)
                        {
                            textBlock.Dispose();
                        }
                    }
                    // Setting the list to null has the same effect for the moving filter diagram
                    // as for the low-pass list.
                    movingFilterTextBlocks = null;
                }

                // Clearing the DataContext detaches the inherited data source, so child bindings
                // no longer refer to the view model.
                this.DataContext = null;

                // The flag is set only after every release step has finished, so an exception
                // thrown earlier in the block leaves it false.
                disposedValue = true;
            }
        }

        /// <summary>
        /// 手動呼叫該方法以釋放資源
        /// </summary>
        public void Dispose()
        {
            // Passes true, so the managed labels are released. The finalizer path passes false and
            // releases nothing.
            Dispose(true);
        }

        /// <summary>
        /// 初始 Low Pass Filter Textblock
        /// </summary>
        private void InitLowPassFilterTextBlocks()
        {
            try
            {
                // The list is null only after Dispose. When the constructor calls this method, the
                // field initializer has always created it.
                if (lowPassFilterTextBlocks != null)
                {
                    lowPassFilterTextBlocks.Add(commandBeforeLowPassFilterText1);
                    lowPassFilterTextBlocks.Add(commandBeforeLowPassFilterText2);
                    lowPassFilterTextBlocks.Add(commandAfterLowPassFilterText1);
                    lowPassFilterTextBlocks.Add(commandAfterLowPassFilterText2);
                    lowPassFilterTextBlocks.Add(beforeLowPassFilterText);
                    lowPassFilterTextBlocks.Add(afterLowPassFilterText);
                    lowPassFilterTextBlocks.Add(speed);
                    lowPassFilterTextBlocks.Add(time);
                    lowPassFilterTextBlocks.Add(filterTime);
                    lowPassFilterTextBlocks.Add(ninetynineText1);
                    lowPassFilterTextBlocks.Add(ninetynineText2);

                    // If the grid is null, the else branch below runs once per label, so a missing
                    // grid writes eleven log entries.
                    foreach (var textBlock in lowPassFilterTextBlocks)
                    {
                        if (imgLowPassFilterGrid != null)
                        {
                            // Inserting at Children.Count appends the label after the existing
                            // children. With equal ZIndex, it renders above the elements the XAML
                            // put in the grid first.
                            imgLowPassFilterGrid.Children.Insert(imgLowPassFilterGrid.Children.Count, textBlock);
                        }
                        else
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "imgLowPassFilterGrid is null", null);
                        }
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "lowPassFilterTextBlocks is null", null);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop partway. Labels already inserted stay in the grid,
                // and the rest are never added.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 初始 Moving Filter Textblock
        /// </summary>
        private void InitMovingFilterTextBlocks()
        {
            try
            {
                if (movingFilterTextBlocks != null)
                {
                    movingFilterTextBlocks.Add(positionCurveText);
                    movingFilterTextBlocks.Add(beforeMovingFilterText);
                    movingFilterTextBlocks.Add(afterMovingFilterText);
                    movingFilterTextBlocks.Add(speedCurveText);
                    movingFilterTextBlocks.Add(delayTimeText);

                    // This loop works like the low-pass loop, but with five labels and the moving
                    // filter grid.
                    foreach (var textBlock in movingFilterTextBlocks)
                    {
                        if (imgMovingFilterGrid != null)
                        {
                            imgMovingFilterGrid.Children.Insert(imgMovingFilterGrid.Children.Count, textBlock);
                        }
                        else
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "imgMovingFilterGrid is null", null);
                        }
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "movingFilterTextBlocks is null", null);
                }
            }
            catch (Exception ex)
            {
                // As in the low-pass method, a failure leaves only the labels added before it in
                // the grid.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 重設 Margin
        /// </summary>
        private void ResetConfigTextBlock(System.Windows.Controls.Image image, Grid grid, List<ConfigTextBlock> textBlocks)
        {
            try
            {
                // All three arguments are required. If any is null, nothing moves, and each null
                // argument gets its own log entry.
                if (image != null && grid != null && textBlocks != null)
                {
                    // ActualHeight and ActualWidth are 0 before the first layout pass. In that
                    // case the offset becomes half of the grid's full size.
                    double height = image.ActualHeight;
                    double width = image.ActualWidth;

                    foreach (var textBlock in textBlocks)
                    {
                        // The offset is half the spare width and height. Example: grid 400x300,
                        // image 300x250, label Point (43,33) gives x = 43 + (400-300)/2 = 93 and y
                        // = 33 + (300-250)/2 = 58.
                        double x = textBlock.Point.X + (grid.ActualWidth - width) / 2;
                        double y = textBlock.Point.Y + (grid.ActualHeight - height) / 2;
                        Point point = new Point(x, y);
                        // Each label's stored Point is read again on every resize, so the offsets
                        // are always computed from the original position, not added to the
                        // previous result.
                        textBlock.SetMargin(point, new Size(grid.ActualWidth, grid.ActualHeight));
                    }
                }
                else
                {
                    // These three checks are independent, so two null arguments produce two log
                    // entries.
                    if (image == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "image is null", null);
                    }

                    if (grid == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "grid is null", null);
                    }

                    if (textBlocks == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "textBlocks is null", null);
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 頻寬驗證
        /// </summary>
        private void TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    // The editor's DataContext decides whether this check applies. An editor bound
                    // to anything other than SolradexGainParm is accepted without a check.
                    if ((sender as DevExpress.Xpf.Editors.TextEdit)?.DataContext is SolradexGainParm solradexGainParm)
                    {
                        // A missing event argument or a cleared editor stores an empty string
                        // rather than leaving the previous text in the buffer.
                        if ((e == null) || (e.Value == null))
                        {
                            solradexGainParm.ConfigParm.BufferValue = string.Empty;
                        }
                        else
                        {
                            // Interpolation stores the value's string form, so the format and
                            // range check that follows runs on text.
                            solradexGainParm.ConfigParm.BufferValue = $"{e.Value}";
                        }

                        // BufferValue was written before this check, so it keeps the typed text
                        // whether or not the input is rejected.
                        if (solradexGainParm.ConfigParm.IsBufferValueTextFormatErrorOrOutOfRange)
                        {
                            // Setting IsValid to false with a Critical error type rejects the
                            // edit, and ErrorContent supplies the message shown to the user.
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = solradexGainParm.ConfigParm.BufferValueTextVerifyErrorMessage;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// Notch Filter 的　Frequency 值驗證
        /// </summary>
        private void FrequencyTextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    // Only editors bound to a NotchFilterItem are checked. Any other DataContext
                    // passes through unchanged.
                    if ((sender as DevExpress.Xpf.Editors.TextEdit)?.DataContext is NotchFilterItem notchFilterItem)
                    {
                        double max = notchFilterItem.Frequency.Maximum;
                        double min = notchFilterItem.Frequency.Minimum;

                        string resultMsg = string.Empty;
                        resultMsg = UIFramework.Helpers.ValidateService.CheckValueRange(Convert.ToDouble(e.Value), max, min);
                        // An empty or null message means CheckValueRange accepted the value.
                        if (!string.IsNullOrEmpty(resultMsg))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = resultMsg;
                            // Frequency.BufferValue is written only when the value is rejected.
                            // Accepted input leaves the buffer as this handler found it.
                            notchFilterItem.Frequency.BufferValue = $"{e.Value}";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = ex.Message;
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// Notch Filter 的　Depth 值驗證
        /// </summary>
        private void DepthTextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    if ((sender as DevExpress.Xpf.Editors.TextEdit)?.DataContext is NotchFilterItem notchFilterItem)
                    {
                        // The Depth check follows the Frequency handler step for step, but reads
                        // the Depth limits and writes Depth.BufferValue.
                        double max = notchFilterItem.Depth.Maximum;
                        double min = notchFilterItem.Depth.Minimum;


                        string resultMsg = string.Empty;
                        // A null value is checked as 0 here as well. Non-numeric text goes to the
                        // catch block below.
                        resultMsg = UIFramework.Helpers.ValidateService.CheckValueRange(Convert.ToDouble(e.Value), max, min);
                        if (!string.IsNullOrEmpty(resultMsg))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = resultMsg;
                            notchFilterItem.Depth.BufferValue = $"{e.Value}";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the Frequency handler, an exception marks the input invalid and shows the
                // exception message.
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = ex.Message;
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 參數值驗證
        /// </summary>
        private void ParmTextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    // Shared by both parameter lists in the right-hand column. Each SolradexConfigParm
                    // is checked against its own Maximum and Minimum.
                    if ((sender as DevExpress.Xpf.Editors.TextEdit)?.DataContext is SolradexConfigParm solradexConfigParm)
                    {
                        // The limits come from the bound parameter itself, so each row of the list
                        // can have a different range.
                        double max = solradexConfigParm.Maximum;
                        double min = solradexConfigParm.Minimum;

                        string resultMsg = string.Empty;
                        // Example: with Minimum 0 and Maximum 100, entering 150 is expected to
                        // return a non-empty message, which rejects the edit and copies "150" into
                        // BufferValue.
                        resultMsg = UIFramework.Helpers.ValidateService.CheckValueRange(Convert.ToDouble(e.Value), max, min);
                        if (!string.IsNullOrEmpty(resultMsg))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = resultMsg;
                            // As in the notch handlers, the buffer is written only for rejected
                            // values.
                            solradexConfigParm.BufferValue = $"{e.Value}";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the two notch handlers, this catch only writes a log entry. A conversion
                // failure leaves e as it was, so the edit is not marked invalid here.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 低通濾波器圖片 Grid 大小改變
        /// </summary>
        private void ImgLowPassFilterGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The image passed in supplies the size used to centre the offsets. The grid's new
            // size comes from its Actual properties, not from e.
            ResetConfigTextBlock(imgLowPassFilterControl, imgLowPassFilterGrid, lowPassFilterTextBlocks);
        }

        /// <summary>
        /// 移動濾波器圖片 Grid 大小改變
        /// </summary>
        private void ImgMovingFilterGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This handler follows the same path as the low-pass one, using the moving filter
            // image, grid and label list.
            ResetConfigTextBlock(imgMovingFilterControl, imgMovingFilterGrid, movingFilterTextBlocks);
        }
    }
}
