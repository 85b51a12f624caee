/*
 * Mutable holder for a data-exchange master's network context: the fieldbus type, the protocol
 * version, the master node, the master port, the line and the CANopen network. The empty
 * constructor sets nothing, so FieldbusType holds the enum's zero value, the two integers start at
 * 0, and Master, NetworkLine and CANopenNetworkInfos start null until a caller assigns them.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DIAStudio.Configuration.NetworkTopology.Model
{
    /// <summary>
    /// 数据交换主站的网络相关信息
    /// </summary>
    public class DataExNetworkInfo
    {
        public DataExNetworkInfo()
        {
        }

        /// <summary>
        /// 数据交换的主站的总线类型  设路由时，请注意转化后的总线是它级联的从站的总线
        /// </summary>
        public FieldbusType FieldbusType
        {
            get;
            set;
        }

        /// <summary>
        /// 数据交换使用的协议版本
        /// </summary>
        public int DataExchStructVersion
        {
            get;
            set;
        }

        /// <summary>
        /// 数据交换的主站
        /// </summary>
        public NetworkNodeInfo Master
        {
            get;
            set;
        }

        /// <summary>
        /// 数据交换主站使用的端口号
        /// </summary>
        public int MasterPortId
        {
            get;
            set;
        }

        /// <summary>
        /// 数据交换使用的线路信息
        /// </summary>
        public NetworkLineInfo NetworkLine
        {
            get;
            set;
        }


        /// <summary>
        /// CANopen 网络
        /// </summary>
        public CANopenNetwork CANopenNetworkInfos
        {
            get; set;
        }
    }
}
