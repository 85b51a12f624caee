/*
 * Reads eCam data and the eCam table from a device through _asCommunication, and declares the
 * action, thread and flag enums and the feature-flag struct used elsewhere in this partial class.
 * Every upload takes two reads of the same program type. The first is a short header read, and
 * fields in that header give the body length. The second read starts at offset = header length,
 * and both parts are copied into one buffer sized header plus body. Per-item uploads check the
 * program ID and password first and re-enable the password lock in a finally block. The
 * synchronous and asynchronous versions follow the same steps; the async ones await each progress
 * callback before going on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Localization.Resources;
// ReSharper disable AssignNullToNotNullAttribute
// ReSharper disable InvokeAsExtensionMethod
// ReSharper disable PossibleNullReferenceException
// ReSharper disable PossibleInvalidOperationException
// ReSharper disable SuggestVarOrType_BuiltInTypes
// ReSharper disable VariableHidesOuterVariable

namespace PelreLin.DranoVel.Communication.CommProcessVFD.Process
{
    // ReSharper disable InconsistentNaming
    public partial class VFDCommProcessMgr : CommProcessManager, IECamProcessManager
    {
        #region _enumState
        /// <summary>
        /// From Control_RunAct on, members are numbered from 10 upward, so values 2 to 9 are unused
        /// and Control_CompareChecksumAct is 34; inserting a member after Control_RunAct shifts
        /// every later value.
        /// </summary>
        private enum MainAction
        {
            Main_NoAction = 0,
            Control_EMBU_Read,
            Control_RunAct = 10,
            Control_StopAct,
            Control_InfoAct,
            Control_ResetPLCModeAct,
            Control_CleanProgramAct,
            Control_PasswordSetAct,
            Control_PasswordChangeAct,
            Control_PasswordCancelAct,
            Control_IDSetAct,
            Control_IDVerifyAct,
            Control_IDCancelAct,
            Control_DownloadProgramAndSourceCodeAct,
            Control_UploadProgramAndSourceCodeAct,
            Control_SetValueAct,
            Control_SetValueListAct,
            Control_GetValueAct,
            Control_GetValueListAct,
            Control_SetBitValueAct,
            Control_SetBitValueListAct,
            Control_GetBitValueAct,
            Control_GetBitValueListAct,
            Control_RegisterRisingTriggerAct,
            Control_RegisterFallingTriggerAct,
            Control_MonitorAct,
            Control_CompareChecksumAct
        }

        /// <summary>
        /// Numbered in order from Sub_NoAction = 0, so adding or moving a member changes the value
        /// of every member after it.
        /// </summary>
        private enum SubAction
        {
            Sub_NoAction = 0,
            Failure,
            Success,
            PollingAction,
            RepID,
            Sub_Initial,
            EMBURead,
            GetCOMData,
            GetD1036,
            GetD1120,
            GetD1109,
            GetM1072,
            GetD1024,
            GetScanTime,
            GetD1119_VFD,
            GetD1005,
            GetM1004,
            GetM1008,
            ResetPLC,
            ProgramClean,
            PasswordSet,
            PasswordCancel,
            SetPLCID,
            VerifyPLCID,
            CancelPLCID,
            CheckPLCIDState,
            CheckPLCState,
            CheckPLCPassword,
            SubPWDASK,
            P_RegisterFgEnable,
            RegWrit,
            SubPwdSet,
            StartPasswordLock,
            P_RegisterFgdisable,
            SynChkSignal,
            SetD1016,
            CheckSynM1004,
            ReadErrorCode,
            SetSubPWD,
            ComparePLCID,
            CheckPLC_PasswordLock,
            SubPwdVerify,
            GetProgram,
            SubPWDRead,
            WritePasswordToPLC,
            Q_WriteRegieterAddr,
            Q_WriteRegieterCount,
            ReadBitValue,
            SetM1024On,
            ReadWordValue,
            SetRegisterValue,
            SetBitRegisterValue,
            RegReading,
            RegSetting,
            CompareCheckSum,
            PullLow,
            PullHigh,
            SetPLCRun,
            SetPLCStop
        }

        /// <summary>
        /// A value type of independent booleans, all false by default; assigning it copies every
        /// flag, so changing a copy leaves the source unchanged.
        /// </summary>
        protected struct SupportFunc_Flag
        {
            public bool SupportPLCID;
            public bool SupportSubPWD;
            public bool SupportPWDCount;
            public bool SupportVerifyProgCheckSum;
            public bool SupportPWD;
            public bool SupportOnlineChg;
            public bool SupportPLCCmt;
            public bool SupportEH3MaxOnLineSend;
            public bool SupportNewOnlineEdit;
            public bool SubPWDLock;
        }

        /// <summary>
        /// LastThread_Control is 28, the number of members before it; that holds only while it
        /// stays the last member.
        /// </summary>
        private enum Thread_Control
        {
            Run = 0,
            Stop,
            Information,
            ResetPLCMode,
            CleanPLCProgram,
            PasswordSetting,
            PasswordChange,
            PasswordCancel,
            PLCIDSetting,
            PLCIDVerify,
            PLCIDCancel,
            DownloadProgramAndSourceCode,
            UploadProgramAndSourceCode,
            StartMonitor,
            SetValue,
            SetValueList,
            GetValue,
            GetValueList,
            SetBitValue,
            SetBitValueList,
            GetBitValue,
            GetBitValueList,
            RegisterRisingTrigger,
            RegisterFallingTrigger,
            CompareChecksum,
            OnlineMonitor,
            Check_NextMainAct,
            Execute_NextSubAct,
            LastThread_Control
        }

        /// <summary>
        /// LastFlag is 7, the number of flags before it; that holds only while it stays the last
        /// member.
        /// </summary>
        private enum Thread_Flag
        {
            RecverOK = 0,
            MonitorFg,
            OnLineModeFg,
            OL_EditModeFg,
            DebugModeFg,
            JustMonit,
            StopContiRun_DebugModeFg,
            LastFlag

        }
        #endregion

        /// <summary>
        /// For each ID in eCamIds, reads a header and then a body, and returns one array per ID in
        /// the same order; cancellationToken is not read here.
        /// </summary>
        public IList<byte[]> UploadECamData(byte slaveId, string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = new CancellationToken())
        {
            // Capacity matches the ID count because exactly one array is added per ID, unless a
            // read throws part way through.
            var eCamData = new List<byte[]>(eCamIds.Count);

            // An empty ID list skips the ID and password checks and the lock step, reports 100 and
            // returns an empty list.
            if (eCamIds.Any())
            {
                // The checks run before the try block, so if either one throws, the finally block
                // that re-enables the lock does not run.
                CompareProgramIdForUpload(slaveId, id, deviceInformation).ComparePassword(slaveId, password, deviceInformation);
                try
                {
                var processCount = 0;
                foreach (var eCamId in eCamIds)
                {
                    // Each ID picks its own program type, e.g. ID 5 gives 0x305; ID 255 gives
                    // 0x3FF, the same type UploadECamTable reads.
                    var programType = (short)(0x300 + eCamId);
                    // The first request asks for 0x16 = 22 header bytes starting at offset 0.
                    var length = 0x0016;
                    int offset = 0;
                    if (!_asCommunication.TryProgramRead(slaveId, programType, offset, length, ASMaximumDownloadLength, out byte[] recvData, out byte[] recvDataOrigin)) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);

                    // Bytes 10 to 13 are read next, so a reply shorter than 14 bytes is rejected
                    // before any indexing.
                    if (recvData.Length < 14) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
                    // Bytes 10 to 13 form a big-endian 32-bit body length, e.g. 00 00 01 00 gives
                    // 256; widening to long keeps byte 10 shifted by 24 from turning negative.
                    length = GetBodyLength(((long)recvData[10] << 24) | ((long)recvData[11] << 16) | ((long)recvData[12] << 8) | recvData[13], recvData.Length);
                    // The body starts after the header bytes actually received, which may differ
                    // from the 22 requested.
                    offset = recvData.Length;

                    var readData = new byte[offset + length];
                    // header
                    Buffer.BlockCopy(recvData, 0, readData, 0, offset);
                    // The array is added before the body is read; the body copy below fills this
                    // same array through eCamData.Last().
                    eCamData.Add(readData);
                    // Progress counts finished items plus the header share of the current one,
                    // e.g. 3 IDs, 1 done, 22 of 278 bytes: 100 × (0.079 + 1) / 3 ≈ 35.97.
                    reportCallback?.Invoke(100.0 * (((double)offset / readData.Length) + processCount) / eCamIds.Count);

                    // The second read asks for the body alone, starting where the header ended.
                    if (!_asCommunication.TryProgramRead(slaveId, programType, offset, length, ASMaximumDownloadLength, out recvData, out recvDataOrigin)) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
                    // A body shorter than the declared length is accepted and leaves the tail of
                    // the buffer zero; a longer one is rejected because it would overrun the
                    // buffer.
                    if (recvData.Length > length) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
                    // body
                    Buffer.BlockCopy(recvData, 0, eCamData.Last(), offset, recvData.Length);

                    // Incremented before the division, so after the second of three items this
                    // reports 66.67.
                    reportCallback?.Invoke(
                        100.0 *
                        (++processCount) / eCamIds.Count);
                }
                }
                finally
                {
                    // The lock is re-enabled once reading ends, whether every item was read or a
                    // read threw.
                    EnablePasswordLock(slaveId, deviceInformation);
                }
            }
            else
            {
                // With nothing to read, progress jumps straight to complete.
                reportCallback?.Invoke(100.0);
            }

            return eCamData;
        }

        /// <summary>
        /// The null is cast so that the overload taking a ReportProgressAsyncDelegate is chosen; a
        /// bare null would be ambiguous with the DeviceInfomation overload.
        /// </summary>
        public Task<IList<byte[]>> UploadECamDataAsync(string id, string password, IList<byte> eCamIds, CancellationToken cancellationToken = new CancellationToken()) =>
            UploadECamDataAsync(id, password, eCamIds, (ReportProgressAsyncDelegate)null, cancellationToken);

        /// <summary>
        /// Uses this instance's SlaveID and PLCsysData, refreshes system data for them, and then
        /// runs the upload on the value RefreshSystemData returns.
        /// </summary>
        public Task<IList<byte[]>> UploadECamDataAsync(string id, string password, IList<byte> eCamIds, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = new CancellationToken())
        {
            // unchecked keeps only the low 8 bits, so a SlaveID of 0x101 becomes slave 0x01
            // instead of throwing.
            var slaveId = unchecked((byte)SlaveID);
            var deviceInformation = PLCsysData;
            return RefreshSystemData(slaveId, deviceInformation).UploadECamDataAsync(slaveId, id, password, eCamIds, deviceInformation, reportCallback, cancellationToken);
        }

        /// <summary>
        /// Passes a null callback together with the given device information.
        /// </summary>
        public Task<IList<byte[]>> UploadECamDataAsync(string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, CancellationToken cancellationToken = new CancellationToken()) =>
            UploadECamDataAsync(id, password, eCamIds, deviceInformation, null, cancellationToken);

        /// <summary>
        /// Fills in the slave from SlaveID, truncated to its low byte, and does not refresh system
        /// data.
        /// </summary>
        public Task<IList<byte[]>> UploadECamDataAsync(string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = new CancellationToken()) =>
            UploadECamDataAsync(unchecked((byte)SlaveID), id, password, eCamIds, deviceInformation, reportCallback, cancellationToken);

        /// <summary>
        /// Passes a null callback for an explicit slave and device information.
        /// </summary>
        public Task<IList<byte[]>> UploadECamDataAsync(byte slaveId, string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, CancellationToken cancellationToken = new CancellationToken()) =>
            UploadECamDataAsync(slaveId, id, password, eCamIds, deviceInformation, null, cancellationToken);

        /// <summary>
        /// Same steps as UploadECamData, but each progress callback is awaited, so a read never
        /// starts before the previous report has completed.
        /// </summary>
        public async Task<IList<byte[]>> UploadECamDataAsync(byte slaveId, string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = new CancellationToken())
        {
            var eCamData = new List<byte[]>(eCamIds.Count);

            if (eCamIds.Any())
            {
                CompareProgramIdForUpload(slaveId, id, deviceInformation).ComparePassword(slaveId, password, deviceInformation);
                try
                {
                var processCount = 0;
                foreach (var eCamId in eCamIds)
                {
                    var programType = (short)(0x300 + eCamId);
                    var length = 0x0016;
                    int offset = 0;
                    if (!_asCommunication.TryProgramRead(slaveId, programType, offset, length, ASMaximumDownloadLength, out byte[] recvData, out byte[] recvDataOrigin)) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);

                    if (recvData.Length < 14) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
                    length = GetBodyLength(((long)recvData[10] << 24) | ((long)recvData[11] << 16) | ((long)recvData[12] << 8) | recvData[13], recvData.Length);
                    offset = recvData.Length;

                    var readData = new byte[offset + length];
                    // header
                    Buffer.BlockCopy(recvData, 0, readData, 0, offset);
                    eCamData.Add(readData);
                    // The callback is awaited only when one is supplied; the value follows the
                    // same formula as the synchronous version.
                    if (reportCallback != null) await reportCallback(100.0 * (((double)offset / readData.Length) + processCount) / eCamIds.Count);

                    if (!_asCommunication.TryProgramRead(slaveId, programType, offset, length, ASMaximumDownloadLength, out recvData, out recvDataOrigin)) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
                    if (recvData.Length > length) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
                    // body
                    Buffer.BlockCopy(recvData, 0, eCamData.Last(), offset, recvData.Length);

                    if (reportCallback != null) await reportCallback(100.0 * (++processCount) / eCamIds.Count);
                }
                }
                finally
                {
                    // The lock is re-enabled once reading ends, whether every item was read or a
                    // read threw.
                    EnablePasswordLock(slaveId, deviceInformation);
                }
            }
            else
            {
                // An empty ID list still reports completion when a callback is given.
                if (reportCallback != null) await reportCallback(100.0);
            }

            return eCamData;
        }

        /// <summary>
        /// Uses SlaveID and reports no progress.
        /// </summary>
        public byte[] UploadECamTable(CancellationToken cancellationToken = new CancellationToken()) =>
            UploadECamTable(null, cancellationToken);

        /// <summary>
        /// The slave comes from SlaveID truncated to a byte with unchecked.
        /// </summary>
        public byte[] UploadECamTable(ReportProgressDelegate reportCallback, CancellationToken cancellationToken = new CancellationToken()) =>
            UploadECamTable(unchecked((byte)SlaveID), reportCallback, cancellationToken);

        /// <summary>
        /// Explicit slave, no progress callback.
        /// </summary>
        public byte[] UploadECamTable(byte slaveId, CancellationToken cancellationToken = new CancellationToken()) =>
            UploadECamTable(slaveId, null, cancellationToken);

        /// <summary>
        /// Reads the single table stored under program type 0x3FF, using a 14-byte header request
        /// followed by a body read; cancellationToken is not read.
        /// </summary>
        public byte[] UploadECamTable(byte slaveId, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = new CancellationToken())
        {
            var programType = (short)0x03FF;
            var length = 0x000E;
            var offset = 0x0000;
            if (!_asCommunication.TryProgramRead(slaveId, programType, offset, length, ASMaximumDownloadLength, out var recvData, out var recvDataOrigin))
            {
                // When the read fails and the raw reply is exactly three bytes (this slave, 0xC2,
                // 0x01), the failure is reported as unsupported firmware; any other failure is a
                // communication error.
                if (recvDataOrigin.Length == 3 &&
                    recvDataOrigin[0] == slaveId &&
                    recvDataOrigin[1] == 0xC2 &&
                    recvDataOrigin[2] == 0x01)
                {
                    throw new NotSupportedException(Language.BOP_NOT_SUPPORTED_IN_THIS_FIRMWARE_VER);
                }

                throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            }

            // Bytes 2 to 5 are read next, so a reply shorter than 6 bytes is rejected.
            if (recvData.Length < 6) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            // The body length is the product of two big-endian 16-bit fields, e.g. 0x0010 × 0x0004
            // = 64; the product is taken as a long because 65535 × 65535 would overflow int.
            length = GetBodyLength((long)((recvData[2] << 8) | recvData[3]) * ((recvData[4] << 8) | recvData[5]), recvData.Length);
            offset = recvData.Length;

            var eCamTable = new byte[offset + length];
            // header
            Buffer.BlockCopy(recvData, 0, eCamTable, 0, offset);
            // Reports the header share of the total, e.g. 14 of 78 bytes gives about 17.9.
            reportCallback?.Invoke(100.0 * offset / eCamTable.Length);

            // The body read starts right after the header bytes received.
            if (!_asCommunication.TryProgramRead(slaveId, programType, offset, length, ASMaximumDownloadLength, out recvData, out recvDataOrigin)) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            // Longer replies are rejected to avoid overrunning the buffer; shorter ones leave the
            // remaining bytes zero.
            if (recvData.Length > length) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            // body
            Buffer.BlockCopy(recvData, 0, eCamTable, offset, recvData.Length);

            // Reports 100 once the body is copied.
            reportCallback?.Invoke(100.0);

            // The header and body are returned together in one array, header first.
            return eCamTable;
        }

        /// <summary>
        /// No callback; the slave comes from SlaveID.
        /// </summary>
        public Task<byte[]> UploadECamTableAsync(CancellationToken cancellationToken = new CancellationToken()) =>
            UploadECamTableAsync(null, cancellationToken);

        /// <summary>
        /// SlaveID is truncated to a byte and passed on with the callback.
        /// </summary>
        public Task<byte[]> UploadECamTableAsync(ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = new CancellationToken()) =>
            UploadECamTableAsync(unchecked((byte)SlaveID), reportCallback, cancellationToken);

        /// <summary>
        /// Explicit slave, null callback.
        /// </summary>
        public Task<byte[]> UploadECamTableAsync(byte slaveId, CancellationToken cancellationToken = new CancellationToken()) =>
            UploadECamTableAsync(slaveId, null, cancellationToken);

        /// <summary>
        /// Async form of UploadECamTable with the same checks and error mapping; progress reports
        /// are awaited between reads.
        /// </summary>
        public async Task<byte[]> UploadECamTableAsync(byte slaveId, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = new CancellationToken())
        {
            var programType = (short)0x03FF;
            var length = 0x000E;
            var offset = 0x0000;
            if (!_asCommunication.TryProgramRead(slaveId, programType, offset, length, ASMaximumDownloadLength, out var recvData, out var recvDataOrigin))
            {
                if (recvDataOrigin.Length == 3 &&
                    recvDataOrigin[0] == slaveId &&
                    recvDataOrigin[1] == 0xC2 &&
                    recvDataOrigin[2] == 0x01)
                {
                    throw new NotSupportedException(Language.BOP_NOT_SUPPORTED_IN_THIS_FIRMWARE_VER);
                }

                throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            }

            if (recvData.Length < 6) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            length = GetBodyLength((long)((recvData[2] << 8) | recvData[3]) * ((recvData[4] << 8) | recvData[5]), recvData.Length);
            offset = recvData.Length;

            var eCamTable = new byte[offset + length];
            // header
            Buffer.BlockCopy(recvData, 0, eCamTable, 0, offset);
            // The header-share report is awaited before the body read starts.
            if (reportCallback != null) await reportCallback(100.0 * offset / eCamTable.Length);

            if (!_asCommunication.TryProgramRead(slaveId, programType, offset, length, ASMaximumDownloadLength, out recvData, out recvDataOrigin)) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            if (recvData.Length > length) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            // body
            Buffer.BlockCopy(recvData, 0, eCamTable, offset, recvData.Length);

            // The final report is awaited before the table is returned.
            if (reportCallback != null) await reportCallback(100.0);

            return eCamTable;
        }

        /// <summary>
        /// Rejects negative lengths and lengths that would make header plus body exceed
        /// int.MaxValue, so the later new byte[offset + length] cannot overflow; with a 14-byte
        /// header, int.MaxValue − 14 passes and one more throws.
        /// </summary>
        private static int GetBodyLength(long length, int headerLength)
        {
            if (length < 0 || length > int.MaxValue - (long)headerLength) throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            return (int)length;
        }
    }
}
