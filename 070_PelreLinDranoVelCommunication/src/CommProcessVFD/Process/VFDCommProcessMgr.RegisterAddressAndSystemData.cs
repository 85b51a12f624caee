/*
 * Resolves register names to Modbus addresses, reads controller state, checks passwords and
 * program IDs, and releases the manager's resources; it also declares the manager's events and
 * exposes system-data and ECam transfer entry points. Controller state is gathered by
 * RefreshSystemData: one Modbus coil read, then a series of second-protocol transfers whose
 * results are written onto a DeviceInfomation object. The Compare and EnablePasswordLock helpers
 * read the PasswdLock and PLCIDLock values that RefreshSystemData sets, so a refresh must come
 * before them. The helpers return this, so a refresh can be chained straight into a transfer call.
 * The shorter public overloads fill in the stored SlaveID, PLCsysData or a null callback and pass
 * the call on to the full-parameter form.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.Communication.ProcessVFD.Process;
using PelreLin.DranoVel.Communication.SecondProtocol;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Communication.CommProcessVFD.Process
{
    public partial class VFDCommProcessMgr : CommProcessManager, IECamProcessManager
    {
        /// <summary>
        /// Maps a register name to a device head letter and a Modbus register address, and returns
        /// false when no mapping applies. GetFromNormalAddressing supplies the head as Location and
        /// the numeric text as Length. For example, a head of "x" and text "17" becomes "X", is
        /// read as octal 15, and yields RelayX(15). The out values are set to "" and 0 first, so a
        /// false result caused by an unknown head leaves RegAddress at 0.
        /// </summary>
        private bool GetRegisterCommunicationAddress(string RegisterName, out string DevHeadName, out ushort RegAddress)
        {
            bool ret = true;
            DevHeadName = "";
            RegAddress = 0;
            Addressing tmpaddr;
            string addr = "";

            // Upper-casing the location lets lower-case names such as "d100" match the cases in
            // the switch below.
            tmpaddr = GetFromNormalAddressing(RegisterName);
            DevHeadName = tmpaddr.Location.ToUpper();
            addr = tmpaddr.Length;

            ushort A = 0;

            // Only X and Y numbers are octal, so "10" means 8 for these heads but 10 for every
            // other head.
            if (DevHeadName.Equals("X") || DevHeadName.Equals("Y"))
            {
                // Octal text with an 8 or a 9, such as "18", returns false here before any address
                // is built.
                if (IsValidOctalString(addr))
                    A = Convert.ToUInt16(addr, 8);
                else
                    return false;
            }
            else
            {
                // This branch parses as decimal and is also reached for unknown heads.
                // UInt16.Parse throws instead of returning false when the text is not a number or
                // is above 65535.
                A = (UInt16.Parse(addr));
            }
            #region Make Register Address (Transform to Modbus Register Address)
            // Each head letter selects its own base-address function on VFDCommRegAddressBase, and
            // that function turns the number into the final Modbus address.
            switch (DevHeadName)
            {
                case "X":
                    RegAddress = VFDCommRegAddressBase.RelayX(A);
                    break;
                case "Y":
                    RegAddress = VFDCommRegAddressBase.RelayY(A);
                    break;
                case "T":
                    RegAddress = VFDCommRegAddressBase.RelayT(A);
                    break;
                case "C":
                    RegAddress = VFDCommRegAddressBase.RelayC(A);
                    break;
                case "D":
                    // D numbers from 4096 upward use the RelayED mapping, and lower numbers use
                    // RelayD. For example, D4095 goes to RelayD and D4096 goes to RelayED.
                    if (A >= 4096)
                        RegAddress = VFDCommRegAddressBase.RelayED(A);
                    else
                        RegAddress = VFDCommRegAddressBase.RelayD(A);
                    break;
                case "M":
                    // The same split applies to M at 1536: M1535 goes to RelayM and M1536 goes to
                    // RelayEM.
                    if (A >= 1536)
                        RegAddress = VFDCommRegAddressBase.RelayEM(A);
                    else
                        RegAddress = VFDCommRegAddressBase.RelayM(A);
                    break;
                case "S":
                    RegAddress = VFDCommRegAddressBase.RelayS(A);
                    break;
                // Any head other than X, Y, T, C, D, M or S ends here and returns false with
                // RegAddress still 0.
                default:
                    ret = false;
                    break;
            }
            #endregion

            return ret;
        }

        /// <summary>
        /// Accepts only non-blank text made up entirely of the digits 0 to 7. Leading zeros pass,
        /// while signs, spaces and the digits 8 or 9 fail.
        /// </summary>
        private Boolean IsValidOctalString(String octalString)
        {
            if (string.IsNullOrWhiteSpace(octalString))
                return false;

            // A match of any character outside 0 to 7 rejects the string. For example, "0170" has
            // no match and passes, but "17a" matches "a" and fails.
            if (new System.Text.RegularExpressions.Regex(@"[^0-7]+").Matches(octalString).Count > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Gives both monitor dictionaries an empty state, creating them the first time and
        /// clearing them on later calls.
        /// </summary>
        private void InitialDictionary()
        {
            if (MonitorWordDictionary == null)
            {
                MonitorWordDictionary = new Dictionary<string, WordRegisterEntry>();
            }
            else
            {
                // Clearing instead of replacing keeps the same dictionary instance, so code that
                // already holds a reference sees the emptied contents.
                MonitorWordDictionary.Clear();
            }
            if (MonitorBitDictionary == null)
            {
                MonitorBitDictionary = new Dictionary<string, BitRegisterEntry>();
            }
            else
            {
                MonitorBitDictionary.Clear();
            }
        }

        /// <summary>
        /// Sends function 0x0C with a single 0x00 payload byte through the second protocol and
        /// returns whether the transfer reported success. Both response buffers are discarded, so
        /// no checksum comparison is made, unlike in EnablePasswordLock.
        /// </summary>
        private Boolean WritePasswordToPLCWithoutLimitCount()
        {
            Boolean bRC = false;
            byte[] SendDataByte0Buffer = null;
            byte[] SendDataByte1Buffer = null;
            // This writes into the shared SendDataBuf and SendDataBufPt. RefreshSystemData later
            // sends whatever these hold for its 0x25 request, so after this call that request
            // carries one zero byte.
            SendDataBuf[0] = 0x00;
            SendDataBufPt = 1;
            if (this.secondProtocolLib.SecondTransfer(this.SlaveID, (byte)0x64, (byte)0x01, (byte)0x0C, SendDataBuf, SendDataBufPt, out SendDataByte0Buffer, out SendDataByte1Buffer))
            {
                bRC = true;
            }

            return bRC;
        }

        /// <summary>
        /// The finalizer path passes false, so StopCommThread is skipped, but the rest of the
        /// cleanup in Dispose(bool) still runs.
        /// </summary>
        ~VFDCommProcessMgr()
        {
            Dispose(false);
        }

        /// <summary>
        /// Public disposal runs the full cleanup, including the attempt to stop the communication
        /// thread.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Releases state in a fixed order: the thread call, then the download and upload options
        /// and result, then the four pending register lists, and finally the buffers and range
        /// lists. Each field is checked for null before use and then set to null, so a repeated
        /// call skips the items already released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitialCommThread runs on both the explicit and the finalizer path, before the
            // disposing check.
            InitialCommThread();
            if (disposing)
            {
                try
                {
                    // Any exception from stopping the thread is swallowed so that the remaining
                    // fields are still released.
                    StopCommThread();
                }
                catch (Exception)
                {
                    // Do nothing...
                }
            }
            // ProjectDownloadOption and ProjectUploadResult are disposed before being dropped,
            // while ProjectUploadOption is only set to null.
            if (this.ProjectDownloadOption != null)
            {
                this.ProjectDownloadOption.Dispose();
                this.ProjectDownloadOption = null;
            }
            if (this.ProjectUploadOption != null)
            {
                this.ProjectUploadOption = null;
            }
            if (this.ProjectUploadResult != null)
            {
                this.ProjectUploadResult.Dispose();
                this.ProjectUploadResult = null;
            }

            // For each of the four pending-value lists, every RegisterDataInfo entry is disposed
            // before the list reference is cleared.
            if (this.PrepareToSetValueData != null)
            {   //PrepareToSetValueData
                foreach (RegisterDataInfo tmpdata in this.PrepareToSetValueData)
                {
                    tmpdata.Dispose();
                }
                this.PrepareToSetValueData = null;
            }

            if (this.PrepareToReadValueData != null)
            {   //PrepareToReadValueData
                foreach (RegisterDataInfo tmpdata in this.PrepareToReadValueData)
                {
                    tmpdata.Dispose();
                }
                this.PrepareToReadValueData = null;
            }

            if (this.PrepareToSetBitValueData != null)
            {   //PrepareToSetBitValueData
                foreach (RegisterDataInfo tmpdata in this.PrepareToSetBitValueData)
                {
                    tmpdata.Dispose();
                }
                this.PrepareToSetBitValueData = null;
            }
            if (this.PrepareToReadBitValueData != null)
            {   //PrepareToReadBitValueData
                foreach (RegisterDataInfo tmpdata in this.PrepareToReadBitValueData)
                {
                    tmpdata.Dispose();
                }
                this.PrepareToReadBitValueData = null;
            }
            // The send buffer and the four range lists are only dropped here; their contents are
            // not disposed.
            if (this.SendDataBuf != null)
            {   //SendDataBuf
                this.SendDataBuf = null;
            }
            if (this.ReadWordDVPRegisterRangeList != null)
            {
                this.ReadWordDVPRegisterRangeList = null;
            }
            if (this.ReadBitDVPRegisterRangeList != null)
            {
                this.ReadBitDVPRegisterRangeList = null;
            }
            if (this.SetWordDVPRegisterRangeList != null)
            {
                this.SetWordDVPRegisterRangeList = null;
            }
            if (this.SetBitDVPRegisterRangeList != null)
            {
                this.SetBitDVPRegisterRangeList = null;
            }

        }

        /// <summary>
        /// These field-like events override the base class events. Subscribers attach to this
        /// class's own backing delegates, and the events stay null until a handler is added.
        /// </summary>
        public override event Action<CPUStatus, ResultStatus> OnFinishSetPLCRunEvent;
        public override event Action<CPUStatus, ResultStatus> OnFinishSetPLCStopEvent;

        public override event Action<DeviceInfomation, string, ResultStatus> OnFinishGetControllerInformation;
        public override event Action<string, ResultStatus> OnFinishProgramCleanEvent;

        public override event Action<string, ResultStatus> OnFinishPLCResetEvent;

        public override event Action<string, ResultStatus> OnFinishPasswordSettingEvent;
        public override event Action<string, ResultStatus> OnFinishPasswordChangeEvent;
        public override event Action<string, ResultStatus> OnFinishPasswordCancelEvent;

        public override event Action<string, ResultStatus> OnFinishPLCIDSettingEvent;
        public override event Action<string, ResultStatus> OnFinishPLCIDCompareEvent;
        public override event Action<string, ResultStatus> OnFinishPLCIDCancelEvent;


        public override event Action<DownloadErrorMessage, ResultStatus> OnFinishDownloadProgramEvent;
        public override event Action<ProgressStatus, int, int> OnProgressProgramByteCodeWriteToMemEvent;
        public override event Action<ProgressStatus, int, int> OnProgressProgramByteCodeWriteToFlashEvent;
        public override event Action<UploadResult, ResultStatus> OnFinishUploadProgramEvent;

        /// <summary>
        /// Word and bit monitor results are delivered as dictionaries keyed by register name,
        /// together with a ResultStatus.
        /// </summary>
        public override event Action<Dictionary<string, WordRegisterEntry>, ResultStatus> OnFinishWordMonitorRegisterEvent;
        public override event Action<Dictionary<string, WordRegisterEntry>, ResultStatus> OnFinishWordMonitorRegisterListEvent;
        public override event Action<ProgressStatus, int, int> OnProgressSetWordValueMethod1Event;
        public override event Action<ProgressStatus, int, int> OnProgressWordMonitorRegisterMethod1Event;

        public override event Action<string, ResultStatus> OnFinishSetWordValueEvent;
        public override event Action<string, ResultStatus> OnFinishSetWordValueListEvent;
        public override event Action<Dictionary<string, WordRegisterEntry>, ResultStatus> OnFinishReadWordValueListEvent;

        public override event Action<ProgressStatus, int, int> OnProgressSetBitValueMethod1Event;
        public override event Action<ProgressStatus, int, int> OnProgressBitMonitorRegisterMethod1Event;


        public override event Action<string, ResultStatus> OnFinishSetBitValueEvent;
        public override event Action<string, ResultStatus> OnFinishSetBitValueListEvent;
        public override event Action<Dictionary<string, BitRegisterEntry>, ResultStatus> OnFinishBitMonitorRegisterEvent;
        public override event Action<Dictionary<string, BitRegisterEntry>, ResultStatus> OnFinishReadBitValueListEvent;

        public override event Action<string, ResultStatus> OnFinishRegisterRisingTriggerEvent;
        public override event Action<string, ResultStatus> OnFinishRegisterFallingTriggerEvent;

        public override event Action<ResultStatus> OnFinishMonitorRegisterEvent;

        public override event Action<List<string>, ResultStatus> OnFinishCompareChecksumEvent;

        /// <summary>
        /// Timeout and disconnect notifications carry a string together with a CommErrorInformation
        /// value.
        /// </summary>
        public override event Action<string, CommErrorInformation> OnTimeOutEvent;
        public override event Action<string, CommErrorInformation> OnDisconnectCOMMGREvent;

        #region Next Gen APIs

        #region UploadSystemData
        /// <summary>
        /// Reads the latest system data from the device using the last slave ID configured on this object.
        /// </summary>
        /// <returns>The device's current system data.</returns>
        public override DeviceInfomation UploadSystemData()
        {
            // SlaveID is narrowed to a byte to pick the byte-typed overload.
            return UploadSystemData((byte)this.SlaveID);
        }

        /// <summary>
        /// Reads the latest system data from the device using the specified slave ID.
        /// </summary>
        /// <param name="slaveId">The slave ID</param>
        /// <returns>The device's current system data.</returns>
        public override DeviceInfomation UploadSystemData(byte slaveId)
        {
            // Refreshes the stored PLCsysData object in place and returns that same instance.
            return UploadSystemData(slaveId, this.PLCsysData);
        }
        

        /// <summary>
        /// Reads the latest system data from the device using the last slave ID configured on this object. And also updates the passed argument.
        /// </summary>
        /// <param name="deviceInformation">The object to be updated.</param>
        /// <returns>The same object as argument.</returns>
        public override DeviceInfomation UploadSystemData(DeviceInfomation deviceInformation)
        {
            return UploadSystemData((byte)this.SlaveID, deviceInformation);
        }

        /// <summary>
        /// Reads the latest system data from the device using the specified slave ID.
        /// </summary>
        /// <param name="slaveId">The slave ID</param>
        /// <param name="deviceInformation">The object to be updated.</param>
        /// <returns>The same object as argument.</returns>
        public override DeviceInfomation UploadSystemData(byte slaveId, DeviceInfomation deviceInformation)
        {
            // Exceptions from RefreshSystemData pass straight to the caller, and the fields it set
            // before the failing step stay changed on deviceInformation.
            RefreshSystemData(slaveId, deviceInformation);
            return deviceInformation;
        }
        #endregion

        #region Utility

        /// <summary>
        /// Checks a password only when PasswdLock is nonzero; otherwise it returns at once with no
        /// transfer. RefreshSystemData sets PasswdLock to 0 on controllers without password
        /// support, so this check is skipped for them.
        /// </summary>
        private VFDCommProcessMgr ComparePassword(byte slaveId, string password, DeviceInfomation deviceInformation)
        {
            if (deviceInformation.PasswdLock != 0) // has Lock
            {
                // A null password is sent as an empty payload. Encoding.ASCII replaces any
                // non-ASCII character with '?' before it is sent.
                byte[] sendingBytes = System.Text.Encoding.ASCII.GetBytes(password ?? string.Empty);
                byte[] receiveBytes;
                byte[] sendingChecksum;
                // Function 0x0D sends the password bytes. The transfer reports success separately
                // from the content check, which compares the returned data with the checksum it
                // computed.
                if (secondProtocolLib.SecondTransfer(slaveId, 0x64, 0x01, 0x0D, sendingBytes, sendingBytes.Length, out receiveBytes, out sendingChecksum))
                {
                    // A successful transfer whose returned bytes differ from the checksum means
                    // the controller rejected the password. Each error message falls back to its
                    // literal code string when the language lookup returns null.
                    if (!sendingChecksum.SequenceEqual(receiveBytes))
                    {
                        throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT") ?? "0200.0006");
                    }
                }
                else
                {
                    throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL") ?? "0200.0007");
                }
            }
            return this;
        }

        /// <summary>
        /// Enforces the download rule for program IDs. When PLCIDLock is 1, an ID is required and
        /// must be confirmed by the controller. When it is 0, supplying any ID is an error. An
        /// empty ID therefore passes only on unlocked controllers.
        /// </summary>
        private VFDCommProcessMgr CompareProgramIdForDownload(byte slaveId, string id, DeviceInfomation deviceInformation)
        {
            // RefreshSystemData only sets PLCIDLock to 0 or 1, so the else branch covers the
            // unlocked case.
            if (deviceInformation.PLCIDLock == 1) // mandatory, with ID
            {
                if (string.IsNullOrEmpty(id))
                {
                    throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID") ?? "0202.0005");
                }

                byte[] sendingBytes = System.Text.Encoding.ASCII.GetBytes(id);
                byte[] receiveBytes;
                byte[] sendingChecksum;
                // Function 0x2A carries the ASCII ID. A matching checksum confirms the ID, and a
                // mismatch raises the ID-inconsistent error.
                if (secondProtocolLib.SecondTransfer(slaveId, 0x64, 0x01, 0x2A, sendingBytes, sendingBytes.Length, out receiveBytes, out sendingChecksum))
                {
                    if (!sendingChecksum.SequenceEqual(receiveBytes))
                    {
                        throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT") ?? "0200.0005");
                    }
                }
                else
                {
                    throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL") ?? "0200.0007");
                }
            }
            else
            {
                // For downloads, an ID sent to a controller without an ID lock is rejected with
                // its own message.
                if (!string.IsNullOrEmpty(id))
                {
                    throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PLC_ID") ?? "0202.0004");
                }
            }

            return this;
        }

        /// <summary>
        /// Applies the same check for uploads, with two differences: a missing ID on a locked
        /// controller raises the ID-inconsistent error, and an ID supplied to an unlocked
        /// controller is ignored instead of rejected.
        /// </summary>
        private VFDCommProcessMgr CompareProgramIdForUpload(byte slaveId, string id, DeviceInfomation deviceInformation)
        {
            if (deviceInformation.PLCIDLock == 1) // mandatory
            {
            if (string.IsNullOrEmpty(id))
            {
                throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT") ?? "0200.0005");
            }

            byte[] sendingBytes = System.Text.Encoding.ASCII.GetBytes(id);
            byte[] receiveBytes;
            byte[] sendingChecksum;
            // The transfer and checksum comparison are the same as in the download variant, using
            // function 0x2A.
            if (secondProtocolLib.SecondTransfer(slaveId, 0x64, 0x01, 0x2A, sendingBytes, sendingBytes.Length, out receiveBytes, out sendingChecksum))
            {
                if (!sendingChecksum.SequenceEqual(receiveBytes))
                {
                    throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT") ?? "0200.0005");
                }
            }
            else
            {
                throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL") ?? "0200.0007");
                }
            }

            return this;
        }

        /// <summary>
        /// When PasswdLock is nonzero, sends function 0x0C with a single 0x00 byte and requires the
        /// returned checksum to match. It uses its own one-byte array, so unlike
        /// WritePasswordToPLCWithoutLimitCount it leaves SendDataBuf untouched.
        /// </summary>
        private VFDCommProcessMgr EnablePasswordLock(byte slaveId, DeviceInfomation deviceInformation)
        {
            if (deviceInformation.PasswdLock != 0) // has Lock
            {
                byte[] sendingBytes = new byte[1] { 0x00 };
                byte[] receiveBytes;
                byte[] sendingChecksum;
                if (secondProtocolLib.SecondTransfer(slaveId, 0x64, 0x01, 0x0C, sendingBytes, sendingBytes.Length, out receiveBytes, out sendingChecksum))
                {
                    if (!sendingChecksum.SequenceEqual(receiveBytes))
                    {
                        throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT") ?? "0200.0006");
                    }
                }
                else
                {
                    throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL") ?? "0200.0007");
                }
            }
            return this;
        }

        #endregion

        #region MachineStatusAndInformation

        /// <summary>
        /// Refreshes deviceInformation in three steps, and each step throws InvalidDataException on
        /// a failed transfer or a short reply. First it reads the run/stop coil. Then, when the
        /// controller supports passwords, it reads the password lock and remaining-attempt data.
        /// Last, it reads the program ID lock. Fields updated before a failing step keep their new
        /// values.
        /// </summary>
        private VFDCommProcessMgr RefreshSystemData(byte slaveId, DeviceInfomation deviceInformation)
        {
            // Reads one coil at the M1072 address through the configured Modbus link. A failed
            // read or an empty result array raises the communication error.
            if(!base.IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetCoilStatus(this.VFDCommRegAddressBase.RelayM(1072), 1, out byte[] coilVals, out byte rdeStatusCode) || coilVals.Length < 1)
                throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL") ?? "0200.0007");
            // Only bit 0 of the first returned byte is used: 1 gives Run and 0 gives Stop.
            // SetOperationStatus writes this same coil.
            deviceInformation.AH_PLC_State = (coilVals[0] & 0x01) == 0x01 ? ControllerState.Run : ControllerState.Stop;

            byte[] data;

            // Without password support, the password steps are skipped and PasswdLock is forced to
            // 0, which makes ComparePassword and EnablePasswordLock skip their transfers.
            if (PLCFuncFlag.SupportPWD)
            {
                // Function 0x0C with payload 0x01 queries the password state. The reply must be at
                // least 5 bytes long before CheckPasswordLock reads it.
                if (!secondProtocolLib.SecondTransfer(slaveId, 0x64, 0x01, 0x0C, new byte[] { 0x01 }, 1, out data) || data.Length < 5)
                {
                    throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL") ?? "0200.0007");
                }
                CheckPasswordLock(deviceInformation, data);

                // The 0x25 request sends the shared SendDataBuf with length SendDataBufPt, so its
                // payload depends on whichever method last filled that buffer.
                if (!secondProtocolLib.SecondTransfer(slaveId, 0x64, 0x01, 0x25, SendDataBuf, SendDataBufPt, out data) || data.Length < 5)
                {
                    throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL") ?? "0200.0007");
                }
                Int16 pwdLockRemaining;
                // Byte 5 of the reply is the remaining-attempt count. Nonzero marks the count as
                // supported, and zero marks it as unsupported with a remaining value of 0.
                if (data[0x05] != 0x00)
                {
                    pwdLockRemaining = data[0x05];
                    deviceInformation.SupportPWDCount = true;
                }
                else
                {
                    pwdLockRemaining = 0;
                    deviceInformation.SupportPWDCount = false;
                }
                // The count is stored only when PasswdLock equals 0x10 and the controller flag
                // allows counting. For example, a byte 5 of 3 with both conditions true gives
                // PWDRemainCount 3; otherwise the previous PWDRemainCount is left unchanged.
                if (deviceInformation.PasswdLock == 0x10 && PLCFuncFlag.SupportPWDCount)
                {
                    deviceInformation.PWDRemainCount = pwdLockRemaining;
                }
            }
            else
            {
                deviceInformation.PasswdLock = 0;
            }

            // Function 0x2A with a single zero byte queries the ID lock state, which is the same
            // function that the Compare methods use to send an actual ID.
            if (!secondProtocolLib.SecondTransfer(slaveId, 0x64, 0x01, 0x2A, new byte[1], 1, out data) || data.Length < 5)
            {
                throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL") ?? "0200.0007");
            }

            // Byte 5 must be exactly 0x00, meaning no lock, or 0xFF, meaning locked. Any other
            // value is treated as a communication failure, so PLCIDLock only ever ends up as 0 or
            // 1.
            switch (data[0x05])
            {
                case 0x00:
                    deviceInformation.PLCIDLock = 0;
                    break;
                case 0xFF:
                    deviceInformation.PLCIDLock = 1;
                    break;
                default:
                    throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL") ?? "0200.0007");
            }
            return this;
        }

        /// <summary>
        /// Writes the coil that RefreshSystemData reads for run/stop: true sets it, which later
        /// reads as Run, and false clears it. A failed write raises the communication error.
        /// </summary>
        private VFDCommProcessMgr SetOperationStatus(byte slaveId, bool value)
        {
            if (!base.IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(this.VFDCommRegAddressBase.RelayM(1072), value, out byte rdeStatusCode))
                throw new InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL") ?? "0200.0007");
            return this;
        }



        #endregion

        #region ECam Actions

        /// <summary>
        /// The ECam download overloads fill in missing arguments and end in
        /// DownloadProgramByASProtocol. Only the overloads without a DeviceInfomation argument
        /// refresh PLCsysData first. The others use the given object as it stands, so its lock
        /// fields must already be current.
        /// </summary>
        public void DownloadECam(string id, string password, IList<IProgramBuffer> data, CancellationToken cancellationToken = default)
        {
            // The cast is needed because a bare null would match both the callback overload and
            // the DeviceInfomation overload, which is ambiguous to the compiler.
            DownloadECam(id, password, data, (ReportProgressDelegate)null, cancellationToken);
        }

        public void DownloadECam(string id, string password, IList<IProgramBuffer> data, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            // Uses the stored SlaveID and PLCsysData. A failed refresh throws before any program
            // data is sent.
            byte slaveId = (byte)this.SlaveID;
            DeviceInfomation deviceInformation = this.PLCsysData;
            RefreshSystemData(slaveId, deviceInformation).DownloadECam(slaveId, id, password, data, deviceInformation, reportCallback, cancellationToken);
        }
        public void DownloadECam(string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            DownloadECam(id, password, data, deviceInformation, null, cancellationToken);
        }

        public void DownloadECam(string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            DownloadECam((byte)this.SlaveID, id, password, data, deviceInformation, reportCallback, cancellationToken);
        }

        public void DownloadECam(byte slaveId, string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            DownloadECam(slaveId, id, password, data, deviceInformation, null, cancellationToken);
        }

        /// <summary>
        /// The full-parameter form hands every argument unchanged to the shared program download
        /// routine.
        /// </summary>
        public void DownloadECam(byte slaveId, string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            DownloadProgramByASProtocol(slaveId, id, password, data, deviceInformation, reportCallback, cancellationToken);
        }

        /// <summary>
        /// The async overloads follow the same pattern and return the task from
        /// DownloadProgramByASProtocolAsync.
        /// </summary>
        public Task DownloadECamAsync(string id, string password, IList<IProgramBuffer> data, CancellationToken cancellationToken = default)
        {
            return DownloadECamAsync(id, password, data, (ReportProgressAsyncDelegate)null, cancellationToken);
        }

        public Task DownloadECamAsync(string id, string password, IList<IProgramBuffer> data, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            byte slaveId = (byte)this.SlaveID;
            DeviceInfomation deviceInformation = this.PLCsysData;
            // These methods are not async, so RefreshSystemData runs synchronously here. Its
            // exceptions are thrown directly from this call rather than being stored in the
            // returned task.
            return RefreshSystemData(slaveId, deviceInformation).DownloadECamAsync(slaveId, id, password, data, deviceInformation, reportCallback, cancellationToken);
        }
        public Task DownloadECamAsync(string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            return DownloadECamAsync(id, password, data, deviceInformation, null, cancellationToken);
        }

        public Task DownloadECamAsync(string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            return DownloadECamAsync((byte)this.SlaveID, id, password, data, deviceInformation, reportCallback, cancellationToken);
        }

        public Task DownloadECamAsync(byte slaveId, string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            return DownloadECamAsync(slaveId, id, password, data, deviceInformation, null, cancellationToken);
        }

        public Task DownloadECamAsync(byte slaveId, string id, string password, IList<IProgramBuffer> data, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            return DownloadProgramByASProtocolAsync(slaveId, id, password, data, deviceInformation, reportCallback, cancellationToken);
        }

        /// <summary>
        /// The ECam upload overloads take a list of ECam IDs and follow the same pattern as the
        /// downloads: the overload without DeviceInfomation refreshes PLCsysData before delegating,
        /// and the others pass their arguments through.
        /// </summary>
        public IList<byte[]> UploadECamData(string id, string password, IList<byte> eCamIds, CancellationToken cancellationToken = default)
        {
            return UploadECamData(id, password, eCamIds, (ReportProgressDelegate)null, cancellationToken);
        }

        public IList<byte[]> UploadECamData(string id, string password, IList<byte> eCamIds, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            byte slaveId = (byte)this.SlaveID;
            DeviceInfomation deviceInformation = this.PLCsysData;
            // The refreshed instance is returned by RefreshSystemData, so the upload call is
            // chained onto the same manager with the refreshed state.
            return RefreshSystemData(slaveId, deviceInformation).UploadECamData(slaveId, id, password, eCamIds, deviceInformation, reportCallback, cancellationToken);
        }

        public IList<byte[]> UploadECamData(string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            return UploadECamData(id, password, eCamIds, deviceInformation, null, cancellationToken);
        }

        public IList<byte[]> UploadECamData(string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            return UploadECamData((byte)this.SlaveID, id, password, eCamIds, deviceInformation, reportCallback, cancellationToken);
        }

        public IList<byte[]> UploadECamData(byte slaveId, string id, string password, IList<byte> eCamIds, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            return UploadECamData(slaveId, id, password, eCamIds, deviceInformation, null, cancellationToken);
        }
        #endregion


        #endregion
    }
}
