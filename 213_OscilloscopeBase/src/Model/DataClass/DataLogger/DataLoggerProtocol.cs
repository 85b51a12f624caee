/*
 * Builds request packets and parses reply packets for a logger protocol that runs under function
 * code 0x42A1, with one GenFunc42xxActNNNNReqPacket and one ParseFunc42xxActNNNNResp for each
 * action number from 0x0000 to 0x000E (action 0x000D has two parsers, one per record type). Each
 * request starts with the byte 1, then the function code, the action number, a byte length and the
 * payload, and every multi-byte field goes through ReverseBytes. Requests for actions 0x0000 to
 * 0x0007 end with a checksum computed over the bytes before it; requests from 0x0008 on end after
 * their payload. Each parser first reads a nine-byte header and passes it to
 * LoggerRespErrorHandling, which throws ScopeApException for an error reply before any payload is
 * read. The class keeps no state between calls, so a parser only has to be given the reply to its
 * own kind of request.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

using static OscilloscopeBase.General.DeviceInfo;
using OscilloscopeBase.Properties;
using OscilloscopeBase.Helper;
using OscilloscopeBase.Utilities;
using OscilloscopeBase.General;
using OscilloscopeBase.CustomizedException;
using OscilloscopeBase.Communication;

namespace OscilloscopeBase.Model.DataClass.DataLogger
{
    /// <summary>
    /// Has only constants and nested types and no instance fields; each method creates its own
    /// MemoryStream, BinaryReader or BinaryWriter and COMMGRLib helper, so calls do not affect one
    /// another.
    /// </summary>
    public class DataLoggerProtocol
    {
        /// <summary>
        /// The same codes are written as the action word by GenFunc42xxAct0000ReqPacket and read
        /// back as the state word by ParseFunc42xxAct0000Resp. A number received from the wire is
        /// cast without any check, so an unlisted value becomes an unnamed enum value and does not
        /// throw.
        /// </summary>
        public enum LoggerActionOrState : int
        {
            Act_GetLoggerState = 0x0000,
            ActSt_Stop = 0x0001,
            ActSt_RecordingMode = 0x0002,
            ActSt_AutoMode = 0x0003,
            Act_StartToUploadRecords = 0x0004,
            ActSt_WriteToMemoryCard = 0x0005
        };

        /// <summary>
        /// Written as the first payload word of the 0x000D request. Neither 0x000D parser branches
        /// on the record-type word echoed in the reply, so the caller has to choose
        /// ParseFunc42xxAct000DResp or ParseFunc42xxAct000DResp_GetTriggeredSamplingTime to match
        /// the type it asked for.
        /// </summary>
        public enum LoggerRecordType : int
        {
            GetRegisterValue = 0x0000,
            GetTimeOfTriggeredSampling = 0x0001
        };

        /// <summary>
        /// Item codes for the tagged lists of actions 0x000A (write) and 0x000C (read).
        /// GetSampleParamValueType gives the value type each one is sent with.
        /// </summary>
        public enum SampleParamItems : int
        {
            SamplingPeriod = 0x0001,
            SamplingDotsMax = 0x0002,
            UseRingBuffer = 0x0003 ,
            TriggeredSamplingRegister = 0x0004
        };

        /// <summary>
        /// Item codes that GenFunc42xxAct0008ReqPacket asks for. ParamTableDef.GetValueType gives
        /// the value type that ParseFunc42xxAct0008Resp expects for each one.
        /// </summary>
        public enum ParamTableItems : int
        {
            Get_MaxDeviceCnt = 0x0001,
            Get_TotalRecordDotCnt = 0x0002,
            Get_SupportTriggeredSampling = 0x0003,
            Get_Support64BitDataType = 0x0004
        };

        /// <summary>
        /// Result of ParseFunc42xxAct0000Resp. It holds the state word and the record count exactly
        /// as the reply carried them.
        /// </summary>
        public class LoggerInfo
        {
            public LoggerActionOrState LoggerState { get; set; }
            /// <summary>
            /// Unsigned 16-bit, so 0 to 65535, taken directly from the second payload word.
            /// </summary>
            public ushort RecordCount { get; set; }

            public LoggerInfo(LoggerActionOrState state, ushort recordCount)
        {
                   LoggerState = state;
                   RecordCount = recordCount;
              }
        };

        /// <summary>
        /// Each of the four values has an _IsSupported flag. The flag starts false and becomes true
        /// only when the value's setter runs, so a value missing from the reply keeps its default
        /// of 0 or false with the flag still false. This lets a caller tell "not reported" apart
        /// from "reported as zero".
        /// </summary>
        public class ParamTableDef
        {
            public bool MaxDeviceCnt_IsSupported { get { return maxDeviceCnt_IsSupported; } }
            private short maxDeviceCnt = 0;
            private bool maxDeviceCnt_IsSupported = false;
            /// <summary>
            /// Any assignment sets the flag, including an assignment of 0. Nothing sets the flag
            /// back to false.
            /// </summary>
            public short MaxDeviceCnt { get { return maxDeviceCnt; } set { maxDeviceCnt = value; maxDeviceCnt_IsSupported = true; } }

            public bool TotalRecordDotCnt_IsSupported { get { return totalRecordDotCnt_IsSupported; } }
            private int totalRecordDotCnt = 0;
            private bool totalRecordDotCnt_IsSupported = false;
            public int TotalRecordDotCnt { get { return totalRecordDotCnt; } set { totalRecordDotCnt = value; totalRecordDotCnt_IsSupported = true; } }

            public bool SupportTriggeredSampling_IsSupported { get { return supportTriggeredSampling_IsSupported; } }
            private bool supportTriggeredSampling = false;
            private bool supportTriggeredSampling_IsSupported = false;
            public bool SupportTriggeredSampling { get { return supportTriggeredSampling; } set { supportTriggeredSampling = value; supportTriggeredSampling_IsSupported = true; } }

            public bool Support64BitDataType_IsSupported { get { return support64BitDataTypeIsSupported; } }
            private bool support64BitDataType = false;
            private bool support64BitDataTypeIsSupported = false;
            public bool Support64BitDataType { get { return support64BitDataType; } set { support64BitDataType = value; support64BitDataTypeIsSupported = true; } }

            public ParamTableDef()
            {
            }

            /// <summary>
            /// Maps each item to the type tag it uses: ShortInteger (two bytes on the wire in
            /// ParseFunc42xxAct0008Resp) or Integer (four bytes). An item outside the four listed
            /// returns None.
            /// </summary>
            public GeneralValueTypes GetValueType(ParamTableItems item)
            {
                GeneralValueTypes re = GeneralValueTypes.None;

                if (item == ParamTableItems.Get_MaxDeviceCnt) re = GeneralValueTypes.ShortInteger;
                else if (item == ParamTableItems.Get_TotalRecordDotCnt) re = GeneralValueTypes.Integer;
                else if (item == ParamTableItems.Get_SupportTriggeredSampling) re = GeneralValueTypes.ShortInteger;
                else if (item == ParamTableItems.Get_Support64BitDataType) re = GeneralValueTypes.ShortInteger;

                return re;
            }

            /// <summary>
            /// True when at least one setter has run, which means the 0x0008 reply carried at least
            /// one known item under the type that item is stored from. A new instance returns
            /// false.
            /// </summary>
            public bool IsSupported()
            {
                return (MaxDeviceCnt_IsSupported == true || TotalRecordDotCnt_IsSupported == true || SupportTriggeredSampling_IsSupported == true || Support64BitDataType_IsSupported == true);
            }
        };

        // Logger command
        private const UInt16 FunctionCode = 0x42A1;

        // Logger exception code
        private const UInt16 ExcpCode_DownloadConf_IllegalRegister = 0x7201;
        /// <summary>
        /// LoggerRespErrorHandling compares these codes with the fourth header word of a reply
        /// whose function code has 0x8000 added. Each matching code is turned into a localized
        /// message that is thrown.
        /// </summary>
        private const UInt16 ExcpCode_DownloadConf_IncorrectByteLength = 0x7405;
        /// <summary>
        /// The message for this code is formatted with the constant 20 in LoggerRespErrorHandling,
        /// not with a value read from the device.
        /// </summary>
        private const UInt16 ExcpCode_DownloadConf_DeviceCountOutRange = 0x8203;
        private const UInt16 ExcpCode_DownloadConf_LoggerIsRunning = 0x8A02;
        private const UInt16 ExcpCode_DownloadConf_SamplePeriodOutRange = 0x8A03;
        private const UInt16 ExcpCode_DownloadConf_SamplePointOutRange = 0x8A04;
        private const UInt16 ExcpCode_DownloadConf_RingBufferOutRange = 0x8A05;
        private const UInt16 ExcpCode_UploadConf_NoDeviceOrSampleParamsDefined = 0x8A01;
        private const UInt16 ExcpCode_UploadRecord_SpecificRegiserOutRange = 0x8A06;
        private const UInt16 ExcpCode_Common_InvalidDataTypeOrActType = 0x8209;
        private const UInt16 ExcpCode_0000_WriteMemoryCardFail = 0x8602;
        private const UInt16 ExcpCode_0000_NoMemoryCard = 0x8611;

        /// <summary>
        /// Reads two bytes and discards them, moving the reader forward. At the end of the stream
        /// ReadByte throws EndOfStreamException.
        /// </summary>
        private void SkipTwoBytes(BinaryReader reader)
        {
            reader.ReadByte();
            reader.ReadByte();
        }

        /// <summary>
        /// The byte length written here is 2 because the payload is the single action word. The
        /// checksum is written after it.
        /// </summary>
        public byte[] GenFunc42xxAct0000ReqPacket(LoggerActionOrState action)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));
            writer.Write(helper.ReverseBytes(0x0000));
            writer.Write(helper.ReverseBytes(0x0002));
            writer.Write(helper.ReverseBytes((UInt16)action));
            // The checksum covers a snapshot of everything written so far, so it has to be the
            // last write. A field written after this line would not be covered by the checksum.
            writer.Write(helper.ReverseBytes((UInt16)AH_CRC.GetChecksum(ms.ToArray())));
            return ms.ToArray();
        }

        /// <summary>
        /// The header is read in this fixed order: connection check code (2 bytes), slave id (1),
        /// function code (2), action or exception code (2) and CRC (2). The payload follows: the
        /// logger state word, then the record count.
        /// </summary>
        public LoggerInfo ParseFunc42xxAct0000Resp(byte[] resp)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            // A value of 0x8000 or more here makes LoggerRespErrorHandling throw the
            // connection-error exception.
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            // The CRC field comes in the header, before the payload, so it must be read to reach
            // the payload words.
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());
            //回復封包發生的錯誤...
            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);
            // The payload is read only after the error check. An exception reply, which has no
            // payload, therefore throws ScopeApException and not EndOfStreamException.
            UInt16 loggerActionOrState = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 loggerRecordCount = helper.ReverseBytes(reader.ReadUInt16());
            return new LoggerInfo((LoggerActionOrState)loggerActionOrState, loggerRecordCount);
        }
        /// <summary>
        /// A null list is replaced with an empty one, so its section is still written as a count of
        /// zero with no addresses after it. The three sections always go out in the order bit,
        /// word, real.
        /// </summary>
        public byte[] GenFunc42xxAct0001ReqPacket(UInt32[] bitDevices, UInt32[] wordDevices, UInt32[] realDevices)
        {
            if (bitDevices == null) bitDevices = new UInt32[] { };
            if (wordDevices == null) wordDevices = new UInt32[] { };
            if (realDevices == null) realDevices = new UInt32[] { };

            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));
            writer.Write(helper.ReverseBytes(0x0001));
            // Three two-byte count words take 6 bytes, and each address is counted as four bytes.
            // For example, 2 bit, 1 word and 0 real devices give 6 + 3*4 = 18. The result is cast
            // to UInt16, so 16383 or more addresses make the length wrap past 65535.
            UInt16 byteLength = (UInt16)(6 + (bitDevices.Length + wordDevices.Length + realDevices.Length) * 4);
            writer.Write(helper.ReverseBytes(byteLength));
            writer.Write(helper.ReverseBytes((UInt16)bitDevices.Length));
            foreach (var tmp in bitDevices)
            {
                writer.Write(helper.ReverseBytes(tmp));
            }
            writer.Write(helper.ReverseBytes((UInt16)wordDevices.Length));
            foreach (var tmp in wordDevices)
            {
                writer.Write(helper.ReverseBytes(tmp));
            }
            writer.Write(helper.ReverseBytes((UInt16)realDevices.Length));
            foreach (var tmp in realDevices)
            {
                writer.Write(helper.ReverseBytes(tmp));
            }

            writer.Write(helper.ReverseBytes((UInt16)AH_CRC.GetChecksum(ms.ToArray())));
            return ms.ToArray();
        }

        /// <summary>
        /// The reply carries only an acknowledgement. Returning without an exception is the only
        /// sign that the device accepted the list.
        /// </summary>
        public void ParseFunc42xxAct0001Resp(byte[] resp)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());
            //回復封包發生的錯誤...
            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);
        }

        /// <summary>
        /// Period, dot count and ring-buffer setting are each cast to UInt16. This keeps the
        /// payload at exactly the six bytes the length field declares. Action 0x000A sends the same
        /// settings as tagged Integer items.
        /// </summary>
        public byte[] GenFunc42xxAct0002ReqPacket(LoggerSamplingConfig samplingConfig)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));
            writer.Write(helper.ReverseBytes(0x0002));
            writer.Write(helper.ReverseBytes(0x0006));
            writer.Write(helper.ReverseBytes((UInt16)samplingConfig.SamplingPeriod));
            writer.Write(helper.ReverseBytes((UInt16)samplingConfig.SamplingDotCount));
            writer.Write(helper.ReverseBytes((UInt16)samplingConfig.RingBufferConfig));
            writer.Write(helper.ReverseBytes((UInt16)AH_CRC.GetChecksum(ms.ToArray())));
            return ms.ToArray();
        }

        /// <summary>
        /// The reply is an acknowledgement only. Success is shown by the fact that
        /// LoggerRespErrorHandling did not throw.
        /// </summary>
        public void ParseFunc42xxAct0002Resp(byte[] resp)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());
            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);
        }

        /// <summary>
        /// A read request with no payload: the byte length is 0 and only the checksum follows.
        /// </summary>
        public byte[] GenFunc42xxAct0003ReqPacket()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));
            writer.Write(helper.ReverseBytes(0x0003));
            writer.Write(helper.ReverseBytes(0x0000));
            writer.Write(helper.ReverseBytes((UInt16)AH_CRC.GetChecksum(ms.ToArray())));
            return ms.ToArray();
        }

        /// <summary>
        /// Reads the layout that GenFunc42xxAct0001ReqPacket writes: for bit, then word, then real,
        /// a count word followed by that many four-byte addresses. The sections must be read in
        /// this order because nothing in the stream marks where a section begins.
        /// </summary>
        public void ParseFunc42xxAct0003Resp(byte[] resp, ref UInt32[] bitDevices, ref UInt32[] wordDevices, ref UInt32[] realDevices)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());
            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);
            UInt16 bitDeviceCount = helper.ReverseBytes(reader.ReadUInt16());
            // The caller's array is always replaced, even when the count is zero, which gives an
            // empty array. ParseFunc42xxAct0007Resp handles a zero count differently: it leaves
            // the caller's array untouched.
            bitDevices = new UInt32[bitDeviceCount];
            for (int i = 0;i<bitDeviceCount;i++)
            {
                bitDevices[i] = helper.ReverseBytes(reader.ReadUInt32());
            }
            UInt16 wordDeviceCount = helper.ReverseBytes(reader.ReadUInt16());
            wordDevices = new UInt32[wordDeviceCount];
            for (int i = 0; i < wordDeviceCount; i++)
            {
                wordDevices[i] = helper.ReverseBytes(reader.ReadUInt32());
            }
            UInt16 realDeviceCount = helper.ReverseBytes(reader.ReadUInt16());
            realDevices = new UInt32[realDeviceCount];
            for (int i = 0; i < realDeviceCount; i++)
            {
                realDevices[i] = helper.ReverseBytes(reader.ReadUInt32());
            }
        }

        /// <summary>
        /// A request with no payload: byte length 0 followed by the checksum.
        /// </summary>
        public byte[] GenFunc42xxAct0004ReqPacket()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));
            writer.Write(helper.ReverseBytes(0x0004));
            writer.Write(helper.ReverseBytes(0x0000));
            writer.Write(helper.ReverseBytes((UInt16)AH_CRC.GetChecksum(ms.ToArray())));
            return ms.ToArray();
        }

        /// <summary>
        /// Reads the three UInt16 words in the order GenFunc42xxAct0002ReqPacket writes them:
        /// period, dot count, ring buffer. TriggeredSamplingRegister is not in this reply, so it
        /// keeps the default of the new LoggerSamplingConfig.
        /// </summary>
        public LoggerSamplingConfig ParseFunc42xxAct0004Resp(byte[] resp)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());
            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);
            LoggerSamplingConfig re = new LoggerSamplingConfig();
            re.SamplingPeriod = helper.ReverseBytes(reader.ReadUInt16());
            re.SamplingDotCount = helper.ReverseBytes(reader.ReadUInt16());
            // The raw word is cast to the enum without mapping. ParseFunc42xxAct000CResp differs:
            // it turns any nonzero value into KeepOnSamplingEvenIfMemoryCardFull.
            re.RingBufferConfig = (LoggerSamplingConfig.UseRingBuffer)helper.ReverseBytes(reader.ReadUInt16());
            return re;
        }

        /// <summary>
        /// The payload is the one register index word, so the byte length is 2.
        /// </summary>
        public byte[] GenFunc42xxAct0005ReqPacket(UInt16 registerIndex)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));
            writer.Write(helper.ReverseBytes(0x0005));
            writer.Write(helper.ReverseBytes(0x0002));
            writer.Write(helper.ReverseBytes(registerIndex));
            writer.Write(helper.ReverseBytes((UInt16)AH_CRC.GetChecksum(ms.ToArray())));
            return ms.ToArray();
        }

        /// <summary>
        /// After the header come the remaining count, the number of records in this reply, and then
        /// the records. The records are decoded by the caller's type argument, not by anything in
        /// the reply. Only the array for that type is replaced; the other ref arrays keep the
        /// caller's values. The method returns the record count.
        /// </summary>
        public int ParseFunc42xxAct0005Resp(byte[] resp, DeviceDataType type, ref bool[] bitRecords, ref Int32[] wordRecords, ref float[] realRecords, ref Int32 remainRecordCount)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());
            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);
            // Handed back to the caller through the ref parameter. This method does nothing else
            // with it.
            remainRecordCount = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 totalRecordCount = helper.ReverseBytes(reader.ReadUInt16());
            if (type == DeviceDataType.Type_Bit)
            {
                bitRecords = new bool[totalRecordCount];

                // All bit records share one 32-bit word, and record i is bit i counted from the
                // least significant bit. For example, bitValue 0x00000005 with 3 records gives
                // true, false, true.
                UInt32 bitValue = helper.ReverseBytes(reader.ReadUInt32());
                for (int i = 0; i < totalRecordCount; i++)
                {
                    UInt32 tmp = (UInt32)Math.Pow(2, i);
                    bitRecords[i] = ((bitValue & tmp) == tmp);// 檢查Bit是否為0x1 
                }
            }
            else if (type == DeviceDataType.Type_Word || type == DeviceDataType.Type_DWord)
            {
                // Word and DWord take the same path here, four bytes per record. In action 0x000D
                // a Word record is two bytes.
                wordRecords = new Int32[totalRecordCount];

                for (int i = 0; i < totalRecordCount; i++)
                {
                    wordRecords[i] = (Int32)helper.ReverseBytes(reader.ReadUInt32());
                }
            }
            else if (type == DeviceDataType.Type_Real)
            {
                // Each record is four bytes whose bit pattern is used as a float. Both
                // BitConverter calls use the machine's byte order, so the bits pass through
                // unchanged.
                realRecords = new float[totalRecordCount];

                for (int i = 0; i < totalRecordCount; i++)
                {
                    Int32 tmp = (Int32)helper.ReverseBytes(reader.ReadUInt32());
                    // The four bytes are reinterpreted as IEEE float bits. A raw 0x3F800000
                    // becomes 1.0f.
                    realRecords[i] = BitConverter.ToSingle(BitConverter.GetBytes(tmp), 0);
                }
            }
            // The count from the reply is returned even when the type matched no branch and
            // nothing was decoded.
            return totalRecordCount;
        }

        /// <summary>
        /// A request with no payload: byte length 0 followed by the checksum.
        /// </summary>
        public byte[] GenFunc42xxAct0006ReqPacket()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));
            writer.Write(helper.ReverseBytes(0x0006));
            writer.Write(helper.ReverseBytes(0x0000));
            writer.Write(helper.ReverseBytes((UInt16)AH_CRC.GetChecksum(ms.ToArray())));
            return ms.ToArray();
        }

        /// <summary>
        /// The payload is one packed 64-bit timestamp, made of four 16-bit fields in decimal-coded
        /// pairs.
        /// </summary>
        public DateTime ParseFunc42xxAct0006Resp(byte[] resp)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());
            //回復封包發生的錯誤...
            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);

            UInt64 received_dateTime = helper.ReverseBytes(reader.ReadUInt64());

            // The top 16 bits hold the year as a plain number.
            UInt16 year = (UInt16)(received_dateTime >> 48);
            // This field holds month*100 + day. For example, 315 gives month 3 and day 15.
            UInt16 monthDay = (UInt16)((received_dateTime & 0x0000FFFF00000000) >> 32);
            // This field holds hour*100 + minute. For example, 1430 gives 14:30.
            UInt16 hourMinute = (UInt16)((received_dateTime & 0x00000000FFFF0000) >> 16);
            // This field holds seconds*100 plus a two-digit remainder. For example, 4599 gives 45
            // seconds, and the 99 is dropped by the integer division.
            UInt16 secondUSec = (UInt16)((received_dateTime & 0x000000000000FFFF));
            // The DateTime constructor throws ArgumentOutOfRangeException if any field is out of
            // range, such as a monthDay of 1300, which gives month 13. The result has
            // DateTimeKind.Unspecified.
            DateTime re = new DateTime(year, (monthDay) / 100, (monthDay) % 100, (hourMinute) / 100, (hourMinute) % 100, (secondUSec) / 100);
            return re;
        }
        /// <summary>
        /// A request with no payload: byte length 0 followed by the checksum.
        /// </summary>
        public byte[] GenFunc42xxAct0007ReqPacket()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));
            writer.Write(helper.ReverseBytes(0x0007));
            writer.Write(helper.ReverseBytes(0x0000));
            writer.Write(helper.ReverseBytes((UInt16)AH_CRC.GetChecksum(ms.ToArray())));
            return ms.ToArray();
        }

        /// <summary>
        /// Reads three sections in order: bit, word, real. Each section is a count word followed by
        /// its values. A section with a count of zero has no data after its count, and its ref
        /// array is left as the caller passed it.
        /// </summary>
        public void ParseFunc42xxAct0007Resp(byte[] resp, ref bool[] bitRecords, ref Int32[] wordRecords, ref float[] realRecords)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());
            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);
            UInt16 bitDeviceCount = helper.ReverseBytes(reader.ReadUInt16());
            // When the count is zero, the 32-bit bit word is not read at all, so the next read is
            // the word section's count.
            if (bitDeviceCount > 0)
            {
                bitRecords = new bool[bitDeviceCount];
                UInt32 bitValue = helper.ReverseBytes(reader.ReadUInt32());
                for (int i = 0; i < bitDeviceCount; i++)
                {
                    // Uses the same bit order as action 0x0005: record i is bit i from the least
                    // significant end. For example, bitValue 0x6 with 3 records gives false, true,
                    // true.
                    bitRecords[i] = ((bitValue >> i & 0x00000001) == 0x00000001);// 檢查Bit是否為0x1 
                }
            }

            UInt16 wordDeviceCount = helper.ReverseBytes(reader.ReadUInt16());
            if (wordDeviceCount > 0)
            {
                // Each word value is four bytes, read as Int32.
                wordRecords = new Int32[wordDeviceCount];
                for (int i = 0; i < wordDeviceCount; i++)
                {
                    wordRecords[i] = (Int32)helper.ReverseBytes(reader.ReadUInt32());
                }
            }

            UInt16 realDeviceCount = helper.ReverseBytes(reader.ReadUInt16());
            if (realDeviceCount > 0)
            {
                realRecords = new float[realDeviceCount];
                for (int i = 0; i < realDeviceCount; i++)
                {
                    Int32 tmp = (Int32)helper.ReverseBytes(reader.ReadUInt32());
                    // The four bytes are taken as float bits, in the same way as in
                    // ParseFunc42xxAct0005Resp.
                    realRecords[i] = BitConverter.ToSingle(BitConverter.GetBytes(tmp), 0);
                }
            }           
        }

        /// <summary>
        /// Asks for all four parameter-table items in one request. The packet ends after the item
        /// codes.
        /// </summary>
        public byte[] GenFunc42xxAct0008ReqPacket()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));// Function Code
            writer.Write(helper.ReverseBytes(0x0008));// Action Type

            ParamTableItems[] items = { ParamTableItems.Get_MaxDeviceCnt, ParamTableItems.Get_TotalRecordDotCnt, ParamTableItems.Get_SupportTriggeredSampling, ParamTableItems.Get_Support64BitDataType };
            UInt16 itemCnt = (UInt16)items.Length;
            // Two bytes for the item count plus two for each item code: 2 + 4*2 = 10.
            UInt16 byteLength = (UInt16)(2 + (itemCnt * 2));

            writer.Write(helper.ReverseBytes(byteLength));// Byte Length   
            writer.Write(helper.ReverseBytes(itemCnt));// Item Count

            foreach (ParamTableItems item in items)
            {
                writer.Write(helper.ReverseBytes((UInt16)item));
            }

            return ms.ToArray();
        }

        /// <summary>
        /// The reply is a list of (item, type tag, value) triples. The width of the value comes
        /// from the type tag: ShortInteger is two bytes and Integer is four. A value is stored only
        /// for an item that matches the type it is expected under; anything else is read and
        /// discarded.
        /// </summary>
        public ParamTableDef ParseFunc42xxAct0008Resp(byte[] resp)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());
            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);
            ParamTableDef re = new ParamTableDef();
            UInt16 itemCnt = helper.ReverseBytes(reader.ReadUInt16());
            // The loop count comes from the reply, not from the request, so the device may return
            // fewer items or list them in any order.
            for (UInt16 i = 0; i < itemCnt; i++)
            {
                ParamTableItems item = (ParamTableItems)helper.ReverseBytes(reader.ReadUInt16());
                GeneralValueTypes valueTyp = (GeneralValueTypes)helper.ReverseBytes(reader.ReadUInt16());

                if (valueTyp == GeneralValueTypes.ShortInteger)
                {
                    Int16 value = (Int16)helper.ReverseBytes(reader.ReadUInt16());
                    // Each setter also sets the matching _IsSupported flag. The two Boolean items
                    // count as true only for a value of exactly 1.
                    if (item == ParamTableItems.Get_MaxDeviceCnt) { re.MaxDeviceCnt = value; }
                    else if (item == ParamTableItems.Get_SupportTriggeredSampling) { re.SupportTriggeredSampling = (value == 1); }
                    else if (item == ParamTableItems.Get_Support64BitDataType) { re.Support64BitDataType = (value == 1); }
                }
                else if (valueTyp == GeneralValueTypes.Integer)
                {
                    Int32 value = (Int32)helper.ReverseBytes(reader.ReadUInt32());
                    if (item == ParamTableItems.Get_TotalRecordDotCnt) { re.TotalRecordDotCnt = value; }
                }
            }

            return re;
        }

        /// <summary>
        /// Each device takes two bytes of type and four of address, so the length is 2 + 6n; for
        /// example, 3 devices give 20. A null array is not replaced here as it is in
        /// GenFunc42xxAct0001ReqPacket, so devices.Length throws.
        /// </summary>
        public byte[] GenFunc42xxAct0009ReqPacket(RegisterData[] devices)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));// Function Code
            writer.Write(helper.ReverseBytes(0x0009));// Action Type

            UInt16 byteLength = (UInt16)(2 + (devices.Length * 6));

            writer.Write(helper.ReverseBytes(byteLength));// Byte Length   
            writer.Write(helper.ReverseBytes((UInt16)devices.Length));// DeviceListItemEx Count

            foreach (var tmp in devices)
            {
                writer.Write(helper.ReverseBytes((UInt16)tmp.Type));
                // This is the same type-then-address layout that ParseFunc42xxAct000BResp reads
                // back with a UInt16 and a UInt32.
                writer.Write(helper.ReverseBytes(tmp.Addr));
            }

            return ms.ToArray();
        }

        public void ParseFunc42xxAct0009Resp(byte[] resp)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());
            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);
        }

        /// <summary>
        /// Writes the four sampling settings as tagged items: item code, value type tag, then the
        /// value. The ring-buffer setting is sent as a two-byte ShortInteger and the other three as
        /// Integer.
        /// </summary>
        public byte[] GenFunc42xxAct000AReqPacket(LoggerSamplingConfig samplingConfig)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));// Function Code
            writer.Write(helper.ReverseBytes(0x000A));// Action Type

            UInt16 itemCnt = 4;

            // Two bytes for the item count, plus for each item four bytes of item code and type
            // tag and the size of its value. If the three Integer values are four bytes each, the
            // total is 2 + 8 + 8 + 6 + 8 = 32.
            UInt16 byteLength = (UInt16)(2 +
                (4 + Marshal.SizeOf(samplingConfig.SamplingPeriod)) +
                (4 + Marshal.SizeOf(samplingConfig.SamplingDotCount)) +
                (4 + sizeof(UInt16))+
                (4 + Marshal.SizeOf(samplingConfig.TriggeredSamplingRegister)));

            writer.Write(helper.ReverseBytes(byteLength));// Byte Length   
            writer.Write(helper.ReverseBytes(itemCnt));// Item Count

            writer.Write(helper.ReverseBytes((UInt16)SampleParamItems.SamplingPeriod));
            writer.Write(helper.ReverseBytes((UInt16)GeneralValueTypes.Integer));
            writer.Write(helper.ReverseBytes(samplingConfig.SamplingPeriod));

            writer.Write(helper.ReverseBytes((UInt16)SampleParamItems.SamplingDotsMax));
            writer.Write(helper.ReverseBytes((UInt16)GeneralValueTypes.Integer));
            writer.Write(helper.ReverseBytes(samplingConfig.SamplingDotCount));

            writer.Write(helper.ReverseBytes((UInt16)SampleParamItems.UseRingBuffer));
            writer.Write(helper.ReverseBytes((UInt16)GeneralValueTypes.ShortInteger));
            // Cast to UInt16 so the bytes written match the sizeof(UInt16) counted in the byte
            // length and the ShortInteger tag just written.
            writer.Write(helper.ReverseBytes((UInt16)samplingConfig.RingBufferConfig));

            writer.Write(helper.ReverseBytes((UInt16)SampleParamItems.TriggeredSamplingRegister));
            writer.Write(helper.ReverseBytes((UInt16)GeneralValueTypes.Integer));
            writer.Write(helper.ReverseBytes(samplingConfig.TriggeredSamplingRegister));

            return ms.ToArray();
        }

        /// <summary>
        /// The reply is an acknowledgement only. Success is shown by the fact that
        /// LoggerRespErrorHandling did not throw.
        /// </summary>
        public void ParseFunc42xxAct000AResp(byte[] resp)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());
            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);
        }

        /// <summary>
        /// A request with only the header and a byte length of 0.
        /// </summary>
        public byte[] GenFunc42xxAct000BReqPacket()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));// Function Code
            writer.Write(helper.ReverseBytes(0x000B));// Action Type
            writer.Write(helper.ReverseBytes(0x0000));// Byte Length   
            return ms.ToArray();
        }

        /// <summary>
        /// Reads a count and then pairs of a two-byte type and a four-byte address, the layout
        /// GenFunc42xxAct0009ReqPacket writes. The caller's array is always replaced, and a count
        /// of zero gives an empty array.
        /// </summary>
        public void ParseFunc42xxAct000BResp(byte[] resp, ref RegisterData[] devices)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());
            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);

            UInt16 deviceCnt = helper.ReverseBytes(reader.ReadUInt16());
            devices = new RegisterData[deviceCnt];
            for (int i = 0; i < deviceCnt; i++)
            {
                DeviceDataType type = (DeviceDataType)helper.ReverseBytes(reader.ReadUInt16());
                UInt32 addr = helper.ReverseBytes(reader.ReadUInt32());
                devices[i] = new RegisterData() { Type = type, Addr = addr };
            }
        }

        /// <summary>
        /// Asks for all four sampling settings. As in action 0x0008, the length is 2 + 4*2 = 10.
        /// </summary>
        public byte[] GenFunc42xxAct000CReqPacket()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));// Function Code
            writer.Write(helper.ReverseBytes(0x000C));// Action Type

            SampleParamItems[] items = { SampleParamItems.SamplingPeriod, SampleParamItems.SamplingDotsMax, SampleParamItems.UseRingBuffer, SampleParamItems.TriggeredSamplingRegister };
            UInt16 itemCnt = (UInt16)items.Length;
            UInt16 byteLength = (UInt16)(2 + (itemCnt * 2));

            writer.Write(helper.ReverseBytes(byteLength));// Byte Length   
            writer.Write(helper.ReverseBytes(itemCnt));// Item Count

            foreach (SampleParamItems item in items)
            {
                writer.Write(helper.ReverseBytes((UInt16)item));
            }

            return ms.ToArray();
        }

        /// <summary>
        /// Uses the same triple format as ParseFunc42xxAct0008Resp. A setting the reply leaves out
        /// keeps the default of the new LoggerSamplingConfig, and a value arriving under the other
        /// type tag is read and ignored.
        /// </summary>
        public LoggerSamplingConfig ParseFunc42xxAct000CResp(byte[] resp)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());
            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);
            LoggerSamplingConfig re = new LoggerSamplingConfig();

            UInt16 itemCnt = helper.ReverseBytes(reader.ReadUInt16());
            for (UInt16 i = 0; i < itemCnt; i++)
            {
                SampleParamItems item = (SampleParamItems)helper.ReverseBytes(reader.ReadUInt16());
                GeneralValueTypes valueTyp = (GeneralValueTypes)helper.ReverseBytes(reader.ReadUInt16());

                if (valueTyp == GeneralValueTypes.ShortInteger)
                {
                    Int16 value = (Int16)helper.ReverseBytes(reader.ReadUInt16());
                    // Any nonzero value keeps sampling when the memory card is full.
                    if (item == SampleParamItems.UseRingBuffer) { re.RingBufferConfig = (value == 0) ? (LoggerSamplingConfig.UseRingBuffer.StopSamplingWhenMemoryCardFull) : (LoggerSamplingConfig.UseRingBuffer.KeepOnSamplingEvenIfMemoryCardFull); }
                }
                else if (valueTyp == GeneralValueTypes.Integer)
                {
                    // The four bytes go through Int32 and then UInt32 casts, which keep the bit
                    // pattern unchanged.
                    Int32 value = (Int32)helper.ReverseBytes(reader.ReadUInt32());
                    if (item == SampleParamItems.SamplingPeriod) { re.SamplingPeriod = (UInt32)value; }
                    else if (item == SampleParamItems.SamplingDotsMax) { re.SamplingDotCount = (UInt32)value; }
                    else if (item == SampleParamItems.TriggeredSamplingRegister) { re.TriggeredSamplingRegister = (UInt32)value; }
                }
            }

            return re;
        }

        /// <summary>
        /// The payload is the record type followed by the register index, two words, so the byte
        /// length is 4.
        /// </summary>
        public byte[] GenFunc42xxAct000DReqPacket(LoggerRecordType recordType, UInt16 registerIndex)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));// Function Code
            writer.Write(helper.ReverseBytes(0x000D));// Action Type
            writer.Write(helper.ReverseBytes(0x0004));// Byte Length   
            writer.Write(helper.ReverseBytes((UInt16)recordType));
            writer.Write(helper.ReverseBytes(registerIndex));
            return ms.ToArray();
        }

        /// <summary>
        /// After the header come the remaining count, the record count and the echoed record type,
        /// then the records. Record width depends on the caller's type: one shared 32-bit word for
        /// all Bit records, 2 bytes for Word, 4 for DWord and Real, 8 for LWord and LReal. Only the
        /// array for that type is replaced.
        /// </summary>
        public int ParseFunc42xxAct000DResp(byte[] resp, DeviceDataType type, ref bool[] bitRecords, ref Int16[] wordRecords, ref Int32[] dwordRecords, ref Int64[] lwordRecords, ref float[] realRecords, ref double[] lrealRecords, ref Int32 remainRecordCount)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());

            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);
            remainRecordCount = helper.ReverseBytes(reader.ReadUInt16());

            UInt16 totalRecordCount = helper.ReverseBytes(reader.ReadUInt16());
            // Read only to move past it. The records are decoded by the type argument.
            UInt16 recordType = helper.ReverseBytes(reader.ReadUInt16());

            if (type == DeviceDataType.Type_Bit)
            {
                bitRecords = new bool[totalRecordCount];

                // Uses the same shared-word bit order as action 0x0005: record i is bit i from the
                // least significant end.
                UInt32 bitValue = helper.ReverseBytes(reader.ReadUInt32());
                for (int i = 0; i < totalRecordCount; i++)
                {
                    UInt32 tmp = (UInt32)Math.Pow(2, i);
                    bitRecords[i] = ((bitValue & tmp) == tmp);// 檢查Bit是否為0x1 
                }
            }
            else if (type == DeviceDataType.Type_Word)
            {
                wordRecords = new Int16[totalRecordCount];

                for (int i = 0; i < totalRecordCount; i++)
                {
                    // Each Word record is two bytes here, read as Int16, unlike action 0x0005,
                    // which reads four.
                    wordRecords[i] = (Int16)helper.ReverseBytes(reader.ReadUInt16());
                }
            }
            else if (type == DeviceDataType.Type_DWord)
            {
                dwordRecords = new Int32[totalRecordCount];

                for (int i = 0; i < totalRecordCount; i++)
                {
                    dwordRecords[i] = (Int32)helper.ReverseBytes(reader.ReadUInt32());
                }
            }
            else if (type == DeviceDataType.Type_Real)
            {
                realRecords = new float[totalRecordCount];

                for (int i = 0; i < totalRecordCount; i++)
                {
                    // The four bytes are reinterpreted as IEEE float bits.
                    Int32 tmp = (Int32)helper.ReverseBytes(reader.ReadUInt32());
                    realRecords[i] = BitConverter.ToSingle(BitConverter.GetBytes(tmp), 0);
                }
            }
            else if (type == DeviceDataType.Type_LWord)
            {
                lwordRecords = new Int64[totalRecordCount];

                for (int i = 0; i < totalRecordCount; i++)
                {
                    // Each record is eight bytes, and the cast keeps the bit pattern, so values
                    // with the top bit set become negative.
                    lwordRecords[i] = (Int64)helper.ReverseBytes(reader.ReadUInt64());
                }
            }
            else if (type == DeviceDataType.Type_LReal)
            {
                lrealRecords = new double[totalRecordCount];

                for (int i = 0; i < totalRecordCount; i++)
                {
                    Int64 tmp = (Int64)helper.ReverseBytes(reader.ReadUInt64());
                    // Int64BitsToDouble uses the 64 bits as a double. For example,
                    // 0x3FF0000000000000 becomes 1.0.
                    lrealRecords[i] = BitConverter.Int64BitsToDouble(tmp);
                }
            }
            
            // Any other type leaves every output array untouched and does not read the payload,
            // but the count is still returned.
            return totalRecordCount;
        }

        /// <summary>
        /// Reads the same header, remaining count, record count and record type as
        /// ParseFunc42xxAct000DResp. It then decodes each record as an eight-byte packed timestamp
        /// in the layout used by ParseFunc42xxAct0006Resp. timeRecords is always replaced, and zero
        /// records give an empty array.
        /// </summary>
        public int ParseFunc42xxAct000DResp_GetTriggeredSamplingTime(byte[] resp, ref DateTime[] timeRecords, ref Int32 remainRecordCount)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());

            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);
            remainRecordCount = helper.ReverseBytes(reader.ReadUInt16());

            UInt16 totalRecordCount = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recordType = helper.ReverseBytes(reader.ReadUInt16());

            // The list collects boxed DateTime values. ToArray(typeof(DateTime)) returns an Array
            // of that element type, which is why the cast below is needed.
            ArrayList arrayList = new ArrayList();
            for(int i = 0;i<totalRecordCount;i++)
            {
                UInt64 received_dateTime = helper.ReverseBytes(reader.ReadUInt64());

                UInt16 year = (UInt16)(received_dateTime >> 48);
                UInt16 monthDay = (UInt16)((received_dateTime & 0x0000FFFF00000000) >> 32);
                UInt16 hourMinute = (UInt16)((received_dateTime & 0x00000000FFFF0000) >> 16);
                UInt16 secondUSec = (UInt16)((received_dateTime & 0x000000000000FFFF));
                // An out-of-range field throws ArgumentOutOfRangeException here. Any records
                // already decoded are then lost, although remainRecordCount has already been set.
                DateTime triggeredSamplingTime = new DateTime(year, (monthDay) / 100, (monthDay) % 100, (hourMinute) / 100, (hourMinute) % 100, (secondUSec) / 100);
                
                arrayList.Add(triggeredSamplingTime);
            }
            timeRecords = (DateTime[])arrayList.ToArray(typeof(DateTime));
            return totalRecordCount;
        }

        /// <summary>
        /// A request with only the header and a byte length of 0.
        /// </summary>
        public byte[] GenFunc42xxAct000EReqPacket()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            COMMGRLib helper = new COMMGRLib();
            writer.Write((Byte)1);
            writer.Write(helper.ReverseBytes(FunctionCode));//Function Code
            writer.Write(helper.ReverseBytes(0x000E));//Action Type
            writer.Write(helper.ReverseBytes(0x0000));//Byte Length   
            return ms.ToArray();
        }

        /// <summary>
        /// Reads a count and then, for each value, a type word and a value whose width follows the
        /// type. Every value is widened into Int64. Real and LReal values keep their raw bits
        /// rather than being turned into floating-point numbers, so the caller has to reinterpret
        /// them.
        /// </summary>
        public void ParseFunc42xxAct000EResp(byte[] resp, ref RegisterValue[] values)
        {
            MemoryStream mss = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(mss);
            COMMGRLib helper = new COMMGRLib();
            UInt16 connChkCode = helper.ReverseBytes(reader.ReadUInt16());
            byte slaveId = reader.ReadByte();
            UInt16 functionCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrCtrlCode = helper.ReverseBytes(reader.ReadUInt16());
            UInt16 recieved_CRC = helper.ReverseBytes(reader.ReadUInt16());

            LoggerRespErrorHandling(connChkCode, slaveId, functionCode, actTypeOrCtrlCode);

            // The count is cast to Int16, so 0x8000 or more becomes negative, and creating the
            // array then throws OverflowException.
            Int16 valueCnt = (Int16)helper.ReverseBytes(reader.ReadUInt16());
            values = new RegisterValue[valueCnt];
            for (int i = 0; i < values.Length;i++)
            {
                DeviceDataType type = (DeviceDataType)helper.ReverseBytes(reader.ReadUInt16());

                // A type not listed below reads no bytes and keeps the value 0.
                Int64 value = 0;
                if (type == (UInt16)DeviceDataType.Type_Bit || type == DeviceDataType.Type_Word) value = helper.ReverseBytes(reader.ReadUInt16());
                else if (type == DeviceDataType.Type_DWord || type == DeviceDataType.Type_Real) value = helper.ReverseBytes(reader.ReadUInt32());
                else if (type == DeviceDataType.Type_LWord || type == DeviceDataType.Type_LReal) value = (Int64)helper.ReverseBytes(reader.ReadUInt64());

                values[i] = new RegisterValue() { Type = type, Value = value };
            }
        }

        /// <summary>
        /// Makes two checks: the connection check code first, then the function code. A reply whose
        /// function code is 0xC200 or less returns with no effect, and slaveID is not examined.
        /// </summary>
        private void LoggerRespErrorHandling(ushort connChkCode, byte slaveID, ushort functionCode, ushort actTypeOrExceptionCode)
        {
            // A code with the high bit set, 0x8000 or more, is treated as a connection failure
            // whatever the other fields contain.
            if(connChkCode >= 0x8000)
                throw new ScopeApException(ScopeDLoggerLangMsgKey.Msg_Connection_Error);

            // Example: 0xC2A1 is greater than 0xC200, and 0xC2A1 - 0x8000 = 0x42A1 equals
            // FunctionCode, so the exception-code lookup runs. 0xC2B0 gives 0x42B0, which throws
            // "Not Recognized". A normal 0x42A1 does not enter this branch.
            if (functionCode > 0xC200)// 0xC200 = 0x8000 + 0x4200
            {
                ushort errFunctionCode = (UInt16)(functionCode - 0x8000);
                if (errFunctionCode != FunctionCode)
                {
                    // The code appears in hexadecimal without a prefix, for example 42B0.
                    throw new ScopeApException("Not Recognized function code = {0}", string.Format("{0:X}", errFunctionCode));
                }
                else
                {
                    // The language resources and culture helper are built only when there is an
                    // error to report.
                    LangResources lang = new LangResources();
                
                    CulturesHelper cultureHelper = new CulturesHelper(lang);

                    string excpMessage = "";
                    switch (actTypeOrExceptionCode)
                    {
                        case ExcpCode_DownloadConf_IllegalRegister:
                            excpMessage = cultureHelper.GetString(ScopeDLoggerLangMsgKey.Msg_DownloadConf_IllegalRegister.ToString());
                            break;
                        case ExcpCode_DownloadConf_IncorrectByteLength:
                            excpMessage = cultureHelper.GetString(ScopeDLoggerLangMsgKey.Msg_DownloadConf_IncorrectByteLength.ToString());
                            break;
                        case ExcpCode_DownloadConf_DeviceCountOutRange:
                            excpMessage = cultureHelper.GetString(ScopeDLoggerLangMsgKey.Msg_MaxMonitorDeviceNum.ToString());
                            // Fills the message's placeholder with the fixed number 20.
                            excpMessage = String.Format(excpMessage, 20);
                            break;
                        case ExcpCode_DownloadConf_LoggerIsRunning:
                            excpMessage = cultureHelper.GetString(ScopeDLoggerLangMsgKey.Msg_DownloadConf_LoggerIsRunning.ToString());
                            break;
                        case ExcpCode_DownloadConf_SamplePeriodOutRange:
                            excpMessage = cultureHelper.GetString(ScopeDLoggerLangMsgKey.Msg_DownloadConf_SamplePeriodOutRange.ToString());
                            break;
                        case ExcpCode_DownloadConf_SamplePointOutRange:
                            excpMessage = cultureHelper.GetString(ScopeDLoggerLangMsgKey.Msg_DownloadConf_SamplePointOutRange.ToString());
                            break;
                        case ExcpCode_DownloadConf_RingBufferOutRange:
                            excpMessage = cultureHelper.GetString(ScopeDLoggerLangMsgKey.Msg_DownloadConf_RingBufferOutRange.ToString());
                            break;
                        case ExcpCode_UploadConf_NoDeviceOrSampleParamsDefined:
                            excpMessage = cultureHelper.GetString(ScopeDLoggerLangMsgKey.Msg_UploadConf_NoDeviceOrSampleParamsDefined.ToString());
                            break;
                        case ExcpCode_UploadRecord_SpecificRegiserOutRange:
                            excpMessage = cultureHelper.GetString(ScopeDLoggerLangMsgKey.Msg_UploadRecord_SpecificRegiserOutRange.ToString());
                            break;
                        case ExcpCode_Common_InvalidDataTypeOrActType:
                            excpMessage = cultureHelper.GetString(ScopeDLoggerLangMsgKey.Msg_Common_InvalidDataTypeOrActType.ToString());
                            break;
                        case ExcpCode_0000_WriteMemoryCardFail:
                            excpMessage = cultureHelper.GetString(ScopeDLoggerLangMsgKey.Msg_0000_WriteMemoryCardFail.ToString());
                            break;
                        case ExcpCode_0000_NoMemoryCard:
                            excpMessage = cultureHelper.GetString(ScopeDLoggerLangMsgKey.Msg_0000_NoMemoryCard.ToString());
                            break;
                        default:
                            // An unmapped code gives untranslated text with the code in
                            // hexadecimal, and it is still thrown.
                            excpMessage = ("Unknown error code: " + String.Format("{0:X}", actTypeOrExceptionCode));
                            break;
                    }
                    // This branch always throws, so a parser never goes on to read a payload after
                    // an exception reply.
                    throw new ScopeApException(excpMessage);
                }
            }
        }

        /// <summary>
        /// Returns the same tags that GenFunc42xxAct000AReqPacket hard-codes: Integer for period,
        /// dots and triggered register, and ShortInteger for the ring buffer. Any other item
        /// returns None.
        /// </summary>
        public GeneralValueTypes GetSampleParamValueType(SampleParamItems item)
        {
            GeneralValueTypes re = GeneralValueTypes.None;

            if (item == SampleParamItems.SamplingPeriod) re = GeneralValueTypes.Integer;
            else if (item == SampleParamItems.SamplingDotsMax) re = GeneralValueTypes.Integer;
            else if (item == SampleParamItems.UseRingBuffer) re = GeneralValueTypes.ShortInteger;
            else if (item == SampleParamItems.TriggeredSamplingRegister) re = GeneralValueTypes.Integer;

            return re;
        }



    }
}
