/*
 * Describes one fieldbus data-exchange table and converts its records to and from the byte images
 * exchanged with the device. The constructors choose a protocol-specific IDataExInfo (Modbus,
 * Modbus TCP, Modbus TCP V2, EtherNet/IP or CANopen) from Fieldbus. That object keeps the decoded
 * records and derives an ID and the slave-device list from them. PackData serializes a list of
 * fixed-layout records; for the Modbus kinds it passes the bytes to AddAdditionalDataInfo, which
 * appends a run-mode trailer with an LRC or prepends a CRC header. UnpackData cuts a received
 * buffer back into records of the marshalled size of T, and the nested byte-packed record classes
 * fix those layouts.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class DataExTableInfo
    {
        /// <summary>
        /// 現場匯流排類別
        /// </summary>
        public enum FieldbusType
        {
            [Description("Modbus")]
            Modbus,
            [Description("ModbusTcp")]
            ModbusTcp,
            /// <summary>
            /// Its Description text is the same as ModbusTcp's, so text taken from the Description
            /// attribute does not tell the two kinds apart.
            /// </summary>
            [Description("ModbusTcp")]
            ModbusTcp_V2,
            [Description("EtherNetIP")]
            EtherNetIP,
            [Description("CANopen")]
            CANopen,
            [Description("EtherNet")]
            EtherNet,
            [Description("ProfiBUS_DP")]
            ProfiBUS_DP,
            [Description("ProfiBus")]
            ProfiBus,
            [Description("CC_Link")]
            CC_Link,
            [Description("DLM")]
            DLM,
            [Description("CompoBus_S")]
            CompoBus_S,
            [Description("None")]
            None,
            [Description("CANopenMaster")]
            CANopenMaster,
            [Description("DeviceNet")]
            DeviceNet,
            [Description("EtherCAT")]
            EtherCAT,
            [Description("EthernetModbusSerial")]
            EthernetModbusSerial,
        // used by 119 (network configuration)
        RTU
        }
        /// <summary>
        /// AS_SERIES is value 0, so a new EIPInfo reports AS_SERIES until DeviceType is assigned;
        /// it is the only kind EIPInfo.GetSlaveDevicesConnectionInfo builds a list for.
        /// </summary>
        public enum DeviceType
        {
            AS_SERIES,
            AH_SERIES

        }

            /// <summary>
        /// 功能卡類別
        /// </summary>
        public enum FunCardType
        {
            /// <summary>
            /// 第一片功能卡
            /// </summary>
            CARD1,
            /// <summary>
            /// 第二片功能卡
            /// </summary>
            CARD2,
            /// <summary>
            /// FEN02揚聲器
            /// </summary>
            FEN02,
            /// <summary>
            /// 主機
            /// </summary>
            None,
            AS,
        // used by 119 (network configuration)
        SlotA, SlotB, Slot0, Slot1, Ethernet, DVPCOPM, Embeeded
        }

        /// <summary>
        /// 取得/設置 匯流排類別
        /// </summary>
        public FieldbusType Fieldbus { get; set; }
        /// <summary>
        /// Built by the constructors from Fieldbus. Assigning Fieldbus afterwards does not replace
        /// it, and any fieldbus other than Modbus, ModbusTcp, ModbusTcp_V2, EtherNetIP and CANopen
        /// leaves it null.
        /// </summary>
        public IDataExInfo DataExInfo { get; set; }
        /// <summary>
        /// 取得/設置 是否為CPU或數位IO資料交換表
        /// </summary>
        public bool IsCPUorNIO { get; set; }
        /// <summary>
        /// 取得/設置 功能卡類別
        /// </summary>
        public FunCardType FunCard { get; set; }
        /// <summary>
        /// 取得/設置 Rack編號
        /// </summary>
        public int RackNo { get; set; }
        /// <summary>
        /// 取得/設置 Slot編號
        /// </summary>
        public int SlotNo { get; set; }
        /// <summary>
        /// 取得/設置 站號或Device Node是否已被使用
        /// </summary>
        public bool IsAlreadyUsed { get; set; }
        /// <summary>
        /// 取得/設置 站號或Device Node是否Config Diff
        /// </summary>
        public bool IsDiffConfig { get; set; }

        /// <summary>
        /// 取得/設置 匯入/匯出狀態
        /// </summary>
        public ResultStatus ResultStatus { get; set; }
        public FailureType ErrorType { get; set; }
        /// <summary>
        /// 取得/設置 是否DVP模組
        /// </summary>
        public bool IsDVPModule { get; private set; }
        /// <summary>
        /// 取得/設置 允許DVP介面模組為DDDE開啟
        /// </summary>
        public bool IsForceDownloadEIP { get; set; }

        // used by 119 (network configuration): the module the table belongs to, the left/right side of a
        // side-mounted module, and the outcome of clearing the table on the device
        public string ModuleName { get; set; }
        public bool IsRightLeftSide { get; set; }
        public bool? IsClear { get; set; }
        public bool? IsSuccess { get; set; }

        /// <summary>
        /// 建構函式
        /// </summary>
        /// <param name="fieldbusType">匯流排類別</param>
        /// <param name="isCPUorNIO">是否為CPU或NIO</param>
        /// <param name="funCard">功能卡類別</param>
        /// <param name="isDVPModule">是否為DVP模組</param>
        public DataExTableInfo(FieldbusType fieldbusType, bool isCPUorNIO = true, FunCardType funCard = FunCardType.None, bool isDVPModule = false)
        {
            // Only ResultStatus, ErrorType and IsAlreadyUsed get explicit start values here;
            // RackNo, SlotNo, IsDiffConfig, IsForceDownloadEIP and the side-module properties keep
            // their type defaults.
            Fieldbus = fieldbusType;
            IsCPUorNIO = isCPUorNIO;
            FunCard = funCard;
            ResultStatus = ResultStatus.None;
            ErrorType = FailureType.None;
            IsAlreadyUsed = false;
            IsDVPModule = isDVPModule;
            // A Fieldbus with no case here, such as EtherCAT, RTU or None, leaves DataExInfo null,
            // so callers reading DataExInfo must allow for that.
            switch (Fieldbus)
            {
                case FieldbusType.Modbus:
                    {
                        DataExInfo = new ModbusInfo();
                        break;
                    }
                case FieldbusType.ModbusTcp:
                    {
                        DataExInfo = new ModbusTCPInfo();
                        break;
                    }
                case FieldbusType.ModbusTcp_V2:
                    {
                        DataExInfo = new ModbusTCPInfo_V2();
                        break;
                    }
                case FieldbusType.EtherNetIP:
                    {
                        DataExInfo = new EIPInfo();
                        break;
                    }
                case FieldbusType.CANopen:
                    {
                        DataExInfo = new CANopenInfo();
                        break;
                    }
            }
        }

        /// <summary>
        /// Copies the table's flags, position and status, but DataExInfo is rebuilt empty for the
        /// fieldbus instead of being taken from oldInfo. Records, port number and start mode held
        /// there are therefore not carried over, and ModuleName, IsRightLeftSide, IsClear and
        /// IsSuccess keep their defaults. A null oldInfo throws NullReferenceException at the first
        /// read.
        /// </summary>
        public DataExTableInfo(DataExTableInfo oldInfo)
        {

            ErrorType = oldInfo.ErrorType;
            Fieldbus = oldInfo.Fieldbus;
            FunCard = oldInfo.FunCard;
            IsAlreadyUsed = oldInfo.IsAlreadyUsed;
            IsCPUorNIO = oldInfo.IsCPUorNIO;
            IsDiffConfig = oldInfo.IsDiffConfig;
            IsForceDownloadEIP = oldInfo.IsForceDownloadEIP;
            RackNo = oldInfo.RackNo;
            ResultStatus = oldInfo.ResultStatus;
            SlotNo = oldInfo.SlotNo;
            IsDVPModule = oldInfo.IsDVPModule;


            // Same selection as the main constructor, keyed on the copied Fieldbus.
            switch (Fieldbus)
            {
                case FieldbusType.Modbus:
                    {
                        DataExInfo = new ModbusInfo();
                        break;
                    }
                case FieldbusType.ModbusTcp:
                    {
                        DataExInfo = new ModbusTCPInfo();
                        break;
                    }
                case FieldbusType.ModbusTcp_V2:
                    {
                        DataExInfo = new ModbusTCPInfo_V2();
                        break;
                    }
                case FieldbusType.EtherNetIP:
                    {
                        DataExInfo = new EIPInfo();
                        break;
                    }
                case FieldbusType.CANopen:
                    {
                        DataExInfo = new CANopenInfo();
                        break;
                    }
            }
        }
        /// <summary>
        /// 新增資料
        /// </summary>
        /// <param name="dataSize">單個資料大小</param>
        /// <param name="connectionSize">連線數</param>
        /// <param name="setting">連線設置</param>
        /// <returns>封裝後的資料</returns>
        private byte[] AddAdditionalDataInfo(byte[] packData, int dataSize, int connectionSize, int setting = 0)
        {
            // Stays null for EtherNetIP and for any fieldbus without a case, so the method returns
            // null for them.
            byte[] rawData = null;

            switch (Fieldbus)
            {
                case FieldbusType.Modbus:
                case FieldbusType.ModbusTcp:
                    {
                        // Convert.ChangeType throws OverflowException when setting is outside
                        // 0–255.
                        byte startMode = (byte)System.Convert.ChangeType(setting, typeof(byte));
                        // The 4-byte trailer holds the start mode, a zero byte and a 2-byte LRC.
                        // For example, dataSize 10 and connectionSize 3 give a 34-byte buffer:
                        // records start at offset 0, unused record space stays zero, the start
                        // mode sits at 30, zero at 31 and the LRC at 32–33. packData must fit in
                        // the buffer or BlockCopy throws ArgumentException. Bytes beyond dataSize
                        // × connectionSize are overwritten by the trailer.
                        int finishMark = 4;

                        // data + start mode + needn't mode + LRC
                        rawData = new byte[(dataSize * connectionSize) + finishMark];

                        //olddata
                        System.Buffer.BlockCopy(packData, 0, rawData, 0, packData.Length);

                        rawData[rawData.Length - finishMark + 0] = startMode;                                       //執行模式: 0=Stop 1=Run

                        rawData[rawData.Length - finishMark + 1] = 0;                         //需不需要Polling/Set Parameter

                        if (rawData != null)
                        {
                            // CalculateLRC receives the buffer with Length - 2 (32 in the example
                            // above). BitConverter.GetBytes gives host-order bytes, and writing
                            // element 1 before element 0 stores them in reverse of that order; on
                            // a little-endian host this puts the high byte first.
                            var lrc = BitConverter.GetBytes(CommProcessUtilies.CalculateLRC(rawData, rawData.Length - 2));
                            rawData[rawData.Length - 2] = lrc[1];
                            rawData[rawData.Length - 1] = lrc[0];
                        }
                        break;
                    }
                case FieldbusType.ModbusTcp_V2:
                    {
                        // crc starts at 0, so the checksum is computed over a header whose CRC
                        // field holds the placeholder; the real value is patched in afterwards.
                        uint crc = 0;
                        // setting becomes the second header field; ChangeType throws
                        // OverflowException outside 0–65535.
                        uint skid = (ushort)Convert.ChangeType(setting, typeof(ushort));

                        uint flags = 0;
                        // ioc counts whole records: 3 records of dataSize 20 give ioc 3 and
                        // dataLen 60. A packData length that is not a multiple of dataSize rounds
                        // ioc down. The (ushort) casts keep only the low 16 bits in the default
                        // unchecked context.
                        ushort ioc = (ushort)(packData.Length / dataSize);
                        ushort dataLen = (ushort)packData.Length;

                        // Each field passes through CommProcessUtilies.ReverseBytes before
                        // BinaryWriter, which always writes little-endian. The declared widths,
                        // 4+4+4+2+2, total 16 bytes, the same value as
                        // ModbusTCPInfo_V2.HeaderLength.
                        MemoryStream stream = new MemoryStream();
                        BinaryWriter writer = new BinaryWriter(stream);
                        writer.Write(CommProcessUtilies.ReverseBytes(crc));
                        writer.Write(CommProcessUtilies.ReverseBytes(skid));
                        writer.Write(CommProcessUtilies.ReverseBytes(flags));
                        writer.Write(CommProcessUtilies.ReverseBytes(ioc));
                        writer.Write(CommProcessUtilies.ReverseBytes(dataLen));

                        byte[] header = stream.ToArray();
                        byte[] headerwithpackdata = header.Concat(packData).ToArray();
                        // The CRC covers the header plus the records. Only elements 1 and 0 of the
                        // 4-byte BitConverter result are stored, into bytes 0 and 1 in that order.
                        // Bytes 2 and 3 keep what was written for the zero placeholder.
                        crc = CommProcessUtilies.CalculateCRC(headerwithpackdata, headerwithpackdata.Length);
                        byte[] crcarray = BitConverter.GetBytes(crc);

                        headerwithpackdata[0] = crcarray[1];
                        headerwithpackdata[1] = crcarray[0];

                        // The result is sized for connectionSize records after the header, not for
                        // packData. With connectionSize 5 and the example above, it is 16 + 100 =
                        // 116 bytes, with bytes 76–115 left zero. BlockCopy throws
                        // ArgumentException if header plus packData exceeds that size.
                        rawData = new byte[header.Length + (dataSize * connectionSize)];
                        Buffer.BlockCopy(headerwithpackdata, 0, rawData, 0, headerwithpackdata.Length);
                        break;
                    }
                case FieldbusType.EtherNetIP:
                    {

                        break;
                    }
            }
            return rawData;
        }

        /// <summary>
        /// 封裝Modbus資料
        /// </summary>
        /// <typeparam name="T">特定資料型態</typeparam>
        /// <param name="dataList">資料列表</param>
        /// <param name="connectMaxSize">連線數</param>
        /// <param name="setting">連線設置</param>
        /// <returns>封裝後的資料</returns>
        public byte[] PackData<T>(List<T> dataList, int connectMaxSize, int setting = 0)
        {
            // Returns null for a null list and for fieldbus kinds without a case here, CANopen
            // among them.
            byte[] rawData = null;

            if (dataList != null)
            {

                switch (Fieldbus)
                {
                    case FieldbusType.Modbus:
                    case FieldbusType.ModbusTcp:
                        {
                            // dataSize is the marshalled size of T. AddAdditionalDataInfo uses it
                            // as the per-connection slot size and, for V2, as the divisor for the
                            // record count. An empty list still produces a frame: an all-zero data
                            // area plus the trailer or header.
                            int dataSize = Marshal.SizeOf(typeof(T));
                            IEnumerable<byte> bytesList = Enumerable.Empty<byte>();
                            var isLE = BitConverter.IsLittleEndian;
                            // Concat only chains lazy sequences; the bytes are copied, in list
                            // order, when ToArray runs at the call below.
                            foreach (var data in dataList)
                            {
                                var bytes = CommProcessUtilies.ToByteArray(data, isLE);
                                bytesList = bytesList.Concat(bytes);

                            }
                            rawData = AddAdditionalDataInfo(bytesList.ToArray(), dataSize, connectMaxSize, setting);
                            break;
                        }
                    // Same serialization as the Modbus case. The difference lies in
                    // AddAdditionalDataInfo, which frames these bytes with a leading header
                    // instead of a trailer.
                    case FieldbusType.ModbusTcp_V2:
                        {
                            int dataSize = Marshal.SizeOf(typeof(T));
                            IEnumerable<byte> bytesList = Enumerable.Empty<byte>();
                            var isLE = BitConverter.IsLittleEndian;
                            foreach (var data in dataList)
                            {
                                var bytes = CommProcessUtilies.ToByteArray(data, isLE);
                                bytesList = bytesList.Concat(bytes);
                            }
                            rawData = AddAdditionalDataInfo(bytesList.ToArray(), dataSize, connectMaxSize, setting);
                            break;
                        }
                    case FieldbusType.EtherNetIP:
                        {
                            int dataSize = Marshal.SizeOf(typeof(T));
                            {
                                IEnumerable<byte> bytesList = Enumerable.Empty<byte>();
                                var isLE = BitConverter.IsLittleEndian;
                                // Each EtherNet/IP record carries its own check bytes: the LRC,
                                // computed with the record length minus 2, overwrites the record's
                                // last two bytes. For ASData the last declared field is the
                                // two-byte connTblChk. The records are concatenated with no
                                // trailer or header.
                                foreach (var data in dataList)
                                {
                                    var bytes = CommProcessUtilies.ToByteArray(data, isLE);
                                    byte[] LRC = BitConverter.GetBytes(CommProcessUtilies.CalculateLRC(bytes, bytes.Length - 2));
                                    bytes[bytes.Length - 2] = LRC[1];
                                    bytes[bytes.Length - 1] = LRC[0];
                                    bytesList = bytesList.Concat(bytes);

                                }
                                rawData = bytesList.ToArray();
                            }
                            break;
                        }
                }
            }
            return rawData;
        }
        /// <summary>
        /// 拆解資料
        /// </summary>
        /// <typeparam name="T">特定資料型態</typeparam>
        /// <param name="rowData">原始資料</param>
        /// <returns>拆解後的資料</returns>
        public System.Tuple<List<T>, byte[]> UnpackData<T>(byte[] rowData)
        {
            var isLE = BitConverter.IsLittleEndian;
            int dataSize = Marshal.SizeOf(typeof(T));
            // Cuts rowData into pieces of the marshalled size of T. Only pieces of exactly that
            // size become records, and any shorter piece is skipped.
            List<byte[]> fragmentList = CommProcessUtilies.FragmentPacket(rowData, dataSize);
            List<T> dataList = new List<T>();

            foreach (var fragment in fragmentList)
            {
                if (fragment.Length == dataSize)
                {
                    var data = CommProcessUtilies.ToStructure<T>(fragment, isLE);
                    dataList.Add(data);
                }
            }

            // The second item is the last piece whatever its length. It is a short tail when
            // rowData is not a whole number of records, the final full record when it is, and null
            // when FragmentPacket returns no pieces.
            return Tuple.Create(dataList, fragmentList.LastOrDefault());
        }
        #region CANopen
        /// <summary>
        /// Keeps a CANopen table as a list of named tag addresses. Its SlaveNodeDescription joins
        /// the tag names with commas instead of going through GetSlaveDevicesConnectionInfo.
        /// </summary>
        public class CANopenInfo : IDataExInfo
        {
            // the table's key among a device's tables (its kind and master port) and its slaves, read by 119
            public string ID => $"{nameof(CANopenInfo)}.{MasterPortNumber}";
            public string SlaveNodeDescription => string.Join(",", Tags.Select(t => t.Name));

            public int MasterPortNumber { get; set; }
            public int MaxIOConnections { get; set; }
            public List<CANopenTag> Tags { get; set; } = new List<CANopenTag>();
            public CANopenNetwork canopenNetwork { get; set; }

            public List<SlaveDevicesInfo> GetSlaveDevicesConnectionInfo()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Changing the port changes ID as well; for example, port 2 gives "CANopenInfo.2".
            /// </summary>
            public void SetPortNumber(int portNumber)
            {
                MasterPortNumber = portNumber;
            }

            /// <summary>
            /// Appends without checking for an existing name, so a repeated name appears twice in
            /// SlaveNodeDescription.
            /// </summary>
            public void AddTag(string name, string address)
            {
                CANopenTag tag = new CANopenTag();
                tag.Name = name;
                tag.Address = address;
                this.Tags.Add(tag);
            }
        }
        public class CANopenTag
        {
            public string Name { get; set; }
            public string Address { get; set; }
        }
        #endregion


        #region EIP
        /// <summary>
        /// Keeps EtherNet/IP connection records as an untyped object. Slave devices are derived
        /// only from a List&lt;ASData&gt; while DeviceType is AS_SERIES, and SlaveNodeDescription
        /// depends on that path.
        /// </summary>
        public class EIPInfo : IDataExInfo
        {
            // the table's key among a device's tables (its kind and master port) and its slaves, read by 119
            public string ID => $"{nameof(EIPInfo)}.{MasterPortNumber}";
            /// <summary>
            /// Reading this runs GetSlaveDevicesConnectionInfo, so it throws in the same cases that
            /// method does.
            /// </summary>
            public string SlaveNodeDescription => string.Join(",", GetSlaveDevicesConnectionInfo().Select(d => d.NetworkInfo));

            object dataList;
            int portNumber;
            public object DataList
            {
                get
                {
                    return this.dataList;
                }
                set
                {
                    this.dataList = value;
                }
            }

            /// <summary>
            /// Read-only here; it changes only through SetData(object, int) or SetPortNumber, which
            /// also changes ID.
            /// </summary>
            public int MasterPortNumber { get { return portNumber; } }
            public int MaxIOConnections { get; set; }
            public uint[] VerifyCodeRecord { get; set; }
            internal ushort AreaCode { get; set; }
            internal uint BeginningWord { get; set; }
            public DeviceType DeviceType { get; set; }
            public TableVersionType IOTableVersionType { get; set; }


            /// <summary>
            /// IOTableVersionType starts as an all-zero instance, not null, so SetIOTableVerifyCode
            /// reads maxConn 0 until SetIOTableVersionType fills it.
            /// </summary>
            public EIPInfo()
            {
                this.IOTableVersionType = new TableVersionType();
            }

            /// <summary>
            /// A null list leaves the previous DataList in place, while the port is still updated.
            /// The object is stored by reference, not copied.
            /// </summary>
            public void SetData(object dataList, int portNumber)
            {
                if (dataList != null)
                {
                    this.dataList = dataList;
                }
                this.portNumber = portNumber;
            }
            public void SetPortNumber(int portNumber)
            {

                this.portNumber = portNumber;
            }
            /// <summary>
            /// Unlike the two-argument overload, this replaces DataList even with null and leaves
            /// the port unchanged.
            /// </summary>
            public void SetData(List<object> dataList)
            {
                this.dataList = dataList;
            }
            /// <summary>
            /// 取得從站裝置連線資訊
            /// </summary>
            /// <returns>從站裝置資訊列表</returns>
            public List<SlaveDevicesInfo> GetSlaveDevicesConnectionInfo()
            {
                List<SlaveDevicesInfo> slaveDeviceInfos = null;
                switch (this.DeviceType)
                {
                    case DeviceType.AS_SERIES:
                        // Records are deduplicated by the pair of label name and IP string,
                        // keeping the first of each, so two connections to the same address with
                        // different labels give two entries. If DataList is null or not a
                        // List<ASData>, the as-cast yields null and GroupBy throws
                        // ArgumentNullException.
                        List<ASData> grpData = (DataList as List<ASData>).GroupBy(data => new { LabelName = data.GetLabelName(), IPAddress = data.GetIPAddress() }).Select(g => g.First()).ToList();

                        if (grpData != null)
                        {
                            slaveDeviceInfos = new List<SlaveDevicesInfo>();
                            foreach (var data in grpData)
                            {
                                var remoteDeviceType = data.GetRemoteDeviceType();

                                // IPAddress(byte[]) takes the four bytes in array order, so byte 0
                                // becomes the first dotted octet of NetworkInfo.
                                slaveDeviceInfos.Add(new SlaveDevicesInfo
                                {

                                    RemoteDeviceType = remoteDeviceType,
                                    PortNumber = data.GetPortNumber(),
                                    NetworkInfo = new IPAddress(data.IPAddress).ToString(),
                                    LabelName = data.GetLabelName(),
                                });
                            }
                        }
                        break;
                    default:
                        throw new NotImplementedException();
                }
                return slaveDeviceInfos;
            }
            /// <summary>
            /// Reinterprets rawData through ToStructure as the 8-byte TableVersionType and replaces
            /// the previous instance, which sets the count used by SetIOTableVerifyCode.
            /// </summary>
            public void SetIOTableVersionType(byte[] rawData)
            {
                var isLE = BitConverter.IsLittleEndian;
                IOTableVersionType = CommProcessUtilies.ToStructure<TableVersionType>(rawData, isLE);
            }
            public void SetIOTableVerifyCode(byte[] rawData)
            {
                // The count comes from maxConn; MaxIOConnections is used only if
                // IOTableVersionType has been set to null. Example: maxConn 2 with bytes 00 00 01
                // 02 00 00 00 05 reverses each 4-byte group in place, and on a little-endian host
                // the copy yields 258 and 5.
                uint VerifyCodeCount = IOTableVersionType?.maxConn ?? (uint)MaxIOConnections;

                VerifyCodeRecord = new uint[VerifyCodeCount];

                // The reversal modifies the caller's array. rawData needs at least 4 × count
                // bytes, or Array.Reverse throws ArgumentException.
                for (int i = 0; i < VerifyCodeCount; i++)
                {
                    Array.Reverse(rawData, 4 * i, 4);
                }

                System.Buffer.BlockCopy(rawData, 0, VerifyCodeRecord, 0, (int)(4 * VerifyCodeCount));
            }

            /// <summary>
            /// Sequential layout with Pack = 1 makes this exactly four ushorts, 8 bytes, in
            /// declared order with no padding.
            /// </summary>
            [Serializable]
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            public class TableVersionType
            {
                public ushort connTblVer;
                public ushort StructWLen;
                public ushort maxConn;
                public ushort tblStatusChk;
            }

            /// <summary>
            /// These attributes apply to ASData. #region is a preprocessor directive and does not
            /// separate attributes from the class they precede.
            /// </summary>
            [Serializable]
            [StructLayout(LayoutKind.Sequential, Pack = 1)]

            #region Data Structure
            public class ASData : DataExBase
            {
                /// <summary>
                /// Field order, widths and ByValArray sizes fix the packed image. Reordering or
                /// resizing any field shifts every later offset and changes the record size that
                /// PackData and UnpackData derive from Marshal.SizeOf.
                /// </summary>
                public byte tableStatus;

                public byte connTblIndex;

                public uint verifyCode;

                public ushort connTblLen;

                /// <summary>
                /// The initializer makes the array exactly SizeConst long, so the managed field
                /// matches its 400-byte slot.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 400)]
                public byte[] CfgData = Enumerable.Repeat((byte)0, 400).ToArray();

                public ushort Enable;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
                public byte[] IPAddress = Enumerable.Repeat((byte)0, 4).ToArray();

                public ushort o2t_inst;

                public ushort o2t_size;

                public uint o2t_rpi_usec;

                public ushort o2t_run_idle32_used;

                public ushort o2t_priority;

                public ushort o2t_owner;

                public ushort t2o_inst;

                public ushort t2o_size;

                public uint t2o_rpi_usec;

                public ushort t2o_run_idle32_used;

                public ushort t2o_cnxn_type;

                public ushort t2o_priority;

                public ushort t2o_owner;

                public ushort Vendor;

                public ushort Devtype;

                public ushort Code;

                public ushort Major;

                public ushort Minor;

                public ushort cfg_inst;

                public ushort cfg_size;

                public ushort port_used;

                public ushort port_port;

                public ushort port_addr;

                public ushort RPI_TimeOut;

                public ushort TriggerMode;

                public ushort FaultState;

                public ushort o2t_M_Dev;

                public ushort o2t_M_inst;

                public ushort t2o_M_Dev;

                public ushort t2o_M_inst;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
                public byte[] LabelName = Enumerable.Repeat((byte)0, 16).ToArray();

                public ushort RTU_index;

                public byte ConnMode;

                public byte ElectronicKey;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
                public byte[] TagName = Enumerable.Repeat((byte)0, 40).ToArray();

                public byte TransportType;

                public byte RTU_Optimize_conn;

                public byte o2t_M_Dev_Bit;

                public byte t2o_M_Dev_Bit;

                public byte MasterSlavePortIndex;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
                public byte[] Reserved = Enumerable.Repeat((byte)0, 1).ToArray();

                public ushort connTblChk;

                public string GetIPAddress() => GetIPAddress(IPAddress);
                public string GetLabelName() => GetLabelName(LabelName);

                /// <summary>
                /// Decodes all 40 bytes with Encoding.Default, which depends on the platform. Trim
                /// removes white space only, so NUL padding stays in the string.
                /// </summary>
                public string GetTagName() => Encoding.Default.GetString(TagName, 0, 40).Trim();

                public int GetPortNumber() => GetSlavePortIndex(MasterSlavePortIndex);

                public string GetRemoteDeviceType() => GetRemoteDeviceType(Vendor, Devtype, Code, Major, Minor);
            }

            /// <summary>
            /// As with ASData, these attributes bind to AHData across the #endregion and #region
            /// lines.
            /// </summary>
            [Serializable]
            [StructLayout(LayoutKind.Sequential, Pack = 1)]

            #endregion

            #region Data Structure
            public class AHData : DataExBase
            {
                /// <summary>
                /// Compared with ASData, this layout has no leading tableStatus-to-connTblLen
                /// fields, a 500-byte CfgData, uint o2t_M_inst and t2o_M_inst, a 4-byte Reserved,
                /// and none of the Dev_Bit, port-index or connTblChk fields;
                /// GetSlaveDevicesConnectionInfo never reads it.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 500)]
                public byte[] CfgData = Enumerable.Repeat((byte)0, 500).ToArray();

                public ushort Enable;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
                public byte[] IPAddress = Enumerable.Repeat((byte)0, 4).ToArray();

                public ushort o2t_inst;

                public ushort o2t_size;

                public uint o2t_rpi_usec;

                public ushort o2t_run_idle32_used;

                public ushort o2t_priority;

                public ushort o2t_owner;

                public ushort t2o_inst;

                public ushort t2o_size;

                public uint t2o_rpi_usec;

                public ushort t2o_run_idle32_used;

                public ushort t2o_cnxn_type;

                public ushort t2o_priority;

                public ushort t2o_owner;

                public ushort Vendor;

                public ushort Devtype;

                public ushort Code;

                public ushort Major;

                public ushort Minor;

                public ushort cfg_inst;

                public ushort cfg_size;

                public ushort port_used;

                public ushort port_port;

                public ushort port_addr;

                public ushort RPI_TimeOut;

                public ushort TriggerMode;

                public ushort FaultState;

                public ushort o2t_M_Dev;

                public uint o2t_M_inst;

                public ushort t2o_M_Dev;

                public uint t2o_M_inst;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
                public byte[] LabelName = Enumerable.Repeat((byte)0, 16).ToArray();

                public ushort RTU_index;

                public byte ConnMode;

                public byte ElectronicKey;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
                public byte[] TagName = Enumerable.Repeat((byte)0, 40).ToArray();

                public byte TransportType;

                public byte RTU_Optimize_conn;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
                public byte[] Reserved = Enumerable.Repeat((byte)0, 4).ToArray();

                public string GetIPAddress() => GetIPAddress(IPAddress);
            }
        }
        #endregion
        #endregion

        #region ModbusRTU

        /// <summary>
        /// Holds Modbus records identified by station number. DataList starts as an empty list and
        /// becomes null only if the two-argument SetData stores null.
        /// </summary>
        public class ModbusInfo : IDataExInfo
        {
            // the table's key among a device's tables (its kind and master port) and its slaves, read by 119
            public string ID => $"{nameof(ModbusInfo)}.{MasterPortNumber}";
            public string SlaveNodeDescription => string.Join(",", GetSlaveDevicesConnectionInfo().Select(d => d.NetworkInfo));

            private List<Data> dataList;

            private byte startMode;
            private int portNumber;
            public List<Data> DataList { get { return dataList; } }

            public byte StartMode { get { return startMode; } }

            public int MasterPortNumber { get { return portNumber; } }

            public int MaxIOConnections { get; set; }

            internal ushort AreaCode { get; set; }

            internal uint BeginningWord { get; set; }


            public ModbusInfo()
            {
                this.dataList = new List<Data>();
            }
            /// <summary>
            /// Takes a shallow copy, so later adds or removes in the caller's list don't show here,
            /// although the Data objects themselves are shared. A null list keeps the current
            /// records.
            /// </summary>
            public void SetData(List<Data> dataList, byte startMode, int portNumber)
            {
                if (dataList != null)
                {
                    this.dataList = new List<Data>(dataList);
                }
                this.startMode = startMode;
                this.portNumber = portNumber;
            }
            /// <summary>
            /// Also swaps dataList for a fresh copy of itself, so a list reference obtained earlier
            /// from DataList no longer follows later changes made through this object.
            /// </summary>
            public void SetPortNumber(int portNumber)
            {
                if (dataList != null)
                {
                    this.dataList = new List<Data>(dataList);
                }

                this.portNumber = portNumber;
            }
            /// <summary>
            /// Stores the caller's list by reference, null included. With null,
            /// GetSlaveDevicesConnectionInfo and SlaveNodeDescription throw ArgumentNullException
            /// at DataList.Where.
            /// </summary>
            public void SetData(List<Data> dataList, byte startMode)
            {
                this.dataList = dataList;
                this.startMode = startMode;
            }
            /// <summary>
            /// 取得從站裝置連線資訊
            /// </summary>
            /// <returns>從站裝置資訊列表</returns>
            public List<SlaveDevicesInfo> GetSlaveDevicesConnectionInfo()
            {
                // If every record has ReadLen and WriteLen both 0, which is also true of an empty
                // list, no slaves are reported.
                List<SlaveDevicesInfo> slaveDeviceInfos = null;

                //主站以外的從站Port號
                var DataListWithoutMasterInfo = DataList.Where(data => data.ReadLen == 0 && data.WriteLen == 0).Count() == DataList.Count;
                // Otherwise station 0 is dropped and the first record of each StationId is kept,
                // in list order. Example: stations 1, 1, 2 and 0 with some read length give two
                // entries, whose NetworkInfo is "1" and "2".
                var grpData = DataList.Where(data => data.StationId != 0).GroupBy(data => data.StationId).Select(g => g.First());

                List<Data> slaveDevicesList = DataListWithoutMasterInfo ? new List<Data>() : grpData.ToList();

                // Both branches above build a list, so the method returns an empty list rather
                // than null when no slave qualifies.
                if (slaveDevicesList != null)
                {
                    slaveDeviceInfos = new List<SlaveDevicesInfo>();
                    foreach (var data in slaveDevicesList)
                    {
                        var remoteDeviceType = data.GetRemoteDeviceType();

                        slaveDeviceInfos.Add(new SlaveDevicesInfo
                        {

                            RemoteDeviceType = remoteDeviceType,
                            PortNumber = data.GetPortNumber(),
                            NetworkInfo = data.StationId.ToString(),
                        });
                    }
                }
                return slaveDeviceInfos;
            }


            /// <summary>
            /// Modbus RTU 連線片段表
            /// </summary>
            [Serializable]
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            #region Data Structure
            public class Data : DataExBase
            {
                /// <summary>
                /// Sequential, byte-packed record. Its marshalled size, including any base-class
                /// fields, is the per-record size whenever it is the T given to PackData or
                /// UnpackData.
                /// </summary>
                public ushort Enable;

                public ushort StationId;

                public ulong RemoteDeviceType;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
                public byte[] RemoteFirmwareVer = Enumerable.Repeat((byte)0, 4).ToArray();

                public ushort Reserved16;

                public byte MasterSlavePortIndex;

                public byte AddrType;

                public uint WriteLocalAddr;

                public uint WriteRemoteAddr;

                public uint ReadLocalAddr;

                public uint ReadRemoteAddr;

                public ushort WriteLen;

                public ushort ReadLen;

                public ushort WriteFuncCode;

                public ushort ReadFuncCode;

                public ushort IntervalTime;

                public ushort TimeOut;

                /// <summary>
                /// Port index 2 maps to port 0 and index 4 to port 1; every other index is passed
                /// to GetSlavePortIndex.
                /// </summary>
                public int GetPortNumber()
                {
                    if (MasterSlavePortIndex == 2)
                    {
                        return 0;
                    }
                    else if (MasterSlavePortIndex == 4)
                    {
                        return 1;
                    }
                    return GetSlavePortIndex(MasterSlavePortIndex);
                }
                public string GetRemoteDeviceType() => GetRemoteDeviceType(RemoteDeviceType);
            }
            #endregion
        }

        #endregion ModbusRTU

        #region ModbusTCP
        /// <summary>
        /// Same storage and setters as ModbusInfo, but slaves are distinguished by IP address, and
        /// MasterPortIndex chooses which of Data's two port mappings is reported.
        /// </summary>
        public class ModbusTCPInfo : IDataExInfo
        {
            // the table's key among a device's tables (its kind and master port) and its slaves, read by 119
            public string ID => $"{nameof(ModbusTCPInfo)}.{MasterPortNumber}";
            public string SlaveNodeDescription => string.Join(",", GetSlaveDevicesConnectionInfo().Select(d => d.NetworkInfo));

            private List<Data> dataList;

            private byte startMode;
            private int portNumber;
            public List<Data> DataList { get { return dataList; } }

            public byte StartMode { get { return startMode; } }

            public int MasterPortNumber { get { return portNumber; } }

            public int MaxIOConnections { get; set; }

            internal ushort AreaCode { get; set; }

            internal uint BeginningWord { get; set; }

            /// <summary>
            /// 從Plc回傳port資訊用
            /// </summary>
            public int MasterPortIndex { get; set; }
            public ModbusTCPInfo()
            {
                this.dataList = new List<Data>();
            }
            public void SetData(List<Data> dataList, byte startMode, int portNumber)
            {
                if (dataList != null)
                {
                    this.dataList = new List<Data>(dataList);
                }
                this.startMode = startMode;
                this.portNumber = portNumber;
            }
            public void SetPortNumber(int portNumber)
            {
                if (dataList != null)
                {
                    this.dataList = new List<Data>(dataList);
                }
                this.portNumber = portNumber;
            }
            public void SetData(List<Data> dataList, byte startMode)
            {
                this.dataList = dataList;
                this.startMode = startMode;
            }
            /// <summary>
            /// 取得從站裝置連線資訊
            /// </summary>
            /// <returns>從站裝置資訊列表</returns>
            public List<SlaveDevicesInfo> GetSlaveDevicesConnectionInfo()
            {
                List<SlaveDevicesInfo> slaveDeviceInfos = null;

                //主站以外的從站Port號
                var DataListWithoutMasterInfo = DataList.Where(data => data.ReadLen == 0 && data.WriteLen == 0).Count() == DataList.Count;
                var grpData = DataList.Where(data => data.StationId != 0 && data.GetIPAddress() != "0.0.0.0" && data.IPAddress[0] != 0 && (data.Enable == 0 || data.Enable == 1)).GroupBy(data => data.GetIPAddress()).Select(g => g.First());

                List<Data> slaveDevicesList = DataListWithoutMasterInfo ? new List<Data>() : grpData.ToList();

                if (slaveDevicesList != null)
                {
                    slaveDeviceInfos = new List<SlaveDevicesInfo>();
                    foreach (var data in slaveDevicesList)
                    {
                        var remoteDeviceType = data.GetRemoteDeviceType();

                        // MasterPortIndex is 0 unless assigned, so by default
                        // GetOriginalPortNumber supplies the port.
                        var portNumber = MasterPortIndex == 0
                            ? data.GetOriginalPortNumber()
                            : data.GetPortNumber();

                        slaveDeviceInfos.Add(new SlaveDevicesInfo
                        {
                            RemoteDeviceType = remoteDeviceType,
                            PortNumber = portNumber,
                            NetworkInfo = new IPAddress(data.IPAddress).ToString(),
                        });
                    }
                }
                return slaveDeviceInfos;
            }

            /// <summary>
            /// Modbus TCP 連線片段表
            /// </summary>
            [Serializable]
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            #region Data Structure
            public class Data : DataExBase
            {
                /// <summary>
                /// Same fields as ModbusInfo.Data, with the 4-byte IPAddress inserted after
                /// StationId, which shifts every later field by four bytes.
                /// </summary>
                public ushort Enable;

                public ushort StationId;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
                public byte[] IPAddress = Enumerable.Repeat((byte)0, 4).ToArray();

                public ulong RemoteDeviceType;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
                public byte[] RemoteFirmwareVer = Enumerable.Repeat((byte)0, 4).ToArray();

                public ushort Reserved16;

                public byte MasterSlavePortIndex;

                public byte AddrType;

                public uint WriteLocalAddr;

                public uint WriteRemoteAddr;

                public uint ReadLocalAddr;

                public uint ReadRemoteAddr;

                public ushort WriteLen;

                public ushort ReadLen;

                public ushort WriteFuncCode;

                public ushort ReadFuncCode;

                public ushort IntervalTime;

                public ushort TimeOut;

                public int GetPortNumber() => GetSlavePortIndex(MasterSlavePortIndex);
                /// <summary>
                /// 給PLC內部讀取資料用
                /// </summary>
                /// <returns></returns>
                public int GetOriginalPortNumber()
                {
                    // Index 8 maps to 0. Index 32 maps to 1 only when RemoteDeviceType lies in the
                    // inclusive range 281475010265088–281475010265094. Everything else, including
                    // index 32 outside that range, falls back to GetPortNumber.
                    if (MasterSlavePortIndex == 8)
                    {
                        return 0;
                    }

                    if (MasterSlavePortIndex == 32)
                    {
                        if (RemoteDeviceType >= (ulong)281475010265088 && RemoteDeviceType <= (ulong)281475010265094)
                            return 1;
                    }

                    return GetPortNumber();
                }
                public string GetRemoteDeviceType() => GetRemoteDeviceType(RemoteDeviceType);
                public string GetIPAddress() => new IPAddress(IPAddress).ToString();
            }
            #endregion
        }


        /// <summary>
        /// Modbus TCP variant with its own record layout and the 16-byte header that
        /// AddAdditionalDataInfo builds. It keeps a DutAddr instead of a start mode and reports
        /// slaves like ModbusTCPInfo, using Slave_Id and Enable_mode.
        /// </summary>
        public class ModbusTCPInfo_V2 : IDataExInfo

        {
            // the table's key among a device's tables (its kind and master port) and its slaves, read by 119
            public string ID => $"{nameof(ModbusTCPInfo_V2)}.{MasterPortNumber}";
            public string SlaveNodeDescription => string.Join(",", GetSlaveDevicesConnectionInfo().Select(d => d.NetworkInfo));

            public static readonly int HeaderLength = 16;
            private List<Data> dataList;
            private int portNumber;
            public List<Data> DataList { get { return dataList; } }
            public int MasterPortNumber { get { return portNumber; } }
            public int MaxIOConnections { get; set; }
            internal ushort AreaCode { get; set; }
            internal uint BeginningWord { get; set; }
            public uint DutAddr { get; private set; }

            /// <summary>
            /// 從Plc回傳port資訊用
            /// </summary>
            public int MasterPortIndex { get; set; }
            public ModbusTCPInfo_V2()
            {
                this.dataList = new List<Data>();
            }
            /// <summary>
            /// Copies a non-null list and always sets DutAddr, but leaves the port number
            /// unchanged; only SetPortNumber sets it here.
            /// </summary>
            public void SetData(List<Data> dataList, uint dutAddr)
            {
                if (dataList != null)
                {
                    this.dataList = new List<Data>(dataList);
                }
                DutAddr = dutAddr;
            }
            public void SetPortNumber(int portNumber)
            {
                if (dataList != null)
                {
                    this.dataList = new List<Data>(dataList);
                }
                this.portNumber = portNumber;
            }

            /// <summary>
            /// 取得從站裝置連線資訊
            /// </summary>
            /// <returns>從站裝置資訊列表</returns>
            public List<SlaveDevicesInfo> GetSlaveDevicesConnectionInfo()
            {
                List<SlaveDevicesInfo> slaveDeviceInfos = null;

                //主站以外的從站Port號
                var DataListWithoutMasterInfo = DataList.Where(data => data.ReadLen == 0 && data.WriteLen == 0).Count() == DataList.Count;
                // Same filter and grouping as ModbusTCPInfo: non-zero Slave_Id, non-zero first
                // octet, Enable_mode 0 or 1, and one entry per IP string.
                var grpData = DataList.Where(data => data.Slave_Id != 0 && data.GetIPAddress() != "0.0.0.0" && data.IPAddress[0] != 0 && (data.Enable_mode == 0 || data.Enable_mode == 1)).GroupBy(data => data.GetIPAddress()).Select(g => g.First());

                List<Data> slaveDevicesList = DataListWithoutMasterInfo ? new List<Data>() : grpData.ToList();

                if (slaveDevicesList != null)
                {
                    slaveDeviceInfos = new List<SlaveDevicesInfo>();
                    foreach (var data in slaveDevicesList)
                    {
                        var remoteDeviceType = data.GetRemoteDeviceType();
                        var portNumber = MasterPortIndex == 0
                            ? data.GetOriginalPortNumber()
                            : data.GetPortNumber();

                        slaveDeviceInfos.Add(new SlaveDevicesInfo
                        {

                            RemoteDeviceType = remoteDeviceType,
                            PortNumber = portNumber,
                            NetworkInfo = new IPAddress(data.IPAddress).ToString(),
                        });
                    }
                }
                return slaveDeviceInfos;
            }
            /// <summary>
            /// Modbus TCP 連線片段表
            /// </summary>
            [Serializable]
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            #region Data Structure
            public class Data : DataExBase
            {
                /// <summary>
                /// Differs from ModbusTCPInfo.Data: connection identifiers and a Port field replace
                /// the firmware version and byte-wide port index, port and device type are ushorts,
                /// and 8 reserved bytes close the record.
                /// </summary>
                public ushort Enable_mode;

                public ushort Slave_Id;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
                public byte[] IPAddress = Enumerable.Repeat((byte)0, 4).ToArray();

                public ushort Port;

                public ushort Connection_id;

                public ushort Sub_connection_id;

                public uint WriteLocalAddr;

                public uint WriteRemoteAddr;

                public uint ReadLocalAddr;

                public uint ReadRemoteAddr;

                public ushort WriteLen;

                public ushort ReadLen;

                public ushort WriteFuncCode;

                public ushort ReadFuncCode;

                public ushort Cycle_time;

                public ushort TimeOut;

                public ushort MasterSlavePort;

                public ushort RegType;

                public ushort RemoteType;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
                public byte[] RSVD = Enumerable.Repeat((byte)0, 8).ToArray();

                public int GetPortNumber() => GetSlavePortIndex(MasterSlavePort);
                /// <summary>
                /// 給PLC內部讀取資料用
                /// </summary>
                /// <returns></returns>
                public int GetOriginalPortNumber()
                {
                    // Mirrors ModbusTCPInfo.Data.GetOriginalPortNumber, with MasterSlavePort and
                    // RemoteType in place of MasterSlavePortIndex and RemoteDeviceType.
                    if (MasterSlavePort == 8)
                    {
                        return 0;
                    }

                    if (MasterSlavePort == 32)
                    {
                        if ((ulong)RemoteType >= (ulong)281475010265088 && (ulong)RemoteType <= (ulong)281475010265094)
                            return 1;
                    }

                    return GetPortNumber();
                }
                public string GetRemoteDeviceType() => GetRemoteDeviceType(RemoteType);

                public string GetIPAddress() => new IPAddress(IPAddress).ToString();
            }

            #endregion
        }


        #endregion ModbusTCP
    }
}
