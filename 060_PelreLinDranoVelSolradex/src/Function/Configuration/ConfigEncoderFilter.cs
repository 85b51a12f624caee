/*
 * Decides whether the encoder-filter tool applies to the current device configuration. The tool is
 * enabled only when the control mode is one of a listed set of CANopen, PR and PT combinations and
 * full-closed mode is Enable. Download and Upload have empty bodies, so calling them has no
 * effect.
 */
namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    public class ConfigEncoderFilter : IConfigTool
    {
        public const string TOOL_NAME = "SolradexConfigEncoderFilter";

        private SolradexDeviceConfiguration config;

        public bool IsEnabled
        {
            get
            {
                // The result starts as false. A control mode outside the list returns false
                // whatever the full-closed setting is.
                bool isenable = false;
                if (this.config.ControlMode == SolradexConfigurationControlMode.CANopen_F
                || this.config.ControlMode == SolradexConfigurationControlMode.CANopen_H
                || this.config.ControlMode == SolradexConfigurationControlMode.PR
                || this.config.ControlMode == SolradexConfigurationControlMode.PR_S
                || this.config.ControlMode == SolradexConfigurationControlMode.PR_T
                || this.config.ControlMode == SolradexConfigurationControlMode.PR_S
                || this.config.ControlMode == SolradexConfigurationControlMode.PT_PR
                || this.config.ControlMode == SolradexConfigurationControlMode.PT_PR_S
                || this.config.ControlMode == SolradexConfigurationControlMode.PT_PR_T
                || this.config.ControlMode == SolradexConfigurationControlMode.PT_S
                || this.config.ControlMode == SolradexConfigurationControlMode.PT_T)
                {
                    // Both conditions are needed. For example, ControlMode PT_S with
                    // FullClosedMode Enable returns true, but PT_S with any other full-closed
                    // value returns false.
                    if (this.config.FullClosedMode == SolradexConfigurationFullClosedMode.Enable)
                    {
                        isenable = true;
                    }
                }
                return isenable;
            }
        }

        public ISolradexDeviceInfo DeviceInfo
        {
            get { return this.config.DeviceInfo; }
        }

        public ConfigEncoderFilter(SolradexDeviceConfiguration config)
        {
            this.config = config;
        }

        public void Download()
        {
        }

        public void Upload()
        {
        }
    }
}
