/*
 * Code-behind for a WPF view that lays text labels, one clickable hot spot and a highlight border
 * over a velocity-loop diagram image with a native size of 800×354. It also range-checks five
 * numeric editors. Label and button positions are stored in native image coordinates. ScaleW and
 * ScaleH map them to the rendered image, and half the grid's spare width and height is added,
 * which treats the image as centred in the grid. The constructor inserts all overlay elements
 * beneath the grid's last child and re-lays out the labels on resize and language change.
 * MouseMove picks the hovered enabled button, MouseLeftButtonUp invokes it, and MouseLeave clears
 * the hover, all through the shared fields canClick and selectedVirtualButton.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors;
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
        #region 原始图片尺寸
        /// <summary>
        /// Rendered-to-native ratio. For example, an image rendered 400 wide gives 400 / 800 = 0.5.
        /// Before layout ActualWidth is 0, so the ratio is 0 too.
        /// </summary>
        public double ScaleW => speedControlLoopImage.ActualWidth / imageW;
        public double ScaleH => speedControlLoopImage.ActualHeight / imageH;
        /// <summary>
        /// Native image dimensions in pixels; every stored label and button coordinate is relative
        /// to this size.
        /// </summary>
        private double imageW = 800;
        private double imageH = 354;
        #endregion

        #region 虚拟按钮
        /// <summary>
        /// Set by MouseMove and read by MouseLeftButtonUp. It is true only while the pointer is
        /// over a button whose tool the view model reports as enabled.
        /// </summary>
        private bool canClick = false;

        /// <summary>
        /// Defined in native image coordinates, because MouseMove scales the pointer back to native
        /// space before hit-testing.
        /// </summary>
        private VirtualButton speedLimitButton = new VirtualButton("SolradexConfigSpeedLimit", new Point(42.0, 310.0), 84.0, 43.0);

        /// <summary>
        /// The button under the pointer. SetSelectedBorder reads it, so it must be non-null
        /// whenever that method runs.
        /// </summary>
        private VirtualButton selectedVirtualButton;

        private List<VirtualButton> virtualButtons = new List<VirtualButton>();
        #endregion

        #region Config文本
        /// <summary>
        /// Label anchors are native image coordinates, which ResetConfigTextBlock scales and
        /// offsets.
        /// </summary>
        ConfigTextBlock velocityLoopGainText = new ConfigTextBlock(new Point(492.5, 136.0), "CONFIG_VELOCITY_LOOP_GAIN", true)
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        ConfigTextBlock velocityIntegralCompensationText = new ConfigTextBlock(new Point(321.0, 203.0), "CONFIG_VELOCITY_INTEGRAL_COMPENSATION", true)
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        ConfigTextBlock velocityFeedforwardGainText = new ConfigTextBlock(new Point(397, 56), "CONFIG_VELOCITY_FEEDFORWARD_GAIN", true)
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        ConfigTextBlock velocityDetectionText = new ConfigTextBlock(new Point(493.0, 275.0), "CONFIG_VELOCITY_DETECTION_FILTER", true)
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        /// <summary>
        /// The object initializer runs after the constructor, so CenterTextAlignment ends up true
        /// here (the constructor sets it false).
        /// </summary>
        ConfigTextBlock inertiaRatioText = new ConfigTextBlock(new Point(694.0, 135.0), "CONFIG_INERTIA_RATIO", false)
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        ConfigTextBlock velocityFeedbackText = new ConfigTextBlock(new Point(582.0, 228.0), "CONFIG_VELOCITY_FEEDBACK", false)
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };
        ConfigTextBlock currentCommandText = new ConfigTextBlock(new Point(745, 85), "CONFIG_CURRENT_COMMAND", false)
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };
        ConfigTextBlock velocityCommandText = new ConfigTextBlock(new Point(10, 114), "CONFIG_VELOCITY_COMMAND", false)
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };
        ConfigTextBlock speedLimitText = new ConfigTextBlock(new Point(84, 332), "CONFIG_SPEED_LIMIT", true)
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };

        /// <summary>
        /// Every label in this list is inserted into the grid once and repositioned on each resize
        /// and language change. A label not added in InitConfigTextBlocks is neither shown nor
        /// moved.
        /// </summary>
        private List<ConfigTextBlock> configTextBlocks = new List<ConfigTextBlock>();
        #endregion

        #region 选中框
        /// <summary>
        /// Starts collapsed. MouseMove shows it around the hovered button, and MouseMove or
        /// MouseLeave collapse it again.
        /// </summary>
        private Border selectedBorder = new Border()
        {
            // 设置显示样式
            BorderBrush = new SolidColorBrush(Colors.Orange),
            BorderThickness = new Thickness(3),
            Visibility = Visibility.Collapsed
        };
        #endregion

        #region 构造方法
        public ConfigVelocityControlLoopView()
        {
            // InitializeComponent must run first, because the init methods below use
            // speedControlLoopGrid created from markup.
            InitializeComponent();

            // 初始化虚拟按钮
            InitVirtualButtons();

            // 初始化文本
            InitConfigTextBlocks();

            // 添加选中框到网格树结构图
            this.speedControlLoopGrid.Children.Insert(this.speedControlLoopGrid.Children.Count - 1, selectedBorder);

            // 尺寸改变时更新文本的位置
            this.SizeChanged += ConfigPositionControlLoopView_SizeChanged;
            // Language changes can alter text widths, so the labels are re-laid out then as well
            // as on resize.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        // 初始化虚拟按钮
        private void InitVirtualButtons()
        {
            // A button not added to this list gets no border, no Click and no hit-testing.
            virtualButtons.Add(speedLimitButton);

            // Since C# 5 each foreach iteration has its own btn variable, so every Click lambda
            // captures its own button.
            foreach (VirtualButton btn in virtualButtons)
            {
                // The null-conditional call makes Click do nothing while DataContext is not a
                // ConfigVelocityControlLoopViewModel.
                btn.Click = () => {
                    (this.DataContext as ConfigVelocityControlLoopViewModel)?.ShowConfigView(btn.ToolName);
                };
                // Inserting at Count - 1 puts the element just below the grid's last child, which
                // keeps that child topmost. It needs at least one existing child, because
                // Insert(-1) throws ArgumentOutOfRangeException. Across the constructor the
                // resulting order is button borders, then labels, then selectedBorder, all beneath
                // that last child.
                this.speedControlLoopGrid.Children.Insert(this.speedControlLoopGrid.Children.Count - 1, btn.Border);
            }

        }

        // 初始化文本
        private void InitConfigTextBlocks()
        {
            // The order here is also their z-order among the labels, since each is inserted just
            // before the same last child.
            configTextBlocks.Add(velocityLoopGainText);
            configTextBlocks.Add(velocityIntegralCompensationText);
            configTextBlocks.Add(velocityFeedforwardGainText);
            configTextBlocks.Add(velocityDetectionText);
            configTextBlocks.Add(inertiaRatioText);
            configTextBlocks.Add(velocityFeedbackText);
            configTextBlocks.Add(currentCommandText);
            configTextBlocks.Add(velocityCommandText);
            configTextBlocks.Add(speedLimitText);

            foreach (ConfigTextBlock text in configTextBlocks)
            {
                this.speedControlLoopGrid.Children.Insert(this.speedControlLoopGrid.Children.Count - 1, text);
            }
        }

        // 更改文本位置
        private void ResetConfigTextBlock()
        {
            // 获取图片实际尺寸
            double height = speedControlLoopImage.ActualHeight;
            // height and width are the rendered image size, which is smaller than the grid when
            // the image is letterboxed.
            double width = speedControlLoopImage.ActualWidth;

            // 遍历更新
            foreach (ConfigTextBlock text in configTextBlocks)
            {
                // 实际坐标
                double x = text.Point.X * ScaleW + (speedControlLoopGrid.ActualWidth - width) / 2;
                // Example: grid 1000×454 with the image rendered at 800×354 gives scales of 1 and
                // offsets of 100 and 50. velocityLoopGainText at (492.5, 136) then lands at
                // (592.5, 186).
                double y = text.Point.Y * ScaleH + (speedControlLoopGrid.ActualHeight - height) / 2;
                Point realPoint = new Point(x, y);
                // SetMargin also receives the grid size, so each label can place itself relative
                // to the whole grid.
                text.SetMargin(realPoint, new Size(speedControlLoopGrid.ActualWidth, speedControlLoopGrid.ActualHeight));
            }
        }
        #endregion

        private void SetSelectedBorder()
        {
            // 选中框尺寸
            selectedBorder.Width = selectedVirtualButton.Width;
            // The border takes the button's stored width and height, and the margins below use its
            // P1 and P3 corners with the same letterbox offsets as the labels.
            selectedBorder.Height = selectedVirtualButton.Height;
            // X原始坐标 + 空白区域 = 实际图片与网格区域间隔距离
            // 网格尺寸 - 右下角坐标 - 空白区域 = 实际图片与网格区域间隔距离
            // 若图片高度或宽度为输出结果为负值
            selectedBorder.Margin = new Thickness(
                selectedVirtualButton.P1.X + (speedControlLoopGrid.ActualWidth - speedControlLoopImage.ActualWidth) / 2,
                selectedVirtualButton.P1.Y + (speedControlLoopGrid.ActualHeight - speedControlLoopImage.ActualHeight) / 2,
                speedControlLoopGrid.ActualWidth - selectedVirtualButton.P3.X - (speedControlLoopGrid.ActualWidth - speedControlLoopImage.ActualWidth) / 2,
                speedControlLoopGrid.ActualHeight - selectedVirtualButton.P3.Y - (speedControlLoopGrid.ActualHeight - speedControlLoopImage.ActualHeight) / 2);
            // Called only from MouseMove after selectedVirtualButton has been set to a hit button.
            selectedBorder.Visibility = Visibility.Visible;
        }

        // 窗口尺寸发生变化 刷新文本位置
        private void ConfigPositionControlLoopView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 更新文本位置
            ResetConfigTextBlock();
        }

        // 语言发生变化 刷新文本位置
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Re-layout uses the current ActualWidth and ActualHeight, so it is only meaningful
            // after the control has been measured.
            ResetConfigTextBlock();
        }

        #region 速度回路增益输入框
        private void VelocityLoopGainTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // 判断控件数据
            if (!(this.DataContext is ConfigVelocityControlLoopViewModel viewModel))
                return;

            // 数据源
            ConfigVelocityControlLoop configTool = viewModel.ConfigTool as ConfigVelocityControlLoop;
            // Same range-check pattern as the limit view, here against VelocityLoopGain's Minimum
            // and Maximum read from the current ConfigVelocityControlLoop.
            double maxLimit = configTool.VelocityLoopGain.Maximum, minLimit = configTool.VelocityLoopGain.Minimum;
            double value = Convert.ToDouble(e.Value);
            string errorInfo = ValidateService.CheckValueRange(value, maxLimit, minLimit);

            // 验证错误
            if (!string.IsNullOrEmpty(errorInfo))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = errorInfo;
                // Only rejected input is stored, as the text typed.
                configTool.VelocityLoopGain.BufferValue = Convert.ToString(e.Value);
            }
        }
        private void VelocityLoopGainTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region 速度积分补偿输入框
        private void VelocityIntegralCompensationTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // 判断控件数据
            if (!(this.DataContext is ConfigVelocityControlLoopViewModel viewModel))
                return;

            // 数据源
            ConfigVelocityControlLoop configTool = viewModel.ConfigTool as ConfigVelocityControlLoop;
            // Same check, bounded by VelocityIntegralCompensation.
            double maxLimit = configTool.VelocityIntegralCompensation.Maximum, minLimit = configTool.VelocityIntegralCompensation.Minimum;
            double value = Convert.ToDouble(e.Value);
            string errorInfo = ValidateService.CheckValueRange(value, maxLimit, minLimit);

            // 验证错误
            if (!string.IsNullOrEmpty(errorInfo))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = errorInfo;
                configTool.VelocityIntegralCompensation.BufferValue = Convert.ToString(e.Value);
            }
        }
        private void VelocityIntegralCompensationTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region 速度前馈增益输入框
        // 速度前馈增益输入框
        private void VelocityFeedforwardGainTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // 判断控件数据
            if (!(this.DataContext is ConfigVelocityControlLoopViewModel viewModel))
                return;

            // 数据源
            ConfigVelocityControlLoop configTool = viewModel.ConfigTool as ConfigVelocityControlLoop;
            // Same check, bounded by VelocityFeedforwardGain.
            double maxLimit = configTool.VelocityFeedforwardGain.Maximum, minLimit = configTool.VelocityFeedforwardGain.Minimum;
            double value = Convert.ToDouble(e.Value);
            string errorInfo = ValidateService.CheckValueRange(value, maxLimit, minLimit);

            // 验证错误
            if (!string.IsNullOrEmpty(errorInfo))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = errorInfo;
                configTool.VelocityFeedforwardGain.BufferValue = Convert.ToString(e.Value);
            }
        }
        private void VelocityFeedforwardGainTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region 速度检测滤波器输入框
        // 速度检测滤波器输入框
        private void VelocityDetectionFilterTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // 判断控件数据
            if (!(this.DataContext is ConfigVelocityControlLoopViewModel viewModel))
                return;

            // 数据源
            ConfigVelocityControlLoop configTool = viewModel.ConfigTool as ConfigVelocityControlLoop;
            // Same check, bounded by VelocityDetectionFilter.
            double maxLimit = configTool.VelocityDetectionFilter.Maximum, minLimit = configTool.VelocityDetectionFilter.Minimum;
            double value = Convert.ToDouble(e.Value);
            string errorInfo = ValidateService.CheckValueRange(value, maxLimit, minLimit);

            // 验证错误
            if (!string.IsNullOrEmpty(errorInfo))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = errorInfo;
                configTool.VelocityDetectionFilter.BufferValue = Convert.ToString(e.Value);
            }
        }
        private void VelocityDetectionFilterTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region 惯量比输入框
        private void InertiaRatioTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // 判断控件数据
            if (!(this.DataContext is ConfigVelocityControlLoopViewModel viewModel))
                return;

            // 数据源
            ConfigVelocityControlLoop configTool = viewModel.ConfigTool as ConfigVelocityControlLoop;
            // Same check, bounded by InertiaRatio.
            double maxLimit = configTool.InertiaRatio.Maximum, minLimit = configTool.InertiaRatio.Minimum;
            double value = Convert.ToDouble(e.Value);
            string errorInfo = ValidateService.CheckValueRange(value, maxLimit, minLimit);

            // 验证错误
            if (!string.IsNullOrEmpty(errorInfo))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = errorInfo;
                configTool.InertiaRatio.BufferValue = Convert.ToString(e.Value);
            }
        }
        private void InertiaRatioTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region 虚拟按键事件

        /// <summary>
        /// Attached to the transparent overlay, but the pointer is measured relative to the image,
        /// in rendered units, and scaled back to native image space before IsBlockIn.
        /// </summary>
        private void speedControlLoopImage_MouseMove(object sender, MouseEventArgs e)
        {
            // The view model may be null. In that case no button counts as hit, and the cursor and
            // border are reset.
            ConfigVelocityControlLoopViewModel viewModel = this.DataContext as ConfigVelocityControlLoopViewModel;

            // Dividing by the scale turns rendered pixels into native pixels. With ScaleW = 0.5, a
            // pointer at x = 100 becomes 200.
            double clickX = e.GetPosition(this.speedControlLoopImage).X / ScaleW;
            double clickY = e.GetPosition(this.speedControlLoopImage).Y / ScaleH;

            foreach (VirtualButton item in virtualButtons)
            {
                // Both the geometric hit and IsToolEnabled must pass, so a disabled tool's area
                // shows no hand cursor and cannot be clicked.
                if (item.IsBlockIn(new Point(clickX, clickY)) && viewModel != null && viewModel.IsToolEnabled(item.ToolName))
                {
                    // The first matching button in list order wins.
                    selectedVirtualButton = item;
                    canClick = true;
                    break;
                }
                else
                {
                    // Resetting canClick on every non-matching button clears a true left over from
                    // an earlier move, so canClick ends true only when the loop breaks on a match.
                    canClick = false;
                }
            }
            // Mouse.OverrideCursor applies across the whole application, which is why every exit
            // path below sets it back to null.
            if (canClick)
            {
                // 鼠标样式
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Hand;
                SetSelectedBorder();
            }
            else
            {
                // 恢复鼠标样式
                Mouse.OverrideCursor = null;
                // Clearing the selection here means a later click cannot invoke a button the
                // pointer has moved off.
                selectedVirtualButton = null;
                selectedBorder.Visibility = Visibility.Collapsed;
            }

        }

        private void speedControlLoopImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // canClick is the gate, so a click anywhere outside an enabled button does nothing.
            if (canClick)
            {
                // The cursor is reset before Click runs, so the application-wide hand cursor is
                // not left behind by whatever Click opens.
                Mouse.OverrideCursor = null;
                // canClick is not reset here; the next MouseMove recomputes it.
                selectedVirtualButton?.Click?.Invoke();
            }
        }

        private void speedControlLoopImage_MouseLeave(object sender, MouseEventArgs e)
        {
            // 恢复鼠标样式
            Mouse.OverrideCursor = null;
            // selectedVirtualButton may still hold a button, but with canClick false a later
            // button-up will not invoke it.
            canClick = false;
            selectedBorder.Visibility = Visibility.Collapsed;
        }

        #endregion
    }
}
