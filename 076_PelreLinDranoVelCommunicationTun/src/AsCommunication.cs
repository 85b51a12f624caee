using System;
using System.Collections.Generic;
using System.Linq;

using static PelreLin.DranoVel.Communication.Protocol.QipLib;
using PelreLin.DranoVel.Communication.Record;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Tunnel.AS.Protocol;
using PelreLin.DranoVel.IO;


namespace PelreLin.DranoVel.Communication.Tunnel.AS
{
    public class AsCommunication
    {
        /// <summary>
        /// CPU codes (4229 system data) of the hardware the AS manager also serves.
        /// </summary>
        public enum AS_Hardware_Id : ushort
        {
            AH_CPU = 0xE050,
            ASDA_NPP = 0x3053,
        }

        private class ASPacketParameter
        {
            public byte SlaveID { get; set; }
            /// <summary>
            /// Dec format
            /// </summary>
            public ushort FuncCode { get; set; }
            public byte[] Data { get; set; }
            public byte[] Command { get; set; }
        }

        /// <summary>
        /// Held as a weak reference so that this object does not keep the record alive.
        /// SendAndReceive fails once the record is gone.
        /// </summary>
        private readonly WeakReference<ICommunicationRecord> _communicationRecord;
        private readonly IModbusSetup _setup;

        /// <summary>
        /// Event for Watchdog reset
        /// </summary>
        public event Action<byte[]> CommgrTimeout;

        public bool IsEnableDebugMsg { get; set; }

        public AsCommunication(IModbusSetup setup, ICommunicationRecord communicationRecord)
        {
            this._setup = setup;
            this._communicationRecord = new WeakReference<ICommunicationRecord>(communicationRecord);
        }

        /// <summary>
        /// 取得 4203 function code 回傳資料
        /// </summary>
        /// <param name="data"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool Get4203FuncRawData(byte[] data, out byte[] result)
        {
            byte[] packagedData = null;
            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = 0, //pointing to slave#0 for COMMGR center
                FuncCode = ASDataStructure.FunctionCode_4203,
                Data = data,
            };
            var isSuccess = this.Pack(requestBlock, out packagedData);
            // The first 5 bytes of the packed frame are dropped and the remainder returned.
            // Nothing is sent to the device; only the frame is built.
            result = new byte[packagedData.Length - 5]; //去頭 去尾                  
            Array.Copy(packagedData, 5, result, 0, result.Length);
            return isSuccess;
        }

        public bool Get4204FuncRawData(byte[] data, out byte[] result)
        {
            byte[] packagedData = null;
            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = 0, //pointing to slave#0 for COMMGR center
                FuncCode = ASDataStructure.FunctionCode_4204,
                Data = data,
            };
            var isSuccess = this.Pack(requestBlock, out packagedData);

            // As with 4203, only the packed frame minus its first 5 bytes is returned, and no
            // request is sent.
            result = new byte[packagedData.Length - 5]; //去頭 去尾                  
            Array.Copy(packagedData, 5, result, 0, result.Length);
            return isSuccess;
        }

        public void ParseExceptionCode(byte[] rawData, out string exceptionCode)
        {
            // Bytes 1 to 4 are rendered as hyphen-separated hex, for example "C2-00-00-01". A null
            // array or one shorter than 5 bytes gives an empty string.
            if (rawData != null && rawData.Length >= 5)
            {
                exceptionCode = BitConverter.ToString(rawData, 1, 4);
            }
            else
            {
                exceptionCode = string.Empty;
            }
        }

        /// <summary>
        /// 0x06 Write Single Register:<br/>
        /// Get Action function<br/>
        /// Function Code:0x0006<br/>
        /// Packet Structure:<br/>
        ///                  [SlaveId]+42+01+06 +(Issue Request) DataLength(2)+Protocol Version(2)+Function Code(2)+Parameter(2) <br/>
        ///                  [SlaveId]+42+01+06 +(Response Reply) DataLength(2)+Protocol Version(2)+Function Code(2)+Parameter(2) + Respond Code(2) + Exception Code<br/>
        ///                  _____________________20Byte_______________________|_______20Byte+2Byte(Response Code)___________________<br/>
        /// </summary>
        /// <param name="commData"></param>
        /// <returns></returns>
        public bool Send0006Func(int slaveID, byte[] data, out byte[] recvData)  //QIP ICMP
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_0006,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 0x01 Read Coil Statu:<br/>
        /// Get Action
        /// <para>Request</para><br/>                            
        ///   Byte Function<br/>
        ///   0   Function Code<br/>
        ///   1   Address Hi<br/>
        ///   2   Address Lo<br/>
        ///   3   Quantity Hi<br/>
        ///   4   Quantity Lo<br/>
        /// <para>Response</para><br/>
        ///   Byte Function<br/>
        ///   0   Function Code<br/>
        ///   1   Byte Count<br/>
        ///   2   Data<br/>
        /// </summary>
        /// <param name="commData"></param>
        /// <returns></returns>
        public bool Send0x01Func(int hexAddress, out byte coil) // => QIP ICCP
        {
            byte[] decResult = new byte[1];
            byte decExceptionCode;

            // A missing setup or Modbus link gives false with coil 0, rather than throwing. The
            // other Modbus wrappers below do not check for this.
            var isSuccess = (_setup?.ModbusComm != null) && _setup.ModbusComm.TryGetCoilStatus(hexAddress, 1, out decResult, out decExceptionCode);
            if (decResult != null && decResult.Length > 0)
            {
                coil = decResult[0];
            }
            else
            {
                coil = 0;
            }

            return isSuccess;
        }

        /// <summary>
        /// 0x03 Read Holding Register:<br/>
        /// Get Action - Function
        /// <para>Request</para>
        ///   Byte Function<br/>
        ///   0   Function Code = 3<br/>
        ///   1   Address Hi<br/>
        ///   2   Address Lo<br/>
        ///   3   Quantity Hi<br/>
        ///   4   Quantity Lo<br/>
        /// <para>Response</para><br/>
        ///   Byte Function<br/>
        ///   0   Function Code = 3<br/>
        ///   1   Byte Count<br/>
        ///   2   Data<br/>
        /// </summary>
        /// <param name="commData"></param>
        /// <returns></returns>
        public bool Send0x03Func(int hexAddress, out short value)
        {
            var isSuccess = _setup.ModbusComm.TryGetWord(hexAddress, out value, out byte decExceptionCode);

            return isSuccess;
        }

        public bool Send0x03Func(int hexAddress, int byteLength, out byte[] resultByte)
        {
            var isSuccess = _setup.ModbusComm.TryGetByteArray(hexAddress, byteLength, out resultByte, out byte decExceptionCode, false);

            return isSuccess;
        }

        /// <summary>
        /// 0x05 Write Single Coil:<br/>
        /// Get Action<br/>
        /// Request:<br/>
        /// Field Name = Function Code 0x05 (1 byte)<br/>
        /// 	1 =  01 hex<br/>
        /// 	1 = 02 hex<br/>
        /// Response:<br/>
        /// Field Name = Function Code 0x05 (1 byte)<br/>
        /// 	1 = 01 hex<br/>
        /// 	1 = 02 hex<br/>
        /// Field Name = Output Address	2 Bytes<br/>
        /// 	2000 0000 hex<br/>
        /// Field Name = Output Value	2 Bytes<br/>
        /// 	0000 0000 hex<br/>
        /// 	0xFF00 = ON<br/>
        /// 	0x0000 = OFF<br/>
        /// 	Other value =  illegalvalue<br/>
        /// Field Name = Error Check (LRC or CRC)<br/>
        /// </summary>
        /// <param name="commData"></param>
        /// <returns></returns>
        public bool Send0x05Func(int hexAddress, bool coilOn)
        {
            var isSuccess = _setup.ModbusComm.TrySetCoil(hexAddress, coilOn, out byte decExceptionCode);

            return isSuccess;
        }

        /// <summary>
        /// 0x06 Write Single Register:<br/>
        /// Get Action<br/>
        /// Request:<br/>
        /// Field Name = Function Code 0x06	(1 byte)<br/>
        /// 	1 = 01 hex<br/>
        /// 	1 = 02 hex<br/>
        /// Response:<br/>
        /// Field Name = Function Code 0x06	(1 byte)<br/>
        /// 	1 = 01 hex<br/>
        /// 	1 = 02 hex<br/>
        /// Field Name = Output Address	2 Bytes<br/>
        /// Field Name = Error Check (LRC or CRC)	<br/>
        /// <para>0x06 will not write to multi-register. If wants to write to</para>
        /// <para>multi-register using 0x10 instead of 0x06. </para><br/>
        /// </summary>
        /// <param name="commData"></param>
        /// <returns></returns>
        public bool Send0x06Func(int hexAddress, short value)
        {
            var isSuccess = _setup.ModbusComm.TrySetValue(hexAddress, value, out byte decExceptionCode);

            return isSuccess;
        }

        /// <summary>
        /// <para>0x10 Write In Multiple Registers:</para><br/>
        /// <para>Get Action</para><br/>
        /// <para>Query:</para>
        /// <para>Field Name = Function 0x10 (hex)</para>
        /// <para>Field Name = Starting Address First Byte (Hi) (hex)</para>
        /// <para>Field Name = Starting Address Second Byte (Hi) (hex)</para>
        /// <para>Field Name = Quantity of Register to be written First</para>
        /// <para>Field Name = Quantity of Register to be written Second</para>
        /// <para>Field Name = Byte Count (hex)</para>
        /// <para>Field Name = Data (hex)</para>
        /// <para>Field Name = Data (hex)</para>
        /// <para>Field Name = Error Check (LRC/CRC)</para>
        /// <para>Response:</para>
        /// <para>Field Name = Function Code 0x10 (hex)</para>
        /// <para>Field Name = Starting Address First Byte (Hi) (hex)</para>
        /// <para>Field Name = Starting Address Second Byte (Hi) (hex)</para>
        /// <para>Field Name = Quantity of Register to be written First</para>
        /// <para>Field Name = Quantity of Register to be written Second</para>
        /// <para>Field Name = Error Check (LRC/CRC)</para>
        /// </summary>
        /// <param name="hexAddress"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public bool Send0x10Func(int hexAddress, byte[] values, bool isBigEndian = true)
        {
            var isSuccess = _setup.ModbusComm.TrySetValue(hexAddress, values, out byte decExceptionCode, isBigEndian);

            return isSuccess;
        }

        /// <summary>
        /// <para>0x67 Get Device Version and Type:</para><br/>
        /// <para>Get Action</para><br/>
        /// <para>Query</para>
        /// <para>Field Name = Function 0x67 (hex)</para>
        /// <para>Field Name = Error Check (LRC/CRC)</para>
        /// <para>Response:</para>
        /// <para>Field Name = Function 0x67 (hex)</para>
        /// <para>Field Name = Major Version Number 1 (hex)</para>
        /// <para>Field Name = Minor Version Number 1 (hex)</para>
        /// <para>Field Name = Machine Type Number 1 (hex)</para>
        /// <para>Field Name = Module Name (hex)</para>
        /// <para>Field Name = Major Version Number 2 (hex)</para>
        /// <para>Field Name = Minor Version Number 2 (hex)</para>
        /// <para>Field Name = Machine Type Number 2 (hex)</para>
        /// <para>Field Name = Error Check (LRC/CRC)</para>
        /// </summary>
        /// <param name="result"></param>
        public bool Send0x67Func(out short majorVersion, out short minorVersion, out short machineType, out short moduleName)
        {
            // The second minor version reported by the device is read but not returned.
            var isSuccess = _setup.ModbusComm.TryReadDeviceId(out majorVersion, out minorVersion, out machineType, out moduleName, out short minorVersion2, out byte decExceptionCode);

            return isSuccess;
        }

        #region 0x42 Modbus TCP communication function

        public bool Send4201Func(int slaveID, byte[] data, out byte[] recvData)  //04
        {
            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4201,
                Data = data,
            };
            byte[] packagedData;
            bool isSuccess;
            if (Pack(requestBlock, out packagedData))
            {
                isSuccess = SendAndReceive(packagedData, out recvData);
            }
            else
            {
                recvData = null;
                isSuccess = false;
            }

            return isSuccess;
        }

        //=> Slave 0X03/0X04
        public bool Send4202Func(int slaveID, byte[] data, out byte[] recvData)  //04
        {
            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4202,
                Data = data,
            };
            byte[] packagedData;
            bool isSuccess;
            if (Pack(requestBlock, out packagedData))
            {
                isSuccess = SendAndReceive(packagedData, out recvData);
            }
            else
            {
                recvData = null;
                isSuccess = false;
            }

            return isSuccess;
        }

        public bool Send4203Func(int slaveID, byte[] data, out byte[] recvData)  //QIP Read Device Param file
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4203,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4204Func(int slaveID, byte[] data, out byte[] recvData)  //QIP Write Device Advanced Param (From Com.Port)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4204,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4211Func(int slaveID, byte[] data, out byte[] recvData)  //QIP read program
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4211,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4212Func(int slaveID, byte[] data, out byte[] recvData)  //QIP write program
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4212,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4213Func(int slaveID, byte[] data, out byte[] recvData)  //QIP set program zero
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4213,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                // After packing, the first 4 bytes of data overwrite frame bytes 5 to 8. This
                // needs data of at least 4 bytes and a packed frame of at least 9 bytes, or
                // Array.Copy throws.
                Array.Copy(requestBlock.Data, 0, packagedData, 5, 4);
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4214Func(int slaveID, byte[] data, out byte[] recvData)  //QIP finish program
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4214,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4215Func(int slaveID, byte[] data, out byte[] recvData)  //QIP protocol test
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4215,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        //=>IO 0x42
        public bool Send4221Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4221,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4222Func(int slaveID, byte[] data, out byte[] recvData) // QIP rst data to default
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4222,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4223 - IO from Slave
        /// </summary>
        public bool Send4223Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4223,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }
        /// <summary>
        /// 4224 - IO to Slave
        /// </summary>
        public bool Send4224Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4224,
                Data = data,
            }; //[Length(2)][ProtocolVersion][ProtocolID][Unit][FunctionCode][Address][Quantity][CRC]

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4226Func(int slaveID, byte[] data, out byte[] recvData) // QIP system data
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4226,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4227Func(int slaveID, byte[] data, out byte[] recvData) // QIP serial param
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4227,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4228Func(int slaveID, byte[] data, out byte[] recvData) // QIP rst data to default
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4228,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4229Func(int slaveID, out byte[] recvData) // QIP system alarm reset
        {
            recvData = null;
            bool localResult = false;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4229,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 422A - Write RITCM(Register Communication)
        /// </summary>
        public bool Send422AFunc(int slaveID, byte[] data, out byte[] recvData) //QIP Ritc Write Register
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_422A,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 422B - Read RITCM(Register Communication)
        /// </summary>
        public bool Send422BFunc(int slaveID, out byte[] recvData) //QIP Ritc Read Register
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_422B,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 422C - RITC Swtich - QIP Config Ritc Setting
        /// </summary>
        public bool Send422CFunc(int slaveID, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_422C,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4231 - Error message from slave's WR,RD,OI
        /// </summary>
        public bool Send4231Func(int slaveID, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4231,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4232 - Socket V1.0.7
        /// </summary>
        public bool Send4232Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4232,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4241 - Large Packet Mode(V1.0.9) - Burst Read From Coil
        /// </summary>
        /// <param name="commandCount">Command 個數, 每個 Command 的樣子是 01563F08 代表讀取 Coil 0x563F, 數量為 8顆</param>
        /// <param name="recvData"></param>
        /// <returns></returns>
        public bool Send4241Func(int slaveID, byte[] data, byte[] command, int commandCount, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4241,
                Data = data,
            };

            // Each command contributes 2 bytes, which land 6 bytes apart in the frame starting at
            // index 9. For example, with commandCount = 3 the bytes go to 9–10, 15–16 and 21–22,
            // taken from command[0..1], [2..3] and [4..5]. The command array must therefore hold
            // at least 2 × commandCount bytes.
            int index = 0;
            int index2 = 0;
            if (this.Pack(requestBlock, out packagedData))
            {
                for (int i = 0; i < commandCount; i++)
                {
                    packagedData[9 + index] = command[0 + index2];
                    packagedData[10 + index] = command[1 + index2];

                    index += 6;
                    index2 += 2;
                }

                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4242 - External Comm (V1.0.10) Writing Coil to Slave PelreLin
        /// </summary>
        public bool Send4242Func(int slaveID, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4242,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4243 - COM Port Asynchronous Flag V1.0.10
        /// (1: Asynchronous mode) (0: Synchronous mode)
        /// </summary>
        public bool Send4243Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            byte[] packagedData = null;
            recvData = null;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4243,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }


        /// <summary>
        /// 4251 - Comm. Memory Config Read  (V1.1.0)
        /// (Config Ritc 讀取到的值)
        /// </summary>
        public bool Send4251Func(int slaveID, byte[] data, out byte[] recvData)  //QIP Config Ritc Read Form Device
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4251,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4252 - Comm. Memory Config Write  (V1.1.0)
        /// </summary>
        public bool Send4252Func(int slaveID, byte[] data, out byte[] recvData)  //QIP Config Ritc  Write To Device
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4252,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4253 - Comm. Memory Data Read    (V1.1.0)
        /// </summary>
        public bool Send4253Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4253,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4254 - Comm. Memory Data Write  (V1.1.0)
        /// </summary>
        public bool Send4254Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4254,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4255 - Comm. Memory Data Read    (V1.1.0)
        /// </summary>
        public bool Send4255Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4255,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4256 - Comm. Memory Data Write  (V1.1.0)
        /// </summary>
        public bool Send4256Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4256,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4257 - Comm. Memory Data Write Block   (V1.1.0)
        /// </summary>
        public bool Send4257Func(int slaveID, byte[] data, out byte[] recvData) // QIP PelreLin IO Area Access
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4257,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4258 - Comm. Memory Data Read Block     (V1.1.0)
        /// </summary>
        public bool Send4258Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4258,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 425B - ELC Ethernet LAN Config (ESE Save Config)
        /// </summary>
        public bool Send425BFunc(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_425B,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 425D - Digital I/O Comm Mode Switch (PLC-Back, PC-Back, PT-Back)
        /// </summary> 
        public bool Send425DFunc(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_425D,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 425E - Analog I/O Comm Mode Switch (PLC-Back, PC-Back, PT-Back )
        /// </summary>
        public bool Send425EFunc(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_425E,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4261 - Read 265 Burst Mode (16/32bit addresses)
        /// </summary> 
        public bool Send4261Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4261,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4262 - Write 265 Burst Mode (16/32bit addresses)
        /// </summary> 
        public bool Send4262Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4262,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4263 - Burst Read From Reg & Coil (V1.1.0)
        /// </summary> 
        public bool Send4263Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4263,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4264 - Burst Write To Reg & Coil (V1.1.0)
        /// </summary> 
        public bool Send4264Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4264,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        //=> IO Updated 4265 / 4266 / 4267 / 4268 (Connect From Slave Devices)
        public bool Send4265Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4265,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4266Func(int slaveID, byte[] data, out byte[] recvData) // Connect From Slave Devices
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4266,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4267Func(int slaveID, byte[] data, out byte[] recvData) // Connect From Slave Devices
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4267,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send4268Func(int slaveID, byte[] data, out byte[] recvData) // Connect From Slave Devices
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4268,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4269 - 告訴 Slave 設定某個操作行為, 例如 Reset System Alarm
        /// </summary>
        public bool Send4269Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4269,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 426A - 獲取 Alarm 狀態與內容
        /// </summary>
        public bool Send426AFunc(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_426A,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4271 - 預留給 net Config(A Server)
        /// </summary>
        public bool Send4271Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4271,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4272 - 預留給 net Config(A Server)
        /// </summary>
        public bool Send4272Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4272,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4273 - 預留給 net Config (B Config)
        /// </summary>
        public bool Send4273Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4273,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4274 - 預留給 net Config (B Server)
        /// </summary>
        public bool Send4274Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4274,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4275 - 預留給 net Config (B V4 Config)
        /// </summary>
        public bool Send4275Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4275,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4276 - 預留給 net Config (B V4 Server)
        /// </summary>
        public bool Send4276Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4276,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4277 - 預留給 net Config (B V6 Config)
        /// </summary>
        public bool Send4277Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4277,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        /// <summary>
        /// 4278 - 預留給 net Config (B V6 Server)
        /// </summary>
        public bool Send4278Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_4278,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send42A1Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = 0x42A1,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        public bool Send42E2Func(int slaveID, byte[] data, out byte[] recvData)
        {
            bool localResult = false;
            recvData = null;
            byte[] packagedData;

            ASPacketParameter requestBlock = new ASPacketParameter
            {
                SlaveID = (byte)slaveID,
                FuncCode = ASDataStructure.FunctionCode_42E2,
                Data = data,
            };

            if (this.Pack(requestBlock, out packagedData))
            {
                //send it to COM property
                localResult = this.SendAndReceive(packagedData, out recvData);
            }

            return localResult;
        }

        #endregion

        #region 0x47 phase II

        #region 47.1 - 0x14 Read Device Parameter File
        /// <summary>
        /// Qip Compatibility Check
        /// </summary>
        /// <param name="supportParamBackup"></param>
        /// <param name="hasPassword"></param>
        /// <returns></returns>
        public bool Send470114Func(out bool supportParamBackup, out bool hasPassword)
        {
            supportParamBackup = false;
            hasPassword = false;

            var isSuccess = this._setup.ModbusComm.TryReadDeviceStatus(
                address: 0,
                number: 12,
                result: out byte[] result,
                out byte decExceptionCode);

            // An empty or null status read is treated as failure even if the Modbus call itself
            // reported success, so that result[0] and result[1] are never read from an empty
            // array.
            if (result == null
                || result.Length == 0)
            {
                isSuccess = false;
                LogService.Error("Send470114Func: The reuslt is empty.");
            }

            if (isSuccess)
            {
                // The first two result bytes are read as a little-endian word, with result[1] as
                // the high byte. Bit 6 is the password flag and bit 7 is the backup-support flag.
                // For example, result[0] = 0xC0 and result[1] = 0x00 give 0x00C0, so both flags
                // are true.
                string Str = "0X" + result[1].ToString("X2") + result[0].ToString("X2");
                int i = Convert.ToInt32(Str, 16);

                if (((i >> 6) & 0x0001) == 1)
                {
                    hasPassword = true;
                }
                else
                {
                    hasPassword = false;
                }

                if (((i >> 7) & 0x0001) == 1)
                {
                    supportParamBackup = true;
                }
                else
                {
                    supportParamBackup = false;
                }
            }

            return isSuccess;
        }
        #endregion

        #region 47.1 - 0x17 Write Parameter Data
        /// <summary>
        /// Function Code 23(0x17 hex) Write Device Parameter File
        /// </summary>
        /// <param name="startAddress">The starting address of the data region to be written.</param>
        /// <param name="data">The data to be written.</param>
        /// <returns></returns>
        public bool Send470117Func(ushort startAddress, byte[] data)
        {
            var numberOfWrittenData = 0;
            // The byte count is cast to ushort, so data longer than 65535 bytes wraps. The count
            // the device reports as actually written is not passed back to the caller.
            var isSuccess = this._setup.ModbusComm.TryWriteDeviceParameterFile(
                numberOfWrittenData: (ushort)data.Length,
                startAddress,
                data,
                numberOfActualWrittenData: out numberOfWrittenData,
                out byte decExceptionCode);

            return isSuccess;
        }
        #endregion

        #region 47.1 - 0x18 Check/Authenticate Device Compatibility
        /// <summary>
        /// Function Code 24(0x18 hex) Check/Authenticate Device Compatibility<br/>
        /// [Response code and authentication result must comply with Table 1/2 in Appendix-A]
        /// </summary>
        /// <param name="mode">Compatibility check mode.[See Appendix.A-Table 2]</param>
        /// <param name="rule">Table 1 in Appendix.A. Authentication target and rule settings.[See Appendix.A-Table 1]</param>
        /// <param name="productCode">Target validation device code. rule = '1' is valid.[MSB order]</param>
        /// <param name="firmwareVersion">Target validation firmware version range. rule = '1' is valid.[MSB order]</param>
        /// <param name="password">Password for device authentication. rule = '1' is valid.[MSB order]</param>
        /// <param name="checkResult">Response code and authentication result must comply with Table 1/2 in Appendix-A.</param>
        /// <returns></returns>
        public bool Send470118Func(
            CompatibilityCheckMode mode,
            CompatibilityCheckRule rule,
            byte[] productCode,
            byte[] firmwareVersion,
            byte[] password,
            out ushort checkResult)
        {
            var decExceptionCode = (byte)0;
            var data = new List<byte>();

            // BitConverter follows the machine's byte order, which is little-endian on .NET
            // Framework. Reversing puts mode and rule in big-endian (MSB first) order, so mode
            // 0x0102 is sent as 01 02.
            var modeByteArray = BitConverter.GetBytes((ushort)mode);
            Array.Reverse(modeByteArray);
            data.AddRange(modeByteArray);

            var ruleByteArray = BitConverter.GetBytes((ushort)rule);
            Array.Reverse(ruleByteArray);
            data.AddRange(ruleByteArray);

            // The product code, firmware version and password are appended as given, without
            // length checks. Their order after mode and rule is fixed by this sequence.
            data.AddRange(productCode);
            data.AddRange(firmwareVersion);
            data.AddRange(password);

            // dataLength is always 0x0A, whatever the length of the assembled data.
            var isSuccess = this._setup.ModbusComm.TryCheckDeviceCompatibility(
                addressType: CheckDeviceCompatibilityAddressType.CompatibilityCheckMode,
                dataLength: 0x0A,
                data: data.ToArray(),
                checkResult: out checkResult,
                exceptionCode: out decExceptionCode);

            return isSuccess;
        }
        #endregion

        public bool TryIOConfigurationRead(byte slaveId, IOConfigurationReadArea area, out byte[] receivedData, out byte[] response)
        {
            return this.TryIOConfigurationRead(slaveId, (short)area, out receivedData, out response);
        }

        public bool TryIOConfigurationRead(byte slaveId, IOConfigurationReadArea area, byte[] sendingData, out byte[] receivedData, out byte[] response)
        {
            return this.TryIOConfigurationRead(slaveId, (short)area, sendingData, out receivedData, out response);
        }

        public bool TryIOConfigurationRead(byte slaveId, short area, out byte[] receivedData, out byte[] response)
        {
            return this.TryIOConfigurationRead(slaveId, area, Array.Empty<byte>(), out receivedData, out response);
        }

        /// <summary>
        /// The area code goes first as two big-endian bytes, followed by any sendingData. For
        /// example, area 0x0102 with sendingData {AA} is sent as 01 02 AA.
        /// </summary>
        public bool TryIOConfigurationRead(byte slaveId, short area, byte[] sendingData, out byte[] receivedData, out byte[] response)
        {
            var data = new byte[sendingData.Length + 2];
            data[0] = (byte)(area >> 8);
            data[1] = (byte)area;
            if (sendingData.Any())
                Buffer.BlockCopy(sendingData, 0, data, 2, sendingData.Length);

            // A valid reply is at least 7 bytes: address, 0x42, 0x58, a 2-byte count, and the
            // 2-byte area echo. The count must equal the bytes after the 5-byte header, and the
            // area echo must match the request.
            var isSuccess =
                this.Send4258Func(slaveId, data, out response)
                && response.Length >= (1 + 1 + 1 + 2 + 2)
                && response[0] == slaveId // address
                && response[1] == 0x42 // function code
                && response[2] == 0x58 // sub function code
                && (((response[3] << 8) | response[4]) == (response.Length - 5)) // byte count
                && response[5] == data[0] // area code Hi
                && response[6] == data[1]; // area code Lo

            if (isSuccess)
            {
                // The payload starts after the area echo. For a 10-byte reply with count 00 05,
                // receivedData is the 3 bytes at indexes 7 to 9. On any mismatch receivedData is
                // empty, never null.
                receivedData = new byte[response.Length - 7];
                if (receivedData.Length != 0)
                    Buffer.BlockCopy(response, 7, receivedData, 0, receivedData.Length);
            }
            else
            {
                receivedData = Array.Empty<byte>();
            }

            return isSuccess;
        }

        public bool TryIOConfigurationWrite(byte slaveId, IOConfigurationWriteArea area, out byte[] response)
        {
            return this.TryIOConfigurationWrite(slaveId, (short)area, out response);
        }

        public bool TryIOConfigurationWrite(byte slaveId, IOConfigurationWriteArea area, byte[] data, out byte[] response)
        {
            return this.TryIOConfigurationWrite(slaveId, (short)area, data, out response);
        }

        public bool TryIOConfigurationWrite(byte slaveId, short area, out byte[] response)
        {
            return this.TryIOConfigurationWrite(slaveId, area, Array.Empty<byte>(), out response);
        }

        /// <summary>
        /// The area code is prefixed big-endian, as for reads. The reply is passed back without
        /// checking its layout.
        /// </summary>
        public bool TryIOConfigurationWrite(byte slaveId, short area, byte[] data, out byte[] response)
        {
            var buffer = new byte[data.Length + 2];
            buffer[0] = (byte)(area >> 8);
            buffer[1] = (byte)area;
            if (data.Any())
                Buffer.BlockCopy(data, 0, buffer, 2, data.Length);

            var isSuccess = this.Send4257Func(slaveId, buffer, out response);

            return isSuccess;
        }

        #region PT Parameter Write Finish (47)
        /// <summary>
        /// The request is sent straight through the Modbus link, not through Pack, so it skips the
        /// connection check, recording and CommgrTimeout used by the Send42xx methods.
        /// </summary>
        public bool TryParameterWriteFinish(byte id, short accessCode, out ExceptionCode? exceptionCode)
        {
            var request = new byte[]
            {
                id,
                0x42, // function code
                0x22, // sub function code
                0x00, // length Hi
                0x04, // length Lo
                (byte)(accessCode >> 8), // Access code Hi
                (byte)accessCode, // Access code Lo
                0x00, // program type Hi
                0x03, // program type Lo
            };

            var response = default(byte[]);
            this._setup.ModbusComm.SendAndReceive(request, request.Length, out response);

            // Only a 5-byte reply whose id and sub-function match is interpreted. Any other reply
            // returns false with no exception code.
            if (response != null
                && response.Length == 5 // id + function code + data (2 bytes) + exception code = 1 + 1 + 2 + 1
                && response[0] == request[0] // id
                && response[2] == request[2] // sub function code
            ) // well-formed
            {
                if (response[1] == request[1] // function code
                    && response[3] == 0x00 // no exception code Hi
                    && response[4] == 0x00 // no exception code Lo
                ) // operation success
                {
                    exceptionCode = default(ExceptionCode?);
                    return true;
                }
                else if (response[1] == request[1] + 128 // function code with error
                ) // operation failure
                {
                    exceptionCode = (ExceptionCode)(ushort)(response[3] << 8 | response[4]);
                    return false;
                }
            }

            exceptionCode = default(ExceptionCode?);
            return false;
        }
        #endregion
        #region Program Read/Write (V2.1.0)
        /// <summary>
        /// PT Program Read (V2.1.0)
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="programType"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <param name="maximumDataLengthPerRequest"></param>
        /// <param name="data"></param>
        /// <param name="latestResponse">
        /// If the method run successfully, it is the last response received
        /// from slave. For comparison, if the method run unsuccessfully,
        /// it is the response that PcLink is unable to reach to some extent.<br/>
        /// The received data can be copied from byte 9 to the end of the response.
        /// </param>
        /// <returns></returns>
        public bool TryProgramRead(byte slaveId, short programType, int offset, int length, short maximumDataLengthPerRequest, out byte[] data, out byte[] latestResponse)
        {
            latestResponse = Array.Empty<byte>();

            // data is sized to the full requested length up front. On a failed chunk it is trimmed
            // to the bytes received so far.
            data = new byte[length];
            var request = new byte[8];
            request[0] = (byte)(programType >> 8); // Program Type Hi
            request[1] = (byte)programType; // Program Type Lo

            var receivedDataOffset = 0;
            // The read is split into requests of at most maximumDataLengthPerRequest bytes each.
            // For example, length 1000 with a maximum of 256 gives requests of 256, 256, 256 and
            // 232 bytes, with offsets advancing by the same amounts. The maximum must be greater
            // than zero, or the offset never advances.
            while (receivedDataOffset < data.Length)
            {
                length = data.Length - receivedDataOffset;
                if (length > maximumDataLengthPerRequest)
                    length = maximumDataLengthPerRequest;

                // The start address is sent as 4 big-endian bytes and the chunk length as 2. A
                // chunk length above 65535 would not fit those 2 bytes.
                request[2] = (byte)(offset >> 24); // Start Address Hi
                request[3] = (byte)(offset >> 16); // Start Address
                request[4] = (byte)(offset >> 8); // Start Address
                request[5] = (byte)offset; // Start Address Lo
                request[6] = (byte)(length >> 8); // Request Data Length Hi
                request[7] = (byte)length; // Request Data Length Lo

                byte[] response;
                var isSuccess = this.Send4211Func(slaveId, request, out response);
                latestResponse = response ?? Array.Empty<byte>();
                if (isSuccess == false)
                {
                    Array.Resize(ref data, receivedDataOffset);

                    return false;
                }

                // Each reply's payload is taken from byte 9 onward, and exactly the requested
                // chunk length is copied, so a shorter reply makes BlockCopy throw.
                Buffer.BlockCopy(response, 9, data, receivedDataOffset, length);
                receivedDataOffset += length;
                offset += length;
            }

            return true;
        }

        /// <summary>
        /// PT Program Write (V2.1.0)
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="accessCode"></param>
        /// <param name="programType"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public bool TryProgramWrite(byte slaveId, short accessCode, short programType, out byte[] response)
        {
            var request = new byte[]
            {
                (byte)(accessCode >> 8),    // Access Code Hi
                (byte)accessCode,           // Access Code Lo
                (byte)(programType >> 8),   // Program Type Hi
                (byte)programType           // Program Type Lo
            };
            var isSuccess = this.Send4212Func(slaveId, request, out response);
            if (isSuccess == false) // 不符合 4212 的基本長度
                return false;

            return true;
        }

        /// <summary>
        /// PT Program Write (V2.1.0)
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="accessCode"></param>
        /// <param name="programType"></param>
        /// <param name="data"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public bool TryProgramWrite(byte slaveId, short accessCode, short programType, out byte[] data, out byte[] response)
        {
            var request = new byte[]
            {
                (byte)(accessCode >> 8),    // Access Code Hi
                (byte)accessCode,           // Access Code Lo
                (byte)(programType >> 8),   // Program Type Hi
                (byte)programType           // Program Type Lo
            };
            var isSuccess = this.Send4212Func(slaveId, request, out response);
            if (isSuccess == false) // 不符合 4212 的基本長度
            {
                data = Array.Empty<byte>();
                return false;
            }

            // Everything after the 5-byte header is handed back as data.
            data = new byte[response.Length - 5]; // - header(5)
            Buffer.BlockCopy(response, 5, data, 0, data.Length);
            return true;
        }

        /// <summary>
        /// PT Program Write (V2.1.0)
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="accessCode"></param>
        /// <param name="programType"></param>
        /// <param name="data"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public bool TryProgramWrite(byte slaveId, short accessCode, short programType, byte[] data, out byte[] response)
        {
            // The request is a 4-byte header (access code, then program type, each big-endian)
            // followed by the data as given.
            var request = new byte[(2 + 2) + data.Length];
            request[0] = (byte)(accessCode >> 8); // Access Code Hi
            request[1] = (byte)accessCode; // Access Code Lo
            request[2] = (byte)(programType >> 8); // Program Type Hi
            request[3] = (byte)programType; // Program Type Lo
            Buffer.BlockCopy(data, 0, request, 4, data.Length);

            var isSuccess = this.Send4212Func(slaveId, request, out response);
            if (isSuccess == false) // 不符合 4212 的基本長度
                return false;

            return true;
        }

        /// <summary>
        /// PT Program Write (V2.1.0)
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="accessCode"></param>
        /// <param name="programType"></param>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="maximumDataLengthPerRequest"></param>
        /// <param name="latestResponse">
        /// If the method run successfully, it is the last response received
        /// from slave. For comparison, if the method run unsuccessfully,
        /// it is the response that PcLink is unable to reach to some extent.
        /// </param>
        /// <returns></returns>
        public bool TryProgramWrite(byte slaveId, short accessCode, short programType, int offset, byte[] data, short maximumDataLengthPerRequest, out byte[] latestResponse)
        {
            latestResponse = Array.Empty<byte>();

            var request = new byte[]
            {
                (byte)(accessCode >> 8), // Access Code Hi
                (byte)accessCode, // Access Code Lo
                (byte)(programType >> 8), // Progrma Type Hi
                (byte)programType, // Progrma Type Lo
            };

            // Each chunk is sent as a 10-byte header (access code, program type, 4-byte start
            // address, 2-byte length) plus at most maximumDataLengthPerRequest bytes. For example,
            // 600 bytes with a maximum of 256 at offset 0 are sent at offsets 0, 256 and 512 with
            // lengths 256, 256 and 88. The first failed chunk stops the loop, and latestResponse
            // then holds that chunk's reply.
            var sendedDataOffset = 0;
            while (sendedDataOffset < data.Length)
            {
                var length = data.Length - sendedDataOffset;
                if (length > maximumDataLengthPerRequest)
                    length = maximumDataLengthPerRequest;

                var datumRequest = new byte[request.Length + 6 + length];
                Buffer.BlockCopy(request, 0, datumRequest, 0, request.Length);
                datumRequest[4] = (byte)(offset >> 24); // Start address Hi
                datumRequest[5] = (byte)(offset >> 16); // Start address
                datumRequest[6] = (byte)(offset >> 8); // Start address
                datumRequest[7] = (byte)offset; // Start address Lo
                datumRequest[8] = (byte)(length >> 8); // Write data length Hi
                datumRequest[9] = (byte)length; // Write data length Lo
                Buffer.BlockCopy(data, sendedDataOffset, datumRequest, 10, length);

                byte[] response;
                var isSuccess = this.Send4212Func(slaveId, datumRequest, out response);
                latestResponse = response ?? Array.Empty<byte>();
                if (isSuccess == false)
                    return false;

                sendedDataOffset += length;
                offset += length;
            }

            return true;
        }
        #endregion
        #endregion

        #region Function

        /// <summary>
        /// Builds the wire frame for a request. A null frame reports failure to the caller, which
        /// then sends nothing.
        /// </summary>
        private bool Pack(ASPacketParameter requestBlock, out byte[] sendData)
        {
            using (ASWrapper aSWrapper = new ASWrapper())
            {
                aSWrapper.SetStationNumber(requestBlock.SlaveID);

                // 0x42A1 bypasses the wrapper. The caller's data goes out as the finished frame,
                // so it must already hold the full frame, including the bytes at index 1 and 2
                // that SendAndReceive compares against the reply.
                if (requestBlock.FuncCode == 0x42A1)
                {
                    sendData = requestBlock.Data;
                }
                else
                {
                    aSWrapper.ASComm(requestBlock.FuncCode, requestBlock.Data, out sendData);
                }
            }

            if (sendData != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 傳送 數據 並等待 comgr 回傳值
        /// </summary>
        /// <param name="sendCommandPackage"></param>
        /// <param name="recvData"></param>
        /// <returns>
        /// 若 return False, 若 ACK/NAK 則返回 PacketRespond.ExceptionCode <br/>
        /// 或 是 COMGRCenter 逾時、計算機-COMMGR 連線逾時 返回 null
        /// </returns>
        private bool SendAndReceive(byte[] sendCommandPackage, out byte[] recvData)
        {
            // The link state is checked before anything is recorded or sent. While disconnected,
            // CommgrTimeout is raised with null rather than with received bytes, and the method
            // returns false at once.
            if (!_setup.ModbusComm.IsConnected)
            {
                LogService.Error("ModbusComm is disconnected to COMMGR");
                this.CommgrTimeout?.Invoke(null);
                recvData = null;
                return false;
            }

            // The record is held only weakly. If it has been collected, the request is never sent
            // and the call returns false without raising CommgrTimeout, so the caller must keep
            // the record alive for as long as this object is used.
            if (!_communicationRecord.TryGetTarget(out var record))
            {
                recvData = null;
                return false;
            }
            record.Record("Send", sendCommandPackage);
            this._setup.ModbusComm.SendAndReceive(sendCommandPackage, sendCommandPackage.Length, out recvData);
            record.Record("Recv", recvData);
            var isFailure = false;
            var isSuccess = false;
            // A response with a matching function and sub-function and a declared length no larger
            // than the bytes received counts as success. A response whose byte 1 or byte 2 differs
            // from the request is neither a success nor a failure here, so it returns false
            // without raising CommgrTimeout.
            if (recvData != null)
            {
                if (recvData.Length >= 5)
                {
                    // Bytes 3 and 4 carry a big-endian count of the bytes after the 5-byte header.
                    // For example, 00 06 followed by six payload bytes gives lengthFromAS = 6 and
                    // lengthActual = 6, which passes.
                    int lengthFromAS = recvData[3] << 8 | recvData[4];
                    int lengthActual = recvData.Length - 5;
                    if (sendCommandPackage[1] == recvData[1] && sendCommandPackage[2] == recvData[2] && lengthFromAS <= lengthActual)
                    {
                        isSuccess = true;
                    }
                    else if (sendCommandPackage[1] == recvData[1] && sendCommandPackage[2] == recvData[2])
                    {
                        // For these 0x42 sub-functions the declared length is not checked against
                        // the received length: a matching function code alone is enough for
                        // success.
                        if (recvData[1] == 0x42
                            && (recvData[2] == 0xA1 || recvData[2] == 0x22 || recvData[2] == 0x15
                                || recvData[2] == 0x52 || recvData[2] == 0x53))
                        {
                            isSuccess = true;
                        }
                        else
                        {
                            // Reached when the function and sub-function match but fewer bytes
                            // arrived than the header declares.
                            var message = $"SendAndReceive() => FunCode is incorrect, Data: {BitConverter.ToString(recvData)}";
                            LogService.Error(message);
                            record.Record(message);

                            isFailure = true;
                        }
                    }
                }
                else
                {
                    var message = $"SendAndReceive() => Recv packet is incomplete, Data: {BitConverter.ToString(recvData)}";
                    LogService.Error(message);
                    record.Record(message);

                    isFailure = true;
                }
            }
            else
            {
                isFailure = true;
            }

            if (recvData == null)
            {
                LogService.Error("[Title]ASCommunication\n[Function]SendAndReceive\nRecvData is empty");
                record.Record("[Title]ASCommunication\n[Function]SendAndReceive\nRecvData is empty");
            }

            // Every failure path, including a null response and a response shorter than 5 bytes,
            // raises CommgrTimeout with whatever was received.
            if (isFailure)
            {
                LogService.Error("[Title]ASCommunication, [Function]SendAndReceive, Time out error");
                this.CommgrTimeout?.Invoke(recvData);
            }

            return isSuccess;
        }
        #endregion
    }
}
