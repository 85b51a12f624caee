/*
 * Adapts a ConfigAnalogCommandInput tool for its view. The constructor keeps the tool, which
 * ConfigTool returns, takes its DeviceInfo and sets Key to "CONFIG_ANALOG_COMMAND_INPUT". It also
 * subscribes LanguageManager_LanguageChanged to the language manager through a WeakEventHandler
 * wrapper.
 */
using System;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.DevExpress;
using PelreLin.DranoVel.Handler;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// 模拟量命令输入ViewModel，连接视图和类
    /// </summary>
    public class ConfigAnalogCommandInputViewModel : ConfigViewModelBase
    {
        private ConfigAnalogCommandInput configAnalogCommandInput;

        /// <summary>
        /// 对应正在配置的工具对象
        /// </summary>
        public override IConfigTool ConfigTool { get { return configAnalogCommandInput; } }

        public ConfigAnalogCommandInputViewModel(ConfigAnalogCommandInput configAnalogCommandInput)
        {
            this.configAnalogCommandInput = configAnalogCommandInput;
            this.Key = "CONFIG_ANALOG_COMMAND_INPUT";
            // DeviceInfo is read from the tool here, so the tool passed in must not be null.
            this.DeviceInfo = configAnalogCommandInput.DeviceInfo;

            UIFrameworkManager.LanguageManager.LanguageChanged += new EventHandler(new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler);
        }

        void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {

        }

    }
}
