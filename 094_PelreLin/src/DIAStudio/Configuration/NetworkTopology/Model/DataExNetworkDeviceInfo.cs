/*
 * Immutable record of one data-exchange master: its device id, port id, name and fieldbus type,
 * all kept as strings.
 */
namespace PelreLin.DIAStudio.Configuration.NetworkTopology.Model
{
    /// <summary>
    /// 数据交换主站的设备信息
    /// </summary>
    public class DataExNetworkDeviceInfo
    {
        /// <summary>
        /// Every argument is stored exactly as passed, with no parsing or checks; null or empty
        /// strings are accepted.
        /// </summary>
        public DataExNetworkDeviceInfo(string deviceId, string portID, string deviceName, string fieldbusType)
        {
            this.DeviceId = deviceId;
            this.PortID = portID;
            this.DeviceName = deviceName;
            this.FieldbusType = fieldbusType;
        }

        public string DeviceId
        {
            get;
            private set;
        }

        public string PortID
        {
            get;
            private set;
        }

        public string DeviceName
        {
            get;
            private set;
        }

        public string FieldbusType
        {
            get;
            private set;
        }
    }
}
