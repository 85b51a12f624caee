/*
 * Supplies the editing view for a ConfigTCommandAndFilter object, built the same way as the other
 * command-and-filter views. The plugin finds the config among its arguments, wraps it in
 * ConfigTCommandAndFilterViewModel and makes that the DataContext of a new
 * ConfigTCommandAndFilterView. Four Validate handlers, for TorqueRegister1 to TorqueRegister3 and
 * LowPassFilter, fetch the config through ConfigTool and range-check the typed number against that
 * field's Minimum and Maximum. A failed check marks the entry invalid with a critical error and
 * the check's message, and stores the typed value as text in the field's BufferValue.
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

    public partial class ConfigTCommandAndFilterView : UserControl
    {
        public ConfigTCommandAndFilterView()
        {
            this.InitializeComponent();
        }

        private void TorqueRegister1TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // Without a view model of this type in DataContext there is no check at all, and e is
            // left as the editor set it.
            var viewModel = this.DataContext as ConfigTCommandAndFilterViewModel;
            if (viewModel != null)
            {
                var configTool = viewModel.ConfigTool as ConfigTCommandAndFilter;
                var maxValue = configTool.TorqueRegister1.Maximum;
                var minVlaue = configTool.TorqueRegister1.Minimum;
                string res = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minVlaue);
                if (!string.IsNullOrEmpty(res))
                {
                    // IsValid false rejects the entry in the editor, and ErrorContent carries the
                    // message from CheckValueRange.
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = res;
                    // The rejected text is kept in BufferValue; valid entries never reach this
                    // line.
                    configTool.TorqueRegister1.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TorqueRegister1TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TorqueRegister2TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var viewModel = this.DataContext as ConfigTCommandAndFilterViewModel;
            if (viewModel != null)
            {
                var configTool = viewModel.ConfigTool as ConfigTCommandAndFilter;
                var maxValue = configTool.TorqueRegister2.Maximum;
                var minVlaue = configTool.TorqueRegister2.Minimum;
                // Same check as TorqueRegister1, against TorqueRegister2's limits.
                string res = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minVlaue);
                if (!string.IsNullOrEmpty(res))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = res;
                    configTool.TorqueRegister2.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TorqueRegister2TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TorqueRegister3TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var viewModel = this.DataContext as ConfigTCommandAndFilterViewModel;
            if (viewModel != null)
            {
                var configTool = viewModel.ConfigTool as ConfigTCommandAndFilter;
                var maxValue = configTool.TorqueRegister3.Maximum;
                var minVlaue = configTool.TorqueRegister3.Minimum;
                // Same check, against TorqueRegister3's limits.
                string res = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minVlaue);
                if (!string.IsNullOrEmpty(res))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = res;
                    configTool.TorqueRegister3.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TorqueRegister3TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void LowPassFilterTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var viewModel = this.DataContext as ConfigTCommandAndFilterViewModel;
            if (viewModel != null)
            {
                var configTool = viewModel.ConfigTool as ConfigTCommandAndFilter;
                var maxValue = configTool.LowPassFilter.Maximum;
                var minVlaue = configTool.LowPassFilter.Minimum;
                // Same check, against LowPassFilter's limits.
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
    }

    public class ConfigTCommandAndFilterViewModel : ConfigViewModelBase
    {
        private ConfigTCommandAndFilter configCommandAndFilter;

        /// <summary>
        /// Returns the config as IConfigTool; the handlers above cast it back to reach
        /// TorqueRegister1 to TorqueRegister3 and LowPassFilter.
        /// </summary>
        public override IConfigTool ConfigTool
        {
            get { return this.configCommandAndFilter; }
        }

        public ConfigTCommandAndFilterViewModel(ConfigTCommandAndFilter configCommandAndFilter)
        {
            this.configCommandAndFilter = configCommandAndFilter;
            // Key and DeviceInfo belong to ConfigViewModelBase; reading DeviceInfo requires a
            // non-null config.
            Key = "CONFIG_TORQUE_COMMAND";
            DeviceInfo = configCommandAndFilter.DeviceInfo;
        }
    }

    public class ConfigTCommandAndFilterViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get { return "SolradexConfigTCommandAndFilter"; }
        }

        public object GetView(params object[] param)
        {
            ConfigTCommandAndFilter config = null;
            if (param != null && param.Count() > 0)
            {
                // Every argument is scanned, and the last ConfigTCommandAndFilter found is the one
                // used.
                foreach (var p in param)
                {
                    if (p is ConfigTCommandAndFilter)
                    {
                        config = p as ConfigTCommandAndFilter;
                    }
                }
            }

            var configView = new ConfigTCommandAndFilterView();
            var viewModel = new ConfigTCommandAndFilterViewModel(config);
            // Setting DataContext links view and view model; the handlers reach the config only
            // through it.
            configView.DataContext = viewModel;
            return configView;
        }
    }
}
