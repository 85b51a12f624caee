/*
 * Code-behind for a WPF user control that lays text labels over two diagram images, one for a
 * low-pass filter and one for a moving filter, and checks values typed into DevExpress editors on
 * the tuning screen. The constructor puts the label blocks into two grids, imgLowPassFilterGrid
 * and imgMovingFilterGrid, and subscribes to each grid's SizeChanged event. On every resize,
 * ResetConfigTextBlock moves each label by half the gap between the grid and its image. Each
 * Validate handler reads a minimum and maximum from a DataContext and, if the entry is out of
 * range, marks the DevExpress ValidationEventArgs invalid with a critical error. Dispose releases
 * every label and clears the DataContext.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration;
using DevExpress.Xpf.Editors.Validation;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// SolradexGainTuningView.xaml 的交互逻辑
    /// </summary>
    public partial class SolradexGainTuningView : UserControl, IDisposable
    {
        #region ConfigTextBlock

        /// <summary>
        /// 命令线在低通滤波器之前的文本1
        /// </summary>
        private ConfigTextBlock commandBeforeLowPassFilterText1 = new ConfigTextBlock(new Point(43, 33), "CMS_PositionCommand", false)
        {
            Foreground = new SolidColorBrush(Colors.Blue),
            CenterTextAlignment = true

        };

        /// <summary>
        /// 命令线在低通滤波器之前的文本2
        /// </summary>
        private ConfigTextBlock commandBeforeLowPassFilterText2 = new ConfigTextBlock(new Point(38, 48), "CMS_GAIN_TUNING_BEFORE_LOWPASS_FILTER", false)
        {
            Foreground = new SolidColorBrush(Colors.Blue),
            CenterTextAlignment = true
        };

        /// <summary>
        /// 命令线在低通滤波器之后的文本1
        /// </summary>
        private ConfigTextBlock commandAfterLowPassFilterText1 = new ConfigTextBlock(new Point(173, 46), "CMS_PositionCommand", false)
        {
            Foreground = new SolidColorBrush(Colors.Green),
            CenterTextAlignment = true
        };

        /// <summary>
        /// 命令线在低通滤波器之后的文本2
        /// </summary>
        private ConfigTextBlock commandAfterLowPassFilterText2 = new ConfigTextBlock(new Point(170, 61), "CMS_GAIN_TUNING_AFTER_LOWPASS_FILTER", false)
        {
            Foreground = new SolidColorBrush(Colors.Green),
            CenterTextAlignment = true
        };

        /// <summary>
        /// 速度线在低通滤波器之前的文本
        /// </summary>
        private ConfigTextBlock beforeLowPassFilterText = new ConfigTextBlock(new Point(15, 170), "CMS_GAIN_TUNING_BEFORE_LOWPASS_FILTER", true)
        {
            Foreground = new SolidColorBrush(Colors.Blue),
            CenterTextAlignment = true
        };

        /// <summary>
        /// 速度线在低通滤波器之后的文本
        /// </summary>
        private ConfigTextBlock afterLowPassFilterText = new ConfigTextBlock(new Point(106, 170), "CMS_GAIN_TUNING_AFTER_LOWPASS_FILTER", true)
        {
            Foreground = new SolidColorBrush(Colors.Green),
            CenterTextAlignment = true
        };

        /// <summary>
        /// 速度
        /// </summary>
        private ConfigTextBlock speed = new ConfigTextBlock(new Point(23, 115), "CMS_SPEED", false)
        {
            Foreground = new SolidColorBrush(Colors.Purple)
        };


        /// <summary>
        /// 时间
        /// </summary>
        private ConfigTextBlock time = new ConfigTextBlock(new Point(230, 201), "CMS_TIME", false)
        {
            Foreground = new SolidColorBrush(Colors.Purple)
        };

        /// <summary>
        /// 滤波器时间=Time/（Bandwidth*2）
        /// </summary>
        private ConfigTextBlock filterTime = new ConfigTextBlock(new Point(48, 225), "CMS_GAIN_TUNING_FILTER_TIME", false)
        {
            Foreground = new SolidColorBrush(Colors.Red),
            Background = new SolidColorBrush(Colors.Yellow)
        };

        /// <summary>
        /// 99.8%文本1
        /// </summary>
        private ConfigTextBlock ninetynineText1 = new ConfigTextBlock(new Point(25, 138), "99.8%", false)
        {
            Foreground = new SolidColorBrush(Colors.Red),
        };

        /// <summary>
        /// 99.8%文本2
        /// </summary>
        private ConfigTextBlock ninetynineText2 = new ConfigTextBlock(new Point(203, 178), "99.8%", false)
        {
            Foreground = new SolidColorBrush(Colors.Red),
        };

        /// <summary>
        /// 低通过滤器的文本列表
        /// </summary>
        private List<ConfigTextBlock> lowPassFilterTextBlocks = new List<ConfigTextBlock>();

        /// <summary>
        /// 位置曲线
        /// </summary>
        private ConfigTextBlock positionCurveText = new ConfigTextBlock(new Point(101, 37), "CMS_GAIN_TUNING_POSITION_CURVE", false)
        {
            Foreground = new SolidColorBrush(Colors.Red),
        };

        /// <summary>
        /// 移动滤波器之前
        /// </summary>
        private ConfigTextBlock beforeMovingFilterText = new ConfigTextBlock(new Point(11, 145), "CMS_GAIN_TUNING_BEFORE_MOVING_FILTER", true)
        {
            Foreground = new SolidColorBrush(Colors.Blue),
            CenterTextAlignment = true
        };

        /// <summary>
        /// 移动滤波器之后
        /// </summary>
        private ConfigTextBlock afterMovingFilterText = new ConfigTextBlock(new Point(112, 164), "CMS_GAIN_TUNING_AFTER_MOVING_FILTER", false)
        {
            Foreground = new SolidColorBrush(Colors.Green),
        };

        /// <summary>
        /// 速度曲线
        /// </summary>
        private ConfigTextBlock speedCurveText = new ConfigTextBlock(new Point(124, 139), "CMS_SPEED_CURVE", false)
        {
            Foreground = new SolidColorBrush(Colors.Red),
        };

        /// <summary>
        /// 延迟时间
        /// </summary>
        private ConfigTextBlock delayTimeText = new ConfigTextBlock(new Point(163, 78), "CMS_GAIN_TUNING_DELAY_TIME", false)
        {
            Foreground = new SolidColorBrush(Colors.Red),
            Background = new SolidColorBrush(Colors.Yellow)
        };

        /// <summary>
        /// 移动滤波器的文本列表
        /// </summary>
        private List<ConfigTextBlock> movingFilterTextBlocks = new List<ConfigTextBlock>();

        #endregion

        /// <summary>
        /// Builds the control, then wires up the two diagram grids. Order matters:
        /// InitializeComponent must run first, because the named grids and images from the XAML do
        /// not exist until then. If either grid is missing, the problem is only logged and the
        /// control is still built, without labels or resize handling for that diagram.
        /// </summary>
        public SolradexGainTuningView()
        {
            InitializeComponent();
            // Fills lowPassFilterTextBlocks and appends its labels to imgLowPassFilterGrid. This
            // class gives them no layout offset here; ResetConfigTextBlock places them once the
            // grid's size changes.
            InitLowPassFilterTextBlocks();
            InitMovingFilterTextBlocks();
            if (this.imgLowPassFilterGrid != null)
            {
                // In WPF, SizeChanged is also raised on the first layout pass, when the size goes
                // from zero to its real value. So the labels get positioned on first display and
                // again on every resize after that.
                this.imgLowPassFilterGrid.SizeChanged += new SizeChangedEventHandler(ImgLowPassFilterGrid_SizeChanged);
            }
            else
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "imgLowPassFilterGrid is null");
            }

            if (this.imgMovingFilterGrid != null)
            {
                // Same hookup for the moving filter diagram, which has its own grid, image and
                // label list.
                this.imgMovingFilterGrid.SizeChanged += new SizeChangedEventHandler(ImgMovingFilterGrid_SizeChanged);
            }
            else
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "imgMovingFilterGrid is null");
            }
        }

        #region event methods

        /// <summary>
        /// 低通过滤器的Text校验选项改变调用的函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Hands validation of a parameter text box to the ConfigParm inside the
            // SolradexGainParm bound to the editor. The entered text is stored in BufferValue, and
            // the parm's own flag and message decide whether the entry is rejected.
            try
            {
                if (sender != null)
                {
                    // If the sender is not a TextEdit, or its DataContext is not an SolradexGainParm,
                    // nothing is checked and the entry is not rejected.
                    SolradexGainParm solradexGainParm = ((sender as TextEdit)?.DataContext as SolradexGainParm);
                    if (solradexGainParm != null)
                    {
                        // A null args object or a null value is stored as an empty string rather
                        // than skipped, so the parm is then checked with empty text.
                        if ((e == null) || (e.Value == null))
                        {
                            solradexGainParm.ConfigParm.BufferValue = string.Empty;
                        }
                        else
                        {
                            solradexGainParm.ConfigParm.BufferValue = e.Value.ToString();
                        }
                        // When this flag is set, the parm has judged the buffered text badly
                        // formatted or out of range. The editor only shows the error.
                        if (solradexGainParm.ConfigParm.IsBufferValueTextFormatErrorOrOutOfRange)
                        {
                            // IsValid false together with the Critical error type rejects the
                            // entry. The editor displays ErrorContent as the error text.
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = solradexGainParm.ConfigParm.BufferValueTextVerifyErrorMessage;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception is only logged. The args stay as they were when the exception was
                // raised.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// edtBandwidth改变触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void edtBandwidth_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            try
            {
                // If the sender, the args or the value is null, nothing is checked and this
                // handler leaves the args untouched.
                if (sender != null && e != null && e.Value != null)
                {
                    // Unlike the parameter handlers, the bounds come from the gain tuning view
                    // model that is the editor's DataContext.
                    SolradexGainTuningViewModel solradexGainTuningViewModel = ((sender as TextEdit)?.DataContext as SolradexGainTuningViewModel);
                    if (solradexGainTuningViewModel != null)
                    {
                        double maxData = Convert.ToDouble(solradexGainTuningViewModel.MaxBandwidth);
                        double minData = Convert.ToDouble(solradexGainTuningViewModel.MinBandwidth);
                        // CheckValueRange takes the value, then the maximum, then the minimum. A
                        // null or empty result counts as a pass; any other text becomes the error
                        // shown.
                        string errorMessage = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxData, minData);
                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = errorMessage;
                            // The rejected text is still written to Bandwidth, so the view model
                            // receives the out-of-range entry along with the editor's error.
                            solradexGainTuningViewModel.Bandwidth = e.Value.ToString();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        
        /// <summary>
        /// nofchfliter频率改变触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FrequencyTextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Same range check as ParmTextEdit_Validate, but against the Frequency parameter of
            // the NotchFilterItem bound to the editor. On failure, the rejected text is copied
            // into Frequency.BufferValue.
            try
            {
                if (sender != null)
                {
                    PelreLin.DranoVel.Solradex.Function.NotchFilterItem item = ((sender as TextEdit)?.DataContext as PelreLin.DranoVel.Solradex.Function.NotchFilterItem);

                    if (item != null)
                    {
                        double maxData = item.Frequency.Maximum;
                        double minData = item.Frequency.Minimum;
                        string errorMessage = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxData, minData);

                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = errorMessage;
                            item.Frequency.BufferValue = e.Value.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception's own message becomes the error shown in the editor, and the
                // exception is logged as well.
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = ex.Message;
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// nofchfliter深度改变触发事件
        /// </summary>
        void DepthTextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Mirrors FrequencyTextEdit_Validate for the Depth parameter: the same bound check,
            // the same copy into BufferValue on failure, and the same conversion of exceptions
            // into a critical error.
            try
            {
                if (sender != null)
                {
                    PelreLin.DranoVel.Solradex.Function.NotchFilterItem item = ((sender as TextEdit)?.DataContext as PelreLin.DranoVel.Solradex.Function.NotchFilterItem);

                    if (item != null)
                    {
                        double maxData = item.Depth.Maximum;
                        double minData = item.Depth.Minimum;
                        string errorMessage = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxData, minData);

                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = errorMessage;
                            // The rejected text is kept in Depth.BufferValue even though the
                            // editor marks it invalid.
                            item.Depth.BufferValue = e.Value.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions here, such as text that cannot be converted, reject the entry and
                // show the exception message.
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = ex.Message;
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 校验Parm改变触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ParmTextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    // The editor's DataContext is expected to be a SolradexConfigParm itself, not
                    // a wrapper around one. Any other DataContext means no check is made.
                    PelreLin.DranoVel.Solradex.Function.SolradexConfigParm parm = ((sender as TextEdit)?.DataContext as PelreLin.DranoVel.Solradex.Function.SolradexConfigParm);
                    if (parm != null)
                    {
                        double maxData = parm.Maximum;
                        double minData = parm.Minimum;
                        // The bounds are read straight from the SolradexConfigParm as doubles, so only
                        // the entered value needs converting. A null value is checked as 0.
                        string errorMessage = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxData, minData);
                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = errorMessage;
                            // On failure, the rejected text is still kept in the parm's
                            // BufferValue.
                            parm.BufferValue = e.Value.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the notch filter handlers, an exception here is only logged. Text that
                // cannot be converted is therefore not marked invalid by this handler.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// imgLowPassFilterGrid发送尺寸变化时执行的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgLowPassFilterGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Both diagrams share ResetConfigTextBlock; each size handler only supplies its own
            // image, grid and label list.
            ResetConfigTextBlock(this.imgLowPassFilterControl, this.imgLowPassFilterGrid, this.lowPassFilterTextBlocks);
        }

        /// <summary>
        /// imgMovingFilterGrid发送尺寸变化时执行的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgMovingFilterGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Recomputes the five moving filter labels against the grid's new size.
            ResetConfigTextBlock(this.imgMovingFilterControl, this.imgMovingFilterGrid, this.movingFilterTextBlocks);
        }

        /// <summary>
        /// 刚性增益改变触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SolradexGainTuningViewCurrentRigidHoldingComboBoxEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // The bounds come from this control's DataContext, not the sender's. The entered value
            // and the MinRigidHolding and MaxRigidHolding strings are all parsed as doubles.
            try
            {
                if (this.DataContext != null && sender != null)
                {
                    SolradexGainTuningViewModel viewModel = this.DataContext as SolradexGainTuningViewModel;

                    if (viewModel != null && e != null && e.Value != null)
                    {
                        double formatValue = 0;
                        // Text that does not parse as a double gets no verdict from this handler;
                        // it is neither marked valid nor invalid.
                        if (double.TryParse(e.Value.ToString(), out formatValue))
                        {
                            // Both bounds are inclusive. With MinRigidHolding "1" and
                            // MaxRigidHolding "30", an entry of 30 passes and 31 fails.
                            // double.Parse on a bound that is not a number throws, and the
                            // exception is caught and logged below.
                            if (formatValue > double.Parse(viewModel.MaxRigidHolding) || formatValue < double.Parse(viewModel.MinRigidHolding))
                            {
                                e.IsValid = false;
                                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                                // The message is a format string fetched by key from the language
                                // manager. It is filled with a line break as argument 0, then the
                                // minimum and the maximum.
                                e.ErrorContent = string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE"), System.Environment.NewLine, viewModel.MinRigidHolding.ToString(), viewModel.MaxRigidHolding.ToString());
                            }
                            else
                            {
                                // An in-range value is marked valid explicitly, not left at
                                // whatever the args held before.
                                e.IsValid = true;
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

        #endregion

        #region private methods

        /// <summary>
        /// 初始化低通过滤器的文本列表
        /// </summary>
        private void InitLowPassFilterTextBlocks()
        {
            // Gathers the eleven low-pass labels into one list so that resizing and disposal can
            // walk them together. Each label is appended at the end of the grid's Children, so it
            // draws above the elements declared earlier in XAML.
            try
            {
                if (this.lowPassFilterTextBlocks != null)
                {
                    this.lowPassFilterTextBlocks.Add(commandBeforeLowPassFilterText1);
                    this.lowPassFilterTextBlocks.Add(commandBeforeLowPassFilterText2);
                    this.lowPassFilterTextBlocks.Add(commandAfterLowPassFilterText1);
                    this.lowPassFilterTextBlocks.Add(commandAfterLowPassFilterText2);
                    this.lowPassFilterTextBlocks.Add(beforeLowPassFilterText);
                    this.lowPassFilterTextBlocks.Add(afterLowPassFilterText);
                    this.lowPassFilterTextBlocks.Add(speed);
                    this.lowPassFilterTextBlocks.Add(time);
                    this.lowPassFilterTextBlocks.Add(filterTime);
                    this.lowPassFilterTextBlocks.Add(ninetynineText1);
                    this.lowPassFilterTextBlocks.Add(ninetynineText2);
                    foreach (ConfigTextBlock item in this.lowPassFilterTextBlocks)
                    {
                        // The grid check sits inside the loop, so a missing grid logs one message
                        // for each label.
                        if (this.imgLowPassFilterGrid != null)
                        {
                            this.imgLowPassFilterGrid.Children.Insert(this.imgLowPassFilterGrid.Children.Count, item);
                        }
                        else
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "imgLowPassFilterGrid is null");
                        }
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "lowPassFilterTextBlocks is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 初始移动滤波器的文本列表
        /// </summary>
        private void InitMovingFilterTextBlocks()
        {
            // Gathers the five moving filter labels into their list and appends each one to
            // imgMovingFilterGrid, on top of its existing children.
            try
            {
                if (this.movingFilterTextBlocks != null)
                {
                    this.movingFilterTextBlocks.Add(positionCurveText);
                    this.movingFilterTextBlocks.Add(beforeMovingFilterText);
                    this.movingFilterTextBlocks.Add(afterMovingFilterText);
                    this.movingFilterTextBlocks.Add(speedCurveText);
                    this.movingFilterTextBlocks.Add(delayTimeText);
                    foreach (ConfigTextBlock item in this.movingFilterTextBlocks)
                    {
                        // As in the low-pass case, a missing grid is logged once for each label.
                        if (this.imgMovingFilterGrid != null)
                        {
                            this.imgMovingFilterGrid.Children.Insert(this.imgMovingFilterGrid.Children.Count, item);
                        }
                        else
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "imgMovingFilterGrid is null");
                        }
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "movingFilterTextBlocks is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 重置指定配置文本块相关配置
        /// </summary>
        /// <param name="image"></param>
        /// <param name="grid"></param>
        /// <param name="textBlocks"></param>
        private void ResetConfigTextBlock(Image image, Grid grid, List<ConfigTextBlock> textBlocks)
        {
            // Each label's Point is a position in the image's own coordinates. Because the image
            // is treated as centred in the grid, half of the spare width and height is added to
            // map that point onto the grid.
            try
            {
                if (image != null && grid != null && textBlocks != null)
                {
                    // ActualWidth and ActualHeight are zero before layout has run. That is why
                    // this runs from SizeChanged rather than from the constructor.
                    double height = image.ActualHeight;
                    double widht = image.ActualWidth;
                    foreach (ConfigTextBlock item in textBlocks)
                    {
                        // Example: a 400-wide grid around a 300-wide image gives an X offset of
                        // 50. With a 260-high image in a 300-high grid the Y offset is 20, so the
                        // speed label at (23,115) lands at (73,135). If the image is larger than
                        // the grid, the offsets turn negative.
                        double originX = item.Point.X + (grid.ActualWidth - widht) / 2;
                        double originY = item.Point.Y + (grid.ActualHeight - height) / 2;
                        Point originPoint = new Point(originX, originY);
                        // The grid size is passed along with the shifted point on every call,
                        // because both change on each resize.
                        item.SetMargin(originPoint, new Size(grid.ActualWidth, grid.ActualHeight));
                    }
                }
                else
                {
                    // Each missing argument is logged separately, so one call can write up to
                    // three messages.
                    if (image == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "image is null");
                    }
                    if (grid == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "grid is null");
                    }
                    if (textBlocks == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "textBlocks is null");
                    }
                }
            }
            catch (System.Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        #endregion

        #region dispose

        #region IDisposable Support
        /// <summary>
        /// Set once the first call to Dispose(bool) finishes, so any later call skips all cleanup.
        /// </summary>
        private bool disposedValue = false; 

        /// <summary>
        /// Standard dispose pattern. With disposing true, each label field is disposed and set to
        /// null, then both lists are walked and set to null, and finally the DataContext is
        /// cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Managed cleanup runs only from an explicit Dispose() call, never from the
                // finalizer.
                if (disposing)
                {
                    //释放托管状态(托管对象)
                    if (this.commandBeforeLowPassFilterText1 != null)
                    {
                        this.commandBeforeLowPassFilterText1.Dispose();
                        this.commandBeforeLowPassFilterText1 = null;
                    }
                    if (this.commandBeforeLowPassFilterText2 != null)
                    {
                        this.commandBeforeLowPassFilterText2.Dispose();
                        this.commandBeforeLowPassFilterText2 = null;
                    }
                    if (this.commandAfterLowPassFilterText1 != null)
                    {
                        this.commandAfterLowPassFilterText1.Dispose();
                        this.commandAfterLowPassFilterText1 = null;
                    }
                    if (this.commandAfterLowPassFilterText2 != null)
                    {
                        this.commandAfterLowPassFilterText2.Dispose();
                        this.commandAfterLowPassFilterText2 = null;
                    }
                    if (this.beforeLowPassFilterText != null)
                    {
                        this.beforeLowPassFilterText.Dispose();
                        this.beforeLowPassFilterText = null;
                    }
                    if (this.afterLowPassFilterText != null)
                    {
                        this.afterLowPassFilterText.Dispose();
                        this.afterLowPassFilterText = null;
                    }
                    if (this.speed != null)
                    {
                        this.speed.Dispose();
                        this.speed = null;
                    }
                    if (this.time != null)
                    {
                        this.time.Dispose();
                        this.time = null;
                    }
                    if (this.filterTime != null)
                    {
                        this.filterTime.Dispose();
                        this.filterTime = null;
                    }
                    if (this.ninetynineText1 != null)
                    {
                        this.ninetynineText1.Dispose();
                        this.ninetynineText1 = null;
                    }
                    if (this.ninetynineText2 != null)
                    {
                        this.ninetynineText2.Dispose();
                        this.ninetynineText2 = null;
                    }
                    if (this.lowPassFilterTextBlocks != null)
                    {
                        foreach (ConfigTextBlock item in this.lowPassFilterTextBlocks)
                        {
                            if (item != null)
                            {
                                item.Dispose();
                            }
                        }
                        // Clearing the list reference means a resize handler arriving afterwards
                        // only logs that textBlocks is null.
                        this.lowPassFilterTextBlocks = null;
                    }
                    if (this.positionCurveText != null)
                    {
                        this.positionCurveText.Dispose();
                        this.positionCurveText = null;
                    }
                    if (this.beforeMovingFilterText != null)
                    {
                        this.beforeMovingFilterText.Dispose();
                        this.beforeMovingFilterText = null;
                    }
                    if (this.afterMovingFilterText != null)
                    {
                        this.afterMovingFilterText.Dispose();
                        this.afterMovingFilterText = null;
                    }
                    if (this.speedCurveText != null)
                    {
                        this.speedCurveText.Dispose();
                        this.speedCurveText = null;
                    }
                    if (this.delayTimeText != null)
                    {
                        this.delayTimeText.Dispose();
                        this.delayTimeText = null;
                    }

                    if (this.movingFilterTextBlocks != null)
                    {
                        foreach (ConfigTextBlock item in this.movingFilterTextBlocks)
                        {
                            if (item != null)
                            {
                                item.Dispose();
                            }
                        }
                        this.movingFilterTextBlocks = null;
                    }
                    // Clearing the DataContext drops this control's reference to its view model,
                    // together with the bindings inherited from it.
                    this.DataContext = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer passes false, so it touches no managed objects and only sets
        /// disposedValue.
        /// </summary>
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

        #endregion
    }
}
