/*
 * Exposes the torque loop's low-pass filter parameter as a configuration tool. The constructor
 * looks the parameter up in the device's parameter unit and records it in a list. Download and
 * Upload walk that list to write or read each parameter through the same unit. Notch filter and
 * torque limit state and views come from sibling tools in the shared configuration.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    public class ConfigTorqueControlLoop : NotifyPropertyChangedModel, IConfigTool
    {
        public const string TOOL_NAME = "SolradexConfigTorqueControlLoop";

        private SolradexDeviceConfiguration config;

        public bool IsEnabled => true;

        public ISolradexDeviceInfo DeviceInfo => config.DeviceInfo;


        private Parameter.ISolradexParameterSetting SolradexParameterSetting 
            => config?.SolradexResource?.ParameterUnit;

        /// <summary>
        /// Looked up again on every access by function group and filter id, so config must already
        /// be set.
        /// </summary>
        private IParameterItem LowPassFilterParm
            => SolradexParameterSetting.GetParameter(FunctionGroup.FUN_05_PROPERTY, eConfigTorqueControlLoop.Filter);


        public SolradexConfigParm LowPassFilter { get; private set; }


        public bool IsNotchFilterEnabled => config.ConfigNotchFilter.IsEnabled;

        public bool IsTorqueLimitEnabled => config.ConfigTorqueLimit.IsEnabled;
        /// <summary>
        /// Parameters moved by Download and Upload; only the low-pass filter is added.
        /// </summary>
        List<IParameterItem> parms = new List<IParameterItem>();

        public ConfigTorqueControlLoop(SolradexDeviceConfiguration config)
        {
            // Must come first, because the next two lines read the parameter through config.
            this.config = config;
            LowPassFilter = new SolradexConfigParm(LowPassFilterParm);

            parms.Add(LowPassFilterParm);
        }

        public void Download()
        {
            foreach (var parm in parms)
            {
                // Copied to a local because a foreach iteration variable cannot be passed by ref.
                var p = parm;
                SolradexParameterSetting.SetValue(ref p, true);
            }
        }

        public void Upload()
        {
            foreach (var parm in parms)
            {
                var p = parm;
                SolradexParameterSetting.GetValue(ref p, true);
            }
        }

        public void ShowNotchFilterView()
        {
            config.ShowConfigurationView(ConfigNotchFilter.TOOL_NAME);
        }

        public void ShowTorqueLimitView()
        {
            config.ShowConfigurationView(ConfigTorqueLimit.TOOL_NAME);
        }

    }

    /// <summary>
    /// Pairs an integer index with its display text.
    /// </summary>
    public class DetectionFilterItem
    {
        public int Index { get; private set; }
        public string Description { get; private set; }
        public DetectionFilterItem(int index, string description)
        {
            this.Index = index;
            this.Description = description;
        }

    }
}
