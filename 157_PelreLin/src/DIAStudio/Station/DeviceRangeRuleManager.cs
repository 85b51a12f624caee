using PelreLin.DranoVel.Station;
using PelreLin.DIAStudio.Network.EtherCAT;
using SolsaVel.DeviceRule;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;


namespace PelreLin.DIAStudio.Station
{
    /// <summary>
    /// Picks the device-range behaviour for a station's network type.
    /// </summary>
    public class DeviceRangeRuleManager
    {
        #region ---  Constructors  ---

        /// <summary>
        /// 初始化 <see cref="DeviceRangeRuleManager"/> 類別的新執行個體。
        /// </summary>
        public DeviceRangeRuleManager(StationBase station)
        {
            Dispatcher(station);
        }

        #endregion

        #region Properties
        public SolsaVel.DeviceRule.DeviceRangeInterface.IDeviceRangeBehavior DeviceRangeBehavior { get; private set; }
        #endregion 
        #region ---  Methods  ---

        /// <summary>
        /// An AS master node gets the rule of its CPU family, an AH master node whose CPU has limits the AH
        /// rule (the rules read their limits from the CPU's IDeviceRangeRule); every other station gets the
        /// not-supported rule.
        /// </summary>
        private void Dispatcher(StationBase station)
        {
            var master = station.MasterNode;
            var cpu = (master as NodeInfo_AS)?.GetMainModuleBase().FieldBus.HardwareConfiguration;

            if (cpu is As524cVariantCpuBase)
                DeviceRangeBehavior = new DeviceRangeRuleAs524cVariant(station);
            else if (cpu is As300VariantCpuBase)
                DeviceRangeBehavior = new DeviceRangeRuleAs300Variant(station);
            else if (master is NodeInfo_AH && master.GetMainModuleBase()?.FieldBus.HardwareConfiguration is IDeviceRangeRule)
                DeviceRangeBehavior = new DeviceRangeRuleAh(station);
            else
                DeviceRangeBehavior = new DeviceRangeRuleNotSupport();
        }

        #endregion

    }
}
