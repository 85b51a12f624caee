/*
 * Builds request packets and parses reply packets for a data tracer on a PLC. The tracer is
 * reached through one function code, and each action code from 0x8000 to 0x800E has its own
 * Gen/Parse method pair. Each Gen method writes a 0x01 lead byte, the function code, the action
 * code, a data length and a payload, and passes every multi-byte field through
 * COMMGRLib.ReverseBytes. Some Gen methods also append an AH_CRC checksum over all bytes written
 * before it. Each Parse method reads a fixed reply header and hands it to TracerRespErrorHandling,
 * which throws ScopeApException on a connection failure or a device exception reply; only after
 * that does the method decode the payload. The class holds only constants and nested types, so Gen
 * and Parse calls share no state and can be made in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;
using System.Windows;

using OscilloscopeBase.General;
using OscilloscopeBase.Utilities;
using OscilloscopeBase.Communication;

using OscilloscopeBase.CustomizedException;
using OscilloscopeBase.Properties;
using OscilloscopeBase.Helper;

namespace OscilloscopeBase.Model.DataClass.DataTracer
{
    /// <summary>
    /// Every method creates its own MemoryStream, BinaryWriter or BinaryReader and COMMGRLib.
    /// Nothing carries over from one call to the next, so a reply can be parsed by any instance,
    /// not just the one that built the request.
    /// </summary>
    public class DataTracerProtocol
    {
        /// <summary>
        /// Written after the lead byte of every request. TracerRespErrorHandling also compares it
        /// with the function code of an exception reply once 0x8000 has been subtracted, so
        /// changing it affects both sending and error recognition.
        /// </summary>
        const ushort FunctionCode = 0x42A1;

        /// <summary>
        /// Device exception codes that TracerRespErrorHandling switches on. Each one selects a
        /// localized message key. A code that is not listed here falls through to the
        /// connection-error text with the raw code appended in hex.
        /// </summary>
        const ushort ExcpCode_DownloadConf_IllegalRegister = 0x7201;
        const ushort ExcpCode_DownloadConf_IncorrectByteLength = 0x7405;
        const ushort ExcpCode_DownloadConf_DeviceCountOutRange = 0x8203;
        const ushort ExcpCode_DownloadConf_LoggerIsRunning = 0x8a02;
        const ushort ExcpCode_DownloadConf_SamplePeriodOutRange = 0x8a03;

        const ushort ExcpCode_UploadConf_NoDeviceOrSampleParamsDefined = 0x8a01;
        const ushort ExcpCode_UploadRecord_SpecificRegiserOutRange = 0x8a06;

        const ushort ExcpCode_Common_InvalidDataTypeOrActType = 0x8209;

        const ushort ExcpCode_TriggConf_TriggPosOutRange = 0x8a07;
        const ushort ExcpCode_TriggConf_TriggTypeOutRange = 0x8a08;
        const ushort ExcpCode_TriggConf_TriggModeOutRange = 0x8a09;
        const ushort ExcpCode_TriggConf_InvalidTriggValue = 0x8a0a;

        /// <summary>
        /// 產生 ACT:0x8000 - GetTracerState, ActSt_AutoModeRun, ActSt_TriggerModeRun, ActSt_Stop 封包
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public byte[] GenFunc42xxAct8000ReqPacket(TracerActionOrState action)
        {
            // The packet is built in a growable MemoryStream so that ToArray can take exactly the
            // bytes written so far for the checksum before the checksum itself is appended.
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            // Every request built in this class starts with this lead byte. The reply header read
            // by the Parse methods is different: it starts with a 16-bit connection check word
            // before the single slave byte.
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(DataTracerProtocol.FunctionCode)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x8000)); // Action
            write.Write(commonMgr.ReverseBytes(0x02)); // 一個參數2bytes
            // The action or state is the only parameter. GetTracerState asks for the current
            // state, while the run and stop members tell the tracer what to do; the same enum
            // comes back in the reply.
            write.Write(commonMgr.ReverseBytes((ushort)action));

            // The checksum covers everything from the lead byte through the parameter. The cast
            // keeps only the low 16 bits of the AH_CRC result, and those are written last.
            ushort checkSum = (ushort)AH_CRC.GetChecksum(packet.ToArray());
            write.Write(commonMgr.ReverseBytes(checkSum));

            return packet.ToArray();
        }
        /// <summary>
        /// 解析 ACT:0x8000 - GetTracerState, ActSt_AutoModeRun, ActSt_TriggerModeRun, ActSt_Stop 回傳封包
        /// </summary>
        /// <param name="resp"></param>
        public TracerActionOrState ParseFunc42xxAct8000Resp(byte[] resp)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);
            COMMGRLib commonMgr = new COMMGRLib();
            // Reply header layout shared by every Parse method in this class: connection check (2
            // bytes), slave ID (1), function code (2), action type or exception code (2), data
            // length (2). BinaryReader throws EndOfStreamException if resp is shorter than what a
            // method reads.
            ushort tempVal = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16());  //exception code
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());
            // Runs before any payload field is read. A failed connection or a device exception
            // reply therefore surfaces as ScopeApException instead of being decoded as data.
            TracerRespErrorHandling(tempVal, slaveID, functionCode, actTypeOrExceptionCode);
            ushort rawVal = commonMgr.ReverseBytes(read.ReadUInt16());

            // The raw 16-bit payload is cast straight to the enum with no range check. A value
            // with no named member comes back as that bare number, so callers should not assume
            // one of the five members.
            return (TracerActionOrState)rawVal;
        }

        /// <summary>
        /// 產生 ACT:0x8001 - DefineTraceVariable 封包
        /// </summary>
        /// <param name="bitDevices"></param>
        /// <param name="wordDevices"></param>
        /// <param name="realDevices"></param>
        /// <returns></returns>
        public byte[] GenFunc42xxAct8001ReqPacket(uint[] bitDevices, uint[] wordDevices, uint[] realDevices)
        {
            // Null arrays are replaced by empty ones so that each section collapses to just its
            // count field. For example, passing three nulls gives a data length of 6 and three
            // zero counts.
            if (bitDevices == null) bitDevices = new uint[] { };
            if (wordDevices == null) wordDevices = new uint[] { };
            if (realDevices == null) realDevices = new uint[] { };

            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(0x42A1)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x8001)); // Action

            // Example: 2 bit, 3 word and 0 real devices give 6 + 5 * 4 = 26. The ushort cast wraps
            // once the total passes 65535, which would take more than 16382 devices.
            ushort dataLength = (ushort)(6 + (bitDevices.Length + wordDevices.Length + realDevices.Length) * 4); //6 = 資料長度+Bit/Word/Real裝置數量欄位
            write.Write(commonMgr.ReverseBytes(dataLength));

            // Each section is a 16-bit count followed by that many 32-bit device IDs, always in
            // the order bit, word, real. ParseFunc42xxAct8003Resp reads the defined list back in
            // the same order.
            write.Write(commonMgr.ReverseBytes((ushort)bitDevices.Length));    //指定 Bit  裝置數量
            foreach (var bitDevice in bitDevices)    //修改為非固定數量裝置，單一封包最大 = 20
            {
                write.Write(commonMgr.ReverseBytes(bitDevice));
            }

            write.Write(commonMgr.ReverseBytes((ushort)wordDevices.Length));    //指定 Word 裝置數量
            foreach (var wordDevice in wordDevices)
            {
                write.Write(commonMgr.ReverseBytes(wordDevice));
            }

            write.Write(commonMgr.ReverseBytes((ushort)realDevices.Length));    //指定 Real 裝置數量
            foreach (var realDevice in realDevices)
            {
                write.Write(commonMgr.ReverseBytes(realDevice));
            }

            // The checksum is computed over the whole packet so far, including every device
            // section, so it must be written after the last section.
            ushort checkSum = (ushort)AH_CRC.GetChecksum(packet.ToArray());
            write.Write(commonMgr.ReverseBytes(checkSum));

            return packet.ToArray();
        }
        /// <summary>
        /// 解析 ACT:0x8001 - DefineTraceVariable 回傳封包
        /// </summary>
        /// <param name="resp"></param>
        public void ParseFunc42xxAct8001Resp(byte[] resp)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);
            COMMGRLib commonMgr = new COMMGRLib();
            ushort tempVal = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());

            // Only the header is checked. A success reply carries nothing else that this method
            // uses, so returning normally means the device list was accepted.
            TracerRespErrorHandling(tempVal, slaveID, functionCode, actTypeOrExceptionCode);
        }

        /// <summary>
        /// 產生 ACT:0x8002 - SetSamplingCondition 封包
        /// </summary>
        /// <param name="samplingConfig"></param>
        /// <returns></returns>
        public byte[] GenFunc42xxAct8002ReqPacket(TracerSamplingConfig samplingConfig)
        {
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(0x42A1)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x8002)); // ACT:0x8002 - SetSamplingCondition
            write.Write(commonMgr.ReverseBytes(0x10)); // data length 
            // The trigger position is narrowed to 16 bits here, so any value above 65535 keeps
            // only its low 16 bits.
            write.Write(commonMgr.ReverseBytes((ushort)samplingConfig.TriggerPosition));  // Trigger position
            write.Write(commonMgr.ReverseBytes(samplingConfig.SamplingPeriod));// Sampling task execution period (ms units)
            write.Write(commonMgr.ReverseBytes(samplingConfig.RegisterIndex)); //Trigger register index
            DeviceInfo.DeviceDataType deviceType = samplingConfig.TriggerCondition.HighByte;
            // The high byte is the device data type and the low byte is the trigger condition
            // code. A type t and condition c give (t << 8) | c; for example t = 2 and c = 3 give
            // 0x0203. ParseFunc42xxAct8004Resp splits the word back apart with >> 8 and & 0x00FF.
            ushort typeValue = (ushort)(((ushort)deviceType << 8 | samplingConfig.TriggerCondition.LowByte));
            write.Write(commonMgr.ReverseBytes(typeValue)); //Trigger register type
            // The default is a 32-bit integer encoding, which the Word/DWord branch only repeats.
            // Any type not matched below, such as a bit type, also sends Word1 and Word2 as ints.
            byte[] value1 = BitConverter.GetBytes((int)samplingConfig.TriggerCondition.Word1);
            byte[] value2 = BitConverter.GetBytes((int)samplingConfig.TriggerCondition.Word2);
            if (deviceType == DeviceInfo.DeviceDataType.Type_Word || deviceType == DeviceInfo.DeviceDataType.Type_DWord)
            {
                value1 = BitConverter.GetBytes((int)samplingConfig.TriggerCondition.Word1);
                value2 = BitConverter.GetBytes((int)samplingConfig.TriggerCondition.Word2); ;
            }
            else if (deviceType == DeviceInfo.DeviceDataType.Type_Real)
            {
                // Real trigger values are sent as the single-precision bit pattern of the value,
                // not as a truncated integer. For example, 1.5 goes out as the bits of 1.5f rather
                // than as 1.
                value1 = BitConverter.GetBytes((float)samplingConfig.TriggerCondition.Word1);
                value2 = BitConverter.GetBytes((float)samplingConfig.TriggerCondition.Word2); ;
            }
            // ToUInt32 reinterprets each 4-byte array as an unsigned number, so both values travel
            // as raw 32-bit patterns whether they were encoded as int or float. Both comparison
            // values are always sent, even when the condition uses only one.
            write.Write(commonMgr.ReverseBytes(BitConverter.ToUInt32(value1, 0))); //Trigger comparison value
            write.Write(commonMgr.ReverseBytes(BitConverter.ToUInt32(value2, 0))); //Trigger comparison value

            ushort checkSum = (ushort)AH_CRC.GetChecksum(packet.ToArray());
            write.Write(commonMgr.ReverseBytes(checkSum));
            return packet.ToArray();
        }
        /// <summary>
        /// 解析 ACT:8002 - SetSamplingCondition 回傳封包
        /// </summary>
        /// <param name="resp"></param>
        public void ParseFunc42xxAct8002Resp(byte[] resp)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);
            COMMGRLib commonMgr = new COMMGRLib();
            ushort tempVal = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());

            TracerRespErrorHandling(tempVal, slaveID, functionCode, actTypeOrExceptionCode);
        }


        /// <summary>
        /// 產生 ACT:0x8003 - GetDefinedTraceVariableList 封包
        /// </summary>
        /// <returns></returns>
        public byte[] GenFunc42xxAct8003ReqPacket()
        {
            // Header-only request: lead byte, function code, action and a zero data length,
            // followed by the checksum, with no parameters.
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(0x42A1)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x8003)); // Action : GetDefinedTraceVariableList
            write.Write(commonMgr.ReverseBytes(0x00));   // DataLength : 0

            ushort checkSum = (ushort)AH_CRC.GetChecksum(packet.ToArray());
            write.Write(commonMgr.ReverseBytes(checkSum));

            return packet.ToArray();
        }
        /// <summary>
        /// 解析 ACT:0x8003 - GetDefinedTraceVariableList 回傳封包
        /// </summary>
        /// <param name="resp"></param>
        /// <param name="bitDevices"></param>
        /// <param name="wordDevices"></param>
        /// <param name="realDevices"></param>
        public void ParseFunc42xxAct8003Resp(byte[] resp,
                                             ref uint[] bitDevices, ref uint[] wordDevices, ref uint[] realDevices)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);
            COMMGRLib commonMgr = new COMMGRLib();

            ushort tempVal = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort dataLength = commonMgr.ReverseBytes(read.ReadUInt16());

            // The header is checked before the three count fields are read, so an exception reply
            // never reaches the array allocation below.
            TracerRespErrorHandling(tempVal, slaveID, functionCode, actTypeOrExceptionCode);


            // This first count is the number of bit devices. Each of the three sections is a
            // 16-bit count followed by that many 32-bit IDs, mirroring the layout
            // GenFunc42xxAct8001ReqPacket writes.
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());
            // The ref arrays are always replaced. A count of 0 produces an empty array rather than
            // leaving the caller's previous contents in place.
            bitDevices = new uint[setResLength];
            for (int i = 0; i < setResLength; i++)    //最大數量20(指被限制的int[])
                bitDevices[i] = commonMgr.ReverseBytes(read.ReadUInt32());

            ushort wordLength = commonMgr.ReverseBytes(read.ReadUInt16());
            wordDevices = new uint[wordLength];
            for (int i = 0; i < wordLength; i++)    //最大數量20(指被限制的int[])
                wordDevices[i] = commonMgr.ReverseBytes(read.ReadUInt32());

            ushort realLength = commonMgr.ReverseBytes(read.ReadUInt16());
            realDevices = new uint[realLength];
            for (int i = 0; i < realLength; i++)    //最大數量20(指被限制的int[])
                realDevices[i] = commonMgr.ReverseBytes(read.ReadUInt32());
        }

        /// <summary>
        /// 產生 ACT:0x8004 - GetSamplingCondition 封包
        /// </summary>
        /// <returns></returns>
        public byte[] GenFunc42xxAct8004ReqPacket()
        {
            // Header-only request like the 0x8003 one. Only the action code differs, and the
            // checksum follows the zero data length.
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(0x42A1)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x8004)); // Action : GetSamplingCondition
            write.Write(commonMgr.ReverseBytes(0x00));   // DataLength : 0

            ushort checkSum = (ushort)AH_CRC.GetChecksum(packet.ToArray());
            write.Write(commonMgr.ReverseBytes(checkSum));

            return packet.ToArray();
        }
        /// <summary>
        /// 解析 ACT:0x8004 - GetSamplingCondition 回傳封包
        /// </summary>
        /// <param name="resp"></param>
        /// <returns></returns>
        public TracerSamplingConfig ParseFunc42xxAct8004Resp(byte[] resp)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);
            COMMGRLib commonMgr = new COMMGRLib();

            ushort tempVal = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());


            TracerRespErrorHandling(tempVal, slaveID, functionCode, actTypeOrExceptionCode);

            // Fields are read in the order GenFunc42xxAct8002ReqPacket writes them: trigger
            // position, sampling period, register index, then the combined type/condition word.
            TracerSamplingConfig samplingConfig = new TracerSamplingConfig();
            samplingConfig.TriggerPosition = commonMgr.ReverseBytes(read.ReadUInt16());
            samplingConfig.SamplingPeriod = commonMgr.ReverseBytes(read.ReadUInt16());
            samplingConfig.RegisterIndex = commonMgr.ReverseBytes(read.ReadUInt16());
            UInt16 userSetTrigType = commonMgr.ReverseBytes(read.ReadUInt16());
            // The high byte selects the data type. For example, 0x0203 gives type 2 here and
            // condition 3 in the branch below.
            DeviceInfo.DeviceDataType triggerRegisterType = (DeviceInfo.DeviceDataType)(userSetTrigType >> 8);

            // Bit triggers carry no comparison values, so nothing after the type/condition word is
            // read for them.
            if (triggerRegisterType == DeviceInfo.DeviceDataType.Type_Bit)
            {
                TracerTriggerCondition.BitTypeCondition bitCond = (TracerTriggerCondition.BitTypeCondition)(userSetTrigType & 0x00FF);
                samplingConfig.TriggerCondition.SetBitTypeCondition(bitCond);
            }
            else
            {
                TracerTriggerCondition.NumericCompareOp cmpOp = (TracerTriggerCondition.NumericCompareOp)(userSetTrigType & 0x00FF);

                double value1 = 0;
                double value2 = 0;

                // For every non-bit type both 32-bit comparison values are present and are always
                // read, even for a type that none of the branches below decodes.
                uint tmpValue1 = commonMgr.ReverseBytes(read.ReadUInt32());
                uint tmpValue2 = commonMgr.ReverseBytes(read.ReadUInt32());

                byte[] tmpValue1Bytes = BitConverter.GetBytes(tmpValue1);
                byte[] tmpValue2Bytes = BitConverter.GetBytes(tmpValue2);

                if (triggerRegisterType == DeviceInfo.DeviceDataType.Type_Word)
                {
                    // For Word, only the first two bytes of the native byte array are used and
                    // read as signed. On a little-endian host those are the low 16 bits, so
                    // 0x0000FFFF becomes -1.
                    value1 = BitConverter.ToInt16(tmpValue1Bytes, 0);
                    value2 = BitConverter.ToInt16(tmpValue2Bytes, 0);
                }
                else if (triggerRegisterType == DeviceInfo.DeviceDataType.Type_DWord)
                {
                    value1 = BitConverter.ToInt32(tmpValue1Bytes, 0);
                    value2 = BitConverter.ToInt32(tmpValue2Bytes, 0);
                }
                else if (triggerRegisterType == DeviceInfo.DeviceDataType.Type_Real)
                {
                    // Real reinterprets the 32-bit pattern as a float, which reverses the encoding
                    // in GenFunc42xxAct8002ReqPacket. Any other non-bit type leaves both values at
                    // 0.
                    value1 = BitConverter.ToSingle(tmpValue1Bytes, 0);
                    value2 = BitConverter.ToSingle(tmpValue2Bytes, 0);
                }

                // The type, operator and both values are stored together. SetNumericTypeCondition
                // receives doubles for every type, so integer values arrive already widened.
                samplingConfig.TriggerCondition.SetNumericTypeCondition(triggerRegisterType, cmpOp, value1, value2);
            }

            return samplingConfig;
        }

        /// <summary>
        ///  產生 ACT:0x8005 - GetRecord 封包
        /// </summary>
        /// <param name="triggeredRegisterIndex"></param>
        /// <returns></returns>
        public byte[] GenFunc42xxAct8005ReqPacket(ushort triggeredRegisterIndex)
        {
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            // From here on the FunctionCode constant is used instead of the literal; both hold the
            // same value.
            write.Write(commonMgr.ReverseBytes(DataTracerProtocol.FunctionCode)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x8005));
            write.Write(commonMgr.ReverseBytes(2)); // 一個參數2bytes
            // The index chooses which traced register's records the reply carries. The reply does
            // not state their data type, so the caller must pass the matching type to
            // ParseFunc42xxAct8005Resp.
            write.Write(commonMgr.ReverseBytes(triggeredRegisterIndex));

            ushort checkSum = (ushort)AH_CRC.GetChecksum(packet.ToArray());
            write.Write(commonMgr.ReverseBytes(checkSum));

            // ToArray returns a copy, so closing and disposing the stream and writer afterwards
            // does not affect the returned bytes.
            byte[] result = packet.ToArray();

            packet.Close();
            packet.Dispose();
            write.Close();
            write.Dispose();

            return result;
        }

        /// <summary>
        /// 解析 ACT:0x8005 - GetRecord 回傳封包
        /// </summary>
        /// <param name="resp"></param>
        /// <param name="type"></param>
        /// <param name="bitRecords"></param>
        /// <param name="wordRecords"></param>
        /// <param name="realRecords"></param>
        public int ParseFunc42xxAct8005Resp(byte[] resp,
                                            DeviceInfo.DeviceDataType type,
                                             ref bool[] bitRecords,
                                             ref int[] wordRecords,
                                             ref float[] realRecords,
                                            ref int remainRecordCount)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);
            COMMGRLib commonMgr = new COMMGRLib();
            ushort connectionCheck = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());

            TracerRespErrorHandling(connectionCheck, slaveID, functionCode, actTypeOrExceptionCode);

            // After the header come a 16-bit count of records still held by the device and a
            // 16-bit count of records in this reply. The first is returned through
            // remainRecordCount and the second is the return value.
            remainRecordCount = commonMgr.ReverseBytes(read.ReadUInt16());
            ushort numOfRecord = commonMgr.ReverseBytes(read.ReadUInt16());

            // Only the array for the given type is replaced; the other ref arrays keep whatever
            // the caller passed in. A type outside these branches reads nothing more and still
            // returns numOfRecord.
            if (type == DeviceInfo.DeviceDataType.Type_Bit)
            {
                bitRecords = new bool[numOfRecord];          //實際取得trace 筆數
                // All bit records are packed into one 32-bit word, with record i stored in bit i.
                uint dataVal = commonMgr.ReverseBytes(read.ReadUInt32());    //bit device狀態

                for (int i = 0; i < numOfRecord; i++)
                {
                    // flag is 2 to the power i, the mask for bit i. Example: dataVal = 5 (binary
                    // 101) with numOfRecord = 3 gives true, false, true.
                    uint flag = (uint)(Math.Pow(2, i));
                    bitRecords[i] = (dataVal & flag) == flag ? true : false;
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Type_Word || type == DeviceInfo.DeviceDataType.Type_DWord)
            {
                wordRecords = new int[numOfRecord];
                for (int i = 0; i < numOfRecord; i++)
                {
                    // Word and DWord records both take 4 bytes here and are reinterpreted as
                    // signed ints, so 0xFFFFFFFF becomes -1.
                    wordRecords[i] = (int)commonMgr.ReverseBytes(read.ReadUInt32());
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Type_Real)
            {
                realRecords = new float[numOfRecord];
                for (int i = 0; i < numOfRecord; i++)
                {
                    var tmpValue = (int)commonMgr.ReverseBytes(read.ReadUInt32());
                    // The 32-bit pattern is reinterpreted as a float, not converted numerically.
                    // The round trip through int and GetBytes only moves the bits into a byte
                    // array.
                    realRecords[i] = BitConverter.ToSingle(BitConverter.GetBytes(tmpValue), 0);
                }
            }

            packet.Close();
            packet.Dispose();
            read.Close();
            read.Dispose();

            return numOfRecord;
        }        

        /// <summary>
        /// 產生 ACT:0x8006 - GetSamplingTime 封包
        /// </summary>
        /// <returns></returns>
        public byte[] GenFunc42xxAct8006ReqPacket()
        {
            // Header-only request for the sampling time: lead byte, function code, action and a
            // zero data length, then the checksum.
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(DataTracerProtocol.FunctionCode)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x8006));
            write.Write(commonMgr.ReverseBytes(0x00));   // DataLength : 0

            ushort checkSum = (ushort)AH_CRC.GetChecksum(packet.ToArray());
            write.Write(commonMgr.ReverseBytes(checkSum));

            return packet.ToArray();
        }
        /// <summary>
        /// 解析 ACT:0x8006 - GetSamplingTime 回傳封包
        /// </summary>
        /// <param name="resp"></param>
        public DateTime ParseFunc42xxAct8006Resp(byte[] resp)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);
            COMMGRLib commonMgr = new COMMGRLib();
            ushort tempVal = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());

            TracerRespErrorHandling(tempVal, slaveID, functionCode, actTypeOrExceptionCode);

            // DateTime.Now is the fallback. If the 8-byte value is missing, or any field is out of
            // range for DateTime, the exception is swallowed and the current local time is
            // returned.
            DateTime sampleTime = DateTime.Now;
            try
            {
                ulong swapVal = commonMgr.ReverseBytes(read.ReadUInt64());

                // The 64-bit value holds four 16-bit words, highest first: year, then month * 100
                // + day, then hour * 100 + minute, then seconds * 100 plus a remainder. For
                // example, a third word of 1430 gives hour 14 and minute 30.
                ushort lowWord = (ushort)(swapVal >> 48);
                ushort secCentis = (ushort)((swapVal >> 32) & 0xFFFF);
                ushort millsec = (ushort)((swapVal >> 16) & 0xFFFF);


                // The lowest word divided by 100 gives the seconds, so 4599 gives 45 and the
                // remaining 99 is dropped. Milliseconds are left at zero by this DateTime
                // constructor.
                sampleTime = new DateTime(lowWord,
                                          secCentis / 100,
                                          secCentis % 100,
                                          millsec / 100,
                                          millsec % 100,
                                          (ushort)((swapVal) & 0xFFFF) / 100);
            }
            catch (Exception)
            {

            }
            return sampleTime;
        }


        /// <summary>
        ///  產生 ACT:0x8007 - GetRecordList 封包
        /// </summary>
        /// <returns></returns>
        public byte[] GenFunc42xxAct8007ReqPacket()
        {
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(DataTracerProtocol.FunctionCode)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x8007)); // Action : GetRecordList
            write.Write(commonMgr.ReverseBytes(0x00));   // DataLength : 0

            ushort checkSum = (ushort)AH_CRC.GetChecksum(packet.ToArray());
            write.Write(commonMgr.ReverseBytes(checkSum));

            // The copy is taken before the streams are closed, so the returned array stays valid
            // afterwards.
            byte[] result = packet.ToArray();

            packet.Close();
            packet.Dispose();
            write.Close();
            write.Dispose();

            return result;
        }
        /// <summary>
        /// 解析 ACT:0x8007 - GetRecordList 回傳封包
        /// </summary>
        /// <param name="resp"></param>
        /// <param name="bitRecords"></param>
        /// <param name="wordRecords"></param>
        /// <param name="realRecords"></param>
        public void ParseFunc42xxAct8007Resp(byte[] resp,
                                             ref bool[] bitRecords,
                                             ref int[] wordRecords,
                                             ref float[] realRecords)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);
            COMMGRLib commonMgr = new COMMGRLib();

            ushort tempVal = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());

            TracerRespErrorHandling(tempVal, slaveID, functionCode, actTypeOrExceptionCode);

            // Three sections follow, each a 16-bit count and then its data. Bits are packed into
            // one 32-bit word, word values take 4 bytes each, and real values are 4-byte float
            // patterns.
            ushort bitLength = commonMgr.ReverseBytes(read.ReadUInt16());
            // A section's data is read, and its ref array replaced, only when its count is
            // positive. A zero count leaves the caller's array exactly as it was passed in, unlike
            // the 0x8003 parser.
            if (bitLength > 0)
            {
                bitRecords = new bool[bitLength];
                uint bitVal = commonMgr.ReverseBytes(read.ReadUInt32()); //bitLength必為範圍0~20，且讀值一定是4bytes
                for (int i = 0; i < bitLength; ++i)
                {
                    // Record i maps to bit i. For example, bitVal = 6 (binary 110) with bitLength
                    // = 3 gives false, true, true.
                    uint flag = (uint)1 << i;
                    bitRecords[i] = ((bitVal & flag) == flag) ? true : false;
                }
            }

            ushort wordLength = commonMgr.ReverseBytes(read.ReadUInt16());
            if (wordLength > 0)
            {
                wordRecords = new int[wordLength];
                for (int i = 0; i < wordLength; ++i)
                {
                    // Values are reinterpreted as signed 32-bit ints, so a device value of
                    // 0xFFFFFFFF is returned as -1.
                    wordRecords[i] = (int)commonMgr.ReverseBytes(read.ReadUInt32()); //wordLength必為範圍0~20，且讀值一定是4bytes
                }
            }


            ushort realLength = commonMgr.ReverseBytes(read.ReadUInt16());
            if (realLength > 0)
            {
                realRecords = new float[realLength];
                for (int i = 0; i < realLength; ++i)
                {
                    // The 32-bit pattern becomes a float through a byte array, the same
                    // reinterpretation used for real records in GetRecord.
                    int data = (int)commonMgr.ReverseBytes(read.ReadUInt32()); //realLength必為範圍0~20，且讀值一定是4bytes
                    realRecords[i] = BitConverter.ToSingle(BitConverter.GetBytes(data), 0);
                }
            }

            packet.Close();
            packet.Dispose();
            read.Close();
            read.Dispose();
        }


        /// <summary>
        /// Item IDs sent in a GetParamTable (0x8008) request and echoed back in its reply. The
        /// numbers are the values on the wire, so they must match the device.
        /// </summary>
        public enum ParamTableItems
        {
            Get_MaxDeviceCnt = 1,
            Get_TriggeredDotCnt = 2,
            Get_Support64BitDataType = 3,
            Get_SupportModifyTriggDotCnt = 4
        }

        /// <summary>
        /// Result of ParseFunc42xxAct8008Resp. Each setter also marks its item as supported, so an
        /// item the device did not report keeps its default value with a false supported flag.
        /// </summary>
        public class ParamTableDef
        {
            public bool MaxDeviceCnt_IsSupported
            {
                get { return maxDeviceCnt_IsSupported; }
            }
            public short MaxDeviceCnt
            {
                get { return maxDeviceCnt; }
                // Assigning any value, including 0, sets the supported flag. The flag is never
                // cleared, because it has no public setter.
                set { maxDeviceCnt = value; maxDeviceCnt_IsSupported = true; }
            }
            public bool TriggeredDotCnt_IsSupported
            {
                get { return triggeredDotCnt_IsSupported; }
            }
            public int TriggeredDotCnt
            {
                get { return triggeredDotCnt; }
                set { triggeredDotCnt = value; triggeredDotCnt_IsSupported = true; }
            }
            public bool Support64BitDataType_IsSupported
            {
                get { return support64BitDataTypeIsSupported; }
            }
            public bool Support64BitDataType
            {
                get { return support64BitDataType; }
                set { support64BitDataType = value; this.support64BitDataTypeIsSupported = true; }
            }

            /// <summary>
            /// Unlike the other three values, this one has no supported flag. IsSupported ignores
            /// it, and a false value cannot be told apart from an item the device never reported.
            /// </summary>
            public bool SupportModifyTriggDotCnt
            {
                get { return supportModifyTriggDotCnt; }
                set { supportModifyTriggDotCnt = value; }
            }

            private short maxDeviceCnt = 0;
            private bool maxDeviceCnt_IsSupported = false;
            private int triggeredDotCnt = 0;
            private bool triggeredDotCnt_IsSupported = false;
            private bool support64BitDataType = false;
            private bool support64BitDataTypeIsSupported = false;
            private bool supportModifyTriggDotCnt = false;

            public ParamTableDef()
            {
            }

            /// <summary>
            /// Maps an item to the value type expected for it: MaxDeviceCnt, Support64BitDataType
            /// and SupportModifyTriggDotCnt map to ShortInteger, TriggeredDotCnt to Integer,
            /// anything else to None. The reply parser does not call this; it uses the type the
            /// device sends.
            /// </summary>
            public GeneralValueTypes GetValueType(ParamTableItems item)
            {
                GeneralValueTypes valueType = GeneralValueTypes.None;

                if (item == ParamTableItems.Get_MaxDeviceCnt || item == ParamTableItems.Get_Support64BitDataType ||
                    item == ParamTableItems.Get_SupportModifyTriggDotCnt)
                    valueType = GeneralValueTypes.ShortInteger;
                else if (item == ParamTableItems.Get_TriggeredDotCnt)
                    valueType = GeneralValueTypes.Integer;

                return valueType;
            }

            public bool IsSupported()
            {
                // True when the device reported at least one of the three flagged items.
                // SupportModifyTriggDotCnt alone does not count.
                return MaxDeviceCnt_IsSupported || TriggeredDotCnt_IsSupported || Support64BitDataType_IsSupported;
            }
        }

        /// <summary>
        /// 產生 ACT:0x8008 - GetParamTable 封包
        /// </summary>
        /// <returns></returns>
        public byte[] GenFunc42xxAct8008ReqPacket(PLC_MACHINE_SERIES machineSeries)
        {
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(DataTracerProtocol.FunctionCode)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x8008));

            // These three items are always requested. An AHMotionSeries machine gets a fourth,
            // SupportModifyTriggDotCnt, appended after them.
            ParamTableItems[] parameters = new ParamTableItems[]
            {
                ParamTableItems.Get_MaxDeviceCnt,
                ParamTableItems.Get_TriggeredDotCnt,
                ParamTableItems.Get_Support64BitDataType
            };

            List<ParamTableItems> parameterList = new List<ParamTableItems>();
            parameterList.AddRange(parameters);

            if (machineSeries == PLC_MACHINE_SERIES.AHMotionSeries)
            {
                parameterList.Add(ParamTableItems.Get_SupportModifyTriggDotCnt);
            }

            parameters = parameterList.ToArray();

            ushort analyzeItemCnt = (ushort)parameters.Length;
            // The length is the count word plus 2 bytes per item: 3 items give 2 + 6 = 8, and 4
            // items give 2 + 8 = 10.
            ushort dataLength = (ushort)(2 + analyzeItemCnt * 2);
            write.Write(commonMgr.ReverseBytes(dataLength));
            write.Write(commonMgr.ReverseBytes(analyzeItemCnt)); // 需要取得的資料個數

            foreach (var item in parameters)
            {
                write.Write(commonMgr.ReverseBytes((ushort)item));
            }
            return packet.ToArray();
        }

        /// <summary>
        /// 解析 ACT:0x8008 - GetParamTable 回傳封包
        /// </summary>
        /// <param name="resp"></param>
        public ParamTableDef ParseFunc42xxAct8008Resp(byte[] resp)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            ushort tempVal = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());

            TracerRespErrorHandling(tempVal, slaveID, functionCode, actTypeOrExceptionCode);

            ParamTableDef definition = new ParamTableDef();

            // Each entry is an item ID, a value type and a value whose width follows the type: 2
            // bytes for ShortInteger, 4 for Integer. An entry with any other type reads no value
            // bytes.
            ushort paramCnt = commonMgr.ReverseBytes(read.ReadUInt16()); // 總共回傳幾個參數
            for (ushort i = 0; i < paramCnt; ++i)
            {
                ParamTableItems paramItem = (ParamTableItems)commonMgr.ReverseBytes(read.ReadUInt16());
                GeneralValueTypes valueType = (GeneralValueTypes)commonMgr.ReverseBytes(read.ReadUInt16());

                if (valueType == GeneralValueTypes.ShortInteger) // byte -> INT16
                {

                    // The 16-bit value is read as signed, so 0xFFFF becomes -1 before it is
                    // assigned or compared.
                    Int16 value = (Int16)commonMgr.ReverseBytes(read.ReadUInt16());

                    if (paramItem == ParamTableItems.Get_MaxDeviceCnt) // Monitor Max Device Count
                    {
                        definition.MaxDeviceCnt = value;
                    }
                    else if (paramItem == ParamTableItems.Get_Support64BitDataType) // Support 64 Bit Data Type
                    {
                        // Only exactly 1 means true. Any other value stores false but still marks
                        // the item as supported through the setter.
                        definition.Support64BitDataType = value == 1;
                    }
                    else if (paramItem == ParamTableItems.Get_SupportModifyTriggDotCnt) // SupportModifyTriggDotCnt
                    {
                        definition.SupportModifyTriggDotCnt = value == 1;
                    }
                }
                else if (valueType == GeneralValueTypes.Integer) // UINT32
                {
                    // Read as a signed 32-bit int, so values above int.MaxValue come back
                    // negative.
                    int value = (int)commonMgr.ReverseBytes(read.ReadUInt32());

                    if (paramItem == ParamTableItems.Get_TriggeredDotCnt) // Trigger point sample count
                    {
                        // TriggeredDotCnt is accepted only when sent with the Integer type; the
                        // same item sent as ShortInteger is ignored.
                        definition.TriggeredDotCnt = value;
                    }
                }
            }

            return definition;
        }

        /// <summary>
        /// 產生 ACT:0x8009 - MonitorWriteDevice 封包
        /// </summary>
        /// <param name="devices"></param>
        /// <returns></returns>
        public byte[] GenFunc42xxAct8009ReqPacket(RegisterData[] devices)
        {
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(DataTracerProtocol.FunctionCode)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x8009));

            // The length is the count word plus 6 bytes per device. Example: 3 devices give 2 + 3
            // * 6 = 20.
            ushort dataLength = (ushort)(2 + devices.Length * 6); // registerCnt(2Bytes) + deviceCnt(6Bytes) * registerCnt
            write.Write(commonMgr.ReverseBytes(dataLength));
            write.Write(commonMgr.ReverseBytes((ushort)devices.Length)); // 需要取得的資料個數

            foreach (var device in devices)
            {
                // Each device is written as a 16-bit data type followed by its address.
                // ParseFunc42xxAct800BResp reads the same pair back as a 16-bit type and a 32-bit
                // address.
                write.Write(commonMgr.ReverseBytes((ushort)device.Type));
                write.Write(commonMgr.ReverseBytes(device.Addr));
            }
            return packet.ToArray();
        }

        /// <summary>
        /// 解析 ACT:0x8009 - MonitorWriteDevice 回傳封包
        /// </summary>
        /// <param name="resp"></param>
        public void ParseFunc42xxAct8009Resp(byte[] resp)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            ushort tempVal = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());

            // Only the header is checked. Returning normally means the device accepted the monitor
            // list.
            TracerRespErrorHandling(tempVal, slaveID, functionCode, actTypeOrExceptionCode);
        }

        /// <summary>
        /// Helper method for reverse binary
        /// </summary>
        /// <param name="valueInBytes"></param>
        /// <param name="valueType"></param>
        /// <param name="writer"></param>
        /// <param name="comMgrLib"></param>
        void BinaryWriterHelper(byte[] valueInBytes, GeneralValueTypes valueType,
                                BinaryWriter writer, COMMGRLib comMgrLib)
        {
            // valueInBytes holds native BitConverter bytes. The leading 2, 4 or 8 bytes are
            // reinterpreted as an unsigned number of the width the type names, then passed through
            // ReverseBytes and written. The array must be at least that long or ToUIntXX throws,
            // and any other type, including None, writes nothing.
            if (valueType == GeneralValueTypes.ShortInteger) // INT16 -> byte
            {
                writer.Write(comMgrLib.ReverseBytes(BitConverter.ToUInt16(valueInBytes, 0)));
            }
            else if (valueType == GeneralValueTypes.Integer || valueType == GeneralValueTypes.Real) // INT32 -> byte, Real32 -> byte
            {
                writer.Write(comMgrLib.ReverseBytes(BitConverter.ToUInt32(valueInBytes, 0)));
            }
            else if (valueType == GeneralValueTypes.LongInteger || valueType == GeneralValueTypes.LongReal) // INT64 -> byte, Real64 -> byte
            {
                writer.Write(comMgrLib.ReverseBytes(BitConverter.ToUInt64(valueInBytes, 0)));
            }
        }

        /// <summary>
        /// 產生 ACT:0x800A - Set sampling spec 封包
        /// </summary>
        /// <param name="samplingConfig"></param>
        /// <returns></returns>
        public byte[] GenFunc42xxAct800AReqPacket(TracerSamplingConfig samplingConfig)
        {
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(DataTracerProtocol.FunctionCode)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x800A));

            // calculate data length
            int dataLength = 2; //細項數
            // The data length and item count are computed before any item is written because they
            // come first in the packet. Every branch here must match the writes below, or the
            // length will disagree with the payload.
            int totalParamCnt = 0;


            // base del params
            totalParamCnt++;
            dataLength += 4; //Trigger position (UINT32)
            totalParamCnt++;
            dataLength += 2; //Sampling Interval (UINT16)
            totalParamCnt++;
            dataLength += 2; //Register File Index (UINT16)
            totalParamCnt++;
            dataLength += 2; //Trig Cond Data Type (UINT16)

            // The data type is kept in a local because it is written both as its own item and used
            // to pick the value encoding.
            DeviceInfo.DeviceDataType triggerRegisterDataType = samplingConfig.TriggerCondition.HighByte;
            if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Type_Bit)
            {
                // bit type
                totalParamCnt++;
                dataLength += 2; // Trigger Cond Bit Type Value (UINT16 enum)
            }
            else // numberic type
            {
                totalParamCnt++;
                dataLength += 2; // Trigger Cond Value Type Value (UINT16 enum)

                // The value width follows the data type. A type outside these five leaves 0, so no
                // value bytes are counted, which matches BinaryWriterHelper writing nothing for
                // GeneralValueTypes.None below.
                int valueRangeInBytes = 0;
                if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Type_Word)
                    valueRangeInBytes = 2;
                else if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Type_DWord)
                    valueRangeInBytes = 4;
                else if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Type_Real)
                    valueRangeInBytes = 4;
                else if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Type_LWord)
                    valueRangeInBytes = 8;
                else if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Type_LReal)
                    valueRangeInBytes = 8;

                var compareOp = (TracerTriggerCondition.NumericCompareOp)samplingConfig.TriggerCondition.LowByte;
                // An interval condition needs a lower and an upper bound, so it counts two items
                // and two values; every other operator sends a single value.
                if (compareOp == TracerTriggerCondition.NumericCompareOp.ClosedInterval ||
                    compareOp == TracerTriggerCondition.NumericCompareOp.ExceptClosedInterval)
                {
                    // closed/except-closed interval
                    totalParamCnt += 2;
                    dataLength += valueRangeInBytes * 2;  // Range of value: closed interval is ture and except close inverval is false.
                }
                else
                {
                    // other numeric ops
                    totalParamCnt++;
                    dataLength += valueRangeInBytes;  // Value
                }
            }

            // The dot count is optional and is counted only when SupportTriggDotCnt is set. The
            // write at the end is guarded by the same flag, so the two stay in step.
            if (samplingConfig.SupportTriggDotCnt)
            {
                // TriggeredDotCnt
                totalParamCnt++;
                dataLength += 4;
            }

            // Each item also carries a 2-byte ID and a 2-byte type, hence 4 bytes per item. A bit
            // trigger without dot count gives 14 + 5 * 4 = 34, a single DWord value gives 18 + 6 *
            // 4 = 42, and a DWord interval gives 22 + 7 * 4 = 50.
            dataLength += totalParamCnt * 4;


            write.Write(commonMgr.ReverseBytes((ushort)dataLength));  //data length 
            write.Write(commonMgr.ReverseBytes((ushort)totalParamCnt));// 細項數目

            // Items are written in a fixed order: position, period, register index, data type,
            // condition, comparison values, then the optional dot count. Each item is written as
            // ID, type, value.
            write.Write(commonMgr.ReverseBytes((ushort)SampleParamItems.TriggerPosition)); //細項編號
            write.Write(commonMgr.ReverseBytes((ushort)GeneralValueTypes.Integer));   //型態 
            write.Write(commonMgr.ReverseBytes(samplingConfig.TriggerPosition));  // Trigger position

            write.Write(commonMgr.ReverseBytes((ushort)SampleParamItems.SamplingPeriod)); //細項編號
            write.Write(commonMgr.ReverseBytes((ushort)GeneralValueTypes.ShortInteger));   //型態 
            write.Write(commonMgr.ReverseBytes(samplingConfig.SamplingPeriod));// Sampling task execution period (ms units)

            write.Write(commonMgr.ReverseBytes((ushort)SampleParamItems.TriggerRegisterIndex)); //細項編號
            write.Write(commonMgr.ReverseBytes((ushort)GeneralValueTypes.ShortInteger));   //型態 
            write.Write(commonMgr.ReverseBytes(samplingConfig.RegisterIndex)); //Trigger register index

            write.Write(commonMgr.ReverseBytes((ushort)SampleParamItems.TriggerRegisterDataType)); //細項編號
            write.Write(commonMgr.ReverseBytes((ushort)GeneralValueTypes.ShortInteger));   //型態 
            // Here the data type is a separate 16-bit item, not the high byte of a combined word
            // as in GenFunc42xxAct8002ReqPacket.
            write.Write(commonMgr.ReverseBytes((ushort)triggerRegisterDataType));

            if (triggerRegisterDataType == DeviceInfo.DeviceDataType.Type_Bit)
            {
                write.Write(commonMgr.ReverseBytes((ushort)SampleParamItems.BitTriggerCondition)); //細項編號
                write.Write(commonMgr.ReverseBytes((ushort)GeneralValueTypes.ShortInteger));   //型態 
                write.Write(commonMgr.ReverseBytes(samplingConfig.TriggerCondition.LowByte));
            }
            else // numerical
            {
                write.Write(commonMgr.ReverseBytes((ushort)SampleParamItems.ValueTriggerCondition)); //細項編號
                write.Write(commonMgr.ReverseBytes((ushort)GeneralValueTypes.ShortInteger));   //型態 
                write.Write(commonMgr.ReverseBytes(samplingConfig.TriggerCondition.LowByte));


                GeneralValueTypes triggerValueType = GeneralValueTypes.None;

                // The default encoding is 4-byte int. Each branch below replaces it with bytes of
                // the exact width its value type declares, so BinaryWriterHelper reads the right
                // number of bytes.
                byte[] triggerRecord1Temp = BitConverter.GetBytes((int)samplingConfig.TriggerCondition.Word1);
                byte[] triggerRecord2Temp = BitConverter.GetBytes((int)samplingConfig.TriggerCondition.Word2);

                if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Type_Word)
                {
                    // Word values are narrowed to Int16, so only 2 bytes are produced and a value
                    // outside -32768..32767 keeps only its low 16 bits.
                    triggerRecord1Temp = BitConverter.GetBytes((Int16)samplingConfig.TriggerCondition.Word1);
                    triggerRecord2Temp = BitConverter.GetBytes((Int16)samplingConfig.TriggerCondition.Word2);
                    triggerValueType = GeneralValueTypes.ShortInteger;
                }
                else if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Type_DWord)
                {
                    triggerRecord1Temp = BitConverter.GetBytes((int)samplingConfig.TriggerCondition.Word1);
                    triggerRecord2Temp = BitConverter.GetBytes((int)samplingConfig.TriggerCondition.Word2);
                    triggerValueType = GeneralValueTypes.Integer;
                }
                else if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Type_Real)
                {
                    // Real values go out as single-precision bits, LWord as 64-bit integers and
                    // LReal as double-precision bits. The type code written beside each value
                    // tells the device which of these it is.
                    triggerRecord1Temp = BitConverter.GetBytes((float)samplingConfig.TriggerCondition.Word1);
                    triggerRecord2Temp = BitConverter.GetBytes((float)samplingConfig.TriggerCondition.Word2);
                    triggerValueType = GeneralValueTypes.Real;
                }
                else if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Type_LWord)
                {
                    triggerRecord1Temp = BitConverter.GetBytes((long)samplingConfig.TriggerCondition.Word1);
                    triggerRecord2Temp = BitConverter.GetBytes((long)samplingConfig.TriggerCondition.Word2);
                    triggerValueType = GeneralValueTypes.LongInteger;
                }
                else if (samplingConfig.TriggerCondition.HighByte == DeviceInfo.DeviceDataType.Type_LReal)
                {
                    triggerRecord1Temp = BitConverter.GetBytes((double)samplingConfig.TriggerCondition.Word1);
                    triggerRecord2Temp = BitConverter.GetBytes((double)samplingConfig.TriggerCondition.Word2);
                    triggerValueType = GeneralValueTypes.LongReal;
                }

                var compareOp = (TracerTriggerCondition.NumericCompareOp)samplingConfig.TriggerCondition.LowByte;
                if (compareOp == TracerTriggerCondition.NumericCompareOp.ClosedInterval ||
                    compareOp == TracerTriggerCondition.NumericCompareOp.ExceptClosedInterval) // Closed/Except-closed Interval
                {
                    // Write Lower Bound
                    write.Write(commonMgr.ReverseBytes((ushort)SampleParamItems.ComparisonValue1)); //細項編號
                    write.Write(commonMgr.ReverseBytes((ushort)triggerValueType));   //型態 
                    // The lower bound is taken from Word1 and the upper bound from Word2. Each is
                    // written as ID, type, value, just like the single-value case.
                    BinaryWriterHelper(triggerRecord1Temp, triggerValueType, write, commonMgr);

                    // Write Upper Bound
                    write.Write(commonMgr.ReverseBytes((ushort)SampleParamItems.ComparisonValue2)); //細項編號
                    write.Write(commonMgr.ReverseBytes((ushort)triggerValueType));   //型態 
                    BinaryWriterHelper(triggerRecord2Temp, triggerValueType, write, commonMgr);
                }
                else
                {
                    // Simple Value
                    write.Write(commonMgr.ReverseBytes((ushort)SampleParamItems.ComparisonValue1)); //細項編號
                    write.Write(commonMgr.ReverseBytes((ushort)triggerValueType));   //型態 
                    // A single-value comparison sends only Word1; Word2 is not written for these
                    // operators.
                    BinaryWriterHelper(triggerRecord1Temp, triggerValueType, write, commonMgr);
                }
            }

            if (samplingConfig.SupportTriggDotCnt)
            {
                write.Write(commonMgr.ReverseBytes((ushort)SampleParamItems.TriggeredDotCnt)); //細項編號
                write.Write(commonMgr.ReverseBytes(2));   //型態 
                byte[] triggeredDotCntBytes = BitConverter.GetBytes(samplingConfig.TriggeredDotCnt);
                // TriggeredDotCnt is written as a 4-byte Integer value, which matches the 4 bytes
                // counted for it above.
                BinaryWriterHelper(triggeredDotCntBytes, GeneralValueTypes.Integer, write, commonMgr);
            }

            return packet.ToArray();
        }

        /// <summary>
        /// 解析 ACT:0x800A - Set sampling spec 封包
        /// </summary>
        /// <param name="resp"></param>
        public void ParseFunc42xxAct800AResp(byte[] resp)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);
            COMMGRLib commonMgr = new COMMGRLib();
            ushort connChk = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort dataLength = commonMgr.ReverseBytes(read.ReadUInt16());

            // Only the header is checked. Returning normally means the device accepted the whole
            // sampling spec.
            TracerRespErrorHandling(connChk, slaveID, functionCode, actTypeOrExceptionCode);
        }

        /// <summary>
        /// 產生 ACT:0x800B - Get all of measured devices 封包
        /// </summary>
        /// <returns></returns>
        public byte[] GenFunc42xxAct800BReqPacket()
        {
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(DataTracerProtocol.FunctionCode)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x800B));
            // Header-only request. The reply lists every device currently being traced as
            // type/address pairs.
            write.Write(commonMgr.ReverseBytes(0x00));

            return packet.ToArray();
        }

        /// <summary>
        /// 解析 ACT:0x800B - Get all of measured devices 回傳封包
        /// </summary>
        /// <param name="resp"></param>
        /// <param name="devices"></param>
        public void ParseFunc42xxAct800BResp(byte[] resp, ref RegisterData[] devices)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            ushort tempVal = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());

            TracerRespErrorHandling(tempVal, slaveID, functionCode, actTypeOrExceptionCode);

            // Each entry is a 16-bit data type and a 32-bit address, the same pair
            // GenFunc42xxAct8009ReqPacket writes. The ref array is always replaced and is empty
            // when the count is 0.
            int deviceCnt = commonMgr.ReverseBytes(read.ReadUInt16());
            devices = new RegisterData[deviceCnt];
            for (int i = 0; i < deviceCnt; ++i)
            {
                DeviceInfo.DeviceDataType type = (DeviceInfo.DeviceDataType)commonMgr.ReverseBytes(read.ReadUInt16());
                uint addr = commonMgr.ReverseBytes(read.ReadUInt32());

                devices[i] = new RegisterData()
                {
                    Type = type,
                    Addr = addr
                };
            }
        }

        /// <summary>
        /// 產生 ACT:0x800C - Samping spec information 封包
        /// </summary>
        /// <returns></returns>
        public byte[] GenFunc42xxAct800CReqPacket(PLC_MACHINE_SERIES plcMachineSeries)
        {
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(DataTracerProtocol.FunctionCode)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x800C));


            // Eight items are always requested, including both the bit and value conditions and
            // both comparison values; AHMotionSeries also asks for TriggeredDotCnt. The length is
            // 2 + 16 = 18 for eight items and 2 + 18 = 20 for nine.
            SampleParamItems[] parameters = new SampleParamItems[]
            {
                SampleParamItems.TriggerPosition,
                SampleParamItems.SamplingPeriod,
                SampleParamItems.TriggerRegisterIndex,
                SampleParamItems.TriggerRegisterDataType,
                SampleParamItems.BitTriggerCondition,
                SampleParamItems.ValueTriggerCondition,
                SampleParamItems.ComparisonValue1,
                SampleParamItems.ComparisonValue2
            };

            List<SampleParamItems> parameterList = new List<SampleParamItems>();
            parameterList.AddRange(parameters);

            if (plcMachineSeries == PLC_MACHINE_SERIES.AHMotionSeries)
            {
                parameterList.Add(SampleParamItems.TriggeredDotCnt);
            }

            parameters = parameterList.ToArray();

            ushort analyzeItemCnt = (ushort)parameters.Length;
            ushort dataLength = (ushort)(2 + analyzeItemCnt * 2);
            write.Write(commonMgr.ReverseBytes(dataLength));
            write.Write(commonMgr.ReverseBytes(analyzeItemCnt)); // 需要取得的資料個數

            foreach (var item in parameters)
            {
                write.Write(commonMgr.ReverseBytes((ushort)item));
            }

            return packet.ToArray();
        }

        /// <summary>
        /// 解析 ACT:0x800C - Samping spec information 回傳封包
        /// </summary>
        /// <param name="resp"></param>        
        public TracerSamplingConfig ParseFunc42xxAct800CResp(byte[] resp)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            ushort tempVal = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());

            TracerRespErrorHandling(tempVal, slaveID, functionCode, actTypeOrExceptionCode);

            TracerSamplingConfig samplingConfig = new TracerSamplingConfig();

            ushort paramCnt = commonMgr.ReverseBytes(read.ReadUInt16());
            // These defaults apply when the reply omits an item: bit type with ON for bit
            // triggers, MoreThan for numeric triggers, and 0 for both comparison values. The
            // condition is assembled only after the loop because type, condition and values may
            // arrive in any order.
            DeviceInfo.DeviceDataType triggerRegisterDataType = DeviceInfo.DeviceDataType.Type_Bit;
            TracerTriggerCondition.BitTypeCondition bitTriggerCondition = TracerTriggerCondition.BitTypeCondition.ON;
            TracerTriggerCondition.NumericCompareOp valueTriggerCondition = TracerTriggerCondition.NumericCompareOp.MoreThan;

            double triggerRecord1 = 0;
            double triggerRecord2 = 0;

            for (ushort cnt = 0; cnt < paramCnt; ++cnt)
            {
                SampleParamItems paramItem = (SampleParamItems)commonMgr.ReverseBytes(read.ReadUInt16());
                GeneralValueTypes paramValueType = (GeneralValueTypes)commonMgr.ReverseBytes(read.ReadUInt16());

                // The value width follows the value type, not the item: 2 bytes for ShortInteger,
                // 4 for Integer and Real, 8 for LongInteger and LongReal. An entry with any other
                // type reads no value bytes.
                if (paramValueType == GeneralValueTypes.ShortInteger) // byte -> UINT16
                {

                    // Read as signed, so a comparison value of 0xFFFF becomes -1. Period and
                    // register index are cast back to ushort, so for them 0xFFFF stays 65535.
                    short value = (short)commonMgr.ReverseBytes(read.ReadUInt16());

                    if (paramItem == SampleParamItems.SamplingPeriod) // Sampling Interval
                    {
                        samplingConfig.SamplingPeriod = (ushort)value;
                    }
                    else if (paramItem == SampleParamItems.TriggerRegisterIndex) // Trigger Register Index
                    {
                        samplingConfig.RegisterIndex = (ushort)value;
                    }
                    else if (paramItem == SampleParamItems.TriggerRegisterDataType) // Trigger Register DataType
                    {
                        triggerRegisterDataType = (DeviceInfo.DeviceDataType)value;
                    }
                    else if (paramItem == SampleParamItems.BitTriggerCondition) // Trigger Bit Condition
                    {
                        bitTriggerCondition = (TracerTriggerCondition.BitTypeCondition)value;
                    }
                    else if (paramItem == SampleParamItems.ValueTriggerCondition) // Trigger Value Condition
                    {
                        valueTriggerCondition = (TracerTriggerCondition.NumericCompareOp)value;
                    }
                    else if (paramItem == SampleParamItems.ComparisonValue1) // Trigger compare value 1
                    {
                        triggerRecord1 = value;
                    }
                    else if (paramItem == SampleParamItems.ComparisonValue2) // Trigger compare value 2
                    {
                        triggerRecord2 = value;
                    }
                }
                else if (paramValueType == GeneralValueTypes.Integer) // byte -> UINT32
                {
                    Int32 value = (Int32)commonMgr.ReverseBytes(read.ReadUInt32());

                    // TriggerPosition is taken only when sent as Integer. With any other value
                    // type it keeps the TracerSamplingConfig default.
                    if (paramItem == SampleParamItems.TriggerPosition) // Trigger Position
                    {
                        samplingConfig.TriggerPosition = (uint)value;
                    }
                    else if (paramItem == SampleParamItems.ComparisonValue1) // Trigger compare value 1
                    {
                        triggerRecord1 = value;
                    }
                    else if (paramItem == SampleParamItems.ComparisonValue2) // Trigger compare value 2
                    {
                        triggerRecord2 = value;
                    }
                    else if (paramItem == SampleParamItems.TriggeredDotCnt) // Trigger point sample count
                    {
                        // The presence of this item alone turns SupportTriggDotCnt on; nothing in
                        // this method sets it to false.
                        samplingConfig.TriggeredDotCnt = value;
                        samplingConfig.SupportTriggDotCnt = true;
                    }
                }
                else if (paramValueType == GeneralValueTypes.LongInteger)
                {
                    Int64 value = (Int64)commonMgr.ReverseBytes(read.ReadUInt64());

                    if (paramItem == SampleParamItems.ComparisonValue1) // Trigger compare value 1
                    {
                        triggerRecord1 = value;
                    }
                    else if (paramItem == SampleParamItems.ComparisonValue2) // Trigger compare value 2
                    {
                        triggerRecord2 = value;
                    }
                }
                else if (paramValueType == GeneralValueTypes.Real)
                {
                    // The 4-byte pattern is reinterpreted as a float, reversing the Real encoding
                    // that GenFunc42xxAct800AReqPacket sends.
                    uint value = commonMgr.ReverseBytes(read.ReadUInt32());
                    byte[] valueBytes = BitConverter.GetBytes(value);

                    if (paramItem == SampleParamItems.ComparisonValue1) // Trigger compare value 1
                    {
                        triggerRecord1 = BitConverter.ToSingle(valueBytes, 0);
                    }
                    else if (paramItem == SampleParamItems.ComparisonValue2) // Trigger compare value 2
                    {
                        triggerRecord2 = BitConverter.ToSingle(valueBytes, 0);
                    }
                }
                else if (paramValueType == GeneralValueTypes.LongReal)
                {
                    // The 8-byte pattern is reinterpreted as a double, so LReal comparison values
                    // keep full precision.
                    Int64 value = (Int64)commonMgr.ReverseBytes(read.ReadUInt64());
                    byte[] valueBytes = BitConverter.GetBytes(value);

                    if (paramItem == SampleParamItems.ComparisonValue1)
                    {
                        triggerRecord1 = BitConverter.ToDouble(valueBytes, 0);
                    }
                    else if (paramItem == SampleParamItems.ComparisonValue2)
                    {
                        triggerRecord2 = BitConverter.ToDouble(valueBytes, 0);
                    }
                }
            }

            // A bit trigger uses only bitTriggerCondition. The numeric path passes the data type,
            // operator and both values, with triggerRecord2 left at 0 when only one value was
            // sent.
            if (triggerRegisterDataType == DeviceInfo.DeviceDataType.Type_Bit)
            {
                samplingConfig.TriggerCondition.SetBitTypeCondition(bitTriggerCondition);
            }
            else
            {
                samplingConfig.TriggerCondition.SetNumericTypeCondition(triggerRegisterDataType,
                    valueTriggerCondition, triggerRecord1, triggerRecord2);
            }

            return samplingConfig;
        }

        /// <summary>
        ///  產生 ACT:0x800D - Request specified registers collected samples 封包
        /// </summary>
        /// <param name="triggeredRegisterIndex"></param>
        /// <returns></returns>
        public byte[] GenFunc42xxAct800DReqPacket(ushort triggeredRegisterIndex)
        {
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(DataTracerProtocol.FunctionCode)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x800D));
            write.Write(commonMgr.ReverseBytes(2));
            // Same layout as the GetRecord (0x8005) request; only the action code differs, and the
            // single parameter is the register index.
            write.Write(commonMgr.ReverseBytes(triggeredRegisterIndex));

            byte[] result = packet.ToArray();

            packet.Close();
            packet.Dispose();
            write.Close();
            write.Dispose();

            return result;
        }

        /// <summary>
        /// 解析 ACT:0x800D - Request specified registers collected samples 回傳封包
        /// </summary>
        /// <param name="resp"></param>
        /// <param name="type"></param>
        /// <param name="bitRecords"></param>
        /// <param name="wordRecords"></param>
        /// <param name="realRecords"></param>
        public int ParseFunc42xxAct800DResp(byte[] resp,
                                            DeviceInfo.DeviceDataType type,
                                            ref bool[] bitRecords,
                                            ref short[] wordRecords,
                                            ref int[] dwordRecords,
                                            ref long[] lwordRecords,
                                            ref float[] realRecords,
                                            ref double[] lrealRecords,
                                            ref int remainRecordCount)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);
            COMMGRLib commonMgr = new COMMGRLib();
            ushort connectionCheck = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());

            TracerRespErrorHandling(connectionCheck, slaveID, functionCode, actTypeOrExceptionCode);

            remainRecordCount = commonMgr.ReverseBytes(read.ReadUInt16());
            ushort numOfRecord = commonMgr.ReverseBytes(read.ReadUInt16());
            // An extra field not present in the GetRecord reply. Only its low byte is used, and
            // only for bit records, where it chooses between a 4-byte and an 8-byte packed word.
            ushort recordByteLengthPerItem = commonMgr.ReverseBytes(read.ReadUInt16());

            if (type == DeviceInfo.DeviceDataType.Type_Bit)
            {
                bitRecords = new bool[numOfRecord];          //實際取得trace 筆數

                byte dataByteLength = (byte)(recordByteLengthPerItem & 0x00FF);
                ulong dataVal = 0;

                // A 4-byte word holds up to 32 bit records and an 8-byte word up to 64. Any other
                // length throws a plain Exception, not ScopeApException.
                if (dataByteLength == 4)
                    dataVal = commonMgr.ReverseBytes(read.ReadUInt32());
                else if (dataByteLength == 8)
                    dataVal = commonMgr.ReverseBytes(read.ReadUInt64());
                else
                    throw new Exception("wrong byte length of record data ...");

                for (int i = 0; i < numOfRecord; i++)
                {
                    // flag is the mask for bit i, taken from 2 to the power i. Example: dataVal =
                    // 9 (binary 1001) with numOfRecord = 4 gives true, false, false, true.
                    ulong flag = (ulong)(Math.Pow(2, i));
                    bitRecords[i] = (dataVal & flag) == flag ? true : false;
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Type_Word)
            {
                // Each type is read at its natural width: 2 bytes for Word, 4 for DWord and Real,
                // 8 for LWord and LReal. In 0x8005, Word records take 4 bytes instead.
                wordRecords = new short[numOfRecord];
                for (int i = 0; i < numOfRecord; i++)
                {
                    wordRecords[i] = (short)commonMgr.ReverseBytes(read.ReadUInt16());
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Type_DWord)
            {
                dwordRecords = new int[numOfRecord];
                for (int i = 0; i < numOfRecord; i++)
                {
                    dwordRecords[i] = (int)commonMgr.ReverseBytes(read.ReadUInt32());
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Type_Real)
            {
                realRecords = new float[numOfRecord];
                for (int i = 0; i < numOfRecord; i++)
                {
                    var tmpValue = (int)commonMgr.ReverseBytes(read.ReadUInt32());
                    realRecords[i] = BitConverter.ToSingle(BitConverter.GetBytes(tmpValue), 0);
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Type_LWord)
            {
                lwordRecords = new long[numOfRecord];
                for (int i = 0; i < numOfRecord; i++)
                {
                    // LWord records are reinterpreted from the unsigned read as signed 64-bit
                    // values, so the top bit gives a negative number.
                    long tmpValue = (long)commonMgr.ReverseBytes(read.ReadUInt64());
                    lwordRecords[i] = tmpValue;
                }
            }
            else if (type == DeviceInfo.DeviceDataType.Type_LReal)
            {
                lrealRecords = new double[numOfRecord];
                for (int i = 0; i < numOfRecord; i++)
                {
                    long tmpValue = (long)commonMgr.ReverseBytes(read.ReadUInt64());
                    // Int64BitsToDouble reinterprets the 64-bit pattern; it does not convert the
                    // integer numerically.
                    lrealRecords[i] = BitConverter.Int64BitsToDouble(tmpValue);
                }
            }

            // As with 0x8005, only the array for the given type is replaced, and a type outside
            // the branches returns the count without reading any records.
            return numOfRecord;
        }

        /// <summary>
        /// 產生 ACT:0x800E - Request current databank values 封包
        /// </summary>
        /// <returns></returns>
        public byte[] GenFunc42xxAct800EReqPacket()
        {
            MemoryStream packet = new MemoryStream();
            BinaryWriter write = new BinaryWriter(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            write.Write((byte)0x01);
            write.Write(commonMgr.ReverseBytes(DataTracerProtocol.FunctionCode)); // B42A1 = 17057
            write.Write(commonMgr.ReverseBytes(0x800E));
            // Header-only request with a zero data length. The reply carries one type/value pair
            // per traced device.
            write.Write(commonMgr.ReverseBytes(0x00));

            return packet.ToArray();
        }

        /// <summary>
        /// 解析 ACT:0x800E - Request current databank values 回傳封包
        /// </summary>
        /// <param name="resp"></param>
        /// <param name="values"></param>
        public void ParseFunc42xxAct800EResp(byte[] resp, ref RegisterValue[] values)
        {
            MemoryStream packet = new MemoryStream(resp);
            BinaryReader read = new BinaryReader(packet);

            COMMGRLib commonMgr = new COMMGRLib();
            ushort tempVal = commonMgr.ReverseBytes(read.ReadUInt16());
            byte slaveID = read.ReadByte(); //exception function
            ushort functionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception function
            ushort actTypeOrExceptionCode = commonMgr.ReverseBytes(read.ReadUInt16()); //exception code
            ushort setResLength = commonMgr.ReverseBytes(read.ReadUInt16());

            TracerRespErrorHandling(tempVal, slaveID, functionCode, actTypeOrExceptionCode);

            // The count is followed by one entry per device: a 16-bit type and then a value whose
            // width depends on that type.
            short deviceCnt = (short)commonMgr.ReverseBytes(read.ReadUInt16());
            values = new RegisterValue[deviceCnt];
            for (int i = 0; i < values.Length; ++i)
            {
                DeviceInfo.DeviceDataType type = (DeviceInfo.DeviceDataType)commonMgr.ReverseBytes(read.ReadUInt16());
                long value = 0;

                // Widths are 2 bytes for Bit and Word, 4 for DWord and Real, and 8 for LWord and
                // LReal. Real and LReal stay as raw bit patterns in the long, so callers must
                // reinterpret them; an unknown type reads nothing and stores 0.
                if (type == DeviceInfo.DeviceDataType.Type_Bit || type == DeviceInfo.DeviceDataType.Type_Word)
                    value = commonMgr.ReverseBytes(read.ReadUInt16());
                else if (type == DeviceInfo.DeviceDataType.Type_DWord || type == DeviceInfo.DeviceDataType.Type_Real)
                    value = commonMgr.ReverseBytes(read.ReadUInt32());
                else if (type == DeviceInfo.DeviceDataType.Type_LWord || type == DeviceInfo.DeviceDataType.Type_LReal)
                    value = (long)commonMgr.ReverseBytes(read.ReadUInt64());

                // Each entry keeps its own type beside the value, so callers can decode a mixed
                // list without knowing the device order.
                values[i] = new RegisterValue()
                {
                    Type = type,
                    Value = value
                };
            }
        }

        /// <summary>
        /// Exception code handle
        /// </summary>
        /// <param name="connChkCode"></param>
        /// <param name="slaveID"></param>
        /// <param name="functionCode"></param>
        /// <param name="actTypeOrExceptionCode"></param>
        void TracerRespErrorHandling(ushort connChkCode,
                                     byte slaveID,
                                     ushort functionCode,
                                     ushort actTypeOrExceptionCode)
        {
            // A connection check word with its top bit set (0x8000 or above) means the link
            // failed. It is tested first, so a failed link reports a connection error whatever the
            // function code says.
            if (connChkCode >= 0x8000)
                throw new ScopeApException(ScopeDTracerLangMsgKey.Msg_Connection_Error);

            if (functionCode > 0xC200) //excepiton code = function code - 0x8000,so the illegal code range is over 0xC200
            {
                // Example: an exception reply carries 0xC2A1, and 0xC2A1 - 0x8000 = 0x42A1 matches
                // FunctionCode. A normal reply carries 0x42A1, is not above 0xC200, and returns
                // without throwing.
                ushort excpFunctionCode = (ushort)(functionCode - 0x8000);
                if (excpFunctionCode != DataTracerProtocol.FunctionCode)
                    throw new ScopeApException("Not Recognized function code = {0}", string.Format("{0:X}", excpFunctionCode));

                // Messages are looked up by key through CulturesHelper with LangResources, so the
                // thrown text comes from the resource tables.
                CulturesHelper hr = new CulturesHelper(new LangResources());
                string exMsg = "";
                switch (actTypeOrExceptionCode)
                {
                    case DataTracerProtocol.ExcpCode_DownloadConf_IllegalRegister:
                        exMsg = hr.GetString(ScopeDTracerLangMsgKey.Msg_DownloadConf_IllegalRegister.ToString());
                        break;
                    case DataTracerProtocol.ExcpCode_DownloadConf_IncorrectByteLength:
                        exMsg = hr.GetString(ScopeDTracerLangMsgKey.Msg_DownloadConf_IncorrectByteLength.ToString());
                        break;
                    case DataTracerProtocol.ExcpCode_DownloadConf_DeviceCountOutRange:
                        {
                            // The device-count message is filled with a fixed 20 for its
                            // placeholder, not with a count reported by the device.
                            string tmpMsg = hr.GetString(ScopeDTracerLangMsgKey.Msg_MaxMonitorDeviceNum.ToString());
                            exMsg = string.Format(tmpMsg, 20);
                        }
                        break;

                    case DataTracerProtocol.ExcpCode_DownloadConf_LoggerIsRunning:
                        exMsg = hr.GetString(ScopeDTracerLangMsgKey.Msg_DownloadConf_LoggerIsRunning.ToString());
                        break;

                    case DataTracerProtocol.ExcpCode_DownloadConf_SamplePeriodOutRange:
                        exMsg = hr.GetString(ScopeDTracerLangMsgKey.Msg_DownloadConf_SamplePeriodOutRange.ToString());
                        break;
                    case DataTracerProtocol.ExcpCode_TriggConf_TriggPosOutRange:
                        exMsg = hr.GetString(ScopeDTracerLangMsgKey.Msg_TriggConf_TriggPosOutRange.ToString());
                        break;
                    case DataTracerProtocol.ExcpCode_TriggConf_TriggTypeOutRange:
                        exMsg = hr.GetString(ScopeDTracerLangMsgKey.Msg_TriggConf_TriggTypeOutRange.ToString());
                        break;
                    case DataTracerProtocol.ExcpCode_UploadConf_NoDeviceOrSampleParamsDefined:
                        exMsg = hr.GetString(ScopeDTracerLangMsgKey.Msg_UploadConf_NoDeviceOrSampleParamsDefined.ToString());
                        break;
                    case DataTracerProtocol.ExcpCode_UploadRecord_SpecificRegiserOutRange:
                        exMsg = hr.GetString(ScopeDTracerLangMsgKey.Msg_UploadRecord_SpecificRegiserOutRange.ToString());
                        break;
                    case DataTracerProtocol.ExcpCode_Common_InvalidDataTypeOrActType:
                        exMsg = hr.GetString(ScopeDTracerLangMsgKey.Msg_Common_InvalidDataTypeOrActType.ToString());
                        break;
                    case DataTracerProtocol.ExcpCode_TriggConf_TriggModeOutRange:
                        exMsg = hr.GetString(ScopeDTracerLangMsgKey.Msg_TriggConf_TriggModeOutRange.ToString());
                        break;
                    case DataTracerProtocol.ExcpCode_TriggConf_InvalidTriggValue:
                        exMsg = hr.GetString(ScopeDTracerLangMsgKey.Msg_TriggConf_InvalidTriggValue.ToString());
                        break;
                    default:
                        // Unknown codes reuse the connection-error text and append the code in
                        // hex; for example, code 0x8a0b adds " (8A0B)".
                        exMsg = hr.GetString(ScopeDTracerLangMsgKey.Msg_Connection_Error.ToString()) + string.Format(" ({0:X})", actTypeOrExceptionCode);
                        break;
                }
                // Every exception reply ends in a throw, so a normal return from this method means
                // the reply passed both checks.
                throw new ScopeApException(exMsg);
            }
        }

        /// <summary>
        /// Item IDs for the Set sampling spec (0x800A) and Samping spec information (0x800C)
        /// packets. The numbers are the values on the wire in both directions.
        /// </summary>
        enum SampleParamItems
        {
            TriggerPosition = 1,
            SamplingPeriod = 2,
            TriggerRegisterIndex = 3,
            TriggerRegisterDataType = 4,
            BitTriggerCondition = 5,
            ValueTriggerCondition = 6,
            ComparisonValue1 = 7,
            ComparisonValue2 = 8,
            TriggeredDotCnt = 9
        }

        /// <summary>
        /// Serves both as the parameter of action 0x8000 and as the value its reply carries.
        /// St_IsTriggered has only the state prefix and is reported by the device rather than sent
        /// as an action.
        /// </summary>
        public enum TracerActionOrState
        {
            Act_GetTracerState = 0x0000,
            ActSt_Stop = 0x0001,
            ActSt_TriggerModeRun = 0x0002,
            ActSt_AutoModeRun = 0x0003,

            St_IsTriggered = 0x0004,
        }
    }
}
