/*
 * Code-behind for a speed limit diagram. Five labels are overlaid on the diagram image at
 * positions scaled from its 543 x 239 design size. A read-only editor shows
 * ConfigTool.MaxMotorSpeed from the DataContext, and three speed register editors are checked
 * against their configured ranges. A resize re-places both the labels and the editor, while a
 * language change re-places only the labels. Each validation handler reads its bounds from one
 * ConfigSpeedLimit parameter, rejects out-of-range input with the ValidateService message and
 * stores the rejected text in that parameter's BufferValue.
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
    /// ConfigSpeedLimitView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigSpeedLimitView : UserControl
    {
        /// <summary>
        /// Design size of the diagram; label points and the editor's fixed margins are expressed in
        /// these units.
        /// </summary>
        private double imageW = 543;

        private double imageH = 239;

        /// <summary>
        /// Ratio of rendered to design width, which is 0 until the image has been laid out.
        /// </summary>
        public double ScaleW
        {
            get { return speedLimitImage.ActualWidth / imageW; }
        }

        public double ScaleH
        {
            get { return speedLimitImage.ActualHeight / imageH; }
        }

        /// <summary>
        /// Points are in design units. The three register labels share X = 16 and are spaced 49
        /// units apart vertically; only maxMotorSpeedText sets the centering flags.
        /// </summary>
        private ConfigTextBlock zeroText = new ConfigTextBlock(new Point(15, 38), "0.0", false)
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };

        private ConfigTextBlock limitRegister1Text = new ConfigTextBlock(new Point(16, 127), "CONFIG_LIMIT_REGISTER1", false)
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };

        private ConfigTextBlock limitRegister2Text = new ConfigTextBlock(new Point(16, 176), "CONFIG_LIMIT_REGISTER2", false)
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };

        private ConfigTextBlock limitRegister3Text = new ConfigTextBlock(new Point(16, 225), "CONFIG_LIMIT_REGISTER3", false)
        {
            Foreground = new SolidColorBrush(Colors.Black)
        };

        private ConfigTextBlock maxMotorSpeedText = new ConfigTextBlock(new Point(457, 17), "CONFIG_MAX_SPEED_MOTOR", false)
        {
            Foreground = new SolidColorBrush(Colors.Black),
            CenterHorizontalAlignment = true,
            CenterTextAlignment = true
        };


        /// <summary>
        /// Created in code by InitEditor rather than declared in XAML; the size handler sets its
        /// size and position.
        /// </summary>
        private DevExpress.Xpf.Editors.TextEdit editor;

        private List<ConfigTextBlock> configTextBlocks = new List<ConfigTextBlock>();

        public ConfigSpeedLimitView()
        {
            // InitializeComponent runs first because speedLimitGrid and speedLimitImage come from
            // it. Labels are added before the editor, so the editor is the last child and draws
            // above them.
            InitializeComponent();
            this.InitConfigTextBlocks();
            this.InitEditor();
            this.SizeChanged += new SizeChangedEventHandler(this.ConfigPositionControlLoopView_SizeChanged);
            UIFrameworkManager.LanguageManager.LanguageChanged += new EventHandler(new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler);
        }

        private void InitConfigTextBlocks()
        {
            this.configTextBlocks.Add(this.zeroText);
            this.configTextBlocks.Add(this.limitRegister1Text);
            this.configTextBlocks.Add(this.limitRegister2Text);
            this.configTextBlocks.Add(this.limitRegister3Text);
            this.configTextBlocks.Add(this.maxMotorSpeedText);

            foreach (ConfigTextBlock parameter in this.configTextBlocks)
            {
                // Appending places the labels after the children declared in XAML, so they draw
                // above the image.
                this.speedLimitGrid.Children.Insert(this.speedLimitGrid.Children.Count, parameter);
            }
        }

        /// <summary>
        /// Uses the same mapping as the position loop view: the design point times the image scale,
        /// plus half the grid space left around the rendered image.
        /// </summary>
        private void ResetConfigTextBlock()
        {
            var imageHeight = this.speedLimitImage.ActualHeight;
            var imageWidth = this.speedLimitImage.ActualWidth;

            foreach (ConfigTextBlock parameter in this.configTextBlocks)
            {
                var X = parameter.Point.X * ScaleW + (this.speedLimitGrid.ActualWidth - imageWidth) / 2;
                var Y = parameter.Point.Y * ScaleH + (this.speedLimitGrid.ActualHeight - imageHeight) / 2;
                var point = new Point(X, Y);
                parameter.SetMargin(point, new Size(this.speedLimitGrid.ActualWidth, this.speedLimitGrid.ActualHeight));
            }
        }



        private void InitEditor()
        {
            // Read-only, so it only displays the value. The binding has no explicit source, so its
            // path resolves against the inherited DataContext through ConfigTool.
            editor = new DevExpress.Xpf.Editors.TextEdit();
            editor.IsReadOnly = true;
            this.speedLimitGrid.Children.Add(editor);

            System.Windows.Data.Binding bindElec = new System.Windows.Data.Binding("ConfigTool.MaxMotorSpeed");
            editor.SetBinding(DevExpress.Xpf.Editors.TextEditBase.TextProperty, bindElec);
        }


        /// <summary>
        /// Handles resizing for this view despite its name. Besides re-placing the labels, it fixes
        /// the editor at 89 x 24 and takes its margin from imageW and imageH, the design size, not
        /// the rendered image size. The editor is therefore centred with the image but not scaled
        /// with it. Example: in a 743 x 339 grid the offsets are 100 and 50, giving margins of 513,
        /// 81, 140 and 235.
        /// </summary>
        private void ConfigPositionControlLoopView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.ResetConfigTextBlock();

            this.editor.Width = 89;
            this.editor.Height = 24;

            // In design units, left + width + right = 413 + 89 + 40 = 542 and top + height +
            // bottom = 31 + 24 + 185 = 240, roughly the 543 x 239 design area.
            Thickness thickness = new Thickness(413 + (speedLimitGrid.ActualWidth - imageW) / 2,
                                               31 + (speedLimitGrid.ActualHeight - imageH) / 2,
                                               40 + (speedLimitGrid.ActualWidth - imageW) / 2,
                                               185 + (speedLimitGrid.ActualHeight - imageH) / 2
                                               );
            editor.Margin = thickness;
        }

        /// <summary>
        /// Only the labels are re-placed on a language change; the editor keeps its last margin.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            this.ResetConfigTextBlock();
        }

        private void SpeedRegister1TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Validates speed register 1. If the DataContext is not a ConfigSpeedLimitViewModel,
            // the event is left untouched. ConfigTool is expected to be a ConfigSpeedLimit.
            if (DataContext is ConfigSpeedLimitViewModel viewModel)
            {
                var config = viewModel.ConfigTool as ConfigSpeedLimit;

                var maxValue = config.SpeedRegister1.Maximum;
                var minValue = config.SpeedRegister1.Minimum;

                // Null input converts to 0 before the check. A null or empty message means the
                // value is in range, and the maximum is passed before the minimum.
                var message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minValue);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = message;

                    // Rejected input is kept as text in BufferValue; accepted input is not written
                    // here.
                    config.SpeedRegister1.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void SpeedRegister1TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        // 速度设置2
        private void SpeedRegister2TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Same check for speed register 2, using SpeedRegister2's bounds and buffer.
            if (DataContext is ConfigSpeedLimitViewModel viewModel)
            {
                var config = viewModel.ConfigTool as ConfigSpeedLimit;

                var maxValue = config.SpeedRegister2.Maximum;
                var minValue = config.SpeedRegister2.Minimum;

                var message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minValue);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = message;

                    config.SpeedRegister2.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void SpeedRegister2TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        // 速度设置3
        private void SpeedRegister3TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Same check for speed register 3, using SpeedRegister3's bounds and buffer.
            if (DataContext is ConfigSpeedLimitViewModel viewModel)
            {
                var config = viewModel.ConfigTool as ConfigSpeedLimit;

                var maxValue = config.SpeedRegister3.Maximum;
                var minValue = config.SpeedRegister3.Minimum;

                var message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minValue);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = message;

                    config.SpeedRegister3.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void SpeedRegister3TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

    }
}
