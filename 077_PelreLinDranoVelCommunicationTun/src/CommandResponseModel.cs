/*
 * Describes the binary response frames of a device protocol as classes laid out sequentially with
 * one-byte packing, so Marshal.SizeOf gives each frame's exact byte count and the fields map onto
 * the bytes in declaration order. Every UnpackData follows one path: copy the fixed-size header
 * off the front of the raw buffer, turn it into the header class through
 * CommProcessUtilies.ToStructure together with the host's byte order, then use a count from that
 * header, or the remaining length, to copy the payload that follows. Each unpacker stores the
 * parsed header and payload on its own instance and also returns them. The 0x4252 and 0x4258
 * classes repeat the same layouts, except that the 0x4258 slot record stops before the status and
 * error-code fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.Corner
{
    /// <summary>
    /// Fixed system-data frame with no unpack method of its own; with Pack = 1 its fields add up to
    /// 147 bytes, and the frame must be that long for every field to be filled.
    /// </summary>
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SystemDataReadResponse
    {
        public byte slaveID;
        public UInt16 funCode;
        public UInt16 byteLength;
        public UInt16 cpuModuleSerialNo;
        /// <summary>
        /// SizeConst fixes how many bytes each array takes in the frame; the arrays stay null until
        /// a frame is marshaled into this object.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst =2)]
        public byte[] cpuModuleVersion;
        public UInt16 cpuModuleStatus;
        public UInt16 portNumber;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] averageCycleTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] maxCycleTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] minCycleTime;
        public UInt16 ILCodeChecksum;
        public UInt16 NIOstatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] AIOstatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] DIOstatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] PIOstatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] lockInformation;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] retryInformation;
        public UInt16 errorInformation;
        public UInt16 errorLogAmount;
        public UInt32 forceDevAmount;
        public UInt16 downloadLogAmount;
        public UInt16 plcChangeLogAmount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] systemInformation;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
        public byte[] memoryInformation;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] DDFVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] BSPVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public byte[] reserved;

    }

    /// <summary>
    /// Parameter-read frame: a 9-byte header (1 + 2 + 2 + 2 + 2) followed by noOfWords 16-bit words
    /// of data.
    /// </summary>
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public class ParameterReadResponse
    {
        [Serializable()]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class ParaHeader 
        {
            public byte slaveID;
            public UInt16 funCode;
            public UInt16 byteLength;
            public UInt16 parameterAreaCode;
            public UInt16 noOfWords;
          
        }
        public ParameterReadResponse() 
        {
            Header = new ParaHeader();
        }

        /// <summary>
        /// Private, so callers reach the parsed header and data only through the tuple that
        /// UnpackData returns.
        /// </summary>
        private ParaHeader Header
        {
            get; set;
        }

        private byte[] Data
        {
            get; set;
        }

        /// <summary>
        /// Returns the header and a payload array of exactly noOfWords * 2 bytes; any bytes in
        /// rawData after that are ignored.
        /// </summary>
        public Tuple<ParaHeader, byte[]> UnpackData(byte[] rawData) 
        {
            // With one-byte packing this is the wire size of the header, 9 bytes, and it is also
            // the offset where the payload begins.
            var headerLength = Marshal.SizeOf(typeof(ParaHeader));
            byte[] headerByte = new byte[headerLength];
            // BlockCopy throws ArgumentException when rawData holds fewer bytes than the header.
            System.Buffer.BlockCopy(rawData, 0, headerByte, 0, headerLength); 
            // The host's byte order, not the frame's; it is passed to ToStructure along with the
            // bytes.
            bool isLittleEndian = BitConverter.IsLittleEndian;

            Header = PelreLin.DranoVel.Communication.CommProcessUtility.CommProcessUtilies.ToStructure<ParaHeader>(headerByte, isLittleEndian);

            // The count is in words, so for example noOfWords = 4 gives 8 data bytes, read from
            // offsets 9 to 16 of rawData.
            int totalDataLength = Header.noOfWords * 2;
            Data = new byte[totalDataLength];
            // rawData must hold at least 9 + noOfWords * 2 bytes, otherwise BlockCopy throws.
            System.Buffer.BlockCopy(rawData, headerLength , Data,0, Data.Length); 

            return Tuple.Create<ParaHeader, byte[]>(Header,Data);

        }
    }


    /// <summary>
    /// Header-only frame of 23 bytes (1 + 2 + 2 + 2 + 1 + 15) for the 0x4252 local I/O table.
    /// </summary>
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOTableHeaderResponse0x4252
    {
        public byte slaveID;
        public UInt16 funCode;
        public UInt16 byteLength;
        public UInt16 areaCode;
        public byte mpuModuleAmount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public byte[] remoteModuleAmount;


    }
    /// <summary>
    /// Local I/O table frame for 0x4252: a 9-byte header carrying the power module ID, then one
    /// fixed-size slot record after another.
    /// </summary>
    public class ReadLocalIOTableDataResponse0x4252
    {
        [Serializable()]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class TableDataHeader
        {
            public byte slaveID;
            public UInt16 funCode;
            public UInt16 byteLength;
            public UInt16 areaCode;
            public UInt16 powerModuleID;
        }

        /// <summary>
        /// One slot record; its fields add up to 24 bytes with Pack = 1, which is the step used to
        /// split the payload.
        /// </summary>
        [Serializable()]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class SlotConfigData
        {
            public UInt16 moduleID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] version; 
            public byte xStartNo;
            public byte xLength;
            public byte yStartNo;
            public byte yLength;
            public UInt16 dInStartNo;
            public byte dInLength;
            public UInt16 dOutStartNo;
            public byte dOutLength;
            public UInt16 buffer1_D_StartNo;
            public UInt16 buffer2_D_StartNo;
            public UInt16 moduleStatus;
            public UInt16 moduleErrorCode;

        }

        /// <summary>
        /// The list is created only here, so every later UnpackData call on the same instance adds
        /// to it.
        /// </summary>
        public ReadLocalIOTableDataResponse0x4252() 
        {
            Header = new TableDataHeader();
            SlotConfigDataList = new List<SlotConfigData>();
        }
        public TableDataHeader Header
        {
            get; set;
        }

        public List<SlotConfigData> SlotConfigDataList
        {
            get; set;
        }

        /// <summary>
        /// Unlike the other unpackers, this one takes the record count from the buffer length
        /// rather than from the header: everything after the header is treated as slot records.
        /// </summary>
        public Tuple<UInt16,List<SlotConfigData>> UnpackData(byte[] rawData, int moduleAmount) 
        {
            var headerLength = Marshal.SizeOf(typeof(TableDataHeader));
            byte[] headerByte = new byte[headerLength];
            System.Buffer.BlockCopy(rawData, 0, headerByte, 0, headerLength);
            bool isLittleEndian = BitConverter.IsLittleEndian;

            Header = PelreLin.DranoVel.Communication.CommProcessUtility.CommProcessUtilies.ToStructure<TableDataHeader>(headerByte, isLittleEndian);

            // For example, a 57-byte rawData leaves 48 bytes after the 9-byte header, room for two
            // 24-byte records; a buffer shorter than the header gives a negative length and the
            // array allocation throws.
            int slotConfigDataLength = rawData.Length - headerLength;
            var slotConfigDataByte = new byte[slotConfigDataLength];
            System.Buffer.BlockCopy(rawData, headerLength, slotConfigDataByte,0,slotConfigDataLength);

            int each_slotConfigDataLength = Marshal.SizeOf(typeof(SlotConfigData));

            // FragmentPacket is given the payload and the 24-byte record size, and each piece it
            // yields is read as one SlotConfigData.
            IEnumerable<byte[]> fragmentedDatas = PelreLin.DranoVel.Communication.CommProcessUtility.CommProcessUtilies.FragmentPacket(slotConfigDataByte, each_slotConfigDataLength);
            foreach (var frag in fragmentedDatas)
            {
                var temp = PelreLin.DranoVel.Communication.CommProcessUtility.CommProcessUtilies.ToStructure<SlotConfigData>(frag, isLittleEndian);
                // Records are appended in the order they appear in the frame, so a list index
                // matches the slot's position in the payload.
                SlotConfigDataList.Add(temp);
            }
           
            // Only the power module ID is taken from the header; the whole header is still kept on
            // the Header property.
            return Tuple.Create<UInt16, List<SlotConfigData>>(Header.powerModuleID, SlotConfigDataList);
        }

    }

    /// <summary>
    /// Configuration frame for 0x4252: an 11-byte header (1 + 2 + 2 + 2 + 1 + 1 + 2) whose
    /// configDataLength gives the word count of the bytes that follow.
    /// </summary>
    public class ReadLocalIOConfigurationResponse0x4252
    {
        [Serializable()]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class ConfigHeader
        {
            public byte slaveID;
            public UInt16 funCode;
            public UInt16 byteLength;
            public UInt16 areaCode;
            public byte BID;
            public byte SID;
            public UInt16 configDataLength;

        }
        public ReadLocalIOConfigurationResponse0x4252()
        {
            Header = new ConfigHeader();
        }
        public ConfigHeader Header
        {
            get; set;
        }
        public byte[] ConfigData
        {
            get; set;
        }

        /// <summary>
        /// Stores the payload on ConfigData and returns that same array; rawData must hold at least
        /// 11 + configDataLength * 2 bytes.
        /// </summary>
        public byte[] UnpackData(byte[] rawData)
        {
            var headerLength = Marshal.SizeOf(typeof(ConfigHeader));
            byte[] headerByte = new byte[headerLength];
            System.Buffer.BlockCopy(rawData, 0, headerByte, 0, headerLength);
            bool isLittleEndian = BitConverter.IsLittleEndian;

            Header = PelreLin.DranoVel.Communication.CommProcessUtility.CommProcessUtilies.ToStructure<ConfigHeader>(headerByte, isLittleEndian);
            // The length field counts words, so 3 gives 6 bytes.
            var ConfigDataLength = Header.configDataLength * 2;
            ConfigData = new byte[ConfigDataLength];
            System.Buffer.BlockCopy(rawData, headerLength, ConfigData, 0, ConfigData.Length);

            return ConfigData;
        }
    }

    /// <summary>
    /// Factory-information frame: an 11-byte header (1 + 2 + 2 + 2 + 2 + 2) followed by the data.
    /// </summary>
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class FactoryInformationReadResponse
    {
        [Serializable()]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class FactoryInformationReadHeader
        {
            public byte slaveID;
            public UInt16 funCode;
            public UInt16 byteLength;
            public UInt16 areaNumber;
            public UInt16 areaCode;
            /// <summary>
            /// Unlike noOfWords and configDataLength elsewhere, this length is used as a byte
            /// count, not a word count.
            /// </summary>
            public UInt16 length;

        }

        public FactoryInformationReadResponse()
        {
            Header = new FactoryInformationReadHeader();
        }

        private FactoryInformationReadHeader Header
        {
            get; set;
        }

        private byte[] Data
        {
            get; set;
        }

        /// <summary>
        /// Returns the header and a payload of exactly length bytes taken right after the 11-byte
        /// header; both are also kept in the private properties.
        /// </summary>
        public Tuple<FactoryInformationReadHeader, byte[]> UnpackData(byte[] rawData)
        {
            var headerLength = Marshal.SizeOf(typeof(FactoryInformationReadHeader));
            byte[] headerByte = new byte[headerLength];
            System.Buffer.BlockCopy(rawData, 0, headerByte, 0, headerLength);
            bool isLittleEndian = BitConverter.IsLittleEndian;

            Header = PelreLin.DranoVel.Communication.CommProcessUtility.CommProcessUtilies.ToStructure<FactoryInformationReadHeader>(headerByte, isLittleEndian);

            // Not doubled: a length of 6 copies 6 bytes, from offset 11 to 16, and a length of 0
            // gives an empty array.
            Data = new byte[Header.length];
            System.Buffer.BlockCopy(rawData, headerLength, Data, 0, Data.Length);

            return Tuple.Create<FactoryInformationReadHeader, byte[]>(Header, Data);
        }
    }


    /// <summary>
    /// Same 23-byte layout as the 0x4252 table header, kept as a separate type for 0x4258.
    /// </summary>
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOTableHeaderResponse0x4258
    {
        public byte slaveID;
        public UInt16 funCode;
        public UInt16 byteLength;
        public UInt16 areaCode;
        public byte mpuModuleAmount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public byte[] remoteModuleAmount;


    }
    /// <summary>
    /// Local I/O table frame for 0x4258, unpacked the same way as the 0x4252 version but with
    /// shorter slot records.
    /// </summary>
    public class ReadLocalIOTableDataResponse0x4258
    {
        [Serializable()]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class TableDataHeader
        {
            public byte slaveID;
            public UInt16 funCode;
            public UInt16 byteLength;
            public UInt16 areaCode;
            public UInt16 powerModuleID;
        }

        /// <summary>
        /// Lacks moduleStatus and moduleErrorCode, so a record is 20 bytes rather than 24 and the
        /// payload is split on that size.
        /// </summary>
        [Serializable()]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class SlotConfigData
        {
            public UInt16 moduleID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] version;
            public byte xStartNo;
            public byte xLength;
            public byte yStartNo;
            public byte yLength;
            public UInt16 dInStartNo;
            public byte dInLength;
            public UInt16 dOutStartNo;
            public byte dOutLength;
            public UInt16 buffer1_D_StartNo;
            public UInt16 buffer2_D_StartNo;

        }

        public ReadLocalIOTableDataResponse0x4258()
        {
            Header = new TableDataHeader();
            SlotConfigDataList = new List<SlotConfigData>();
        }
        public TableDataHeader Header
        {
            get; set;
        }

        public List<SlotConfigData> SlotConfigDataList
        {
            get; set;
        }

        /// <summary>
        /// As in the 0x4252 version, the record count comes from the buffer length: 9 + 40 bytes of
        /// rawData give two 20-byte records, and repeated calls append to the same list.
        /// </summary>
        public Tuple<UInt16, List<SlotConfigData>> UnpackData(byte[] rawData, int moduleAmount)
        {
            var headerLength = Marshal.SizeOf(typeof(TableDataHeader));
            byte[] headerByte = new byte[headerLength];
            System.Buffer.BlockCopy(rawData, 0, headerByte, 0, headerLength);
            bool isLittleEndian = BitConverter.IsLittleEndian;

            Header = PelreLin.DranoVel.Communication.CommProcessUtility.CommProcessUtilies.ToStructure<TableDataHeader>(headerByte, isLittleEndian);

            int slotConfigDataLength = rawData.Length - headerLength;
            var slotConfigDataByte = new byte[slotConfigDataLength];
            System.Buffer.BlockCopy(rawData, headerLength, slotConfigDataByte, 0, slotConfigDataLength);

            // Taken from this class's own SlotConfigData, so the 20-byte size follows the field
            // list above; adding a field changes how the payload is split.
            int each_slotConfigDataLength = Marshal.SizeOf(typeof(SlotConfigData));

            IEnumerable<byte[]> fragmentedDatas = PelreLin.DranoVel.Communication.CommProcessUtility.CommProcessUtilies.FragmentPacket(slotConfigDataByte, each_slotConfigDataLength);
            foreach (var frag in fragmentedDatas)
            {
                var temp = PelreLin.DranoVel.Communication.CommProcessUtility.CommProcessUtilies.ToStructure<SlotConfigData>(frag, isLittleEndian);
                SlotConfigDataList.Add(temp);
            }

            return Tuple.Create<UInt16, List<SlotConfigData>>(Header.powerModuleID, SlotConfigDataList);
        }

    }

    /// <summary>
    /// Same 11-byte header and word-counted payload as the 0x4252 configuration frame.
    /// </summary>
    public class ReadLocalIOConfigurationResponse0x4258
    {
        [Serializable()]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class ConfigHeader
        {
            public byte slaveID;
            public UInt16 funCode;
            public UInt16 byteLength;
            public UInt16 areaCode;
            public byte BID;
            public byte SID;
            public UInt16 configDataLength;

        }
        public ReadLocalIOConfigurationResponse0x4258()
        {
            Header = new ConfigHeader();
        }
        public ConfigHeader Header
        {
            get; set;
        }
        public byte[] ConfigData
        {
            get; set;
        }

        public byte[] UnpackData(byte[] rawData)
        {
            var headerLength = Marshal.SizeOf(typeof(ConfigHeader));
            byte[] headerByte = new byte[headerLength];
            System.Buffer.BlockCopy(rawData, 0, headerByte, 0, headerLength);
            bool isLittleEndian = BitConverter.IsLittleEndian;

            Header = PelreLin.DranoVel.Communication.CommProcessUtility.CommProcessUtilies.ToStructure<ConfigHeader>(headerByte, isLittleEndian);
            // Word count to bytes: configDataLength = 10 copies 20 bytes starting at offset 11,
            // and rawData must be at least 31 bytes long.
            var ConfigDataLength = Header.configDataLength * 2;
            ConfigData = new byte[ConfigDataLength];
            System.Buffer.BlockCopy(rawData, headerLength, ConfigData, 0, ConfigData.Length);

            return ConfigData;
        }
    }

}
