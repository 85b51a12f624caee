using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// Speed loop: P2-04 proportional gain, P2-06 integral compensation, P2-07 feed-forward
    /// gain, and the speed detection filter P2-49, whose low five bits choose one of the
    /// 32 cut-off frequencies in SolradexConfigParm.P249Array.
    /// </summary>
    public class ConfigVelocityControlLoop : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigVelocityControlLoop";

        private readonly List<DetectionFilterItem> detectionFilterItems;

        public SolradexConfigParm ProportionalGain { get; private set; }
        public SolradexConfigParm IntegralCompensation { get; private set; }
        public SolradexConfigParm FeedForwardGain { get; private set; }

        private Parameter.SolradexParameter DetectionFilterParm => this.SolradexParameterSetting.GetParameter(2, 49) as Parameter.SolradexParameter;

        public List<DetectionFilterItem> DetectionFilterItems => this.detectionFilterItems;

        public bool IsSurrportDetectionFilterItemCollection => this.DetectionFilterParm != null;

        public bool IsSpeedLimitEnabled => this.config.ConfigLimit.IsEnabled;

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
            this.ProportionalGain = this.AddParm(2, 4);
            this.IntegralCompensation = this.AddParm(2, 6);
            this.FeedForwardGain = this.AddParm(2, 7);
            this.detectionFilterItems = SolradexConfigParm.P249Array.Select((hz, index) => new DetectionFilterItem(index, hz + " Hz")).ToList();
            if (this.DetectionFilterParm != null)
            {
                this.parms.Add(this.DetectionFilterParm);
            }
        }

        public void ShowSpeedLimitView()
        {
            this.config.ShowConfigurationView(ConfigLimit.TOOL_NAME);
        }

        public override void Upload()
        {
            base.Upload();
            RaisePropertyChanged(() => this.SelectedDetectionFilterItem);
        }
    }
}
