/*
 * Wraps a ConfigAnalogCommandInput for the shared configuration view-model base. The constructor
 * exposes it as ConfigTool, sets a fixed Key and copies its DeviceInfo, and it subscribes to the
 * UI framework's language-change event.
 */
using System;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigAnalogCommandInputViewModel : ConfigViewModelBase
    {
        public override IConfigTool ConfigTool => configAnalogCommandInput;

        private ConfigAnalogCommandInput configAnalogCommandInput;

        /// <summary>
        /// The argument must not be null, because its DeviceInfo is read during construction.
        /// </summary>
        public ConfigAnalogCommandInputViewModel(ConfigAnalogCommandInput configAnalogCommandInput)
        {
            this.configAnalogCommandInput = configAnalogCommandInput;
            this.Key = "CONFIG_ANALOG_COMMAND_INPUT";
            this.DeviceInfo = configAnalogCommandInput.DeviceInfo;

            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {

        }
    }
}
