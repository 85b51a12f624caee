/*
 * Code-behind for the position control loop configuration page: it overlays labels on a diagram
 * image and range-checks the loop parameter editors. The labels are fields whose coordinates are
 * in the 800×333 pixel space of the source image. The constructor appends them to
 * positionControlLoopGrid once, and ResetConfigTextBlock repositions them whenever the control
 * resizes or the UI language changes. Positioning scales each coordinate by the ratio of rendered
 * size to original size, then adds half the gap between the grid and the rendered image. Each
 * *_Validate handler reads one parameter's bounds from the view model's ConfigTool, marks the edit
 * invalid when the value falls outside them, and stores the rejected text in that parameter's
 * BufferValue.
 */
namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    using PelreLin.DranoVel.Solradex.Function.Configuration;
    using PelreLin.DranoVel.Handler;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Editors.Validation;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// ConfigPositionControlLoopView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigPositionControlLoopView : UserControl
    {
        #region 字段
        /// <summary>
        /// 背景图片的原始尺寸
        /// </summary>
        private double _imageW = 800;
        /// <summary>
        /// Together with _imageW, this is the pixel size the label points were measured against.
        /// ScaleW and ScaleH divide the rendered image size by these two numbers, so changing them
        /// without re-measuring every label point shifts all labels.
        /// </summary>
        private double _imageH = 333;

        /// <summary>
        /// 界面上的文字
        /// </summary>
        private ConfigTextBlock _positionLoopGainText = new ConfigTextBlock(new Point(559, 128), "CONFIG_POSITION_LOOP_GAIN", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment=true, CenterTextAlignment = true };
        /// <summary>
        /// Each label takes its anchor point in original-image pixels, so (559, 128) means 559 px
        /// from the left of the 800-wide drawing. The labels in this first group set both centering
        /// flags.
        /// </summary>
        private ConfigTextBlock _positionFeedforwardGainText = new ConfigTextBlock(new Point(497, 52), "CONFIG_POSITION_FEEDFORWARD_GAIN", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
        private ConfigTextBlock _positionFeedforwardSmoothingConstantText = new ConfigTextBlock(new Point(360, 52), "CONFIG_SMOOTHING_CONSTANT", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
        private ConfigTextBlock _positionIntegralCompensationText = new ConfigTextBlock(new Point(398, 189), "CONFIG_POSITION_INTEGRAL_COMPENSATION", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
        private ConfigTextBlock _LowPassFilterTimeConstantText = new ConfigTextBlock(new Point(328, 272), "CONFIG_LOW_PASS_FILTER_TIME_CONSTANT", false) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
        /// <summary>
        /// The command and feedback labels leave both centering flags at their defaults and differ
        /// from the centered group above only in that.
        /// </summary>
        private ConfigTextBlock _positionCommandText = new ConfigTextBlock(new Point(15, 81), "CONFIG_POSITION_COMMAND", false) { Foreground = new SolidColorBrush(Colors.Black) };
        private ConfigTextBlock _velocityCommandText = new ConfigTextBlock(new Point(690, 81), "CONFIG_VELOCITY_COMMAND", false) { Foreground = new SolidColorBrush(Colors.Black) };
        private ConfigTextBlock _positionFeedbackText = new ConfigTextBlock(new Point(632, 207), "CONFIG_POSITION_FEEDBACK", false) { Foreground = new SolidColorBrush(Colors.Black) };
        private ConfigTextBlock _externalEncoderFeedbackText = new ConfigTextBlock(new Point(632, 290), "CONFIG_EXTERNAL_ENCODER_FEEDBACK", false) { Foreground = new SolidColorBrush(Colors.Black) };

        /// <summary>
        /// Holds every label in the order it is appended to the grid. ResetConfigTextBlock walks
        /// this list, so a label field that InitConfigTextBlocks does not add is neither shown nor
        /// repositioned.
        /// </summary>
        private List<ConfigTextBlock> _configTextBlocks = new List<ConfigTextBlock>();
        #endregion

        #region 属性

        /// <summary>
        /// 宽和原图的比
        /// </summary>
        public double ScaleW
        {
            get 
            {
                // Before the first layout ActualWidth is 0, so the ratio is 0 and every scaled X
                // collapses to the centering offset alone. Once the image renders 400 px wide, the
                // ratio is 400 / 800 = 0.5.
                return this.positionControlLoopImage.ActualWidth / _imageW;
            }
        }

        /// <summary>
        /// 高和原图的比
        /// </summary>
        public double ScaleH
        {
            get 
            {
                // Computed independently of ScaleW, so with non-uniform stretching each axis
                // follows its own ratio. A rendering 166.5 px tall gives 166.5 / 333 = 0.5.
                return this.positionControlLoopImage.ActualHeight / _imageH;
            }
        }

        #endregion
        #region 构造

        public ConfigPositionControlLoopView()
        {
            // InitializeComponent has to run first because InitConfigTextBlocks appends to
            // positionControlLoopGrid, which exists only after the XAML is loaded.
            InitializeComponent();
            this.InitConfigTextBlocks();
            // Nothing is positioned in the constructor. The labels get their margins from the
            // first SizeChanged, which fires when layout first gives the control a size.
            this.SizeChanged += this.ConfigPositionControlLoopView_SizeChanged;

            // A language switch reruns the same positioning pass as a resize. The handler is
            // attached through a WeakEventHandler wrapper, and this class never detaches it.
            UIFrameworkManager.LanguageManager.LanguageChanged += new EventHandler(new WeakEventHandler<EventArgs>(this.LanguageManager_LanguageChanged).Handler);
        }
        #endregion

        #region 方法

        /// <summary>
        /// 初始化界面的TextBlock
        /// </summary>
        private void InitConfigTextBlocks()
        {
            this._configTextBlocks.Add(_positionLoopGainText);
            this._configTextBlocks.Add(_positionFeedforwardGainText);
            this._configTextBlocks.Add(_positionFeedforwardSmoothingConstantText);
            this._configTextBlocks.Add(_positionIntegralCompensationText);
            this._configTextBlocks.Add(_LowPassFilterTimeConstantText);
            this._configTextBlocks.Add(_positionCommandText);
            this._configTextBlocks.Add(_velocityCommandText);
            this._configTextBlocks.Add(_positionFeedbackText);
            this._configTextBlocks.Add(_externalEncoderFeedbackText);

            // Insert at Children.Count appends, so the labels come after every child declared in
            // XAML, and later Grid children are drawn on top of earlier ones.
            foreach (ConfigTextBlock c in _configTextBlocks)
            {
                this.positionControlLoopGrid.Children.Insert(this.positionControlLoopGrid.Children.Count, c);
            }
        }

        /// <summary>
        /// 根据页面控件的大小，重设文字的边距
        /// </summary>
        private void ResetConfigTextBlock()
        {
            // The rendered image size is read once per pass. Below, the grid size minus this size,
            // halved, is the gap on each side when the image sits centered in the grid.
            double imageH = this.positionControlLoopImage.ActualHeight;
            double imageW = this.positionControlLoopImage.ActualWidth;

            foreach (ConfigTextBlock tb in _configTextBlocks)
            {
                //计算边距
                var w = tb.Point.X * this.ScaleW + (this.positionControlLoopGrid.ActualWidth - imageW) / 2;
                // Worked example: a 600×333 grid with the image rendered at 400×166.5 gives both
                // scales as 0.5. The loop-gain label at (559, 128) then gets x = 279.5 + 100 =
                // 379.5 and y = 64 + 83.25 = 147.25.
                var h = tb.Point.Y * this.ScaleH + (this.positionControlLoopGrid.ActualHeight - imageH) / 2;

                Point p = new Point(w, h);
                // SetMargin receives the computed point together with the full current grid size
                // on every pass.
                tb.SetMargin(p, new Size(this.positionControlLoopGrid.ActualWidth, this.positionControlLoopGrid.ActualHeight));
            }
        }

        /// <summary>
        /// 大小发生变化，重设文字的位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigPositionControlLoopView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs on every size change of the whole control, including the first layout pass.
            this.ResetConfigTextBlock();
        }

        /// <summary>
        /// 语言改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Reuses the resize pass unchanged. The stored anchor points do not depend on
            // language, so only the recomputation itself is repeated.
            this.ResetConfigTextBlock();
        }
        #endregion

        #region Validate
        /// <summary>
        /// Checks the position loop gain editor against the bounds of ConfigTool.PositionLoopGain.
        /// The four other Validate handlers below repeat this exact flow for their own parameter.
        /// </summary>
        private void PositionLoopGainTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // If the DataContext is null or of any other type, the handler does nothing and the
            // edit keeps whatever validity it already had.
            ConfigPositionControlLoopViewModel viewModel = this.DataContext as ConfigPositionControlLoopViewModel;
            if (viewModel != null)
            {
                ConfigPositionControlLoop configTool = viewModel.ConfigTool as ConfigPositionControlLoop;

                double max = configTool.PositionLoopGain.Maximum;
                double min = configTool.PositionLoopGain.Minimum;
                double value = Convert.ToDouble(e.Value);

                // CheckValueRange takes the value, then the maximum, then the minimum. A null or
                // empty result means the value is accepted; any other text becomes the message
                // shown on the editor.
                string errorInfo = ValidateService.CheckValueRange(value, max, min);
                if (!string.IsNullOrEmpty(errorInfo))
                {
                    e.IsValid = false;
                    // Setting IsValid to false rejects the input, and the Critical error type is
                    // shown together with the message from CheckValueRange.
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorInfo;

                    // Only a rejected value is written to BufferValue, as text. An accepted value
                    // leaves BufferValue as it was in this handler.
                    configTool.PositionLoopGain.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        /// <summary>
        /// Empty: losing focus neither re-validates the value nor touches BufferValue.
        /// </summary>
        private void PositionLoopGainTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Same flow as PositionLoopGainTextEdit_Validate, using the bounds and BufferValue of
        /// PositionFeedforwardGain.
        /// </summary>
        private void PositionFeedforwardGainTextEdit_Validate(object sender, ValidationEventArgs e)
        {

            ConfigPositionControlLoopViewModel viewModel = this.DataContext as ConfigPositionControlLoopViewModel;
            if (viewModel != null)
            {
                ConfigPositionControlLoop configTool = viewModel.ConfigTool as ConfigPositionControlLoop;

                double max = configTool.PositionFeedforwardGain.Maximum;
                double min = configTool.PositionFeedforwardGain.Minimum;
                double value = Convert.ToDouble(e.Value);

                string errorInfo = ValidateService.CheckValueRange(value, max, min);
                if (!string.IsNullOrEmpty(errorInfo))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorInfo;

                    configTool.PositionFeedforwardGain.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void PositionFeedforwardGainTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Same flow, using the bounds and BufferValue of PositionLoopSmoothingConstant.
        /// </summary>
        private void PositionLoopSmoothingConstantTextEdit_Validate(object sender, ValidationEventArgs e)
        {

            ConfigPositionControlLoopViewModel viewModel = this.DataContext as ConfigPositionControlLoopViewModel;
            if (viewModel != null)
            {
                ConfigPositionControlLoop configTool = viewModel.ConfigTool as ConfigPositionControlLoop;

                double max = configTool.PositionLoopSmoothingConstant.Maximum;
                double min = configTool.PositionLoopSmoothingConstant.Minimum;
                double value = Convert.ToDouble(e.Value);

                string errorInfo = ValidateService.CheckValueRange(value, max, min);
                if (!string.IsNullOrEmpty(errorInfo))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorInfo;

                    configTool.PositionLoopSmoothingConstant.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void PositionLoopSmoothingConstantTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Same flow, using the bounds and BufferValue of PositionIntegralCompensation.
        /// </summary>
        private void PositionIntegralCompensationTextEdit_Validate(object sender, ValidationEventArgs e)
        {

            ConfigPositionControlLoopViewModel viewModel = this.DataContext as ConfigPositionControlLoopViewModel;
            if (viewModel != null)
            {
                ConfigPositionControlLoop configTool = viewModel.ConfigTool as ConfigPositionControlLoop;

                double max = configTool.PositionIntegralCompensation.Maximum;
                double min = configTool.PositionIntegralCompensation.Minimum;
                double value = Convert.ToDouble(e.Value);

                string errorInfo = ValidateService.CheckValueRange(value, max, min);
                if (!string.IsNullOrEmpty(errorInfo))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorInfo;

                    configTool.PositionIntegralCompensation.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void PositionIntegralCompensationTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Same flow, using the bounds and BufferValue of LowPassFilterTimeConstant.
        /// </summary>
        private void LowPassFilterTimeConstantTextEdit_Validate(object sender, ValidationEventArgs e)
        {

            ConfigPositionControlLoopViewModel viewModel = this.DataContext as ConfigPositionControlLoopViewModel;
            if (viewModel != null)
            {
                ConfigPositionControlLoop configTool = viewModel.ConfigTool as ConfigPositionControlLoop;

                double max = configTool.LowPassFilterTimeConstant.Maximum;
                double min = configTool.LowPassFilterTimeConstant.Minimum;
                double value = Convert.ToDouble(e.Value);

                string errorInfo = ValidateService.CheckValueRange(value, max, min);
                if (!string.IsNullOrEmpty(errorInfo))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorInfo;

                    configTool.LowPassFilterTimeConstant.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void LowPassFilterTimeConstantTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        #endregion
    }
}
