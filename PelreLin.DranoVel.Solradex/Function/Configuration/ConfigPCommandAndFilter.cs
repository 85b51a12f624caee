using System.Linq;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// Position command input and its filters: P1-00 pulse input type, P1-08 smoothing, P1-68
    /// moving filter. P1-00's second digit (bits 4-7) is the width of the input pulse filter.
    /// </summary>
    public class ConfigPCommandAndFilter : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigPCommandAndFilter";

        public override bool IsEnabled => this.IsPositionMode;

        public SolradexConfigParm PulseInputType { get; private set; }
        public SolradexConfigParm LowPassFilter { get; private set; }
        public SolradexConfigParm MovingFilter { get; private set; }

        private readonly PulseFilterItemCollection supportedPulseFilterItems = new PulseFilterItemCollection
        {
            new PulseFilterItem(0, "0.83 Mpps (600 ns)"),
            new PulseFilterItem(1, "208 Kpps (2.4 us)"),
            new PulseFilterItem(2, "104 Kpps (4.8 us)"),
            new PulseFilterItem(3, "52 Kpps (9.6 us)"),
            new PulseFilterItem(4, "13 Kpps (38.4 us)"),
        };

        private Parameter.SolradexParameter PulseInputTypeParm => this.SolradexParameterSetting.GetParameter(1, 0) as Parameter.SolradexParameter;

        public PulseFilterItemCollection SupportedPulseFilterItems => this.supportedPulseFilterItems;

        /// <summary>The pulse filter P1-00 selects; the first choice when the drive has no P1-00.</summary>
        public PulseFilterItem SelectedPulseFilterItem
        {
            get
            {
                Parameter.SolradexParameter parameter = this.PulseInputTypeParm;
                int index = parameter == null ? 0 : (int)((parameter.BufferValue >> 4) & 0x0F);
                return this.supportedPulseFilterItems.FirstOrDefault(item => item.Index == index) ?? this.supportedPulseFilterItems[0];
            }
            set
            {
                Parameter.SolradexParameter parameter = this.PulseInputTypeParm;
                if (parameter != null && value != null)
                {
                    parameter.BufferValue = parameter.BufferValue - (parameter.BufferValue & 0xF0) + (value.Index << 4);
                    RaisePropertyChanged(() => this.SelectedPulseFilterItem);
                }
            }
        }

        public ConfigPCommandAndFilter(SolradexDeviceConfiguration config) : base(config)
        {
            this.PulseInputType = this.AddParm(1, 0);
            this.LowPassFilter = this.AddParm(1, 8);
            this.MovingFilter = this.AddParm(1, 68);
        }
    }
}
