/*
 * Downloads a project's byte code to a controller, with an optional initial table written first
 * and optional source code written afterwards. It runs as a state machine, one step per case. Each
 * case does at most one request exchange through asCommunication, sets CurrentSubAct to the next
 * step, and usually re-enters through RunSubAction; the write steps instead hand off to WriteToPLC
 * or WriteInitialTableToPLC. The steps share CurrentSubAct, DownloadLastErrorMsg, DownLoadCode,
 * DLStartPos, DLCodeSize, isFinishDownloadInitailTable and SystemData. The order is: identify the
 * controller, check sizes, check the label, PLC ID, run state and password, obtain a download
 * code, write, then poll until the controller reports the full size and send an end request. The
 * flow finishes in Sub_NoAction or Failure, which raise OnFinishDownloadProgramEvent and call
 * CheckMainAction.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Communication.Tunnel.Corner;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region  SubProecss Dispatch

        /// <summary>
        /// Runs the step named by CurrentSubAct. Every step except the write, terminal and default
        /// cases ends with RunSubAction, so one call can advance through several steps before it
        /// returns.
        /// </summary>
        private void dispatch_DownloadProgramSourceCodeAndInitialValueProcess()
        {

            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    //set common flag
                    isFinishDownloadInitailTable = !ProjectDownloadOption.IsSupportInitialTable;
                    CurrentSubAct = SubAction.Sub_NoAction;
                    // Clearing the message stops a code left from an earlier run from reaching
                    // this run's finish event.
                    DownloadLastErrorMsg = "";
                    // Device info is reset before the 4229 reply is unpacked, so the checks below
                    // never read values from a previous controller.
                    SystemData.InitialDeviceInfo();
                    byte[] Data4229;
                    // The reply is unpacked into SystemData. Later steps read the module number,
                    // step limits, lock flags and controller state from it.
                    if (asCommunication.Send4229Func(SlaveID, out Data4229))
                    {
                        SystemData.Unpack4229(Data4229);

                        // The controller is accepted if its CPU module number equals the project's
                        // machine ID, or if it is one of three fixed values. Otherwise the
                        // download stops before anything is written.
                        if (SystemData.CPUModuleNo == ProjectDownloadOption.PrjMachineID || SystemData.CPUModuleNo == 0x3050 || SystemData.CPUModuleNo == 0x3051 || SystemData.CPUModuleNo == 0x3053)
                        {
                            CurrentSubAct = SubAction.CheckCompacity;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            //Warnning:controller no match
                            DownloadLastErrorMsg = "0200.0004";
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                        //Error: Get Device Model & FunctionVersion to controller failure
                        DownloadLastErrorMsg = "0200.0007";
                    }
                    // Continues with the step chosen above, either CheckCompacity or Failure.
                    RunSubAction();
                    break;
                case SubAction.CheckCompacity:
                    byte[] initialTableData = ProjectDownloadOption.InitialTableData;
                    // The initial table is limited to 20000 bytes. A null table passes this check
                    // and is handled below.
                    bool isInitialTableTooBig = initialTableData != null && initialTableData.Count() > 20000;
                    // Sizes are compared in bytes against the step limits times 2048. For example,
                    // with MaxExeStep 64 the limit is 131072, so 131072 bytes of byte code pass
                    // and 131073 fail.
                    if (isInitialTableTooBig ||
                        (ProjectDownloadOption.PrjByteCodeSize > SystemData.MaxExeStep * 2 * 1024) ||
                        (ProjectDownloadOption.PrjSourceCodeSize > SystemData.MaxSrcStep * 2 * 1024))

                    {
                        CurrentSubAct = SubAction.Failure;
                        //Error: Program too big
                        DownloadLastErrorMsg = "0200.0009";
                    }
                    else if (ProjectDownloadOption.InitialTableData == null)
                    {
                        // A null table marks the initial-table phase done even when the project
                        // claims table support. This keeps GetDownloadCode from reading the
                        // table's length.
                        isFinishDownloadInitailTable = true;
                        CurrentSubAct = SubAction.ASK_PLC_LABEL;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.ASK_PLC_LABEL;
                    }
                    RunSubAction();
                    break;
                case SubAction.ASK_PLC_LABEL:
                    // The label check is optional. When it is off, the flow goes straight to the
                    // PLC ID check.
                    if (ProjectDownloadOption.CheckPLCLabel == false)
                    {
                        CurrentSubAct = SubAction.CheckPLCIDState;
                    }
                    else
                    {
                        string PLCLabel = null;
                        // If TryParsePlcLabelName returns false, it is treated as a failure to
                        // read the label.
                        if (TryParsePlcLabelName(out PLCLabel))
                        {
                            SystemData.PLCLabel = PLCLabel;
                            string currentLabel = GetCurrentDeviceLabelNameEvent?.Invoke();
                            // An empty parsed label is accepted without comparison. Otherwise it
                            // must equal the label returned by GetCurrentDeviceLabelNameEvent;
                            // when no handler is attached the event yields null, Equals returns
                            // false, and the result is a mismatch.
                            if (SystemData.PLCLabel == "" || PLCLabel.Equals(currentLabel))
                            {
                                CurrentSubAct = SubAction.CheckPLCIDState;
                            }
                            else
                            {
                                //Warnning: label missmatch
                                DownloadLastErrorMsg = "0201.0005";
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            //Error: Reading PLC label failure
                            DownloadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;
                case SubAction.CheckPLCIDState:
                    // Compares the project's PLC ID with the controller's PLCIDLock. If both are
                    // set, the ID is verified with 4277. If neither is set, the flow continues. If
                    // only one side has an ID, the download fails with the code matching that
                    // side. This step runs again after the initial table is written.
                    if (ProjectDownloadOption.PrjPLCID != "" && SystemData.PLCIDLock == 1)
                    {
                        byte[] DataCheckPassword;
                        // The ASCII ID is copied to the start of a zero-filled buffer of
                        // PLC_LABEL_LEN_AS bytes. It must not be longer than that buffer, or
                        // Array.Copy throws.
                        byte[] SubSendPassword = new byte[PLC_LABEL_LEN_AS];
                        byte[] ubPasswd = System.Text.Encoding.ASCII.GetBytes(ProjectDownloadOption.PrjPLCID);
                        Array.Copy(ubPasswd, SubSendPassword, ubPasswd.Length);
                        if (asCommunication.Send4277Func(SlaveID, SubSendPassword, out DataCheckPassword) == false)
                        {
                            //Error: check PLC password failure 
                            DownloadLastErrorMsg = "0200.0005";
                            CurrentSubAct = SubAction.Failure;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.CheckPLCState;
                        }
                    }
                    else if (ProjectDownloadOption.PrjPLCID == "" && SystemData.PLCIDLock != 1)
                    {
                        CurrentSubAct = SubAction.CheckPLCState;
                    }
                    else if (ProjectDownloadOption.PrjPLCID != "")
                    {
                        //warnning:PLC password mismatch--no password in controller
                        DownloadLastErrorMsg = "0202.0004";
                        CurrentSubAct = SubAction.Failure;
                    }
                    else
                    {
                        //warnning:PLC password mismatch--have pwd in controller
                        DownloadLastErrorMsg = "0202.0005";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.CheckPLCState:
                    //if need to change controller state
                    if (SystemData.AH_PLC_State != ControllerState.Stop && ProjectDownloadOption.SwitchToStop == true)
                    {
                        byte[] DataChangeRun;
                        // The 4224 body holds a two-byte operation followed by four zero parameter
                        // bytes.
                        byte[] SubSendSet = new byte[6];
                        SubSendSet[0] = 0x00;// stop
                        SubSendSet[1] = 0x02;// Master Command - Status Control
                        SubSendSet[2] = 0x00;
                        SubSendSet[3] = 0x00;
                        SubSendSet[4] = 0x00;
                        SubSendSet[5] = 0x00;
                        if (asCommunication.Send4224Func(SlaveID, SubSendSet, out DataChangeRun) == false)
                        {
                            //Warnning: change PLC state-to stop state failure
                            DownloadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.CheckPLCPassword;
                        }

                    }
                    else
                    {
                        CurrentSubAct = SubAction.CheckPLCPassword;
                    }
                    RunSubAction();
                    break;
                case SubAction.CheckPLCPassword:
                    //if Password Exist
                    if (SystemData.PasswdLock == 1 || SystemData.PasswdLock == PLC_LABEL_LEN_AS)
                    {
                        byte[] DataCheckPassword;
                        byte[] SubSendPassword = new byte[PLC_LABEL_LEN_AS];
                        Array.Clear(SubSendPassword, 0, SubSendPassword.Length);
                        // The password is ASCII-encoded and left-aligned in a zero-filled buffer,
                        // under the same length rule as the PLC ID.
                        byte[] ubPasswd = System.Text.Encoding.ASCII.GetBytes(ProjectDownloadOption.PrjPLCPWD);
                        Array.Copy(ubPasswd, 0, SubSendPassword, 0, ubPasswd.Length);
                        if (asCommunication.Send4274Func(SlaveID, SubSendPassword, out DataCheckPassword) == false)
                        {
                            // A failed reply whose bytes 1 and 2 are 0xc2 and 0x74 gets its own
                            // code, 0200.0006. Any other failure, including a null reply, gets
                            // 0200.0007.
                            if (DataCheckPassword != null && DataCheckPassword[1] == 0xc2 && DataCheckPassword[2] == 0x74)
                            {
                                //Error: check PLC password failure
                                DownloadLastErrorMsg = "0200.0006";
                                CurrentSubAct = SubAction.Failure;
                            }
                            else
                            {
                                //Error: Check PLC password failure
                                DownloadLastErrorMsg = "0200.0007";
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.GetDownloadCode;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.GetDownloadCode;
                    }
                    RunSubAction();
                    break;
                case SubAction.GetDownloadCode:
                    {
                        // Resets the chunk position and size before a new download session.
                        // DLCodeSize is set again below, before the write step runs.
                        DLStartPos = 0;
                        DLCodeSize = 0;
                        byte[] DataGetDownloadCode;
                        // Two zero bytes request a download code. The reply's five header bytes
                        // are skipped, and the next two bytes are kept in DownLoadCode; every
                        // later 4212 and 4228 request in the session echoes them.
                        byte[] DLCodeCommand = new byte[2];
                        if (asCommunication.Send4228Func(SlaveID, DLCodeCommand, out DataGetDownloadCode))
                        {
                            BinaryReader BReader = new BinaryReader(new MemoryStream(DataGetDownloadCode));
                            BReader.ReadBytes(5);
                            DownLoadCode[0] = BReader.ReadByte();
                            DownLoadCode[1] = BReader.ReadByte();
                            // Chooses what this session writes. It is the byte code once the
                            // initial table is done, otherwise the table. DLCodeSize is the data
                            // length capped at AS_DL_MAX_SIZE: with a cap of 1024, a 300-byte
                            // program gives 300 and a 5000-byte table gives 1024.
                            if (isFinishDownloadInitailTable)
                            {
                                if (ProjectDownloadOption.PrjByteCodeSize >= AS_DL_MAX_SIZE)
                                {
                                    DLCodeSize = AS_DL_MAX_SIZE;
                                }
                                else
                                {
                                    DLCodeSize = ProjectDownloadOption.PrjByteCodeSize;
                                }
                                CurrentSubAct = SubAction.Download_MachineCode;
                            }
                            else
                            {
                                int tmppdatlen = ProjectDownloadOption.InitialTableData.Count();
                                if (tmppdatlen >= AS_DL_MAX_SIZE)
                                {
                                    DLCodeSize = AS_DL_MAX_SIZE;
                                }
                                else
                                {
                                    DLCodeSize = tmppdatlen;
                                }
                                CurrentSubAct = SubAction.Download_InitialTable;
                            }
                        }
                        else
                        {
                            //Error: prepar initial value failure
                            DownloadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                        break;
                    }
             #endregion
                #region download by code
                case SubAction.Download_MachineCode:
                    // Writes the byte code. There is no RunSubAction here, so the next step is
                    // left to WriteToPLC.
                    WriteToPLC(true);
                    break;

                #endregion

                #region get initial value to PLC
                case SubAction.Download_InitialTable:
                    // Writes the initial table. As with the byte code, the next step is left to
                    // WriteInitialTableToPLC.
                    WriteInitialTableToPLC(ProjectDownloadOption.InitialTableData);
                    break;

                #endregion

                #region 0x4212 0x03 command
                // Sends 4212 subcommand 0x0003 with the session's download code. On failure the
                // flow goes through ReleaseAccessCode, which sends the end request before failing.
                case SubAction.Download_Send0003:
                    byte[] DataResultSend0003;
                    byte[] SubSend0003 = new byte[6];

                    SubSend0003[0] = DownLoadCode[0];
                    SubSend0003[1] = DownLoadCode[1];
                    SubSend0003[2] = 0x00; //subcommand
                    SubSend0003[3] = 0x03; //subcommand
                    if (asCommunication.Send4212Func(SlaveID, SubSend0003, out DataResultSend0003))
                    {
                        CurrentSubAct = SubAction.Download_Send0002;
                    }
                    else
                    {
                        //Error: Init STEP counter failure
                        DownloadLastErrorMsg = "0202.0002";
                        CurrentSubAct = SubAction.ReleaseAccessCode; //Failure;
                    }
                    RunSubAction();
                    break;
                #endregion
                #region 0x4212 0x05 command
                case SubAction.Download_Send0005:
                    // Polling is set as the next step before the send, but both branches below
                    // overwrite it.
                    CurrentSubAct = SubAction.Download_Send0002;//Auto
                    byte[] DataResultSend0005;
                    byte[] SubSend0005 = new byte[8];

                    SubSend0005[0] = DownLoadCode[0];
                    SubSend0005[1] = DownLoadCode[1];
                    SubSend0005[2] = 0x00; //subcommand
                    SubSend0005[3] = 0x05; //subcommand
                    // Places the upper two checksum bytes first and the lower two after. On a
                    // little-endian host, a checksum of 0x11223344 gives bytes 44 33 22 11 and is
                    // sent as 22 11 44 33.
                    byte[] tmpChk = BitConverter.GetBytes(ProjectDownloadOption.PrjByteCodeChkSum);
                    SubSend0005[4] = tmpChk[2];
                    SubSend0005[5] = tmpChk[3];
                    SubSend0005[6] = tmpChk[0];
                    SubSend0005[7] = tmpChk[1];
                    if (asCommunication.Send4212Func(SlaveID, SubSend0005, out DataResultSend0005))
                    {
                        CurrentSubAct = SubAction.Download_Send0002;
                    }
                    else
                    {
                        // A checksum rejection is recognised only from a reply longer than four
                        // bytes with these values at bytes 1 to 4. Any other failure is reported
                        // as 0202.0002.
                        if (DataResultSend0005 != null && DataResultSend0005.Length > 4 &&
                            DataResultSend0005[1] == 0xc2 &&
                            DataResultSend0005[2] == 0x12 &&
                            DataResultSend0005[3] == 0x81 && //subcommand 
                            DataResultSend0005[4] == 0x05)
                        {
                            //Error: CheckSum Failure
                            DownloadLastErrorMsg = "0200.0010";
                            CurrentSubAct = SubAction.ReleaseAccessCode; //Failure;
                        }
                        else
                        {
                            //Error: Init STEP counter failure
                            DownloadLastErrorMsg = "0202.0002";
                            CurrentSubAct = SubAction.ReleaseAccessCode; //Failure;
                        }
                    }
                    RunSubAction();
                    break;

                #endregion
                #region 0x4212 0x02 command
                case SubAction.Download_Send0002:
                    // Polling is the default next step, so the query repeats unless a branch below
                    // changes it.
                    CurrentSubAct = SubAction.Download_Send0002;
                    byte[] DataQueryAddrAndSize;
                    byte[] SubSend0002 = new byte[4];
                    SubSend0002[0] = DownLoadCode[0];
                    SubSend0002[1] = DownLoadCode[1];
                    SubSend0002[2] = 0x00; //subcommand
                    SubSend0002[3] = 0x02; //subcommand
                    if (asCommunication.Send4212Func(SlaveID, SubSend0002, out DataQueryAddrAndSize))
                    {
                        BinaryReader BReader = new BinaryReader(new MemoryStream(DataQueryAddrAndSize));
                        // After the 5-byte header, a 32-bit value is passed through ReverseBytes
                        // and doubled to give the progress count, which is compared with the total
                        // size. For example, a converted value of 1500 gives 3000, which ends
                        // polling for a 3000-byte program.
                        BReader.ReadBytes(5);
                        if (isFinishDownloadInitailTable)
                        {
                            int SrcCodeAddr = (int)CommProcessUtilies.ReverseBytes(BReader.ReadUInt32()) * 2;
                            // update progress
                            int totalSize = ProjectDownloadOption.PrjByteCodeSize;
                            InvokeSyncOnProgressEvent(OnProgressProgramByteCodeWriteToFlashEvent, ProgressStatus.Running, SrcCodeAddr, totalSize);

                            // While the count is below the total, this step stays selected and
                            // RunSubAction re-runs it, so polling continues until the controller
                            // reports the full size.
                            if (SrcCodeAddr < totalSize)
                            {
                                CurrentSubAct = SubAction.Download_Send0002;
                            }
                            else
                            {
                                byte[] DataWriteFail;
                                byte[] DLSubCode = new byte[4];
                                DLSubCode[0] = 0x00; //NobodyUse
                                DLSubCode[1] = 0x01; //Master Up Edit End processing request
                                DLSubCode[2] = DownLoadCode[0];
                                DLSubCode[3] = DownLoadCode[1];
                                // The end request, 0x0001 followed by the download code, closes
                                // the session. ReleaseAccessCode sends the same four-byte form.
                                if (asCommunication.Send4228Func(SlaveID, DLSubCode, out DataWriteFail))
                                {
                                    // When source code is to be downloaded, a second session
                                    // follows, with the PLC ID and password checked again.
                                    // Otherwise the download ends here as a success.
                                    if (ProjectDownloadOption.IsDownloadSC)
                                    {
                                        CurrentSubAct = SubAction.CheckPLCIDState_SC;
                                    }
                                    else
                                    {
                                        //Successful
                                        DownloadLastErrorMsg = "0202.0006";
                                        CurrentSubAct = SubAction.Sub_NoAction;
                                    }
                                }
                                else
                                {
                                    //Warnning: Write ByteCode failure
                                    DownloadLastErrorMsg = "0201.0001";
                                    // A failed end request still finishes through Sub_NoAction, so
                                    // the finish event carries Success status together with the
                                    // 0201.0001 code.
                                    CurrentSubAct = SubAction.Sub_NoAction;
                                }
                            }
                        }
                        else
                        {
                            int SrcCodeAddr = (int)CommProcessUtilies.ReverseBytes(BReader.ReadUInt32()) * 2;
                            // update progress
                            int totalSize = ProjectDownloadOption.InitialTableData.Count();
                            InvokeSyncOnProgressEvent(OnProgressInitialTableWriteToFlashEvent, ProgressStatus.Running, SrcCodeAddr, totalSize);

                            if (SrcCodeAddr < totalSize)
                            {
                                CurrentSubAct = SubAction.Download_Send0002;
                            }
                            else
                            {
                                byte[] DataFinishDownloadInitial;
                                byte[] DLSubCode = new byte[4];
                                DLSubCode[0] = 0x00;//nobody use
                                DLSubCode[1] = 0x01;//Master Up Edit End processing request
                                DLSubCode[2] = DownLoadCode[0];
                                DLSubCode[3] = DownLoadCode[1];
                                if (asCommunication.Send4228Func(SlaveID, DLSubCode, out DataFinishDownloadInitial))
                                {
                                    // Once the table session closes, the flag is set and the flow
                                    // returns to CheckPLCIDState. The ID, run state and password
                                    // checks and a new download code then come before the
                                    // byte-code session.
                                    isFinishDownloadInitailTable = true;
                                    CurrentSubAct = SubAction.CheckPLCIDState;
                                }
                                else
                                {
                                    //Warnning: Failed to write initial value
                                    DownloadLastErrorMsg = "0201.0001";
                                    CurrentSubAct = SubAction.Sub_NoAction;
                                }
                            }
                        }
                    }
                    else
                    {
              
                        // A failed poll sends the end request through ReleaseAccessCode before
                        // reporting failure.
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.ReleaseAccessCode; //Failure;
                    }
                    RunSubAction();
                    break;
                #endregion

                #region download source code
                case SubAction.CheckPLCIDState_SC:
                    // Makes the same ID comparison as CheckPLCIDState, but every failure goes
                    // through ReleaseAccessCode, which sends the end request with the last
                    // DownLoadCode before Failure.
                    if (ProjectDownloadOption.PrjPLCID != "" && SystemData.PLCIDLock == 1)
                    {
                        byte[] DataCheckPassword;
                        byte[] SubSendPassword = new byte[PLC_LABEL_LEN_AS];
                        byte[] ubPasswd = System.Text.Encoding.ASCII.GetBytes(ProjectDownloadOption.PrjPLCID);
                        Array.Copy(ubPasswd, SubSendPassword, ubPasswd.Length);
                        if (asCommunication.Send4277Func(SlaveID, SubSendPassword, out DataCheckPassword) == false)
                        {
                            //Error: check PLC password failure 
                            DownloadLastErrorMsg = "0200.0005";
                            CurrentSubAct = SubAction.ReleaseAccessCode; //Failure;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.CheckPLCPassword_SC;
                        }
                    }
                    else if (ProjectDownloadOption.PrjPLCID == "" && SystemData.PLCIDLock != 1)
                    {
                        CurrentSubAct = SubAction.CheckPLCPassword_SC;
                    }
                    else if (ProjectDownloadOption.PrjPLCID != "")
                    {
                        //warnning:PLC password mismatch--no password in controller
                        DownloadLastErrorMsg = "0202.0004";
                        CurrentSubAct = SubAction.ReleaseAccessCode; //Failure;
                    }
                    else
                    {
                        //warnning:PLC password mismatch--have pwd in controller
                        DownloadLastErrorMsg = "0202.0005";
                        CurrentSubAct = SubAction.ReleaseAccessCode; //Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.CheckPLCPassword_SC:
                    //if Password Exist
                    if (SystemData.PasswdLock == 1 || SystemData.PasswdLock == PLC_LABEL_LEN_AS)
                    {
                        byte[] DataCheckPassword;
                        byte[] SubSendPassword = new byte[PLC_LABEL_LEN_AS];
                        Array.Clear(SubSendPassword, 0, SubSendPassword.Length);
                        byte[] ubPasswd = System.Text.Encoding.ASCII.GetBytes(ProjectDownloadOption.PrjPLCPWD);
                        Array.Copy(ubPasswd, 0, SubSendPassword, 0, ubPasswd.Length);
                        if (asCommunication.Send4274Func(SlaveID, SubSendPassword, out DataCheckPassword) == false)
                        {
                            if (DataCheckPassword != null && DataCheckPassword[1] == 0xc2 && DataCheckPassword[2] == 0x74)
                            {
                                //Error: check PLC password failure
                                DownloadLastErrorMsg = "0200.0006";
                                CurrentSubAct = SubAction.ReleaseAccessCode;// Failure
                            }
                            else
                            {
                                //Error: Check PLC password failure
                                DownloadLastErrorMsg = "0200.0007";
                                CurrentSubAct = SubAction.ReleaseAccessCode; //Failure;
                            }
                        }
                        else
                        {                            
                            CurrentSubAct = SubAction.GetDownloadCode_SC;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.GetDownloadCode_SC;
                    }
                    RunSubAction();
                    break;

                case SubAction.GetDownloadCode_SC:
                    {
                        // Obtains a fresh download code for the source session. The first chunk is
                        // the source size capped at AS_DL_MAX_SIZE.
                        DLStartPos = 0;
                        DLCodeSize = 0;
                        byte[] DataGetDownloadCode;
                        byte[] DLCodeCommand = new byte[2];
                        if (asCommunication.Send4228Func(SlaveID, DLCodeCommand, out DataGetDownloadCode))
                        {
                            BinaryReader BReader = new BinaryReader(new MemoryStream(DataGetDownloadCode));
                            BReader.ReadBytes(5);
                            DownLoadCode[0] = BReader.ReadByte();
                            DownLoadCode[1] = BReader.ReadByte();
                            if (ProjectDownloadOption.PrjSourceCodeSize >= AS_DL_MAX_SIZE)
                            {
                                DLCodeSize = AS_DL_MAX_SIZE;
                            }
                            else
                            {
                                DLCodeSize = ProjectDownloadOption.PrjSourceCodeSize;
                            }
                            CurrentSubAct = SubAction.Download_SourceCode;
                        }
                        else
                        {
                            //Error: prepar source code failure
                            DownloadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.ReleaseAccessCode; //Failure;
                        }

                        RunSubAction();
                        break;
                    }
                #endregion
                #region download by code
                case SubAction.Download_SourceCode:
                    // Writes the source code. The next step is left to WriteToPLC.
                    WriteToPLC(false);
                    break;

                #endregion

                #region 0x4212 0x03 command
                case SubAction.Download_Send0003_SC:
                    // Polling is the default next step. The branches below either keep it or
                    // switch to ReleaseAccessCode.
                    CurrentSubAct = SubAction.Download_Send0002_SC;

                    byte[] DataResultSend0003_SC;
                    byte[] SubSend0003_SC = new byte[8];
                    SubSend0003_SC[0] = DownLoadCode[0];
                    SubSend0003_SC[1] = DownLoadCode[1];
                    SubSend0003_SC[2] = 0x00; //subcommand
                    SubSend0003_SC[3] = 0x03; //subcommand
                    // Source checksum bytes are ordered 1, 0, 3, 2, unlike the byte-code checksum.
                    // On a little-endian host, 0x11223344 gives bytes 44 33 22 11 and is sent as
                    // 33 44 11 22.
                    byte[] tmpSourceCodeChkSum = BitConverter.GetBytes(ProjectDownloadOption.PrjSourceCodeChkSum);
                    SubSend0003_SC[4] = tmpSourceCodeChkSum[1];
                    SubSend0003_SC[5] = tmpSourceCodeChkSum[0];
                    SubSend0003_SC[6] = tmpSourceCodeChkSum[3];
                    SubSend0003_SC[7] = tmpSourceCodeChkSum[2];

                    if (asCommunication.Send4212Func(SlaveID, SubSend0003_SC, out DataResultSend0003_SC))
                    {
                        CurrentSubAct = SubAction.Download_Send0002_SC;
                    }
                    else if (DataResultSend0003_SC != null && DataResultSend0003_SC[1] == 0xc2 &&
                        DataResultSend0003_SC[2] == 0x12 && DataResultSend0003_SC[3] == 0x81 && //subcommand 
                        DataResultSend0003_SC[4] == 0x05)
                    {
                        CurrentSubAct = SubAction.ReleaseAccessCode;
                        //Error: CheckSum Failure;
                        DownloadLastErrorMsg = "0200.0010";
                    }
                    else
                    {
                        CurrentSubAct = SubAction.ReleaseAccessCode;
                        //Error: Init STEP counter failure
                        DownloadLastErrorMsg = "0200.0007";
                    }
                    RunSubAction();
                    break;
                #endregion



                #region 0x4212 0x02 command
                case SubAction.Download_Send0002_SC:
                    CurrentSubAct = SubAction.Download_Send0002_SC;
                    byte[] DataQueryAddrAndSize_SC;
                    byte[] SubSend0002_SC = new byte[4];
                    SubSend0002_SC[0] = DownLoadCode[0];
                    SubSend0002_SC[1] = DownLoadCode[1];
                    SubSend0002_SC[2] = 0x00; //subcommand
                    SubSend0002_SC[3] = 0x02; //subcommand
                    if (asCommunication.Send4212Func(SlaveID, SubSend0002_SC, out DataQueryAddrAndSize_SC))
                    {
                        BinaryReader BReader_SC = new BinaryReader(new MemoryStream(DataQueryAddrAndSize_SC));
                        BReader_SC.ReadBytes(5);
                        // Progress comes from the same converted and doubled value. It is stored
                        // in SourceCodeWriteToFlashLengthProgress before the progress event is
                        // raised.
                        int SrcCodeAddr = (int)CommProcessUtilies.ReverseBytes(BReader_SC.ReadUInt32()) * 2;

                        // update progress
                        SourceCodeWriteToFlashLengthProgress = SrcCodeAddr;
                        InvokeSyncOnProgressEvent(OnProgressProgramSourceCodeWriteToFlashEvent, ProgressStatus.Running, SourceCodeWriteToFlashLengthProgress, ProjectDownloadOption.PrjSourceCodeSize);

                        // Polling repeats until the reported count reaches PrjSourceCodeSize. The
                        // end request then closes the source session.
                        if (SrcCodeAddr < ProjectDownloadOption.PrjSourceCodeSize)
                        {
                            CurrentSubAct = SubAction.Download_Send0002_SC;
                        }
                        else
                        {
                            byte[] DataFinishDownloadSourceCode;
                            byte[] DLSubCode = new byte[4];
                            DLSubCode[0] = 0x00;
                            DLSubCode[1] = 0x01;//Master Up Edit End processing request
                            DLSubCode[2] = DownLoadCode[0];
                            DLSubCode[3] = DownLoadCode[1];
                            if (asCommunication.Send4228Func(SlaveID, DLSubCode, out DataFinishDownloadSourceCode))
                            {
                                CurrentSubAct = SubAction.Sub_NoAction;
                                //Successful
                                DownloadLastErrorMsg = "0202.0006";
                            }
                            else
                            {
                                //Error: Write source code failure
                                DownloadLastErrorMsg = "0200.0007";
                                CurrentSubAct = SubAction.ReleaseAccessCode;//Failure
                            }
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.ReleaseAccessCode; //Failure
                        //Error: Init STEP counter failure
                        DownloadLastErrorMsg = "0200.0007";
                    }
                    RunSubAction();
                    break;
                #endregion


                #region 0x4224 0x01 command
                case SubAction.ReStartPLC:
                    // Sends 4224 with operation 0x0001 and zero parameters. The reply is ignored,
                    // and the step always continues to Sub_NoAction.
                    CurrentSubAct = SubAction.Sub_NoAction;
                    byte[] RestartResult;
                    byte[] DLStart = new byte[6];
                    DLStart[0] = 0x00;
                    DLStart[1] = 0x01; // operation command = 0x0001:startup request operation
                    DLStart[2] = 0x00; //parametric
                    DLStart[3] = 0x00;
                    DLStart[4] = 0x00;
                    DLStart[5] = 0x00;
                    asCommunication.Send4224Func(SlaveID, DLStart, out RestartResult);
                    RunSubAction();
                    break;

                #endregion
                #region FUNCTION MODE
                case SubAction.Sub_NoAction:
                    // This is the success end. It copies the last message, which can be a success
                    // code or a warning, into ProjectDownloadErrorMessage, raises the finish event
                    // with Success and returns control through CheckMainAction without
                    // re-entering.
                    ProjectDownloadErrorMessage.DownloadLastErrorMsg = DownloadLastErrorMsg;
                    InvokeAsyncOnFinishEvent(OnFinishDownloadProgramEvent, ProjectDownloadErrorMessage, ResultStatus.Success);
                    CheckMainAction();
                    break;
                #endregion

                #region release command
                case SubAction.ReleaseAccessCode:
                    byte[] relResult;
                    // Sends the end request with the current DownLoadCode and ignores its reply.
                    // The step then always moves to Failure, keeping the error message set by the
                    // step that failed.
                    byte[] ReleaseSubCode = new byte[4];
                    ReleaseSubCode[0] = 0x00;
                    ReleaseSubCode[1] = 0x01;//Master Up Edit End processing request
                    ReleaseSubCode[2] = DownLoadCode[0];
                    ReleaseSubCode[3] = DownLoadCode[1];
                    asCommunication.Send4228Func(SlaveID, ReleaseSubCode, out relResult);
                    CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;
                #endregion

                case SubAction.Failure:
                    // This is the failure end. It publishes the last message with Failure status
                    // and returns control through CheckMainAction.
                    ProjectDownloadErrorMessage.DownloadLastErrorMsg = DownloadLastErrorMsg;
                    InvokeAsyncOnFinishEvent(OnFinishDownloadProgramEvent, ProjectDownloadErrorMessage, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    // Any step not handled above ends as a failure, carrying whatever message is
                    // currently set.
                    ProjectDownloadErrorMessage.DownloadLastErrorMsg = DownloadLastErrorMsg;
                    InvokeAsyncOnFinishEvent(OnFinishDownloadProgramEvent, ProjectDownloadErrorMessage, ResultStatus.Failure);
                    CheckMainAction();
                    break;
            }
        }
    }
}
