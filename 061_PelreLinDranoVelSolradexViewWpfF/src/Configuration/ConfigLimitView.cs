/*
 * Code-behind for a WPF user control that range-checks three numeric DevExpress editors: forward
 * software limit, reverse software limit and maximum speed. Each Validate handler gets the
 * ConfigLimit from the ConfigLimitViewModel in DataContext and reads that setting's Minimum and
 * Maximum. It passes the typed value to ValidateService.CheckValueRange. A non-empty result marks
 * the edit invalid with a critical error and stores the rejected text in the setting's
 * BufferValue. While DataContext is not a ConfigLimitViewModel, no check runs and every value is
 * accepted.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigLimitView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigLimitView : UserControl
    {
        public ConfigLimitView()
        {
            InitializeComponent();
        }

        #region 正向软件极限输入框
        /// <summary>
        /// 正向软件限值正向极限数输入框数值验证
        /// </summary>
        private void ForwardSwLimitTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // 判断控件数据
            if (!(this.DataContext is ConfigLimitViewModel viewModel))
                return;

            // 数据源
            ConfigLimit configLimit = viewModel.ConfigTool as ConfigLimit;
            // Each handler reads its bounds from the current ConfigLimit on every validation, so a
            // change to Minimum or Maximum applies to the next edit without rebinding.
            double maxLimit = configLimit.ForwardSwLimit.Maximum, minLimit = configLimit.ForwardSwLimit.Minimum;
            double value = Convert.ToDouble(e.Value);
            // The arguments go value, then maximum, then minimum. Only whether the returned text
            // is empty decides validity, and that text is shown as the error content.
            string errorInfo = ValidateService.CheckValueRange(value, maxLimit, minLimit);

            // 验证错误
            if (!string.IsNullOrEmpty(errorInfo))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = errorInfo;
                // BufferValue is written only on failure and keeps the rejected input as text. A
                // value that passes leaves BufferValue as it was.
                configLimit.ForwardSwLimit.BufferValue = Convert.ToString(e.Value);
            }
        }
        private void ForwardSwLimitTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region 反向软件极限输入框
        /// <summary>
        /// 反向软件限值反向极限数输入框数值验证
        /// </summary>
        private void ReverseSwLimitTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // 判断控件数据
            if (!(this.DataContext is ConfigLimitViewModel viewModel))
                return;

            // 数据源
            ConfigLimit configLimit = viewModel.ConfigTool as ConfigLimit;
            // Same check as the forward limit, but against ReverseSwLimit's own Minimum and
            // Maximum. On failure the rejected text goes to ReverseSwLimit.BufferValue.
            double maxLimit = configLimit.ReverseSwLimit.Maximum, minLimit = configLimit.ReverseSwLimit.Minimum;
            double value = Convert.ToDouble(e.Value);
            string errorInfo = ValidateService.CheckValueRange(value, maxLimit, minLimit);

            // 验证错误
            if (!string.IsNullOrEmpty(errorInfo))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = errorInfo;
                configLimit.ReverseSwLimit.BufferValue = Convert.ToString(e.Value);
            }
        }
        private void ReverseSwLimitTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region 最大速度限制
        // 最大速度限制输入框
        private void MaxSpeedLimitTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // 判断控件数据
            if (!(this.DataContext is ConfigLimitViewModel viewModel))
                return;

            // 数据源
            ConfigLimit configLimit = viewModel.ConfigTool as ConfigLimit;
            // Same pattern again, bounded by MaxSpeedLimit. The rejected text is kept in
            // MaxSpeedLimit.BufferValue.
            double maxLimit = configLimit.MaxSpeedLimit.Maximum, minLimit = configLimit.MaxSpeedLimit.Minimum;
            double value = Convert.ToDouble(e.Value);
            string errorInfo = ValidateService.CheckValueRange(value, maxLimit, minLimit);

            // 验证错误
            if (!string.IsNullOrEmpty(errorInfo))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = errorInfo;
                configLimit.MaxSpeedLimit.BufferValue = Convert.ToString(e.Value);
            }
        }
        private void MaxSpeedLimitTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        #endregion
    }
}
