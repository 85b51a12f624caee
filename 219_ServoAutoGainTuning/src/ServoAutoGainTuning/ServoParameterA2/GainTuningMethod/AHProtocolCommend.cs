/*
 * Sends AH-protocol commands to a PLC through the shared Communication object and turns each reply
 * into a bool result and a stored error text. Every command method follows the same path. It
 * clears _LastErrorMsg, returns false when not connected, builds the request through
 * AhPacketFactory (the stop frame is built by hand), calls SendAndReceive, logs the exchange, and
 * checks the reply's function and status bytes. Failures are thrown inside the try and turned into
 * _LastErrorMsg in the catch, which GetLastErrorMsg returns. SDO writes need an access code from
 * the 4228 acquire command, and the class remembers that code until it is released.
 */
using System;
using System.Text;
using Utils;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Communication;
using EdsParser;
using System.Windows.Forms;
using ServoAutoGainTuning.Properties;
namespace ServoAutoGainTuning.ServoParameterA2.GainTuningMethod
{
    /// <summary>
    /// The constructor is protected, so only derived classes create instances. Most command methods
    /// are protected as well, leaving GetLastErrorMsg, SendPlcStopAH4224 and TestCommunication as
    /// the only public members.
    /// </summary>
    public class AHProtocolCommend
    {
        /// <summary>
        /// ID = 正在控制的軸數 X 1000
        /// 0 -> 第1軸 (ID = 0000)
        /// 1 -> 第2軸 (ID = 1000)
        /// 2 -> 第3軸 (ID = 2000)
        /// 3 -> 第4軸 (ID = 3000)
        /// </summary>
        protected int _slaveID;

        /// <summary>
        /// the system communication class pointer
        /// </summary>
        protected Communication _communication;

        /// <summary>
        /// the A2 manager class pointer, it have all setting of TuningMethod.
        /// </summary>
        protected AsdaServoA2TuningManager _A2TuningManager;

        /// <summary>
        /// 取得錯誤訊息文字
        /// </summary>
        /// <returns></returns>
        public string GetLastErrorMsg()
        { return _LastErrorMsg; }

        /// <summary>
        /// 上一次錯誤訊息文字
        /// </summary>
        private string _LastErrorMsg = string.Empty;

        /// <summary>
        /// The access code taken by SendGetAccessCodeAH4228 and not yet released, if any.
        /// </summary>
        private int? _heldAccessCode;

        /// <summary>
        /// buildin catioal constructor
        /// </summary>
        /// <param name="a2TuningManager">A2 manager class pointer, it have all setting of TuningMethod.</param>
        /// <param name="communication">the system communication class pointer</param>
        protected AHProtocolCommend(AsdaServoA2TuningManager a2TuningManager, Communication communication, int slaveId)
        {
            _A2TuningManager = a2TuningManager;
            _communication = communication;

            // The slave ID is stored as given and passed into every request: to the packet factory
            // setters, and as the first byte of the stop frame.
            _slaveID = slaveId;
        }

        /// <summary>
        /// 取得SDO位置
        /// </summary>
        /// <param name="macID"></param>
        /// <param name="index"></param>
        /// <param name="subindex"></param>
        /// <returns></returns>
        protected uint GetSDOAddress(byte macID, UInt16 index, byte subindex)
        {
            // Packs macID, the two index bytes (after ByteArraySwap) and subindex into four bytes,
            // in that order. The bytes then go through TypeConverter.ByteSwap and are read as a
            // UInt32 with BitConverter, so the returned number depends on that swap and on the
            // machine's byte order.
            byte[] ary = new byte[4];
            ary[0] = macID;
            byte[] idxAry = System.BitConverter.GetBytes(index).ByteArraySwap();
            Buffer.BlockCopy(idxAry, 0, ary, 1, idxAry.Length);
            ary[3] = subindex;
            //
            byte[] coverArray = new byte[4];
            TypeConverter.ByteSwap(ary, 0, coverArray, ary.Length);
            return BitConverter.ToUInt32(coverArray, 0);
        }


        #region 控制適配器指令

        /// <summary>
        /// 讀取SDO 4221 maybe use to read parameter
        /// </summary>
        /// <param name="macID">輪軸號碼</param>
        /// <param name="index">位址</param>
        /// <param name="subindex">第幾個</param>
        /// <param name="bytecount">多少byte</param>
        /// <param name="data">return資料</param>
        /// <returns>bool</returns>
        protected bool SendPLCParameterReadMotionSDOAH4221(byte macID, ushort index, byte subindex, int bytecount, out byte[] data)
        {
            // Clearing the message first keeps an older failure from being read as this call's
            // failure. A not-connected return leaves the message empty.
            this._LastErrorMsg = string.Empty;
            // data is assigned only in the success branch, so it is null on every false return.
            data = null;
            //
            if (!_communication.IsConnected())
            {
                return false;
            }
            //
            uint address = GetSDOAddress(macID, index, subindex);
            //
            _communication.AhPacketFactory.Set4221FuncParams(this._slaveID, 0xF004, (int)address, bytecount);
            // The read request carries no payload, so Pack gets null and length 0.
            byte[] sendData = _communication.AhPacketFactory.Pack(null, 0);
            //
            byte[] recvData = null;
            try
            {
                recvData = _communication.SendAndReceive(sendData);
                // The exchange is logged before any check, so failing replies also reach the debug
                // log. If SendAndReceive itself throws, nothing is logged and the catch handles
                // it.
                Debugger.AddStringToDebugLog(ServoTuningUtils.GetCommunicatinErrorCode(sendData, recvData));
                //
                int index_dataStart = 11;
                //
                if (recvData.Length == 0)
                {
                    throw new Exception(Resources.ReceiveDataFailed);
                }
                else if (recvData[1] == 0xC2)
                {
                    throw new Exception(Resources.ExceptionCodeError);
                }
                else if (recvData[1] == 0x42 && recvData[2] == 0x21)
                {
                    // In a reply echoing 42 21, byte 9 is the SDO status. For status 0, byte 10
                    // gives the data length and the data starts at byte 11. For example, length 2
                    // copies bytes 11 and 12 into data.
                    if (recvData[9] == 0x00)
                    {
                        int drawLen = recvData[10];
                        data = new byte[drawLen];
                        Buffer.BlockCopy(recvData, index_dataStart, data, 0, drawLen);
                    }
                    else if (recvData[9] == 0x01)
                    {
                        throw new Exception(Resources.SDOReadTimeout);
                    }
                    else if (recvData[9] == 0x02)
                    {
                        throw new Exception(Resources.SDOBadMessage);
                    }
                    else
                    {
                        throw new Exception(Resources.SDOReadError);
                    }
                }
                else
                {
                    throw new Exception(Resources.ProtocolResponseError);
                }
            }
            catch (Exception exp)
            {
                // An exception with an empty message falls back to ReceiveDataFailed. Any other
                // message gets GetCommunicatinErrorCode's text appended: a hex dump when the debug
                // flag is on, otherwise the reply's code bytes.
                if (string.IsNullOrEmpty(exp.Message))
                {
                    this._LastErrorMsg = Resources.ReceiveDataFailed;
                }
                else
                {
                    //get tool communication code
                    string commStr = ServoTuningUtils.GetCommunicatinErrorCode(sendData, recvData);
                    //
                    string msg = exp.Message + commStr;
                    // message
                    this._LastErrorMsg = msg;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// write sdo to AH4222
        /// </summary>
        /// <param name="macID">马达站号，【FFH】为广播地址</param>
        /// <param name="index">参数编号，索引索引</param>
        /// <param name="subindex">子索引，【00】~【FFH】</param>
        /// <param name="setdata">写入数据</param>
        /// <returns></returns>
        protected bool SendPLCParameterWriteMotionSDOAH4222(int accessCode, byte macID, UInt16 index, byte subindex, byte[] setdata)
        {
            this._LastErrorMsg = string.Empty;
            //1.check is connect
            if (!_communication.IsConnected())
            {
                return false;
            }
            //2.call SDO 4222
            uint address = GetSDOAddress(macID, index, subindex);
            // Connection and reply handling match the 4221 read, but this request also carries the
            // access code and the payload length. setdata's length is read outside the try, so
            // setdata must not be null.
            _communication.AhPacketFactory.Set4222FuncParams(_slaveID, accessCode, 0xF005, (int)address, setdata.Length);
            //
            byte[] dataArray = new byte[setdata.Length];
            // Pack only reserves room with a zero-filled array of the payload size. The real bytes
            // are then copied into the packed frame at offset 15. The length field at offset 3 is
            // overwritten with 10 plus the payload size, big-endian; a 4-byte value gives 14.
            byte[] sendData = _communication.AhPacketFactory.Pack(dataArray, dataArray.Length);
            //
            Buffer.BlockCopy(setdata, 0, sendData, 15, setdata.Length);
            UInt16 dataLen = Convert.ToUInt16(10 + setdata.Length);
            byte[] dataLenAry = TypeConverter.GetObjectToByteArrayBigEndien(typeof(Int16), dataLen);
            Buffer.BlockCopy(dataLenAry, 0, sendData, 3, dataLenAry.Length);
            //
            byte[] recvData = null;
            try
            {
                recvData = _communication.SendAndReceive(sendData);
                Debugger.AddStringToDebugLog(ServoTuningUtils.GetCommunicatinErrorCode(sendData, recvData));
                if (recvData.Length == 0)
                {
                    throw new Exception(Resources.ReceiveDataFailed);
                }
                else if (recvData[1] == 0xC2)
                {
                    throw new Exception(Resources.ExceptionCodeError);
                }
                else if (recvData[1] == 0x42 && recvData[2] == 0x22)
                {
                    // Byte 5 of a 42 22 reply is the write status. Status 0 returns true straight
                    // from the try, 1 is a timeout, and any other value is a write error.
                    if (recvData[5] == 0x00)
                    {
                        return true;
                    }
                    else if (recvData[5] == 0x01)
                    {
                        throw new Exception(Resources.SDOWriteTimeOut);
                    }
                    else
                    {
                        throw new Exception(Resources.SDOWriteError);
                    }
                }
                else
                {
                    throw new Exception(Resources.ProtocolResponseError);
                }
            }
            catch (Exception exp)
            {
                if (string.IsNullOrEmpty(exp.Message))
                {
                    this._LastErrorMsg = Resources.ReceiveDataFailed;
                }
                else
                {
                    //get tool communication code
                    string commStr = ServoTuningUtils.GetCommunicatinErrorCode(sendData, recvData);
                    //
                    string msg = exp.Message + commStr;
                    // message
                    this._LastErrorMsg = msg;
                }
                return false;
            }
        }

        /// <summary>
        /// 停機指令 AH4224
        /// </summary>
        /// <returns></returns>
        public bool SendPlcStopAH4224()
        {
            this._LastErrorMsg = string.Empty;

            if (!_communication.IsConnected())
            {
                return false;
            }
            // Fixed stop frame built here rather than through AhPacketFactory; only its first byte
            // comes from _slaveID, cast to byte.
            byte[] sendData = new byte[]
            {
                (byte)_slaveID,0x42,0x24,0x00,0x06,0x00,0x02,0x00,0x00,0x00,0x00
            };
            byte[] recvData = null;
            try
            {
                recvData = _communication.SendAndReceive(sendData);
                Debugger.AddStringToDebugLog(ServoTuningUtils.GetCommunicatinErrorCode(sendData, recvData));
                // 確認接收的資料是否有誤
                if (recvData.Length == 0)
                {
                    throw new Exception(Resources.ReceiveDataFailed);
                }
                else if (recvData[1] == 0xC2)
                {
                    throw new Exception(Resources.ExceptionCodeError);
                }
                else if (recvData[1] == 0x42 && recvData[2] == 0x24)
                {
                }
                else
                {
                    // Only a reply echoing 42 24 passes, and no status byte is checked for it. The
                    // 0xC2 exception reply and every other reply fail.
                    throw new Exception(Resources.ProtocolResponseError);
                }
            }
            catch (Exception exp)
            {
                if (string.IsNullOrEmpty(exp.Message))
                {
                    this._LastErrorMsg = Resources.ReceiveDataFailed;
                }
                else
                {
                    //get tool communication code
                    string commStr = ServoTuningUtils.GetCommunicatinErrorCode(sendData, recvData);
                    //
                    string msg = exp.Message + commStr;
                    // message
                    this._LastErrorMsg = msg;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 取得see acquirement
        /// </summary>
        /// <param name="accessCode"></param>
        /// <returns></returns>
        protected bool SendGetAccessCodeAH4228(out int accessCode)
        {
            // On every false return, accessCode stays 0 and _heldAccessCode keeps its previous
            // value.
            accessCode = 0;
            this._LastErrorMsg = string.Empty;
            if (!_communication.IsConnected())
            {
                return false;
            }
            //AH4228
            _communication.AhPacketFactory.Set4228FuncParamsActionType0000(_slaveID);
            byte[] sendData = _communication.AhPacketFactory.Pack(null, 0);
            byte[] recvData = null;
            try
            {
                recvData = _communication.SendAndReceive(sendData);
                Debugger.AddStringToDebugLog(ServoTuningUtils.GetCommunicatinErrorCode(sendData, recvData));
                // A reply counts only if it is non-empty and AhPacketFactory.Unpack accepts it.
                if (recvData.Length == 0 || (!_communication.AhPacketFactory.Unpack(recvData)))
                {
                    throw new Exception(Resources.ReceiveDataFailed);
                }

                // The code at offsets 5 and 6 goes through TypeConverter.ByteSwap before
                // BitConverter reads it as an unsigned 16-bit value, so it lies in 0 to 65535.
                byte[] coverArray = new byte[2];
                TypeConverter.ByteSwap(recvData, 5, coverArray, coverArray.Length);
                accessCode = BitConverter.ToUInt16(coverArray, 0);
                // Remembering the code lets ReleaseHeldAccessCode free it when a sequence ends
                // without its own release call.
                _heldAccessCode = accessCode;
            }
            catch (Exception exp)
            {
                //
                string commStr = ServoTuningUtils.GetCommunicatinErrorCode(sendData, recvData);
                //
                string msg = exp.Message + commStr;
                // Unlike the SDO commands, this catch has no fallback for an empty message; the
                // communication string is always appended.
                this._LastErrorMsg = msg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 釋放see acquirement
        /// </summary>
        /// <param name="accessCode"></param>
        /// <returns></returns>
        protected bool SendReleaseAccessCodeAH4228(int accessCode)
        {
            // The held code is forgotten before anything is sent. A release that fails or finds no
            // connection therefore leaves nothing for ReleaseHeldAccessCode to retry.
            _heldAccessCode = null;
            this._LastErrorMsg = string.Empty;
            if (!_communication.IsConnected())
            {
                return false;
            }
            //
            _communication.AhPacketFactory.Set4228FuncParamsActionType0001(_slaveID, accessCode);
            byte[] sendData = _communication.AhPacketFactory.Pack(null, 0);
            byte[] recvData = null;
            try
            {
                recvData = _communication.SendAndReceive(sendData);
                Debugger.AddStringToDebugLog(ServoTuningUtils.GetCommunicatinErrorCode(sendData, recvData));
                if (recvData.Length == 0 || (!_communication.AhPacketFactory.Unpack(recvData)))
                {
                    throw new Exception(Resources.ReceiveDataFailed);
                }
            }
            catch (Exception exp)
            {
                //
                string commStr = ServoTuningUtils.GetCommunicatinErrorCode(sendData, recvData);
                //
                string msg = exp.Message + commStr;
                this._LastErrorMsg = msg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Releases the access code that a failed sequence still holds; does nothing when none is held.
        /// </summary>
        protected void ReleaseHeldAccessCode()
        {
            // The release result is ignored here; a failure shows up only in _LastErrorMsg.
            if (_heldAccessCode.HasValue)
            {
                SendReleaseAccessCodeAH4228(_heldAccessCode.Value);
            }
        }

        /// <summary>
        /// Fills the caller's PLCInformation in place from the 4229 reply: serial number from
        /// offsets 5 and 6, firmware version from bytes 7 and 8, and state from offsets 9 and 10.
        /// Fields written before an exception keep their new values even though false is returned.
        /// </summary>
        protected bool AskPLCInformation4229(PLCInformation information)
        {
            this._LastErrorMsg = string.Empty;
            if (!_communication.IsConnected())
            {
                return false;
            }
            _communication.AhPacketFactory.Set4229FuncParams(_slaveID);
            byte[] sendData = _communication.AhPacketFactory.Pack(null, 0);
            byte[] recvData = null;
            try
            {
                recvData = _communication.SendAndReceive(sendData);
                Debugger.AddStringToDebugLog(ServoTuningUtils.GetCommunicatinErrorCode(sendData, recvData));
                if (recvData.Length == 0 || (!_communication.AhPacketFactory.Unpack(recvData)))
                {
                    throw new Exception(Resources.ReceiveDataFailed);
                }

                byte[] coverArray = new byte[2];
                TypeConverter.ByteSwap(recvData, 5, coverArray, coverArray.Length);
                information.CPUModuleSerialNumber = BitConverter.ToUInt16(coverArray, 0);

                // E X.XX 
                // E: present development Edition. 
                // X.XX: Firm ware version 
                // example: A 1.52
                string str1 = BitConverter.ToString(recvData, 7, 1);

                // The middle part takes the low nibble of byte 7 and the high nibble of byte 8.
                // For example, with 0x15 and 0x2A, (0x50 | 0x02) formatted as X2 gives "52".
                int highBit = (recvData[7] & 0x0F) << 4;
                int lowBit = recvData[8] >> 4;
                string str2 = ((highBit) | (lowBit)).ToString("X2");


                // The last part is the second hex digit of byte 8, so 0x2A gives "A". With bytes
                // 0x15 and 0x2A, BitConverter.ToString renders byte 7 as "15", and the whole
                // version reads "15.52.A0".
                string str3 = recvData[8].ToString("X2");
                str3 = str3.Substring(1, 1);

                information.FirmwareVersion = str1 + "." + str2 + "." + str3 + "0";

                // coverArray is reused for the state bytes after the serial number has already
                // been stored.
                TypeConverter.ByteSwap(recvData, 9, coverArray, coverArray.Length);
                information.PLCState = BitConverter.ToUInt16(coverArray, 0);
            }
            catch (Exception exp)
            {
                // Only the exception text is kept here; no communication string is appended.
                string msg = exp.Message;
                this._LastErrorMsg = msg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the 422A command with a fixed two-byte payload. Reply bytes 9, 10 and 11 are
        /// printed in decimal, the last two padded to two digits, so 1, 5 and 3 give "1.05.03".
        /// verison stays empty on failure.
        /// </summary>
        protected bool AskIECPLCTypeFirmwareVersion422A(out string verison)
        {
            this._LastErrorMsg = string.Empty;
            verison = "";
            if (!_communication.IsConnected())
            {
                return false;
            }

            _communication.AhPacketFactory.Set422AFuncParams(_slaveID, 1);
            byte[] dataArray = new byte[2] { 0x10, 0x60 };
            byte[] sendData = _communication.AhPacketFactory.Pack(dataArray, dataArray.Length);
            byte[] recvData = null;
            try
            {
                recvData = _communication.SendAndReceive(sendData);
                Debugger.AddStringToDebugLog(ServoTuningUtils.GetCommunicatinErrorCode(sendData, recvData));
                if (recvData.Length == 0 || (!_communication.AhPacketFactory.Unpack(recvData)))
                {
                    throw new Exception(Resources.ReceiveDataFailed);
                }
                string str1 = recvData[9].ToString("D");
                string str2 = recvData[10].ToString("D2");
                string str3 = recvData[11].ToString("D2");
                string str4 = recvData[12].ToString("D2");

                verison = str1 + "." + str2 + "." + str3;
            }
            catch (Exception exp)
            {
                string msg = exp.Message;
                this._LastErrorMsg = msg;
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Tries one Open when disconnected and reports the resulting state. Unlike the command
        /// methods, it leaves _LastErrorMsg untouched.
        /// </summary>
        public bool TestCommunication()
        {
            // check connection
            if (!_communication.IsConnected())
            {
                _communication.Open();
                //if retry open
                if (!_communication.IsConnected())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
