/*
 * Builds the device range and device operation rule objects for one station. The constructor takes
 * the range behavior from a new DeviceRangeRuleManager. Dispatcher then picks the operation rule
 * by the station's concrete type and registers it on the station's master node, so both properties
 * are set once construction ends.
 */
using PelreLin.DranoVel.Station;
using SolsaVel.DeviceRule.DeviceRangeInterface;
using SolsaVel.DeviceRule.OperationInterface;

namespace PelreLin.DIAStudio.Station
{
    class DeviceOperationRuleManager
    {
        #region Public 建構函式
        #region DeviceOperationRuleManager 建構函式
        public DeviceOperationRuleManager(StationBase station)
        {
            this.DeviceRangeBehavior = new DeviceRangeRuleManager(station).DeviceRangeBehavior;

            this.Dispatcher(station);
        }
        #endregion DeviceOperationRuleManager 建構函式
        #endregion Public 建構函式

        #region Public 屬性
        #region DeviceRangeBehavior 元件存取行為定義介面

        /// <summary>
        /// 元件存取行為定義介面
        /// </summary>
        /// <value>元件存取行為定義介面</value>
        public IDeviceRangeBehavior DeviceRangeBehavior { get; }
        #endregion DeviceRangeBehavior 元件存取行為定義介面

        #region DeviceOperationBehavior 元件限制行為定義介面
        /// <summary>
        /// 元件限制行為定義介面
        /// </summary>
        /// <value>元件限制行為定義介面</value>
        public IDeviceOperationBehavior DeviceOperationBehavior { get; private set; }
        #endregion DeviceOperationBehavior 元件限制行為定義介面
        #endregion Public 屬性

        #region Private 方法
        #region Dispatcher 方法
        /// <summary>
        /// Only Station_AS and Station_AH are handled; any other station type leaves
        /// DeviceOperationBehavior null and registers nothing on the master node.
        /// </summary>
        private void Dispatcher(StationBase station)
        {
            if (station is Station_AS)
            {
                this.DeviceOperationBehavior = new DeviceOperationRuleAs((Station_AS)station);

                // Passes the master node the same rule instance this property exposes.
                station.MasterNode.SetDeviceOperationRule(this.DeviceOperationBehavior);
            }
            else if (station is Station_AH)
            {
                this.DeviceOperationBehavior = new DeviceOperationRuleAh((Station_AH)station);

                station.MasterNode.SetDeviceOperationRule(this.DeviceOperationBehavior);
            }
        }
        #endregion Dispatcher 方法
        #endregion Private 方法
    }
}
