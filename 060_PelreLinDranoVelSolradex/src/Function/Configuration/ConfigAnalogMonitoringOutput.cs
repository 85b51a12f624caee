/*
 * Maps two analog monitor channels onto four device parameters and works out a scaling value for
 * each channel. Two MonItem objects, one per channel, each hold a polarity, a monitored quantity
 * and a wrapper around that channel's own output parameter; their polarities are packed into two
 * bits of one parameter and their quantities into two nibbles of another. Changes flow both ways:
 * a change to either packed parameter refreshes the items, and a change to an item rewrites both
 * packed parameters, with a loading flag stopping the write-back while items are being filled.
 * MonItem derives a maximum value from device limit parameters and turns it into an output
 * proportion in Calculate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.Handler;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    public class ConfigAnalogMonitoringOutput : NotifyPropertyChangedModel, IConfigTool
    {
        public bool IsEnabled => true;
        public ISolradexDeviceInfo DeviceInfo => config.DeviceInfo;
        private ISolradexParameterSetting SolradexParameterSetting => config?.SolradexResource?.ParameterUnit;
        public const string TOOL_NAME = "SolradexConfigAnalogMonitoringOutput";

        private SolradexDeviceConfiguration config;
        /// <summary>
        /// Looked up again on every access; Mon1OutputParm and Mon2OutputParm feed the two items'
        /// OutputProportion, while PolarityParm and MonitoringParm carry the packed fields.
        /// </summary>
        private SolradexParameter Mon1OutputParm => SolradexParameterSetting.GetParameter(1, 4) as SolradexParameter;
        private SolradexParameter Mon2OutputParm => SolradexParameterSetting.GetParameter(1, 5) as SolradexParameter;
        private SolradexParameter PolarityParm => SolradexParameterSetting.GetParameter(1, 3) as SolradexParameter;
        private SolradexParameter MonitoringParm => SolradexParameterSetting.GetParameter(0, 3) as SolradexParameter;


        private List<DranoVel.Product.Function.Parameter.IParameterItem> parms = new List<DranoVel.Product.Function.Parameter.IParameterItem>();

        private MonItemCollection monItems = new MonItemCollection();

        /// <summary>
        /// True while ChangeMonItemFromPolarityParm or ChangeMonItemFromMonitoringParm is assigning
        /// item properties, so MonItem_PropertyChanged skips writing a half-updated pair back to
        /// the parameters.
        /// </summary>
        private bool isLoadingMonItems;

        public ICollection MonItemCollection => monItems;

        public bool IsSurpportMonCalc
        {
            get
            {
                // Repeats MonItem.IsSurpportMonCalc using the resource's device type; only the A3
                // and A2R types allow the calculation.
                return config.SolradexResource.DeviceTypeCode == SolradexDeviceTypeCode.A3 || config.SolradexResource.DeviceTypeCode == SolradexDeviceTypeCode.A2R;
            }
        }

        public ConfigAnalogMonitoringOutput(SolradexDeviceConfiguration config)
        {
            this.config = config;

            // Item 0 belongs to the first monitor output and item 1 to the second; the other
            // methods reach them by these indexes, so the add order matters.
            monItems.Add(new MonItem(this.config.SolradexResource.DeviceTypeCode, SolradexParameterSetting, Mon1OutputParm));
            monItems.Add(new MonItem(this.config.SolradexResource.DeviceTypeCode, SolradexParameterSetting, Mon2OutputParm));

            foreach (var item in monItems)
            {
                (item as MonItem).PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(MonItem_PropertyChanged).Handler;
            }

            parms.Add(Mon1OutputParm);
            parms.Add(Mon2OutputParm);
            parms.Add(PolarityParm);
            parms.Add(MonitoringParm);

            // Fills the items from the packed parameters before the parameter handlers are
            // attached; the item handlers are already attached but ignore these changes because of
            // the loading flag.
            ResetAllParmsToValue();


            PolarityParm.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(PolarityParm_PropertyChanged).Handler;
            MonitoringParm.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(MonitoringParm_PropertyChanged).Handler;
        }

        private void ResetAllParmsToValue()
        {
            ChangeMonItemFromPolarityParm();
            ChangeMonItemFromMonitoringParm();
        }

        private void ResetAllParmsFromValue()
        {
            ChangePolarityParmFromMonItem();
            ChangeMonitoringParmFromMonItem();
        }
        private void ChangeMonItemFromPolarityParm()
        {
            isLoadingMonItems = true;
            try
            {
            MonItem item = monItems.GetItem(0);
            // Bit 1 (0x2) gives item 0's polarity and bit 0 (0x1) gives item 1's; a buffer value
            // of 2 makes item 0 polarity 1 and item 1 polarity 0.
            Int32 temp = (PolarityParm.BufferValue & 0x2) > 0 ? 1 : 0;
            item.PolarityDir = (PolarityDir)Enum.ToObject(typeof(PolarityDir), temp);

            item = monItems.GetItem(1);
            temp = (PolarityParm.BufferValue & 0x1) > 0 ? 1 : 0;
            item.PolarityDir = (PolarityDir)Enum.ToObject(typeof(PolarityDir), temp);
            }
            finally
            {
                // Reset in finally so a throw during assignment does not leave write-back
                // disabled.
                isLoadingMonItems = false;
            }
        }

        private void ChangePolarityParmFromMonItem()
        {
            // Multiplying by 2 places item 0's polarity in bit 1; then bit 0 is replaced by item
            // 1's polarity. With a buffer of 1 and polarities 1 and 0, the first step gives 1 - 0
            // + 2 = 3 and the second 3 - 1 + 0 = 2. Each assignment to BufferValue may raise the
            // parameter's change event and so run ChangeMonItemFromPolarityParm.
            Int32 temp = (Int32)monItems.GetItem(0).PolarityDir * 2;
            PolarityParm.BufferValue = PolarityParm.BufferValue - (PolarityParm.BufferValue & 0x2) + temp;

            temp = (Int32)monItems.GetItem(1).PolarityDir;
            PolarityParm.BufferValue = PolarityParm.BufferValue - (PolarityParm.BufferValue & 0x1) + temp;
        }

        private void ChangeMonItemFromMonitoringParm()
        {
            isLoadingMonItems = true;
            try
            {
            MonItem item = monItems.GetItem(0);
            Int64 temp;
            // The high nibble selects item 0's quantity and the low nibble item 1's; a buffer of
            // 0x25 gives 2 and 5. Enum.ToObject accepts values not named in the enum.
            temp = (MonitoringParm.BufferValue & 0xF0) >> 4;
            item.MonitoringOutputItem = (MonitoringOutputItem)Enum.ToObject(typeof(MonitoringOutputItem), temp);

            item = monItems.GetItem(1);
            temp = (MonitoringParm.BufferValue & 0xF);
            item.MonitoringOutputItem = (MonitoringOutputItem)Enum.ToObject(typeof(MonitoringOutputItem), temp);
            }
            finally
            {
                isLoadingMonItems = false;
            }
        }

        private void ChangeMonitoringParmFromMonItem()
        {
            // Times 16 moves item 0's quantity into bits 4 to 7, then the low nibble is replaced
            // by item 1's: a buffer of 0x00 with quantities 2 and 5 becomes 0x20 and then 0x25.
            Int32 temp = (Int32)monItems.GetItem(0).MonitoringOutputItem * 16;
            MonitoringParm.BufferValue = MonitoringParm.BufferValue - (MonitoringParm.BufferValue & 0xF0) + temp;

            temp = (Int32)monItems.GetItem(1).MonitoringOutputItem;
            MonitoringParm.BufferValue = MonitoringParm.BufferValue - (MonitoringParm.BufferValue & 0xF) + temp;
        }

        public void Download()
        {
            foreach (DranoVel.Product.Function.Parameter.IParameterItem item in parms)
            {
                DranoVel.Product.Function.Parameter.IParameterItem parm = item;
                // Copied to a local so it can be passed by ref.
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
        }

        /// <summary>
        /// Reacts to any property change of the parameter, not only its buffer value, and reloads
        /// both polarities.
        /// </summary>
        private void PolarityParm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ChangeMonItemFromPolarityParm();
        }

        private void MonitoringParm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ChangeMonItemFromMonitoringParm();
        }

        private void MonItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change of either item, including MaxValue set by UpdateMonCalctorParm,
            // rewrites both packed parameters unless items are being loaded.
            if (isLoadingMonItems)
            {
                return;
            }
            ChangePolarityParmFromMonItem();
            ChangeMonitoringParmFromMonItem();
        }
    }

    /// <summary>
    /// Holds one monitor channel: its polarity, its monitored quantity, a wrapper for its output
    /// parameter, and the maximum value and voltage used to scale that output.
    /// </summary>
    public class MonItem : NotifyPropertyChangedModel
    {
        public PolarityDir PolarityDir
        {
            get { return GetProperty(() => PolarityDir); }
            set { SetProperty(() => PolarityDir, value); }
        }

        public MonitoringOutputItem MonitoringOutputItem
        {
            get { return GetProperty(() => MonitoringOutputItem); }
            // Changing the monitored quantity recomputes MaxValue for the new quantity.
            set { SetProperty(() => MonitoringOutputItem, value, () => OnMonitoringOutputItemChanged()); }
        }

        public SolradexConfigParm OutputProportion { get; private set; }


        public double MaxValue
        {
            get { return GetProperty(() => MaxValue); }
            private set { SetProperty(() => MaxValue, value); }
        }
        public double MaxVoltage
        {
            get { return GetProperty(() => MaxVoltage); }
            private set { SetProperty(() => MaxVoltage, value); }
        }

        /// <summary>
        /// Reference voltage used as the divisor in Calculate: 10 for the A3 type and 8 for every
        /// other type.
        /// </summary>
        private double RevVoltage
        {
            get
            {
                if (deviceCode == SolradexDeviceTypeCode.A3)
                {
                    return 10;
                }
                else
                {
                    return 8;
                }
            }
        }

        public bool IsSurpportMonCalc
        {
            get
            {
                return deviceCode == SolradexDeviceTypeCode.A3 || deviceCode == SolradexDeviceTypeCode.A2R;
            }
        }

        ISolradexParameterSetting paramSetting;
        SolradexDeviceTypeCode deviceCode;

        public MonItem(SolradexDeviceTypeCode deviceCode, ISolradexParameterSetting paramSetting, IParameterItem outputProportion)
        {
            this.deviceCode = deviceCode;
            this.paramSetting = paramSetting;

            OutputProportion = new SolradexConfigParm(outputProportion);

            UpdateMonCalctorParm();
        }

        protected void OnMonitoringOutputItemChanged()
        {
            UpdateMonCalctorParm();
        }

        /// <summary>
        /// Sets MaxValue from the current quantity, only on supported types; speed items take the
        /// speed limit parameter's buffer value, torque items a percentage of the rated torque, two
        /// items fixed constants and two registers their parameter's buffer value. A quantity
        /// matching none of these branches, or an unsupported type, leaves MaxValue as it was.
        /// </summary>
        private void UpdateMonCalctorParm()
        {
            if (IsSurpportMonCalc)
            {
                if (MonitoringOutputItem == MonitoringOutputItem.MotorSpeed)
                {
                    SolradexParameter pSpeedLimit = paramSetting.GetParameter(-3, 32) as SolradexParameter;

                    MaxValue = Convert.ToDouble(pSpeedLimit.BufferValue);
                }
                else if (MonitoringOutputItem == MonitoringOutputItem.MotorTorque)
                {
                    SolradexParameter pTorqueLimit = paramSetting.GetParameter(-3, 30) as SolradexParameter;
                    SolradexParameter pPeakTorqueLimit = paramSetting.GetParameter(-3, 33) as SolradexParameter;
                    SolradexParameter pRatTorque = paramSetting.GetParameter(-3, 29) as SolradexParameter;

                    // A rated torque of zero gives MaxValue 0 instead of dividing; otherwise the
                    // lower of the two limits is taken as a percentage of it, for example limits
                    // 300 and 350 with rated torque 100 give 300.
                    if (pRatTorque.Value == 0)
                    {
                        MaxValue = 0;
                    }
                    else
                    {
                        MaxValue = ((Double)Math.Min(pTorqueLimit.Value, pPeakTorqueLimit.Value) / pRatTorque.Value) * 100;
                    }
                }
                else if (MonitoringOutputItem == MonitoringOutputItem.Frequency)
                {
                    MaxValue = 4.5;
                }
                else if (MonitoringOutputItem == MonitoringOutputItem.SpeedCommand)
                {
                    SolradexParameter pSpeedLimit = paramSetting.GetParameter(-3, 32) as SolradexParameter;

                    MaxValue = Convert.ToDouble(pSpeedLimit.BufferValue);
                }
                else if (MonitoringOutputItem == MonitoringOutputItem.TorqueCommand)
                {
                    SolradexParameter pTorqueLimit = paramSetting.GetParameter(-3, 30) as SolradexParameter;
                    SolradexParameter pPeakTorqueLimit = paramSetting.GetParameter(-3, 33) as SolradexParameter;
                    SolradexParameter pRatTorque = paramSetting.GetParameter(-3, 29) as SolradexParameter;

                    if (pRatTorque.Value == 0)
                    {
                        MaxValue = 0;
                    }
                    else
                    {
                        MaxValue = ((Double)Math.Min(pTorqueLimit.Value, pPeakTorqueLimit.Value) / pRatTorque.Value) * 100;
                    }
                }
                else if (MonitoringOutputItem == MonitoringOutputItem.VbusVoltage)
                {
                    MaxValue = 450;
                }
                else if (MonitoringOutputItem == MonitoringOutputItem.RegisterP1101)
                {
                    SolradexParameter parm = paramSetting.GetParameter(1, 101) as SolradexParameter;
                    // A parameter that is not found gives 0.
                    MaxValue = parm == null ? 0 : (Convert.ToDouble(parm.BufferValue));
                }
                else if (MonitoringOutputItem == MonitoringOutputItem.RegisterP1102)
                {
                    SolradexParameter parm = paramSetting.GetParameter(1, 102) as SolradexParameter;
                    MaxValue = parm == null ? 0 : (Convert.ToDouble(parm.BufferValue));
                }
            }
        }


        /// <summary>
        /// Returns the output proportion for a wanted voltage at a wanted value: MaxValue is
        /// refreshed, scaled to MaxVoltage, then expressed in hundredths of RevVoltage and
        /// truncated. For MaxValue 3000, requireValue 3000 and requireVoltage 8, MaxVoltage is 8
        /// and the result is 100 on non-A3 types or 80 on A3. Unsupported types return 0 and leave
        /// MaxVoltage unchanged.
        /// </summary>
        public Int32 Calculate(double requireValue, double requireVoltage)
        {
            if (IsSurpportMonCalc)
            {
                UpdateMonCalctorParm();

                MaxVoltage = MaxValue * requireVoltage / requireValue;
                return (Int32)(MaxVoltage * 100 / RevVoltage);
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Typed wrapper over CollectionBase; GetItem returns null if the stored object is not a
    /// MonItem and throws for an index out of range.
    /// </summary>
    public class MonItemCollection : System.Collections.CollectionBase
    {
        public void Add(MonItem item)
        {
            this.List.Add(item);
        }


        public void Remove(MonItem item)
        {
            this.List.Remove(item);
        }

        public MonItem GetItem(int index)
        {
            return this.List[index] as MonItem;
        }
    }
}
