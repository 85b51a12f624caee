/*
 * Holds the data exchanged with devices: helpers that pack port indices and format device bytes as
 * text, EtherCAT parameter packets, and the I/O configuration model of CPU modules, remote racks
 * and their parameters. IOModuleDataInfo is the root. It owns lists of PhysicalModule, each with a
 * fixed-layout ConfigData and a ParameterData of typed values, plus RTUGroup racks of further
 * modules. Its CalculateIOTableCode uses the extension methods in PhysicalModuleExtensions to feed
 * the CPU parameters, each module list and the module-enable bits, in a fixed order, into one
 * running CRC-32, so the order and byte layout here decide the resulting code. ParameterData can
 * also pack its user values into one byte array with PackUserData.
 */
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Bundles stateless conversion helpers: packing and unpacking master and slave port indices,
    /// and turning device type, IP and label bytes into strings.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class DataExBase
    {
        /// <summary>
        /// 取得Port值 (Port值為1Byte)
        /// 高4Bits Port為Master Port
        /// 低4Bits Port為Slave Port
        /// </summary>
        /// <param name="data">Port值為1Byte</param>
        /// <returns>Port索引值</returns>
        public byte GetMasterPortIndex(byte data)
        {
            // Keeps only the high nibble, so 0x35 gives master 3; the low nibble is read by the
            // byte overload of GetSlavePortIndex.
            return (byte)((data >> 4) & 0x0F);
        }


        /// <summary>
        /// 取得Port值 (Port值為2Bytes)
        /// 高2Bytes Port為Master Port
        /// 低2Bytes Port為Slave Port
        /// </summary>
        /// <param name="data">Port值為2Bytes</param>
        /// <returns>Port索引值</returns>
        public byte GetMasterPortIndex(UInt16 data)
        {
            // The high byte is the master, so 0x0102 gives 1; SetMasterAndSlaveIndexToWord puts
            // the master in that same byte.
            return (byte)(data >> 8);
        }

        /// <summary>
        /// 取得Port值 (Port值為1Byte)
        /// 高4Bits Port為Master Port
        /// 低4Bits Port為Slave Port
        /// </summary>
        /// <param name="data">Port值為1Byte</param>
        /// <returns>Port值為1Byte</returns>
        public byte GetSlavePortIndex(byte data)
        {
            // Keeps only the low nibble, so 0x35 gives slave 5.
            return (byte)(data & 0x0F);
        }

        /// <summary>
        /// 取得Port值 (Port值為2Bytes)
        /// 高2Bytes Port為Master Port
        /// 低2Bytes Port為Slave Port
        /// </summary>
        /// <param name="data">Port值為2Bytes</param>
        /// <returns>Port索引值</returns>
        public byte GetSlavePortIndex(ushort data)
        {
            // The low byte is the slave, so 0x0102 gives 2.
            return (byte)(data & 0xFF);
        }

        /// <summary>
        /// 設定Master Port & Slave Port
        /// (Port值為1Byte, 只適用在_组从信息用到的Port“高4Bits Port為Master Port,低4Bits Port為Slave Port”, EtherCAT的Master Port Value=0xFF的資料,所以不適用此法)
        /// </summary>
        /// <param name="master">Master Port</param>
        /// <param name="slave">Slave Port</param>
        /// <returns>Byte</returns>
        public byte SetMasterAndSlaveIndex(byte master, byte slave)
        {
            // Each input is cut to its low four bits, so only values 0 to 15 survive a round trip
            // through the getters: (3, 5) gives 0x35, and master 0x13 also gives 0x35.
            return (byte)(((master << 4) & 0xF0) | (slave & 0x0F));
        }

        /// <summary>
        /// 設定Master Port & Slave Port(Port值為1字組)
        /// </summary>
        /// <param name="master">Master Port</param>
        /// <param name="slave">Slave Port</param>
        /// <returns>UInt16</returns>
        public UInt16 SetMasterAndSlaveIndexToWord(byte master, byte slave)
        {
            // Each byte fills its own half of the word, so no masking is needed: (1, 2) gives
            // 0x0102, which the ushort getters split back into 1 and 2.
            return (UInt16)((master << 8) | slave);
        }

        /// <summary>
        /// 依據服務代碼取得資訊
        /// </summary>
        /// <param name="remoteDeviceType">服務代碼</param>
        /// <returns>資訊</returns>
        public String GetRemoteDeviceType(ulong remoteDeviceType)
        {
            // Formats the value as 16 upper-case hex digits with leading zeros, so 0x1A gives
            // 000000000000001A.
            return remoteDeviceType.ToString("X16");
        }

        public String GetRemoteDeviceType(ushort Vendor, ushort Devtype, ushort Code, ushort Major, ushort Minor)
        {
            // Clears bit 7 and the whole high byte of Major before formatting, so 0x0085 and
            // 0x0005 both print as 0005.
            ushort MajorWithoutREF = (ushort)(0x7F & Major);
            // Turns each part into four upper-case hex digits, giving a 20-character string in the
            // order Vendor, Devtype, Code, Major, Minor.
            return Vendor.ToString("X4") + Devtype.ToString("X4") + Code.ToString("X4") + MajorWithoutREF.ToString("X4") + Minor.ToString("X4");
        }

        /// <summary>
        /// 依據IPAddress資訊取得IP位置
        /// </summary>
        /// <param name="IPAddress">IP位置</param>
        /// <returns>IP資訊</returns>
        public String GetIPAddress(byte[] IPAddress)
        {
            // IPAddress takes 4 bytes as IPv4 or 16 bytes as IPv6 and throws ArgumentException for
            // any other length.
            return (new System.Net.IPAddress(IPAddress).ToString());
        }

        /// <summary>
        /// 依據LabelName資訊取得標籤
        /// </summary>
        /// <param name="LabelName">標籤名稱</param>
        /// <returns>標籤名稱資訊</returns>
        public String GetLabelName(byte[] LabelName)
        {
            // Decodes exactly the first 16 bytes with Encoding.Default, so a shorter array throws.
            // Trim runs before the NUL trim, and a NUL is not white space, so spaces that sit
            // before NUL padding are kept: "AB" followed by two spaces and then NULs returns "AB"
            // with the two spaces.
            return System.Text.Encoding.Default.GetString(LabelName, 0, 16).Trim().Trim(new char[] { '\0' });
        }
    }

    /// <summary>
    /// LabelName starts as an empty string, while the other two strings start as null and
    /// PortNumber starts at 0.
    /// </summary>
    public class SlaveDevicesInfo
    {
        /// <summary>
        /// 遠端裝置類型
        /// </summary>
        public string RemoteDeviceType { get; set; }
            
        /// <summary>
        /// Port數
        /// </summary>
        public int PortNumber { get; set; }

        /// <summary>
        /// 通訊內容
        /// </summary>
        public string NetworkInfo { get; set; }

        /// <summary>
        /// 標籤名稱
        /// </summary>
        public string LabelName { get; set; } = string.Empty;
    }

    /// <summary>
    /// Carries EtherCAT parameter requests and their results on top of CommResult. Each
    /// ParameterData entry pairs an address range with the bytes sent or received and the outcome
    /// of that packet.
    /// </summary>
    public class EtherCAT_DataInfo : CommResult
    {
        /// <summary>
        /// Both lists start empty rather than null, so callers can add entries right away.
        /// </summary>
        public EtherCAT_DataInfo()
        {
            ParameterDataList = new List<ParameterData>();
            TmpParameterDataList = new List<ParameterData>();
        }

        /// <summary>
        /// 裝置ID
        /// </summary>
        public UInt16 DeviceID { get; set; }

        /// <summary>
        /// 透過EtherCAT通訊搜尋站號(EtherCAT專用)
        /// </summary>
        public bool DoScan{ get; set; }

        /// <summary>
        /// 離開EtherCAT主站管理UserControl時，停止EtherCAT通訊
        /// </summary>
        public bool StopCommunicationFromUserControl { get; set; }

        /// <summary>
        /// 主站參數資料清單
        /// </summary>
        public List<ParameterData> ParameterDataList { get; set; }

        /// <summary>
        /// 主站參數資料(暫存)
        /// </summary>
        public List<ParameterData> TmpParameterDataList { get; set; }

        /// <summary>
        /// Holds one packet's data: the address range and Data go out, and PacketResult with its
        /// error code and text come back. These start as NONE and as empty strings.
        /// </summary>
        public class ParameterData
        {
            /// <summary>
            /// 起始裝置位址(起始HoldReg或起始Coil)
            /// 指定要讀取或寫入的軸編號或起始裝置位址
            /// </summary>
            public UInt32 StartingDeviceAddress { get; set; }

            /// <summary>
            /// 裝置數量(數量HoldReg或數量Coil)
            /// EtherCAT:從站Port1數量
            /// </summary>
            public UInt16 Quantity { get; set; }

            /// <summary>
            /// 實際與遠制執行結果
            /// </summary>
            public PacketResult PacketResult { get; set; } = PacketResult.NONE;

            /// <summary>
            /// 回應該封包所收到的錯誤代碼
            /// </summary>
            public string ErrorCode { get; set; } = string.Empty;

            /// <summary>
            /// 回應該封包所收到的錯誤敘述
            /// </summary>
            public string ErrorDescription { get; set; } = string.Empty;

            /// <summary>
            /// UI 傳送資料，也用於接收遠端回應的參數資料
            /// </summary>
            public byte[] Data { get; set; }
        }
    }

    /// <summary>
    /// 輸入/輸出模組的共同資訊
    /// </summary>
    public class IOModuleDataInfo
    {
        /// <summary>
        /// Only the first four members have explicit values; the rest continue from 0x5566, so
        /// EtherCAT_Master is 0x5567, DVP is 0x5568 and SERIAL is 0x5569.
        /// </summary>
        public enum FieldbusType
        {
            [System.ComponentModel.Description("None")]
            NONE = 0x0000,
            [System.ComponentModel.Description("CANopen")]
            CANopen = 0x1122,
            [System.ComponentModel.Description("EtherNet/IP")]
            EtherNetIP = 0x3344,
            [System.ComponentModel.Description("EtherNet/IP")]
            SD_CARD_RECOVER = 0x5566,
            // used by the PLC device (123)
            EtherCAT_Master,
            DVP,
            SERIAL
        }

        private ObservableCollection<MainRackGroup> mainRackGroupList;

        private ObservableCollection<ExtensionRackGroup> extensionRackGroupList;

        // 設定參數狀態值 

        /// <summary>
        /// 判斷參數內容是否為 Room270 參數狀態值；
        /// </summary>
        /// <remarks>true => DIS160A_CMD_SCAN_CPU_PARAMETER ; false = DIS160A_CMD_SCAN_ALL_PARAMETER</remarks>
        public bool ScanParameter
        {
            get;
            protected set;
        }

        /// <summary>
        /// 手動選伺服器卡訊息
        /// </summary>
        public FunctionCard ManualSelectFunctionCard
        {
            get;
            protected set;
        }

        /// <summary>
        /// NOTE: DVP-xP 才有
        /// 伺服器卡 NOC 模式，NOC 及 EtherCAT 功能 0: NOC, 1: EtherCAT, 2: AUTO。
        /// </summary>
        public int FCOPMWorkingMode
        {
            get;
            protected set;
        }

        /// <summary>
        /// CPU模組清單
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<PhysicalModule> CPUModuleList { get; set; }

        /// <summary>
        /// CPU特製開關參數資料
        /// </summary>
        public IEnumerable<ParameterDataInfo.CPUParameter> CPUParameter { get; set; }

        /// <summary>
        /// RTU群組淸單
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<RTUGroup> RTUGroupList { get; set; }

        /// <summary>
        /// 系統資訊
        /// </summary>
        public SystemInformation SystemInformation
        {
            get;
            protected set;
        }

        /// <summary>
        /// 在 SCAN 光儲存之儲存光指令資料的修正碼
        /// </summary>
        public string ExceptionCode
        {
            get;
            protected set;
        }

        public bool IsSpecificModuleSetting { get; set; }

        /// <summary>
        /// Both constructors create a fresh ModuleEnable. CalculateIOTableCode reads this property
        /// without a null check, so it should not be set to null.
        /// </summary>
        public ModuleEnable ModuleEnable { get; set; }

        /// <summary>
        /// Neither constructor sets this, so it starts as NONE (zero) until it is assigned.
        /// </summary>
        public FieldbusType CurFieldbusType { get; set; }

        /// <summary>
        /// Sets the scan mode and starts both lists empty. CPUParameter, SystemInformation and
        /// ExceptionCode stay null, and CPUParameter must be assigned before CalculateIOTableCode
        /// is called.
        /// </summary>
        public IOModuleDataInfo(bool scanParameter)
        {
            this.ScanParameter = scanParameter;
            this.CPUModuleList = new ObservableCollection<PhysicalModule>();
            this.RTUGroupList = new ObservableCollection<RTUGroup>();
            // Both card numbers start at -1, the same starting value that PhysicalModule gives its
            // FunctionCardType.
            this.ManualSelectFunctionCard = new FunctionCard {
                Card1 = -1,
                Card2 = -1
            };
            this.ModuleEnable = new ModuleEnable();
        }

        /// <summary>
        /// Both lists may be null here; ModuleEnable starts with its default settings.
        /// </summary>
        public IOModuleDataInfo(ObservableCollection<PhysicalModule> cpuModuleList = null, ObservableCollection<RTUGroup> rtuGroupList = null)
        {
            // Stores the references that were passed in, so later changes the caller makes to
            // these collections show up here. This constructor leaves ScanParameter false and
            // ManualSelectFunctionCard null.
            this.CPUModuleList = cpuModuleList;
            this.RTUGroupList = rtuGroupList;
            this.ModuleEnable = new ModuleEnable();
        }

        /// <summary>
        /// Maps only the three explicit codes 0x1122, 0x3344 and 0x5566. Every other value,
        /// including the values of EtherCAT_Master, DVP and SERIAL, returns NONE.
        /// </summary>
        public static FieldbusType FieldbusTypeByConfigWay(UInt16 configWay)
        {
            if (configWay == 0x1122)
            {
                return FieldbusType.CANopen;
            }
            if (configWay == 0x3344)
            {
                return FieldbusType.EtherNetIP;
            }
            if (configWay == 0x5566)
            {
                return FieldbusType.SD_CARD_RECOVER;
            }
            return FieldbusType.NONE;
        }

        /// <summary>
        /// 取得 I/O 清單的檢驗碼，值(Value)的型別屬性
        /// </summary>
        /// <param name="isCaculateRemoteRack">判斷是否為遠端機架(Remote rack)的檢驗碼</param>
        /// <param name="isCaculateModuleList">判斷是否為 I/O 模組對應位置的檢驗碼，若此選項為真則檢驗是否為CRC & 擴充屬性</param>
        /// <returns>CRC Value</returns>
        public System.UInt32 CalculateIOTableCodeValue(bool isCaculateRemoteRack, bool isCaculateModuleList)
        {
            // Gets the four CRC bytes from CalculateIOTableCode and combines them into one number.
            byte[] crcArray = CalculateIOTableCode(isCaculateRemoteRack, isCaculateModuleList);

            // Treats the first byte as the most significant, so bytes 12 34 56 78 give 0x12345678.
            return ((UInt32)crcArray[0] << 24)
                | ((UInt32)crcArray[1] << 16)
                | ((UInt32)crcArray[2] << 8)
                | (crcArray[3]);
        }

        /// <summary>
        /// 取得 I/O 清單的檢驗碼，值(Array)的型別屬性
        /// </summary>
        /// <param name="isCaculateRemoteRack">判斷是否為遠端機架(Remote rack)的檢驗碼</param>
        /// <param name="isCaculateModuleList">判斷是否為 I/O 模組對應位置的檢驗碼，若此選項為真則檢驗是否為CRC & 擴充屬性</param>
        /// <returns>CRC Byte[]</returns>
        public byte[] CalculateIOTableCode(bool isCaculateRemoteRack, bool isCaculateModuleList)
        {
            /// CPU Parameter - (ROM1 ~ ROM4)
            var calcCpuParameter = this.CPUParameter.CalculateIOTableCode();

            // ExceptionCode'status作為CPU Config占位符
            calcCpuParameter.Append(new byte[] { 0x00, 0x00, 0x00, 0x00 });

            /// I/O Modules - (MduleList's SubModules)
            if ((isCaculateModuleList) && (this.CPUModuleList != null) && (this.CPUModuleList.Count > 0))
            {
                // Hashes the CPU module list on its own, and only its four-byte CRC enters this
                // running CRC. It follows the CPU parameter bytes and the four zero bytes. A null
                // or empty list adds nothing.
                calcCpuParameter.Append(this.CPUModuleList.CalculateIOTableCode().GetCurrentHash());
            }

            /// Remote I/O Racks - (RTUGroupList's RTUModuleList's SubModules)
            if ((isCaculateModuleList & isCaculateRemoteRack) && (this.RTUGroupList != null) && (this.RTUGroupList.Count > 0))
            {
                // Remote racks count only when both flags are true. Each group with modules adds
                // its own four-byte CRC in list order, so reordering RTUGroupList changes the
                // code; groups with null or empty module lists are skipped.
                foreach (var rtu in this.RTUGroupList)
                {
                    if ((rtu.RTUModuleList != null) && (rtu.RTUModuleList.Count > 0))
                    {
                        calcCpuParameter.Append(rtu.RTUModuleList.CalculateIOTableCode().GetCurrentHash());
                    }
                }
            }

            /// Module Configuration enable
            if (this.ModuleEnable.HasModuleConfigurationEnable)
            {
                // The BitArray is built from the enable flags: flag i becomes bit i of the four
                // appended bytes, so enabled modules at positions 0 and 2 give 0x05, 0, 0, 0.
                var bitArray = new System.Collections.BitArray(this.ModuleEnable.ModuleConfigurationEnable);
                // BitArray.CopyTo fills whole bytes, so more than 32 flags do not fit these four
                // bytes and the call throws; with fewer flags the upper bits stay zero. A null
                // flag array with HasModuleConfigurationEnable set throws when the BitArray is
                // built.
                byte[] bitBytes = new byte[4];
                bitArray.CopyTo(bitBytes, 0);
                calcCpuParameter.Append(bitBytes);
            }

            // Returns the four-byte CRC and resets the accumulator. The CPU parameter extension
            // creates the accumulator fresh on each call, so every call starts from scratch. A
            // null CPUParameter throws at the first step, before anything is appended.
            return calcCpuParameter.GetHashAndReset();
        }
    }

    /// <summary>
    /// 實體的模組
    /// </summary>
    public class PhysicalModule
    {
        /// <summary>
        /// 機架編號
        /// </summary>
        public int RackNo { get; set; }

        /// <summary>
        /// 插槽編號
        /// </summary>
        public int SlotNo { get; set; }

        /// <summary>
        /// Hashed as one leading byte, 0x01 or 0x00, ahead of the module's other fields in the I/O
        /// table code.
        /// </summary>
        public bool IsSupportFunctionCard { get; set; }

        /// <summary>
        /// 實體的模組 的伺服卡
        /// </summary>
        public FunctionCard FunctionCardType { get; set; }

        /// <summary>
        /// 實體的模組 的模組資料
        /// </summary>
        public ConfigData ConfigData { get; set; }

        /// <summary>
        /// 實體的模組 的參數資料
        /// </summary>
        public ParameterData ParameterData { get; set; }

        /// <summary>
        /// 實體的模組 的額外資訊
        /// </summary>
        public LCModuleDataInfo LoadCellDataInfo { get; set; }

        /// <summary>
        /// Sets both card slots to -1 and leaves ConfigData, ParameterData and LoadCellDataInfo
        /// null. ConfigData must be set before the module is hashed, while a null ParameterData
        /// just means the module adds no parameter bytes.
        /// </summary>
        public PhysicalModule()
        {
            this.FunctionCardType = new FunctionCard { Card1 = -1, Card2 = -1 };
            this.IsSupportFunctionCard = false;
        }
    }

    /// <summary>
    /// 實際運作的RTU資料(遠端)
    /// </summary>
    public class RTUGroup
    {
        /// <summary>
        /// 機架編號
        /// </summary>
        public int RackNo { get; set; }

        /// <summary>
        /// Rack內的模組清單
        /// </summary>
        public ObservableCollection<PhysicalModule> RTUModuleList { get; set; }

        /// <summary>
        /// Starts with an empty module list, so a new group adds nothing to the remote-rack part of
        /// the I/O table code.
        /// </summary>
        public RTUGroup()
        {
            this.RTUModuleList = new ObservableCollection<PhysicalModule>();
        }
    }

    /// <summary>
    /// 模組資料
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ConfigData
    {
        /// <summary>
        /// 模組代碼
        /// </summary>
        public UInt16 moduleID;

        /// <summary>
        /// 模組韌體版本
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] version;

        /// <summary>
        /// X起始通道
        /// </summary>
        public byte xStartNo;

        /// <summary>
        /// X連續通道長度
        /// </summary>
        public byte xLength;

        /// <summary>
        /// Y起始通道
        /// </summary>
        public byte yStartNo;

        /// <summary>
        /// Y連續通道長度
        /// </summary>
        public byte yLength;

        /// <summary>
        /// D UINT Input起始通道
        /// </summary>
        public UInt16 dInStartNo;

        /// <summary>
        /// D UINT Input連續通道長度(以字組為單位)
        /// </summary>
        public byte dInLength;

        /// <summary>
        /// D UINT Output起始通道
        /// </summary>
        public UInt16 dOutStartNo;

        /// <summary>
        /// D UINT Output連續通道長度(以字組為單位)
        /// </summary>
        public byte dOutLength;

        /// <summary>
        /// Buffer1之D起始點
        /// </summary>
        public UInt16 buffer1_D_StartNo;

        /// <summary>
        /// Buffer2之D起始點
        /// </summary>
        public UInt16 buffer2_D_StartNo;

        /// <summary>
        /// 模組狀態
        /// </summary>
        public UInt16 moduleStatus;

        /// <summary>
        /// 模組錯誤碼
        /// </summary>
        public UInt16 moduleErrorCode;

        /// <summary>
        /// Puts 0x0200 in front of the 16-bit ID by joining two four-digit hex strings: moduleID
        /// 0x1234 gives "02001234", which is 0x02001234, or 33559092.
        /// </summary>
        public int ConvertModuleID()
        {
            UInt16 convert = 0x0200;

            string sconvert = convert.ToString("X4");
            string sID = this.moduleID.ToString("X4");

            return System.Convert.ToInt32(sconvert + sID, 16);
        }

        /// <summary>
        /// Takes four hex digits starting at the fourth character of the byte dump. Version 01 02
        /// 03 04 prints as "01020304", characters 3 to 6 are "2030", and the result is 0x2030, or
        /// 8240. With fewer than four version bytes there are too few characters and the copy
        /// throws.
        /// </summary>
        public int ConvertVersion()
        {
            char[] dest = new char[4];
            System.Text.StringBuilder sb = new System.Text.StringBuilder(System.BitConverter.ToString(version).Replace("-", ""));
            sb.CopyTo(3, dest, 0, dest.Length);
            return System.Convert.ToInt32(new string(dest), 16);
        }

        /// <summary>
        /// Reads all version bytes as one big-endian hex number, so 01 02 03 04 gives 0x01020304.
        /// With four bytes and a first byte of 0x80 or more, the result is negative, because
        /// base-16 parsing fills all 32 bits.
        /// </summary>
        public int ConvertRemoteEIPVersion()
        {
            return System.Convert.ToInt32(System.BitConverter.ToString(version).Replace("-", ""), 16);
        }

        /// <summary>
        /// X takes precedence: when both xLength and dInLength are non-zero, the input is reported
        /// as X. With no inputs it returns None, which is 0xFFFF, or 65535 as an int.
        /// </summary>
        public int ConvertInputDeviceName()
        {
            if (this.xLength > 0)
            {
                return (int)DevName.X;
            }
            else if (this.dInLength > 0)
            {
                return (int)DevName.D;
            }

            return (int)DevName.None;
        }

        /// <summary>
        /// Works like the input side, with Y checked before D, so a module that has both yLength
        /// and dOutLength reports Y.
        /// </summary>
        public int ConvertOutputDeviceName()
        {
            if (this.yLength > 0)
            {
                return (int)DevName.Y;
            }
            else if (this.dOutLength > 0)
            {
                return (int)DevName.D;
            }

            return (int)DevName.None;
        }

        /// <summary>
        /// Uses the same precedence as ConvertInputDeviceName, so the name, start and length all
        /// describe one area. With no inputs it returns 0.
        /// </summary>
        public int ConvertInputStartNo()
        {
            if (this.xLength > 0)
            {
                return this.xStartNo;
            }
            else if (this.dInLength > 0)
            {
                return this.dInStartNo;
            }

            return 0;
        }

        /// <summary>
        /// Follows the choice made by ConvertOutputDeviceName. The D start is 16-bit, while the Y
        /// start fits in a byte.
        /// </summary>
        public int ConvertOutputStartNo()
        {
            if (this.yLength > 0)
            {
                return this.yStartNo;
            }
            else if (this.dOutLength > 0)
            {
                return this.dOutStartNo;
            }

            return 0;
        }

        /// <summary>
        /// Returns the length of the area chosen by ConvertInputDeviceName, or 0 when there are no
        /// inputs.
        /// </summary>
        public int ConvertInputLength()
        {
            if (this.xLength > 0)
            {
                return this.xLength;
            }
            else if (this.dInLength > 0)
            {
                return this.dInLength;
            }

            return 0;
        }

        /// <summary>
        /// Follows the same pattern for outputs: yLength first, then dOutLength, otherwise 0.
        /// </summary>
        public int ConvertOutputLength()
        {
            if (this.yLength > 0)
            {
                return this.yLength;
            }
            else if (this.dOutLength > 0)
            {
                return this.dOutLength;
            }

            return 0;
        }

        /// <summary>
        /// Recognizes only 0x01 and 0x02; any other status, including 0, gives None.
        /// </summary>
        public ModuleStatus GetCurModuleStatus()
        {
            ModuleStatus status = ModuleStatus.None;

            switch (this.moduleStatus)
            {
                case 0x01:
                    status = ModuleStatus.Run;
                    break;
                case 0x02:
                    status = ModuleStatus.Stop;
                    break;
                default:
                    break;
            }

            return status;
        }

        /// <summary>
        /// Treats every code other than 0 and 1 as Error, so unknown codes are handled the same way
        /// as 0x02.
        /// </summary>
        public ModuleErrorCode GetCurModuleErrorCode()
        {
            ModuleErrorCode errorCode = ModuleErrorCode.None;

            switch (this.moduleErrorCode)
            {
                case 0x00:
                    errorCode = ModuleErrorCode.None;
                    break;
                case 0x01:
                    errorCode = ModuleErrorCode.Warning;
                    break;
                case 0x02:
                    errorCode = ModuleErrorCode.Error;
                    break;
                default:
                    errorCode = ModuleErrorCode.Error;
                    break;
            }

            return errorCode;
        }

        /// <summary>
        /// None is 0xFFFF, which the Convert*DeviceName methods return as 65535.
        /// </summary>
        public enum DevName
        {
            X = 0x000,
            Y = 0x001,
            D = 0x005,
            None = 0xffff,
        }
    }

    /// <summary>
    /// Stores a module's parameters as pairs of address and typed value. PackUserData and the I/O
    /// table hash both walk UserParameterDataList in insertion order, while Raw is a separate byte
    /// form that neither of them reads.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ParameterData
    {
        /// <summary>
        /// 簡化的模組參數資料
        /// </summary>
        public byte[] Raw
        {
            get;
            set;
        }

        /// <summary>
        /// The setters are internal, so other assemblies can fill these lists only through Add.
        /// </summary>
        public List<ParameterValue> UserParameterDataList { get; internal set; }

        public List<ParameterValue> AllParameterDataList { get; internal set; }

        /// <summary>
        /// Both lists start empty, though PackUserData and the hash still handle a null list.
        /// </summary>
        public ParameterData()
        {
            this.UserParameterDataList = new List<ParameterValue>();
            this.AllParameterDataList = new List<ParameterValue>();
        }

        /// <summary>
        /// Widens a single byte to a two-byte big-endian word with a zero high byte, so 0x05 is
        /// stored as 00 05 and packs and hashes as one word.
        /// </summary>
        public void Add(int address, byte value, bool isUserParameter = false)
        {
            this.Add(address, new byte[] { 0x00, value }, isUserParameter);
        }

        /// <summary>
        /// Stores the array as given. The hash writes it as it stands, so its bytes must already be
        /// in big-endian order.
        /// </summary>
        public void Add(int address, byte[] value, bool isUserParameter = false)
        {
            this.AddInternal(address, value, isUserParameter);
        }

        public void Add(int address, Int16 value, bool isUserParameter = false)
        {
            this.AddInternal(address, value, isUserParameter);
        }

        public void Add(int address, UInt16 value, bool isUserParameter = false)
        {
            this.AddInternal(address, value, isUserParameter);
        }

        public void Add(int address, Int32 value, bool isUserParameter = false)
        {
            this.AddInternal(address, value, isUserParameter);
        }

        public void Add(int address, UInt32 value, bool isUserParameter = false)
        {
            this.AddInternal(address, value, isUserParameter);
        }

        public void Add(int address, float value, bool isUserParameter = false)
        {
            this.AddInternal(address, value, isUserParameter);
        }

        public void Add(int address, double value, bool isUserParameter = false)
        {
            this.AddInternal(address, value, isUserParameter);
        }

        /// <summary>
        /// Every Add overload ends here. The value is boxed into one ParameterValue that goes into
        /// both lists, and repeated addresses are kept as separate entries in order.
        /// </summary>
        private void AddInternal<T>(int address, T value, bool isUserParameter)
        {
            var pv = new ParameterValue(address, value);
            this.UserParameterDataList.Add(pv);
            this.AllParameterDataList.Add(pv);
        }
        public byte[] PackUserData()
        {
            var sourcesBytes = Enumerable.Empty<byte>();
            // Passes IsLittleEndian to ToByteArray as its reverse flag, so the byte order is
            // chosen per machine.
            bool reverse = BitConverter.IsLittleEndian;

            // A null user list packs to an empty array; values are emitted in insertion order.
            foreach (var data in this.UserParameterDataList?.Select(x => x.Value) ?? Enumerable.Empty<ValueType>())
            {
                var bytes = data.ToByteArray(reverse);

                //Values of each word are sent from low to high in order.
                if (data.GetType() == typeof(double))
                {
                    // Splits the eight bytes into four two-byte words and reverses the word order
                    // while keeping the byte order inside each word, so A B C D E F G H becomes G
                    // H E F C D A B.
                    var bytes_0 = new[] { bytes[0], bytes[1] };
                    var bytes_1 = new[] { bytes[2], bytes[3] };
                    var bytes_2 = new[] { bytes[4], bytes[5] };
                    var bytes_3 = new[] { bytes[6], bytes[7] };
                    bytes = Enumerable.Empty<byte>().Concat(bytes_3).Concat(bytes_2).Concat(bytes_1).Concat(bytes_0).ToArray();
                }
                else if (data.GetType() == typeof(float))
                {
                    // Swaps a float's two words the same way, so A B C D becomes C D A B.
                    var bytes_0 = new[] { bytes[0], bytes[1] };
                    var bytes_1 = new[] { bytes[2], bytes[3] };

                    bytes = Enumerable.Empty<byte>().Concat(bytes_1).Concat(bytes_0).ToArray();
                }

                // Other values are appended exactly as ToByteArray returned them, with no word
                // swap.
                sourcesBytes = sourcesBytes.Concat(bytes);
            }

            // Materializes the lazy concatenation once; an empty list gives an empty array.
            return sourcesBytes.ToArray();
        }
    }

    /// <summary>
    /// Holds an address and a boxed value, both fixed once constructed. The value's runtime type
    /// decides how the hash and PackUserData turn it into bytes.
    /// </summary>
    public class ParameterValue
    {
        /// <summary>
        /// Parameter address
        /// </summary>
        public int Address { get; private set; }

        /// <summary>
        /// Parameter value
        /// </summary>
        public object Value { get; private set; }

        public ParameterValue(int address, object value)
        {
            this.Address = address;
            this.Value = value;
        }
    }

    /// <summary>
    /// 伺服器卡訊息
    /// </summary>
    public class FunctionCard
    {
        /// <summary>
        /// The PhysicalModule and IOModuleDataInfo constructors set the card numbers to -1 and
        /// leave the product code and version fields at zero.
        /// </summary>
        public int Card1 { get; set; }
        public int Card2 { get; set; }

        public ushort Card1ProductCode { get; set; }
        public ushort Card2ProductCode { get; set; }

        public ushort Card1Version { get; set; }
        public ushort Card2Version { get; set; }
    }

    /// <summary>
    /// 主要機架群組
    /// </summary>
    public class MainRackGroup
    {
    }

    /// <summary>
    /// 擴充機架群組
    /// </summary>
    public class ExtensionRackGroup
    {
    }

    /// <summary>
    /// LC系列模組共同資訊
    /// </summary>
    public class LCModuleDataInfo :
        CommResult
    {
        /// <summary>
        /// The identifiers are set once by the constructor; only the blocker values and the
        /// contents of the parameter list change afterwards.
        /// </summary>
        public UInt16 ModuleID { get; private set; }

        public UInt32 ModuleID_Address { get; private set; }

        public UInt32 ModuleVersion_Address { get; private set; }

        public int RackNo { get; private set; }

        public int SlotNo { get; private set; }

        public UInt32 Blocker_Address { get; private set; }

        public int Blocker_Value{ get; private set; }

        public List<LCParameterData> LCParameterDataList { get; private set; }

        /// <summary>
        /// Starts with an empty parameter list; the blocker address and value stay zero until
        /// SetBlockerInfo is called.
        /// </summary>
        public LCModuleDataInfo(UInt16 moduleID, UInt32 moduleID_Address, UInt32 moduleVersion_Address, int rackNo, int slotNo)
        {
            this.ModuleID = moduleID;
            this.ModuleID_Address = moduleID_Address;
            this.ModuleVersion_Address = moduleVersion_Address;
            this.RackNo = rackNo;
            this.SlotNo = slotNo;
            this.LCParameterDataList = new List<LCParameterData>();
        }

        /// <summary>
        /// 加入模組的基本參數
        /// </summary>
        /// <param name="crBeginAddress">CR起始位址</param>
        /// <param name="cr_Quantity">CR 符合資料的數量</param>
        public void Add(int crBeginAddress, int cr_Quantity)
        { 
            // Entries added through this overload have a null Raw.
            this.LCParameterDataList.Add(new LCParameterData(crBeginAddress, cr_Quantity));
        }

        /// <summary>
        /// 加入模組的基本參數
        /// </summary>
        /// <param name="crBeginAddress">CR起始位址</param>
        /// <param name="cr_Quantity">CR 符合資料的數量</param>
        /// <param name="rawData">參數Raw</param>
        public void Add(int crBeginAddress, int cr_Quantity, byte[] rawData)
        {
            this.LCParameterDataList.Add(new LCParameterData(crBeginAddress, cr_Quantity, rawData));
        }

        /// <summary>
        /// Widens the 16-bit address into the 32-bit Blocker_Address.
        /// </summary>
        public void SetBlockerInfo(UInt16 cr_Address,int value)
        {
            this.Blocker_Address = cr_Address;
            this.Blocker_Value = value;
        }
    }

    /// <summary>
    /// Adds a CR address range to ParameterData, so each entry also gets the two empty value lists
    /// from the base constructor.
    /// </summary>
    public class LCParameterData :
        ParameterData
    {
        public UInt32 CR_BeginAddress { get; private set; }

        public Int32 CR_Quantity { get; private set; }

        public LCParameterData(int crBeginAddress, int cr_Quantity, byte[] rawData = null)
        {
            this.CR_BeginAddress = (UInt32)crBeginAddress;
            this.CR_Quantity = cr_Quantity;

            // Assigns Raw only when data is given, so it stays null otherwise.
            if (rawData != null)
            {
                this.Raw = rawData;
            }
        }
    }

    /// <summary>
    /// 支援模組化設定的功能設置
    /// </summary>
    public sealed class ModuleEnable
    {
        /// <summary>
        /// When true, CalculateIOTableCode appends ModuleConfigurationEnable as a 32-bit mask; when
        /// false, the flag array is ignored even if it is set.
        /// </summary>
        public bool HasModuleConfigurationEnable
        {
            get;
            set;
        }

        /// <summary>
        /// Element i maps to bit i of the mask, so at most 32 entries fit, and the array must not
        /// be null while HasModuleConfigurationEnable is true.
        /// </summary>
        public bool[] ModuleConfigurationEnable
        {
            get;
            set;
        }
    }
}
