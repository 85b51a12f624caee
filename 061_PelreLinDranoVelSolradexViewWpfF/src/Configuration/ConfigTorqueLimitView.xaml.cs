/*
 * Shows a torque limit diagram image with overlay labels and a read-only editor that displays the
 * config tool's maximum motor current. The constructor builds labels with points in the image's
 * native 543×238 space and adds them and then the editor to the grid. It also hooks resize and
 * language change so the labels are re-placed by scaling those points to the image's rendered
 * size. Resizing also resets the editor's fixed size and margin. Three validation handlers
 * range-check the torque register entries against bounds held by the view model's config tool, and
 * copy the entered text into the register's BufferValue when a value fails.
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
    /// ConfigTorqueLimitView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigTorqueLimitView : UserControl
    {
        /// <summary>
        /// Created in code by InitEditor rather than in markup; only the resize handler sets its
        /// size and position.
        /// </summary>
        private DevExpress.Xpf.Editors.TextEdit editor;

        /// <summary>
        /// Native size of the diagram image; label points are in this space and scaled by ScaleW
        /// and ScaleH, while the editor margin uses these two values directly.
        /// </summary>
        double imageW = 543;
        double imageH = 238;
        /// <summary>
        /// Rendered-to-native width ratio; it is 0 until the image has been laid out.
        /// </summary>
        public double ScaleW
        {
            get { return torqueLimitImage.ActualWidth / imageW; }
        }
        public double ScaleH
        {
            get { return torqueLimitImage.ActualHeight / imageH; }
        }
        ConfigTextBlock zeroText;
        ConfigTextBlock limitRegister1Text;
        ConfigTextBlock limitRegister2Text;
        ConfigTextBlock limitRegister3Text;
        ConfigTextBlock maxMotorTorqueText;
        private List<ConfigTextBlock> configTextBlocks;

        public ConfigTorqueLimitView()
        {
            zeroText = new ConfigTextBlock(new Point(15, 38), "0.0", false)
            {
                Foreground = new SolidColorBrush(Colors.Black)
            };
            limitRegister1Text = new ConfigTextBlock(new Point(16, 127), "CONFIG_LIMIT_REGISTER1", false)
            {
                Foreground = new SolidColorBrush(Colors.Black)
            };
            limitRegister2Text = new ConfigTextBlock(new Point(16, 176), "CONFIG_LIMIT_REGISTER2", false)
            {
                Foreground = new SolidColorBrush(Colors.Black)
            };
            limitRegister3Text = new ConfigTextBlock(new Point(16, 225), "CONFIG_LIMIT_REGISTER3", false)
            {
                Foreground = new SolidColorBrush(Colors.Black)
            };
            maxMotorTorqueText = new ConfigTextBlock(new Point(457, 17), "CONFIG_MAX_CURRENT_MOTOR", false)
            {
                Foreground = new SolidColorBrush(Colors.Black),
                CenterTextAlignment = true,
                CenterHorizontalAlignment = true
            };
            configTextBlocks = new List<ConfigTextBlock>();
            // InitializeComponent creates torqueLimitGrid, so it must run before the labels and
            // the editor are added.
            InitializeComponent();
            InitConfigTextBlocks();
            InitEditor();
            SizeChanged += ConfigPositionControlLoopView_SizeChanged;
            UIFrameworkManager.LanguageManager.LanguageChanged += new EventHandler(new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler);
        }

        private void InitConfigTextBlocks()
        {
            configTextBlocks.Add(zeroText);
            configTextBlocks.Add(limitRegister1Text);
            configTextBlocks.Add(limitRegister2Text);
            configTextBlocks.Add(limitRegister3Text);
            configTextBlocks.Add(maxMotorTorqueText);
            foreach (ConfigTextBlock block in configTextBlocks)
            {
                // Inserting at Count appends, so each label ends up after every child already in
                // the grid and is drawn above them.
                torqueLimitGrid.Children.Insert(torqueLimitGrid.Children.Count, block);
            }
        }

        /// <summary>
        /// Scales each native point to the rendered image and adds half the spare grid space.
        /// Example: an image at 271.5×119 (scale 0.5) in a 371.5×219 grid turns point (16, 127)
        /// into (8 + 50, 63.5 + 50) = (58, 113.5).
        /// </summary>
        private void ResetConfigTextBlock()
        {
            double imgH = torqueLimitImage.ActualHeight;
            double imgW = torqueLimitImage.ActualWidth;
            foreach (ConfigTextBlock block in configTextBlocks)
            {
                double inOutX = block.Point.X * ScaleW + (torqueLimitGrid.ActualWidth - imgW) / 2;
                double inOutY = block.Point.Y * ScaleH + (torqueLimitGrid.ActualHeight - imgH) / 2;
                Point point = new Point(inOutX, inOutY);
                block.SetMargin(point, new Size(torqueLimitGrid.ActualWidth, torqueLimitGrid.ActualHeight));
            }
        }

        private void InitEditor()
        {
            editor = new DevExpress.Xpf.Editors.TextEdit();
            editor.IsReadOnly = true;
            torqueLimitGrid.Children.Add(editor);
            // A binding with no Source resolves against the DataContext, so the editor shows the
            // view model's ConfigTool.MaxMotorCurrent, and IsReadOnly stops the user from editing
            // it.
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding("ConfigTool.MaxMotorCurrent");
            editor.SetBinding(DevExpress.Xpf.Editors.TextEditBase.TextProperty, binding);
        }

        private void ConfigPositionControlLoopView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResetConfigTextBlock();
            // The editor stays 89×24 at any scale; its margin adds half the difference between the
            // grid and the native image size to fixed offsets. Example: a 643×338 grid gives 50
            // each way, so the margins are 463, 81, 90 and 235.
            editor.Width = 89;
            editor.Height = 24;
            editor.Margin = new Thickness(
                413 + (torqueLimitGrid.ActualWidth - imageW) / 2, 31 + (torqueLimitGrid.ActualHeight - imageH) / 2,
                40 + (torqueLimitGrid.ActualWidth - imageW) / 2, 185 + (torqueLimitGrid.ActualHeight - imageH) / 2);
        }

        /// <summary>
        /// Only the labels are re-placed on a language change; the editor keeps the margin from the
        /// last resize.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, System.EventArgs e)
        {
            ResetConfigTextBlock();
        }

        /// <summary>
        /// Checks the register 1 entry against TorqueRegister1's bounds; CheckValueRange takes max
        /// before min and returns a non-empty message on failure. A failing value is marked invalid
        /// at Information level and its text is copied into BufferValue. A passing value leaves e
        /// unchanged, and a null value converts to 0.
        /// </summary>
        private void TorqueRegister1TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            ConfigTorqueLimitViewModel vm = DataContext as ConfigTorqueLimitViewModel;
            if (vm != null)
            {
                ConfigTorqueLimit configTool = vm.ConfigTool as ConfigTorqueLimit;
                double max = configTool.TorqueRegister1.Maximum;
                double min = configTool.TorqueRegister1.Minimum;
                string message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), max, min);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information;
                    e.ErrorContent = message;
                    configTool.TorqueRegister1.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TorqueRegister1TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Same check as register 1, with bounds and BufferValue taken from TorqueRegister2.
        /// </summary>
        private void TorqueRegister2TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            ConfigTorqueLimitViewModel vm = DataContext as ConfigTorqueLimitViewModel;
            if (vm != null)
            {
                ConfigTorqueLimit configTool = vm.ConfigTool as ConfigTorqueLimit;
                double max = configTool.TorqueRegister2.Maximum;
                double min = configTool.TorqueRegister2.Minimum;
                string message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), max, min);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information;
                    e.ErrorContent = message;
                    configTool.TorqueRegister2.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TorqueRegister2TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Same check again, using TorqueRegister3's bounds and BufferValue.
        /// </summary>
        private void TorqueRegister3TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            ConfigTorqueLimitViewModel vm = DataContext as ConfigTorqueLimitViewModel;
            if (vm != null)
            {
                ConfigTorqueLimit configTool = vm.ConfigTool as ConfigTorqueLimit;
                double max = configTool.TorqueRegister3.Maximum;
                double min = configTool.TorqueRegister3.Minimum;
                string message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), max, min);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information;
                    e.ErrorContent = message;
                    configTool.TorqueRegister3.BufferValue = Convert.ToString(e.Value);
                }
            }
        }
        private void TorqueRegister3TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
    }
}
