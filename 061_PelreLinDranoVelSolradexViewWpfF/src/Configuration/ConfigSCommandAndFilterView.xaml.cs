/*
 * Supplies the editing view for a ConfigSCommandAndFilter object.
 * ConfigSCommandAndFilterViewPlugin picks that object out of its arguments, wraps it in
 * ConfigSCommandAndFilterViewModel and sets the result as DataContext of a new
 * ConfigSCommandAndFilterView. Five Validate handlers, for SpeedRegister1 to SpeedRegister3,
 * LowPassFilter and MovingFilter, each read the config back through ConfigTool and check the typed
 * number against that field's Minimum and Maximum. A rejected entry marks the editor invalid with
 * a critical error and keeps the typed text in the field's BufferValue. Besides the config, the
 * view model only sets Key and DeviceInfo.
 */
namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    using PelreLin.DranoVel.Solradex.Function.Configuration;
    using PelreLin.DranoVel.Solradex.Plugin;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using DevExpress.Xpf.Editors;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public partial class ConfigSCommandAndFilterView : UserControl
    {
        public ConfigSCommandAndFilterView()
        {
            this.InitializeComponent();
        }

        private void SpeedRegister1TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // If DataContext is not this view model, the handler returns without touching e, so
            // the editor's own result stands.
            var viewModel = this.DataContext as ConfigSCommandAndFilterViewModel;
            if (viewModel != null)
            {
                // ConfigTool returns the config this view model was built with, so the cast back
                // to ConfigSCommandAndFilter matches whenever the plugin built the view.
                var configTool = viewModel.ConfigTool as ConfigSCommandAndFilter;
                var maxValue = configTool.SpeedRegister1.Maximum;
                var minVlaue = configTool.SpeedRegister1.Minimum;
                string res = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minVlaue);
                if (!string.IsNullOrEmpty(res))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = res;
                    // BufferValue is written only on rejection, with the raw value converted to
                    // text; accepted values leave it unchanged.
                    configTool.SpeedRegister1.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void SpeedRegister1TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void SpeedRegister2TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var viewModel = this.DataContext as ConfigSCommandAndFilterViewModel;
            if (viewModel != null)
            {
                var configTool = viewModel.ConfigTool as ConfigSCommandAndFilter;
                var maxValue = configTool.SpeedRegister2.Maximum;
                var minVlaue = configTool.SpeedRegister2.Minimum;
                // Same pattern as SpeedRegister1, using SpeedRegister2's limits and buffer.
                string res = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minVlaue);
                if (!string.IsNullOrEmpty(res))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = res;
                    configTool.SpeedRegister2.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void SpeedRegister2TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void SpeedRegister3TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var viewModel = this.DataContext as ConfigSCommandAndFilterViewModel;
            if (viewModel != null)
            {
                var configTool = viewModel.ConfigTool as ConfigSCommandAndFilter;
                var maxValue = configTool.SpeedRegister3.Maximum;
                var minVlaue = configTool.SpeedRegister3.Minimum;
                // Same pattern again, using SpeedRegister3's limits and buffer.
                string res = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minVlaue);
                if (!string.IsNullOrEmpty(res))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = res;
                    configTool.SpeedRegister3.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void SpeedRegister3TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void LowPassFilterTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var viewModel = this.DataContext as ConfigSCommandAndFilterViewModel;
            if (viewModel != null)
            {
                var configTool = viewModel.ConfigTool as ConfigSCommandAndFilter;
                var maxValue = configTool.LowPassFilter.Maximum;
                var minVlaue = configTool.LowPassFilter.Minimum;
                // Same pattern, using LowPassFilter's limits and buffer.
                string res = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minVlaue);
                if (!string.IsNullOrEmpty(res))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = res;
                    configTool.LowPassFilter.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void LowPassFilterTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void MovingFilterTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var viewModel = this.DataContext as ConfigSCommandAndFilterViewModel;
            if (viewModel != null)
            {
                var configTool = viewModel.ConfigTool as ConfigSCommandAndFilter;
                var maxValue = configTool.MovingFilter.Maximum;
                var minVlaue = configTool.MovingFilter.Minimum;
                // Same pattern, using MovingFilter's limits and buffer.
                string res = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minVlaue);
                if (!string.IsNullOrEmpty(res))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = res;
                    configTool.MovingFilter.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void MovingFilterTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    }

    public class ConfigSCommandAndFilterViewModel : ConfigViewModelBase
    {
        private ConfigSCommandAndFilter configCommandAndFilter;

        /// <summary>
        /// Exposes the config as IConfigTool; the view's handlers cast it back to
        /// ConfigSCommandAndFilter to reach the register and filter fields.
        /// </summary>
        public override IConfigTool ConfigTool
        {
            get { return this.configCommandAndFilter; }
        }

        public ConfigSCommandAndFilterViewModel(ConfigSCommandAndFilter configCommandAndFilter)
        {
            this.configCommandAndFilter = configCommandAndFilter;
            // Key and DeviceInfo are set on ConfigViewModelBase. DeviceInfo is read straight from
            // the config, so construction requires a non-null config.
            Key = "CONFIG_VELOCITY_COMMAND";
            DeviceInfo = configCommandAndFilter.DeviceInfo;
        }
    }

    public class ConfigSCommandAndFilterViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get { return "SolradexConfigSCommandAndFilter"; }
        }

        public object GetView(params object[] param)
        {
            ConfigSCommandAndFilter config = null;
            if (param != null && param.Count() > 0)
            {
                // When several arguments are ConfigSCommandAndFilter, the last one wins; any other
                // argument is ignored.
                foreach (var p in param)
                {
                    if (p is ConfigSCommandAndFilter)
                    {
                        config = p as ConfigSCommandAndFilter;
                    }
                }
            }

            var configView = new ConfigSCommandAndFilterView();
            var viewModel = new ConfigSCommandAndFilterViewModel(config);
            // The view model is attached as DataContext, which is what every Validate handler
            // looks for.
            configView.DataContext = viewModel;
            return configView;
        }
    }
}
