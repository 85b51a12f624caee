/*
 * Builds request packets and decodes response packets for a data-tracer command set that runs
 * under one function code, 0x42A1. There is one GenFunc42xxAct…ReqPacket / ParseFunc42xxAct…Resp
 * pair for each action code from 0x8000 to 0x800E. Each builder writes, through a BinaryWriter
 * over a MemoryStream, a 0x01 byte, the function code, the action code, a byte length and a
 * payload, passing every multi-byte field through COMMGRLib.ReverseBytes; several builders then
 * append an AH_CRC checksum over the bytes written so far. Each parser reads the same response
 * header (connection check code, slave ID, function, action or exception code, byte length) and
 * hands it to TracerRespErrorHandling, which throws ScopeApException before any payload is
 * touched. The class holds no instance fields, so the caller pairs each request with the parser of
 * the same action code and gives that parser the reply bytes.
 */
using OscilloscopeBase.Communication;
using OscilloscopeBase.CustomizedException;
using OscilloscopeBase.General;
using OscilloscopeBase.Helper;
using OscilloscopeBase.Model;
using OscilloscopeBase.Utilities;
using Prj_DataTracer.Properties;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Prj_DataTracer.Model
{
    /// <summary>
    /// Every method creates its own stream, writer or reader and COMMGRLib helper, so no call
    /// depends on an earlier call to this object.
    /// </summary>
    public class DataTracerProtocol
    {
        /// <summary>
        /// Written after the 0x01 byte of every request; TracerRespErrorHandling also compares an
        /// error response's function code, minus 0x8000, against this value to confirm that the
        /// reply belongs to this command set.
        /// </summary>
        private const UInt16 FunctionCode = 0x42A1;
        /// <summary>
        /// These exception codes arrive in the action/exception header field of an error response;
        /// TracerRespErrorHandling maps each one to a localized message key, and any code not
        /// listed here falls through to an "Unknown error code" message.
        /// </summary>
        private const UInt16 ExcpCode_DownloadConf_IllegalRegister = 0x7201;
        private const UInt16 ExcpCode_DownloadConf_IncorrectByteLength = 0x7405;
        private const UInt16 ExcpCode_DownloadConf_DeviceCountOutRange = 0x8203;
        private const UInt16 ExcpCode_DownloadConf_LoggerIsRunning = 0x8A02;
        private const UInt16 ExcpCode_DownloadConf_SamplePeriodOutRange = 0x8A03;
        private const UInt16 ExcpCode_UploadConf_NoDeviceOrSampleParamsDefined = 0x8A01;
        private const UInt16 ExcpCode_UploadRecord_SpecificRegiserOutRange = 0x8A06;
        private const UInt16 ExcpCode_Common_InvalidDataTypeOrActType = 0x8209;
        private const UInt16 ExcpCode_TriggConf_TriggPosOutRange = 0x8A07;
        private const UInt16 ExcpCode_TriggConf_TriggTypeOutRange = 0x8A08;
        private const UInt16 ExcpCode_TriggConf_TriggModeOutRange = 0x8A09;
        private const UInt16 ExcpCode_TriggConf_InvalidTriggValue = 0x8A0A;

        /// <summary>
        /// Used both as the action sent by GenFunc42xxAct8000ReqPacket and as the state returned by
        /// ParseFunc42xxAct8000Resp, which casts the reply word straight to this enum, so a reply
        /// value outside these five members still comes back as an unnamed enum value.
        /// </summary>
        public enum TracerActionOrState
        {
            Act_GetTracerState = 0x0000,
            ActSt_Stop = 0x0001,
            ActSt_TriggerModeRun = 0x0002,
            ActSt_AutoModeRun = 0x0003,
            St_IsTriggered = 0x0004,
        }

        /// <summary>
        /// Builds the 0x8000 request, which carries a single 16-bit action word after a length
        /// field of 2; the checksum is computed last because it covers every byte already in the
        /// stream.
        /// </summary>
        public byte[] GenFunc42xxAct8000ReqPacket(TracerActionOrState action)
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            // Leading 0x01 byte that starts every request built in this class.
            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x8000));
            writer.Write(comMgrLib.ReverseBytes(0x0002));
            writer.Write(comMgrLib.ReverseBytes((UInt16)action));
            // AH_CRC runs over pktStream.ToArray() at this point, so it covers the 0x01 byte,
            // function code, action code, length and action, but not itself; the result is
            // narrowed to 16 bits before its bytes are reversed.
            writer.Write(comMgrLib.ReverseBytes((UInt16)AH_CRC.GetChecksum(pktStream.ToArray())));

            return pktStream.ToArray();
        }
        /// <summary>
        /// Decodes the 0x8000 reply: after the common header check, the next word is the tracer's
        /// current action or state.
        /// </summary>
        public TracerActionOrState ParseFunc42xxAct8000Resp(byte[] resp)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            // Common response header, read in the same order by every parser in this class: 2-byte
            // connection check code, 1-byte slave ID, 2-byte function, 2-byte action or exception
            // code, 2-byte length. byteLen is read only to advance past it.
            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            // Must run before any payload read, because an error reply carries no payload, and
            // reading on would raise an end-of-stream error instead of the descriptive
            // ScopeApException.
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);

            // Reinterpreted as TracerActionOrState without a range check.
            UInt16 currentAct = comMgrLib.ReverseBytes(reader.ReadUInt16());
            return (TracerActionOrState)currentAct;
        }

        /// <summary>
        /// Builds the 0x8001 request, which carries three counted address lists in the fixed order
        /// bit, word, real; ParseFunc42xxAct8003Resp reads back the same layout.
        /// </summary>
        public byte[] GenFunc42xxAct8001ReqPacket(UInt32[] bitDevices, UInt32[] wordDevices, UInt32[] realDevices)
        {
            // A null list is sent as an empty one, giving a count of 0 and no entries, so callers
            // may pass null for a type they do not use.
            if (bitDevices == null) bitDevices = new UInt32[0];
            if (wordDevices == null) wordDevices = new UInt32[0];
            if (realDevices == null) realDevices = new UInt32[0];

            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x8001));

            // Length = three 2-byte counts (6 bytes) plus 4 bytes per address; with 2 bit, 1 word
            // and 0 real devices this is 6 + 4 × 3 = 18. The cast to UInt16 wraps if the total
            // exceeds 65535.
            UInt16 deviceDOT = (UInt16)(6 + 4 * (bitDevices.Length + wordDevices.Length + realDevices.Length));
            writer.Write(comMgrLib.ReverseBytes(deviceDOT));

            // Bit type devices
            writer.Write(comMgrLib.ReverseBytes((UInt16)bitDevices.Length));
            // Each address goes out as a 32-bit value directly after its section's count, with no
            // separators, so the receiver relies on the count to find where the next section
            // starts.
            foreach (UInt32 item in bitDevices)
            {
                writer.Write(comMgrLib.ReverseBytes(item));
            }
            // Word type devices
            writer.Write(comMgrLib.ReverseBytes((UInt16)wordDevices.Length));
            foreach (UInt32 item in wordDevices)
            {
                writer.Write(comMgrLib.ReverseBytes(item));
            }
            // Real type devices
            writer.Write(comMgrLib.ReverseBytes((UInt16)realDevices.Length));
            foreach (UInt32 item in realDevices)
            {
                writer.Write(comMgrLib.ReverseBytes(item));
            }

            writer.Write(comMgrLib.ReverseBytes((UInt16)AH_CRC.GetChecksum(pktStream.ToArray())));

            return pktStream.ToArray();
        }
        /// <summary>
        /// The 0x8001 reply carries nothing beyond the header, so a return without an exception is
        /// the only sign of success.
        /// </summary>
        public void ParseFunc42xxAct8001Resp(byte[] resp)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);
        }

        /// <summary>
        /// Builds the 0x8002 request: trigger position, sampling period, register index, a packed
        /// type/operator word, and two 32-bit comparison values.
        /// </summary>
        public byte[] GenFunc42xxAct8002ReqPacket(TracerSamplingConfig samplingConfig)
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x8002));

            // The length literal is passed to ReverseBytes as an int, like the action-code
            // literals; its width on the wire depends on the ReverseBytes overload chosen for int.
            writer.Write(comMgrLib.ReverseBytes(16));
            writer.Write(comMgrLib.ReverseBytes((UInt16)samplingConfig.TriggerPosition));
            writer.Write(comMgrLib.ReverseBytes(samplingConfig.SamplingPeriod));
            writer.Write(comMgrLib.ReverseBytes(samplingConfig.RegisterIndex));

            DeviceInfo.DeviceDataType triggerCond1stDataType = samplingConfig.TriggerCondition.HighByte;
            // Packs the trigger data type into the high byte and the operator or bit condition
            // into the low byte; a type code of 2 with operator 3 gives 0x0203.
            // ParseFunc42xxAct8004Resp splits this word the same way.
            UInt16 triggerCondValue = (UInt16)((((UInt16)triggerCond1stDataType) << 8) | samplingConfig.TriggerCondition.LowByte);
            writer.Write(comMgrLib.ReverseBytes(triggerCondValue));

            // Default conversion, which also covers the bit type: the comparison values are
            // truncated to Int32 and their four bytes are kept as-is.
            byte[] word1InBytes = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word1);
            byte[] word2InBytes = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word2);
            if (triggerCond1stDataType == DeviceInfo.DeviceDataType.Int16 ||
                triggerCond1stDataType == DeviceInfo.DeviceDataType.Int32)
            { // 01: INT16, 02: INT32
                word1InBytes = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word1);
                word2InBytes = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word2);
            }
            else if (triggerCond1stDataType == DeviceInfo.DeviceDataType.Float)
            { // 03: Float
                // For the float type the four bytes are the single-precision bit pattern, so 1.5
                // is sent as the bits of 1.5f rather than as the integer 1.
                word1InBytes = BitConverter.GetBytes((float)samplingConfig.TriggerCondition.Word1);
                word2InBytes = BitConverter.GetBytes((float)samplingConfig.TriggerCondition.Word2);
            }
            // Each value is reinterpreted as UInt32 from its byte array and then reversed, so
            // integers and floats share the same 4-byte slot.
            writer.Write(comMgrLib.ReverseBytes(BitConverter.ToUInt32(word1InBytes, 0)));
            writer.Write(comMgrLib.ReverseBytes(BitConverter.ToUInt32(word2InBytes, 0)));

            writer.Write(comMgrLib.ReverseBytes((UInt16)AH_CRC.GetChecksum(pktStream.ToArray())));

            return pktStream.ToArray();
        }
        /// <summary>
        /// The 0x8002 reply carries only the header; success means TracerRespErrorHandling did not
        /// throw.
        /// </summary>
        public void ParseFunc42xxAct8002Resp(byte[] resp)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);
        }

        /// <summary>
        /// Builds the 0x8003 request, which has a zero length and no payload; the reply lists the
        /// configured device addresses.
        /// </summary>
        public byte[] GenFunc42xxAct8003ReqPacket()
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x8003));
            writer.Write(comMgrLib.ReverseBytes(0x0000));
            writer.Write(comMgrLib.ReverseBytes((UInt16)AH_CRC.GetChecksum(pktStream.ToArray())));

            return pktStream.ToArray();
        }
        /// <summary>
        /// Decodes the three counted address lists laid out as in GenFunc42xxAct8001ReqPacket: a
        /// 16-bit count, then that many 32-bit addresses, repeated for bit, word and real.
        /// </summary>
        public void ParseFunc42xxAct8003Resp(byte[] resp, ref UInt32[] bitDevices, ref UInt32[] wordDevices, ref UInt32[] realDevices)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);

            // Bit type devices
            UInt16 bitDeviceCnt = comMgrLib.ReverseBytes(reader.ReadUInt16());
            // Each ref array is always replaced, even when its count is 0, so the caller gets an
            // empty array rather than keeping its own.
            bitDevices = new UInt32[bitDeviceCnt];
            for (int cnt = 0; cnt < bitDeviceCnt; ++cnt)
            {
                bitDevices[cnt] = comMgrLib.ReverseBytes(reader.ReadUInt32());
            }
            // Word type devices
            UInt16 wordDeviceCnt = comMgrLib.ReverseBytes(reader.ReadUInt16());
            wordDevices = new UInt32[wordDeviceCnt];
            for (int cnt = 0; cnt < wordDeviceCnt; ++cnt)
            {
                wordDevices[cnt] = comMgrLib.ReverseBytes(reader.ReadUInt32());
            }
            // Real type devices
            UInt16 realDeviceCnt = comMgrLib.ReverseBytes(reader.ReadUInt16());
            realDevices = new UInt32[realDeviceCnt];
            for (int cnt = 0; cnt < realDeviceCnt; ++cnt)
            {
                realDevices[cnt] = comMgrLib.ReverseBytes(reader.ReadUInt32());
            }
        }

        /// <summary>
        /// Builds the 0x8004 request with a zero length and no payload; its reply is decoded by
        /// ParseFunc42xxAct8004Resp.
        /// </summary>
        public byte[] GenFunc42xxAct8004ReqPacket()
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x8004));
            writer.Write(comMgrLib.ReverseBytes(0x0000));
            writer.Write(comMgrLib.ReverseBytes((UInt16)AH_CRC.GetChecksum(pktStream.ToArray())));

            return pktStream.ToArray();
        }
        /// <summary>
        /// Rebuilds a TracerSamplingConfig from the 0x8004 reply in the field order written by
        /// GenFunc42xxAct8002ReqPacket.
        /// </summary>
        public TracerSamplingConfig ParseFunc42xxAct8004Resp(byte[] resp)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);

            TracerSamplingConfig config = new TracerSamplingConfig();
            config.TriggerPosition = comMgrLib.ReverseBytes(reader.ReadUInt16());
            config.SamplingPeriod = comMgrLib.ReverseBytes(reader.ReadUInt16());
            config.RegisterIndex = comMgrLib.ReverseBytes(reader.ReadUInt16());

            // High byte = trigger data type, low byte = operator or bit condition; 0x0203 splits
            // into type 2 and code 3.
            UInt16 triggerCondType_CmpOp = comMgrLib.ReverseBytes(reader.ReadUInt16());
            DeviceInfo.DeviceDataType trigCondType = (DeviceInfo.DeviceDataType)(triggerCondType_CmpOp >> 8);
            if (trigCondType == DeviceInfo.DeviceDataType.Bit) // for bit
            {
                // For a bit trigger no comparison values follow, so the reader stops after this
                // word.
                TracerTriggerCondition.BitTypeCondition condition = (TracerTriggerCondition.BitTypeCondition)(triggerCondType_CmpOp & 0x00FF);
                config.TriggerCondition.SetBitTypeCondition(condition);
            }
            else // for numeric
            {
                TracerTriggerCondition.NumericCompareOp condition = (TracerTriggerCondition.NumericCompareOp)(triggerCondType_CmpOp & 0x00FF);
                Double value1 = 0.0, value2 = 0.0;
                // For any non-bit type two 32-bit values are always read, matching the two 4-byte
                // slots written by the 8002 builder, even when the operator uses only one.
                UInt32 value1InUint32 = comMgrLib.ReverseBytes(reader.ReadUInt32());
                UInt32 value2InUint32 = comMgrLib.ReverseBytes(reader.ReadUInt32());
                byte[] value1InBytes = BitConverter.GetBytes(value1InUint32);
                byte[] value2InBytes = BitConverter.GetBytes(value2InUint32);
                if (trigCondType == DeviceInfo.DeviceDataType.Int16)
                {
                    // ToInt16 takes only the first two bytes of the 4-byte array, so an Int16
                    // value is recovered from the low half of the 32-bit word, with its sign.
                    value1 = BitConverter.ToInt16(value1InBytes, 0);
                    value2 = BitConverter.ToInt16(value2InBytes, 0);
                }
                else if (trigCondType == DeviceInfo.DeviceDataType.Int32)
                {
                    value1 = BitConverter.ToInt32(value1InBytes, 0);
                    value2 = BitConverter.ToInt32(value2InBytes, 0);
                }
                else if (trigCondType == DeviceInfo.DeviceDataType.Float)
                {
                    value1 = BitConverter.ToSingle(value1InBytes, 0);
                    value2 = BitConverter.ToSingle(value2InBytes, 0);
                }
                // For a non-bit type other than Int16, Int32 or Float, value1 and value2 stay 0.0
                // while the type and operator are still stored.
                config.TriggerCondition.SetNumericTypeCondition(trigCondType, condition, value1, value2);
            }

            return config;
        }

        /// <summary>
        /// Builds the 0x8005 request, asking for records of the register at triggeredRegisterIndex;
        /// the length is 2 for that one 16-bit index.
        /// </summary>
        public byte[] GenFunc42xxAct8005ReqPacket(UInt16 triggeredRegisterIndex)
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x8005));
            writer.Write(comMgrLib.ReverseBytes(0x0002));

            writer.Write(comMgrLib.ReverseBytes(triggeredRegisterIndex));
            writer.Write(comMgrLib.ReverseBytes((UInt16)AH_CRC.GetChecksum(pktStream.ToArray())));

            byte[] pktInBytes = pktStream.ToArray();

            // The packet bytes were already copied out by ToArray, so closing the stream and
            // writer here does not affect the returned array.
            pktStream.Close();
            pktStream.Dispose();
            writer.Close();
            writer.Dispose();

            return pktInBytes;
        }
        /// <summary>
        /// Decodes one block of 0x8005 records for a register of the given type. It fills only the
        /// array for that type, sets remainRecordCount from the reply, and returns the number of
        /// records in this block, so a caller can keep requesting until remainRecordCount reaches
        /// 0.
        /// </summary>
        public int ParseFunc42xxAct8005Resp(byte[] resp,
                                            DeviceInfo.DeviceDataType type,
                                            ref Boolean[] bitRecords,
                                            ref Int32[] wordRecords,
                                            ref Single[] realRecords,
                                            ref int remainRecordCount)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);

            // Count of records still to be read after this block, read before the count of records
            // in this block.
            remainRecordCount = comMgrLib.ReverseBytes(reader.ReadUInt16());

            int recordCnt = comMgrLib.ReverseBytes(reader.ReadUInt16());
            // Only the array matching type is allocated; the other ref arrays keep whatever the
            // caller passed. A type outside the listed branches reads no record data and still
            // returns recordCnt.
            if (type == DeviceInfo.DeviceDataType.Bit) // bit
            {
                bitRecords = new Boolean[recordCnt];

                // All bit records arrive packed in one 32-bit word: record n is bit n. A word of
                // 0x5 with recordCnt 3 gives true, false, true.
                UInt32 record32Val = comMgrLib.ReverseBytes(reader.ReadUInt32());
                for (int cnt = 0; cnt < recordCnt; ++cnt)
                {
                    UInt32 compareVal = (UInt32)Math.Pow(2, cnt);
                    bitRecords[cnt] = (record32Val & compareVal) == compareVal;
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Int16 ||
                     type == DeviceInfo.DeviceDataType.Int32) // int16 & int32
            {
                // Int16 and Int32 registers both arrive as 4 bytes per record in this action, so
                // both fill the Int32 array.
                wordRecords = new Int32[recordCnt];

                for (int cnt = 0; cnt < recordCnt; ++cnt)
                {
                    wordRecords[cnt] = (Int32)comMgrLib.ReverseBytes(reader.ReadUInt32());
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Float) // float
            {
                realRecords = new Single[recordCnt];

                for (int cnt = 0; cnt < recordCnt; ++cnt)
                {
                    Int32 tempFloat = (Int32)comMgrLib.ReverseBytes(reader.ReadUInt32());
                    // The 32 bits are reinterpreted as an IEEE single through a byte round trip,
                    // not converted numerically.
                    realRecords[cnt] = BitConverter.ToSingle(BitConverter.GetBytes(tempFloat), 0);
                }
            }

            stream.Close();
            stream.Dispose();
            reader.Close();
            reader.Dispose();

            // Returns the count for this block, not remainRecordCount, which the caller reads
            // through the ref parameter.
            return recordCnt;
        }

        /// <summary>
        /// Builds the 0x8006 request with a zero length and no payload; the reply holds the trigger
        /// timestamp.
        /// </summary>
        public byte[] GenFunc42xxAct8006ReqPacket()
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x8006));
            writer.Write(comMgrLib.ReverseBytes(0x0000));
            writer.Write(comMgrLib.ReverseBytes((UInt16)AH_CRC.GetChecksum(pktStream.ToArray())));

            return pktStream.ToArray();
        }
        /// <summary>
        /// Decodes the 0x8006 reply into a DateTime built from a 64-bit timestamp split into four
        /// 16-bit fields.
        /// </summary>
        public DateTime ParseFunc42xxAct8006Resp(byte[] resp)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);

            // Reading from the top: year, then month×100+day, then hour×100+minute, then a last
            // field whose hundreds give the seconds.
            UInt64 triggeredTimestamp = comMgrLib.ReverseBytes(reader.ReadUInt64());
            UInt16 year = (UInt16)(triggeredTimestamp >> 48);
            UInt16 month = (UInt16)((triggeredTimestamp >> 32) & 0xFFFF);
            UInt16 day = (UInt16)((triggeredTimestamp >> 16) & 0xFFFF);
            UInt16 hour = (UInt16)((triggeredTimestamp >> 0) & 0xFFFF);

            // Each field is split by /100 and %100: a field of 1207 gives 12 and 7. The low two
            // digits of the last field are dropped; a field combination that is not a valid date
            // makes the DateTime constructor throw ArgumentOutOfRangeException.
            DateTime trigerredDateTime = new DateTime(year, (month / 100), (month % 100),
                                                       (day / 100), (day % 100), (hour / 100));
            return trigerredDateTime;
        }

        /// <summary>
        /// Builds the 0x8007 request with a zero length and no payload; its reply holds one sample
        /// for each configured device, grouped by type.
        /// </summary>
        public byte[] GenFunc42xxAct8007ReqPacket()
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x8007));
            writer.Write(comMgrLib.ReverseBytes(0x0000));
            writer.Write(comMgrLib.ReverseBytes((UInt16)AH_CRC.GetChecksum(pktStream.ToArray())));

            byte[] pktInBytes = pktStream.ToArray();

            pktStream.Close();
            pktStream.Dispose();
            writer.Close();
            writer.Dispose();

            return pktInBytes;
        }
        /// <summary>
        /// Decodes the 0x8007 reply as three counted sections, bit, word and real, in the same
        /// order as the device lists of 8001/8003.
        /// </summary>
        public void ParseFunc42xxAct8007Resp(byte[] resp,
                                             ref Boolean[] bitRecords,
                                             ref Int32[] wordRecords,
                                             ref Single[] realRecords)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);

            // The bit section has a count and, only when the count is above 0, one 32-bit word
            // holding all bits; with a count of 0 the word is absent and the ref array keeps the
            // caller's value.
            UInt16 bitCnt = comMgrLib.ReverseBytes(reader.ReadUInt16());
            if (bitCnt > 0)
            {
                bitRecords = new Boolean[bitCnt];
                UInt32 record32Val = comMgrLib.ReverseBytes(reader.ReadUInt32());
                for (int cnt = 0; cnt < bitCnt; ++cnt)
                {
                    // Bit n of the word is record n; for 0x6 and a count of 3 this gives false,
                    // true, true.
                    bitRecords[cnt] = (((record32Val >> cnt) & 1) == 1);
                }
            }

            // Word values are 4 bytes each, stored as signed Int32; a count of 0 leaves the
            // caller's array unchanged.
            UInt16 wordCnt = comMgrLib.ReverseBytes(reader.ReadUInt16());
            if (wordCnt > 0)
            {
                wordRecords = new Int32[wordCnt];
                for (int cnt = 0; cnt < wordCnt; ++cnt)
                {
                    wordRecords[cnt] = (Int32)comMgrLib.ReverseBytes(reader.ReadUInt32());
                }
            }

            // Real values are 4-byte IEEE singles reinterpreted from their bits; a count of 0
            // leaves the caller's array unchanged.
            UInt16 realCnt = comMgrLib.ReverseBytes(reader.ReadUInt16());
            if (realCnt > 0)
            {
                realRecords = new Single[realCnt];
                for (int cnt = 0; cnt < realCnt; ++cnt)
                {
                    Int32 tempFloat = (Int32)comMgrLib.ReverseBytes(reader.ReadUInt32());
                    realRecords[cnt] = BitConverter.ToSingle(BitConverter.GetBytes(tempFloat), 0);
                }
            }

            stream.Close();
            stream.Dispose();
            reader.Close();
            reader.Dispose();
        }

        /// <summary>
        /// Item ids requested by GenFunc42xxAct8008ReqPacket and matched by
        /// ParseFunc42xxAct8008Resp.
        /// </summary>
        public enum ParamTableItems
        {
            Get_MaxDeviceCnt = 0x0001,
            Get_TriggeredDotCnt = 0x0002,
            Get_Support64BitDataType = 0x0003,
        }
        /// <summary>
        /// Holds the parameters reported by the 0x8008 reply. Each value has a companion flag that
        /// is set only by its setter, so the flags tell which items the device actually reported,
        /// as distinct from defaults.
        /// </summary>
        public class ParamTableDef
        {
            private short maxDeviceCnt = 0;
            private Boolean maxDeviceCnt_IsSupported = false;
            private int triggeredDotCnt = 0;
            private Boolean triggeredDotCnt_IsSupported = false;
            private Boolean support64BitDataType = false;
            private Boolean support64BitDataTypeIsSupported = false;

            public ParamTableDef()
            {
            }

            public Boolean MaxDeviceCnt_IsSupported
            {
                get { return maxDeviceCnt_IsSupported; }
            }
            /// <summary>
            /// Assigning any value, including 0, marks the item as supported; nothing clears the
            /// flag afterwards.
            /// </summary>
            public short MaxDeviceCnt
            {
                get { return maxDeviceCnt; }
                set
                {
                    maxDeviceCnt = value;
                    maxDeviceCnt_IsSupported = true;
                }
            }
            public Boolean TriggeredDotCnt_IsSupported
            {
                get { return triggeredDotCnt_IsSupported; }
            }
            public int TriggeredDotCnt
            {
                get { return triggeredDotCnt; }
                set
                {
                    triggeredDotCnt = value;
                    triggeredDotCnt_IsSupported = true;
                }
            }
            public Boolean Support64BitDataType_IsSupported
            {
                get { return support64BitDataTypeIsSupported; }
            }
            public Boolean Support64BitDataType
            {
                get { return support64BitDataType; }
                set
                {
                    support64BitDataType = value;
                    support64BitDataTypeIsSupported = true;
                }
            }

            /// <summary>
            /// Gives the value-type tag expected for an item; an item outside the three listed
            /// returns GeneralValueTypes.None.
            /// </summary>
            public OscilloscopeBase.Model.GeneralValueTypes GetValueType(ParamTableItems item)
            {
                OscilloscopeBase.Model.GeneralValueTypes type = GeneralValueTypes.None;
                if (item == ParamTableItems.Get_MaxDeviceCnt)
                {
                    type = GeneralValueTypes.ShortInteger;
                }
                else if (item == ParamTableItems.Get_TriggeredDotCnt)
                {
                    type = GeneralValueTypes.Integer;
                }
                else if (item == ParamTableItems.Get_Support64BitDataType)
                {
                    type = GeneralValueTypes.ShortInteger;
                }
                return type;
            }

            /// <summary>
            /// True when the reply reported at least one of the three items; an empty or
            /// unrecognized parameter list leaves it false.
            /// </summary>
            public Boolean IsSupported()
            {
                return (MaxDeviceCnt_IsSupported || TriggeredDotCnt_IsSupported || Support64BitDataType_IsSupported);
            }
        }
        /// <summary>
        /// Builds the 0x8008 request, which lists the three ParamTableItems the reply should
        /// report.
        /// </summary>
        public byte[] GenFunc42xxAct8008ReqPacket()
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x8008));

            ParamTableItems[] parameters = new ParamTableItems[] { ParamTableItems.Get_MaxDeviceCnt,
                                                                   ParamTableItems.Get_TriggeredDotCnt,
                                                                   ParamTableItems.Get_Support64BitDataType};
            // Length = 2 for the item count plus 2 for each item id; with three items this is 2 +
            // 3 × 2 = 8.
            UInt16 itemCnt = (UInt16)parameters.Length;
            // Length of every data block (a 16-bit unit)= #items (one unit) + array of item in unit(2-bytes)
            UInt16 byteLen = (UInt16)(2 + (itemCnt * 2));
            writer.Write(comMgrLib.ReverseBytes(byteLen));

            // 1 item accounts for 2 bytes, and there are #parameters + 1(itemCnt field)
            writer.Write(comMgrLib.ReverseBytes(itemCnt));
            // Write items to oscilloscope's command register
            foreach (ParamTableItems item in parameters)
            {
                writer.Write(comMgrLib.ReverseBytes((UInt16)item));
            }

            // Returned as soon as the item ids are written; no AH_CRC checksum call is made in
            // this builder.
            return pktStream.ToArray();
        }
        /// <summary>
        /// Decodes the 0x8008 reply into a ParamTableDef. Each entry is an item id, a value-type
        /// tag, and a value whose width follows the tag.
        /// </summary>
        public ParamTableDef ParseFunc42xxAct8008Resp(byte[] resp)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);

            ParamTableDef tableDef = new ParamTableDef();

            // The loop runs for the count the device sends, not for the three items requested.
            UInt16 paramCnt = comMgrLib.ReverseBytes(reader.ReadUInt16());
            for (int cnt = 0; cnt < paramCnt; ++cnt)
            {
                ParamTableItems item = (ParamTableItems)comMgrLib.ReverseBytes(reader.ReadUInt16());
                // The tag sets how many bytes are read: 2 for ShortInteger, 4 for Integer. Any
                // other tag reads no value bytes, so the next entry is read from where this value
                // would have been.
                OscilloscopeBase.Model.GeneralValueTypes type = (OscilloscopeBase.Model.GeneralValueTypes)comMgrLib.ReverseBytes(reader.ReadUInt16());

                if (type == GeneralValueTypes.ShortInteger)
                {
                    Int16 value = (Int16)comMgrLib.ReverseBytes(reader.ReadUInt16());

                    if (item == ParamTableItems.Get_MaxDeviceCnt)
                    {
                        tableDef.MaxDeviceCnt = value;
                    }
                    else if (item == ParamTableItems.Get_Support64BitDataType)
                    {
                        // Only a value of exactly 1 counts as support; 0 or any other number sets
                        // the flag false but still marks the item as reported.
                        tableDef.Support64BitDataType = (value == 1);
                    }
                }
                else if (type == GeneralValueTypes.Integer)
                {
                    Int32 value = (Int32)comMgrLib.ReverseBytes(reader.ReadUInt32());

                    if (item == ParamTableItems.Get_TriggeredDotCnt)
                    {
                        tableDef.TriggeredDotCnt = value;
                    }
                }
            }

            return tableDef;
        }

        /// <summary>
        /// Builds the 0x8009 request from a list of typed register addresses; devices must not be
        /// null, since its Length is read for the byte length.
        /// </summary>
        public byte[] GenFunc42xxAct8009ReqPacket(RegisterData[] devices)
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x8009));

            // 2 bytes for the count plus 6 for each device (2-byte type and 4-byte address, the
            // layout ParseFunc42xxAct800BResp reads back); three devices give 2 + 3 × 6 = 20.
            UInt16 byteLen = (UInt16)(2 + devices.Length * 6);
            writer.Write(comMgrLib.ReverseBytes(byteLen));

            writer.Write(comMgrLib.ReverseBytes((UInt16)devices.Length));
            foreach (RegisterData device in devices)
            {
                writer.Write(comMgrLib.ReverseBytes((UInt16)device.Type));
                writer.Write(comMgrLib.ReverseBytes(device.Addr));
            }

            return pktStream.ToArray();
        }
        public void ParseFunc42xxAct8009Resp(byte[] resp)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);
        }

        /// <summary>
        /// Item ids for sampling parameters. GenFunc42xxAct800AReqPacket writes them as the
        /// literals 1 to 8, and ParseFunc42xxAct800CResp reads them back through this enum, so
        /// renumbering a member changes both.
        /// </summary>
        private enum SampleParamItems
        {
            TriggerPosition = 0x0001,
            SamplingPeriod = 0x0002,
            TriggerRegisterIndex = 0x0003,
            TriggerRegisterDataType = 0x0004,
            BitTriggerCondition = 0x0005,
            ValueTriggerCondition = 0x0006,
            ComparisonValue1 = 0x0007,
            ComparisonValue2 = 0x0008,
        }
        /// <summary>
        /// Writes the leading 2, 4 or 8 bytes of valueInBytes, chosen by valueType, as one reversed
        /// integer; for None or any other type it writes nothing.
        /// </summary>
        private void BinaryWriterHelper(byte[] valueInBytes, GeneralValueTypes valueType, BinaryWriter writer, COMMGRLib comMgrLib)
        {
            if (valueType == GeneralValueTypes.ShortInteger)
                writer.Write(comMgrLib.ReverseBytes(BitConverter.ToUInt16(valueInBytes, 0)));
            else if (valueType == GeneralValueTypes.Integer ||
                     valueType == GeneralValueTypes.Real)
                writer.Write(comMgrLib.ReverseBytes(BitConverter.ToUInt32(valueInBytes, 0)));
            else if (valueType == GeneralValueTypes.LongInteger ||
                     valueType == GeneralValueTypes.LongReal)
                writer.Write(comMgrLib.ReverseBytes(BitConverter.ToUInt64(valueInBytes, 0)));
        }
        /// <summary>
        /// Builds the 0x800A request, a self-describing list of sampling parameters where each
        /// entry is an item id, a type tag and a value. The entry set depends on whether the
        /// trigger is bit or numeric and, for numeric, on how many operands the operator needs.
        /// </summary>
        public byte[] GenFunc42xxAct800AReqPacket(TracerSamplingConfig samplingConfig)
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x800A));

            // First pass only counts entries and value bytes; the second pass below must write
            // exactly these entries, or the declared length and count will not match the payload.
            UInt16 paramCnt = 0;
            UInt16 byteLen = 2;
            { // Counting and length calculating separately for maintenance convenience.
                // TriggerPosition is the one fixed item counted as 4 value bytes; the next three
                // are 2 bytes each.
                ++paramCnt; byteLen += 4; // SampleParamItems.TriggerPosition
                ++paramCnt; byteLen += 2; // SampleParamItems.SamplingPeriod
                ++paramCnt; byteLen += 2; // SampleParamItems.TriggerRegisterIndex
                ++paramCnt; byteLen += 2; // SampleParamItems.TriggerRegisterDataType
                // Bit trigger condition
                if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Bit)
                {
                    ++paramCnt; byteLen += 2; // SampleParamItems.BitTriggerCondition
                }
                else // Numeric
                {
                    ++paramCnt; byteLen += 2; // SampleParamItems.ValueTriggerCondition

                    // Value width per numeric type: 2 for Int16, 4 for Int32 and Float, 8 for
                    // Int64 and Double; any other type counts 0 bytes.
                    UInt16 dataBytes = 0;
                    if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Int16) dataBytes = 2;
                    else if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Int32) dataBytes = 4;
                    else if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Float) dataBytes = 4;
                    else if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Int64) dataBytes = 8;
                    else if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Double) dataBytes = 8;

                    // If CmpOp = Closed Interval or Except Closed Interval, two comparison values are sent.
                    TracerTriggerCondition.NumericCompareOp cmpOp = (TracerTriggerCondition.NumericCompareOp)samplingConfig.TriggerCondition.LowByte;
                    // Interval operators need a lower and an upper operand, so two comparison
                    // entries are counted instead of one.
                    if (cmpOp == TracerTriggerCondition.NumericCompareOp.ClosedInterval ||
                        cmpOp == TracerTriggerCondition.NumericCompareOp.ExceptClosedInterval)
                    {
                        paramCnt += 2; byteLen += (UInt16)(dataBytes * 2); // SampleParamItems.ComparisonValue1 & ComparisonValue2
                    }
                    else
                    {
                        ++paramCnt; byteLen += (dataBytes); // SampleParamItems.ComparisonValue1
                    }
                }
            }
            // Adds 4 bytes per entry for its id and type tag. For an Int32 trigger with a
            // single-operand operator: 6 entries, 2 + 4 + 2 + 2 + 2 + 2 + 4 = 18 value bytes, plus
            // 24, giving 42. A bit trigger gives 5 entries and 14 + 20 = 34.
            byteLen += (UInt16)(4 * paramCnt);
            writer.Write(comMgrLib.ReverseBytes(byteLen));
            writer.Write(comMgrLib.ReverseBytes(paramCnt));

            // Entry for item 1 (TriggerPosition): id, type tag, then the value. The following
            // entries use items 2, 3 and 4 with tag 1 and a 2-byte value.
            writer.Write(comMgrLib.ReverseBytes(1));
            writer.Write(comMgrLib.ReverseBytes(2));
            writer.Write(comMgrLib.ReverseBytes(samplingConfig.TriggerPosition));

            writer.Write(comMgrLib.ReverseBytes(2));
            writer.Write(comMgrLib.ReverseBytes(1));
            writer.Write(comMgrLib.ReverseBytes(samplingConfig.SamplingPeriod));

            writer.Write(comMgrLib.ReverseBytes(3));
            writer.Write(comMgrLib.ReverseBytes(1));
            writer.Write(comMgrLib.ReverseBytes(samplingConfig.RegisterIndex));

            // The data type is sent as its own entry before the condition entry, so the receiver
            // knows how to read the comparison values that follow.
            var trigConfigDataType = samplingConfig.TriggerCondition.HighByte;
            writer.Write(comMgrLib.ReverseBytes(4));
            writer.Write(comMgrLib.ReverseBytes(1));
            writer.Write(comMgrLib.ReverseBytes((UInt16)trigConfigDataType));
            if (trigConfigDataType == DeviceInfo.DeviceDataType.Bit) // Bit trigger condition
            {
                writer.Write(comMgrLib.ReverseBytes(5));
                writer.Write(comMgrLib.ReverseBytes(1));
                writer.Write(comMgrLib.ReverseBytes(samplingConfig.TriggerCondition.LowByte));
            }
            else // Numeric
            {
                writer.Write(comMgrLib.ReverseBytes(6));
                writer.Write(comMgrLib.ReverseBytes(1));
                writer.Write(comMgrLib.ReverseBytes(samplingConfig.TriggerCondition.LowByte));

                // Stays None for a data type outside the five handled below; BinaryWriterHelper
                // then writes no value bytes for the comparison entries, while their id and tag
                // are still written.
                GeneralValueTypes type = GeneralValueTypes.None;
                byte[] word1InBytes = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word1);
                byte[] word2InBytes = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word2);
                if (trigConfigDataType == DeviceInfo.DeviceDataType.Int16)
                { // 01: INT16
                    word1InBytes = BitConverter.GetBytes((Int16)samplingConfig.TriggerCondition.Word1);
                    word2InBytes = BitConverter.GetBytes((Int16)samplingConfig.TriggerCondition.Word2);
                    type = GeneralValueTypes.ShortInteger;
                }
                else if (trigConfigDataType == DeviceInfo.DeviceDataType.Int32)
                { // 02: INT32
                    word1InBytes = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word1);
                    word2InBytes = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word2);
                    type = GeneralValueTypes.Integer;
                }
                else if (trigConfigDataType == DeviceInfo.DeviceDataType.Float)
                { // 03: Float
                    word1InBytes = BitConverter.GetBytes((Single)samplingConfig.TriggerCondition.Word1);
                    word2InBytes = BitConverter.GetBytes((Single)samplingConfig.TriggerCondition.Word2);
                    type = GeneralValueTypes.Real;
                }
                else if (trigConfigDataType == DeviceInfo.DeviceDataType.Int64)
                { // 04: INT64
                    word1InBytes = BitConverter.GetBytes((Int64)samplingConfig.TriggerCondition.Word1);
                    word2InBytes = BitConverter.GetBytes((Int64)samplingConfig.TriggerCondition.Word2);
                    type = GeneralValueTypes.LongInteger;
                }
                else if (trigConfigDataType == DeviceInfo.DeviceDataType.Double)
                { // 05: Double
                    word1InBytes = BitConverter.GetBytes((Double)samplingConfig.TriggerCondition.Word1);
                    word2InBytes = BitConverter.GetBytes((Double)samplingConfig.TriggerCondition.Word2);
                    type = GeneralValueTypes.LongReal;
                }

                // One more parameter if the comparison operator requires two operands.
                TracerTriggerCondition.NumericCompareOp cmpOp = (TracerTriggerCondition.NumericCompareOp)samplingConfig.TriggerCondition.LowByte;
                // Must use the same operator test as the counting pass above, so the number of
                // comparison entries written matches paramCnt.
                if (cmpOp == TracerTriggerCondition.NumericCompareOp.ClosedInterval ||
                    cmpOp == TracerTriggerCondition.NumericCompareOp.ExceptClosedInterval)
                {
                    writer.Write(comMgrLib.ReverseBytes(7));
                    writer.Write(comMgrLib.ReverseBytes((UInt16)type));
                    BinaryWriterHelper(word1InBytes, type, writer, comMgrLib);

                    writer.Write(comMgrLib.ReverseBytes(8));
                    writer.Write(comMgrLib.ReverseBytes((UInt16)type));
                    BinaryWriterHelper(word2InBytes, type, writer, comMgrLib);
                }
                else
                {
                    writer.Write(comMgrLib.ReverseBytes(7));
                    writer.Write(comMgrLib.ReverseBytes((UInt16)type));
                    BinaryWriterHelper(word1InBytes, type, writer, comMgrLib);
                }
            }

            return pktStream.ToArray();
        }
        /// <summary>
        /// The 0x800A reply carries only the header; success means TracerRespErrorHandling did not
        /// throw.
        /// </summary>
        public void ParseFunc42xxAct800AResp(byte[] resp)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);
        }

        /// <summary>
        /// Builds the 0x800B request with a zero length and no payload; the reply lists the typed
        /// devices set by 0x8009.
        /// </summary>
        public byte[] GenFunc42xxAct800BReqPacket()
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x800B));
            writer.Write(comMgrLib.ReverseBytes(0x0000));

            return pktStream.ToArray();
        }
        /// <summary>
        /// Decodes a counted list of devices, each a 16-bit data type and a 32-bit address; the ref
        /// array is always replaced, even when it is empty.
        /// </summary>
        public void ParseFunc42xxAct800BResp(byte[] resp, ref RegisterData[] devices)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);

            int deviceCnt = comMgrLib.ReverseBytes(reader.ReadUInt16());
            devices = new RegisterData[deviceCnt];
            for (int cnt = 0; cnt < deviceCnt; ++cnt)
            {
                var dataType = (DeviceInfo.DeviceDataType)comMgrLib.ReverseBytes(reader.ReadUInt16());
                uint address = comMgrLib.ReverseBytes(reader.ReadUInt32());
                devices[cnt] = new RegisterData() { Type = dataType, Addr = address };
            }
        }

        /// <summary>
        /// Builds the 0x800C request, asking for all eight SampleParamItems.
        /// </summary>
        public byte[] GenFunc42xxAct800CReqPacket()
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x800C));

            // All eight items are requested whatever the trigger type; the reply decides which of
            // them come back.
            SampleParamItems[] parameters = new SampleParamItems[] {SampleParamItems.TriggerPosition,
                                                                    SampleParamItems.SamplingPeriod,
                                                                    SampleParamItems.TriggerRegisterIndex,
                                                                    SampleParamItems.TriggerRegisterDataType,
                                                                    SampleParamItems.BitTriggerCondition,
                                                                    SampleParamItems.ValueTriggerCondition,
                                                                    SampleParamItems.ComparisonValue1,
                                                                    SampleParamItems.ComparisonValue2 };
            // #items (one unit) + array of item in unit(2-bytes)
            UInt16 itemCnt = (UInt16)parameters.Length;
            // #parameters length
            UInt16 byteLen = (UInt16)(2 + (itemCnt * 2));
            writer.Write(comMgrLib.ReverseBytes(byteLen));

            // 1 item accounts for 2 bytes, and there are #parameters + 1(itemCnt field)
            writer.Write(comMgrLib.ReverseBytes(itemCnt));
            // Write items to oscilloscope's command register
            foreach (SampleParamItems item in parameters)
            {
                writer.Write(comMgrLib.ReverseBytes((UInt16)item));
            }

            return pktStream.ToArray();
        }
        /// <summary>
        /// Rebuilds a TracerSamplingConfig from the 0x800C reply, whose entries follow the
        /// id/type/value layout of the 0x800A request, then assembles the trigger condition once
        /// all entries are read.
        /// </summary>
        public TracerSamplingConfig ParseFunc42xxAct800CResp(byte[] resp)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);

            TracerSamplingConfig config = new TracerSamplingConfig();

            UInt16 paramCnt = comMgrLib.ReverseBytes(reader.ReadUInt16());
            // ------------ Values of parameters in Sample register ------------
            var triggering_DataType = DeviceInfo.DeviceDataType.Bit;
            // Defaults that apply when the reply omits an item: bit data type, ON, MoreThan and
            // comparison values of 0.
            var triggering_CmpOp_Bit = TracerTriggerCondition.BitTypeCondition.ON;
            var triggering_CmpOp = TracerTriggerCondition.NumericCompareOp.MoreThan;
            Double triggering_CompareVal1 = 0, triggering_CompareVal2 = 0;
            // -----------------------------------------------------------------
            for (int cnt = 0; cnt < paramCnt; ++cnt)
            {
                // Entries may arrive in any order, since each carries its own id; an id not
                // handled in the matching type branch is read and ignored.
                SampleParamItems item = (SampleParamItems)comMgrLib.ReverseBytes(reader.ReadUInt16());
                var type = (GeneralValueTypes)comMgrLib.ReverseBytes(reader.ReadUInt16());

                // The type tag decides the value width (2, 4 or 8 bytes) before the id decides
                // where the value goes. A tag outside the five handled reads no value bytes.
                if (type == GeneralValueTypes.ShortInteger)
                {
                    Int16 value = (Int16)comMgrLib.ReverseBytes(reader.ReadUInt16());

                    if (item == SampleParamItems.SamplingPeriod)
                    {
                        // The Int16 is cast back to UInt16, which keeps its bits, so a period of
                        // 40000 sent as 0x9C40 comes back as 40000.
                        config.SamplingPeriod = (UInt16)value;
                    }
                    else if (item == SampleParamItems.TriggerRegisterIndex)
                    {
                        config.RegisterIndex = (UInt16)value;
                    }
                    else if (item == SampleParamItems.TriggerRegisterDataType)
                    {
                        triggering_DataType = (DeviceInfo.DeviceDataType)value;
                    }
                    else if (item == SampleParamItems.BitTriggerCondition)
                    {
                        triggering_CmpOp_Bit = (TracerTriggerCondition.BitTypeCondition)value;
                    }
                    else if (item == SampleParamItems.ValueTriggerCondition)
                    {
                        triggering_CmpOp = (TracerTriggerCondition.NumericCompareOp)value;
                    }
                    else if (item == SampleParamItems.ComparisonValue1)
                    {
                        triggering_CompareVal1 = value;
                    }
                    else if (item == SampleParamItems.ComparisonValue2)
                    {
                        triggering_CompareVal2 = value;
                    }
                }
                else if (type == GeneralValueTypes.Integer)
                {
                    Int32 value = (Int32)comMgrLib.ReverseBytes(reader.ReadUInt32());

                    if (item == SampleParamItems.TriggerPosition)
                    {
                        config.TriggerPosition = (UInt32)value;
                    }
                    else if (item == SampleParamItems.ComparisonValue1)
                    {
                        triggering_CompareVal1 = value;
                    }
                    else if (item == SampleParamItems.ComparisonValue2)
                    {
                        triggering_CompareVal2 = value;
                    }
                }
                else if (type == GeneralValueTypes.LongInteger)
                {
                    Int64 value = (Int64)comMgrLib.ReverseBytes(reader.ReadUInt64());

                    if (item == SampleParamItems.ComparisonValue1)
                    {
                        triggering_CompareVal1 = value;
                    }
                    else if (item == SampleParamItems.ComparisonValue2)
                    {
                        triggering_CompareVal2 = value;
                    }
                }
                else if (type == GeneralValueTypes.Real)
                {
                    UInt32 tempFloat = comMgrLib.ReverseBytes(reader.ReadUInt32());
                    byte[] tempFloatInByte = BitConverter.GetBytes(tempFloat);

                    if (item == SampleParamItems.ComparisonValue1)
                    {
                        triggering_CompareVal1 = BitConverter.ToSingle(tempFloatInByte, 0);
                    }
                    else if (item == SampleParamItems.ComparisonValue2)
                    {
                        triggering_CompareVal2 = BitConverter.ToSingle(tempFloatInByte, 0);
                    }
                }
                else if (type == GeneralValueTypes.LongReal)
                {
                    // The 8 bytes are the bit pattern of a double, recovered by a byte round trip
                    // rather than numeric conversion.
                    Int64 tempDouble = (Int64)comMgrLib.ReverseBytes(reader.ReadUInt64());
                    byte[] tempDoubleInByte = BitConverter.GetBytes(tempDouble);

                    if (item == SampleParamItems.ComparisonValue1)
                    {
                        triggering_CompareVal1 = BitConverter.ToDouble(tempDoubleInByte, 0);
                    }
                    else if (item == SampleParamItems.ComparisonValue2)
                    {
                        triggering_CompareVal2 = BitConverter.ToDouble(tempDoubleInByte, 0);
                    }
                }
            }

            // The data type read earlier, not the order of entries, decides whether the bit
            // condition or the numeric operator and values are applied.
            if (triggering_DataType == DeviceInfo.DeviceDataType.Bit)
            {
                config.TriggerCondition.SetBitTypeCondition(triggering_CmpOp_Bit);
            }
            else // Numeric
            {
                config.TriggerCondition.SetNumericTypeCondition(triggering_DataType, triggering_CmpOp,
                                                                (double)triggering_CompareVal1,
                                                                (double)triggering_CompareVal2);
            }

            return config;
        }
        /// <summary>
        /// Builds the 0x800D request for the records of one register index; like 0x8005 but decoded
        /// with per-width arrays by ParseFunc42xxAct800DResp.
        /// </summary>
        public byte[] GenFunc42xxAct800DReqPacket(UInt16 triggeredRegisterIndex)
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x800D));
            writer.Write(comMgrLib.ReverseBytes(0x0002));

            writer.Write(comMgrLib.ReverseBytes(triggeredRegisterIndex));

            byte[] pktInBytes = pktStream.ToArray();

            pktStream.Close();
            pktStream.Dispose();
            writer.Close();
            writer.Dispose();

            return pktInBytes;
        }
        /// <summary>
        /// Decodes one block of 0x800D records with a width per data type: 2 bytes for Int16, 4 for
        /// Int32 and Float, 8 for Int64 and Double, bits packed into one 32-bit word. Only the
        /// array for type is replaced; the return value and remainRecordCount work as in
        /// ParseFunc42xxAct8005Resp.
        /// </summary>
        public int ParseFunc42xxAct800DResp(byte[] resp,
                                            DeviceInfo.DeviceDataType type,
                                            ref Boolean[]  bitRecords,
                                            ref Int16[]    wordRecords,
                                            ref Int32[]    dwordRecords,
                                            ref Int64[]    lwordRecords,
                                            ref Single[]   realRecords,
                                            ref double[]   lrealRecords,
                                            ref int remainRecordCount)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);

            remainRecordCount = comMgrLib.ReverseBytes(reader.ReadUInt16());
            int recordCnt = comMgrLib.ReverseBytes(reader.ReadUInt16());
            // An extra 16-bit field present in this action's reply; it is read only to advance to
            // the records.
            UInt16 specificRegister = comMgrLib.ReverseBytes(reader.ReadUInt16());
            if (type == DeviceInfo.DeviceDataType.Bit) // bit
            {
                bitRecords = new Boolean[recordCnt];

                // Same packing as in 0x8005: record n is bit n of one 32-bit word.
                UInt32 record32Val = comMgrLib.ReverseBytes(reader.ReadUInt32());
                for (int cnt = 0; cnt < recordCnt; ++cnt)
                {
                    UInt32 compareVal = (UInt32)Math.Pow(2, cnt);
                    bitRecords[cnt] = (record32Val & compareVal) == compareVal;
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Int16) // int16
            {
                wordRecords = new Int16[recordCnt];

                for (int cnt = 0; cnt < recordCnt; ++cnt)
                {
                    // Unlike 0x8005, Int16 records here take 2 bytes each and fill the Int16
                    // array.
                    wordRecords[cnt] = (Int16)comMgrLib.ReverseBytes(reader.ReadUInt16());
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Int32) // int32
            {
                dwordRecords = new Int32[recordCnt];

                for (int cnt = 0; cnt < recordCnt; ++cnt)
                {
                    dwordRecords[cnt] = (Int32)comMgrLib.ReverseBytes(reader.ReadUInt32());
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Float) // float
            {
                realRecords = new Single[recordCnt];

                for (int cnt = 0; cnt < recordCnt; ++cnt)
                {
                    Int32 tempFloat = (Int32)comMgrLib.ReverseBytes(reader.ReadUInt32());
                    realRecords[cnt] = BitConverter.ToSingle(BitConverter.GetBytes(tempFloat), 0);
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Int64) // int64
            {
                lwordRecords = new Int64[recordCnt];

                for (int cnt = 0; cnt < recordCnt; ++cnt)
                {
                    Int64 value = (Int64)comMgrLib.ReverseBytes(reader.ReadUInt64());
                    lwordRecords[cnt] = value;
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Double) // Double
            {
                lrealRecords = new double[recordCnt];

                for (int cnt = 0; cnt < recordCnt; ++cnt)
                {
                    Int64 tempDouble = (Int64)comMgrLib.ReverseBytes(reader.ReadUInt64());
                    // Int64BitsToDouble reinterprets the 64 bits directly as an IEEE double.
                    lrealRecords[cnt] = BitConverter.Int64BitsToDouble(tempDouble);
                }
            }

            return recordCnt;
        }
        
        /// <summary>
        /// Builds the 0x800E request with a zero length and no payload; the reply returns one typed
        /// value per device.
        /// </summary>
        public byte[] GenFunc42xxAct800EReqPacket()
        {
            MemoryStream pktStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pktStream);
            COMMGRLib comMgrLib = new COMMGRLib();

            writer.Write((Byte)0x01);
            writer.Write(comMgrLib.ReverseBytes(FunctionCode));
            writer.Write(comMgrLib.ReverseBytes(0x800E));
            writer.Write(comMgrLib.ReverseBytes(0x0000));

            return pktStream.ToArray();
        }
        /// <summary>
        /// Decodes a counted list of typed values, each a 16-bit data type followed by a value
        /// whose width depends on that type.
        /// </summary>
        public void ParseFunc42xxAct800EResp(byte[] resp, ref RegisterValue[] values)
        {
            MemoryStream stream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(stream);
            COMMGRLib comMgrLib = new COMMGRLib();

            // PDU: Service 
            UInt16 connChkCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            Byte slaveID = reader.ReadByte();
            UInt16 function = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 actTypeOrExceptionCode = comMgrLib.ReverseBytes(reader.ReadUInt16());
            UInt16 byteLen = comMgrLib.ReverseBytes(reader.ReadUInt16());
            TracerRespErrorHandling(connChkCode, slaveID, function, actTypeOrExceptionCode);

            // PDU: Data / Payload
            Int16 deviceCnt = (Int16)comMgrLib.ReverseBytes(reader.ReadUInt16());
            values = new RegisterValue[deviceCnt];
            for (int cnt = 0; cnt < values.Length; ++cnt)
            {
                // Width follows the type: 2 bytes for Bit and Int16, 4 for Int32 and Float, 8 for
                // Int64 and Double; any other type reads no value and stores 0.
                var dataType = (DeviceInfo.DeviceDataType)comMgrLib.ReverseBytes(reader.ReadUInt16());
                long value = 0;
                if (dataType == DeviceInfo.DeviceDataType.Bit || dataType == DeviceInfo.DeviceDataType.Int16)
                    value = comMgrLib.ReverseBytes(reader.ReadUInt16());
                else if (dataType == DeviceInfo.DeviceDataType.Int32 || dataType == DeviceInfo.DeviceDataType.Float)
                    value = comMgrLib.ReverseBytes(reader.ReadUInt32());
                else if (dataType == DeviceInfo.DeviceDataType.Int64 || dataType == DeviceInfo.DeviceDataType.Double)
                    value = (long)comMgrLib.ReverseBytes(reader.ReadUInt64());

                // Value holds the raw unsigned bits, not a converted number: an Int16 of −1
                // arrives as 65535, and a Float holds its IEEE bit pattern, so consumers must
                // reinterpret by Type.
                values[cnt] = new RegisterValue() { Type = dataType, Value = value };
            }
        }

        /// <summary>
        /// Shared header check for every parser. It throws ScopeApException for a connection error,
        /// for an error reply under an unknown function code, or for any error reply of this
        /// function code, and returns normally otherwise.
        /// </summary>
        private void TracerRespErrorHandling(UInt16 connChkCode, Byte slaveID, UInt16 functionCode, UInt16 actTypeOrExceptionCode)
        {
            // A connection check code with its top bit set is treated as a failed connection,
            // before the function code is looked at.
            if (connChkCode >= 0x8000)
            {
                throw new ScopeApException(ScopeDTracerLangMsgKey.DT_PROTOCOL_CONNECT_ERR);
            }

            // Error replies carry the function code with 0x8000 added: 0xC2A1 minus 0x8000 gives
            // 0x42A1, which matches FunctionCode. A normal reply, 0x42A1, is not above 0xC200 and
            // passes through.
            if (functionCode > 0xC200)
            {
                UInt16 equipFunctionCode = (UInt16)(functionCode - 0x8000);
                // A different base function code means the reply belongs to another command, and
                // its code is reported in hex.
                if (equipFunctionCode != FunctionCode)
                {
                    throw new ScopeApException("Not Recognized function code = {0}",
                                               string.Format("{0:X}", equipFunctionCode));
                }
                else
                {
                    // Once the reply is known to be an error for this function code, the action
                    // field holds an exception code, which is turned into a localized message.
                    CulturesHelper langHlp = new CulturesHelper(new Language());

                    string errMsg = "";
                    switch (actTypeOrExceptionCode)
                    {
                        case ExcpCode_DownloadConf_IllegalRegister:
                            errMsg = langHlp.GetString(ScopeDTracerLangMsgKey.DT_PROTOCOL_207_ERR.ToString());
                            break;

                        case ExcpCode_DownloadConf_IncorrectByteLength:
                            errMsg = langHlp.GetString(ScopeDTracerLangMsgKey.DT_PROTOCOL_208_ERR.ToString());
                            break;

                        case ExcpCode_DownloadConf_DeviceCountOutRange:
                            errMsg = langHlp.GetString(ScopeDTracerLangMsgKey.DT_PROTOCOL_103_ERR.ToString());
                            // The device-count message is formatted with DataTracer.MaxDevice, so
                            // the text shows the allowed limit.
                            errMsg = string.Format(errMsg, DataTracer.MaxDevice);
                            break;

                        case ExcpCode_DownloadConf_LoggerIsRunning:
                            errMsg = langHlp.GetString(ScopeDTracerLangMsgKey.DT_PROTOCOL_201_ERR.ToString());
                            break;

                        case ExcpCode_DownloadConf_SamplePeriodOutRange:
                            errMsg = langHlp.GetString(ScopeDTracerLangMsgKey.DT_PROTOCOL_202_ERR.ToString());
                            break;

                        case ExcpCode_TriggConf_TriggPosOutRange:
                            errMsg = langHlp.GetString(ScopeDTracerLangMsgKey.DT_PROTOCOL_203_ERR.ToString());
                            break;

                        case ExcpCode_TriggConf_TriggTypeOutRange:
                            errMsg = langHlp.GetString(ScopeDTracerLangMsgKey.DT_PROTOCOL_204_ERR.ToString());
                            break;

                        case ExcpCode_UploadConf_NoDeviceOrSampleParamsDefined:
                            errMsg = langHlp.GetString(ScopeDTracerLangMsgKey.DT_PROTOCOL_205_ERR.ToString());
                            break;

                        case ExcpCode_UploadRecord_SpecificRegiserOutRange:
                            errMsg = langHlp.GetString(ScopeDTracerLangMsgKey.DT_PROTOCOL_206_ERR.ToString());
                            break;

                        case ExcpCode_Common_InvalidDataTypeOrActType:
                            errMsg = langHlp.GetString(ScopeDTracerLangMsgKey.DT_PROTOCOL_209_ERR.ToString());
                            break;

                        case ExcpCode_TriggConf_TriggModeOutRange:
                            errMsg = langHlp.GetString(ScopeDTracerLangMsgKey.DT_PROTOCOL_211_ERR.ToString());
                            break;

                        case ExcpCode_TriggConf_InvalidTriggValue:
                            errMsg = langHlp.GetString(ScopeDTracerLangMsgKey.DT_PROTOCOL_212_ERR.ToString());
                            break;

                        default:
                            // Codes without a mapping still throw, with the code shown in hex, so
                            // no error reply is ever treated as success.
                            errMsg = "Unknown error code: " + string.Format("{0:X}", actTypeOrExceptionCode);
                            break;
                    }
                    // Every path through this branch ends in this throw, so a parser never reads a
                    // payload after an error reply.
                    throw new ScopeApException(errMsg);
                }
            }
        }
    }
}
