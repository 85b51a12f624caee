using PelreLin.DranoVel.Product.Function.Parameter;

namespace PelreLin.DIAStudio.Configuration.NetworkTopology.Model
{
    /// <summary>
    /// 仅用作传输设备参数使用
    /// </summary>
    public class DeviceParameterInfo
    {
        /// <summary>
        /// Transfer holder only: nothing here reads, validates or links the items. Every slot
        /// starts null, so consumers must null-check each one.
        /// </summary>
        public DeviceParameterInfo()
        {
        }

        /// <summary>
        /// IP地址
        /// </summary>
        public IParameterItem StationIP
        {
            get;
            set;
        }

        /// <summary>
        /// IP地址
        /// </summary>
        public IParameterItem StationIP2
        {
            get;
            set;
        }

        /// <summary>
        ///  IP地址
        /// </summary>
        public IParameterItem StationIP3
        {
            get;
            set;
        }

        /// <summary>
        /// IP地址
        /// </summary>
        public IParameterItem StationIP4
        {
            get;
            set;
        }

        /// <summary>
        /// 子网掩码
        /// </summary>
        public IParameterItem Mask
        {
            get;
            set;
        }

        /// <summary>
        /// 默认网关
        /// </summary>
        public IParameterItem GateWay
        {
            get;
            set;
        }

        /// <summary>
        /// 波特率
        /// </summary>
        public IParameterItem BaudRate
        {
            get;
            set;
        }

        /// <summary>
        /// 自定义波特率
        /// </summary>
        public IParameterItem CustomBaudRate
        {
            // Separate from BaudRate and BitRate; this class does not fall back from one to
            // another.
            get;
            set;
        }

        /// <summary>
        /// 数据位
        /// </summary>
        public IParameterItem DataBit
        {
            get;
            set;
        }

        /// <summary>
        /// 奇偶位
        /// </summary>
        public IParameterItem ParityBit
        {
            get;
            set;
        }

        /// <summary>
        /// 停止位
        /// </summary>
        public IParameterItem StopBit
        {
            get;
            set;
        }

        /// <summary>
        /// 通信模式
        /// </summary>
        public IParameterItem CommMode
        {
            get;
            set;
        }

        /// <summary>
        /// 通信协议
        /// </summary>
        public IParameterItem Protocol
        {
            get;
            set;
        }

        /// <summary>
        /// 波特率
        /// </summary>
        public IParameterItem BitRate
        {
            // A separate slot from BaudRate even though both share the same description; a
            // consumer reads only the slot it expects.
            get;
            set;
        }

        /// <summary>
        /// MODBUS界面
        /// </summary>
        public IParameterItem MODBUSInterface
        {
            get;
            set;
        }

        /// <summary>
        /// CANOpen模式
        /// </summary>
        public IParameterItem CANopenMode
        {
            get;
            set;
        }
    }
}
