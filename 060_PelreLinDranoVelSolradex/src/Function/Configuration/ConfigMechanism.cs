/*
 * Exposes five device parameters, looked up by group and index in a configuration's parameter
 * unit, as a configuration tool, and copies their values to and from that unit. ConfigMechanism
 * keeps the parameters in a list, which Download and Upload walk in order. It also pairs each of
 * the four N parameters with the D parameter as EGearItem entries for display. IsEnabled is
 * computed from the configuration's control mode and full closed mode each time it is read.
 * PulseFilterItem is a fixed index and description pair.
 */
namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.ComponentModel;
    using System.Dynamic;

    using PelreLin.DranoVel.UIFramework.Mvvm;

    using PelreLin.DranoVel.Product.Function;
    using PelreLin.DranoVel.Product.Function.Parameter;

    using PelreLin.DranoVel.Solradex.Resource;
    using PelreLin.DranoVel.Solradex.Function.Parameter;
    using Caliburn.Micro;
    using System.Windows.Markup;

    public class ConfigMechanism : NotifyPropertyChangedModel, IConfigTool
    {
        public const string TOOL_NAME = "SolradexConfigMechanism";
        private SolradexDeviceConfiguration config = null;
        #region UI Properties

        public bool IsEnabled
        {
            get
            {
                // Stays false unless the control mode is one of the eleven listed modes and full
                // closed mode is Enable. For example, PT_S with Enable gives true, while PT_S with
                // any other setting, or any unlisted mode, gives false.
                bool isEnabled = false;

                if (this.config.ControlMode == SolradexConfigurationControlMode.CANopen_F ||
                 this.config.ControlMode == SolradexConfigurationControlMode.CANopen_H ||
                 this.config.ControlMode == SolradexConfigurationControlMode.PR ||
                 this.config.ControlMode == SolradexConfigurationControlMode.PR_S ||
                 this.config.ControlMode == SolradexConfigurationControlMode.PR_T ||
                 this.config.ControlMode == SolradexConfigurationControlMode.PT ||
                 this.config.ControlMode == SolradexConfigurationControlMode.PT_PR ||
                 this.config.ControlMode == SolradexConfigurationControlMode.PT_PR_S ||
                 this.config.ControlMode == SolradexConfigurationControlMode.PT_PR_T ||
                 this.config.ControlMode == SolradexConfigurationControlMode.PT_S ||
                 this.config.ControlMode == SolradexConfigurationControlMode.PT_T)
                {
                    //檢查是否為全閉環模式(Full closed mode)
                    if (this.config.FullClosedMode == SolradexConfigurationFullClosedMode.Enable)
                    {
                        isEnabled = true;
                    }
                }

                return isEnabled;
            }
        }

        public ISolradexDeviceInfo DeviceInfo
        {
            get
            {
                return this.config.DeviceInfo;
            }
        }

        /// <summary>
        /// Null when the configuration, its resource or its parameter unit is null; the parameter
        /// getters below then call GetParameter on that null and throw NullReferenceException.
        /// </summary>
        private ISolradexParameterSetting SolradexParameterSetting { get { return this.config?.SolradexResource?.ParameterUnit; } }

        /// <summary>
        /// The lookup runs on every access, and `as` yields null when the stored item is not an
        /// SolradexParameter.
        /// </summary>
        private SolradexParameter EGearN1Parm { get { return this.SolradexParameterSetting.GetParameter(1, 44) as SolradexParameter; } }
        /// <summary>
        /// N2 to N4 come from group 2, indexes 60 to 62, while N1 and D come from group 1, indexes
        /// 44 and 45.
        /// </summary>
        private SolradexParameter EGearN2Parm { get { return this.SolradexParameterSetting.GetParameter(2, 60) as SolradexParameter; } }
        private SolradexParameter EGearN3Parm { get { return this.SolradexParameterSetting.GetParameter(2, 61) as SolradexParameter; } }
        private SolradexParameter EGearN4Parm { get { return this.SolradexParameterSetting.GetParameter(2, 62) as SolradexParameter; } }
        private SolradexParameter EGearDParm { get { return this.SolradexParameterSetting.GetParameter(1, 45) as SolradexParameter; } }
        /// <summary>
        /// The collection is exposed as a non-generic ICollection; each of its entries is an
        /// EGearItem.
        /// </summary>
        public ICollection EGearItemCollection { get { return this.eGearItemCollection; } }


        /// <summary>
        /// Filled in the order N1, N2, N3, N4, D, which is the order Download and Upload follow. An
        /// entry is null if its lookup did not return a SolradexParameter.
        /// </summary>
        private List<SolradexParameter> parms = new List<SolradexParameter>();
        private EGearItemCollection eGearItemCollection = new EGearItemCollection();

        #endregion UI Properties

        #region Constructors

        /// <summary>
        /// The config field must be set first, because every parameter getter called below reads
        /// it.
        /// </summary>
        public ConfigMechanism(SolradexDeviceConfiguration config)
        {
            this.config = config;

            parms.Add(this.EGearN1Parm);
            parms.Add(this.EGearN2Parm);
            parms.Add(this.EGearN3Parm);
            parms.Add(this.EGearN4Parm);
            parms.Add(this.EGearDParm);

            // Each item gets the result of its own D lookup, so all four items pair their N
            // parameter with the D parameter.
            this.eGearItemCollection.Add(new EGearItem(EGearN1Parm, EGearDParm));
            this.eGearItemCollection.Add(new EGearItem(EGearN2Parm, EGearDParm));
            this.eGearItemCollection.Add(new EGearItem(EGearN3Parm, EGearDParm));
            this.eGearItemCollection.Add(new EGearItem(EGearN4Parm, EGearDParm));
            

            this.ResetAllParmsToValue();
        }
        #endregion

        #region Event handlers

        private void ResetAllParmsToValue()
        {
        }

        private void ResetAllParmsFromValue()
        {
        }

        /// <summary>
        /// Writes each listed parameter to the parameter unit in list order. The local
        /// IParameterItem is needed because a ref argument must be a variable of exactly that type,
        /// and a foreach variable can't be passed by ref. Any item the call assigns back to that
        /// local is dropped.
        /// </summary>
        public void Download()
        {
            foreach (var parm in parms)
            {
                IParameterItem parameterItem = parm;
                this.SolradexParameterSetting.SetValue(ref parameterItem, true);
            }
        }

        /// <summary>
        /// Reads each parameter back from the unit in the same order as Download, and likewise
        /// drops any item assigned back to the ref local.
        /// </summary>
        public void Upload()
        {
            foreach (var parm in parms)
            {
                IParameterItem parameterItem = parm;
                this.SolradexParameterSetting.GetValue(ref parameterItem, true);
            }
        }


        #endregion Event Handlers
    }

    /// <summary>
    /// The setters are private, so Index and Description are fixed once the constructor has set
    /// them.
    /// </summary>
    public class PulseFilterItem : NotifyPropertyChangedModel
    {
        public int Index
        {
            get { return GetProperty(() => Index); }
            private set { SetProperty(() => Index, value); }
        }


        public string Description
        {
            get { return GetProperty(() => Description); }
            private set { SetProperty(() => Description, value); }
        }

        public PulseFilterItem(int index, string description)
        {
            this.Index = index;
            this.Description = description;
        }
    }


    /// <summary>
    /// A typed wrapper over the list that CollectionBase keeps. GetItem returns null when the entry
    /// isn't an EGearItem, and it throws ArgumentOutOfRangeException when the index is out of
    /// range.
    /// </summary>
    public class EGearItemCollection : System.Collections.CollectionBase
    {

        public void Add(EGearItem item)
        {
            this.List.Add(item);
        }
        public void Remove(EGearItem item)
        {
            this.List.Remove(item);
        }
        public EGearItem GetItem(int index)
        {
            return this.List[index] as EGearItem;
        }
    }

}
