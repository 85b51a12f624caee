using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using System;
using System.IO;

using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using System.Collections.Generic;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable.EIP;


namespace PelreLin.DIAStudio.Configuration.DataExchangeTable.EIP
{
    /// <summary>
    /// 未知設備
    /// </summary>
    public class UnknownDevice : GeneralDevice
    {
        /// <summary>
        /// EIP 未知設備
        /// </summary>
        public UnknownDevice()
            : base()
        {
        }

        /// <summary>
        /// 指定EDS Name判斷是不是未知設備
        /// </summary>
        /// <param name="edsName"></param>
        /// <returns></returns>
        public static bool IsUnknownDevice(string edsName)
        {
            // Stays false if the lookup below throws, so a failed lookup reports the device as
            // known.
            bool isUnknown = false;

            try
            {
                // A null or empty EDS name counts as an unknown device.
                if (!string.IsNullOrEmpty(edsName))
                {
                    // Only the bare file name is used as the resource ID. For example,
                    // "dir\abc.eds" becomes "abc".
                    string edsResourceID = System.IO.Path.GetFileNameWithoutExtension(edsName);
                    EDSNetworkNodeInfo eDSNetworkNodeInfo = NetworkDataAPI.GetEIPEDSNetworkNodeInfo(edsResourceID);
                    // Only a CIPDeviceType of UnknowDevice marks the device as unknown. Any other
                    // type leaves the result false.
                    if (eDSNetworkNodeInfo.CIPDeviceType == CIPDeviceType.Unknown)
                    {
                        isUnknown = true;
                    }
                }
                else
                {
                    isUnknown = true;
                }
            }
            catch (Exception)
            {
            }
            return isUnknown;
        }
    }

    /// <summary>
    /// 物件資料格式(為了OK掉EIP Scan Device)
    /// </summary>
	public class DataExBlock
    {
        /// <summary>
        /// 無法設定原廠RTU
        /// </summary>
        public bool CannotSetUpDeltaRTU { get; set; }
        /// <summary>
        /// 使用者自行建立的
        /// </summary>
        public bool UserDefine { get; set; }
        /// <summary>
        /// 允許修改 Read Map
        /// </summary>
        public bool CanAdjestRead { get; set; }
        /// <summary>
        /// 允許修改 Write Map
        /// </summary>
        public bool CanAdjestWrite { get; set; }
        /// <summary>
        /// 是zero Config
        /// </summary>
        public bool isCfgZero { get; set; }
        /// <summary>
        /// 是否為RTU鏈結
        /// </summary>
        public bool isRTUConn { get; set; }
        /// <summary>
        /// 是否為AIO或DIO的Dual Mode鏈結
        /// </summary>
        public bool isAIODIOConn { get; set; }
        /// <summary>
        /// 是否為AS系列的RTU鏈結
        /// </summary>
        public bool isASRTUConn { get; set; }
        /// <summary>
        /// 是否EDS不完整
        /// </summary>
        public bool EDSNotComplete { get; set; }
        /// <summary>
        /// Config 有沒有問題
        /// </summary>
        public bool Config_Error { get; set; }
        /// <summary>
        /// IP
        /// </summary>
        public string IpAddress { get; set; }
        /// <summary>
        /// Enable
        /// </summary>
        public string BlockEnable { get; set; }
        /// <summary>
        /// 輸入資料位移量
        /// </summary>
        public string InAddress { get; set; }
        /// <summary>
        /// 輸出資料位移量
        /// </summary>
        public string OutAddress { get; set; }
        /// <summary>
        /// 讀取寄存器位移量
        /// </summary>
        public string ReadAddress { get; set; }
        /// <summary>
        /// 寫入寄存器位移量
        /// </summary>
        public string WriteAddress { get; set; }
        /// <summary>
        /// 讀取寄存器長度
        /// </summary>
        public string ReadAmount { get; set; }
        /// <summary>
        /// 寫入寄存器長度
        /// </summary>
        public string WriteAmount { get; set; }
        /// <summary>
        /// Adapter 鏈結名稱
        /// </summary>
        public string AdapterDeviceName { get; set; }
        /// <summary>
        /// Connection Key
        /// </summary>
        public string ConnectionKey { get; set; }
        /// <summary>
        /// Connection Multicast
        /// </summary>
        public string Multicast { get; set; }
        /// <summary>
        /// Connection Trigger Mode
        /// </summary>
        public string TriggerMode { get; set; }
        /// <summary>
        /// Connection RPI
        /// </summary>
        public UInt32 RPI { get; set; }
        /// <summary>
        /// Connection RPI MIN
        /// </summary>
        public string RPI_Min { get; set; }
        /// <summary>
        /// Connection RPI MAX
        /// </summary>
        public string RPI_Max { get; set; }
        /// <summary>
        /// Connection Timeout
        /// </summary>
        public string Timeout { get; set; }
        /// <summary>
        /// Vendor Code
        /// </summary>
        public UInt16 VendCode { get; set; }
        /// <summary>
        /// Product Code
        /// </summary>
        public UInt16 ProdCode { get; set; }
        /// <summary>
        /// Product Type
        /// </summary>
        public UInt16 ProdType { get; set; }
        /// <summary>
        /// Adapter EDS檔的名稱
        /// </summary>
        public string AdapterEdsName { get; set; }
        /// <summary>
        /// 此網路節點有沒有EDS檔
        /// </summary>
        public bool HasEds { get; set; }
        /// <summary>
        /// Config Data
        /// </summary>
        public byte[] ConfigData { get; set; }
        /// <summary>
        /// tag Name
        /// </summary>
        public string TagName { get; set; }
        /// <summary>
        /// a is read boolean
        /// </summary>
        public string UseTag { get; set; }

        /// <summary>
        /// COM Port使用通道
        /// </summary>
		public ushort Port_Used { get; set; }
        /// <summary>
        /// COM Port開啟
        /// </summary>
        public ushort Port_Port { get; set; }
        /// <summary>
        /// COM Port slave addr
        /// </summary>
        public ushort Port_Addr { get; set; }
        /// <summary>
        /// RTU slave addr
        /// </summary>
        public ushort RTU_Index { get; set; }
        /// <summary>
        /// RTU EDS Name
        /// </summary>
        public string RTUEdsName { get; set; }
        /// <summary>
        /// Slot
        /// </summary>
        public int Slot { get; set; }

        /// <summary>
        /// Position
        /// </summary>
        public int Position { get; set; }
        /// <summary>
        /// Chassis
        /// </summary>
        public string Chassis { get; set; }

        /// <summary>
        /// 目前Table所指向的設備的創建時間
        /// </summary>
        public string DeviceCreateTime { get; set; }
        /// <summary>
        /// 當通訊斷線時,輸出模式
        /// </summary>
        public ushort Fault_State { get; set; }
        /// <summary>
        /// Output Instance
        /// </summary>
        public ushort O2T_Inst { get; set; }
        /// <summary>
        /// Input Instance
        /// </summary>
        public ushort T2O_Inst { get; set; }
        /// <summary>
        /// Config Instance
        /// </summary>
        public ushort Config_Inst { get; set; }

        /// <summary>
        /// 指定條件的建構子
        /// </summary>
        public DataExBlock()
        {
            // Reading and writing maps are adjustable by default. All the connection-kind flags
            // start false.
            CannotSetUpDeltaRTU = false;
            CanAdjestRead = true;
            CanAdjestWrite = true;
            isAIODIOConn = false;
            isCfgZero = false;
            isRTUConn = false;
            EDSNotComplete = false;
            // 初始化設定值
            IpAddress = "";
            // Blocks start enabled. The string "1" is the enabled value.
            BlockEnable = "1";
            InAddress = "";
            OutAddress = "";
            ReadAddress = "";
            WriteAddress = "";
            ReadAmount = "";
            WriteAmount = "";
            AdapterDeviceName = "";
            ConnectionKey = "";
            Multicast = "";
            TriggerMode = "";
            // The default RPI of 20000 lies inside the RPI_Min..RPI_Max range of 1000 to 10000000
            // set just below. Those bounds are strings, so any check has to parse them.
            RPI = 20000;
            RPI_Min = "1000";
            RPI_Max = "10000000";
            Timeout = "";
            // New blocks default to vendor code 799 with product code 0. ProdType is left at 0.
            VendCode = 799;
            ProdCode = 0;
            AdapterEdsName = "";
            // A block is assumed to have an EDS file until it is told otherwise.
            HasEds = true;
            // ConfigData starts null, not as an empty array, so readers must handle null.
            ConfigData = null;
            // UseTag and TagName both default to the string "0", not to an empty string.
            UseTag = "0";
            TagName = "0";
            // 0xFFFF is the starting RTU_Index, distinct from any real index 0 and above, while
            // RTUEdsName stays empty.
            RTU_Index = 0xFFFF;
            RTUEdsName = "";
            Slot = 0;
            Position = 0;
            Chassis = "";
            UserDefine = false;
            DeviceCreateTime = "";
            // Fault state and all three instance numbers start at 0.
            Fault_State = 0x00;
            O2T_Inst = 0x00;
            T2O_Inst = 0x00;
            Config_Inst = 0x00;
            Config_Error = false;
            isASRTUConn = false;
        }
    }
}
