/*
 * Code-behind for the speed limit configuration page: it places labels over a 543×239 diagram
 * image, shows the maximum motor speed in a read-only editor, and range-checks three speed
 * register editors. The constructor appends the labels to speedLimitGrid, then adds the editor and
 * binds its text to ConfigTool.MaxMotorSpeed on the inherited DataContext. On each resize the
 * labels are rescaled from image coordinates, and the editor gets fixed-size margins offset by
 * half the gap between the grid and the original image size. A language change repositions only
 * the labels. Each register's Validate handler rejects values outside that register's Minimum and
 * Maximum and stores the rejected text in its BufferValue.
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
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// SpeedLimitView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigSpeedLimitView : UserControl
    {
        #region 字段

        /// <summary>
        /// 图片宽度
        /// </summary>
        private double _imageW = 543;

        /// <summary>
        /// 图片高度
        /// </summary>
        private double _imageH = 239;
        
        /// <summary>
        /// 界面编辑器，根据配置显示
        /// </summary>
        private TextEdit _editor;

        /// <summary>
        /// 界面上显示的0.0
        /// </summary>
        private ConfigTextBlock _zeroText = new ConfigTextBlock(new Point(15, 38), "0.0", false) { Foreground = new SolidColorBrush(Colors.Black) };

        /// <summary>
        /// The register labels share one left edge at x = 16 in image pixels and are spaced 49 px
        /// apart vertically (127, 176, 225) in the original drawing.
        /// </summary>
        private ConfigTextBlock _limitRegister1Text = new ConfigTextBlock(new Point(16, 127), "CONFIG_LIMIT_REGISTER1", false) { Foreground = new SolidColorBrush(Colors.Black) };
        private ConfigTextBlock _limitRegister2Text = new ConfigTextBlock(new Point(16, 176), "CONFIG_LIMIT_REGISTER2", false) { Foreground = new SolidColorBrush(Colors.Black) };
        private ConfigTextBlock _limitRegister3Text = new ConfigTextBlock(new Point(16, 225), "CONFIG_LIMIT_REGISTER3", false) { Foreground = new SolidColorBrush(Colors.Black) };
        /// <summary>
        /// Among the labels, only the maximum-speed one is centered on its anchor. It sits just
        /// above the read-only editor, which the resize handler places at x = 413, y = 31 in image
        /// terms.
        /// </summary>
        private ConfigTextBlock _maxMotorSpeedText = new ConfigTextBlock(new Point(457, 17), "CONFIG_MAX_SPEED_MOTOR", false) { Foreground = new SolidColorBrush(Colors.Black), CenterHorizontalAlignment = true, CenterTextAlignment = true };

        /// <summary>
        /// Holds every label in append order. The editor is kept separately in _editor and is not
        /// in this list, so ResetConfigTextBlock never moves it.
        /// </summary>
        private List<ConfigTextBlock> _configTextBlocks = new List<ConfigTextBlock>();

        #endregion

        #region 属性

        /// <summary>
        /// Rendered image width divided by 543. It is 0 until the first layout, which leaves each
        /// label at the horizontal offset alone.
        /// </summary>
        public double ScaleW
        {
            get
            {
                return this.speedLimitImage.ActualWidth / _imageW;
            }
        }

        /// <summary>
        /// Rendered image height divided by 239, computed independently of ScaleW.
        /// </summary>
        public double ScaleH
        {
            get
            {
                return this.speedLimitImage.ActualHeight / _imageH;
            }
        }

        #endregion

        #region 构造

        public ConfigSpeedLimitView()
        {
            InitializeComponent();
            // The labels are appended before InitEditor adds the editor, so the editor is the last
            // child of speedLimitGrid and is drawn above the labels.
            this.InitConfigTextBlocks();
            this.InitEditor();
            // The resize handler keeps the name ConfigPositionControlLoopView_SizeChanged. It
            // positions both the labels and the editor, so neither has a computed position until
            // the first SizeChanged.
            this.SizeChanged += this.ConfigPositionControlLoopView_SizeChanged;

            // Language changes reposition the labels only. The editor's margins depend on the grid
            // size alone and stay as the last resize set them.
            UIFrameworkManager.LanguageManager.LanguageChanged += new EventHandler(new WeakEventHandler<EventArgs>(this.LanguageManager_LanguageChanged).Handler);
        }
        #endregion

        #region 方法

        /// <summary>
        /// 初始化界面的TextBlock
        /// </summary>
        private void InitConfigTextBlocks()
        {
            this._configTextBlocks.Add(_zeroText);
            this._configTextBlocks.Add(_limitRegister1Text);
            this._configTextBlocks.Add(_limitRegister2Text);
            this._configTextBlocks.Add(_limitRegister3Text);
            this._configTextBlocks.Add(_maxMotorSpeedText);

            foreach (ConfigTextBlock c in _configTextBlocks)
            {
                // Appending at Children.Count puts the labels after the XAML children and before
                // the editor that InitEditor adds.
                this.speedLimitGrid.Children.Insert(this.speedLimitGrid.Children.Count, c);
            }
        }

        /// <summary>
        /// 根据页面控件的大小，重设文字的边距
        /// </summary>
        private void ResetConfigTextBlock()
        {
            // Read once per pass. The grid size minus this size, halved, is the gap on each side
            // of a centered image.
            double imageH = this.speedLimitImage.ActualHeight;
            double imageW = this.speedLimitImage.ActualWidth;

            foreach (ConfigTextBlock tb in _configTextBlocks)
            {
                //计算边距
                var w = tb.Point.X * this.ScaleW + (this.speedLimitGrid.ActualWidth - imageW) / 2;
                // Worked example: a 743×339 grid with the image rendered at 543×239 gives scales
                // of 1. The CONFIG_LIMIT_REGISTER2 label at (16, 176) then gets x = 16 + 100 = 116
                // and y = 176 + 50 = 226.
                var h = tb.Point.Y * this.ScaleH + (this.speedLimitGrid.ActualHeight - imageH) / 2;

                Point p = new Point(w, h);
                // SetMargin receives the point and the full current grid size on every pass.
                tb.SetMargin(p, new Size(this.speedLimitGrid.ActualWidth, this.speedLimitGrid.ActualHeight));
            }
        }

        /// <summary>
        /// 初始化编辑器，绑定到ViewModel的最大电机转速
        /// </summary>
        private void InitEditor()
        {
            // The editor is created in code rather than in markup, so the resize handler sets its
            // whole placement and it has no margin before the first SizeChanged.
            _editor = new TextEdit();
            // Read-only, so it only displays the bound speed and has no Validate handler.
            _editor.IsReadOnly = true;
            this.speedLimitGrid.Children.Add(_editor);

            // The binding has no explicit source, so the path ConfigTool.MaxMotorSpeed resolves
            // against the editor's inherited DataContext and is re-evaluated when that DataContext
            // changes.
            Binding binding = new Binding("ConfigTool.MaxMotorSpeed");
            _editor.SetBinding(DevExpress.Xpf.Editors.TextEditBase.TextProperty, binding);
        }

        /// <summary>
        /// 大小发生变化，重设文字的位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigPositionControlLoopView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The labels are rescaled first; the editor below is then placed from the grid size
            // alone.
            this.ResetConfigTextBlock();

            // The editor keeps a fixed 89×24 size and is not multiplied by ScaleW or ScaleH, so
            // unlike the labels it does not shrink or grow with the image.
            _editor.Width = 89;
            _editor.Height = 24;
            // These offsets use the constants _imageW and _imageH, not the rendered size. For a
            // 743×339 grid the half-gaps are 100 and 50, giving left 513, top 81, right 140 and
            // bottom 235.
            _editor.Margin = new Thickness(
                413 + (this.speedLimitGrid.ActualWidth - _imageW) / 2,
                31 + (this.speedLimitGrid.ActualHeight - _imageH) / 2,
                40 + (this.speedLimitGrid.ActualWidth - _imageW) / 2,
                185 + (this.speedLimitGrid.ActualHeight - _imageH) / 2
                );
        }

        /// <summary>
        /// 语言改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Only the labels are repositioned; the editor's text comes from the binding, not from
            // the language.
            this.ResetConfigTextBlock();
        }
        #endregion

        #region Validate
        /// <summary>
        /// Checks the first speed register editor against the bounds of ConfigTool.SpeedRegister1.
        /// The handlers for registers 2 and 3 repeat the same flow.
        /// </summary>
        private void SpeedRegister1TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // If the DataContext is null or of any other type, nothing is checked and the value
            // passes unchanged.
            ConfigSpeedLimitViewModel viewModel = this.DataContext as ConfigSpeedLimitViewModel;
            if (viewModel != null)
            {
                ConfigSpeedLimit configTool = viewModel.ConfigTool as ConfigSpeedLimit;

                double max = configTool.SpeedRegister1.Maximum;
                double min = configTool.SpeedRegister1.Minimum;
                double value = Convert.ToDouble(e.Value);

                // The arguments go value, maximum, minimum. A null or empty result means the value
                // is in range.
                string errorInfo = ValidateService.CheckValueRange(value, max, min);
                if (!string.IsNullOrEmpty(errorInfo))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorInfo;

                    // Only rejected input is copied into BufferValue, as text. Accepted input
                    // leaves it untouched here.
                    configTool.SpeedRegister1.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        /// <summary>
        /// Empty: losing focus neither re-validates the value nor writes BufferValue.
        /// </summary>
        private void SpeedRegister1TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {            
        }

        /// <summary>
        /// Same flow as SpeedRegister1TextEdit_Validate, using the bounds and BufferValue of
        /// SpeedRegister2.
        /// </summary>
        private void SpeedRegister2TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigSpeedLimitViewModel viewModel = this.DataContext as ConfigSpeedLimitViewModel;
            if (viewModel != null)
            {
                ConfigSpeedLimit configTool = viewModel.ConfigTool as ConfigSpeedLimit;

                double max = configTool.SpeedRegister2.Maximum;
                double min = configTool.SpeedRegister2.Minimum;
                double value = Convert.ToDouble(e.Value);

                string errorInfo = ValidateService.CheckValueRange(value, max, min);
                if (!string.IsNullOrEmpty(errorInfo))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorInfo;

                    configTool.SpeedRegister2.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void SpeedRegister2TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Same flow, using the bounds and BufferValue of SpeedRegister3.
        /// </summary>
        private void SpeedRegister3TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigSpeedLimitViewModel viewModel = this.DataContext as ConfigSpeedLimitViewModel;
            if (viewModel != null)
            {
                ConfigSpeedLimit configTool = viewModel.ConfigTool as ConfigSpeedLimit;

                double max = configTool.SpeedRegister3.Maximum;
                double min = configTool.SpeedRegister3.Minimum;
                double value = Convert.ToDouble(e.Value);

                string errorInfo = ValidateService.CheckValueRange(value, max, min);
                if (!string.IsNullOrEmpty(errorInfo))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorInfo;

                    configTool.SpeedRegister3.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void SpeedRegister3TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
