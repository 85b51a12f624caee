using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// Speed loop: P2-04 proportional gain, P2-06 integral compensation, P2-07 feed-forward
    /// gain, P1-37 the load inertia ratio, and the speed detection filter P2-49, whose low five
    /// bits choose one of the 32 cut-off frequencies in SolradexConfigParm.P249Array.
    /// </summary>
    public class ConfigVelocityControlLoop : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigVelocityControlLoop";

        private readonly DetectionFilterItemCollection detectionFilterItems;

        public SolradexConfigParm VelocityLoopGain { get; private set; }
        public SolradexConfigParm VelocityIntegralCompensation { get; private set; }
        public SolradexConfigParm VelocityFeedforwardGain { get; private set; }
        public SolradexConfigParm InertiaRatio { get; private set; }
        public SolradexConfigParm VelocityDetectionFilter { get; private set; }

        private Parameter.SolradexParameter DetectionFilterParm => this.SolradexParameterSetting.GetParameter(2, 49) as Parameter.SolradexParameter;

        public DetectionFilterItemCollection DetectionFilterItems => this.detectionFilterItems;

        public bool IsSurrportDetectionFilterItemCollection => this.DetectionFilterParm != null;

        public bool IsSpeedLimitEnabled => this.config.ConfigSpeedLimit.IsEnabled;

        public DetectionFilterItem SelectedDetectionFilterItem
        {
            get
            {
                Parameter.SolradexParameter parameter = this.DetectionFilterParm;
                return parameter == null ? null : this.detectionFilterItems.FirstOrDefault(item => item.Index == (parameter.BufferValue & 0x1F));
            }
            set
            {
                Parameter.SolradexParameter parameter = this.DetectionFilterParm;
                if (parameter != null && value != null)
                {
                    parameter.BufferValue = parameter.BufferValue - (parameter.BufferValue & 0x1F) + value.Index;
                    RaisePropertyChanged(() => this.SelectedDetectionFilterItem);
                }
            }
        }

        public ConfigVelocityControlLoop(SolradexDeviceConfiguration config) : base(config)
        {
            this.VelocityLoopGain = this.AddParm(2, 4);
            this.VelocityIntegralCompensation = this.AddParm(2, 6);
            this.VelocityFeedforwardGain = this.AddParm(2, 7);
            this.InertiaRatio = this.AddParm(1, 37);
            this.VelocityDetectionFilter = new SolradexConfigParm(this.DetectionFilterParm);
            this.detectionFilterItems = new DetectionFilterItemCollection(SolradexConfigParm.P249Array.Select((hz, index) => new DetectionFilterItem(index, hz + " Hz")));
            if (this.DetectionFilterParm != null)
            {
                this.parms.Add(this.DetectionFilterParm);
            }
        }

        public void ShowSpeedLimitView()
        {
            this.config.ShowConfigurationView(ConfigSpeedLimit.TOOL_NAME);
        }

        public override void Upload()
        {
            base.Upload();
            RaisePropertyChanged(() => this.SelectedDetectionFilterItem);
        }
    }
}
