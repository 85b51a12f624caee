/*
 * Draws a torque control loop diagram image with overlay labels and two clickable hot regions, and
 * range-checks the low pass filter entry. The constructor builds the overlay elements with points
 * in the image's native 658×130 space and inserts them into the grid. Resize and language change
 * both re-place the labels by scaling those points to the image's rendered size. Each mouse move
 * hit-tests the pointer against the buttons and stores the hovered button and canClick, which
 * mouse-up and mouse-leave read, so a click acts only on what the last move found. A click asks
 * the view model to open that button's tool view.
 */
using PelreLin.DranoVel.Solradex.Function;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigTorqueControlLoopView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigTorqueControlLoopView : UserControl
    {

        /// <summary>
        /// Native pixel size of the diagram image; the label points given in the constructor are in
        /// this space and get multiplied by ScaleW and ScaleH.
        /// </summary>
        double imageW = 658;
        double imageH = 130;
        /// <summary>
        /// Ratio of rendered to native width, e.g. an image drawn 329 wide gives 0.5; before the
        /// first layout ActualWidth is 0, so the scale is 0.
        /// </summary>
        public double ScaleW
        {
            get { return torqueControlLoopImage.ActualWidth / imageW; }
        }
        public double ScaleH
        {
            get { return torqueControlLoopImage.ActualHeight / imageH; }
        }

        /// <summary>
        /// Set by each mouse move: true only while the pointer is over an enabled button, and read
        /// by mouse-up to decide whether to run a click.
        /// </summary>
        bool canClick;

        VirtualButton NotchFilterButton;
        VirtualButton torqueLimitButton;

        /// <summary>
        /// The button found by the last successful hit test; a move that finds none sets it back to
        /// null.
        /// </summary>
        VirtualButton selectedVirtualButton;

        private List<VirtualButton> virtualButtons;

        ConfigTextBlock currentCommandText;
        ConfigTextBlock torqueLowPassFilterText;
        ConfigTextBlock notichFileterText;
        ConfigTextBlock torqueLimitText;
        ConfigTextBlock controlLoopText;
        ConfigTextBlock currentFeedbackText;
        ConfigTextBlock voltageCommandText;
        private List<ConfigTextBlock> configTextBlocks;

        Border selectedBorder;

        public ConfigTorqueControlLoopView()
        {
            NotchFilterButton = new VirtualButton("SolradexConfigNotchFilter", new Point(206, 18), 70, 42, 1, 1);
            torqueLimitButton = new VirtualButton("SolradexConfigTorqueLimit", new Point(334, 18), 70, 42, 1, 1);
            virtualButtons = new List<VirtualButton>();

            currentCommandText = new ConfigTextBlock(new Point(16, 20), "CONFIG_CURRENT_COMMAND", true)
            {
                Foreground = new SolidColorBrush(Colors.Black)
            };

            torqueLowPassFilterText = new ConfigTextBlock(new Point(116, 68), "CONFIG_LOW_PASS_FILTER", false)
            {
                Foreground = new SolidColorBrush(Colors.Black),
                CenterTextAlignment = true,
                CenterHorizontalAlignment = true
            };
            notichFileterText = new ConfigTextBlock(new Point(240, 68), "CONFIG_NOTCH_FILTER", false)
            {
                Foreground = new SolidColorBrush(Colors.Black),
                CenterTextAlignment = true,
                CenterHorizontalAlignment = true
            };
            torqueLimitText = new ConfigTextBlock(new Point(369, 68), "CONFIG_TORQUE_LIMIT", false)
            {
                Foreground = new SolidColorBrush(Colors.Black),
                CenterTextAlignment = true,
                CenterHorizontalAlignment = true
            };
            controlLoopText = new ConfigTextBlock(new Point(540, 68), "CONFIG_CONTROL_LOOP", false)
            {
                Foreground = new SolidColorBrush(Colors.Black),
                CenterTextAlignment = true,
                CenterHorizontalAlignment = true
            };
            currentFeedbackText = new ConfigTextBlock(new Point(524, 113), "CONFIG_CURRENT_FEEDBACK", false)
            {
                Foreground = new SolidColorBrush(Colors.Black)
            };
            voltageCommandText = new ConfigTextBlock(new Point(584, 25), "CONFIG_VOLTAGE_COMMAND", false)
            {
                Foreground = new SolidColorBrush(Colors.Black)
            };

            configTextBlocks = new List<ConfigTextBlock>();
            // Orange outline drawn around the hovered button; it starts hidden and
            // SetSelectedBorder moves and shows it.
            selectedBorder = new Border()
            {
                BorderBrush = new SolidColorBrush(Colors.Orange),
                BorderThickness = new Thickness(3),
                Visibility = Visibility.Hidden
            };
            // InitializeComponent must run first because the init methods insert into
            // torqueControlLoopGrid, which it creates.
            InitializeComponent();
            InitVirtualButtons();
            InitConfigTextBlocks();

            // Inserting at Count - 1 places each element just before the grid's last existing
            // child, so that child stays last and is drawn above them; this needs the grid to
            // already hold at least one child. The border goes in after the buttons and labels, so
            // it draws over them.
            torqueControlLoopGrid.Children.Insert(torqueControlLoopGrid.Children.Count - 1, selectedBorder);
            SizeChanged += ConfigPositionControlLoopView_SizeChanged;
            // A language change re-runs the same label layout as a resize.
            UIFrameworkManager.LanguageManager.LanguageChanged += new EventHandler(new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler);
        }

        private void InitVirtualButtons()
        {
            virtualButtons.Add(NotchFilterButton);
            virtualButtons.Add(torqueLimitButton);
            foreach (VirtualButton btn in virtualButtons)
            {
                // foreach gives each iteration its own btn, so each lambda opens its own button's
                // tool; if the DataContext is not a ConfigTorqueControlLoopViewModel the click
                // does nothing.
                btn.Click = () =>
                {
                    (DataContext as ConfigTorqueControlLoopViewModel)?.ShowConfigView(btn.ToolName);
                };
                torqueControlLoopGrid.Children.Insert(torqueControlLoopGrid.Children.Count - 1, btn.Border);
            }
        }

        private void InitConfigTextBlocks()
        {
            configTextBlocks.Add(currentCommandText);
            configTextBlocks.Add(torqueLowPassFilterText);
            configTextBlocks.Add(notichFileterText);
            configTextBlocks.Add(torqueLimitText);
            configTextBlocks.Add(controlLoopText);
            configTextBlocks.Add(currentFeedbackText);
            configTextBlocks.Add(voltageCommandText);
            foreach (ConfigTextBlock block in configTextBlocks)
            {
                torqueControlLoopGrid.Children.Insert(torqueControlLoopGrid.Children.Count - 1, block);
            }
        }

        /// <summary>
        /// Maps each label's native point into grid coordinates by scaling it to the rendered image
        /// and then adding half the spare grid space, which treats the image as centred. Example:
        /// an image drawn 329×65 (scale 0.5) in a 429×165 grid turns point (240, 68) into (120 +
        /// 50, 34 + 50) = (170, 84).
        /// </summary>
        private void ResetConfigTextBlock()
        {
            double imgH = torqueControlLoopImage.ActualHeight;
            double imgW = torqueControlLoopImage.ActualWidth;
            foreach (ConfigTextBlock block in configTextBlocks)
            {
                double inOutX = block.Point.X * ScaleW + (torqueControlLoopGrid.ActualWidth - imgW) / 2;
                double inOutY = block.Point.Y * ScaleH + (torqueControlLoopGrid.ActualHeight - imgH) / 2;
                Point point = new Point(inOutX, inOutY);
                block.SetMargin(point, new Size(torqueControlLoopGrid.ActualWidth, torqueControlLoopGrid.ActualHeight));
            }
        }

        /// <summary>
        /// Sizes the outline from the button and offsets P1 and P3 by half the space between grid
        /// and image, with the right and bottom margins measured back from the grid edges. Callers
        /// must set selectedVirtualButton first.
        /// </summary>
        private void SetSelectedBorder()
        {
            selectedBorder.Width = selectedVirtualButton.Width;
            selectedBorder.Height = selectedVirtualButton.Height;
            selectedBorder.Margin = new Thickness(
                selectedVirtualButton.P1.X + (torqueControlLoopGrid.ActualWidth - torqueControlLoopImage.ActualWidth) / 2,
                selectedVirtualButton.P1.Y + (torqueControlLoopGrid.ActualHeight - torqueControlLoopImage.ActualHeight) / 2,
                torqueControlLoopGrid.ActualWidth - selectedVirtualButton.P3.X - (torqueControlLoopGrid.ActualWidth - torqueControlLoopImage.ActualWidth) / 2,
                torqueControlLoopGrid.ActualHeight - selectedVirtualButton.P3.Y - (torqueControlLoopGrid.ActualHeight - torqueControlLoopImage.ActualHeight) / 2
            );
            selectedBorder.Visibility = Visibility.Visible;
        }

        private void ConfigPositionControlLoopView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResetConfigTextBlock();
        }

        private void LanguageManager_LanguageChanged(object sender, System.EventArgs e)
        {
            ResetConfigTextBlock();
        }

        /// <summary>
        /// Checks the entered low pass filter value against bounds on the view model's config tool;
        /// CheckValueRange takes max before min, and a non-empty message means failure. A failing
        /// value is marked invalid at Information level and its text is copied into BufferValue. A
        /// passing value leaves e unchanged, and a null value converts to 0 before the check.
        /// </summary>
        private void LowPassFilterTextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            ConfigTorqueControlLoopViewModel vm = DataContext as ConfigTorqueControlLoopViewModel;
            if (vm != null)
            {
                ConfigTorqueControlLoop configTool = vm.ConfigTool as ConfigTorqueControlLoop;
                double max = configTool.LowPassFilter.Maximum;
                double min = configTool.LowPassFilter.Minimum;
                string message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), max, min);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information;
                    e.ErrorContent = message;
                    configTool.LowPassFilter.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void LowPassFilterTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Hit-testing uses coordinates relative to the image, scaled back to its native size. The first enabled button under the
        /// pointer wins, and break keeps canClick true. Disabled tools are never highlighted.
        /// </summary>
        private void torqueControlLoopImage_MouseMove(object sender, MouseEventArgs e)
        {
            // Dividing by the scales turns the pointer position into native image coordinates,
            // which IsBlockIn receives; e.g. (120, 20) on an image drawn at half size becomes
            // (240, 40).
            ConfigTorqueControlLoopViewModel vm = DataContext as ConfigTorqueControlLoopViewModel;
            double x1 = e.GetPosition(torqueControlLoopImage).X / ScaleW;
            double y1 = e.GetPosition(torqueControlLoopImage).Y / ScaleH;
            foreach (VirtualButton btn in virtualButtons)
            {
                if (btn.IsBlockIn(new Point(x1, y1)) && vm != null && vm.IsToolEnabled(btn.ToolName))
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
            // Outside any enabled button the cursor override and selection are cleared, so a later
            // mouse-up does nothing.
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

        private void torqueControlLoopImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (canClick)
            {
                // Clears the hand cursor set during hover before running the button's Click.
                Mouse.OverrideCursor = null;
                selectedVirtualButton?.Click?.Invoke();
            }
        }

        private void torqueControlLoopImage_MouseLeave(object sender, MouseEventArgs e)
        {
            // Clearing canClick here means a release after leaving the image runs no click, even
            // though selectedVirtualButton keeps its value.
            Mouse.OverrideCursor = null;
            canClick = false;
            selectedBorder.Visibility = Visibility.Hidden;
        }
    }
}
