/*
 * Groups a device configuration's analog command-input and monitoring-output settings into one
 * configuration tool that is always enabled. Download and Upload each forward to both settings
 * objects in the same order: command input first, then monitoring output.
 */
namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    public class ConfigAnalogIo : IConfigTool
    {
        public const string TOOL_NAME = "SolradexConfigAnalogIo";

        private SolradexDeviceConfiguration config;

        public bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        public ISolradexDeviceInfo DeviceInfo
        {
            get { return this.config.DeviceInfo; }
        }

        /// <summary>
        /// This reads through the configuration on every access and keeps no copy, so it always
        /// reflects the configuration's current object.
        /// </summary>
        public ConfigAnalogCommandInput CommandInput
        {
            get { return this.config.ConfigAnalogCommandInput; }
        }

        public ConfigAnalogMonitoringOutput MonitoringOutput
        {
            get { return this.config.ConfigAnalogMonitoringOutput; }
        }

        public ConfigAnalogIo(SolradexDeviceConfiguration config)
        {
            this.config = config;
        }

        /// <summary>
        /// Forwards to both sub-objects in a fixed order. If the command-input call throws, the
        /// monitoring output is never reached.
        /// </summary>
        public void Download()
        {
            this.CommandInput.Download();
            this.MonitoringOutput.Download();
        }

        public void Upload()
        {
            this.CommandInput.Upload();
            this.MonitoringOutput.Upload();
        }
    }
}
