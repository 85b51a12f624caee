using System.Collections.Generic;
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Solradex.Product;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// The resonance (notch) filters, as the gain tuning lists them: frequency, depth and width
    /// of each filter (P2-23/24/95, P2-43/44/96, P2-45/46/97, on A3 also P2-98..103), all sharing
    /// the auto resonance setting P2-47.
    /// </summary>
    public class ConfigNotchFilter : ConfigToolBase
    {
        public const string TOOL_NAME = "SolradexConfigNotchFilter";

        private readonly List<NotchFilterItem> notchFilterItems = new List<NotchFilterItem>();

        public List<NotchFilterItem> NotchFilterItems => this.notchFilterItems;

        public ConfigNotchFilter(SolradexDeviceConfiguration config) : base(config)
        {
            SolradexParameter autoResonance = this.SolradexParameterSetting.GetParameter(2, 47) as SolradexParameter;
            this.AddItem(0, autoResonance, 23, 24, 95);
            this.AddItem(1, autoResonance, 43, 44, 96);
            this.AddItem(2, autoResonance, 45, 46, 97);
            if (this.config.DeviceInfo.DeviceTypeCode == SolradexDeviceTypeCode.A3)
            {
                this.AddItem(3, autoResonance, 98, 99, 100);
                this.AddItem(4, autoResonance, 101, 102, 103);
            }

            if (autoResonance != null)
            {
                this.parms.Add(autoResonance);
            }
        }

        private void AddItem(int index, SolradexParameter autoResonance, int frequency, int depth, int width)
        {
            SolradexParameter frequencyParm = this.SolradexParameterSetting.GetParameter(2, frequency) as SolradexParameter;
            SolradexParameter depthParm = this.SolradexParameterSetting.GetParameter(2, depth) as SolradexParameter;
            SolradexParameter widthParm = this.SolradexParameterSetting.GetParameter(2, width) as SolradexParameter;
            if (autoResonance == null || frequencyParm == null || depthParm == null)
            {
                return;
            }

            this.notchFilterItems.Add(new NotchFilterItem(index, autoResonance, frequencyParm, depthParm, widthParm) { IsSupportManual = false, IsSupportWidth = widthParm != null });
            this.parms.Add(frequencyParm);
            this.parms.Add(depthParm);
            if (widthParm != null)
            {
                this.parms.Add(widthParm);
            }
        }
    }
}
