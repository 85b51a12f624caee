using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Mvvm;


namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// 速度限制
    /// </summary>
    public class ConfigLimit : NotifyPropertyChangedModel, IConfigTool
    {
        public const string TOOL_NAME = "SolradexConfigLimit";
        private SolradexDeviceConfiguration config;
        /// <summary>
        ///   All parms.
        /// </summary>
        private List<IParameterItem> parms;

        /// <summary>
        /// 取得或設定 是否啟用。 僅此功能永久啟用。
        /// </summary>
        public bool IsEnabled
        {
            get { return true; }
        }

        /// <summary>
        ///   Gets information describing the device.
        /// </summary>
        /// <value>Information describing the device.</value>
        public ISolradexDeviceInfo DeviceInfo => this.config.DeviceInfo;

        /// <summary>
        ///   Gets the solradex parameter setting.
        /// </summary>
        /// <value>The solradex parameter setting.</value>
        private ISolradexParameterSetting SolradexParameterSetting => this.config?.SolradexResource?.ParameterUnit;

        /// <summary>
        ///   Gets the forward sw limit parm.
        /// </summary>
        /// <value>The forward sw limit parm.</value>
        private IParameterItem ForwardSwLimitParm => this.SolradexParameterSetting.GetParameter(5, 8);

        /// <summary>
        ///   Gets the reverse sw limit parm.
        /// </summary>
        /// <value>The reverse sw limit parm.</value>
        private IParameterItem ReverseSwLimitParm => this.SolradexParameterSetting.GetParameter(5, 9);

        /// <summary>
        ///   Gets the maximum speed limit parm.
        /// </summary>
        /// <value>The maximum speed limit parm.</value>
        private IParameterItem MaxSpeedLimitParm => this.SolradexParameterSetting.GetParameter(1, 55);

        /// <summary>
        ///   Gets the forward sw limit.
        /// </summary>
        /// <value>The forward sw limit.</value>
        public SolradexConfigParm ForwardSwLimit { get; private set; }

        /// <summary>
        ///   Gets the reverse sw limit.
        /// </summary>
        /// <value>The reverse sw limit.</value>
        public SolradexConfigParm ReverseSwLimit { get; private set; }

        /// <summary>
        ///   Gets the maximum speed limit.
        /// </summary>
        /// <value>The maximum speed limit.</value>
        public SolradexConfigParm MaxSpeedLimit { get; private set; }

        /// <summary>
        ///   Gets a value indicating whether this object is support sw limit.
        /// </summary>
        /// <value>true if this object is support sw limit, false if not.</value>
        public bool IsSupportSwLimit
        {
            get
            {
                bool isSupportSwLimit = false;

                // Software limits are offered only in PR control mode and only when both limit
                // parameters exist.
                if (config.ControlMode == SolradexConfigurationControlMode.PR && ForwardSwLimitParm != null && ReverseSwLimitParm != null)
                {
                    isSupportSwLimit = true;
                }

                return isSupportSwLimit;
            }
        }

        /// <summary>
        ///   Initializes a new instance of the ConfigLimit class.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public ConfigLimit(SolradexDeviceConfiguration config)
        {
            this.parms = new List<IParameterItem>();
            this.config = config;

            // IsSupportSwLimit depends on the control mode, so it is re-raised on every mode
            // change. The weak handler keeps config from holding this tool alive.
            this.config.ControlModeChanged += new EventHandler(new WeakEventHandler<EventArgs>(new EventHandler<EventArgs>(this.Config_ControlModeChanged)).Handler);

            // Each wrapper is built from the item looked up now. Later lookups are not rebound.
            this.ForwardSwLimit = new SolradexConfigParm(this.ForwardSwLimitParm);
            this.ReverseSwLimit = new SolradexConfigParm(this.ReverseSwLimitParm);
            this.MaxSpeedLimit = new SolradexConfigParm(this.MaxSpeedLimitParm);

            // The list keeps the same items as the wrappers, in the order forward limit, reverse
            // limit, maximum speed. Download and Upload follow this order.
            this.parms.Add(this.ForwardSwLimitParm);
            this.parms.Add(this.ReverseSwLimitParm);
            this.parms.Add(this.MaxSpeedLimitParm);
        }

        /// <summary>
        ///   Downloads this SOLRADEX Configuration Limit.
        /// </summary>
        public void Download()
        {
            foreach (IParameterItem item in this.parms)
            {
                // A foreach iteration variable cannot be passed by ref, so the item is copied into
                // a local first.
                IParameterItem parm = item;
                this.SolradexParameterSetting.SetValue(ref parm, true);
            }
        }

        /// <summary>
        ///   Uploads this SOLRADEX Configuration Limit.
        /// </summary>
        public void Upload()
        {
            foreach (IParameterItem item in this.parms)
            {
                IParameterItem parm = item;
                this.SolradexParameterSetting.GetValue(ref parm, true);
            }
        }

        /// <summary>
        ///   Event handler. Called by Config for control mode changed events.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event information.</param>
        private void Config_ControlModeChanged(object sender, EventArgs e)
        {
            // Only notifies the view; the value is recomputed when IsSupportSwLimit is next read.
            this.RaisePropertyChanged(() => this.IsSupportSwLimit);
        }
    }
}
