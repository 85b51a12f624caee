/*
 * Binds the analog command input settings of a device configuration to six device parameters and
 * keeps two enum properties in step with bit fields of one of them. The constructor wraps five
 * parameters in SolradexConfigParm objects, collects all six in a list, loads PolarityEnabled and
 * InitialPositionMode from the shared control parameter, then subscribes to that parameter and to
 * the configuration's control mode event. Setting either enum rewrites its nibble of the
 * parameter's buffer value, and a buffer change reads both nibbles back. Download and Upload move
 * the listed parameters through the parameter unit; Upload also reads four extra values through a
 * selector and value parameter pair.
 */
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    public class ConfigAnalogCommandInput : NotifyPropertyChangedModel, IConfigTool
    {
        public bool IsEnabled => true;
        public ISolradexDeviceInfo DeviceInfo => config.DeviceInfo;
        private ISolradexParameterSetting SolradexParameterSetting => config?.SolradexResource?.ParameterUnit;
        public const string TOOL_NAME = "SolradexConfigAnalogCommandInput";


        private SolradexDeviceConfiguration config;
        /// <summary>
        /// Each of these parameter properties is looked up anew from the parameter unit on every
        /// access, so all code here works on whatever object GetParameter returns at that moment.
        /// </summary>
        private SolradexParameter AnalogPCommandActiveControlParm => SolradexParameterSetting.GetParameter(1, 64) as SolradexParameter;
        private SolradexParameter AnalogPMaxRotationNumberParm => SolradexParameterSetting.GetParameter(1, 66) as SolradexParameter;
        private SolradexParameter AnalogPSmoothConstantParm => SolradexParameterSetting.GetParameter(1, 65) as SolradexParameter;
        private SolradexParameter AnalogSMaxSpeedCommand1Parm => SolradexParameterSetting.GetParameter(1, 40) as SolradexParameter;
        private SolradexParameter AnalogSMaxSpeedCommand2Parm => SolradexParameterSetting.GetParameter(1, 81) as SolradexParameter;
        private SolradexParameter AnalogTMaxTorqueCommandParm => SolradexParameterSetting.GetParameter(1, 41) as SolradexParameter;
        /// <summary>
        /// Holds the six parameters that Download and Upload transfer, in the order they were added
        /// in the constructor.
        /// </summary>
        private List<DranoVel.Product.Function.Parameter.IParameterItem> parms = new List<DranoVel.Product.Function.Parameter.IParameterItem>();


        public PolarityEnabled PolarityEnabled
        {
            get { return GetProperty(() => PolarityEnabled); }
            set
            {
                // The callback writes the new value into the low four bits of the control
                // parameter's buffer value.
                SetProperty(() => PolarityEnabled, value, () => ChangeParameterFromPolarityEnabled());
            }
        }


        public InitialPositionMode InitialPositionMode
        {
            get { return GetProperty(() => InitialPositionMode); }
            set
            {
                // The callback writes the new value into bits 4 to 7 of the control parameter's
                // buffer value.
                SetProperty(() => InitialPositionMode, value, () => ChangeParameterFromInitialPositionMode());
            }
        }


        public SolradexConfigParm MaxRotationNumber { get; private set; }
        public SolradexConfigParm SmoothConstant { get; private set; }
        /// <summary>
        /// These three flags only forward the IsEnabled state of the configuration's command and
        /// filter tools; Config_ControlModeChanged raises their change notifications.
        /// </summary>
        public bool IsPositionInputEnabled => this.config.ConfigPCommandAndFilter.IsEnabled;


        public SolradexConfigParm MaxSpeedCommand1 { get; private set; }
        public SolradexConfigParm MaxSpeedCommand2 { get; private set; }
        public bool IsSpeedInputEnabled => this.config.ConfigSCommandAndFilter.IsEnabled;

        public float Vref
        {
            get { return GetProperty(() => Vref); }
            set { SetProperty(() => Vref, value); }
        }

        public int Vrpm
        {
            get { return GetProperty(() => Vrpm); }
            set { SetProperty(() => Vrpm, value); }
        }


        public SolradexConfigParm MaxTorqueCommand { get; private set; }
        public bool IsTorqueInputEnabled => this.config.ConfigTCommandAndFilter.IsEnabled;

        public float Tref
        {
            get { return GetProperty(() => Tref); }
            set { SetProperty(() => Tref, value); }
        }

        public int Tpercent
        {
            get { return GetProperty(() => Tpercent); }
            set { SetProperty(() => Tpercent, value); }
        }


        public ConfigAnalogCommandInput(SolradexDeviceConfiguration config)
        {
            this.config = config;
            MaxRotationNumber = new SolradexConfigParm(AnalogPMaxRotationNumberParm);
            SmoothConstant = new SolradexConfigParm(AnalogPSmoothConstantParm);

            MaxSpeedCommand1 = new SolradexConfigParm(AnalogSMaxSpeedCommand1Parm);
            MaxSpeedCommand2 = new SolradexConfigParm(AnalogSMaxSpeedCommand2Parm);

            MaxTorqueCommand = new SolradexConfigParm(AnalogTMaxTorqueCommandParm);

            // All six parameters go into the list, including the control parameter, which has no
            // SolradexConfigParm wrapper and is exposed only through the two enum properties.
            parms.Add(AnalogPCommandActiveControlParm);
            parms.Add(AnalogPMaxRotationNumberParm);
            parms.Add(AnalogPSmoothConstantParm);
            parms.Add(AnalogSMaxSpeedCommand1Parm);
            parms.Add(AnalogSMaxSpeedCommand2Parm);
            parms.Add(AnalogTMaxTorqueCommandParm);

            // Runs before the handlers are attached; assigning the enums here also runs their
            // setter callbacks, which write the nibbles just read back into the buffer unchanged.
            ResetAllAnalogIoValue();

            AnalogPCommandActiveControlParm.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(AnalogPCommandActiveControlParm_PropertyChanged).Handler;
            this.config.ControlModeChanged += new WeakEventHandler<EventArgs>(this.Config_ControlModeChanged).Handler;
        }

        private void ResetAllAnalogIoValue()
        {
            ChangePolarityEnabledFromParameter();
            ChangeInitialPositionModeFromParameter();
        }

        private void ResetAllAnalogIoParm()
        {
            ChangeParameterFromPolarityEnabled();
            ChangeParameterFromInitialPositionMode();
        }

        private void ChangePolarityEnabledFromParameter()
        {
            // Keeps only the low four bits; for example a buffer value of 0x37 gives 7. A value
            // not defined in PolarityEnabled leaves the property as it was.
            long value = (AnalogPCommandActiveControlParm.BufferValue & 15);

            // Enum.IsDefined requires the argument type to match the enum's underlying type, so
            // the short cast ties this check to a short-based enum.
            if (Enum.IsDefined(typeof(PolarityEnabled), (short)value))
            {
                this.PolarityEnabled = (PolarityEnabled)(short)value;
            }
        }

        private void ChangeParameterFromPolarityEnabled()
        {
            // Clears the low nibble and adds the enum value, leaving the other bits alone: with a
            // buffer of 0x37 and PolarityEnabled 2, 55 - 7 + 2 gives 50 (0x32). An enum value
            // above 15 would carry into the next nibble.
            AnalogPCommandActiveControlParm.BufferValue = AnalogPCommandActiveControlParm.BufferValue - (AnalogPCommandActiveControlParm.BufferValue & 15) + (short)PolarityEnabled;
        }

        private void ChangeInitialPositionModeFromParameter()
        {
            // Masks bits 4 to 7 and shifts them down; a buffer of 0x37 gives 3.
            long value = (AnalogPCommandActiveControlParm.BufferValue & 240) >> 4;

            if (Enum.IsDefined(typeof(InitialPositionMode), (short)value))
            {
                this.InitialPositionMode = (InitialPositionMode)(short)value;
            }
        }

        private void ChangeParameterFromInitialPositionMode()
        {
            // Multiplying by 16 shifts the mode into bits 4 to 7: with a buffer of 0x37 and mode
            // 1, 55 - 48 + 16 gives 23 (0x17).
            AnalogPCommandActiveControlParm.BufferValue = AnalogPCommandActiveControlParm.BufferValue - (AnalogPCommandActiveControlParm.BufferValue & 240) + ((short)InitialPositionMode * 16);
        }

        private void AnalogPCommandActiveControlParm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only buffer value changes are mirrored; both enums are reread because one buffer
            // change can alter either nibble.
            if (e.PropertyName == "BufferValue")
            {
                ChangePolarityEnabledFromParameter();
                ChangeInitialPositionModeFromParameter();
            }
        }

        private void Config_ControlModeChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(() => IsPositionInputEnabled);
            this.RaisePropertyChanged(() => IsSpeedInputEnabled);
            this.RaisePropertyChanged(() => IsTorqueInputEnabled);
        }

        public void Download()
        {
            foreach (DranoVel.Product.Function.Parameter.IParameterItem item in parms)
            {
                DranoVel.Product.Function.Parameter.IParameterItem parm = item;
                // A local copy is needed because a foreach iteration variable cannot be passed by
                // ref.
                SolradexParameterSetting.SetValue(ref parm, true);
            }
        }

        public void Upload()
        {
            foreach (DranoVel.Product.Function.Parameter.IParameterItem item in parms)
            {
                DranoVel.Product.Function.Parameter.IParameterItem parm = item;
                SolradexParameterSetting.GetValue(ref parm, true);
            }

            // The lock keeps each selector write and the read that follows it together when Upload
            // runs on more than one thread for this instance.
            lock (this.thisLock)
            {

                // Each pair of steps writes a selector string to parameter (0, 45) and then reads
                // parameter (0, 44), so the order of each write and read must be kept.
                SolradexParameterSetting.SetValue(0, 45, "0x08", false, true);
                string valueText;
                SolradexParameterSetting.GetValueText(0, 44, out valueText);
                // Vref and Tref are parsed from the value text with Convert.ToSingle under the
                // current culture, while Vrpm and Tpercent are read as doubles and truncated
                // toward zero by the int cast.
                this.Vref = Convert.ToSingle(valueText);

                SolradexParameterSetting.SetValue(0, 45, "0x09", false, true);
                double value;
                SolradexParameterSetting.GetValue(0, 44, out value);
                this.Vrpm = (int)value;

                SolradexParameterSetting.SetValue(0, 45, "0x0A", false, true);
                SolradexParameterSetting.GetValueText(0, 44, out valueText);
                this.Tref = Convert.ToSingle(valueText);

                SolradexParameterSetting.SetValue(0, 45, "0x0B", false, true);
                SolradexParameterSetting.GetValue(0, 44, out value);
                this.Tpercent = (int)value;
            }
        }

        private object thisLock = new object();
    }
}
