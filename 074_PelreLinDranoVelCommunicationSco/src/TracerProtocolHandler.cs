/*
 * Builds request packets and parses response packets for the data tracer sub-commands carried
 * under function code 0x42A1, with one Gen/Parse pair for each action code from 0x8000 to 0x800E.
 * Each request starts with the station byte, the function code, the action code and a record
 * length, then a payload specific to the action. Multi-byte fields are swapped with
 * IPAddress.HostToNetworkOrder before BinaryWriter writes them, which puts them on the wire
 * big-endian on a little-endian host. Each parser reads an optional two-byte check code, the slave
 * id, the function code, the action or exception code and the record length, then calls
 * TracerRespErrorHandling, which throws ScopeApException before any payload is read. Payloads are
 * either fixed layouts or item tables of (item code, value type, value) entries, where the width
 * of each value follows its type code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.ScopeProtocol.Tracer;

namespace PelreLin.DranoVel.Communication.ScopeProtocol
{
    /// <summary>
    /// 與數據追蹤器功能相關的封包格式是透過filter 0x42xx下的子function code來傳遞
    /// </summary>
    public partial class TracerProtocolHandler
    {
        /// <summary>
        /// Written as the second field of every request, and compared by TracerRespErrorHandling
        /// once the negative-response bit 0x8000 has been removed from a reply's function code.
        /// </summary>
        const UInt16 FunctionCode = 0x42A1;

        #region 專屬於數據追蹤器功能使用的exception code
        /// <summary>
        ///[Case 2, 3, 5, 7] Register specific by Register index is illegal/unsupported to be set/read.
        ///寄存器索引號所指定的寄存器, 該寄存器不支援此功能
        /// </summary>
        const UInt16 ExcpCode_DownloadConf_IllegalRegister = 0x7201;

        /// <summary>
        /// [Case 2, 3, 5, 7] A sampling register's data is over 8 bytes size or the record data to be downloaded is over 1480 bytes suze.
        /// 取樣寄存器的資料長度不能大於8個bytes
        /// [Case 5] Just for Func_Code 0x42A1_Act_Code 0x8005 only, 取樣結果資料長度超過封包長度限制(1480 bytes)
        /// </summary>
        const UInt16 ExcpCode_DownloadConf_IncorrectByteLength = 0x7405;

        /// <summary>
        /// [Case 2] The sampling configuration function only supports for max N sampling registers, where N can be obtained by Cmd_Act Get Parameter Table Definition(code 0x8008).
        /// 取樣裝置的數目超過上限值
        /// </summary>
        const UInt16 ExcpCode_DownloadConf_DeviceCountOutRange = 0x8203;

        /// <summary>
        /// [Case 2] An error stopping issue will occur while data tracer is running.
        /// 取樣仍在進行上, 因此不能重複啟動, 直到更改參數或停止取樣後再進行
        /// </summary>
        const UInt16 ExcpCode_DownloadConf_LoggerIsRunning = 0x8A02;

        /// <summary>
        /// [Case 2] The sampling period is out of the allowed range for your PLC(AH500:1~8000; AS300:1~32767, AR:1 ~ 65535.)
        /// 取樣週期所定義的數值, 超出PLC所能允許的範圍
        /// </summary>
        const UInt16 ExcpCode_DownloadConf_SamplePeriodOutRange = 0x8A03;

        /// <summary>
        /// [Case 3] Sampling parameters, to set, are not defined yet.
        /// 尚未定義取樣參數
        /// </summary>
        const UInt16 ExcpCode_UploadConf_NoDeviceOrSampleParamsDefined = 0x8A01;

        /// <summary>
        /// [Case 5] Register specific by Register index is out of defined range.
        /// 寄存器索引號所指定的寄存器, 超出可索引的範圍
        /// </summary>
        const UInt16 ExcpCode_UploadRecord_SpecificRegiserOutRange = 0x8A06;

        /// <summary>
        /// 傳輸封包中action type code或記錄長度不合規則。
        /// </summary>
        const UInt16 ExcpCode_Common_InvalidDataTypeOrActType = 0x8209;

        /// <summary>
        /// [Case A] Trigger point is out of defined range.
        /// 指定的觸發點超出可允許的數據取樣數 (最大可允許數可透過Cmd_Act Get Parameter Table Definition功能)
        /// </summary>
        const UInt16 ExcpCode_TriggConf_TriggPosOutRange = 0x8A07;

        /// <summary>
        /// [Case A] Trigger type code is illegal
        /// 觸發條件類型在循環模式下, 不能使用(Type_Bit)
        /// </summary>
        const UInt16 ExcpCode_TriggConf_TriggTypeOutRange = 0x8A08;

        /// <summary>
        /// [Case A] Trigger mode code is undefined.
        /// 不支援的觸發模式(可允許為Single_shot mode與Cycle mode)
        /// </summary>
        const UInt16 ExcpCode_TriggConf_TriggModeOutRange = 0x8A09;

        /// <summary>
        /// [Case A] Trigger value(s) is/are legal. Each Trigger type code refers to the number of trigger value as described in Cononly P.178 Table 4.9.
        /// 觸發數值是合法的, 每一種觸發類型引用的觸發數量如同文件中Table 4.9所定義。
        /// </summary>
        const UInt16 ExcpCode_TriggConf_InvalidTriggValue = 0x8A0A;


        #endregion

        /// <summary>
        /// Written as the first byte of every request packet built here.
        /// </summary>
        Byte stationNumber;
        /// <summary>
        /// When true, every parser first consumes a leading 16-bit word and passes it to
        /// TracerRespErrorHandling as the connection check code. When false it stays 0, so that
        /// check never fires. Request packets never contain this word.
        /// </summary>
        Boolean needToChkCommgrTwoBytes;

        #region public method ...
        /// <summary>
        /// 解析TracerProtoclHandler, 代表內含已知的且需要使用的通訊層
        /// </summary>
        /// <param name="stationNumber">PLC通訊位址</param>
        /// <param name="needToChkCommgrTwoBytes">是否需要先解析通訊起始的 0x4321</param>
        public TracerProtocolHandler(Byte stationNumber, Boolean needToChkCommgrTwoBytes, GetTracerMsgHandler getMsgHandler)
        {
            // GetTracerMsg is reached through the ScopeApException type, so it is static. Removing
            // the tracer delegates before adding getMsgHandler keeps handlers from piling up when
            // several handlers are constructed over time.
            this.stationNumber = stationNumber;
            this.needToChkCommgrTwoBytes = needToChkCommgrTwoBytes;

            //Remove all tracker delegates from exception event "GetTracerMsg"
            ScopeApException.RemoveAllTracerDelegates();

            //Add a new tracker delegate to exception event "GetTracerMsg"
            ScopeApException.GetTracerMsg += getMsgHandler;
        }

        /// <summary>
        /// 將一個buffer內的數值, 根據生成寫入函式的輸入參數(已轉換為16進位的陣列)內文, 以BinaryWriter的寫入法則, 將bytes內的數值寫入BinaryWriter內
        /// </summary>
        /// <param name="valueInBytes">已經轉換為16進位制緩衝區, 並將最低/左端為索引位置0</param>
        /// <param name="valueType">要寫入的值型別</param>
        /// <param name="writer">欲對緩衝區, 操作的 BinaryWriter </param>
        void BinaryWriterHelper(Byte[] valueInBytes, GeneralValueTypes valueType, BinaryWriter writer)
        {
            // Reads valueInBytes from index 0 in host order with BitConverter, swaps the result to
            // network order and writes it. For example, ShortInteger bytes {0x34, 0x12} on a
            // little-endian host give 0x1234, which reaches the stream as 0x12, 0x34. Real takes
            // the Int32 path and LongReal the Int64 path, so a float's bit pattern is carried
            // unchanged rather than converted. The array needs at least 2, 4 or 8 bytes, or
            // BitConverter throws. Any other value type, such as None, writes nothing.
            if (valueType == GeneralValueTypes.ShortInteger)
            {
				//No need to worry about byte endian, C# will deal it.
                writer.Write(IPAddress.HostToNetworkOrder(BitConverter.ToInt16(valueInBytes, 0)));
            }
            else if (valueType == GeneralValueTypes.Integer || valueType == GeneralValueTypes.Real)
            {
				//No need to worry about byte endian, C# will deal it.
               writer.Write(IPAddress.HostToNetworkOrder(BitConverter.ToInt32(valueInBytes, 0)));
            }
            else if (valueType == GeneralValueTypes.LongInteger || valueType == GeneralValueTypes.LongReal)
            {
				//No need to worry about byte endian, C# will deal it.
               writer.Write(IPAddress.HostToNetworkOrder(BitConverter.ToInt64(valueInBytes, 0)));
            }
            else
            {
                // for now, there is no other general value type!
            }
        }

        /// <summary>
        /// Turns a response header into an exception or lets it pass. A check code of 0x8000 or
        /// more counts as a connection failure. A function code above 0xC200 counts as a negative
        /// response: subtracting 0x8000 turns 0xC2A1 into 0x42A1, which matches FunctionCode, and
        /// the exception code is then mapped to a message key. A function code of 0xC200 or lower
        /// with a small check code returns normally, so parsing continues.
        /// </summary>
        void TracerRespErrorHandling(UInt16 connChkCode, Byte slaveID, UInt16 functionCode, UInt16 actTypeOrExceptionCode)
        {
            if (connChkCode >= 0x8000)
            {// Task can't be already finished, or host cannot receive packet from PLC
                throw new DranoVel.Communication.ScopeProtocol.ScopeApException(ScopeDTracerLangMsgKey.Msg_Connection_Error);

            }
            else if (functionCode > 0xC200)
            {
                //檢查 Negative response bit
                UInt16 negativeResponseClearedfuncCode = (UInt16)(functionCode - 0x8000);
                // A negative response for any function other than the tracer one throws through
                // the default case, with the stripped code formatted in hex.
                switch (negativeResponseClearedfuncCode)
                {
                    case TracerProtocolHandler.FunctionCode:
                        // Exception codes missing from the switch keep this default key, so a
                        // negative tracer response throws even when its code is unknown.
                        ScopeDTracerLangMsgKey errCode = ScopeDTracerLangMsgKey.Msg_CannotCheckBitCondition;
                        switch (actTypeOrExceptionCode)
                        {
                            case TracerProtocolHandler.ExcpCode_DownloadConf_IllegalRegister:
                                errCode = ScopeDTracerLangMsgKey.Msg_DownloadConf_IllegalRegister;
                                break;
                            case TracerProtocolHandler.ExcpCode_DownloadConf_IncorrectByteLength:
                                errCode = ScopeDTracerLangMsgKey.Msg_DownloadConf_IncorrectByteLength;
                                break;
                            case TracerProtocolHandler.ExcpCode_DownloadConf_DeviceCountOutRange:
                                errCode = ScopeDTracerLangMsgKey.Msg_MaxMonitorDeviceNum;
                                break;
                            case TracerProtocolHandler.ExcpCode_DownloadConf_LoggerIsRunning:
                                errCode = ScopeDTracerLangMsgKey.Msg_DownloadConf_LoggerIsRunning;
                                break;
                            case TracerProtocolHandler.ExcpCode_DownloadConf_SamplePeriodOutRange:
                                errCode = ScopeDTracerLangMsgKey.Msg_DownloadConf_SamplePeriodOutRange;
                                break;
                            case TracerProtocolHandler.ExcpCode_TriggConf_TriggPosOutRange:
                                errCode = ScopeDTracerLangMsgKey.Msg_TriggConf_TriggPosOutRange;
                                break;
                            case TracerProtocolHandler.ExcpCode_TriggConf_TriggTypeOutRange:
                                errCode = ScopeDTracerLangMsgKey.Msg_TriggConf_TriggTypeOutRange;
                                break;
                            case TracerProtocolHandler.ExcpCode_UploadConf_NoDeviceOrSampleParamsDefined:
                                errCode = ScopeDTracerLangMsgKey.Msg_UploadConf_NoDeviceOrSampleParamsDefined;
                                break;
                            case TracerProtocolHandler.ExcpCode_UploadRecord_SpecificRegiserOutRange:
                                errCode = ScopeDTracerLangMsgKey.Msg_UploadRecord_SpecificRegiserOutRange;
                                break;
                            case TracerProtocolHandler.ExcpCode_Common_InvalidDataTypeOrActType:
                                errCode = ScopeDTracerLangMsgKey.Msg_Common_InvalidDataTypeOrActType;
                                break;
                            case TracerProtocolHandler.ExcpCode_TriggConf_TriggModeOutRange:
                                errCode = ScopeDTracerLangMsgKey.Msg_TriggConf_TriggModeOutRange;
                                break;
                            case TracerProtocolHandler.ExcpCode_TriggConf_InvalidTriggValue:
                                errCode = ScopeDTracerLangMsgKey.Msg_TriggConf_InvalidTriggValue;
                                break;
                            default:
                                break;
                        }
                        // The throw ends the outer case, which is why no break follows it.
                        throw new DranoVel.Communication.ScopeProtocol.ScopeApException(errCode);
                    default:
                        throw new DranoVel.Communication.ScopeProtocol.ScopeApException("Not Recognized function code = {0}", String.Format("{0:X}", negativeResponseClearedfuncCode) );
                }
            }
        }




        /// <summary>
		///	<para>Generate a 'Tracer Protocol Action Code' Request Packet, which is used to set a data tracer's state to 'Stop', 'Run' or 'Step',
        /// according to the setting of the given parameter.</para>
		/// <para>並且依據輸入參數內容, 生成一個"含有指定通訊站號", 且指定設定資料追蹤器狀態的資料, 這個狀態包含'Stop', 'Run', 'Step'.</para>
        /// </summary>
        /// <param name="action">dat tracer's action, represented by ActionOrState enumration</param>
        /// <returns>Tracer Protocol Download Sampling Conifg Request Packet, in Bytes type</returns>
        public Byte[] GenFunc42xxAct8000ReqPacket(Tracer.ActionOrState action)
        {
            // Payload is a single 16-bit action value, so the record length is 2 and the packet is
            // 9 bytes: station (1), function (2), action code (2), length (2) and the state (2).
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x8000;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)2));
            // The enum value is narrowed to Int16, so only its low 16 bits reach the PLC.
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)action));
            return memoryStream.ToArray();
        }

        public Tracer.ActionOrState ParseFunc42xxAct8000Resp(byte[] resp)
        {
            // Header reads must follow the request layout exactly. The optional check code comes
            // first, and the slave id is a single byte. The record length is read only to step
            // past it.
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
             UInt16 connChkCode = 0;
             if (this.needToChkCommgrTwoBytes)
             {
                 connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
             }
            byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            // Error checking runs after the header and before the payload, so a negative reply
            // throws before its shorter body is read.
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);
            // The returned state is cast straight to ActionOrState without checking it, so an
            // unknown number comes back as an undefined enum value.
            UInt16 action = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            return (Tracer.ActionOrState)action;
        }
        /// <summary>
		///	<para>Generate a 'Tracer Protocol Download Device Set' Request Packet, and will affect all r/w of devices
        /// to give for a response for Func 0x4XXX Dev_Get, if tracer is running as according to the given parameter.</para>
		/// <para>並且依據輸入參數內容, 生成一個"含有指定通訊站號", 且用來啟用/釋放以bit/word/real型態以示意下達所監視的device, 並讓所有下達的監視資料都可以成為功能碼 0x42xx中次指令代號為0x8003時, 方便來得到來自PLC的發送資料.</para>
        /// </summary>
        /// <param name="bitDevices">UInt32 Array for 4-bytes bit type device addresses</param>
        /// <param name="wordDevices">UInt32 Array for 4-bytes word type device addresses</param>
        /// <param name="realDevices">UInt32 Array for 4-bytes real type device addresses</param>
        /// <returns>Tracer Protocol Download Sampling Conifg Request Packet, in Bytes type</returns>
        public Byte[] GenFunc42xxAct8001ReqPacket(UInt32[] bitDevices, UInt32[] wordDevices, UInt32[] realDevices)
        {
            // A null list is treated as an empty one, so the packet still carries a zero count for
            // that group.
            if (bitDevices == null) bitDevices = new UInt32[0];
            if (wordDevices == null) wordDevices = new UInt32[0];
            if (realDevices == null) realDevices = new UInt32[0];

            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x8001;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));

            // Six bytes cover the three 16-bit group counts, plus four bytes for each address.
            // With 2 bit, 1 word and 0 real devices this gives 6 + 4 * 3 = 18. The result is cast
            // to Int16, so more than 8190 devices in total wraps the length.
            Int16 recordLen = (Int16)(6 + (4 * (bitDevices.Length + wordDevices.Length + realDevices.Length)));
            binaryWriter.Write(IPAddress.HostToNetworkOrder(recordLen));

            // Each group is written as its count followed by its addresses. Order matters: bit,
            // then word, then real, matching what ParseFunc42xxAct8003Resp reads back.
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)bitDevices.Length));
            foreach (UInt32 device in bitDevices){
                // The UInt32 address is reinterpreted as Int32 so HostToNetworkOrder can swap it;
                // the bit pattern is unchanged.
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int32)device));
            }
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)wordDevices.Length));
            foreach (UInt32 device in wordDevices){
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int32)device));
            }
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)realDevices.Length));
            foreach (UInt32 device in realDevices){
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int32)device));
            }
            return memoryStream.ToArray();
        }


        /// <summary>
        /// A reply to 0x8001 carries no payload that is used here; the method only raises an
        /// exception for a failed or negative reply.
        /// </summary>
        public void ParseFunc42xxAct8001Resp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);
        }

        /// <summary>
		///	<para>Generate a 'Tracer Protocol Download Sampling Conifg' Request Packet, which is used to dowload set parameters to PLC CPU
        /// to determine the sampling configurations.</para>
		/// <para>並且依據輸入參數內容, 生成一個"含有指定通訊站號", 且用來下達所取樣的裝置的設定並告知PLC CPU, 以便透過LOG相關功能碼來監看數值.</para>
        /// </summary>
        /// <returns>Tracer Protocol Download Sampling Conifg Request Packet, in Bytes type</returns>
        public Byte[] GenFunc42xxAct8002ReqPacket(TracerSamplingConfig samplingConfig)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x8002;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));
            // The fixed 16 bytes are trigger position (2), sampling period (2), register index
            // (2), the condition word (2) and two 4-byte comparison values. The Bit type sends its
            // comparison values too.
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)16));
            // TriggerPosition is cut to 16 bits here, while the 0x800A item table sends it as a
            // 4-byte Integer.
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)samplingConfig.TriggerPosition));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)samplingConfig.SamplingPeriod));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)samplingConfig.RegisterIndex));

            // The condition word puts the register data type code in the high byte and the
            // comparison operator or bit condition in the low byte. For example, a type code of 1
            // with a low byte of 4 gives 0x0104. ParseFunc42xxAct8004Resp splits the word the same
            // way.
            RegisterDataTypes regType = samplingConfig.TriggerCondition.HighByte;
            Int16 int16 = (Int16)(((Int16)regType << 8) | samplingConfig.TriggerCondition.LowByte);
            binaryWriter.Write(IPAddress.HostToNetworkOrder(int16)); 

            // These defaults apply to every type except Real, the Bit type included. The Word and
            // DWord branch below produces the same bytes again.
            byte[] Word1Bin = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word1);
            byte[] Word2Bin = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word2);
            if (regType == RegisterDataTypes.Type_Word ||
                regType == RegisterDataTypes.Type_DWord)
            {
                Word1Bin = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word1);
                Word2Bin = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word2);
            }
            else if (regType == RegisterDataTypes.Type_Real)
            {
                // For Real, the Single's IEEE bit pattern is sent in the 4-byte slot, not its
                // value converted to an integer.
                Word1Bin = BitConverter.GetBytes((Single)samplingConfig.TriggerCondition.Word1);
                Word2Bin = BitConverter.GetBytes((Single)samplingConfig.TriggerCondition.Word2);
            }
            // The host-order bytes are read back as an Int32 and swapped, so each comparison value
            // lands big-endian in its 4-byte slot whatever type filled it.
            binaryWriter.Write(IPAddress.HostToNetworkOrder(BitConverter.ToInt32(Word1Bin, 0)));
            binaryWriter.Write(IPAddress.HostToNetworkOrder(BitConverter.ToInt32(Word2Bin, 0)));

            return memoryStream.ToArray();
        }

        public void ParseFunc42xxAct8002Resp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);
        }


        /// <summary>
		///	<para>Generate a 'Tracer Protocol Upload Device Set Request Packet', which is used to dowload to obtain the devices distributed in PLC CPU
        /// for sampling registers and defined already.</para>
		/// <para>並且依據輸入參數內容, 生成一個"含有指定通訊站號", 且用來上傳PLC CPU中關於提供取樣的裝置的設定數值，以及告知成功與否的資料取得Req封包.</para>
        /// </summary>
        /// <returns>Tracer Protocol Upload Device Set Request Packet, in Bytes type</returns>
        public Byte[] GenFunc42xxAct8003ReqPacket()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x8003;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));
            // Query actions 0x8003, 0x8004, 0x8006, 0x8007, 0x800B and 0x800E send no payload, so
            // their record length is 0.
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)0));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// The three ref arrays are always replaced, with an empty array when a count is 0. The
        /// layout mirrors the 0x8001 request: a 16-bit count and 4-byte addresses for bit, then
        /// word, then real devices.
        /// </summary>
        public void ParseFunc42xxAct8003Resp(byte[] resp, ref UInt32[] bitDevices, ref UInt32[] wordDevices, ref UInt32[] realDevices)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);

            // parse ...
            UInt16 bitDevNum = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            // The count is read as Int16 and cast to UInt16, so 0xFFFF becomes 65535 rather than
            // -1, and the array is sized from that.
            bitDevices = new UInt32[bitDevNum];
            for (int indx = 0; indx < bitDevNum; ++indx)
            {
                bitDevices[indx] = (UInt32)IPAddress.NetworkToHostOrder(reader.ReadInt32());
            }

            UInt16 wordDevNum = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            wordDevices = new UInt32[wordDevNum];
            for (int indx = 0; indx < wordDevNum; ++indx)
            {
                wordDevices[indx] = (UInt32)IPAddress.NetworkToHostOrder(reader.ReadInt32());
            }

            UInt16 realDevNum = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            realDevices = new UInt32[realDevNum];
            for (int indx = 0; indx < realDevNum; ++indx)
            {
                realDevices[indx] = (UInt32)IPAddress.NetworkToHostOrder(reader.ReadInt32());
            }
        }

        /// <summary>
		///	<para>Generate a 'Tracer Protocol Upload Sampling Conifg' Request Packet, which is used to dowload to obtainid definition i.e.
        /// the current parameters of sampling settings in PLC CPU. </para>
		/// <para>並且依據輸入參數內容, 生成一個"含有指定通訊站號", 且用來下達以獲得在PLC CPU內紀錄者, 目前資料取樣裝置設定的請求資料.</para>
        /// </summary>
        /// <returns>Tracer Protocol Upload Sampling Conifg Request Packet, in Bytes type</returns>
        public Byte[] GenFunc42xxAct8004ReqPacket()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x8004;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)0));
            return memoryStream.ToArray();
        }

        public TracerSamplingConfig ParseFunc42xxAct8004Resp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);

            // parse ...
            TracerSamplingConfig tracerCfg = new TracerSamplingConfig();
            // Fixed layout, same as the 0x8002 request: trigger position, sampling period and
            // register index as 16-bit values, then the condition word.
            tracerCfg.TriggerPosition = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            tracerCfg.SamplingPeriod = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            tracerCfg.RegisterIndex = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());

            UInt16 regType_CompareOp = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            // The high byte of the condition word is the register data type and the low byte is
            // the bit condition or comparison operator. For example, 0x0104 gives type code 1 and
            // low byte 4.
            RegisterDataTypes regDataType = (RegisterDataTypes)(regType_CompareOp >> 8);
            // For the Bit type the two 4-byte comparison values are not read, so nothing after the
            // condition word is consumed.
            if (regDataType == RegisterDataTypes.Type_Bit)
            {
                TracerTriggerCondition.BitTypeCondition bitCond = (TracerTriggerCondition.BitTypeCondition)(regType_CompareOp & 0xff);
                tracerCfg.TriggerCondition.SetBitTypeCondition(bitCond);
            }
            else
            {
                TracerTriggerCondition.NumericCompareOp compareOp = (TracerTriggerCondition.NumericCompareOp)(regType_CompareOp & 0xff);
                Double cmpValue1 = (Double)0.0;
                Double cmpValue2 = (Double)0.0;
                // Both values are read as 32-bit fields, then turned back into host-order bytes so
                // they can be reinterpreted according to the register type below.
                UInt32 tmp_v1 = (UInt32)IPAddress.NetworkToHostOrder(reader.ReadInt32());
                Int32 tmp_v2 = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                Byte[] buf_v1 = BitConverter.GetBytes(tmp_v1);
                Byte[] buf_v2 = BitConverter.GetBytes(tmp_v2);

                if (regDataType == RegisterDataTypes.Type_Word)
                {
                    // For Word, only the first two host-order bytes are used, which on a
                    // little-endian host is the low half, sign-extended. For example, 0x0000FFFE
                    // gives -2.
                    cmpValue1 = BitConverter.ToInt16(buf_v1,0);
                    cmpValue2 = BitConverter.ToInt16(buf_v2,0);
                }
                else if (regDataType == RegisterDataTypes.Type_DWord)
                {
                    cmpValue1 = BitConverter.ToInt32(buf_v1, 0);
                    cmpValue2 = BitConverter.ToInt32(buf_v2, 0);
                }
                else if (regDataType == RegisterDataTypes.Type_Real)
                {
                    // For Real, the 4 bytes are reinterpreted as a Single. Any type other than
                    // Word, DWord or Real keeps both comparison values at 0.0.
                    cmpValue1 = (Double)BitConverter.ToSingle(buf_v1, 0);
                    cmpValue2 = (Double)BitConverter.ToSingle(buf_v2, 0);
                }
                tracerCfg.TriggerCondition.SetNumericTypeCondition(regDataType, compareOp, cmpValue1, cmpValue2);
            }

            return tracerCfg;
        }
        /// <summary>
		///	<para>Generate a 'Get Sampling Configuration Request Packet', which is used to download to search and get the current parameters of the sampling settings.</para>
		///	<para>生成一個"獲得取樣設定資訊功能的請求資料封包", 用來下達以獲得目前資料取樣裝置設定.</para>
        /// </summary>
        /// <returns>Tracer Protocol Upload Sampling Conifg Request Packet, in Bytes type</returns>
        public Byte[] GenFunc42xxAct8005ReqPacket(UInt16 triggeredRegisterIndex)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x8005;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)2));
            // The single payload field is the register index whose records are to be fetched. Its
            // length, 2, is written just above.
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)triggeredRegisterIndex));

            // ToArray is taken before the stream and writer are closed, so the copy is still
            // available after disposal.
            Byte[] packet = memoryStream.ToArray();

            memoryStream.Close();
            memoryStream.Dispose();
            binaryWriter.Close();
            binaryWriter.Dispose();

            return packet;
        }

        /// <summary>
        /// <para>Gets the logging results of the trigger record, when tracer in CPU is at 'STOP' state.</para>
        /// <para>獲得當CPU內的Tracer已經在'STOP'狀態時, 在taceer內保留的觸發點記錄.</para>
        /// </summary>
        /// <param name="resp"></param>
        /// <param name="type">Data Type, defined by RegisterDataTypes. </param>
        /// <param name="bitRecords">If type is Data Type Bit, otherwise left unchanged.</param>
        /// <param name="wordRecords">If type is Data Type Word or Double Word, otherwise left unchanged.</param>
        /// <param name="realRecords">If type is Data Type Real, otherwise left unchanged.</param>
        /// <param name="remainRecordCount">Rest number of logging results, which have not been downloaded yet.</param>
        /// <returns>Read number of logging results.</returns>
        public Int32 ParseFunc42xxAct8005Resp(byte[] resp, RegisterDataTypes type, ref Boolean[] bitRecords, ref Int32[] wordRecords, ref Single[] realRecords, ref Int32 remainRecordCount)
        {
            MemoryStream memStream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(memStream);

            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);

            // The remaining count comes before the number returned in this reply. A caller can
            // keep requesting until the remaining count is 0.
            remainRecordCount = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 returnNumber = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());

            // parse ...
            if (type == RegisterDataTypes.Type_Bit)
            {
                // For bits, the whole reply's records are packed into one 32-bit word, with record
                // i at bit i. For example, with a word of 0b101 and returnNumber 3 the result is
                // true, false, true.
                bitRecords = new Boolean[returnNumber];
                UInt32 record = (UInt32)IPAddress.NetworkToHostOrder(reader.ReadInt32());
                for (UInt32 indx = 0; indx < returnNumber; ++indx)
                {
                    // Math.Pow(2, i) builds the single-bit mask 1 << i, so a record is true only
                    // when its bit is set.
                    UInt32 tmp = (UInt32)Math.Pow(2.0, indx);
                    bitRecords[indx] = ((record & tmp) == tmp);
                }
            }
            else if (type == RegisterDataTypes.Type_Word || type == RegisterDataTypes.Type_DWord)
            {
                // Word and DWord records both arrive as 4-byte values and land in the same Int32
                // array.
                wordRecords = new Int32[returnNumber];
                for (UInt32 indx = 0; indx < returnNumber; ++indx)
                {
                    wordRecords[indx] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                }
            }
            else if (type == RegisterDataTypes.Type_Real)
            {
                realRecords = new Single[returnNumber];
                for (UInt32 indx = 0; indx < returnNumber; ++indx)
                {
                    // The 32-bit value is reinterpreted as IEEE single bits, not converted as a
                    // number.
                    Int32 tmpBuf = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    realRecords[indx] = BitConverter.ToSingle(BitConverter.GetBytes(tmpBuf), 0);
                }
            }
            // Disposal happens only on the normal path; an exception thrown above leaves the
            // stream and reader undisposed. Records of any other type leave every array untouched
            // and read no payload.
            memStream.Close();
            memStream.Dispose();
            reader.Close();
            reader.Dispose();
            // The return value is the number reported by the PLC, which matches the length of the
            // array that was filled.
            return returnNumber;
        }

        /// <summary>
		///	<para>Generate a 'Get Current PLC Time Request Packet',  which is used to download to search and get the current date and time in PLC.</para>
		///	<para>生成一個"獲得PLC時間功能的請求資料封包", 用來下達以獲得PLC目前系統時間資訊.</para>
        /// </summary>
        /// <returns>Tracer Protocol Upload Sampling Conifg Request Packet, in Bytes type</returns>
        public Byte[] GenFunc42xxAct8006ReqPacket()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x8006;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)0));
            return memoryStream.ToArray();
        }

        public DateTime ParseFunc42xxAct8006Resp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);


            // The 8-byte payload holds four 16-bit fields from high to low. Each field is split
            // with plain decimal /100 and %100, not by nibbles.
            Int64 bcdTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
            UInt16 bcdYear = (UInt16)(bcdTime >> 48);
            UInt16 bcdMonth = (UInt16)((bcdTime >> 32) & 0xFFFF);
            UInt16 bcdDay = (UInt16)((bcdTime >> 16) & 0xFFFF);
            UInt16 bcdHour = (UInt16)(bcdTime & 0xFFFF);

            // bcdMonth holds month*100+day, bcdDay holds hour*100+minute, and the hundreds of
            // bcdHour give the seconds, while its remainder is dropped. For example, a bcdDay of
            // 930 gives hour 9 and minute 30. Out-of-range parts make the DateTime constructor
            // throw ArgumentOutOfRangeException.
            return new DateTime(bcdYear, (bcdMonth / 100), (bcdMonth % 100), (bcdDay / 100), (bcdDay % 100), (bcdHour / 100));
        }

        /// <summary>
		///	<para>Generate a 'Get The Sampling Results' Request Packet, which is called by function 0x8007 to determin
        /// that we're going to get the current sampling results,</para>
		///	<para>生成一個"獲得PLC取樣資料"功能的請求資料封包, 用來次指令代號為0x8007時,決定是否取得資料而不會再有額外設定取樣資料或裝置的動作.</para>
        /// </summary>
        /// <returns>Tracer Protocol Upload Sampling Conifg Request Packet, in Bytes type</returns>
        public Byte[] GenFunc42xxAct8007ReqPacket()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x8007;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)0));
            Byte[] packet = memoryStream.ToArray();

            memoryStream.Close();
            memoryStream.Dispose();
            binaryWriter.Close();
            binaryWriter.Dispose();

            return packet;
        }

        public void ParseFunc42xxAct8007Resp(byte[] resp, ref Boolean[] bitRecords, ref Int32[] wordRecords, ref Single[] realRecords)
        {
            MemoryStream memStream = new MemoryStream(resp);
            BinaryReader reader = new BinaryReader(memStream);
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);

            // The payload is three groups: bit, word and real. Each starts with a count, and a
            // zero count means the group carries no data and its ref array is left as the caller
            // passed it.
            UInt16 returnBitDatNumer = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            if (returnBitDatNumer > 0)
            {
                bitRecords = new Boolean[returnBitDatNumer];
                // As in 0x8005, all bit records share one 32-bit word, and record i is bit i,
                // tested by shifting right.
                UInt32 bitRecord = (UInt32)IPAddress.NetworkToHostOrder(reader.ReadInt32());
                for (int indx = 0; indx < returnBitDatNumer; ++indx)
                    bitRecords[indx] = (((bitRecord >> indx) & 0x01) == 0x01);
            }

            // The word group's count follows directly after the bit word, so the bit group must be
            // consumed fully before this read.
            UInt16 returnWordDatNumer = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            if (returnWordDatNumer > 0)
            {
                wordRecords = new Int32[returnWordDatNumer];
                for (int indx = 0; indx < returnWordDatNumer; ++indx)
                    wordRecords[indx] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
            }
            // Real records arrive as 4-byte bit patterns, one per count.
            UInt16 returnRealDatNumer = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            if (returnRealDatNumer > 0)
            {
                realRecords = new Single[returnRealDatNumer];
                for (int indx = 0; indx < returnRealDatNumer; ++indx)
                {
                    Int32 tmpBuf = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    // As in 0x8005, the value is reinterpreted as IEEE single bits.
                    realRecords[indx] = BitConverter.ToSingle(BitConverter.GetBytes(tmpBuf), 0);
                }
            }
            memStream.Close();
            memStream.Dispose();
            reader.Close();
            reader.Dispose();
        }

        /// <summary>
        /// <para>Generate a 'Get Parameter Table Definition' Packet, via sending a Packet containing the items to get.</para>
        /// <para>生成一個"獲得PLC參數定義資訊"的發送資料封包, 透過次指令代號0x8008的要求, 來指定想要獲得的項目.</para>
        /// </summary>
        /// <param name="machineSeries">Tracer Protocol supports 'Get_MaxDeviceCnt' for both series, and 'Get_TriggeredDotCnt' only for AH500 Series</param>
        /// <returns>Tracer Protocol Upload Sampling Conifg Request Packet, in Bytes type</returns>
        public Byte[] GenFunc42xxAct8008ReqPacket(PLC_MACHINE_SERIES machineSeries)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x8008;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));

            // These three items are requested from every series; the list is then extended for
            // AHMotionSeries only.
            ParamTableItems[] defaultItems = new ParamTableItems[]{ 
                      ParamTableItems.Get_MaxDeviceCnt, 
                      ParamTableItems.Get_TriggeredDotCnt,
                      ParamTableItems.Get_Support64BitDataType};
            List<ParamTableItems> items = new List<ParamTableItems>();
            items.AddRange(defaultItems);
            // Only AHMotionSeries asks whether the triggered point count may be modified.
            // ParseFunc42xxAct8008Resp fills SupportModifyTriggDotCnt only when that item comes
            // back.
            if (machineSeries == PLC_MACHINE_SERIES.AHMotionSeries)
            {
                items.Add(ParamTableItems.Get_SupportModifyTriggDotCnt);
            }

            ParamTableItems[] descItems = items.ToArray();
            UInt16 itemNumber = (UInt16)descItems.Length;
            // Two bytes for the item count plus two for each item code. Three items give 8, and
            // four give 10.
            UInt16 dataLength = (UInt16)(2 + itemNumber * 2);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)dataLength));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)itemNumber));
            foreach (ParamTableItems i in descItems)
            {
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)i));
            }
            return memoryStream.ToArray();
        }

        /// <summary>
        /// <para>Parses the response packet sent by PLC to obtain the definitions of parameter table in PLC.</para>
        /// <para>解析由PLC送回來, 已獲得PLV中參數表定義的回覆封包.</para>
        /// </summary>
        /// <param name="resp">PLC任務中心回送的封包</param>
        /// <returns>Definitions for the parameter table in PLC CPU.</returns>
        public ParamTableDef ParseFunc42xxAct8008Resp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);

            ParamTableDef paramTableDef = new ParamTableDef();
            // Each reply entry is an item code, a value type code and then a value whose width
            // depends on that type: 2 bytes for ShortInteger and 4 for Integer.
            UInt16 itemNumber = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            for (UInt16 currentItem = 0; currentItem < itemNumber; ++currentItem)
            {
                // Items are matched by code rather than by position, so the PLC may return them in
                // any order.
                ParamTableItems requestItem = (ParamTableItems)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                GeneralValueTypes itemValueType = (GeneralValueTypes)IPAddress.NetworkToHostOrder(reader.ReadInt16());

                // The boolean items count as true only when the value is exactly 1.
                if (itemValueType == GeneralValueTypes.ShortInteger)
                {
                    Int16 shortInt = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                    // Assigning through the property also sets the matching _IsSupported flag, so
                    // an item the PLC omits keeps its flag false.
                    if (requestItem == ParamTableItems.Get_MaxDeviceCnt) paramTableDef.MaxDeviceCnt = shortInt;
                    else if (requestItem == ParamTableItems.Get_Support64BitDataType) paramTableDef.Support64BitDataType = (shortInt == 0x01 ? true : false);
                    else if (requestItem == ParamTableItems.Get_SupportModifyTriggDotCnt) paramTableDef.SupportModifyTriggDotCnt = (shortInt == 0x01 ? true : false);
                }
                else if (itemValueType == GeneralValueTypes.Integer)
                {
                    // TriggeredDotCnt is the only item taken from an Integer value.
                    Int32 integer = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    if (requestItem == ParamTableItems.Get_TriggeredDotCnt) paramTableDef.TriggeredDotCnt = integer;
                }
                else if (itemValueType == GeneralValueTypes.LongInteger)
                {
                    // Unsupported item
                }
                else if (itemValueType == GeneralValueTypes.Real)
                {
                    // Unsupported item
                }
                else if (itemValueType == GeneralValueTypes.LongReal)
                {
                    // Unsupported item
                }
            }
            return paramTableDef;
        }

        /// <summary>
        /// Holds the answers to a 0x8008 query. Each setter records the value and marks that item
        /// as supported, so callers can tell an absent item from one the PLC reported as 0 or
        /// false.
        /// </summary>
        public class ParamTableDef
        {
            Int16 maxDeviceCnt;
            Boolean maxDeviceCnt_IsSupported;
            Int32 triggeredDotCnt;
            Boolean triggeredDotCnt_IsSupported;
            Boolean support64BitDataType;
            Boolean support64BitDataTypeIsSupported;
            Boolean supportModifyTriggDotCnt;

            /// <summary>
            /// The _IsSupported flags have no setters; the only way to set them is to assign the
            /// matching value property.
            /// </summary>
            public Boolean MaxDeviceCnt_IsSupported { get { return this.maxDeviceCnt_IsSupported; } }
            public Int16 MaxDeviceCnt { get { return this.maxDeviceCnt; } set { this.maxDeviceCnt = value; this.maxDeviceCnt_IsSupported = true; } }

            public Boolean TriggeredDotCnt_IsSupported { get { return this.triggeredDotCnt_IsSupported; } }
            public Int32 TriggeredDotCnt { get { return this.triggeredDotCnt; } set { this.triggeredDotCnt = value; this.triggeredDotCnt_IsSupported = true; } }

            public Boolean Support64BitDataType_IsSupported { get { return this.support64BitDataTypeIsSupported; } }
            public Boolean Support64BitDataType { get { return this.support64BitDataType; } set { this.support64BitDataType = value; this.support64BitDataTypeIsSupported = true; } }

            /// <summary>
            /// Unlike the other three values, this one has no supported flag and defaults to false
            /// when never set.
            /// </summary>
            public Boolean SupportModifyTriggDotCnt { get { return this.supportModifyTriggDotCnt; } set { this.supportModifyTriggDotCnt = value; } }

            public ParamTableDef() { }
            /// <summary>
            /// Gives the wire value type for each item: ShortInteger for the count and the two
            /// flags, Integer for TriggeredDotCnt, and None for anything else. This matches the
            /// widths ParseFunc42xxAct8008Resp reads.
            /// </summary>
            public GeneralValueTypes GetValueType(ParamTableItems item)
            {
                GeneralValueTypes type = GeneralValueTypes.None;
                if (item == ParamTableItems.Get_MaxDeviceCnt || item == ParamTableItems.Get_Support64BitDataType || item == ParamTableItems.Get_SupportModifyTriggDotCnt)
                    type = GeneralValueTypes.ShortInteger;
                else if (item == ParamTableItems.Get_TriggeredDotCnt)
                    type = GeneralValueTypes.Integer;
                return type;
            }

            /// <summary>
            /// True when at least one of the three flagged items was received.
            /// SupportModifyTriggDotCnt plays no part in the result.
            /// </summary>
            public Boolean IsSupported()
            {
                return (this.MaxDeviceCnt_IsSupported || this.TriggeredDotCnt_IsSupported || this.Support64BitDataType_IsSupported);
            }
        }

         /// <summary>
        /// <para>Generate a 'Set Trigger Device Point' Packet, via sending packet containing the 
        /// datatype, address to be set by PLC CPU.</para>
        /// <para>生成一個"設定PLC觸發/監控點"的發送資料封包, 欲設定的觸發/監控點為PLC CPU中指定資料型態, 及其位址內容.</para>
        /// </summary>
        /// <param name="devices">與功能碼0x8005對應, 將"設定觸發點"的記憶體區資料及其位址要求, 以矩陣每行陣列方式為一個設到set_device中的, 程序都放置於"資料"陣列中, 每一轉以換行換為下一個要求, 第一項為資料寬度(bits, byte, or word type), 其行格式為: [2 bytes(Data Type) + 4 bytes(address)]</param>
        /// <returns>Tracer Protocol Upload Sampling Conifg Request Packet, in Bytes type</returns>
        public Byte[] GenFunc42xxAct8009ReqPacket(RegisterData[] devices)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x8009;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));
            // Two bytes for the count plus six per device (2-byte type, 4-byte address). For
            // example, three devices give 20. A null devices array throws NullReferenceException
            // here.
            UInt16 dataLength = (UInt16)(2 + devices.Length * 6);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)dataLength));

            // Entries are written in array order as a type and address pair;
            // ParseFunc42xxAct800BResp reads them back in the same shape.
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)devices.Length));
            foreach (RegisterData adev in devices)
            {
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)adev.Type));
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int32)adev.Addr));
            }
            return memoryStream.ToArray();
        }

        public void ParseFunc42xxAct8009Resp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);
        }

        /// <summary>
        /// <para>Generate a 'Set Sampling Configuration' Packet, via sending packet containing 
        /// all settings for setting sampling device and related definition, as well as configure
        /// the trigger condition.</para>
        /// <para>生成一個"一定完成取樣裝置並設定相關定義, 筆且做為平行觸發條件設定"的發送資料封包.</para>
        /// </summary>
        /// <param name="samplingConfig"></param>
        /// <returns></returns>
        public Byte[] GenFunc42xxAct800AReqPacket(TracerSamplingConfig samplingConfig)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x800A;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));

            // calculate the param table length
            Int32 numItems = 0;
            // The length covers the 2-byte item count, every value and, added later, a 4-byte
            // header per item. For a DWord trigger with ClosedInterval and no dot count this gives
            // 2+4+2+2+2 = 12 for four items, 14 with the operator, 22 with two 4-byte values over
            // seven items, then 22 + 7 * 4 = 50.
            Int32 dataLength = 2; // 2 bytes for total item number

            numItems++; dataLength += 4; // 4 bytes for Trigger Position
            numItems++; dataLength += 2; // 2 bytes for Sampling Period
            numItems++; dataLength += 2; // 2 bytes for trigger reigster index
            numItems++; dataLength += 2; // 2 bytes for trigger register data type

            // 2 bytes for trigger condition
            if (samplingConfig.TriggerCondition.HighByte == RegisterDataTypes.Type_Bit)
            {
                // For the Bit type the item table ends, before the optional dot count, with a
                // single 2-byte bit condition item. That makes 5 items and a length of 14 + 5 * 4
                // = 34.
                numItems++; dataLength += 2;
            }
            else
            {
                // Numeric types send a 2-byte operator item followed by one or two comparison
                // values sized by the register type.
                numItems++; dataLength += 2;

                // A type outside these five keeps a width of 0. This matches BinaryWriterHelper
                // writing nothing for the None value type chosen later.
                Int32 num_of_bytes = 0;
                if (samplingConfig.TriggerCondition.HighByte == RegisterDataTypes.Type_Word) { num_of_bytes = 2; }
                else if (samplingConfig.TriggerCondition.HighByte == RegisterDataTypes.Type_DWord) { num_of_bytes = 4; }
                else if (samplingConfig.TriggerCondition.HighByte == RegisterDataTypes.Type_Real) { num_of_bytes = 4; }
                else if (samplingConfig.TriggerCondition.HighByte == RegisterDataTypes.Type_LWord) { num_of_bytes = 8; }
                else if (samplingConfig.TriggerCondition.HighByte == RegisterDataTypes.Type_LReal) { num_of_bytes = 8; }

                // comparison value 1 & 2
                TracerTriggerCondition.NumericCompareOp cmpOp = (TracerTriggerCondition.NumericCompareOp)samplingConfig.TriggerCondition.LowByte;
                // Only the two interval operators need a second bound. Every other operator sends
                // one comparison value.
                if (cmpOp == TracerTriggerCondition.NumericCompareOp.ClosedInterval || cmpOp == TracerTriggerCondition.NumericCompareOp.ExceptClosedInterval)
                {// param 1 & param 2
                    numItems += 2;
                    dataLength += num_of_bytes * 2;
                }
                else
                {// single param setting
                    numItems++;
                    dataLength += num_of_bytes;
                }
            }
            // When SupportTriggDotCnt is set, a 4-byte Integer item 9 is appended;
            // ParseFunc42xxAct800CResp sets this flag when the PLC reports a dot count.
            if (samplingConfig.SupportTriggDotCnt)
            {
                numItems++;  dataLength += 4; // 4 bytes for triggered dot cnt
            }

            // Each item carries a 2-byte code and a 2-byte value type ahead of its value, hence 4
            // bytes per item on top of the value sizes.
            dataLength += numItems * 4; // the N parameter tuble, 2 bytes for item code, 2 bytes for value type code

            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)dataLength));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)numItems));

            // -- [generate the param table items] --
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)1));
            // Item 1 is the trigger position as a 4-byte Integer, unlike the 2-byte field in the
            // 0x8002 layout.
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)GeneralValueTypes.Integer));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int32)samplingConfig.TriggerPosition));

            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)2));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)GeneralValueTypes.ShortInteger));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)samplingConfig.SamplingPeriod));

            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)3));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)GeneralValueTypes.ShortInteger));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)samplingConfig.RegisterIndex));

            // Items 2 to 4 are sampling period, register index and register data type, each a
            // ShortInteger. The table must follow the same item choice as the length calculation
            // above, or the length field will not match the bytes written.
            RegisterDataTypes regType = samplingConfig.TriggerCondition.HighByte;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)4));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)GeneralValueTypes.ShortInteger));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)regType));

            // Bit conditions use item code 5 and numeric operators use item code 6. Both carry the
            // condition's low byte as the value.
            if (regType == RegisterDataTypes.Type_Bit)
            {
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)5));
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)GeneralValueTypes.ShortInteger));
                binaryWriter.Write(IPAddress.HostToNetworkOrder(samplingConfig.TriggerCondition.LowByte));
            }
            else
            {
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)6));
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)GeneralValueTypes.ShortInteger));
                binaryWriter.Write(IPAddress.HostToNetworkOrder(samplingConfig.TriggerCondition.LowByte));

                // The value type and byte width follow the register type: Word gives 2-byte
                // ShortInteger, DWord gives Integer, Real gives a Single's bits, LWord gives Int64
                // and LReal gives a Double's bits. Any other type keeps None and produces no value
                // bytes.
                GeneralValueTypes tmpType = GeneralValueTypes.None;
                Byte[] Word1Bin = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word1);
                Byte[] Word2Bin = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word2);
                // The Int32 bytes created above are replaced in every listed branch, and the width
                // matches what BinaryWriterHelper reads for tmpType.
                if (regType == RegisterDataTypes.Type_Word){
                    Word1Bin = BitConverter.GetBytes((Int16)samplingConfig.TriggerCondition.Word1);
                    Word2Bin = BitConverter.GetBytes((Int16)samplingConfig.TriggerCondition.Word2);
                    tmpType = GeneralValueTypes.ShortInteger;
                }
                else if (regType == RegisterDataTypes.Type_DWord){
                    Word1Bin = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word1);
                    Word2Bin = BitConverter.GetBytes((Int32)samplingConfig.TriggerCondition.Word2);
                    tmpType = GeneralValueTypes.Integer;
                }
                else if (regType == RegisterDataTypes.Type_Real){
                    Word1Bin = BitConverter.GetBytes((Single)samplingConfig.TriggerCondition.Word1);
                    Word2Bin = BitConverter.GetBytes((Single)samplingConfig.TriggerCondition.Word2);
                    tmpType = GeneralValueTypes.Real;
                }
                else if (regType == RegisterDataTypes.Type_LWord){
                    Word1Bin = BitConverter.GetBytes((Int64)samplingConfig.TriggerCondition.Word1);
                    Word2Bin = BitConverter.GetBytes((Int64)samplingConfig.TriggerCondition.Word2);
                    tmpType = GeneralValueTypes.LongInteger;
                }
                else if (regType == RegisterDataTypes.Type_LReal){
                    Word1Bin = BitConverter.GetBytes((Double)samplingConfig.TriggerCondition.Word1);
                    Word2Bin = BitConverter.GetBytes((Double)samplingConfig.TriggerCondition.Word2);
                    tmpType = GeneralValueTypes.LongReal;
                }

                // Comparison values are items 7 and 8. Item 8 appears only for the interval
                // operators, which matches the count added during the length calculation.
                TracerTriggerCondition.NumericCompareOp cmpOp = (TracerTriggerCondition.NumericCompareOp)samplingConfig.TriggerCondition.LowByte;
                if (cmpOp == TracerTriggerCondition.NumericCompareOp.ClosedInterval || cmpOp == TracerTriggerCondition.NumericCompareOp.ExceptClosedInterval)
                {
                    binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)7));
                    binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)tmpType));
                    BinaryWriterHelper(Word1Bin, tmpType, binaryWriter);
                    binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)8));
                    binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)tmpType));
                    BinaryWriterHelper(Word2Bin, tmpType, binaryWriter);
                }
                else
                {
                    binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)7));
                    binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)tmpType));
                    BinaryWriterHelper(Word1Bin, tmpType, binaryWriter);
                }
            }

            // Item 9 holds the triggered dot count. It is converted to host bytes and sent through
            // BinaryWriterHelper as a 4-byte Integer.
            if (samplingConfig.SupportTriggDotCnt)
            {
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)9));
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)GeneralValueTypes.Integer));
                Byte[] newTriggDotCnt = BitConverter.GetBytes(samplingConfig.TriggeredDotCnt);
                BinaryWriterHelper(newTriggDotCnt, GeneralValueTypes.Integer, binaryWriter);
            }

            return memoryStream.ToArray();
        }

        /// <summary>
        /// As with the other write-style actions, the reply is only checked for a connection
        /// failure or a negative response.
        /// </summary>
        public void ParseFunc42xxAct800AResp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);
        }

        /// <summary>
		///	<para>Generate a 'Tracer Protocol Upload Device Set 4 Mobile Product' Packet, to download to obtain the devices directed in PLC CPU 
        /// for sampling registers and defined already.</para>
		/// <para>生成一個"含有指定通訊站號, 且用來上傳PLC CPU中關於提供取樣的裝置的設定數值，以及告知成功與否的資料取得Req封包."</para>
		/// <para>並且依據輸入參數內容, 生成一個"含有指定通訊站號", 且用來上傳PLC CPU中上次下達觸發點回應時, 成功與否以及指定觸發裝置的雙字, 連帶取得目前觸發指定裝置的執行狀況.</para>
        /// </summary>
        /// <returns>Tracer Protocol Upload Sampling Conifg Request Packet, in Bytes type</returns>
        public Byte[] GenFunc42xxAct800BReqPacket()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x800B;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)0));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// The devices array is always replaced. Each entry is a 16-bit type code followed by a
        /// 4-byte address, the same shape the 0x8009 request sends.
        /// </summary>
        public void ParseFunc42xxAct800BResp(byte[] resp, ref RegisterData[] devices)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);

            // parse ...
            UInt16 deviceCount = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            // The count goes through UInt16, so it is read as a value from 0 to 65535.
            devices = new RegisterData[deviceCount];
            for (UInt16 indx = 0; indx < deviceCount; ++indx)
            {
                RegisterDataTypes type = (RegisterDataTypes)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                UInt32 addr = (UInt32)IPAddress.NetworkToHostOrder(reader.ReadInt32());
                devices[indx] = new RegisterData { Type = type, Addr = addr };
            }
        }

        /// <summary>
        /// <para>Generate a 'Get Sampling Configuration For Mobile' Packet, via sending packet containing the 
        /// the type and value of entries to write, as well as the address of each entry.</para>
        /// <para>生成一個"獲得資料取樣設定內容"的發送資料封包, 欲寫入內容型態為typeCodes, 且這些index分別以於items[indx]紀錄之並標著其個別的位址資訊.</para>
        /// </summary>
        /// <param name="plcMachineSeries">AH500 Series and AS300 Series has different opeture in checking and storing.</param>
        /// <returns>Tracer Protocol Get Sampling Configuration For Mobile Packet, in Bytes type</returns>
        public Byte[] GenFunc42xxAct800CReqPacket(PLC_MACHINE_SERIES plcMachineSeries)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x800C;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));

            // Eight items are requested from every series, and AHMotionSeries also asks for
            // TriggeredDotCnt. The reply decoder in ParseFunc42xxAct800CResp handles all nine.
            SampleParamItems[] defaultItems = new SampleParamItems[]{
                      SampleParamItems.TriggerPosition,
                      SampleParamItems.SamplingPeriod,
                      SampleParamItems.TriggerRegisterIndex, 
                      SampleParamItems.TriggerRegisterDataType,
                      SampleParamItems.BitTriggerCondition,
                      SampleParamItems.ValueTriggerCondition,
                      SampleParamItems.ComparisonValue1,
                      SampleParamItems.ComparisonValue2};
            List<SampleParamItems> items = new List<SampleParamItems>();
            items.AddRange(defaultItems);
            if (plcMachineSeries == PLC_MACHINE_SERIES.AHMotionSeries)
            {
                items.Add(SampleParamItems.TriggeredDotCnt);
            }

            SampleParamItems[] descItems = items.ToArray();
            UInt16 itemNumber = (UInt16)descItems.Length;
            // Two bytes for the count plus two for each item code. Eight items give 18, and nine
            // give 20.
            UInt16 dataLength = (UInt16)(2 + itemNumber * 2);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)dataLength));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)itemNumber));
            foreach (SampleParamItems i in descItems)
            {
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)i));
            }

            return memoryStream.ToArray();
        }

        /// <summary>
        /// Decodes the item table sent back for a 0x800C request into a TracerSamplingConfig.
        /// Entries are matched by item code, with the value width taken from each entry's type
        /// code. The trigger condition is built only after the whole table has been read.
        /// </summary>
        public TracerSamplingConfig ParseFunc42xxAct800CResp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);

            // parse ...
            TracerSamplingConfig tracerCfg = new TracerSamplingConfig();

            // Each following entry is an item code, a value type code and a value, and the value's
            // width must be taken from the type so the reader stays aligned.
            UInt16 itemNumber = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());

            // These defaults are used for any item the PLC leaves out. Without a data type item,
            // for example, the result is a Bit trigger with condition ON.
            RegisterDataTypes regType = RegisterDataTypes.Type_Bit;
            TracerTriggerCondition.BitTypeCondition bitCond = TracerTriggerCondition.BitTypeCondition.ON;
            TracerTriggerCondition.NumericCompareOp compareOp = TracerTriggerCondition.NumericCompareOp.MoreThan;
            Double cmpValue1 = (Double)0.0;
            Double cmpValue2 = (Double)0.0;
            for (UInt16 currentItem = 0; currentItem < itemNumber; ++currentItem)
            {
                // Items may come in any order because each is matched by its code. An unknown code
                // with a known type is read and ignored.
                SampleParamItems requestItem = (SampleParamItems)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                GeneralValueTypes returnType = (GeneralValueTypes)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                // ShortInteger values are 2 bytes and can fill the period, index, type, both
                // condition fields and either comparison value.
                if (returnType == GeneralValueTypes.ShortInteger)
                {
                    Int16 shortVal = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                    if (requestItem == SampleParamItems.SamplingPeriod) tracerCfg.SamplingPeriod = (UInt16)shortVal;
                    else if (requestItem == SampleParamItems.TriggerRegisterIndex) tracerCfg.RegisterIndex = (UInt16)shortVal;
                    else if (requestItem == SampleParamItems.TriggerRegisterDataType) regType = (RegisterDataTypes)shortVal;
                    else if (requestItem == SampleParamItems.BitTriggerCondition) bitCond = (TracerTriggerCondition.BitTypeCondition)shortVal;
                    else if (requestItem == SampleParamItems.ValueTriggerCondition) compareOp = (TracerTriggerCondition.NumericCompareOp)shortVal;
                    else if (requestItem == SampleParamItems.ComparisonValue1) cmpValue1 = shortVal;
                    else if (requestItem == SampleParamItems.ComparisonValue2) cmpValue2 = shortVal;
                }
                else if (returnType == GeneralValueTypes.Integer)
                {
                    Int32 intVal = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    if (requestItem == SampleParamItems.TriggerPosition) tracerCfg.TriggerPosition = (UInt32)intVal;
                    else if (requestItem == SampleParamItems.ComparisonValue1) cmpValue1 = intVal;
                    else if (requestItem == SampleParamItems.ComparisonValue2) cmpValue2 = intVal;
                    else if (requestItem == SampleParamItems.TriggeredDotCnt)
                    {
                        // Receiving a dot count also sets SupportTriggDotCnt, so passing this
                        // config to GenFunc42xxAct800AReqPacket adds item 9 again.
                        tracerCfg.TriggeredDotCnt = intVal;
                        tracerCfg.SupportTriggDotCnt = true;
                    }
                }
                else if (returnType == GeneralValueTypes.LongInteger)
                {
                    Int64 longVal = IPAddress.NetworkToHostOrder(reader.ReadInt64());
                    if (requestItem == SampleParamItems.ComparisonValue1) cmpValue1 = longVal;
                    else if (requestItem == SampleParamItems.ComparisonValue2) cmpValue2 = longVal;
                }
                else if (returnType == GeneralValueTypes.Real)
                {
                    // Real values are 4-byte IEEE patterns, reinterpreted as Single and then
                    // widened to Double.
                    UInt32 TmpVal = (UInt32)IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    Byte[] buf1 = BitConverter.GetBytes(TmpVal);
                    if (requestItem == SampleParamItems.ComparisonValue1) cmpValue1 = (Double)BitConverter.ToSingle(buf1, 0);
                    else if (requestItem == SampleParamItems.ComparisonValue2) cmpValue2 = (Double)BitConverter.ToSingle(buf1, 0);
                }
                else if (returnType == GeneralValueTypes.LongReal)
                {
                    // LongReal values are 8-byte IEEE patterns, swapped to host order and then
                    // reinterpreted as Double.
                    Byte[] buf1 = BitConverter.GetBytes(IPAddress.NetworkToHostOrder(reader.ReadInt64()));
                    if (requestItem == SampleParamItems.ComparisonValue1) cmpValue1 = (Double)BitConverter.ToDouble(buf1, 0);
                    else if (requestItem == SampleParamItems.ComparisonValue2) cmpValue2 = (Double)BitConverter.ToDouble(buf1, 0);
                }
                else { }//undefined type
            }
            // The data type decides which collected fields are used. A Bit type ignores the
            // operator and both comparison values, and a numeric type ignores the bit condition.
            if (regType == RegisterDataTypes.Type_Bit) tracerCfg.TriggerCondition.SetBitTypeCondition(bitCond);
            else tracerCfg.TriggerCondition.SetNumericTypeCondition(regType, compareOp, cmpValue1, cmpValue2);

            return tracerCfg;
        }

        /// <summary>
        /// <para>Generate a 'Get Sampling Record Trigger' Packet, which is used to download the recorded sampling-results
        /// at the sampling 'STOP' state.</para>
        /// <para>生成一個"獲得取樣資料"的發送資料封包, 用來下達以獲得當取樣狀態為'STOP'時, 記錄之取樣結果.</para>
        /// </summary>
        /// <param name="triggeredRegisterIndex"></param>
        /// <returns></returns>
        public Byte[] GenFunc42xxAct800DReqPacket(UInt16 triggeredRegisterIndex)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x800D;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)2));
            // Same payload as 0x8005: a length of 2 and the register index whose records are
            // requested.
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)triggeredRegisterIndex));

            Byte[] packet = memoryStream.ToArray();

            memoryStream.Close();
            memoryStream.Dispose();
            binaryWriter.Close();
            binaryWriter.Dispose();

            return packet;

        }


        /// <summary>
        /// <para>Parses the response packet sent by PLC to obtain the sampling results of the device specific by the 
        /// sampling parameters in PLC CPU.</para>
        /// <para>解析由PLC送回來, 已獲得PLV中目前取樣裝置取樣資料結果的回覆封包.</para>
        /// </summary>
        /// <remarks>
        /// <para>由於回傳之記錄數目(回送記錄數目, 單元可以為1, 4, 8或 1480 Bytes) : N，N值為一個週期內最多可記錄之點數(由Get PLC Parameter Definition功能得到).</para>
        /// <para>所以雙字的型態若為：0b00000110_00000101_00000100_00000011，所看的方向為右邊的4代表最小位置，而在第一個記錄點所量到的bit狀態會是第一個回傳值；換言之拿到的結果1可解釋為D檔裡的0x40000003.</para>
        /// <para>而4個點的型態若為：0x00000002_00000001_00000000_FFFFFFFF，則在第一個記錄點所量到的值會是第一個回傳值；換言之拿到的結果0xFFFFFFFF 可解釋為D檔裡的0x40000003.</para>
        /// <para>數值趨勢走向為
        ///     (ex.Return: FFFFFFFF,00001234,0000ABCD)
        ///     CurRgV: FFFFFFFF->FFFFFFFF,
        ///     CurRgV: FFFFFFFF->00001234
        ///     CurRgV: 00001234->0000ABCD
        /// </para>
        /// <para>Double Float 為每4byte交換</para>
        /// </remarks>
        /// <param name="resp">PLC任務中心回送的回覆封包</param>
        /// <param name="type">RegisterDataType型態, 用來配置取得的數值封包</param>
        /// <param name="bitRecords">若存取資料之ＲegisterDataType為bit型態則為狀態數值陣列, 反之則不變</param>
        /// <param name="wordRecords">若存取資料之ＲegisterDataType為word型態則為數值陣列, 反之則不變</param>
        /// <param name="dwordRecords">若存取資料之ＲegisterDataType為dword型態則為數值陣列, 反之則不變</param>
        /// <param name="lwordRecords">若存取資料之ＲegisterDataType為lword型態則為數值陣列, 反之則不變</param>
        /// <param name="realRecords">若存取資料之ＲegisterDataType為real型態則為數值陣列, 反之則不變</param>
        /// <param name="lrealRecords">若存取資料之ＲegisterDataType為lreal型態則為數值陣列, 反之則不變</param>
        /// <param name="remainRecordCount">CPU中未傳出的記錄記數，為N減去return值的數量</param>
        /// <returns>實際回傳的記錄之個數</returns>
        public Int32 ParseFunc42xxAct800DResp(byte[] resp, RegisterDataTypes type, ref Boolean[] bitRecords, ref Int16[] wordRecords, ref Int32[] dwordRecords, ref Int64[] lwordRecords, ref Single[] realRecords, ref Double[] lrealRecords, ref Int32 remainRecordCount)
        {
                // Parses a 0x800D reply into the ref array chosen by type. The array for each
                // other type is left untouched, and no stream disposal is done here.
                BinaryReader reader = new BinaryReader(new MemoryStream(resp));
                UInt16 connChkCode = 0;
                if (this.needToChkCommgrTwoBytes)
                {
                    connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                }
                Byte slaveID = reader.ReadByte();
                UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);

                // The remaining count, the number returned and a byte-size word come before the
                // records.
                remainRecordCount = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                UInt16 returnNumber = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                // Only the Bit branch uses this field: its low byte tells whether the packed bits
                // fill 4 or 8 bytes.
                UInt16 numberOfBytes = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());

                if (type == RegisterDataTypes.Type_Bit)
                {
                    bitRecords = new Boolean[returnNumber];
                    // A low byte of 4 reads a 32-bit word and 8 reads a 64-bit word, so up to 64
                    // bit records fit. For example, 0x0008 selects 64 bits. Any other size throws
                    // an Exception before any records are set.
                    Byte lowByte = (Byte)(numberOfBytes & 0xFF);
                    UInt64 record;
                    if (lowByte == 4)
                        record = (UInt64)IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    else if (lowByte == 8)
                        record = (UInt64)IPAddress.NetworkToHostOrder(reader.ReadInt64());
                    else
                        throw new Exception("wrong byte length of record data ...");
                    // Record i is bit i of the packed word, tested with the mask 2^i. For example,
                    // 0x6 with three records gives false, true, true.
                    for (UInt32 indx = 0; indx < returnNumber; ++indx)
                    {
                        UInt64 tmp = (UInt64)Math.Pow(2.0, indx);
                        bitRecords[indx] = ((record & tmp) == tmp);
                    }
                }
                else if (type == RegisterDataTypes.Type_Word)
                {// UInt16 array
                    // Word records are 2 bytes each here, unlike 0x8005 and 0x8007, which send 4
                    // bytes for each word record.
                    wordRecords = new Int16[returnNumber];
                    for (UInt32 indx = 0; indx < returnNumber; ++indx)
                    {
                        wordRecords[indx] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                    }
                }
                else if (type == RegisterDataTypes.Type_DWord)
                {// UInt32 array
                    dwordRecords = new Int32[returnNumber];
                    for (UInt32 indx = 0; indx < returnNumber; ++indx)
                    {
                        dwordRecords[indx] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    }
                }
                else if (type == RegisterDataTypes.Type_Real)
                {// Single array
                    realRecords = new Single[returnNumber];
                    for (UInt32 indx = 0; indx < returnNumber; ++indx)
                        realRecords[indx] = BitConverter.ToSingle(BitConverter.GetBytes(IPAddress.NetworkToHostOrder(reader.ReadInt32())), 0);
                }
                else if (type == RegisterDataTypes.Type_LWord)
                {// UInt64 array
                    lwordRecords = new Int64[returnNumber];
                    for (UInt32 indx = 0; indx < returnNumber; ++indx)
                        lwordRecords[indx] = IPAddress.NetworkToHostOrder(reader.ReadInt64());
                }
                else if (type == RegisterDataTypes.Type_LReal)
                {// Double array
                    // LReal records are 8-byte IEEE patterns, swapped and then reinterpreted with
                    // Int64BitsToDouble.
                    lrealRecords = new Double[returnNumber];
                    for (UInt32 indx = 0; indx < returnNumber; ++indx)
                        lrealRecords[indx] = BitConverter.Int64BitsToDouble(IPAddress.NetworkToHostOrder(reader.ReadInt64()));
                }

                // The returned count is the PLC's figure, whichever array it filled. For a type
                // outside the six handled here, no records are read.
                return returnNumber;
        }

        /// <summary>
        /// <para>Generate a 'Get Registers' Packet, which is used to downoad the current values of which registers 
        /// care specific by 'Set Trigger Devices'.</para>
        /// <para>生成一個"取得PLC暫存器資料"的發送資料封包, 這個發送者關注於獲得觸發追蹤條件為"所指定觸發裝置"的當前數值.</para>
        /// </summary>
        /// <returns>Tracer Protocol Get Registers Packet, in Bytes type</returns>
        public Byte[] GenFunc42xxAct800EReqPacket()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x800E;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)0));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Reads the current value of each device: a 16-bit type code and then a value whose width
        /// depends on the type, all stored as Int64 in RegisterValue.
        /// </summary>
        public void ParseFunc42xxAct800EResp(byte[] resp, ref RegisterValue[] values)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);

            // parse ...
            Int16 deviceCount = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            // deviceCount is a signed Int16, so a count above 0x7FFF comes back negative and
            // creating the array throws OverflowException.
            values = new RegisterValue[deviceCount];
            for (UInt16 indx = 0; indx < values.Length; ++indx)
            {
                RegisterDataTypes type = (RegisterDataTypes)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                Int64 value_i64 = 0;
                // Bit and Word values are 2 bytes, sign-extended into the Int64.
                if (type == RegisterDataTypes.Type_Bit || type == RegisterDataTypes.Type_Word)
                {
                    value_i64 = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                }
                else if (type == RegisterDataTypes.Type_DWord || type == RegisterDataTypes.Type_Real)
                {
                    // DWord and Real both take 4 bytes. A Real keeps its IEEE bit pattern,
                    // sign-extended, rather than a converted number.
                    value_i64 = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                }
                else if (type == RegisterDataTypes.Type_LWord || type == RegisterDataTypes.Type_LReal)
                {
                    value_i64 = IPAddress.NetworkToHostOrder(reader.ReadInt64());
                }
                // For a type outside the six handled, no value bytes are read and Value stays 0.
                values[indx] = new RegisterValue { Type = type, Value = value_i64 };
            }
        }
        #endregion
    }
}
