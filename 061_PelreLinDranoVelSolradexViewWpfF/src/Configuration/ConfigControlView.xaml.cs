/*
 * Turns a fixed diagram image into a clickable map of configuration tools and overlays labels on
 * it. Every position is given in the coordinates of a 2814 by 1560 reference image. Those
 * positions are scaled by the image control's actual size and shifted by half the space left
 * around the image inside controlGrid, which assumes the image is centred there. Mouse moves
 * hit-test the hot spots against the view model's enabled tools and show a hand cursor and an
 * orange frame. Releasing the left button calls ShowConfigView for the hovered tool. Size changes,
 * language changes and mode changes from the view model redo the layout and the covers over
 * disabled tools.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigControlView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigControlView : UserControl
    {
        /// <summary>
        /// Set by each mouse move when the pointer is over an enabled tool and cleared on leave; a
        /// release acts only while this is true.
        /// </summary>
        private bool canClick = false;
        /// <summary>
        /// Reference image size; all button and label points below are in these units and are
        /// divided by it to get ScaleW and ScaleH.
        /// </summary>
        private double imageW = 2814;
        private double imageH = 1560;

        /// <summary>
        /// The tool name here must equal one of the strings tested in ConfigControlViewModel; a
        /// name that matches none is treated as disabled and opens nothing.
        /// </summary>
        private VirtualButton positionCommandButton = new VirtualButton("SolradexConfigPCommandAndFilter", new Point(420, 39), 265, 265);
        private VirtualButton velocityCommandButton = new VirtualButton("SolradexConfigSCommandAndFilter", new Point(961, 39), 265, 265);
        private VirtualButton torqueCommandButton = new VirtualButton("SolradexConfigTCommandAndFilter", new Point(1476, 39), 265, 265);
        private VirtualButton positionControlLoopButton = new VirtualButton("SolradexConfigPositionControlLoop", new Point(704, 540), 265, 265);
        private VirtualButton velocityControlLoopButton = new VirtualButton("SolradexConfigVelocityControlLoop", new Point(1219, 540), 265, 265);
        private VirtualButton torqueControlLoopButton = new VirtualButton("SolradexConfigTorqueControlLoop", new Point(1737, 540), 265, 265);
        private VirtualButton motorSetupButton = new VirtualButton("SolradexConfigMotorSetup", new Point(2108, 523), 278, 286);
        private VirtualButton mechanismButton = new VirtualButton("SolradexConfigMechanism", new Point(2493, 521), 278, 286);
        private VirtualButton encoderFilterButton = new VirtualButton("SolradexConfigEncoderFilter", new Point(1476, 1262), 265, 265);
        /// <summary>
        /// Unlike the others, this spot is 440 units tall rather than 265.
        /// </summary>
        private VirtualButton pulseOutputButton = new VirtualButton("SolradexConfigPulseOutput", new Point(61, 1038), 265, 440);

        /// <summary>
        /// The button found by the last mouse move, used both to place the highlight and to run its
        /// Click.
        /// </summary>
        private VirtualButton selectedVirtualButton;

        /// <summary>
        /// The list order decides hit-test priority, because the mouse-move loop stops at the first
        /// match.
        /// </summary>
        private List<VirtualButton> virtualButtons = new List<VirtualButton>();

        /// <summary>
        /// Orange hover frame; it is collapsed until the pointer is over an enabled tool.
        /// </summary>
        private Border selectedBorder = new Border
        {
            BorderBrush = new SolidColorBrush(Colors.Orange),
            BorderThickness = new Thickness(3),
            Visibility = Visibility.Collapsed
        };

        /// <summary>
        /// Labels in this group set both centring flags; the toggle labels further down leave them
        /// unset.
        /// </summary>
        private ConfigTextBlock positionCmdText = new ConfigTextBlock(new Point(552, 171), "CONFIG_POSITION_COMMAND")
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        private ConfigTextBlock velocityCmdText = new ConfigTextBlock(new Point(1093, 171), "CONFIG_VELOCITY_COMMAND")
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        private ConfigTextBlock torqueCmdText = new ConfigTextBlock(new Point(1608, 171), "CONFIG_TORQUE_COMMAND")
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        /// <summary>
        /// These three reuse the command label keys at a lower row (Y 433) and without the centring
        /// flags.
        /// </summary>
        private ConfigTextBlock positionCmdToggleText = new ConfigTextBlock(new Point(637, 433), "CONFIG_POSITION_COMMAND")
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };
        private ConfigTextBlock velocityCmdToggleText = new ConfigTextBlock(new Point(1189, 433), "CONFIG_VELOCITY_COMMAND")
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };
        private ConfigTextBlock torqueCmdToggleText = new ConfigTextBlock(new Point(1704, 433), "CONFIG_TORQUE_COMMAND")
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };
        private ConfigTextBlock positionControlLoopText = new ConfigTextBlock(new Point(837, 673), "CONFIG_POSITION_CONTROL_LOOP")
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        private ConfigTextBlock velocityControlLoopText = new ConfigTextBlock(new Point(1352, 673), "CONFIG_VELOCITY_CONTROL_LOOP")
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        private ConfigTextBlock torqueControlLoopText = new ConfigTextBlock(new Point(1869, 673), "CONFIG_TORQUE_CONTROL_LOOP")
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        private ConfigTextBlock mechanismText = new ConfigTextBlock(new Point(2632, 753), "CONFIG_MECHANISM")
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        private ConfigTextBlock cn2Text = new ConfigTextBlock(new Point(2270, 935), "CN2")
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };
        private ConfigTextBlock encoderText = new ConfigTextBlock(new Point(2270, 975), "CONFIG_ENCODER")
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };
        private ConfigTextBlock encoderFilterText = new ConfigTextBlock(new Point(1609, 1395), "CONFIG_ENCODER_FILTER")
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        private ConfigTextBlock cn5Text = new ConfigTextBlock(new Point(1100, 1367), "CN5")
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };
        private ConfigTextBlock pulseOutputText = new ConfigTextBlock(new Point(194, 1258), "CONFIG_PULSE_OUTPUT")
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };
        private ConfigTextBlock cn1Text = new ConfigTextBlock(new Point(211, 992), "CN1")
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };

        /// <summary>
        /// Filled in InitConfigTextBlocks and walked on every relayout.
        /// </summary>
        private List<ConfigTextBlock> configTextBlocks = new List<ConfigTextBlock>();

        /// <summary>
        /// Worked example: with an image ActualWidth of 1407, this is 1407 / 2814 = 0.5. Before the
        /// first layout pass ActualWidth is 0, so the scale is 0.
        /// </summary>
        public double ScaleW
        {
            get
            {
                return imageControl.ActualWidth / imageW;
            }
        }

        public double ScaleH
        {
            get
            {
                return imageControl.ActualHeight / imageH;
            }
        }

        public ConfigControlView()
        {
            // This must run first, because the later steps use controlGrid and imageControl, which
            // it creates.
            InitializeComponent();
            InitVirtualButtons();
            // In the constructor the image has not been measured yet, so this stores zero scales;
            // the first SizeChanged sets the real ones.
            ResetVirtualButtonScale();
            InitConfigTextBlocks();
            // Inserting at Count - 1 keeps the grid's last XAML child on top. Because the frame is
            // inserted after the covers and labels, it is drawn above them.
            controlGrid.Children.Insert(controlGrid.Children.Count - 1, selectedBorder);
            this.SizeChanged += ConfigControlView_SizeChanged;
            // The plugin assigns the DataContext only after construction, so the view model's
            // events are hooked from here instead of in the constructor.
            this.DataContextChanged += ConfigControlView_DataContextChanged;
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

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
            foreach (var item in virtualButtons)
            {
                // Each lambda captures its own button and reads DataContext only when clicked, so
                // clicks work after the plugin sets the view model.
                item.Click = new Action(() =>
                {
                    (this.DataContext as ConfigControlViewModel)?.ShowConfigView(item.ToolName);
                });
                // Each button's Border is the cover that ResetButtonBorder shows over disabled
                // tools.
                controlGrid.Children.Insert(controlGrid.Children.Count - 1, item.Border);
            }
        }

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
            foreach (var item in configTextBlocks)
            {
                controlGrid.Children.Insert(controlGrid.Children.Count - 1, item);
            }
            // No view model is set yet during construction, so this call returns without changes;
            // SizeChanged and the mode events redo it later.
            ResetButtonBorder();
        }

        private void ResetVirtualButtonScale()
        {
            foreach (var item in virtualButtons)
            {
                item.ScaleW = ScaleW;
                item.ScaleH = ScaleH;
            }
        }

        /// <summary>
        /// Worked example: with a grid 1600 wide and an image 1407 wide, ScaleW is 0.5 and the
        /// offset is (1600 - 1407) / 2 = 96.5, so cn1Text at X 211 lands at 105.5 + 96.5 = 202.
        /// </summary>
        private void ResetConfigTextBlock()
        {
            var h = imageControl.ActualHeight;
            var w = imageControl.ActualWidth;
            foreach (var item in configTextBlocks)
            {
                var left = item.Point.X * ScaleW + (controlGrid.ActualWidth - w) / 2;
                var top = item.Point.Y * ScaleH + (controlGrid.ActualHeight - h) / 2;
                var p = new Point(left, top);
                // The grid size is passed along with the point for SetMargin to use.
                item.SetMargin(p, new Size(controlGrid.ActualWidth, controlGrid.ActualHeight));
            }
        }

        /// <summary>
        /// This does nothing until a ConfigControlViewModel is the DataContext.
        /// </summary>
        private void ResetButtonBorder()
        {
            ConfigControlViewModel vm = this.DataContext as ConfigControlViewModel;
            if (vm != null)
            {
                foreach (var item in virtualButtons)
                {
                    var border = item.Border;
                    border.Width = item.Width;
                    border.Height = item.Height;
                    // The margins place the border from P1 to P3 in grid coordinates. The right
                    // and bottom margins are the grid size minus P3 minus the same centring offset
                    // that is added on the left and top.
                    border.Margin = new Thickness(item.P1.X + (controlGrid.ActualWidth - imageControl.ActualWidth) / 2, item.P1.Y + (controlGrid.ActualHeight - imageControl.ActualHeight) / 2, controlGrid.ActualWidth - item.P3.X - (controlGrid.ActualWidth - imageControl.ActualWidth) / 2, controlGrid.ActualHeight - item.P3.Y - (controlGrid.ActualHeight - imageControl.ActualHeight) / 2);
                    // The cover is shown over tools the view model reports as disabled and hidden
                    // over enabled ones.
                    border.Visibility = vm.IsToolEnabled(item.ToolName) ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Call this only when selectedVirtualButton is set; the mouse-move handler calls it only
        /// after a match has assigned it.
        /// </summary>
        private void SetSelectedBorder()
        {
            selectedBorder.Width = selectedVirtualButton.Width;
            selectedBorder.Height = selectedVirtualButton.Height;
            selectedBorder.Margin = new Thickness(selectedVirtualButton.P1.X + (controlGrid.ActualWidth - imageControl.ActualWidth) / 2, selectedVirtualButton.P1.Y + (controlGrid.ActualHeight - imageControl.ActualHeight) / 2, controlGrid.ActualWidth - selectedVirtualButton.P3.X - (controlGrid.ActualWidth - imageControl.ActualWidth) / 2, controlGrid.ActualHeight - selectedVirtualButton.P3.Y - (controlGrid.ActualHeight - imageControl.ActualHeight) / 2);
            selectedBorder.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Scales must be refreshed before the labels and covers are repositioned, because both
        /// depend on ScaleW and ScaleH.
        /// </summary>
        private void ConfigControlView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResetVirtualButtonScale();
            ResetConfigTextBlock();
            ResetButtonBorder();
        }

        private void imageControl_MouseMove(object sender, MouseEventArgs e)
        {
            var vm = this.DataContext as ConfigControlViewModel;
            // Positions are taken relative to imageControl, so no grid centring offset is needed
            // for the hit test.
            var x = e.GetPosition(imageControl).X;
            var y = e.GetPosition(imageControl).Y;
            foreach (var item in virtualButtons)
            {
                // Only the first enabled button containing the point is selected. A disabled
                // button under the pointer counts as no match, and canClick stays false for it.
                if (item.IsBlockIn(new Point(x, y)) && vm != null && vm.IsToolEnabled(item.ToolName))
                {
                    selectedVirtualButton = item;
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
                Mouse.OverrideCursor = Cursors.Hand;
                SetSelectedBorder();
            }
            else
            {
                // Passing null removes the override, so the normal cursor comes back.
                Mouse.OverrideCursor = null;
                selectedVirtualButton = null;
                selectedBorder.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The action fires on release, and only if the last mouse move found an enabled tool.
        /// </summary>
        private void imageControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (canClick)
            {
                Mouse.OverrideCursor = null;
                selectedVirtualButton?.Click?.Invoke();
            }
        }

        /// <summary>
        /// This leaves selectedVirtualButton as it was, but clearing canClick stops a later release
        /// from invoking it.
        /// </summary>
        private void imageControl_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
            canClick = false;
            selectedBorder.Visibility = Visibility.Collapsed;
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Translated labels can change width, so they are placed again before anything else.
            ResetConfigTextBlock();
            // BeginInvoke runs the refresh later on the dispatcher. UpdateTarget makes both combo
            // boxes read their ItemsSource binding again.
            Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
            {
                controlModeCombobox.GetBindingExpression(DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings.ItemsSourceProperty).UpdateTarget();
                fullClosedModeCombobox.GetBindingExpression(DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings.ItemsSourceProperty).UpdateTarget();
            });
        }

        /// <summary>
        /// The handlers are attached each time the DataContext becomes a ConfigControlViewModel.
        /// </summary>
        private void ConfigControlView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = this.DataContext as ConfigControlViewModel;
            if (vm != null)
            {
                vm.ControlModeChanged += Vm_ControlModeChanged;
                vm.FullClosedModeChanged += Vm_FullClosedModeChanged;
            }
        }

        /// <summary>
        /// A control mode change can change which tools are enabled, so the covers are recomputed.
        /// </summary>
        private void Vm_ControlModeChanged(object sender, EventArgs e)
        {
            ResetButtonBorder();
        }

        /// <summary>
        /// A full-closed mode change can also change tool availability, so the covers are rebuilt
        /// here too.
        /// </summary>
        private void Vm_FullClosedModeChanged(object sender, EventArgs e)
        {
            ResetButtonBorder();
        }
    }
}
