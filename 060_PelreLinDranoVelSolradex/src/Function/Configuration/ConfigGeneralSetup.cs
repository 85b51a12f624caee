/*
 * Exposes three parameters, at group 0x01 and indexes 0x22, 0x23 and 0x24, from the configuration
 * resource's parameter unit. Each is wrapped in a SolradexConfigParm for the view. The raw items
 * are also kept in a list, which Download writes through SetValue and Upload reads through
 * GetValue, in order Tacc, Tdec, Tsl.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Handler;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
	public class ConfigGeneralSetup : NotifyPropertyChangedModel, IConfigTool
	{
        public const string TOOL_NAME = "SolradexConfigGeneralSetup";

        private SolradexDeviceConfiguration config;

        public bool IsEnabled { 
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
        /// The null-conditional chain returns null when the configuration or its resource is
        /// missing. In that case the Tacc, Tdec and Tsl getters throw NullReferenceException, so
        /// construction needs a configuration whose resource has a parameter unit.
        /// </summary>
        private ISolradexParameterSetting SolradexParameterSetting
        {
            get { return this.config?.SolradexResource?.ParameterUnit; }
        }

        /// <summary>
        /// Each access repeats the GetParameter lookup instead of caching the result.
        /// </summary>
        private IParameterItem TaccParm
        {
            get { return SolradexParameterSetting.GetParameter(0x01, 0x22); }
        }

        private IParameterItem TdecParm
        {
            get { return SolradexParameterSetting.GetParameter(0x01, 0x23); }
        }

        private IParameterItem TslParm
        {
            get { return SolradexParameterSetting.GetParameter(0x01, 0x24); }
        }

        public SolradexConfigParm Tacc { get; private set; }
        public SolradexConfigParm Tdec { get; private set; }
        public SolradexConfigParm Tsl { get; private set; }

        private List<IParameterItem> parms = new List<IParameterItem>();

        public ConfigGeneralSetup(SolradexDeviceConfiguration config)
        {
            this.config = config;

            // The wrapper and the list entry come from separate lookups. They refer to one object
            // only if GetParameter returns the same instance each time.
            this.Tacc = new SolradexConfigParm(this.TaccParm);
            this.Tdec = new SolradexConfigParm(this.TdecParm);
            this.Tsl = new SolradexConfigParm(this.TslParm);
            this.parms.Add(this.TaccParm);
            this.parms.Add(this.TdecParm);
            this.parms.Add(this.TslParm);

            this.ResetAllSCurveValue();
        }

        private void ResetAllSCurveValue()
        {
        }

        private void ResetAllSCurveParm()
        {
        }

        public void Download()
        {
            foreach (IParameterItem parm in parms)
            {
                // The item is copied to a local because a foreach iteration variable cannot be
                // passed by ref.
                IParameterItem tempParm = parm;
                this.SolradexParameterSetting.SetValue(ref tempParm, true);
            }
        }

        public void Upload()
        {
            foreach (IParameterItem parm in parms)
            {
                IParameterItem tempParm = parm;
                // Anything GetValue assigns to tempParm is dropped after this iteration. The list
                // entry itself is never replaced.
                this.SolradexParameterSetting.GetValue(ref tempParm, true);
            }
        }
    }
}
