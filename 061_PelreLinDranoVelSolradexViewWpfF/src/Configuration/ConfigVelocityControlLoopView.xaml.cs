/*
 * Shows the velocity control loop as an image drawn natively at 800 by 354, with captions and one
 * clickable hot spot laid over it. Positions are given in native image coordinates and mapped to
 * the rendered size through ScaleW and ScaleH, plus the offset that centres the image in its grid.
 * Mouse moves hit-test the hot spot, show a hand cursor and an orange frame, and a release asks
 * the view model to open the matching config view. The captions are re-placed on every resize and
 * language change. Five validation handlers reject out-of-range gains, filter and ratio values the
 * same way the limit view does.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigVelocityControlLoopView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigVelocityControlLoopView : UserControl
    {
        /// <summary>
        /// Ratio of the rendered width to the native 800; for example, an image drawn 400 wide
        /// gives 0.5. It is 0 until layout has given the image a size.
        /// </summary>
        public double ScaleW
        {
            get
            {
                return speedControlLoopImage.ActualWidth / imageW;
            }
        }

        /// <summary>
        /// Ratio of the rendered height to the native 354, so an image drawn 177 high gives 0.5.
        /// </summary>
        public double ScaleH
        {
            get
            {
                return speedControlLoopImage.ActualHeight / imageH;
            }
        }

        /// <summary>
        /// Native image size that all hard-coded points refer to; the constructor sets it.
        /// </summary>
        double imageW;

        double imageH;

        /// <summary>
        /// Set by the last mouse move over the image and cleared on leave. A button release only
        /// acts while it is true.
        /// </summary>
        bool canClick = false;

        VirtualButton speedLimitButton;

        /// <summary>
        /// Hot spot under the pointer that passed the enabled check. SetSelectedBorder reads it and
        /// requires it to be non-null.
        /// </summary>
        VirtualButton selectedVirtualButton;

        List<VirtualButton> virtualButtons;

        ConfigTextBlock velocityLoopGainText;

        ConfigTextBlock velocityIntegralCompensationText;

        ConfigTextBlock velocityFeedforwardGainText;

        ConfigTextBlock velocityDetectionText;

        ConfigTextBlock inertiaRatioText;

        ConfigTextBlock velocityFeedbackText;

        ConfigTextBlock currentCommandText;

        ConfigTextBlock velocityCommandText;

        ConfigTextBlock speedLimitText;

        /// <summary>
        /// Every caption placed on the grid; ResetConfigTextBlock repositions each of them.
        /// </summary>
        List<ConfigTextBlock> configTextBlocks;

        /// <summary>
        /// Orange frame around the hovered hot spot, hidden until the pointer is over an enabled
        /// one.
        /// </summary>
        Border selectedBorder;

        public ConfigVelocityControlLoopView()
        {
            imageW = 800; imageH = 354;
            // Its name is what gets passed to ShowConfigView when it is clicked.
            speedLimitButton = new VirtualButton("SolradexConfigSpeedLimit", new Point(42, 310), 84, 43, 1, 1);

            virtualButtons = new List<VirtualButton>();

            #region 文本块
            // These captions use native image coordinates and are centred on their point; the last
            // four without the flags are anchored differently.
            velocityLoopGainText = new ConfigTextBlock(new Point(492, 136), "CONFIG_VELOCITY_LOOP_GAIN", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
            velocityIntegralCompensationText = new ConfigTextBlock(new Point(321, (203)), "CONFIG_VELOCITY_INTEGRAL_COMPENSATION", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
            velocityFeedforwardGainText = new ConfigTextBlock(new Point(397, (56)), "CONFIG_VELOCITY_FEEDFORWARD_GAIN", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
            velocityDetectionText = new ConfigTextBlock(new Point(493, (275)), "CONFIG_VELOCITY_DETECTION_FILTER", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
            inertiaRatioText = new ConfigTextBlock(new Point(694, (135)), "CONFIG_INERTIA_RATIO", false) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };

            velocityFeedbackText = new ConfigTextBlock(new Point(582, (228)), "CONFIG_VELOCITY_FEEDBACK", false) { Foreground = new SolidColorBrush(Colors.Black) };
            currentCommandText = new ConfigTextBlock(new Point(745, (85)), "CONFIG_CURRENT_COMMAND", false) { Foreground = new SolidColorBrush(Colors.Black) };
            velocityCommandText = new ConfigTextBlock(new Point(10, (114)), "CONFIG_VELOCITY_COMMAND", false) { Foreground = new SolidColorBrush(Colors.Black) };
            speedLimitText = new ConfigTextBlock(new Point(84, (332)), "CONFIG_SPEED_LIMIT", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };

            configTextBlocks = new List<ConfigTextBlock>();
            #endregion

            selectedBorder = new Border
            {
                BorderBrush = new SolidColorBrush(Colors.Orange),
                BorderThickness = new Thickness(3),
                Visibility = Visibility.Hidden
            };


            // The grid and image named in XAML exist only after this call, so everything that
            // inserts into speedControlLoopGrid has to come later.
            InitializeComponent();

            InitVirtualButtons();

            InitConfigTextBlocks();

            // Inserting at Count - 1 puts each new element just before the grid's last child. That
            // last child stays on top, and each later insert draws above earlier ones. The frame
            // goes in last, so it is drawn over the hot spot and the captions.
            speedControlLoopGrid.Children.Insert(speedControlLoopGrid.Children.Count - 1, selectedBorder);
            SizeChanged += ConfigPositionControlLoopView_SizeChanged;
            // Caption texts change with the language, so their placement is recomputed then as
            // well. The handler is subscribed through a WeakEventHandler wrapper.
            UIFrameworkManager.LanguageManager.LanguageChanged += new EventHandler(new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler);
        }

        private void InitVirtualButtons()
        {
            virtualButtons.Add(speedLimitButton);

            foreach (var btn in virtualButtons)
            {
                // Since C# 5 each foreach iteration has its own btn, so each lambda opens its own
                // button's tool. Nothing happens if DataContext is not a
                // ConfigVelocityControlLoopViewModel.
                btn.Click = new Action(() =>
                {
                    ((DataContext as ConfigVelocityControlLoopViewModel))?.ShowConfigView(btn.ToolName);
                });
                speedControlLoopGrid.Children.Insert(speedControlLoopGrid.Children.Count - 1, btn.Border);
            }
        }

        private void InitConfigTextBlocks()
        {
            configTextBlocks.Add(velocityLoopGainText);
            configTextBlocks.Add(velocityIntegralCompensationText);
            configTextBlocks.Add(velocityFeedforwardGainText);
            configTextBlocks.Add(velocityDetectionText);
            configTextBlocks.Add(inertiaRatioText);
            configTextBlocks.Add(velocityFeedbackText);

            configTextBlocks.Add(currentCommandText);
            configTextBlocks.Add(velocityCommandText);
            configTextBlocks.Add(speedLimitText);

            foreach (var configTextBlock in configTextBlocks)
            {
                speedControlLoopGrid.Children.Insert(speedControlLoopGrid.Children.Count - 1, configTextBlock);
            }
        }

        private void ResetConfigTextBlock()
        {
            // These locals hold the rendered image size and hide the native-size fields of the
            // same names.
            double imageH = this.speedControlLoopImage.ActualHeight;
            double imageW = this.speedControlLoopImage.ActualWidth;

            foreach (var configTextBlock in configTextBlocks)
            {
                // The position is scaled, then shifted by half the free space around the centred
                // image. With a 400 by 177 image in a 600 by 300 grid, a caption at (492, 136)
                // gets left 246 + 100 = 346 and top 68 + 61.5 = 129.5.
                double marginLeft = configTextBlock.Point.X * ScaleW + (this.speedControlLoopGrid.ActualWidth - imageW) / 2;
                double marginTop = configTextBlock.Point.Y * ScaleH + (this.speedControlLoopGrid.ActualHeight - imageH) / 2;
                Point p = new Point(marginLeft, marginTop);
                configTextBlock.SetMargin(p, new Size(this.speedControlLoopGrid.ActualWidth, this.speedControlLoopGrid.ActualHeight));
            }

        }

        private void SetSelectedBorder()
        {
            selectedBorder.Width = selectedVirtualButton.Width;
            selectedBorder.Height = selectedVirtualButton.Height;
            // Left and top come from P1 and right and bottom from P3. Each is shifted by half the
            // space between grid and image, so the frame sits over the button on the centred
            // image.
            selectedBorder.Margin = new Thickness(selectedVirtualButton.P1.X + (this.speedControlLoopGrid.ActualWidth - this.speedControlLoopImage.ActualWidth) / 2,
                        selectedVirtualButton.P1.Y + (this.speedControlLoopGrid.ActualHeight - this.speedControlLoopImage.ActualHeight) / 2,
                        this.speedControlLoopGrid.ActualWidth - selectedVirtualButton.P3.X - (this.speedControlLoopGrid.ActualWidth - this.speedControlLoopImage.ActualWidth) / 2,
                        this.speedControlLoopGrid.ActualHeight - selectedVirtualButton.P3.Y - (this.speedControlLoopGrid.ActualHeight - this.speedControlLoopImage.ActualHeight) / 2);
            selectedBorder.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Resizing changes both the scale and the centring offset, so the captions are recomputed
        /// from their native points.
        /// </summary>
        private void ConfigPositionControlLoopView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResetConfigTextBlock();
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            ResetConfigTextBlock();
        }

        /// <summary>
        /// This works the same as the limit view's helper: an empty message means the value is in
        /// range, and otherwise the event is flagged invalid with a critical error.
        /// </summary>
        private static bool CheckRange(ValidationEventArgs e, double maximum, double minimum)
        {
            string error = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maximum, minimum);
            if (string.IsNullOrEmpty(error))
                return true;

            e.IsValid = false;
            e.ErrorType = ErrorType.Critical;
            e.ErrorContent = error;
            return false;
        }

        private void VelocityLoopGainTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // Each handler below waits for a ConfigVelocityControlLoopViewModel whose ConfigTool
            // is a ConfigVelocityControlLoop. Only when the value falls outside that setting's
            // range does it copy the rejected text into BufferValue.
            ConfigVelocityControlLoopViewModel viewModel = this.DataContext as ConfigVelocityControlLoopViewModel;
            if (viewModel != null)
            {
                ConfigVelocityControlLoop config = viewModel.ConfigTool as ConfigVelocityControlLoop;
                if (!CheckRange(e, config.VelocityLoopGain.Maximum, config.VelocityLoopGain.Minimum))
                    config.VelocityLoopGain.BufferValue = Convert.ToString(e.Value);
            }
        }

        private void VelocityLoopGainTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void VelocityIntegralCompensationTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigVelocityControlLoopViewModel viewModel = this.DataContext as ConfigVelocityControlLoopViewModel;
            if (viewModel != null)
            {
                ConfigVelocityControlLoop config = viewModel.ConfigTool as ConfigVelocityControlLoop;
                if (!CheckRange(e, config.VelocityIntegralCompensation.Maximum, config.VelocityIntegralCompensation.Minimum))
                    config.VelocityIntegralCompensation.BufferValue = Convert.ToString(e.Value);
            }
        }

        private void VelocityIntegralCompensationTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void VelocityFeedforwardGainTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigVelocityControlLoopViewModel viewModel = this.DataContext as ConfigVelocityControlLoopViewModel;
            if (viewModel != null)
            {
                ConfigVelocityControlLoop config = viewModel.ConfigTool as ConfigVelocityControlLoop;
                if (!CheckRange(e, config.VelocityFeedforwardGain.Maximum, config.VelocityFeedforwardGain.Minimum))
                    config.VelocityFeedforwardGain.BufferValue = Convert.ToString(e.Value);
            }
        }

        private void VelocityFeedforwardGainTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void VelocityDetectionFilterTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigVelocityControlLoopViewModel viewModel = this.DataContext as ConfigVelocityControlLoopViewModel;
            if (viewModel != null)
            {
                ConfigVelocityControlLoop config = viewModel.ConfigTool as ConfigVelocityControlLoop;
                if (!CheckRange(e, config.VelocityDetectionFilter.Maximum, config.VelocityDetectionFilter.Minimum))
                    config.VelocityDetectionFilter.BufferValue = Convert.ToString(e.Value);
            }
        }

        private void VelocityDetectionFilterTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void InertiaRatioTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigVelocityControlLoopViewModel viewModel = this.DataContext as ConfigVelocityControlLoopViewModel;
            if (viewModel != null)
            {
                ConfigVelocityControlLoop config = viewModel.ConfigTool as ConfigVelocityControlLoop;
                if (!CheckRange(e, config.InertiaRatio.Maximum, config.InertiaRatio.Minimum))
                    config.InertiaRatio.BufferValue = Convert.ToString(e.Value);
            }
        }

        private void InertiaRatioTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The position is measured relative to the image and scaled back to its native size. The first button containing it whose
        /// tool is enabled wins and stops the loop. A disabled tool or a missing DataContext gives
        /// no hover state.
        /// </summary>
        private void speedControlLoopImage_MouseMove(object sender, MouseEventArgs e)
        {
            ConfigVelocityControlLoopViewModel viewModel = DataContext as ConfigVelocityControlLoopViewModel;
            // Dividing by the scale turns the rendered position back into native image
            // coordinates: at ScaleW 0.5, a pointer at x 50 tests as x 100.
            double x1 = e.GetPosition(this.speedControlLoopImage).X / ScaleW;
            double y1 = e.GetPosition(this.speedControlLoopImage).Y / ScaleH;

            foreach (var btn in virtualButtons)
            {
                if (btn.IsBlockIn(new Point(x1, y1)) && viewModel != null && viewModel.IsToolEnabled(btn.ToolName))
                {
                    selectedVirtualButton = btn;
                    canClick = true;
                    break;
                }
                else
                {
                    // A button that does not match resets the flag. After the loop it is true only
                    // if the loop broke on a match.
                    canClick = false;
                }
            }

            // The frame is drawn only when a button matched, because SetSelectedBorder needs
            // selectedVirtualButton set.
            if (canClick)
            {
                Mouse.OverrideCursor = Cursors.Hand;
                SetSelectedBorder();
            }
            else
            {
                Mouse.OverrideCursor = null;
                selectedVirtualButton = null;
                selectedBorder.Visibility = Visibility.Hidden;
            }
        }

        private void speedControlLoopImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The release uses the hover result from the last mouse move, not a fresh hit test.
            if (canClick)
            {
                Mouse.OverrideCursor = null;
                // The cursor override is cleared before the click, which may open another config
                // view.
                selectedVirtualButton?.Click?.Invoke();
            }
        }

        private void speedControlLoopImage_MouseLeave(object sender, MouseEventArgs e)
        {
            // selectedVirtualButton is left as it is here, but with canClick false a release does
            // nothing until the next move sets it again.
            Mouse.OverrideCursor = null;
            canClick = false;
            selectedBorder.Visibility = Visibility.Hidden;
        }

    }
}
