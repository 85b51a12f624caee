/*
 * Shows the configuration diagram as an image with ten clickable rectangular regions
 * (VirtualButton) and sixteen positioned labels (ConfigTextBlock), whose positions are tied to a
 * 2814 by 1560 reference image and mapped onto imageControl's rendered size through ScaleW and
 * ScaleH. Every overlay is inserted into controlGrid just before its last child, and SizeChanged
 * re-runs scaling, label placement and border placement so they follow the image. Moving the mouse
 * hit-tests the regions against the ConfigControlViewModel in DataContext, highlights the first
 * enabled one with an orange border and sets canClick; releasing the left button then calls
 * ShowConfigView with that region's ToolName. Each region's own Border is shown only while its
 * tool is disabled, and is refreshed on resize and on the view model's mode-change events. A
 * language change repositions the labels and refreshes the item lists of two combo boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Solradex;
using PelreLin.DranoVel.Solradex.Function.Configuration;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// 配置控制主界面
    /// </summary>
    public partial class ConfigControlView : UserControl
    {
        /// <summary>
        /// True only while the pointer is over a region whose tool is enabled; MouseMove sets it,
        /// MouseLeave clears it, and MouseLeftButtonUp acts only when it is set.
        /// </summary>
        private bool canClick;

        /// <summary>
        /// Size of the reference image on which label positions are given; ScaleW and ScaleH divide
        /// imageControl's rendered size by these values.
        /// </summary>
        private readonly double imageW;
        private readonly double imageH;

        /// <summary>
        /// Ratio of rendered to reference size, e.g. an imageControl 1407 wide gives ScaleW 0.5;
        /// before the first layout ActualWidth is 0, so both ratios are 0.
        /// </summary>
        public double ScaleW { get { return imageControl.ActualWidth / imageW; } }
        public double ScaleH { get { return imageControl.ActualHeight / imageH; } }

        /// <summary>
        /// 运动指令与滤波信号
        /// </summary>
        private VirtualButton positionCommandButton;
        /// <summary>
        /// 速度指令与滤波信号
        /// </summary>
        private VirtualButton velocityCommandButton;
        /// <summary>
        /// 力矩指令与滤波信号
        /// </summary>
        private VirtualButton torqueCommandButton;
        /// <summary>
        /// 位置环
        /// </summary>
        private VirtualButton positionControlLoopButton;
        /// <summary>
        /// 速度环
        /// </summary>
        private VirtualButton velocityControlLoopButton;
        /// <summary>
        /// 力矩环
        /// </summary>
        private VirtualButton torqueControlLoopButton;
        /// <summary>
        /// 电机设定
        /// </summary>
        private VirtualButton motorSetupButton;
        /// <summary>
        /// 机构特性
        /// </summary>
        private VirtualButton mechanismButton;
        /// <summary>
        /// 编码器信号处理
        /// </summary>
        private VirtualButton encoderFilterButton;
        /// <summary>
        /// 脉冲列输出
        /// </summary>
        private VirtualButton pulseOutputButton;

        /// <summary>
        /// 被选中的选区
        /// </summary>
        private VirtualButton selectedVirtualButton;

        /// <summary>
        /// All ten regions in hit-test order; MouseMove takes the first enabled region containing
        /// the pointer, so this order decides overlaps.
        /// </summary>
        private List<VirtualButton> virtualButtons;

        /// <summary>
        /// Orange highlight shared by all regions; SetSelectedBorder moves it onto the region under
        /// the pointer and it is hidden otherwise.
        /// </summary>
        private Border selectedBorder;

        private ConfigTextBlock positionCmdText;
        private ConfigTextBlock velocityCmdText;
        private ConfigTextBlock torqueCmdText;
        private ConfigTextBlock positionCmdToggleText;
        private ConfigTextBlock velocityCmdToggleText;
        private ConfigTextBlock torqueCmdToggleText;
        private ConfigTextBlock positionControlLoopText;
        private ConfigTextBlock velocityControlLoopText;
        private ConfigTextBlock torqueControlLoopText;
        private ConfigTextBlock mechanismText;
        private ConfigTextBlock cn2Text;
        private ConfigTextBlock encoderText;
        private ConfigTextBlock encoderFilterText;
        private ConfigTextBlock cn5Text;
        private ConfigTextBlock pulseOutputText;
        private ConfigTextBlock cn1Text;

        /// <summary>
        /// All sixteen labels, repositioned together by ResetConfigTextBlock.
        /// </summary>
        private List<ConfigTextBlock> configTextBlocks;

        /// <summary>
        /// ConfigControlView构造函数
        /// </summary>
        public ConfigControlView()
        {
            canClick = false;

            imageW = 2814;
            imageH = 1560;

            // The first argument of each region is its ToolName, the key that the click handler,
            // IsToolEnabled and ShowConfigView match on. Construction only creates the regions;
            // InitVirtualButtons adds them to virtualButtons and controlGrid.
            positionCommandButton = new VirtualButton("SolradexConfigPCommandAndFilter", new Point(420, 39), 265, 265, 1, 1);
            velocityCommandButton = new VirtualButton("SolradexConfigSCommandAndFilter", new Point(961, 39), 265, 265, 1, 1);
            torqueCommandButton = new VirtualButton("SolradexConfigTCommandAndFilter", new Point(1476, 39), 265, 265, 1, 1);

            positionControlLoopButton = new VirtualButton("SolradexConfigPositionControlLoop", new Point(704, 540), 265, 265, 1, 1);
            velocityControlLoopButton = new VirtualButton("SolradexConfigVelocityControlLoop", new Point(1219, 540), 265, 265, 1, 1);
            torqueControlLoopButton = new VirtualButton("SolradexConfigTorqueControlLoop", new Point(1737, 540), 265, 265, 1, 1);

            motorSetupButton = new VirtualButton("SolradexConfigMotorSetup", new Point(2108, 523), 278, 286, 1, 1);
            mechanismButton = new VirtualButton("SolradexConfigMechanism", new Point(2493, 521), 278, 286, 1, 1);

            encoderFilterButton = new VirtualButton("SolradexConfigEncoderFilter", new Point(1476, 1262), 265, 265, 1, 1);
            pulseOutputButton = new VirtualButton("SolradexConfigPulseOutput", new Point(61, 1038), 265, 440, 1, 1);

            virtualButtons = new List<VirtualButton>();

            // Starts hidden and only becomes visible once the pointer is over an enabled region.
            selectedBorder = new Border()
            {
                BorderBrush = new SolidColorBrush(Colors.Orange),
                BorderThickness = new Thickness(3),
                Visibility = Visibility.Hidden
            };

            // Label points are in reference-image coordinates: ResetConfigTextBlock multiplies
            // them by ScaleW and ScaleH and adds the centering offset.
            positionCmdText = new ConfigTextBlock(new Point(552, 171), "CONFIG_POSITION_COMMAND", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
            velocityCmdText = new ConfigTextBlock(new Point(1093, 171), "CONFIG_VELOCITY_COMMAND", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
            torqueCmdText = new ConfigTextBlock(new Point(1608, 171), "CONFIG_TORQUE_COMMAND", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };

            // These three labels are created without the centering flags that the other command
            // labels set.
            positionCmdToggleText = new ConfigTextBlock(new Point(637, 433), "CONFIG_POSITION_COMMAND", true) { Foreground = new SolidColorBrush(Colors.Black) };
            velocityCmdToggleText = new ConfigTextBlock(new Point(1189, 433), "CONFIG_VELOCITY_COMMAND", true) { Foreground = new SolidColorBrush(Colors.Black) };
            torqueCmdToggleText = new ConfigTextBlock(new Point(1704, 433), "CONFIG_TORQUE_COMMAND", true) { Foreground = new SolidColorBrush(Colors.Black) };

            positionControlLoopText = new ConfigTextBlock(new Point(837, 673), "CONFIG_POSITION_CONTROL_LOOP", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
            velocityControlLoopText = new ConfigTextBlock(new Point(1352, 673), "CONFIG_VELOCITY_CONTROL_LOOP", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
            torqueControlLoopText = new ConfigTextBlock(new Point(1869, 673), "CONFIG_TORQUE_CONTROL_LOOP", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };

            mechanismText = new ConfigTextBlock(new Point(2632, 753), "CONFIG_MECHANISM", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
            cn2Text = new ConfigTextBlock(new Point(2270, 935), "CN2", true) { Foreground = new SolidColorBrush(Colors.Black) };
            encoderText = new ConfigTextBlock(new Point(2270, 975), "CONFIG_ENCODER", true) { Foreground = new SolidColorBrush(Colors.Black) };

            encoderFilterText = new ConfigTextBlock(new Point(1609, 1395), "CONFIG_ENCODER_FILTER", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
            cn5Text = new ConfigTextBlock(new Point(1100, 1367), "CN5", true) { Foreground = new SolidColorBrush(Colors.Black) };

            pulseOutputText = new ConfigTextBlock(new Point(194, 1258), "CONFIG_PULSE_OUTPUT", true) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };
            cn1Text = new ConfigTextBlock(new Point(211, 992), "CN1", true) { Foreground = new SolidColorBrush(Colors.Black) };

            configTextBlocks = new List<ConfigTextBlock>();

            // Must run before the Init calls below, since they use controlGrid and imageControl
            // created from the XAML.
            this.InitializeComponent();

            InitVirtualButtons();
            // Copies the scale onto the regions; the control has not been laid out yet, so the
            // real ratios arrive with the first SizeChanged.
            ResetVirtualButtonScale();
            InitConfigTextBlocks();

            // Inserted after the regions and labels, so among the overlays the highlight comes
            // last in child order and is drawn over them.
            this.controlGrid.Children.Insert(this.controlGrid.Children.Count - 1, selectedBorder);

            this.SizeChanged += new SizeChangedEventHandler(ConfigControlView_SizeChanged);
            // ConfigControlViewPlugin assigns the DataContext after construction, so the view
            // model's events are subscribed in this handler instead of here.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(ConfigControlView_DataContextChanged);

            // Subscribed through a WeakEventHandler wrapper; the handler repositions labels and
            // refreshes the combo box lists.
            UIFrameworkManager.LanguageManager.LanguageChanged += new EventHandler(new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler);
        }

        /// <summary>
        /// 初始化虚拟按钮
        /// </summary>
        private void InitVirtualButtons()
        {
            virtualButtons.Add(positionCommandButton);
            virtualButtons.Add(velocityCommandButton);
            virtualButtons.Add(torqueCommandButton);

            virtualButtons.Add(positionControlLoopButton);
            virtualButtons.Add(velocityControlLoopButton);
            virtualButtons.Add(torqueControlLoopButton);

            virtualButtons.Add(motorSetupButton);
            virtualButtons.Add(mechanismButton);

            virtualButtons.Add(encoderFilterButton);
            virtualButtons.Add(pulseOutputButton);

            // Each lambda captures its own btn, because foreach variables are per iteration, and
            // reads DataContext at click time, so clicks do nothing until a ConfigControlViewModel
            // is set.
            foreach (var btn in virtualButtons)
            {
                btn.Click = () =>
                {
                    var vm = this.DataContext as ConfigControlViewModel;
                    if (vm != null) vm.ShowConfigView(btn.ToolName);
                };

                // Count - 1 places each element just before the grid's last existing child, which
                // therefore stays last in child order, above the overlays.
                this.controlGrid.Children.Insert(this.controlGrid.Children.Count - 1, btn.Border);
            }
        }

        /// <summary>
        /// 初始化配置文本块
        /// </summary>
        private void InitConfigTextBlocks()
        {
            configTextBlocks.Add(positionCmdText);
            configTextBlocks.Add(velocityCmdText);
            configTextBlocks.Add(torqueCmdText);

            configTextBlocks.Add(positionCmdToggleText);
            configTextBlocks.Add(velocityCmdToggleText);
            configTextBlocks.Add(torqueCmdToggleText);

            configTextBlocks.Add(positionControlLoopText);
            configTextBlocks.Add(velocityControlLoopText);
            configTextBlocks.Add(torqueControlLoopText);

            configTextBlocks.Add(mechanismText);
            configTextBlocks.Add(cn2Text);
            configTextBlocks.Add(encoderText);

            configTextBlocks.Add(encoderFilterText);
            configTextBlocks.Add(cn5Text);

            configTextBlocks.Add(pulseOutputText);
            configTextBlocks.Add(cn1Text);

            foreach (var configTextBlock in configTextBlocks)
            {
                this.controlGrid.Children.Insert(this.controlGrid.Children.Count - 1, configTextBlock);
            }

            // Runs before any ConfigControlViewModel is set, so here it changes nothing; the
            // borders are placed later, on resize or mode change.
            ResetButtonBorder();
        }

        /// <summary>
        /// 重新设置虚拟按钮比例
        /// </summary>
        private void ResetVirtualButtonScale()
        {
            foreach (var btn in virtualButtons)
            {
                btn.ScaleW = ScaleW;
                btn.ScaleH = ScaleH;
            }
        }

        /// <summary>
        /// 重新设置配置文本块的位置
        /// </summary>
        private void ResetConfigTextBlock()
        {
            // The centering offset is half the free space between controlGrid and imageControl;
            // e.g. a 1500-wide grid around a 1407-wide image (ScaleW 0.5) puts positionCmdText's x
            // of 552 at 276 + 46.5 = 322.5.
            double configImageHeight = imageControl.ActualHeight;
            double configImageWidth = imageControl.ActualWidth;

            foreach (var configTextBlock in configTextBlocks)
            {
                double x = configTextBlock.Point.X * ScaleW + (this.controlGrid.ActualWidth - configImageWidth) / 2;
                double y = configTextBlock.Point.Y * ScaleH + (this.controlGrid.ActualHeight - configImageHeight) / 2;
                Point p = new Point(x, y);

                configTextBlock.SetMargin(p, new Size(this.controlGrid.ActualWidth, this.controlGrid.ActualHeight));
            }
        }

        /// <summary>
        /// 重新放置Button
        /// </summary>
        private void ResetButtonBorder()
        {
            // Without a ConfigControlViewModel nothing is placed, since visibility depends on
            // IsToolEnabled.
            var vm = this.DataContext as ConfigControlViewModel;
            if (vm != null)
            {
                foreach (var btn in virtualButtons)
                {
                    var brd = btn.Border;

                    brd.Width = btn.Width;
                    brd.Height = btn.Height;
                    // Left and top are P1 plus the centering offset, right and bottom are the grid
                    // size minus P3 and the offset, so P1 acts as the top-left and P3 as the
                    // bottom-right corner in imageControl coordinates.
                    brd.Margin = new Thickness(
                        btn.P1.X + (this.controlGrid.ActualWidth - imageControl.ActualWidth) / 2,
                        btn.P1.Y + (this.controlGrid.ActualHeight - imageControl.ActualHeight) / 2,
                        this.controlGrid.ActualWidth - btn.P3.X - (this.controlGrid.ActualWidth - imageControl.ActualWidth) / 2,
                        this.controlGrid.ActualHeight - btn.P3.Y - (this.controlGrid.ActualHeight - imageControl.ActualHeight) / 2);
                    // A region's border is shown only when its tool is disabled and collapsed when
                    // the tool is enabled.
                    brd.Visibility = vm.IsToolEnabled(btn.ToolName) ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 设置选中的按钮
        /// </summary>
        private void SetSelectedBorder()
        {
            // Requires selectedVirtualButton to be set; MouseMove calls this only after a match
            // has assigned it.
            selectedBorder.Width = selectedVirtualButton.Width;
            selectedBorder.Height = selectedVirtualButton.Height;
            // Same margin computation as ResetButtonBorder, so the highlight covers exactly the
            // region's area.
            selectedBorder.Margin = new Thickness(
                selectedVirtualButton.P1.X + (this.controlGrid.ActualWidth - imageControl.ActualWidth) / 2,
                selectedVirtualButton.P1.Y + (this.controlGrid.ActualHeight - imageControl.ActualHeight) / 2,
                this.controlGrid.ActualWidth - selectedVirtualButton.P3.X - (this.controlGrid.ActualWidth - imageControl.ActualWidth) / 2,
                this.controlGrid.ActualHeight - selectedVirtualButton.P3.Y - (this.controlGrid.ActualHeight - imageControl.ActualHeight) / 2);
            selectedBorder.Visibility = Visibility.Visible;
        }

        #region Event

        /// <summary>
        /// 控件大小变化的响应事件
        /// </summary>
        private void ConfigControlView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResetVirtualButtonScale();
            ResetConfigTextBlock();
            // Re-runs all three layout steps so regions, labels and disabled-tool borders follow
            // the new image size.
            ResetButtonBorder();
        }

        /// <summary>
        /// 鼠标悬浮事件
        /// </summary>
        private void imageControl_MouseMove(object sender, MouseEventArgs e)
        {
            var vm = this.DataContext as ConfigControlViewModel;

            // Position is taken relative to imageControl, the same space the region corners are
            // measured in.
            double x = e.GetPosition(imageControl).X;
            double y = e.GetPosition(imageControl).Y;

            foreach (var btn in virtualButtons)
            {
                // The loop stops at the first enabled region containing the point; a region that
                // contains it but is disabled counts as a miss, leaving canClick false unless a
                // later region matches.
                if (btn.IsBlockIn(new Point(x, y)) && vm != null && vm.IsToolEnabled(btn.ToolName))
                {
                    selectedVirtualButton = btn;
                    canClick = true;
                    break;
                }
                else
                {
                    canClick = false;
                }
            }

            if (canClick)
            {
                // OverrideCursor applies to the whole application, so every path that leaves a
                // region sets it back to null.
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

        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        private void imageControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (canClick)
            {
                // The cursor override is cleared before the region's action runs.
                Mouse.OverrideCursor = null;
                // Click was assigned in InitVirtualButtons and calls ShowConfigView with the
                // region's ToolName.
                selectedVirtualButton?.Click?.Invoke();
            }
        }

        /// <summary>
        /// 鼠标离开控件时的事件
        /// </summary>
        private void imageControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Clears hover state so a button release after leaving the image does nothing.
            Mouse.OverrideCursor = null;
            canClick = false;
            selectedBorder.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 语言切换事件
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            ResetConfigTextBlock();

            // Labels are repositioned at once, while the combo box refresh is queued on the
            // dispatcher and runs after the current handling; UpdateTarget re-reads each
            // ItemsSource binding so the lists are rebuilt from their sources.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var bindingExpress = this.controlModeCombobox.GetBindingExpression(DevExpress.Xpf.Editors.Settings.LookUpEditSettingsBase.ItemsSourceProperty);
                bindingExpress.UpdateTarget();

                bindingExpress = this.fullClosedModeCombobox.GetBindingExpression(DevExpress.Xpf.Editors.Settings.LookUpEditSettingsBase.ItemsSourceProperty);
                bindingExpress.UpdateTarget();
            }));
        }

        /// <summary>
        /// view绑定的数据上下文改变时的事件
        /// </summary>
        private void ConfigControlView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a ConfigControlViewModel is hooked; both of its events lead to
            // ResetButtonBorder, which reads the current DataContext again.
            var vm = this.DataContext as ConfigControlViewModel;
            if (vm != null)
            {
                vm.ControlModeChanged += new EventHandler(new WeakEventHandler<EventArgs>(Vm_ControlModeChanged).Handler);
                vm.FullClosedModeChanged += new EventHandler(new WeakEventHandler<EventArgs>(Vm_FullClosedModeChanged).Handler);
            }
        }

        /// <summary>
        /// ViewModel的控制模式发生改变时的事件
        /// </summary>
        private void Vm_ControlModeChanged(object sender, EventArgs e)
        {
            ResetButtonBorder();
        }

        /// <summary>
        /// ViewModel的全闭环控制模式发生改变时的事件
        /// </summary>
        private void Vm_FullClosedModeChanged(object sender, EventArgs e)
        {
            ResetButtonBorder();
        }

        #endregion
    }
}
