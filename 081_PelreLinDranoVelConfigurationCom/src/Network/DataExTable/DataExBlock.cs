/*
 * Holds the settings of one data-exchange block as a plain mutable record: status flags, addresses
 * and amounts kept as strings, RPI timing, device identity codes, port, slot and chassis
 * placement, and connection instance numbers. Its only logic is the constructor, which gives every
 * property except ProdType, Port_Used, Port_Port and Port_Addr an explicit starting value.
 */
using System;
namespace PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable
{
    public class DataExBlock
    {
        /// <summary>
        /// Of the boolean flags, only CanAdjestRead, CanAdjestWrite and HasEds start true; all
        /// others start false.
        /// </summary>
        public bool CannotSetUpDeltaRTU { get; set; }
        public bool UserDefine { get; set; }
        public bool CanAdjestRead { get; set; }
        public bool CanAdjestWrite { get; set; }
        public bool isCfgZero { get; set; }
        public bool isRTUConn { get; set; }
        public bool isAIODIOConn { get; set; }
        public bool isASRTUConn { get; set; }
        public bool EDSNotComplete { get; set; }
        public bool Config_Error { get; set; }
        /// <summary>
        /// These string fields start as empty strings rather than null, so they can be read or
        /// concatenated without a null check.
        /// </summary>
        public string IpAddress { get; set; }
        public string BlockEnable { get; set; }
        public string InAddress { get; set; }
        public string OutAddress { get; set; }
        public string ReadAddress { get; set; }
        public string WriteAddress { get; set; }
        public string ReadAmount { get; set; }
        public string WriteAmount { get; set; }
        public string AdapterDeviceName { get; set; }
        public string ConnectionKey { get; set; }
        public string Multicast { get; set; }
        public string TriggerMode { get; set; }
        /// <summary>
        /// RPI is an unsigned number while its bounds RPI_Min and RPI_Max are strings, so they must
        /// be parsed before comparing; the defaults 20000, "1000" and "10000000" put the starting
        /// RPI inside that range.
        /// </summary>
        public uint RPI { get; set; }
        public string RPI_Min { get; set; }
        public string RPI_Max { get; set; }
        public string Timeout { get; set; }
        public ushort VendCode { get; set; }
        public ushort ProdCode { get; set; }
        /// <summary>
        /// ProdType and the three Port_ fields are never set in the constructor, so they stay at
        /// the ushort default of 0.
        /// </summary>
        public ushort ProdType { get; set; }
        public string AdapterEdsName { get; set; }
        public bool HasEds { get; set; }
        /// <summary>
        /// ConfigData is the only reference-type property left null by the constructor, so readers
        /// must check it before use.
        /// </summary>
        public byte[] ConfigData { get; set; }
        public string TagName { get; set; }
        public string UseTag { get; set; }
        public ushort Port_Used { get; set; }
        public ushort Port_Port { get; set; }
        public ushort Port_Addr { get; set; }
        /// <summary>
        /// RTU_Index starts at UInt16.MaxValue (65535), not 0 like the other ushort fields.
        /// </summary>
        public ushort RTU_Index { get; set; }
        public string RTUEdsName { get; set; }
        public int Slot { get; set; }
        public int Position { get; set; }
        public string Chassis { get; set; }
        public string DeviceCreateTime { get; set; }
        public ushort Fault_State { get; set; }
        public ushort O2T_Inst { get; set; }
        public ushort T2O_Inst { get; set; }
        public ushort Config_Inst { get; set; }
        public DataExBlock()
        {
            CannotSetUpDeltaRTU = false;        // rtu 通訊卡有無存在於工程內
            CanAdjestRead = true;               // 模型編輯器用 看 rtu 路徑有無存在於工程內
            CanAdjestWrite = true;              // 模型編輯器用 看 rtu 路徑有無存在於工程內
            isAIODIOConn = false;
            isCfgZero = false;
            isRTUConn = false;
            EDSNotComplete = false;
            IpAddress = "";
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
            RPI = 20000;
            RPI_Min = "1000";
            RPI_Max = "10000000";
            Timeout = "";
            VendCode = 799;
            ProdCode = 0;
            AdapterEdsName = "";
            HasEds = true;
            ConfigData = null;
            // UseTag and TagName both start as the string "0", not empty.
            UseTag = "0";
            TagName = "0";
            RTU_Index = UInt16.MaxValue;
            RTUEdsName = "";
            Slot = 0;
            Position = 0;
            Chassis = "";
            UserDefine = false;
            DeviceCreateTime = "";
            Fault_State = 0;
            O2T_Inst = 0;
            T2O_Inst = 0;
            Config_Inst = 0;
            Config_Error = false;
            isASRTUConn = false;    // 代表 RTU 接腳為AS本體用 
        }
    }
}
