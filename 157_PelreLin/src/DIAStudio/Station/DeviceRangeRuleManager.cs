using PelreLin.DranoVel.Station;
using PelreLin.DIAStudio.Network.EtherCAT;
using SolsaVel.DeviceRule;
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
        /// Every station currently gets the not-supported rule, whatever its master node.
        /// </summary>
        private void Dispatcher(StationBase station)
        {
            var master = station.MasterNode;

            DeviceRangeBehavior = new DeviceRangeRuleNotSupport();
        }

        #endregion

    }
}
