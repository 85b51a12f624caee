/*
 * Code-behind for a position control loop diagram. It overlays nine labels on a diagram image and
 * checks five numeric editors against limits held by the view model's configuration. Label
 * positions are stored in the image's 800 x 333 design space. On every resize or language change,
 * each label is scaled by the image's rendered size and shifted by half the space the grid leaves
 * around the image. Each validation handler reads its bounds from one ConfigPositionControlLoop
 * parameter and asks ValidateService for a message; on failure it rejects the input and keeps the
 * entered text in that parameter's BufferValue.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigPositionControlLoopView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigPositionControlLoopView : UserControl
    {
        /// <summary>
        /// Design width of the diagram, in the same units as the label points. It is set in the
        /// constructor and is the divisor in ScaleW.
        /// </summary>
        private double imageW;

        /// <summary>
        /// Design height of the diagram and the divisor in ScaleH.
        /// </summary>
        private double imageH;

        /// <summary>
        /// Ratio of rendered to design width; for example, 400 / 800 = 0.5 when the image is drawn
        /// at half size. ActualWidth is 0 before the first layout pass, so the ratio is 0 until
        /// then.
        /// </summary>
        public double ScaleW
        {
            get { return positionControlLoopImage.ActualWidth / imageW; }
        }

        /// <summary>
        /// Vertical counterpart of ScaleW; for example, an image rendered 666 pixels high gives 666
        /// / 333 = 2.
        /// </summary>
        public double ScaleH
        {
            get { return positionControlLoopImage.ActualHeight / imageH; }
        }

        /// <summary>
        /// Label points are in the 800 x 333 design space, not screen pixels, and
        /// ResetConfigTextBlock converts them. The first five labels set both centering flags.
        /// </summary>
        private ConfigTextBlock positionLoopGainText = new ConfigTextBlock(new Point(559, 128), "CONFIG_POSITION_LOOP_GAIN",true)
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };

        private ConfigTextBlock positionFeedforwardGainText = new ConfigTextBlock(new Point(497, 52), "CONFIG_POSITION_FEEDFORWARD_GAIN", true)
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };

        private ConfigTextBlock positionFeedforwardSmoothingConstantText = new ConfigTextBlock(new Point(360, 52), "CONFIG_SMOOTHING_CONSTANT", true)
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };

        private ConfigTextBlock positionIntegralCompensationText = new ConfigTextBlock(new Point(398, 189), "CONFIG_POSITION_INTEGRAL_COMPENSATION", true)
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };

        private ConfigTextBlock LowPassFilterTimeConstantText = new ConfigTextBlock(new Point(328, 272), "CONFIG_LOW_PASS_FILTER_TIME_CONSTANT", false)
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };

        /// <summary>
        /// From here on, labels set only the foreground and keep ConfigTextBlock's default
        /// alignment flags.
        /// </summary>
        private ConfigTextBlock positionCommandText = new ConfigTextBlock(new Point(15, 81), "CONFIG_POSITION_COMMAND", false)
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };

        private ConfigTextBlock velocityCommandText = new ConfigTextBlock(new Point(690, 81), "CONFIG_VELOCITY_COMMAND", false)
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };

        private ConfigTextBlock positionFeedbackText = new ConfigTextBlock(new Point(632, 207), "CONFIG_POSITION_FEEDBACK", false)
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };

        private ConfigTextBlock externalEncoderFeedbackText = new ConfigTextBlock(new Point(632, 290), "CONFIG_EXTERNAL_ENCODER_FEEDBACK", false)
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };

        /// <summary>
        /// Holds every overlay label so placement can loop over them. It is filled once, by
        /// InitConfigTextBlocks.
        /// </summary>
        private List<ConfigTextBlock> configTextBlocks = new List<ConfigTextBlock>();

        public ConfigPositionControlLoopView()
        {
            this.imageW = 800;

            this.imageH = 333;

            // InitializeComponent must run first because it creates positionControlLoopGrid and
            // positionControlLoopImage, which InitConfigTextBlocks and the scale properties read.
            this.InitializeComponent();
            this.InitConfigTextBlocks();
            // Labels are placed only from the event handlers, not here, because ActualWidth and
            // ActualHeight are still 0 during construction.
            this.SizeChanged += new SizeChangedEventHandler(this.ConfigPositionControlLoopView_SizeChanged);
            // The handler is subscribed through a WeakEventHandler wrapper rather than directly. A
            // language switch re-runs the same placement as a resize.
            UIFrameworkManager.LanguageManager.LanguageChanged += new EventHandler(new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler);
        }

        /// <summary>
        /// Registers the nine labels in the list, then appends each one to the grid's children.
        /// </summary>
        private void InitConfigTextBlocks()
        {
            this.configTextBlocks.Add(this.positionLoopGainText);
            this.configTextBlocks.Add(this.positionFeedforwardGainText);
            this.configTextBlocks.Add(this.positionFeedforwardSmoothingConstantText);
            this.configTextBlocks.Add(this.positionIntegralCompensationText);
            this.configTextBlocks.Add(this.LowPassFilterTimeConstantText);
            this.configTextBlocks.Add(this.positionCommandText);
            this.configTextBlocks.Add(this.velocityCommandText);
            this.configTextBlocks.Add(this.positionFeedbackText);
            this.configTextBlocks.Add(this.externalEncoderFeedbackText);

            foreach (ConfigTextBlock parameter in this.configTextBlocks)
            {
                // Inserting at Children.Count appends, so the labels come after the children
                // declared in XAML and render above the image in the grid's default z-order.
                this.positionControlLoopGrid.Children.Insert(this.positionControlLoopGrid.Children.Count, parameter);
            }
        }

        /// <summary>
        /// Maps each label's design point to a margin inside the grid. Example: an image rendered
        /// 400 x 166.5 in a 600 x 300 grid gives scales of 0.5 and 0.5 and offsets of 100 and
        /// 66.75, so the loop gain point (559, 128) lands at (379.5, 130.75).
        /// </summary>
        private void ResetConfigTextBlock()
        {
            var imageHeight = this.positionControlLoopImage.ActualHeight;
            var imageWidth = this.positionControlLoopImage.ActualWidth;

            foreach (ConfigTextBlock parameter in this.configTextBlocks)
            {
                // Adding half the free width assumes the image is centered horizontally in the
                // grid; the vertical offset makes the same assumption about height.
                var X = parameter.Point.X * ScaleW + (this.positionControlLoopGrid.ActualWidth - imageWidth) / 2;
                var Y = parameter.Point.Y * ScaleH + (this.positionControlLoopGrid.ActualHeight - imageHeight) / 2;
                var point = new Point(X, Y);
                // The grid's full size is passed along with the target point; how the margin is
                // derived from them, including the centering flags, is left to SetMargin.
                parameter.SetMargin(point, new Size(this.positionControlLoopGrid.ActualWidth, this.positionControlLoopGrid.ActualHeight));
            }
        }


        private void ConfigPositionControlLoopView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.ResetConfigTextBlock();
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            this.ResetConfigTextBlock();
        }

        #region  位置环控制
        // 位置环增益
        private void PositionLoopGainTextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Validates the position loop gain editor. If the DataContext is not a
            // ConfigPositionControlLoopViewModel, the event is left untouched and the value
            // passes. ConfigTool is expected to be a ConfigPositionControlLoop.
            if (DataContext is ConfigPositionControlLoopViewModel viewModel)
            {
                var config = viewModel.ConfigTool as ConfigPositionControlLoop;

                var maxValue = config.PositionLoopGain.Maximum;
                var minValue = config.PositionLoopGain.Minimum;

                var message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minValue);
                if (!string.IsNullOrEmpty(message))
                {
                    // Marks the entry invalid and reports the range message as a Critical error.
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = message;

                    // Only rejected input is written to BufferValue, as text, so the parameter
                    // holds what was typed even though the editor refused it. A valid value leaves
                    // BufferValue unchanged in this handler.
                    config.PositionLoopGain.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void PositionLoopGainTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        // 前馈量增益
        private void PositionFeedforwardGainTextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Same range check as the loop gain handler, using PositionFeedforwardGain's bounds
            // and buffer.
            if (DataContext is ConfigPositionControlLoopViewModel viewModel)
            {
                var config = viewModel.ConfigTool as ConfigPositionControlLoop;

                var maxValue = config.PositionFeedforwardGain.Maximum;
                var minValue = config.PositionFeedforwardGain.Minimum;

                var message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minValue);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = message;

                    config.PositionFeedforwardGain.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void PositionFeedforwardGainTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        // 前馈量平滑常数
        private void PositionLoopSmoothingConstantTextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Same check for the feedforward smoothing constant, using
            // PositionLoopSmoothingConstant's bounds and buffer.
            if (DataContext is ConfigPositionControlLoopViewModel viewModel)
            {
                var config = viewModel.ConfigTool as ConfigPositionControlLoop;

                var maxValue = config.PositionLoopSmoothingConstant.Maximum;
                var minValue = config.PositionLoopSmoothingConstant.Minimum;

                var message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minValue);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = message;

                    config.PositionLoopSmoothingConstant.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void PositionLoopSmoothingConstantTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        // 位置环积分补偿系数
        private void PositionIntegralCompensationTextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Same check for the integral compensation editor, using
            // PositionIntegralCompensation's bounds and buffer.
            if (DataContext is ConfigPositionControlLoopViewModel viewModel)
            {
                var config = viewModel.ConfigTool as ConfigPositionControlLoop;

                var maxValue = config.PositionIntegralCompensation.Maximum;
                var minValue = config.PositionIntegralCompensation.Minimum;

                var message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minValue);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = message;

                    config.PositionIntegralCompensation.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void PositionIntegralCompensationTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        // 低通过滤器时间常数
        private void LowPassFilterTimeConstantTextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Same check for the low-pass filter time constant, using LowPassFilterTimeConstant's
            // bounds and buffer.
            if (DataContext is ConfigPositionControlLoopViewModel viewModel)
            {
                var config = viewModel.ConfigTool as ConfigPositionControlLoop;

                var maxValue = config.LowPassFilterTimeConstant.Maximum;
                var minValue = config.LowPassFilterTimeConstant.Minimum;

                var message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minValue);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = message;

                    config.LowPassFilterTimeConstant.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void LowPassFilterTimeConstantTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        #endregion
    }
}
