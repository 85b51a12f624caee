using System;

using PelreLin.DranoVel.Communication.Record;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Communication.Tunnel.Corner
{
    /// <summary>
    /// The Corner controller's tunnel through the communication manager: the controller protocol
    /// (function 0x42) and the plain Modbus functions, sent on the setup's Modbus link. A 0x42
    /// request is the station number, the function code (two bytes, high first: 0x42 and the
    /// command), the byte count of the data (two bytes, high first) and the data; the reply has
    /// the same 5-byte head followed by its data.
    /// </summary>
    public class CornerCommunication
    {
        private readonly WeakReference<ICommunicationRecord> _communicationRecord;
        private readonly IModbusSetup _setup;

        /// <summary>
        /// Raised when a request gets no (valid) reply or the link is down.
        /// </summary>
        public event Action CommgrTimeout;

        public bool IsEnableDebugMsg { get; set; }

        public CornerCommunication(IModbusSetup setup, ICommunicationRecord communicationRecord)
        {
            this._setup = setup;
            this._communicationRecord = new WeakReference<ICommunicationRecord>(communicationRecord);
        }

        #region Modbus functions
        public bool Send0x01Func(int hexAddress, out byte coil)
        {
            byte[] decResult = new byte[1];
            var isSuccess = (_setup?.ModbusComm != null) && _setup.ModbusComm.TryGetCoilStatus(hexAddress, 1, out decResult, out byte decExceptionCode);
            coil = decResult != null && decResult.Length > 0 ? decResult[0] : (byte)0;
            return isSuccess;
        }

        public bool Send0x03Func(int hexAddress, out short value)
        {
            return _setup.ModbusComm.TryGetWord(hexAddress, out value, out byte decExceptionCode);
        }

        public bool Send0x03Func(int hexAddress, int byteLength, out byte[] resultByte)
        {
            return _setup.ModbusComm.TryGetByteArray(hexAddress, byteLength, out resultByte, out byte decExceptionCode, false);
        }

        public bool Send0x05Func(int hexAddress, bool coilOn)
        {
            return _setup.ModbusComm.TrySetCoil(hexAddress, coilOn, out byte decExceptionCode);
        }

        public bool Send0x06Func(int hexAddress, short value)
        {
            return _setup.ModbusComm.TrySetValue(hexAddress, value, out byte decExceptionCode);
        }

        public bool Send0x10Func(int hexAddress, byte[] values, bool isBigEndian = true)
        {
            return _setup.ModbusComm.TrySetValue(hexAddress, values, out byte decExceptionCode, isBigEndian);
        }

        public bool Send0x67Func(out short majorVersion, out short minorVersion, out short machineType, out short moduleName)
        {
            return _setup.ModbusComm.TryReadDeviceId(out majorVersion, out minorVersion, out machineType, out moduleName, out short minorVersion2, out byte decExceptionCode);
        }

        /// <summary>
        /// 0x47 01 14: reads the device status; bit 6 of its first word tells a password is set,
        /// bit 7 that the parameter backup is supported.
        /// </summary>
        public bool Send470114Func(out bool supportParamBackup, out bool hasPassword)
        {
            supportParamBackup = false;
            hasPassword = false;
            var isSuccess = this._setup.ModbusComm.TryReadDeviceStatus(
                address: 0,
                number: 12,
                result: out byte[] result,
                out byte decExceptionCode);
            if (result == null || result.Length == 0)
            {
                isSuccess = false;
                LogService.Error("Send470114Func: The result is empty.");
            }
            if (isSuccess)
            {
                int status = result[1] << 8 | result[0];
                hasPassword = ((status >> 6) & 0x0001) == 1;
                supportParamBackup = ((status >> 7) & 0x0001) == 1;
            }
            return isSuccess;
        }

        /// <summary>
        /// 0x47 01 17: writes a piece of the device parameter file from startAddress.
        /// </summary>
        public bool Send470117Func(ushort startAddress, byte[] data)
        {
            return this._setup.ModbusComm.TryWriteDeviceParameterFile(
                numberOfWrittenData: (ushort)data.Length,
                startAddress,
                data,
                numberOfActualWrittenData: out int numberOfWrittenData,
                out byte decExceptionCode);
        }
        #endregion

        #region 0x42 controller protocol
        /// <summary>The 4203 request (slave 0, the manager itself) without its 5-byte head; nothing is sent.</summary>
        public bool Get4203FuncRawData(byte[] data, out byte[] result) => RawData(0x4203, data, out result);

        /// <summary>The 4204 request (slave 0, the manager itself) without its 5-byte head; nothing is sent.</summary>
        public bool Get4204FuncRawData(byte[] data, out byte[] result) => RawData(0x4204, data, out result);

        public bool Send4203Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4203, data, out recvData);
        public bool Send4211Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4211, data, out recvData);
        public bool Send4212Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4212, data, out recvData);
        public bool Send4213Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4213, data, out recvData);
        public bool Send4214Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4214, data, out recvData);
        public bool Send4216Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4216, data, out recvData);
        public bool Send4221Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4221, data, out recvData);
        public bool Send4224Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4224, data, out recvData);
        public bool Send4226Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4226, data, out recvData);
        public bool Send4227Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4227, data, out recvData);
        public bool Send4228Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4228, data, out recvData);
        public bool Send4229Func(int slaveID, out byte[] recvData) => Send(slaveID, 0x4229, null, out recvData);
        public bool Send422AFunc(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x422A, data, out recvData);
        public bool Send422CFunc(int slaveID, out byte[] recvData) => Send(slaveID, 0x422C, null, out recvData);
        public bool Send4231Func(int slaveID, out byte[] recvData) => Send(slaveID, 0x4231, null, out recvData);
        public bool Send4232Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4232, data, out recvData);
        public bool Send4242Func(int slaveID, out byte[] recvData) => Send(slaveID, 0x4242, null, out recvData);
        public bool Send4271Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4271, data, out recvData);
        public bool Send4272Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4272, data, out recvData);
        public bool Send4273Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4273, data, out recvData);
        public bool Send4274Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4274, data, out recvData);
        public bool Send4275Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4275, data, out recvData);
        public bool Send4276Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4276, data, out recvData);
        public bool Send4277Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4277, data, out recvData);
        public bool Send4278Func(int slaveID, byte[] data, out byte[] recvData) => Send(slaveID, 0x4278, data, out recvData);

        /// <summary>
        /// 4241 - burst read of coils: the data (register names) is framed, then each command's
        /// two address bytes are put in the frame from index 9, 6 bytes apart.
        /// </summary>
        public bool Send4241Func(int slaveID, byte[] data, byte[] command, int commandCount, out byte[] recvData)
        {
            recvData = null;
            byte[] frame = Pack(slaveID, 0x4241, data);
            for (int i = 0; i < commandCount; i++)
            {
                frame[9 + 6 * i] = command[2 * i];
                frame[10 + 6 * i] = command[2 * i + 1];
            }
            return SendAndReceive(frame, out recvData);
        }

        /// <summary>
        /// 42A1 - the data is already the whole frame and goes out as it is.
        /// </summary>
        public bool Send42A1Func(int slaveID, byte[] data, out byte[] recvData)
        {
            recvData = null;
            return data != null && SendAndReceive(data, out recvData);
        }
        #endregion

        #region Function
        private bool Send(int slaveID, ushort funcCode, byte[] data, out byte[] recvData)
        {
            return SendAndReceive(Pack(slaveID, funcCode, data), out recvData);
        }

        private bool RawData(ushort funcCode, byte[] data, out byte[] result)
        {
            byte[] frame = Pack(0, funcCode, data);
            result = new byte[frame.Length - 5];
            Array.Copy(frame, 5, result, 0, result.Length);
            return true;
        }

        private static byte[] Pack(int slaveID, ushort funcCode, byte[] data)
        {
            int length = data?.Length ?? 0;
            byte[] frame = new byte[5 + length];
            frame[0] = (byte)slaveID;
            frame[1] = (byte)(funcCode >> 8);
            frame[2] = (byte)funcCode;
            frame[3] = (byte)(length >> 8);
            frame[4] = (byte)length;
            if (length > 0)
                Array.Copy(data, 0, frame, 5, length);
            return frame;
        }

        /// <summary>
        /// Sends a frame and waits for the manager's reply. A reply counts when its function code
        /// matches the request and it holds the byte count its head declares; anything else (no
        /// reply, a short or exception reply) raises CommgrTimeout and returns false with what came.
        /// </summary>
        private bool SendAndReceive(byte[] sendCommandPackage, out byte[] recvData)
        {
            recvData = null;
            if (_setup?.ModbusComm == null || !_setup.ModbusComm.IsConnected)
            {
                LogService.Error("ModbusComm is disconnected to COMMGR");
                this.CommgrTimeout?.Invoke();
                return false;
            }

            _communicationRecord.TryGetTarget(out var record);
            record?.Record("Send", sendCommandPackage);
            this._setup.ModbusComm.SendAndReceive(sendCommandPackage, sendCommandPackage.Length, out recvData);
            record?.Record("Recv", recvData);

            bool isSuccess = recvData != null && recvData.Length >= 5
                && sendCommandPackage[1] == recvData[1] && sendCommandPackage[2] == recvData[2]
                && ((recvData[3] << 8) | recvData[4]) <= recvData.Length - 5;
            if (!isSuccess)
            {
                var message = "[Title]CornerCommunication, [Function]SendAndReceive, no valid reply: " + (recvData == null ? "null" : BitConverter.ToString(recvData));
                LogService.Error(message);
                record?.Record(message);
                this.CommgrTimeout?.Invoke();
            }
            return isSuccess;
        }
        #endregion
    }
}
