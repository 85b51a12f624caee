/*
 * Builds request frames and decodes response frames for logger function 0x42A1 of a device
 * protocol. Each action code from 0x0000 to 0x000E has a request builder and a response parser,
 * and 0x000D has a second parser for timestamps. A request is the byte 0x01, the function code,
 * the action code, a byte count and that action's data, with multi-byte fields written big-endian
 * through IPAddress.HostToNetworkOrder. A parser reads the response header, which may start with a
 * two-byte connection check word when needToChkCommgrTwoBytes is set, and hands it to
 * LoggerRespErrorHandling before reading any payload, so error frames throw ScopeApException. The
 * nested ParamTableDef and LoggerSamplingConfig carry decoded capabilities and sampling settings
 * between callers and these methods.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PelreLin.DranoVel.Communication.ScopeProtocol.Logger;

namespace PelreLin.DranoVel.Communication.ScopeProtocol
{
    /// <summary>
    /// The request builders use neither instance field. Every parser uses needToChkCommgrTwoBytes
    /// to decide how long the response header is, so one instance can serve a whole
    /// request/response sequence while the device keeps the same framing setting.
    /// </summary>
    public class LoggerProtocolHandler
    {
        /// <summary>
        /// Written into every request header. LoggerRespErrorHandling expects this value plus
        /// 0x8000 in the function code field of an error response.
        /// </summary>
        private const ushort FunctionCode = 0x42A1;

        /// <summary>
        /// Exception codes a device can return in an error frame. LoggerRespErrorHandling maps each
        /// one to a message key, and a code not listed here falls back to that method's default
        /// key.
        /// </summary>
        private const ushort ExcpCode_DownloadConf_IllegalRegister = 0x7201;
        private const ushort ExcpCode_DownloadConf_IncorrectByteLength = 0x7405;
        private const ushort ExcpCode_DownloadConf_DeviceCountOutRange = 0x8203;
        private const ushort ExcpCode_DownloadConf_LoggerIsRunning = 0x8A02;
        private const ushort ExcpCode_DownloadConf_SamplePeriodOutRange = 0x8A03;
        private const ushort ExcpCode_DownloadConf_SamplePointOutRange = 0x8A04;
        private const ushort ExcpCode_DownloadConf_RingBufferOutRange = 0x8A05;
        private const ushort ExcpCode_UploadConf_NoDeviceOrSampleParamsDefined = 0x8A01;
        private const ushort ExcpCode_UploadRecord_SpecificRegiserOutRange = 0x8A06;
        private const ushort ExcpCode_Common_InvalidDataTypeOrActType = 0x8209;
        private const ushort ExcpCode_0000_WriteMemoryCardFail = 0x8602;
        private const ushort ExcpCode_0000_NoMemoryCard = 0x8611;

        private byte stationNumber;
        /// <summary>
        /// When true, every response starts with a two-byte connection check word before the slave
        /// ID. When false, the parsers leave connChkCode at 0, and 0 always passes the check in
        /// LoggerRespErrorHandling.
        /// </summary>
        private bool needToChkCommgrTwoBytes;

        /// <summary>
        /// Stores the framing settings and hooks getMsgHandler to ScopeApException.GetLoggerMsg.
        /// That event is reached through the type, so every instance shares it.
        /// RemoveAllLoggerDelegates is called first, so this handler is added after whatever that
        /// call clears.
        /// </summary>
        public LoggerProtocolHandler(byte stationNumber, bool needToChkCommgrTwoBytes, GetLoggerMsgHandler getMsgHandler)
        {
            this.stationNumber = stationNumber;
            this.needToChkCommgrTwoBytes = needToChkCommgrTwoBytes;

            ScopeApException.RemoveAllLoggerDelegates();
            ScopeApException.GetLoggerMsg += getMsgHandler;
        }
        #region Utilities
        /// <summary>
        /// Writes a value given as host-order bytes in big-endian order, taking 2, 4 or 8 bytes
        /// from the start of valueInBytes according to valueType. Real is swapped as a 32-bit
        /// integer and LongReal as a 64-bit integer, which keeps their bit patterns. Any other
        /// valueType writes nothing. The array must hold at least as many bytes as the type needs,
        /// or BitConverter throws.
        /// </summary>
        private void BinaryWriterHelper(byte[] valueInBytes, GeneralValueTypes valueType, BinaryWriter writer)
        {
            if (valueType == GeneralValueTypes.ShortInteger)
            {
                writer.Write(IPAddress.HostToNetworkOrder(BitConverter.ToInt16(valueInBytes, 0)));
            }
            else if (valueType == GeneralValueTypes.Integer || valueType == GeneralValueTypes.Real)
            {
                writer.Write(IPAddress.HostToNetworkOrder(BitConverter.ToInt32(valueInBytes, 0)));
            }
            else if (valueType == GeneralValueTypes.LongInteger || valueType == GeneralValueTypes.LongReal)
            {
                writer.Write(IPAddress.HostToNetworkOrder(BitConverter.ToInt64(valueInBytes, 0)));
            }
        }

        /// <summary>
        /// Throws if the response header signals a failure and returns normally otherwise. A
        /// connection check word of 0x8000 or above is a connection error. A function code above
        /// 0xC200 marks an error frame, and the word after it is treated as the exception code. For
        /// example, 0xC2A1 with exception word 0x8A02 throws with the logger-is-running key.
        /// slaveID is accepted but not inspected.
        /// </summary>
        private void LoggerRespErrorHandling(ushort connChkCode, byte slaveID, ushort functionCode, ushort actTypeOrExceptionCode)
        {
            //Check protocol header
            if (connChkCode >= 0x8000)
            {
                throw new ScopeApException(ScopeDLoggerLangMsgKey.Msg_Connection_Error);
            }

            //Check PDU
            else if (functionCode > 0xC200)
            {
                // Subtracting 0x8000 recovers the request's function code. Example: 0xC250 becomes
                // 0x4250, which does not match 0x42A1, so the exception carries the hex text 4250
                // instead of a logger error key.
                ushort funcCode = (ushort)(functionCode - 0x8000);
                if (funcCode != FunctionCode)
                {
                    string str42xx = String.Format("{0:X}", funcCode);
                    throw new ScopeApException("Not Recognized function code = {0}", str42xx);
                }

                // Default for exception codes that no case below matches. The switch only replaces
                // this key, so an unknown code still throws.
                ScopeDLoggerLangMsgKey errKey = ScopeDLoggerLangMsgKey.Msg_CannotRecognizeDeviceName;
                switch (actTypeOrExceptionCode)
                {
                    case ExcpCode_DownloadConf_IllegalRegister:
                        errKey = ScopeDLoggerLangMsgKey.Msg_DownloadConf_IllegalRegister;
                        break;
                    case ExcpCode_DownloadConf_IncorrectByteLength:
                        errKey = ScopeDLoggerLangMsgKey.Msg_DownloadConf_IncorrectByteLength;
                        break;
                    case ExcpCode_DownloadConf_DeviceCountOutRange:
                        errKey = ScopeDLoggerLangMsgKey.Msg_MaxMonitorDeviceNum;
                        break;
                    case ExcpCode_DownloadConf_LoggerIsRunning:
                        errKey = ScopeDLoggerLangMsgKey.Msg_DownloadConf_LoggerIsRunning;
                        break;
                    case ExcpCode_DownloadConf_SamplePeriodOutRange:
                        errKey = ScopeDLoggerLangMsgKey.Msg_DownloadConf_SamplePeriodOutRange;
                        break;
                    case ExcpCode_DownloadConf_SamplePointOutRange:
                        errKey = ScopeDLoggerLangMsgKey.Msg_DownloadConf_SamplePointOutRange;
                        break;
                    case ExcpCode_DownloadConf_RingBufferOutRange:
                        errKey = ScopeDLoggerLangMsgKey.Msg_DownloadConf_RingBufferOutRange;
                        break;
                    case ExcpCode_UploadConf_NoDeviceOrSampleParamsDefined:
                        errKey = ScopeDLoggerLangMsgKey.Msg_UploadConf_NoDeviceOrSampleParamsDefined;
                        break;
                    case ExcpCode_UploadRecord_SpecificRegiserOutRange:
                        errKey = ScopeDLoggerLangMsgKey.Msg_UploadRecord_SpecificRegiserOutRange;
                        break;
                    case ExcpCode_Common_InvalidDataTypeOrActType:
                        errKey = ScopeDLoggerLangMsgKey.Msg_Common_InvalidDataTypeOrActType;
                        break;
                    case ExcpCode_0000_WriteMemoryCardFail:
                        errKey = ScopeDLoggerLangMsgKey.Msg_0000_WriteMemoryCardFail;
                        break;
                    case ExcpCode_0000_NoMemoryCard:
                        errKey = ScopeDLoggerLangMsgKey.Msg_0000_NoMemoryCard;
                        break;
                }
                // Every error frame whose function code matches reaches this line, so this branch
                // always ends in an exception.
                throw new ScopeApException(errKey);
            }
        }
        #endregion
        #region For Logger function special usage.
        //Act = 0x0000
        public byte[] GenFunc42xxAct0000ReqPacket(Logger.ActionOrState action)
        {
            // Builds the request for action 0x0000: header, action word, a byte count of 2, then
            // the requested action as one 16-bit word, nine bytes in total.
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            // The constant is cast to Int16 so that HostToNetworkOrder swaps a 16-bit value.
            // 0x42A1 fits without changing sign and goes out as the bytes 0x42, 0xA1.
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0000));
            // Byte count of the data that follows, which here is only the 16-bit action word.
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0002));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)action));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Decodes the reply to action 0x0000 into a LoggerInfo holding the reported action and a
        /// state word. The header is read and checked first, so an error frame throws before any
        /// payload is read. A frame shorter than the fields read makes BinaryReader throw
        /// EndOfStreamException.
        /// </summary>
        public Logger.LoggerInfo ParseFunc42xxAct0000Resp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            // This word is read only to move past it, so the payload starts at the right offset.
            // The check below receives the word before it, which LoggerRespErrorHandling treats as
            // the exception code on an error frame. Every parser below reads its header the same
            // way.
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);

            // Payload: the action word, cast to Logger.ActionOrState, followed by the state word.
            ushort action = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort state = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());

            return new Logger.LoggerInfo((Logger.ActionOrState)action, state);
        }

        //Act = 0x0001
        public byte[] GenFunc42xxAct0001ReqPacket(uint[] bitDevices, uint[] wordDevices, uint[] realDevices)
        {
            // Null lists become empty ones, so the frame still carries three zero counts and a
            // byte count of 6.
            bitDevices = (bitDevices == null) ? new uint[0] : bitDevices;
            wordDevices = (wordDevices == null) ? new uint[0] : wordDevices;
            realDevices = (realDevices == null) ? new uint[0] : realDevices;

            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0001));
            // Byte count of the data: three 16-bit list counts plus one 32-bit address per device.
            // Example: 2 bit, 1 word and no real addresses give 6 + 4 * 3 = 18. The value is
            // written as 16 bits, so the total must stay within 32767.
            writer.Write(IPAddress.HostToNetworkOrder((Int16)(6 + 4 * (bitDevices.Length + wordDevices.Length + realDevices.Length))));

            // Each list is written as its count followed by its addresses, in the order bit, word,
            // real, which is the layout ParseFunc42xxAct0003Resp reads back. Each address is
            // written as its 32-bit pattern, so values above int.MaxValue keep their bits.
            writer.Write(IPAddress.HostToNetworkOrder((Int16)bitDevices.Length));
            foreach (uint bitAddr in bitDevices)
            {
                writer.Write(IPAddress.HostToNetworkOrder((Int32)bitAddr));
            }

            writer.Write(IPAddress.HostToNetworkOrder((Int16)wordDevices.Length));
            foreach (uint wordAddr in wordDevices)
            {
                writer.Write(IPAddress.HostToNetworkOrder((Int32)wordAddr));
            }

            writer.Write(IPAddress.HostToNetworkOrder((Int16)realDevices.Length));
            foreach (uint realAddr in realDevices)
            {
                writer.Write(IPAddress.HostToNetworkOrder((Int32)realAddr));
            }

            return memoryStream.ToArray();
        }

        /// <summary>
        /// Checks the reply to action 0x0001 and reads no payload. It returns normally on success
        /// and throws from LoggerRespErrorHandling on an error frame.
        /// </summary>
        public void ParseFunc42xxAct0001Resp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);
        }

        //Act = 0x0002
        public byte[] GenFunc42xxAct0002ReqPacket(LoggerSamplingConfig samplingConfig)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0002));
            // The data is three 16-bit words, hence the byte count of 6.
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0006));
            // Each uint setting is cast to Int16, so only its low 16 bits are sent. For example, a
            // period of 70000 (0x11170) goes out as 0x1170.
            writer.Write(IPAddress.HostToNetworkOrder((Int16)samplingConfig.SamplingPeriod));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)samplingConfig.SamplingDotCount));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)samplingConfig.RingBufferConfig));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Header check only for action 0x0002, which returns normally on success.
        /// </summary>
        public void ParseFunc42xxAct0002Resp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);
        }

        //Act = 0x0003
        public byte[] GenFunc42xxAct0003ReqPacket()
        {
            // Action 0x0003 carries no data, so the byte count is 0 and the frame is seven bytes
            // long.
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0003));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0000));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Reads back three address lists laid out as in the action 0x0001 request: a 16-bit count
        /// followed by that many 32-bit addresses, for bit, word and real devices in turn. Each ref
        /// array is replaced, with an empty array when its count is 0. If the header check throws,
        /// the caller's arrays stay as they were.
        /// </summary>
        public void ParseFunc42xxAct0003Resp(byte[] resp, ref uint[] bitDevices, ref uint[] wordDevices, ref uint[] realDevices)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);

            // The count is read as a signed short and cast to ushort, so 0xFFFF means 65535
            // entries, not -1.
            ushort bitCount = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            bitDevices = new uint[bitCount];
            for (int i = 0; i < bitCount; i++)
            {
                bitDevices[i] = (uint)IPAddress.NetworkToHostOrder(reader.ReadInt32());
            }

            ushort wordCount = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            wordDevices = new uint[wordCount];
            for (int i = 0; i < wordCount; i++)
            {
                wordDevices[i] = (uint)IPAddress.NetworkToHostOrder(reader.ReadInt32());
            }

            ushort realCount = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            realDevices = new uint[realCount];
            for (int i = 0; i < realCount; i++)
            {
                realDevices[i] = (uint)IPAddress.NetworkToHostOrder(reader.ReadInt32());
            }
        }

        //Act = 0x0004
        public byte[] GenFunc42xxAct0004ReqPacket()
        {
            // The same seven-byte request with no data as action 0x0003, but with action code
            // 0x0004.
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0004));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0000));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Decodes the reply to action 0x0004 as three 16-bit words in the order of the action
        /// 0x0002 request: period, dot count, ring buffer setting. This reply has no trigger
        /// register, so TriggeredSamplingRegister stays 0.
        /// </summary>
        public LoggerSamplingConfig ParseFunc42xxAct0004Resp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);

            LoggerSamplingConfig samplingConfig = new LoggerSamplingConfig();
            samplingConfig.SamplingPeriod = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            samplingConfig.SamplingDotCount = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            // The signed word is cast straight to the enum: 0 is StopSamplingWhenMemoryCardFull
            // and 1 is KeepOnSamplingEvenIfMemoryCardFull. Any other value becomes an unnamed enum
            // value instead of an error.
            samplingConfig.RingBufferConfig = (LoggerSamplingConfig.UseRingBuffer)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            return samplingConfig;
        }
        #endregion

        #region For Logger function basic usage.
        //Act = 0x0005
        public byte[] GenFunc42xxAct0005ReqPacket(ushort registerIndex)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0005));
            // The data is the 16-bit register index, hence the byte count of 2.
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0002));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)registerIndex));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Decodes one batch of recorded values for the register requested with action 0x0005 and
        /// returns how many values it holds. The caller's type decides both how the payload is read
        /// and which ref array is replaced; the other arrays are left untouched. remainRecordCount
        /// receives the signed 16-bit count that follows the header.
        /// </summary>
        public int ParseFunc42xxAct0005Resp(byte[] resp, RegisterDataTypes type, ref bool[] bitRecords, ref int[] wordRecords
            , ref float[] realRecords, ref int remainRecordCount)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);

            //Get parameters
            remainRecordCount = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            // Number of values in this reply. For a type that no branch below handles, this count
            // is still returned even though no values are read.
            ushort dotCount = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());

            // Bit values come packed in one 32-bit word, least significant bit first, so one reply
            // carries at most 32 of them. Example: dotCount 3 with bitData 0x5 sets bits 0 and 2,
            // giving true, false, true.
            if (type == RegisterDataTypes.Type_Bit)
            {
                bitRecords = new bool[dotCount];
                uint bitData = (uint)IPAddress.NetworkToHostOrder(reader.ReadInt32());
                for (int i = 0; i < dotCount; i++)
                {
                    // 2 to the power i, used as a single-bit mask; for i below 32 it equals 1u <<
                    // i.
                    uint mask = (uint)Math.Pow(2, i);
                    bitRecords[i] = (bitData & mask) == mask;
                }
            }
            else if (type == RegisterDataTypes.Type_Word || type == RegisterDataTypes.Type_DWord)
            {
                // Word and DWord values are both read here as 32-bit signed integers. Action
                // 0x000D, by contrast, reads Word as 16 bits.
                wordRecords = new int[dotCount];
                for (int i = 0; i < dotCount; i++)
                {
                    wordRecords[i] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                }
            }
            else if (type == RegisterDataTypes.Type_Real)
            {
                realRecords = new float[dotCount];
                for (int i = 0; i < dotCount; i++)
                {
                    // The 32-bit value is reinterpreted as IEEE single bits, not converted as a
                    // number.
                    realRecords[i] = BitConverter.ToSingle(BitConverter.GetBytes(IPAddress.NetworkToHostOrder(reader.ReadInt32())), 0);
                }
            }
            return dotCount;
        }

        //Act = 0x0006
        public byte[] GenFunc42xxAct0006ReqPacket()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0006));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0000));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Decodes the reply to action 0x0006, which holds a single 64-bit timestamp, into a
        /// DateTime.
        /// </summary>
        public DateTime ParseFunc42xxAct0006Resp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);

            // The 64 bits hold four 16-bit fields, from high to low: year, month * 100 + day, hour
            // * 100 + minute, and a last field that is divided by 100 to get seconds. Example:
            // monthDay 1231 splits into month 12 and day 31, hourMin 1030 into hour 10 and minute
            // 30, and 4512 / 100 gives 45 seconds, with the remainder 12 dropped.
            long value = IPAddress.NetworkToHostOrder(reader.ReadInt64());
            ushort year = (ushort)((value >> 48));
            ushort monthDay = (ushort)((value >> 32) & 0xFFFF);
            ushort hourMin = (ushort)((value >> 16) & 0xFFFF);
            ushort secMillis = (ushort)((value) & 0xFFFF);

            // The DateTime constructor throws ArgumentOutOfRangeException when a field is out of
            // range, for example month 0 from a monthDay below 100.
            return new DateTime(year, monthDay / 100, monthDay % 100, hourMin / 100, hourMin % 100, secMillis / 100);
        }

        //Act = 0x0007
        public byte[] GenFunc42xxAct0007ReqPacket()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0007));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0000));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Decodes the reply to action 0x0007: three sections, each a 16-bit count followed by its
        /// values, for bits, words and reals in turn. A section whose count is 0 carries no value
        /// bytes and leaves the matching ref array as the caller passed it, so only sections with
        /// values get a new array.
        /// </summary>
        public void ParseFunc42xxAct0007Resp(byte[] resp, ref bool[] bitRecords, ref int[] wordRecords, ref float[] realRecords)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);

            //Get parameters
            ushort bitCount = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());

            if (bitCount > 0)
            {
                bitRecords = new bool[bitCount];
                // All bits of the section share one 32-bit word, and bit i of it is record i. For
                // example, 0x6 with bitCount 3 gives false, true, true.
                uint bitData = (uint)IPAddress.NetworkToHostOrder(reader.ReadInt32());
                for (int i = 0; i < bitCount; i++)
                {
                    bitRecords[i] = ((bitData >> i) & 0x0001) == 1;
                }
            }

            ushort wordCount = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            // Words are read as 32-bit signed values, one per record.
            if (wordCount > 0)
            {
                wordRecords = new int[wordCount];
                for (int i = 0; i < wordCount; i++)
                {
                    wordRecords[i] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                }
            }

            ushort realCount = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            if (realCount > 0)
            {
                realRecords = new float[realCount];
                for (int i = 0; i < realCount; i++)
                {
                    // Reinterpreted as IEEE single bits, as in action 0x0005.
                    realRecords[i] = BitConverter.ToSingle(BitConverter.GetBytes(IPAddress.NetworkToHostOrder(reader.ReadInt32())), 0);
                }
            }
        }
        #endregion

        #region For Logger function advance usage-upload logger configuration.

        //Act = 0x0008
        public byte[] GenFunc42xxAct0008ReqPacket()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0008));
            // Parameter IDs requested from the device. ParseFunc42xxAct0008Resp matches reply
            // entries by ID, so it does not depend on the order of this list.
            ParamTableItems[] paramTabItems = new ParamTableItems[]
            {
                ParamTableItems.Get_MaxDeviceCnt
                , ParamTableItems.Get_TotalRecordDotCnt
                , ParamTableItems.Get_SupportTriggeredSampling
                , ParamTableItems.Get_Support64BitDataType
            };
            ushort paramTableCount = (ushort)paramTabItems.Length;
            // Byte count of the data: the 16-bit entry count plus one 16-bit ID per entry, so 2 *
            // 4 + 2 = 10 for the four IDs above.
            ushort bytesNum = (ushort)((2 * paramTableCount) + 2);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)bytesNum));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)paramTableCount));
            foreach (ParamTableItems item in paramTabItems)
            {
                writer.Write(IPAddress.HostToNetworkOrder((Int16)item));
            }

            return memoryStream.ToArray();
        }

        /// <summary>
        /// Decodes the parameter table for action 0x0008. Each entry is a 16-bit item ID, a 16-bit
        /// value type and a value whose width follows the type. Only items that arrive with the
        /// expected type are stored, and storing one marks it supported in the returned
        /// ParamTableDef. Items never received stay unsupported with default values.
        /// </summary>
        public ParamTableDef ParseFunc42xxAct0008Resp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);

            ParamTableDef paramTableDef = new ParamTableDef();
            ushort paramTableCount = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            for (ushort i = 0; i < paramTableCount; i++)
            {
                ParamTableItems item = (ParamTableItems)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                GeneralValueTypes valueType = (GeneralValueTypes)IPAddress.NetworkToHostOrder(reader.ReadInt16());

                // The value width follows the type: ShortInteger reads 2 bytes and Integer reads
                // 4. For LongInteger, Real, LongReal and any other type, no value bytes are read
                // and nothing is stored.
                if (valueType == GeneralValueTypes.ShortInteger)
                {
                    short value = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                    // For the two support flags, only a 16-bit value of exactly 1 means true; any
                    // other value, including 2 or -1, means false.
                    if (item == ParamTableItems.Get_MaxDeviceCnt) paramTableDef.MaxDeviceCnt = value;
                    else if (item == ParamTableItems.Get_SupportTriggeredSampling) paramTableDef.SupportTriggeredSampling = value == 1 ? true : false;
                    else if (item == ParamTableItems.Get_Support64BitDataType) paramTableDef.Support64BitDataType = value == 1 ? true : false;
                }
                else if (valueType == GeneralValueTypes.Integer)
                {
                    // TotalRecordDotCnt is the only item taken from a 32-bit value. A 32-bit value
                    // for any other item is read and then discarded.
                    int value = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    if (item == ParamTableItems.Get_TotalRecordDotCnt) paramTableDef.TotalRecordDotCnt = value;
                }
                else if (valueType == GeneralValueTypes.LongInteger || valueType == GeneralValueTypes.Real || valueType == GeneralValueTypes.LongReal)
                {
                    //Not supported item. 
                }
            }
            return paramTableDef;
        }

        //Act = 0x0009
        public byte[] GenFunc42xxAct0009ReqPacket(RegisterData[] devices)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0009));

            // Byte count: the 16-bit device count plus 6 bytes per device, a 16-bit type and a
            // 32-bit address. Example: 3 devices give 2 + 18 = 20. devices must not be null,
            // because its Length is read here.
            ushort bytesNum = (ushort)((2 + (6 * devices.Length)));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)bytesNum));

            writer.Write(IPAddress.HostToNetworkOrder((Int16)devices.Length));
            foreach (RegisterData device in devices)
            {
                writer.Write(IPAddress.HostToNetworkOrder((Int16)device.Type));
                writer.Write(IPAddress.HostToNetworkOrder((Int32)device.Addr));
            }

            return memoryStream.ToArray();
        }

        /// <summary>
        /// Header check only for action 0x0009, which returns normally on success.
        /// </summary>
        public void ParseFunc42xxAct0009Resp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);
        }

        //Act = 0x000A
        public byte[] GenFunc42xxAct000AReqPacket(LoggerSamplingConfig samplingConfig)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x000A));

            // Byte count of the data, built from the fields written below: 2 for the entry count,
            // then for each entry 4 bytes of item ID and value type plus the size of the value.
            // Marshal.SizeOf gives 4 for each uint and 2 for the ushort, so the total is 2 + 8 + 8
            // + 6 + 8 = 32. These terms must change together with the types written below, or the
            // count will no longer match the frame.
            ushort bytesNum = (ushort)(2 //paramTableCount
                + 4 + Marshal.SizeOf(samplingConfig.SamplingPeriod)
                + 4 + Marshal.SizeOf(samplingConfig.SamplingDotCount)
                + 4 + Marshal.SizeOf((ushort)samplingConfig.RingBufferConfig)
                + 4 + Marshal.SizeOf(samplingConfig.TriggeredSamplingRegister)
                );
            writer.Write(IPAddress.HostToNetworkOrder((Int16)bytesNum));

            // Four entries follow, each written as item ID, value type and value.
            ushort paramTableCount = 4;
            writer.Write(IPAddress.HostToNetworkOrder((Int16)paramTableCount));

            writer.Write(IPAddress.HostToNetworkOrder((Int16)SampleParamItems.SamplingPeriod));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)GeneralValueTypes.Integer));
            writer.Write(IPAddress.HostToNetworkOrder((Int32)samplingConfig.SamplingPeriod));

            writer.Write(IPAddress.HostToNetworkOrder((Int16)SampleParamItems.SamplingDotsMax));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)GeneralValueTypes.Integer));
            writer.Write(IPAddress.HostToNetworkOrder((Int32)samplingConfig.SamplingDotCount));

            // The ring buffer setting is the only entry sent as a 16-bit ShortInteger, which
            // matches the 2 bytes counted for it above. The other entries go out as 32-bit Integer
            // values.
            writer.Write(IPAddress.HostToNetworkOrder((Int16)SampleParamItems.UseRingBuffer));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)GeneralValueTypes.ShortInteger));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)samplingConfig.RingBufferConfig));

            writer.Write(IPAddress.HostToNetworkOrder((Int16)SampleParamItems.TriggeredSamplingRegister));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)GeneralValueTypes.Integer));
            writer.Write(IPAddress.HostToNetworkOrder((Int32)samplingConfig.TriggeredSamplingRegister));

            return memoryStream.ToArray();
        }

        public void ParseFunc42xxAct000AResp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);
        }

        //Act = 0x000B
        public byte[] GenFunc42xxAct000BReqPacket()
        {
            // A request with no data, so its byte count is 0.
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x000B));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0000));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Decodes the device list for action 0x000B: a 16-bit entry count, then for each entry a
        /// 16-bit data type and a 32-bit address, the same layout as the action 0x0009 request. The
        /// ref array is replaced, and is empty when the count is 0.
        /// </summary>
        public void ParseFunc42xxAct000BResp(byte[] resp, ref RegisterData[] devices)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);

            // This value is used as the number of entries, each of which is 6 bytes long.
            ushort byteNum = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            devices = new RegisterData[byteNum];
            for (int i = 0; i < byteNum; i++)
            {
                RegisterDataTypes type = (RegisterDataTypes)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                uint address = (uint)IPAddress.NetworkToHostOrder(reader.ReadInt32());
                devices[i] = new RegisterData { Type = type, Addr = address };
            }
        }

        //Act = 0x000C
        public byte[] GenFunc42xxAct000CReqPacket()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x000C));
            // Same shape as the action 0x0008 request, but with the four sampling parameter IDs,
            // giving 2 * 4 + 2 = 10 bytes of data.
            SampleParamItems[] paramTabItems = new SampleParamItems[]
            {
                SampleParamItems.SamplingPeriod
                , SampleParamItems.SamplingDotsMax
                , SampleParamItems.UseRingBuffer
                , SampleParamItems.TriggeredSamplingRegister
            };
            ushort paramTableCount = (ushort)paramTabItems.Length;
            ushort bytesNum = (ushort)((2 * paramTableCount) + 2);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)bytesNum));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)paramTableCount));
            foreach (SampleParamItems item in paramTabItems)
            {
                writer.Write(IPAddress.HostToNetworkOrder((Int16)item));
            }
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Decodes the sampling parameter table for action 0x000C entry by entry, as
        /// ParseFunc42xxAct0008Resp does. Entries not received keep the defaults of a new
        /// LoggerSamplingConfig: 0 for the numeric settings and KeepOnSamplingEvenIfMemoryCardFull
        /// for the ring buffer.
        /// </summary>
        public LoggerSamplingConfig ParseFunc42xxAct000CResp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);

            LoggerSamplingConfig samplingCfg = new LoggerSamplingConfig();
            ushort paramTableCount = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            for (ushort i = 0; i < paramTableCount; i++)
            {
                SampleParamItems item = (SampleParamItems)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                GeneralValueTypes valueType = (GeneralValueTypes)IPAddress.NetworkToHostOrder(reader.ReadInt16());

                if (valueType == GeneralValueTypes.ShortInteger)
                {
                    short value = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                    // Only 0 maps to StopSamplingWhenMemoryCardFull; every other 16-bit value maps
                    // to KeepOnSamplingEvenIfMemoryCardFull.
                    if (item == SampleParamItems.UseRingBuffer) samplingCfg.RingBufferConfig = value == 0 ? LoggerSamplingConfig.UseRingBuffer.StopSamplingWhenMemoryCardFull : LoggerSamplingConfig.UseRingBuffer.KeepOnSamplingEvenIfMemoryCardFull;
                }
                else if (valueType == GeneralValueTypes.Integer)
                {
                    int value = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    // 32-bit values are cast to uint, so a negative value such as -1 becomes
                    // 4294967295.
                    if (item == SampleParamItems.SamplingPeriod) samplingCfg.SamplingPeriod = (uint)value;
                    else if (item == SampleParamItems.SamplingDotsMax) samplingCfg.SamplingDotCount = (uint)value;
                    else if (item == SampleParamItems.TriggeredSamplingRegister) samplingCfg.TriggeredSamplingRegister = (uint)value;
                }
                else if (valueType == GeneralValueTypes.LongInteger || valueType == GeneralValueTypes.Real || valueType == GeneralValueTypes.LongReal)
                {
                    //Not supported item. 
                }
            }
            return samplingCfg;
        }

        //Act = 0x000D
        public byte[] GenFunc42xxAct000DReqPacket(LoggerRecordType recordType, ushort registerIndex)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU    
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x000D));
            // The data is two 16-bit words, record type then register index, hence the count of 4.
            // The two parsers below read different payloads after the same header.
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0004));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)recordType));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)registerIndex));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Decodes one batch of register values for action 0x000D and returns how many it holds.
        /// After the header come the signed 16-bit remainRecordCount, the value count and a 16-bit
        /// data type. The type argument, not that field, chooses the decoding and which single ref
        /// array is replaced. Bits are packed in one 32-bit word; Word is 16 bits; DWord and Real
        /// are 32; LWord and LReal are 64.
        /// </summary>
        public int ParseFunc42xxAct000DResp(byte[] resp, RegisterDataTypes type
            , ref bool[] bitRecords, ref short[] wordRecords, ref int[] dwordRecords
            , ref long[] lwordRecords, ref float[] realRecords, ref double[] lrealRecords
            , ref int remainRecordCount)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);

            //Get parameters
            remainRecordCount = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort dataDotCount = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            // Read so that the values which follow start at the right offset.
            RegisterDataTypes uploadedDataType = (RegisterDataTypes)IPAddress.NetworkToHostOrder(reader.ReadInt16());

            // Same packing as action 0x0005: a single 32-bit word in which bit i is record i.
            if (type == RegisterDataTypes.Type_Bit)
            {
                bitRecords = new bool[dataDotCount];
                uint bitData = (uint)IPAddress.NetworkToHostOrder(reader.ReadInt32());
                for (int i = 0; i < dataDotCount; i++)
                {
                    uint mask = (uint)Math.Pow(2, i);
                    bitRecords[i] = (bitData & mask) == mask;
                }
            }
            else if (type == RegisterDataTypes.Type_Word)
            {
                // Word values are 16 bits here and read as signed shorts, so 0xFFFF becomes -1.
                wordRecords = new short[dataDotCount];
                for (int i = 0; i < dataDotCount; i++)
                {
                    wordRecords[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                }
            }
            else if (type == RegisterDataTypes.Type_DWord)
            {
                dwordRecords = new int[dataDotCount];
                for (int i = 0; i < dataDotCount; i++)
                {
                    dwordRecords[i] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                }
            }
            else if (type == RegisterDataTypes.Type_Real)
            {
                realRecords = new float[dataDotCount];
                for (int i = 0; i < dataDotCount; i++)
                {
                    // The 32 bits are reinterpreted as an IEEE single, as in action 0x0005. For
                    // example, 0x3F800000 gives 1.0f.
                    realRecords[i] = BitConverter.ToSingle(BitConverter.GetBytes(IPAddress.NetworkToHostOrder(reader.ReadInt32())), 0);
                }
            }
            else if (type == RegisterDataTypes.Type_LWord)
            {
                lwordRecords = new long[dataDotCount];
                for (int i = 0; i < dataDotCount; i++)
                {
                    lwordRecords[i] = IPAddress.NetworkToHostOrder(reader.ReadInt64());
                }
            }
            else if (type == RegisterDataTypes.Type_LReal)
            {
                lrealRecords = new double[dataDotCount];
                for (int i = 0; i < dataDotCount; i++)
                {
                    // Int64BitsToDouble reinterprets the 64 bits as an IEEE double instead of
                    // converting the integer value. For example, 0x3FF0000000000000 gives 1.0.
                    lrealRecords[i] = BitConverter.Int64BitsToDouble(IPAddress.NetworkToHostOrder(reader.ReadInt64()));
                }
            }
            return dataDotCount;
        }

        /// <summary>
        /// Decodes an action 0x000D reply whose values are timestamps. After the same header and
        /// the remainRecordCount, count and type words, each value is a 64-bit timestamp packed as
        /// in action 0x0006. An out-of-range field makes DateTime throw partway through, which
        /// leaves timeRecords unchanged although remainRecordCount is already set.
        /// </summary>
        public int ParseFunc42xxAct000DResp_GetTriggeredSamplingTime(byte[] resp, ref DateTime[] timeRecords, ref int remainRecordCount)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            ushort functionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);

            //Get parameters
            remainRecordCount = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            ushort dataDotCount = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            RegisterDataTypes uploadedDataType = (RegisterDataTypes)IPAddress.NetworkToHostOrder(reader.ReadInt16());

            // Values are collected in a list and copied into timeRecords only after every
            // timestamp has converted, so a count of 0 gives an empty array.
            List<DateTime> timeArray = new List<DateTime>();
            for (int i = 0; i < dataDotCount; i++)
            {
                long value = IPAddress.NetworkToHostOrder(reader.ReadInt64());
                ushort year = (ushort)((value >> 48));
                ushort monthDay = (ushort)((value >> 32) & 0xFFFF);
                ushort hourMin = (ushort)((value >> 16) & 0xFFFF);
                ushort secMillis = (ushort)((value) & 0xFFFF);

                DateTime dt = new DateTime(year, monthDay / 100, monthDay % 100, hourMin / 100, hourMin % 100, secMillis / 100);
                timeArray.Add(dt);
            }
            timeRecords = timeArray.ToArray();
            return dataDotCount;
        }

        //Act = 0x000E
        public byte[] GenFunc42xxAct000EReqPacket()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            ////Request frame format
            ////--Header
            writer.Write((byte)0x01);
            writer.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));

            ////--PDU
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x000E));
            writer.Write(IPAddress.HostToNetworkOrder((Int16)0x0000));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Decodes the reply to action 0x000E: a 16-bit entry count, then for each entry a 16-bit
        /// data type and a value whose width follows that type. Each value is stored sign-extended
        /// in a long together with its type. Real and LReal keep their raw bit patterns and are not
        /// converted to floating point.
        /// </summary>
        public void ParseFunc42xxAct000EResp(byte[] resp, ref RegisterValue[] values)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            ushort connChkCode = 0;  //for ChkCommgrTwoBytes

            if (needToChkCommgrTwoBytes == true) //Bit1=ON , 2 bytes, need to check.
            {
                connChkCode = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }

            byte slaveID = reader.ReadByte();
            // HostToNetworkOrder performs the same byte swap as NetworkToHostOrder, so these
            // fields are decoded big-endian as in the other parsers.
            ushort functionCode = (ushort)IPAddress.HostToNetworkOrder(reader.ReadInt16());
            ushort actType = (ushort)IPAddress.HostToNetworkOrder(reader.ReadInt16());
            ushort exceptionCode = (ushort)IPAddress.HostToNetworkOrder(reader.ReadInt16());
            LoggerRespErrorHandling(connChkCode, slaveID, functionCode, actType);

            // A count that reads as a negative short makes the array allocation below throw
            // OverflowException; 0 gives an empty array.
            short dataDotCount = IPAddress.HostToNetworkOrder(reader.ReadInt16());
            values = new RegisterValue[dataDotCount];
            for (int i = 0; i < values.Length; i++)
            {
                RegisterDataTypes datatype = (RegisterDataTypes)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                long value = 0;
                // Bit and Word values take 2 bytes, DWord and Real take 4, and LWord and LReal
                // take 8. Any other type reads no value bytes and stores 0.
                if (datatype == RegisterDataTypes.Type_Bit || datatype == RegisterDataTypes.Type_Word)
                {
                    value = IPAddress.HostToNetworkOrder(reader.ReadInt16());
                }
                else if (datatype == RegisterDataTypes.Type_DWord || datatype == RegisterDataTypes.Type_Real)
                {
                    value = IPAddress.HostToNetworkOrder(reader.ReadInt32());
                }
                else if (datatype == RegisterDataTypes.Type_LWord || datatype == RegisterDataTypes.Type_LReal)
                {
                    value = IPAddress.HostToNetworkOrder(reader.ReadInt64());
                }
                values[i] = new RegisterValue { Type = datatype, Value = value };
            }
        }
        #endregion

        /// <summary>
        /// Holds the logger capabilities decoded by ParseFunc42xxAct0008Resp. Each value has a
        /// paired flag that only its setter raises, so the flag shows whether the device reported
        /// that item. Nothing here clears a flag once it is set.
        /// </summary>
        public class ParamTableDef
        {
            private short maxDeviceCnt; private bool maxDeviceCnt_IsSupported;
            private int totalRecordDotCnt; private bool totalRecordDotCnt_IsSupported;
            private bool supportTriggeredSampling; private bool supportTriggeredSampling_IsSupported;
            private bool support64BitDataType; private bool support64BitDataTypeIsSupported;

            public bool MaxDeviceCnt_IsSupported { get { return maxDeviceCnt_IsSupported; } }
            public short MaxDeviceCnt
            {
                get { return maxDeviceCnt; }
                set
                {
                    maxDeviceCnt = value;
                    maxDeviceCnt_IsSupported = true;
                }
            }

            public bool TotalRecordDotCnt_IsSupported { get { return totalRecordDotCnt_IsSupported; } }
            public int TotalRecordDotCnt
            {
                get { return totalRecordDotCnt; }
                set
                {
                    totalRecordDotCnt = value;
                    totalRecordDotCnt_IsSupported = true;
                }
            }

            public bool SupportTriggeredSampling_IsSupported { get { return supportTriggeredSampling_IsSupported; } }
            public bool SupportTriggeredSampling
            {
                get { return supportTriggeredSampling; }
                set
                {
                    supportTriggeredSampling = value;
                    supportTriggeredSampling_IsSupported = true;
                }
            }

            public bool Support64BitDataType_IsSupported { get { return support64BitDataTypeIsSupported; } }
            public bool Support64BitDataType
            {
                get { return support64BitDataType; }
                set
                {
                    support64BitDataType = value;
                    support64BitDataTypeIsSupported = true;
                }
            }

            public ParamTableDef() { }

            /// <summary>
            /// Returns the value type each item is expected to arrive with, matching what
            /// ParseFunc42xxAct0008Resp stores. That is ShortInteger for the device count and both
            /// support flags, Integer for the record dot count, and None for any other item.
            /// </summary>
            public GeneralValueTypes GetValueType(ParamTableItems item)
            {
                GeneralValueTypes ret = GeneralValueTypes.None;
                if (item == ParamTableItems.Get_MaxDeviceCnt) ret = GeneralValueTypes.ShortInteger;
                else if (item == ParamTableItems.Get_TotalRecordDotCnt) ret = GeneralValueTypes.Integer;
                else if (item == ParamTableItems.Get_SupportTriggeredSampling) ret = GeneralValueTypes.ShortInteger;
                else if (item == ParamTableItems.Get_Support64BitDataType) ret = GeneralValueTypes.ShortInteger;
                return ret;
            }

            /// <summary>
            /// True when at least one item was reported; false for a new instance or for a reply
            /// that set nothing.
            /// </summary>
            public bool IsSupported()
            {
                return MaxDeviceCnt_IsSupported
                    || TotalRecordDotCnt_IsSupported
                    || SupportTriggeredSampling_IsSupported
                    || Support64BitDataType_IsSupported;
            }
        }

        /// <summary>
        /// Sampling settings that actions 0x0002 and 0x000A send and that the parsers for actions
        /// 0x0004 and 0x000C fill in.
        /// </summary>
        public class LoggerSamplingConfig
        {
            /// <summary>
            /// Declared without explicit values, so StopSamplingWhenMemoryCardFull is 0 and
            /// KeepOnSamplingEvenIfMemoryCardFull is 1. These are the numbers the requests send as
            /// the ring buffer setting.
            /// </summary>
            public enum UseRingBuffer
            {
                StopSamplingWhenMemoryCardFull,
                KeepOnSamplingEvenIfMemoryCardFull,
            }

            private uint samplingPeriod;
            private uint samplingDotCount;
            private uint triggeredSamplingRegister;
            public uint SamplingPeriod
            {
                get { return samplingPeriod; }
                set { samplingPeriod = value; }
            }
            public uint SamplingDotCount
            {
                get { return samplingDotCount; }
                set { samplingDotCount = value; }
            }
            /// <summary>
            /// A new instance starts with KeepOnSamplingEvenIfMemoryCardFull, while the numeric
            /// settings start at 0.
            /// </summary>
            private UseRingBuffer ringBufferConfig = UseRingBuffer.KeepOnSamplingEvenIfMemoryCardFull;
            public UseRingBuffer RingBufferConfig
            {
                get { return ringBufferConfig; }
                set { ringBufferConfig = value; }
            }
            public uint TriggeredSamplingRegister
            {
                get { return triggeredSamplingRegister; }
                set { triggeredSamplingRegister = value; }
            }
            /// <summary>
            /// Returns 0 when the settings match and -1 otherwise, never 1, so it works as an
            /// equality test rather than an ordering. A null argument compares as different.
            /// </summary>
            public int CompareTo(LoggerSamplingConfig config)
            {
                if (config == null) return -1;
                bool isSame = (SamplingPeriod == config.SamplingPeriod)
                    && (SamplingDotCount == config.SamplingDotCount)
                    && (RingBufferConfig == config.RingBufferConfig);

                // The trigger register only counts when SamplingPeriod is 0. Example: period 0,
                // 100 dots, the same ring setting and registers 5 and 6 give -1, while period 10
                // with the same pair gives 0.
                if (isSame && SamplingPeriod == 0 && TriggeredSamplingRegister != config.TriggeredSamplingRegister) isSame = false;
                if (!isSame) return -1;
                return 0;
            }
        }

        /// <summary>
        /// Written as the first data word of the action 0x000D request, with the values 0 and 1
        /// sent as they stand.
        /// </summary>
        public enum LoggerRecordType { GetRegisterValue = 0, GetTimeOfTriggeredSampling = 1 };
    }
}
