using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    /// <summary>
    /// Axis and electronic cam transfer of the DVP-ES3, whose process manager this is (123's PlcCommunication
    /// creates it; DVP_ES3 hands it to its AxisService and ECamService). The axis block goes as program type
    /// 0x0103 (the type its file block carries, 052 FileWriter), the cams as their own types (0x03nn, the table
    /// 0x03FF), through this manager's download steps: PLC ID (4277), stop (4224), password (4274), code (4228),
    /// write (4212), 0003 execute, 0002 words done, code back (4228). Reads are 4211: a header, then the body
    /// whose length the header gives. Without device information the system data last read is used.
    /// </summary>
    public partial class ASCommProcessMgr : IAxisProcessManager, IECamProcessManager
    {
        private const short AxisProgramType = 0x0103, ECamTableProgramType = 0x03FF;

        private sealed class ProgramBuffer : IProgramBuffer
        {
            public ProgramBuffer(short programType, byte[] data) { ProgramType = programType; Data = data; }
            public byte[] Data { get; }
            public short ProgramType { get; }
        }

        #region Axis

        public void DownloadAxis(string id, string password, byte[] data, CancellationToken cancellationToken = default) => DownloadAxis(id, password, data, (ReportProgressDelegate)null, cancellationToken);
        public void DownloadAxis(string id, string password, byte[] data, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default) => DownloadAxis(id, password, data, SystemData, reportCallback, cancellationToken);
        public void DownloadAxis(string id, string password, byte[] data, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => DownloadAxis(id, password, data, deviceInformation, null, cancellationToken);
        public void DownloadAxis(string id, string password, byte[] data, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default) => DownloadAxis((byte)SlaveID, id, password, data, deviceInformation, reportCallback, cancellationToken);
        public void DownloadAxis(byte slaveId, string id, string password, byte[] data, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => DownloadAxis(slaveId, id, password, data, deviceInformation, null, cancellationToken);
        public void DownloadAxis(byte slaveId, string id, string password, byte[] data, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            DownloadPrograms(slaveId, id, password, new IProgramBuffer[] { new ProgramBuffer(AxisProgramType, data) }, deviceInformation, reportCallback, cancellationToken);
        }

        public Task DownloadAxisAsync(string id, string password, byte[] data, CancellationToken cancellationToken = default) => DownloadAxisAsync(id, password, data, (ReportProgressAsyncDelegate)null, cancellationToken);
        public Task DownloadAxisAsync(string id, string password, byte[] data, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default) => DownloadAxisAsync(id, password, data, SystemData, reportCallback, cancellationToken);
        public Task DownloadAxisAsync(string id, string password, byte[] data, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => DownloadAxisAsync(id, password, data, deviceInformation, null, cancellationToken);
        public Task DownloadAxisAsync(string id, string password, byte[] data, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default) => DownloadAxisAsync((byte)SlaveID, id, password, data, deviceInformation, reportCallback, cancellationToken);
        public Task DownloadAxisAsync(byte slaveId, string id, string password, byte[] data, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => DownloadAxisAsync(slaveId, id, password, data, deviceInformation, null, cancellationToken);
        public Task DownloadAxisAsync(byte slaveId, string id, string password, byte[] data, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            return Task.Run(() => DownloadAxis(slaveId, id, password, data, deviceInformation, ToSync(reportCallback), cancellationToken), cancellationToken);
        }

        public byte[] UploadAxis(string id, string password, CancellationToken cancellationToken = default) => UploadAxis(id, password, (ReportProgressDelegate)null, cancellationToken);
        public byte[] UploadAxis(string id, string password, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default) => UploadAxis(id, password, SystemData, reportCallback, cancellationToken);
        public byte[] UploadAxis(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => UploadAxis(id, password, deviceInformation, null, cancellationToken);
        public byte[] UploadAxis(string id, string password, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default) => UploadAxis((byte)SlaveID, id, password, deviceInformation, reportCallback, cancellationToken);
        public byte[] UploadAxis(byte slaveId, string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => UploadAxis(slaveId, id, password, deviceInformation, null, cancellationToken);
        public byte[] UploadAxis(byte slaveId, string id, string password, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            ComparePlcId(slaveId, id, deviceInformation).ComparePlcPassword(slaveId, password, deviceInformation);
            // The 64-byte axis header gives the data zone's size at bytes 12-15 (174 CommunicationDataDVP).
            var data = ReadProgram(slaveId, AxisProgramType, 64, h => (long)h[12] << 24 | (long)h[13] << 16 | (long)h[14] << 8 | h[15]);
            reportCallback?.Invoke(100.0);
            return data;
        }

        public Task<byte[]> UploadAxisAsync(string id, string password, CancellationToken cancellationToken = default) => UploadAxisAsync(id, password, (ReportProgressAsyncDelegate)null, cancellationToken);
        public Task<byte[]> UploadAxisAsync(string id, string password, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default) => UploadAxisAsync(id, password, SystemData, reportCallback, cancellationToken);
        public Task<byte[]> UploadAxisAsync(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => UploadAxisAsync(id, password, deviceInformation, null, cancellationToken);
        public Task<byte[]> UploadAxisAsync(string id, string password, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default) => UploadAxisAsync((byte)SlaveID, id, password, deviceInformation, reportCallback, cancellationToken);
        public Task<byte[]> UploadAxisAsync(byte slaveId, string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => UploadAxisAsync(slaveId, id, password, deviceInformation, null, cancellationToken);
        public Task<byte[]> UploadAxisAsync(byte slaveId, string id, string password, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            return Task.Run(() => UploadAxis(slaveId, id, password, deviceInformation, ToSync(reportCallback), cancellationToken), cancellationToken);
        }

        #endregion

        #region ECam

        public void DownloadECam(string id, string password, IList<IProgramBuffer> data, CancellationToken cancellationToken = default) => DownloadECam(id, password, data, (ReportProgressDelegate)null, cancellationToken);
        public void DownloadECam(string id, string password, IList<IProgramBuffer> data, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default) => DownloadECam(id, password, data, SystemData, reportCallback, cancellationToken);
        public void DownloadECam(string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => DownloadECam(id, password, data, deviceInformation, null, cancellationToken);
        public void DownloadECam(string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default) => DownloadECam((byte)SlaveID, id, password, data, deviceInformation, reportCallback, cancellationToken);
        public void DownloadECam(byte slaveId, string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => DownloadECam(slaveId, id, password, data, deviceInformation, null, cancellationToken);
        public void DownloadECam(byte slaveId, string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            DownloadPrograms(slaveId, id, password, data, deviceInformation, reportCallback, cancellationToken);
        }

        public Task DownloadECamAsync(string id, string password, IList<IProgramBuffer> data, CancellationToken cancellationToken = default) => DownloadECamAsync(id, password, data, (ReportProgressAsyncDelegate)null, cancellationToken);
        public Task DownloadECamAsync(string id, string password, IList<IProgramBuffer> data, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default) => DownloadECamAsync(id, password, data, SystemData, reportCallback, cancellationToken);
        public Task DownloadECamAsync(string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => DownloadECamAsync(id, password, data, deviceInformation, null, cancellationToken);
        public Task DownloadECamAsync(string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default) => DownloadECamAsync((byte)SlaveID, id, password, data, deviceInformation, reportCallback, cancellationToken);
        public Task DownloadECamAsync(byte slaveId, string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => DownloadECamAsync(slaveId, id, password, data, deviceInformation, null, cancellationToken);
        public Task DownloadECamAsync(byte slaveId, string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            return Task.Run(() => DownloadECam(slaveId, id, password, data, deviceInformation, ToSync(reportCallback), cancellationToken), cancellationToken);
        }

        public IList<byte[]> UploadECamData(string id, string password, IList<byte> eCamIds, CancellationToken cancellationToken = default) => UploadECamData(id, password, eCamIds, (ReportProgressDelegate)null, cancellationToken);
        public IList<byte[]> UploadECamData(string id, string password, IList<byte> eCamIds, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default) => UploadECamData(id, password, eCamIds, SystemData, reportCallback, cancellationToken);
        public IList<byte[]> UploadECamData(string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => UploadECamData(id, password, eCamIds, deviceInformation, null, cancellationToken);
        public IList<byte[]> UploadECamData(string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default) => UploadECamData((byte)SlaveID, id, password, eCamIds, deviceInformation, reportCallback, cancellationToken);
        public IList<byte[]> UploadECamData(byte slaveId, string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => UploadECamData(slaveId, id, password, eCamIds, deviceInformation, null, cancellationToken);
        public IList<byte[]> UploadECamData(byte slaveId, string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            if (eCamIds.Any())
            {
                ComparePlcId(slaveId, id, deviceInformation).ComparePlcPassword(slaveId, password, deviceInformation);
            }
            var eCamData = new List<byte[]>(eCamIds.Count);
            foreach (var eCamId in eCamIds)
            {
                // A DVP cam is its 1092-byte head, whose bytes 0-3 give the length of the points that follow (176 ECamDataDVPCommEncoder).
                eCamData.Add(ReadProgram(slaveId, (short)(0x300 + eCamId), 1092, h => (long)h[0] << 24 | (long)h[1] << 16 | (long)h[2] << 8 | h[3]));
                reportCallback?.Invoke(100.0 * eCamData.Count / eCamIds.Count);
            }
            return eCamData;
        }

        public Task<IList<byte[]>> UploadECamDataAsync(string id, string password, IList<byte> eCamIds, CancellationToken cancellationToken = default) => UploadECamDataAsync(id, password, eCamIds, (ReportProgressAsyncDelegate)null, cancellationToken);
        public Task<IList<byte[]>> UploadECamDataAsync(string id, string password, IList<byte> eCamIds, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default) => UploadECamDataAsync(id, password, eCamIds, SystemData, reportCallback, cancellationToken);
        public Task<IList<byte[]>> UploadECamDataAsync(string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => UploadECamDataAsync(id, password, eCamIds, deviceInformation, null, cancellationToken);
        public Task<IList<byte[]>> UploadECamDataAsync(string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default) => UploadECamDataAsync((byte)SlaveID, id, password, eCamIds, deviceInformation, reportCallback, cancellationToken);
        public Task<IList<byte[]>> UploadECamDataAsync(byte slaveId, string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default) => UploadECamDataAsync(slaveId, id, password, eCamIds, deviceInformation, null, cancellationToken);
        public Task<IList<byte[]>> UploadECamDataAsync(byte slaveId, string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            return Task.Run(() => UploadECamData(slaveId, id, password, eCamIds, deviceInformation, ToSync(reportCallback), cancellationToken), cancellationToken);
        }

        public byte[] UploadECamTable(CancellationToken cancellationToken = default) => UploadECamTable(null, cancellationToken);
        public byte[] UploadECamTable(ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default) => UploadECamTable((byte)SlaveID, reportCallback, cancellationToken);
        public byte[] UploadECamTable(byte slaveId, CancellationToken cancellationToken = default) => UploadECamTable(slaveId, null, cancellationToken);
        public byte[] UploadECamTable(byte slaveId, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            // The 14-byte table header gives the entry count (bytes 2-3) and the entry size (bytes 4-5).
            var table = ReadProgram(slaveId, ECamTableProgramType, 0x0E, h => (long)(h[2] << 8 | h[3]) * (h[4] << 8 | h[5]));
            reportCallback?.Invoke(100.0);
            return table;
        }
        public Task<byte[]> UploadECamTableAsync(CancellationToken cancellationToken = default) => UploadECamTableAsync(null, cancellationToken);
        public Task<byte[]> UploadECamTableAsync(ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default) => UploadECamTableAsync((byte)SlaveID, reportCallback, cancellationToken);
        public Task<byte[]> UploadECamTableAsync(byte slaveId, CancellationToken cancellationToken = default) => UploadECamTableAsync(slaveId, null, cancellationToken);
        public Task<byte[]> UploadECamTableAsync(byte slaveId, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            return Task.Run(() => UploadECamTable(slaveId, ToSync(reportCallback), cancellationToken), cancellationToken);
        }

        #endregion

        private static ReportProgressDelegate ToSync(ReportProgressAsyncDelegate reportCallback)
        {
            return reportCallback == null ? null : progress => reportCallback(progress).GetAwaiter().GetResult();
        }

        /// <summary>The download steps of the position plan table (CheckPLCIDState to the code's release) for these buffers.</summary>
        private void DownloadPrograms(byte slaveId, string id, string password, IList<IProgramBuffer> buffers, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken)
        {
            ComparePlcId(slaveId, id, deviceInformation);
            if (deviceInformation.AH_PLC_State != ControllerState.Stop && !asCommunication.Send4224Func(slaveId, new byte[] { 0x00, 0x02, 0x00, 0x00, 0x00, 0x00 }, out _))
            {
                throw new InvalidDataException("0200.0007");
            }
            ComparePlcPassword(slaveId, password, deviceInformation);
            if (!asCommunication.Send4228Func(slaveId, new byte[] { 0x00, 0x00 }, out var reply) || reply == null || reply.Length < 7)
            {
                throw new InvalidDataException("0200.0007");
            }
            var accessCode = (short)(reply[5] << 8 | reply[6]);
            try
            {
                var total = buffers.Sum(x => x.Data.Length);
                var done = 0;
                foreach (var buffer in buffers)
                {
                    if (Suspend_Comm_FromCommModule || Suspend_Comm_FromUserControl || cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                    if (!asCommunication.TryProgramWrite(slaveId, accessCode, buffer.ProgramType, 0, buffer.Data, AS_DL_MAX_SIZE, out _)
                        || !asCommunication.TryProgramWrite(slaveId, accessCode, 3, new byte[2], out _))
                    {
                        throw new InvalidDataException("0200.0007");
                    }
                    // The controller counts the words it has taken; the buffer is done when they cover it.
                    while (true)
                    {
                        if (Suspend_Comm_FromCommModule || Suspend_Comm_FromUserControl || cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }
                        if (!asCommunication.TryProgramWrite(slaveId, accessCode, 2, out byte[] words, out _) || words.Length < 4)
                        {
                            throw new InvalidDataException("0200.0007");
                        }
                        if (Math.Min((words[0] << 24 | words[1] << 16 | words[2] << 8 | words[3]) * 2, buffer.Data.Length) == buffer.Data.Length)
                        {
                            break;
                        }
                    }
                    done += buffer.Data.Length;
                    reportCallback?.Invoke(100.0 * done / total);
                }
            }
            finally
            {
                asCommunication.Send4228Func(slaveId, new byte[] { 0x00, 0x01, (byte)(accessCode >> 8), (byte)accessCode }, out _);
            }
        }

        /// <summary>CheckPLCIDState: the ID goes zero-padded when the controller is ID-locked.</summary>
        private ASCommProcessMgr ComparePlcId(byte slaveId, string id, DeviceInfomation deviceInformation)
        {
            if (!string.IsNullOrEmpty(id) && deviceInformation.PLCIDLock == 1)
            {
                var plcId = new byte[PLC_LABEL_LEN_AS];
                var bytes = Encoding.ASCII.GetBytes(id);
                Array.Copy(bytes, plcId, bytes.Length);
                if (!asCommunication.Send4277Func(slaveId, plcId, out _))
                {
                    throw new InvalidDataException("0200.0005");
                }
            }
            else if (!string.IsNullOrEmpty(id))
            {
                throw new InvalidDataException("0202.0004");
            }
            else if (deviceInformation.PLCIDLock == 1)
            {
                throw new InvalidDataException("0202.0005");
            }
            return this;
        }

        /// <summary>CheckPLCPassword: the password goes zero-padded when the controller is locked.</summary>
        private ASCommProcessMgr ComparePlcPassword(byte slaveId, string password, DeviceInfomation deviceInformation)
        {
            if (deviceInformation.PasswdLock == 1 || deviceInformation.PasswdLock == PLC_LABEL_LEN_AS)
            {
                var sendData = new byte[PLC_LABEL_LEN_AS];
                var bytes = Encoding.ASCII.GetBytes(password ?? string.Empty);
                Array.Copy(bytes, sendData, bytes.Length);
                if (!asCommunication.Send4274Func(slaveId, sendData, out var reply))
                {
                    throw new InvalidDataException(reply != null && reply.Length > 2 && reply[1] == 0xC2 && reply[2] == 0x74 ? "0200.0006" : "0200.0007");
                }
            }
            return this;
        }

        /// <summary>Reads a program: its header, then the body of the length the header gives.</summary>
        private byte[] ReadProgram(byte slaveId, short programType, int headerLength, Func<byte[], long> bodyLength)
        {
            if (!asCommunication.TryProgramRead(slaveId, programType, 0, headerLength, AS_DL_MAX_SIZE, out var header, out var response))
            {
                // The controller refuses a program type its firmware does not know (exception C2 01).
                if (response.Length == 3 && response[0] == slaveId && response[1] == 0xC2 && response[2] == 0x01)
                {
                    throw new NotSupportedException();
                }
                throw new InvalidDataException("0200.0007");
            }
            var length = bodyLength(header);
            if (length < 0 || length > int.MaxValue - (long)headerLength)
            {
                throw new InvalidDataException("0200.0007");
            }
            var program = new byte[headerLength + length];
            Buffer.BlockCopy(header, 0, program, 0, headerLength);
            if (length > 0)
            {
                if (!asCommunication.TryProgramRead(slaveId, programType, headerLength, (int)length, AS_DL_MAX_SIZE, out var body, out _))
                {
                    throw new InvalidDataException("0200.0007");
                }
                Buffer.BlockCopy(body, 0, program, headerLength, body.Length);
            }
            return program;
        }
    }
}
