/*
 * Code-behind for a WPF gain-tuning panel that lays positioned text over two filter-explanation
 * images and checks parameter edits. The constructor gathers the ConfigTextBlock fields into two
 * lists and appends them to the grids that hold the images. It then hooks each grid's SizeChanged
 * event so that ResetConfigTextBlock moves every block by half the gap between the grid and the
 * rendered image. The validation handlers take the edited TextEdit's DataContext, check the typed
 * value against that item's range, and on failure mark the DevExpress ValidationEventArgs as
 * invalid with a message. Two binding converters follow the view.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Data;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using DevExpress.XtraEditors.DXErrorProvider;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration;
using PelreLin.DranoVel.Solradex.Function;
using System.Windows.Media;


namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// Interaction logic for SolradexGainTuningView.xaml
    /// </summary>
    public partial class SolradexGainTuningView : UserControl, IDisposable
    {
        /// <summary>
        /// 图片“增益调整完成后，在低通滤波器前的位置指令”中可更新的文本控件集合
        /// </summary>
        private ConfigTextBlock commandBeforeLowPassFilterText1 = new ConfigTextBlock(new System.Windows.Point(43, 33), "CMS_PositionCommand", false) { Foreground = new SolidColorBrush(Colors.Blue), CenterTextAlignment = true };
        private ConfigTextBlock commandBeforeLowPassFilterText2 = new ConfigTextBlock(new System.Windows.Point(38, 48), "CMS_GAIN_TUNING_BEFORE_LOWPASS_FILTER", false) { Foreground = new SolidColorBrush(Colors.Blue), CenterTextAlignment = true };

        /// <summary>
        /// 图片“增益调整完成后，在低通滤波器后的位置指令”中可更新的文本控件集合
        /// </summary>
        private ConfigTextBlock commandAfterLowPassFilterText1 = new ConfigTextBlock(new System.Windows.Point(173, 46), "CMS_PositionCommand", false) { Foreground = new SolidColorBrush(Colors.Green), CenterTextAlignment = true };
        private ConfigTextBlock commandAfterLowPassFilterText2 = new ConfigTextBlock(new System.Windows.Point(170, 61), "CMS_GAIN_TUNING_AFTER_LOWPASS_FILTER", false) { Foreground = new SolidColorBrush(Colors.Green), CenterTextAlignment = true };

        /// <summary>
        /// 图片“增益调整完成后，在低通滤波器后的位置指令”中可更新的文本控件集合
        /// </summary>
        private ConfigTextBlock beforeLowPassFilterText = new ConfigTextBlock(new System.Windows.Point(15, 170), "CMS_GAIN_TUNING_BEFORE_LOWPASS_FILTER", true) {Foreground=new SolidColorBrush(Colors.Blue), CenterTextAlignment = true };
        private ConfigTextBlock afterLowPassFilterText = new ConfigTextBlock(new System.Windows.Point(106, 170), "CMS_GAIN_TUNING_AFTER_LOWPASS_FILTER", true) { Foreground = new SolidColorBrush(Colors.Green), CenterTextAlignment = true } ;
        /// <summary>
        /// Each Point is a position in the image's own coordinates. It is never changed;
        /// ResetConfigTextBlock adds a fresh centring offset to it on every resize, so the offsets
        /// do not build up.
        /// </summary>
        private ConfigTextBlock speed = new ConfigTextBlock(new System.Windows.Point(23, 115), "CMS_SPEED", false) { Foreground = new SolidColorBrush(Colors.Purple) };
        private ConfigTextBlock time = new ConfigTextBlock(new System.Windows.Point(230, 201), "CMS_TIME", false) { Foreground = new SolidColorBrush(Colors.Purple) };
        private ConfigTextBlock filterTime = new ConfigTextBlock(new System.Windows.Point(48, 225), "CMS_GAIN_TUNING_FILTER_TIME", false) { Foreground = new SolidColorBrush(Colors.Red), Background = new SolidColorBrush(Colors.Yellow) };
        private ConfigTextBlock ninetynineText1 = new ConfigTextBlock(new System.Windows.Point(25, 138), "99.8%", false) { Foreground = new SolidColorBrush(Colors.Red) };
        private ConfigTextBlock ninetynineText2 = new ConfigTextBlock(new System.Windows.Point(203, 178), "99.8%", false) { Foreground = new SolidColorBrush(Colors.Red) };
        //低通滤波器时间计算说明中的可配置的文本块集合
        private List<ConfigTextBlock> lowPassFilterTextBlocks = new List<ConfigTextBlock>();

        /// <summary>
        /// 图片“惯量比估测后，移动滤波器中的文本控件集合”
        /// </summary>
        private ConfigTextBlock positionCurveText = new ConfigTextBlock(new System.Windows.Point(101, 37), "CMS_GAIN_TUNING_POSITION_CURVE", false) { Foreground = new SolidColorBrush(Colors.Red) };
        private ConfigTextBlock beforeMovingFilterText = new ConfigTextBlock(new System.Windows.Point(11, 145), "CMS_GAIN_TUNING_BEFORE_MOVING_FILTER", true) { Foreground = new SolidColorBrush(Colors.Blue), CenterTextAlignment = true };
        private ConfigTextBlock afterMovingFilterText = new ConfigTextBlock(new System.Windows.Point(112, 164), "CMS_GAIN_TUNING_AFTER_MOVING_FILTER", false) { Foreground = new SolidColorBrush(Colors.Green) };
        private ConfigTextBlock speedCurveText = new ConfigTextBlock(new System.Windows.Point(124, 139), "CMS_SPEED_CURVE", false) { Foreground = new SolidColorBrush(Colors.Red) };
        private ConfigTextBlock delayTimeText = new ConfigTextBlock(new System.Windows.Point(163, 78), "CMS_GAIN_TUNING_DELAY_TIME", false) { Foreground = new SolidColorBrush(Colors.Red), Background = new SolidColorBrush(Colors.Yellow) };
        //移动滤波器时间计算说明中的可配置的文本块集合
        private List<ConfigTextBlock> movingFilterTextBlocks = new List<ConfigTextBlock>();

        /// <summary>
        /// Set at the end of a disposing Dispose call, so that a second call skips all release
        /// work.
        /// </summary>
        private bool disposedValue = false; // 要检测多余的调用

        /// <summary>
        /// 构造函数：初始化界面，并在滤波器说明图片中加入文本控件
        /// </summary>
        public SolradexGainTuningView()
        {
            // Must run before the Init methods and the SizeChanged hookups, because the named
            // grids and images are fields created by the XAML. Before this call they are null.
            InitializeComponent();

            //初始化图片“增益调整完成后，在低通滤波器前的位置指令”中可更新的文字控件集合
            InitLowPassFilterTextBlocks();

            //初始化图片“惯量比估测后，移动滤波器中的文本控件集合”
            InitMovingFilterTextBlocks();

            //挂载图片“增益调整完成后，低通滤波器后的位置指令”大小变化事件
            if (imgLowPassFilterGrid != null)
            {
                // SizeChanged also fires on the first layout pass, when ActualWidth changes from
                // 0. The text blocks therefore get their centred positions without any separate
                // positioning call here.
                imgLowPassFilterGrid.SizeChanged += new SizeChangedEventHandler(ImgLowPassFilterGrid_SizeChanged);
            }
            else 
            {
                // Construction goes on without the handler, so the low-pass text blocks keep their
                // unshifted placement.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", $"imgLowPassFilterGrid is null", null);
            }

            //挂载图片“惯量比估测后，移动滤波器中的文本控件集合”大小变化事件
            if (imgMovingFilterGrid != null)
            {
                imgMovingFilterGrid.SizeChanged += new SizeChangedEventHandler(ImgMovingFilterGrid_SizeChanged);
            }
            else
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", $"imgMovingFilterGrid is null", null);
            }
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes a second call from Dispose() a no-op; the finalizer leaves the
            // thread-affine controls untouched.
            if (!disposedValue && disposing)
            {
                if (disposing)
                {
                }

                //释放图片“增益调整完成后，在低通滤波器前的位置指令”的控件对象
                if (commandBeforeLowPassFilterText1 != null)
                {
                    // Each field is nulled after disposal, so the null check guards a repeat call.
                    // The disposedValue check already stops a repeat call from Dispose().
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
                //释放低通滤波器时间计算说明中的可配置的文本块集合的控件对象
                if (lowPassFilterTextBlocks != null)
                {
                    // The list holds the same instances as the fields above. The loop reaches them
                    // through the list because those fields are now null.
                    foreach (var item in lowPassFilterTextBlocks)
                    {
                        if (item != null)
                        {
                            item.Dispose();
                        }
                    }
                    // After this, a SizeChanged event that still reaches ResetConfigTextBlock
                    // finds a null list and takes its logging branch. The handlers are not
                    // unhooked here.
                    lowPassFilterTextBlocks = null;
                }

                //释放图片“惯量比估测后，移动滤波器中的文本控件集合”的控件对象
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
                //释放移动滤波器时间计算说明中的可配置的文本块集合的控件对象
                if (movingFilterTextBlocks != null)
                {
                    foreach (var item in movingFilterTextBlocks)
                    {
                        if (item != null)
                        {
                            item.Dispose();
                        }
                    }
                    movingFilterTextBlocks = null;
                }
                // Clearing DataContext detaches the bindings of the view's XAML from the view
                // model it was given.
                this.DataContext = null;

                disposedValue = true;
            }
        }

        ~SolradexGainTuningView()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(false);
        }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion

        /// <summary>
        ///  初始化增益调整中“低通滤波器前的位置指令”图中的文本控件集合
        /// </summary>
        private void InitLowPassFilterTextBlocks()
        {
            // Any exception from filling the list or inserting into the grid is logged and
            // swallowed, so the constructor still completes.
            try
            {
                //添加要显示的控件
                if (lowPassFilterTextBlocks != null)
                {
                    // The order here sets the z-order among the text blocks, because they are
                    // appended to the grid in this order. All 11 blocks of the low-pass image are
                    // added.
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

                    foreach (var item in lowPassFilterTextBlocks)
                    {
                        if (imgLowPassFilterGrid != null)
                            imgLowPassFilterGrid.Children.Insert(imgLowPassFilterGrid.Children.Count, item as UIElement);
                        else
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", $"imgLowPassFilterGrid is null", null);
                    }

                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", $"lowPassFilterTextBlocks is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }


        /// <summary>
        ///  初始化增益调整中“惯量比估测后，移动滤波器”图中的文本控件集合
        /// </summary>
        private void InitMovingFilterTextBlocks()
        {
            try
            {
                //添加要显示的控件
                if (movingFilterTextBlocks != null)
                {
                    // The five blocks of the moving-filter image, appended in this order and
                    // therefore stacked in this order over the image.
                    movingFilterTextBlocks.Add(positionCurveText);
                    movingFilterTextBlocks.Add(beforeMovingFilterText);
                    movingFilterTextBlocks.Add(afterMovingFilterText);
                    movingFilterTextBlocks.Add(speedCurveText);
                    movingFilterTextBlocks.Add(delayTimeText);

                    foreach (var item in movingFilterTextBlocks)
                    {
                        if (imgMovingFilterGrid != null)
                            imgMovingFilterGrid.Children.Insert(imgMovingFilterGrid.Children.Count, item as UIElement);
                        else
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", $"imgMovingFilterGrid is null", null);
                    }

                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", $"movingFilterTextBlocks is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 增益调整中增益参数值的验证事件：检查输入值是否有效
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    // The `as` casts mean that any other sender type, or a DataContext that is not
                    // a SolradexGainParm, leaves the event untouched, and the input stays valid.
                    var parm = (sender as TextEdit)?.DataContext as SolradexGainParm;
                    if (parm != null)
                    {
                        // The value must be written to BufferValue before the next line is read,
                        // because the format and range flag is worked out from that buffer. Unlike
                        // the other handlers, this one stores the text whether or not it passes.
                        parm.ConfigParm.BufferValue = e.Value.ToString();
                        if (parm.ConfigParm.IsBufferValueTextFormatErrorOrOutOfRange)
                        {
                            e.IsValid = false;
                            e.ErrorType = ErrorType.Critical;
                            // The message comes from ConfigParm itself, so its wording follows
                            // that item's own check.
                            e.ErrorContent = parm.ConfigParm.BufferValueTextVerifyErrorMessage;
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
        /// 增益调整中“放振约束”频率项的验证事件：检查值是否在有效范围内
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrequencyTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    // Frequency and Depth are separate range-checked members of one
                    // NotchFilterItem. This handler reads only the Frequency limits.
                    var parm = (sender as TextEdit)?.DataContext as NotchFilterItem;
                    if (parm != null)
                    {
                        var max = parm.Frequency.Maximum;
                        var min = parm.Frequency.Minimum;
                        // A null e.Value converts to 0 and is range-checked as 0. Text that is not
                        // a number throws FormatException and goes to the catch below, which logs
                        // it and marks the input invalid. Parsing uses the current culture.
                        var value = Convert.ToDouble(e.Value);

                        // An empty or null result means the value is in range. Any text is shown
                        // as the error. Example: with min 50, max 5000 and typed 6000, a message
                        // comes back and the editor turns critical.
                        var error = ValidateService.CheckValueRange(value, max, min);
                        if (!string.IsNullOrEmpty(error))
                        {
                            e.IsValid = false;
                            e.ErrorType = ErrorType.Critical;
                            e.ErrorContent = error;
                            // The rejected text is kept in the item's buffer only when the range
                            // check fails. A value that passes is left to the binding to store.
                            parm.Frequency.BufferValue = e.Value.ToString();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = ex.Message;
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }


        /// <summary>
        /// 增益调整中“放振约束”增益值的验证事件：检查值是否在有效范围内
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DepthTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    // Same lookup as the frequency handler, but the Depth limits and buffer are
                    // used.
                    var parm = (sender as TextEdit)?.DataContext as NotchFilterItem;
                    if (parm != null)
                    {
                        var max = parm.Depth.Maximum;
                        var min = parm.Depth.Minimum;
                        // Same parsing rules as the frequency handler: null becomes 0, and
                        // non-numeric text throws into the catch, which marks the input invalid.
                        var value = Convert.ToDouble(e.Value);

                        var error = ValidateService.CheckValueRange(value, max, min);
                        if (!string.IsNullOrEmpty(error))
                        {
                            e.IsValid = false;
                            e.ErrorType = ErrorType.Critical;
                            e.ErrorContent = error;
                            // The out-of-range text goes to Depth.BufferValue, mirroring the
                            // frequency handler.
                            parm.Depth.BufferValue = e.Value.ToString();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = ex.Message;
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 增益调整中其他参数值的验证事件：检查值是否在有效范围内
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParmTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    // The `as` cast means other bound types skip validation entirely.
                    var parm = (sender as TextEdit)?.DataContext as SolradexConfigParm;
                    if (parm != null)
                    {
                        var max = parm.Maximum;
                        var min = parm.Minimum;
                        // The position-command template binds SolradexConfigParm directly, not through
                        // a ConfigParm wrapper, so the range comes from the item itself.
                        var value = Convert.ToDouble(e.Value);

                        // The argument order is value, max, min, as in the notch handlers;
                        // swapping max and min would change the result of the check.
                        var error = ValidateService.CheckValueRange(value, max, min);
                        if (!string.IsNullOrEmpty(error))
                        {
                            e.IsValid = false;
                            e.ErrorType = ErrorType.Critical;
                            e.ErrorContent = error;
                            // Only a failed value is stored in the buffer, which holds the text as
                            // the user typed it.
                            parm.BufferValue = e.Value.ToString();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // This catch only logs. Unlike the notch handlers, it does not change e.IsValid.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        #region 动态调整相关文本显示位置（开始）

        /// <summary>
        /// 增益调整中“低通滤波器前的位置指令”图形大小变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgLowPassFilterGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Both handlers share one routine. Only the image, grid and list passed in differ.
            ResetConfigTextBlock(imgLowPassFilterControl, imgLowPassFilterGrid,lowPassFilterTextBlocks);
        }

        /// <summary>
        /// 增益调整中“惯量比估测后，移动滤波器”图形大小变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgMovingFilterGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Uses the moving-filter image, grid and list, which are filled by
            // InitMovingFilterTextBlocks.
            ResetConfigTextBlock(imgMovingFilterControl, imgMovingFilterGrid, movingFilterTextBlocks);
        }

        /// <summary>
        /// 增益调整图片相关的文本显示位置调整实现
        /// </summary>
        /// <param name="image"></param>
        /// <param name="grid"></param>
        /// <param name="textBlocks"></param>
        private void ResetConfigTextBlock(Image image, Grid grid, List<ConfigTextBlock> textBlocks)
        {
            try
            {
                if (image != null && grid != null && textBlocks != null)
                {
                    // ActualWidth and ActualHeight give the size the image was rendered at after
                    // layout. This can be smaller than the grid around it.
                    var imageMaxHeight = image.ActualHeight;
                    var imageMaxWidth = image.ActualWidth;

                    foreach (var item in textBlocks)
                    {
                        // The block is shifted by half the spare width and height, which treats
                        // the image as centred in the grid. Example: point X 43, grid 400 wide,
                        // image 300 wide gives 43 + (400 − 300) / 2 = 93.
                        var x = item.Point.X + (grid.ActualWidth - imageMaxWidth) / 2;
                        var y = item.Point.Y + (grid.ActualHeight - imageMaxHeight) / 2;

                        Point newpoint = new Point(x, y);
                        // The shifted point is passed to SetMargin together with the full grid
                        // size, because the blocks are children of the grid, not of the image.
                        item.SetMargin(newpoint, new Size(grid.ActualWidth, grid.ActualHeight));
                    }
                }
                else
                {
                    // Each null argument is logged separately, so one call can write up to three
                    // entries.
                    if(image == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "image is null", null);
                    if (grid == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "grid is null", null);
                    if (textBlocks == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "textBlocks is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        #endregion 动态调整相关文本显示位置（结束）
    }

    /// <summary>
    /// 转换器：将16进制字符串转换成int值，反向转换时将int值转换成16进制字符串
    /// </summary>
    public class StringToIntConverter : IValueConverter
    {
        /// <summary>
        /// Parses the bound text as base 16. Convert.ToInt32 with base 16 also accepts a leading
        /// "0x", so "0x001A" and "1A" both give 26, and "FFFFFFFF" gives -1.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToInt32(value.ToString(), 16);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Writes at least four upper-case hex digits with a "0x" prefix. For example, 26
            // becomes "0x001A" and 70000 becomes "0x11170". This output parses back to the same
            // value through Convert above.
            return "0x" + ((int)value).ToString("X4");
        }
    }
    /// <summary>
    /// One-way converter that gives true when the bound value's text equals the converter
    /// parameter's text, for example to tick the option whose parameter matches the current value.
    /// </summary>
    public class StringToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return false;
            }
            // string.Compare without options is case-sensitive and uses the current culture, so
            // "On" and "on" do not match.
            return string.Compare(value.ToString(), parameter.ToString()) == 0;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding back is not supported, so this converter is only usable on one-way bindings.
            throw new NotSupportedException();
        }
    }

}
