/*
 * Drives a step-by-step state machine that downloads a project's compiled code and, optionally,
 * its source code to a controller, and another that uploads both back. Each call to a dispatch
 * method handles one CurrentSubAct value: it sends one or two protocol frames through
 * asCommunication, records an error code on failure, picks the next sub-action, and then calls
 * RunSubAction. Download checks the device type and capacity, the CPU label, the PLC ID lock, the
 * run state and the password, then obtains a two-byte download code that prefixes every later
 * frame. Both machines end in Sub_NoAction or Failure, which raise the finish event and call
 * CheckMainAction.
 */
using System;
using System.IO;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.Communication.Tunnel.AS;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
{
    /// <summary>
    /// Download chain: Sub_Initial, ASK_PLC_LABEL, CheckPLCIDState, CheckPLCState,
    /// CheckPLCPassword, GetDownloadCode, then Download_MachineCode via WriteToPLC(true).
    /// Download_Send0003 and Download_Send0002 push the checksum and poll flash progress; the _SC
    /// cases repeat this for source code when IsDownloadSC is set. Every case that sets
    /// CurrentSubAct does so before RunSubAction, so the call continues with the state just chosen.
    /// DownLoadCode, DLStartPos and DLCodeSize are fields shared with WriteToPLC.
    /// </summary>
    private void dispatch_DownloadProgramAndSourceCodeProcess()
    {
        switch (CurrentSubAct)
        {
            case SubAction.Sub_Initial:
                {
                    CurrentSubAct = SubAction.Sub_NoAction;
                    // Cleared here so a message left over from an earlier run does not reach the
                    // finish event.
                    DownloadLastErrorMsg = "";
                    SystemData.InitialDeviceInfo();
                    byte[] ResultData = null;
                    // The 4229 reply fills SystemData, and CPUModuleNo, MaxExeStep, MaxSrcStep,
                    // PLCIDLock, PasswdLock and AH_PLC_State are read from it by the later steps.
                    // If this send fails, the download stops before any other frame is sent.
                    if (asCommunication.Send4229Func(SlaveID, out ResultData))
                    {
                        SystemData.Unpack4229(ResultData);
                        // The connected CPU is accepted if it matches the project's machine ID or
                        // is either of the two listed hardware IDs; any other module is rejected
                        // with 0200.0004.
                        if (SystemData.CPUModuleNo == ProjectDownloadOption.PrjMachineID || SystemData.CPUModuleNo == (ushort)AsCommunication.AS_Hardware_Id.ASDA_NPP || SystemData.CPUModuleNo == (ushort)AsCommunication.AS_Hardware_Id.AH_CPU)
                        {
                            // Capacities are in steps, and each step is two bytes with a factor of
                            // 1024, so MaxExeStep = 64 allows 64 * 2 * 1024 = 131072 bytes of byte
                            // code. A size equal to the limit still passes.
                            if ( ProjectDownloadOption.PrjByteCodeSize > (SystemData.MaxExeStep * 2 * 1024) ||
                                ProjectDownloadOption.PrjSourceCodeSize > (SystemData.MaxSrcStep * 2 * 1024))
                            {
                                DownloadLastErrorMsg = "0200.0009";
                                CurrentSubAct = SubAction.Failure;
                            }
                            else {
                                CurrentSubAct = SubAction.ASK_PLC_LABEL;
                            }
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0004";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    
                    RunSubAction();
                }
                break;
            case SubAction.ASK_PLC_LABEL:
                {
                    // With CheckPLCLabel off, the label step is skipped.
                    if (ProjectDownloadOption.CheckPLCLabel == false)
                    {
                        CurrentSubAct = SubAction.CheckPLCIDState;
                    }
                    else {
                        string OriginalPLCLabel = null;
                        if (TryParsePlcLabelName(out OriginalPLCLabel))
                        {
                            SystemData.PLCLabel = OriginalPLCLabel;
                            // A missing handler or a null result becomes "", so with no handler a
                            // non-empty label can only fail the comparison below.
                            string PLCLabelName_inPlcInfo = (GetCurrentDeviceLabelNameEvent?.Invoke())??"";
                            // An empty label read from the project passes without any comparison.
                            // Otherwise the names must match exactly (ordinal, case-sensitive
                            // Equals).
                            if ( SystemData.PLCLabel == "" || OriginalPLCLabel.Equals(PLCLabelName_inPlcInfo))
                            {
                                CurrentSubAct = SubAction.CheckPLCIDState;
                            }
                            else
                            {
                                DownloadLastErrorMsg = "The CPU Label is different between the connected CPU module and the software settings";
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            // If the project's label cannot be parsed, the download fails with the
                            // same generic code used for communication failures.
                            DownloadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                }
                break;
            case SubAction.CheckPLCIDState:
                // Truth table: a project ID with a locked device sends the ID; no ID with an
                // unlocked device skips; an ID with an unlocked device fails with 0202.0004; no ID
                // with a locked device fails with 0202.0005. An ID given to an unlocked device is
                // therefore rejected, not ignored.
                if ((ProjectDownloadOption.PrjPLCID != "") && (SystemData.PLCIDLock == 1))
                {
                    byte[] ResultData;
                    // The ID is ASCII-encoded into a fresh 16-byte buffer, so shorter IDs are
                    // zero-padded. It must fit in 16 bytes, or Array.Copy throws.
                    byte[] Data = new byte[16];
                    byte[] PLCID = System.Text.Encoding.ASCII.GetBytes(ProjectDownloadOption.PrjPLCID);
                    Array.Copy(PLCID, Data, PLCID.Length);
                    if (asCommunication.Send4277Func(SlaveID, Data, out ResultData))
                    {
                        CurrentSubAct = SubAction.CheckPLCState;
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0005";
                        CurrentSubAct = SubAction.Failure;
                    }
                }
                else if ((ProjectDownloadOption.PrjPLCID == "") && (SystemData.PLCIDLock != 1))
                {
                    CurrentSubAct = SubAction.CheckPLCState;
                }
                else if (ProjectDownloadOption.PrjPLCID != "")
                {
                    DownloadLastErrorMsg = "0202.0004";
                    CurrentSubAct = SubAction.Failure;
                }
                else
                {
                    DownloadLastErrorMsg = "0202.0005";
                    CurrentSubAct = SubAction.Failure;
                }
                RunSubAction();
                break;
            case SubAction.CheckPLCState:
                // The stop frame is sent only if the controller is not already in Reset and the
                // user allowed switching; otherwise the state is left unchanged.
                if (SystemData.AH_PLC_State != ControllerState.Reset && ProjectDownloadOption.SwitchToStop)
                {
                    byte[] ResultData;
                    byte[] Data = new byte[6] { 0, 2, 0, 0, 0, 0 };
                    if (asCommunication.Send4224Func(SlaveID, Data, out ResultData))
                    {
                        CurrentSubAct = SubAction.CheckPLCPassword;
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                }
                else
                {
                    CurrentSubAct = SubAction.CheckPLCPassword;
                }
                RunSubAction();
                break;
            case SubAction.CheckPLCPassword:
                // The password is sent only when PasswdLock holds one of these two values; any
                // other value skips the check.
                if (SystemData.PasswdLock == (byte)LockStatus.PasswordEnabled || SystemData.PasswdLock == (byte)LockStatus.PasswordDisabled)
                {
                    byte[] ResultData;
                    byte[] Data = new byte[16];
                    Array.Clear(Data, 0, Data.Length);
                    // The password is zero-padded into 16 bytes the same way as the PLC ID, and
                    // must fit in 16 ASCII bytes.
                    byte[] password = System.Text.Encoding.ASCII.GetBytes(ProjectDownloadOption.PrjPLCPWD);
                    Array.Copy(password, 0, Data, 0, password.Length);
                    if (asCommunication.Send4274Func(SlaveID, Data, out ResultData))
                    {
                        CurrentSubAct = SubAction.GetDownloadCode;
                    }
                    else if ((ResultData != null) && (ResultData[1] == 0xC2) && (ResultData[2] == 0x74))
                    {
                        CurrentSubAct = SubAction.Failure;
                        DownloadLastErrorMsg = "0200.0006";
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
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
                    // Position and chunk size are reset before WriteToPLC starts the byte-code
                    // transfer.
                    DLStartPos = 0;
                    DLCodeSize = 0;
                    byte[] ResultData;
                    byte[] Data = new byte[2] { 0, 0 };
                    if (asCommunication.Send4228Func(SlaveID, Data, out ResultData))
                    {
                        BinaryReader br = new BinaryReader(new MemoryStream(ResultData));
                        // The first five reply bytes are skipped. The next two form the download
                        // code that prefixes every later 4212 frame and the closing 4228 frame.
                        br.ReadBytes(5);
                        DownLoadCode[0] = br.ReadByte();
                        DownLoadCode[1] = br.ReadByte();

                        // The first chunk is capped at AS_DL_MAX_SIZE; a smaller program is sent
                        // as a single chunk of its full size.
                        if (ProjectDownloadOption.PrjByteCodeSize >= AS_DL_MAX_SIZE)
                            DLCodeSize = AS_DL_MAX_SIZE;
                        else
                            DLCodeSize = ProjectDownloadOption.PrjByteCodeSize;
                        CurrentSubAct = SubAction.Download_MachineCode;
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                }
                break;
            case SubAction.Download_MachineCode:
                // WriteToPLC takes over this state and does not call RunSubAction here. true
                // selects the byte-code image; the source-code path passes false.
                WriteToPLC(true);
                break;
            case SubAction.Download_Send0003:
                {
                    // Defaults to the poll state before the send; every branch below overwrites
                    // it.
                    CurrentSubAct = SubAction.Download_Send0002;
                    byte[] ResultData;
                    byte[] Data = new byte[8] { DownLoadCode[0], DownLoadCode[1], 0, 3, 0, 0, 0, 0 };
                    // The checksum's low four bytes are reordered into bytes 4 to 7. On a
                    // little-endian host a value 0x11223344 gives tmp = 44 33 22 11 and is sent as
                    // 22 11 44 33. The source-code checksum later uses a different order.
                    byte[] tmp = BitConverter.GetBytes(ProjectDownloadOption.PrjByteCodeChkSum);
                    Data[4] = tmp[2];
                    Data[5] = tmp[3];
                    Data[6] = tmp[0];
                    Data[7] = tmp[1];
                    if (asCommunication.Send4212Func(SlaveID, Data, out ResultData))
                    {
                        CurrentSubAct = SubAction.Download_Send0002;
                    }
                    else if ((ResultData != null) && (ResultData.Length > 4) && (ResultData[1] == 0xC2) && (ResultData[2] == 0x12) && (ResultData[3] == 0x81) && (ResultData[4] == 0x05))
                    {
                        CurrentSubAct = SubAction.Failure;
                        DownloadLastErrorMsg = "0200.0010";
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0202.0002";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                }
                break;
            case SubAction.Download_Send0002:
                {
                    // Stays in this state while polling, so each dispatch sends another 0002
                    // request until the reported progress reaches the program size.
                    CurrentSubAct = SubAction.Download_Send0002;
                    byte[] ResultData;
                    byte[] Data = new byte[4] { DownLoadCode[0], DownLoadCode[1], 0, 2 };
                    if (asCommunication.Send4212Func(SlaveID, Data, out ResultData))
                    {
                        BinaryReader br = new BinaryReader(new MemoryStream(ResultData));
                        br.ReadBytes(5);
                        // After the five skipped bytes, the 32-bit value is passed through
                        // ReverseBytes and doubled to give a byte count. A reversed value of 256
                        // reports 512 bytes written.
                        ByteCodeWriteToFlashLengthProgress = (int)CommProcUtil.ReverseBytes(br.ReadUInt32()) * 2;
                        InvokeSyncOnProgressEvent(OnProgressProgramByteCodeWriteToFlashEvent, ProgressStatus.Running, ByteCodeWriteToFlashLengthProgress, ProjectDownloadOption.PrjByteCodeSize);
                        // Equal or greater progress counts as finished.
                        if (ByteCodeWriteToFlashLengthProgress < ProjectDownloadOption.PrjByteCodeSize)
                            CurrentSubAct = SubAction.Download_Send0002;
                        else
                        {
                            byte[] ResultData2;
                            // Progress has reached the full size, so the closing 4228 frame is
                            // sent with 0 1 and then the download code. Failure sends the same
                            // frame.
                            byte[] Data2 = new byte[4] { 0, 1, DownLoadCode[0], DownLoadCode[1] };
                            if (asCommunication.Send4228Func(SlaveID, Data2, out ResultData2))
                            {
                                // Only with IsDownloadSC does the source-code pass start,
                                // re-running the ID and password checks. Otherwise the run ends in
                                // Sub_NoAction with 0202.0006 as its message.
                                if (ProjectDownloadOption.IsDownloadSC)
                                {
                                    CurrentSubAct = SubAction.CheckPLCIDState_SC;
                                }
                                else
                                {
                                    DownloadLastErrorMsg = "0202.0006";
                                    CurrentSubAct = SubAction.Sub_NoAction;
                                }
                            }
                            else
                            {
                                // A failed closing frame still routes to Sub_NoAction, but with
                                // message 0201.0001.
                                DownloadLastErrorMsg = "0201.0001";
                                CurrentSubAct = SubAction.Sub_NoAction;
                            }
                        }
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                }
                break;
            case SubAction.CheckPLCIDState_SC:
                // Same ID truth table as CheckPLCIDState, but on success it moves to the
                // source-code password step, and the stop-state check is not repeated.
                if ((ProjectDownloadOption.PrjPLCID != "") && (SystemData.PLCIDLock == 1))
                {
                    byte[] ResultData;
                    byte[] Data = new byte[16];
                    byte[] PLCID = System.Text.Encoding.ASCII.GetBytes(ProjectDownloadOption.PrjPLCID);
                    Array.Copy(PLCID, Data, PLCID.Length);
                    if (asCommunication.Send4277Func(SlaveID, Data, out ResultData))
                    {
                        CurrentSubAct = SubAction.CheckPLCPassword_SC;
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0005";
                        CurrentSubAct = SubAction.Failure;
                    }
                }
                else if ((ProjectDownloadOption.PrjPLCID == "") && (SystemData.PLCIDLock != 1))
                {
                    CurrentSubAct = SubAction.CheckPLCPassword_SC;
                }
                else if (ProjectDownloadOption.PrjPLCID != "")
                {
                    DownloadLastErrorMsg = "0202.0004";
                    CurrentSubAct = SubAction.Failure;
                }
                else
                {
                    DownloadLastErrorMsg = "0202.0005";
                    CurrentSubAct = SubAction.Failure;
                }
                RunSubAction();
                break;
            case SubAction.CheckPLCPassword_SC:
                // Same password rule as the byte-code pass, leading to GetDownloadCode_SC.
                if (SystemData.PasswdLock == (byte)LockStatus.PasswordEnabled || SystemData.PasswdLock == (byte)LockStatus.PasswordDisabled)
                {
                    byte[] ResultData;
                    byte[] Data = new byte[16];
                    Array.Clear(Data, 0, Data.Length);
                    byte[] password = System.Text.Encoding.ASCII.GetBytes(ProjectDownloadOption.PrjPLCPWD);
                    Array.Copy(password, 0, Data, 0, password.Length);
                    if (asCommunication.Send4274Func(SlaveID, Data, out ResultData))
                    {
                        CurrentSubAct = SubAction.GetDownloadCode_SC;
                    }
                    else if ((ResultData != null) && (ResultData[1] == 0xC2) && (ResultData[2] == 0x74))
                    {
                        CurrentSubAct = SubAction.Failure;
                        DownloadLastErrorMsg = "0200.0006";
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                }
                else
                {
                    CurrentSubAct = SubAction.GetDownloadCode_SC;
                }
                RunSubAction();
                break;
            // A new download code is requested for the source-code pass, replacing the one used
            // for the byte code. The first chunk is then sized from PrjSourceCodeSize.
            case SubAction.GetDownloadCode_SC:
                {
                    DLStartPos = 0;
                    DLCodeSize = 0;
                    byte[] ResultData;
                    byte[] Data = new byte[2] { 0, 0 };
                    if (asCommunication.Send4228Func(SlaveID, Data, out ResultData))
                    {
                        BinaryReader br = new BinaryReader(new MemoryStream(ResultData));
                        br.ReadBytes(5);
                        DownLoadCode[0] = br.ReadByte();
                        DownLoadCode[1] = br.ReadByte();

                        if (ProjectDownloadOption.PrjSourceCodeSize >= AS_DL_MAX_SIZE)
                            DLCodeSize = AS_DL_MAX_SIZE;
                        else
                            DLCodeSize = ProjectDownloadOption.PrjSourceCodeSize;
                        CurrentSubAct = SubAction.Download_SourceCode;
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                }
            case SubAction.Download_SourceCode:
                // WriteToPLC(false) sends the source code in chunks, as with the byte code.
                WriteToPLC(false);
                break;
            case SubAction.Download_Send0003_SC:
                {
                    CurrentSubAct = SubAction.Download_Send0002_SC;
                    byte[] ResultData;
                    byte[] Data = new byte[8] { DownLoadCode[0], DownLoadCode[1], 0, 3, 0, 0, 0, 0 };
                    // Here the order is tmp[1], tmp[0], tmp[3], tmp[2]. On a little-endian host
                    // 0x11223344 is sent as 33 44 11 22, unlike the byte-code frame.
                    byte[] tmp = BitConverter.GetBytes(ProjectDownloadOption.PrjSourceCodeChkSum);
                    Data[4] = tmp[1];
                    Data[5] = tmp[0];
                    Data[6] = tmp[3];
                    Data[7] = tmp[2];
                    if (asCommunication.Send4212Func(SlaveID, Data, out ResultData))
                    {
                        CurrentSubAct = SubAction.Download_Send0002_SC;
                    }
                    else if ((ResultData != null) && (ResultData.Length > 4) && (ResultData[1] == 0xC2) && (ResultData[2] == 0x12) && (ResultData[3] == 0x81) && (ResultData[4] == 0x05))
                    {
                        CurrentSubAct = SubAction.Failure;
                        DownloadLastErrorMsg = "0200.0010";
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                        DownloadLastErrorMsg = "0200.0007";
                    }
                    RunSubAction();
                }
                break;
            case SubAction.Download_Send0002_SC:
                {
                    CurrentSubAct = SubAction.Download_Send0002_SC;
                    byte[] ResultData;
                    byte[] Data = new byte[4] { DownLoadCode[0], DownLoadCode[1], 0, 2 };
                    if (asCommunication.Send4212Func(SlaveID, Data, out ResultData))
                    {
                        BinaryReader br = new BinaryReader(new MemoryStream(ResultData));
                        br.ReadBytes(5);
                        // Same progress decoding as the byte-code poll, compared against
                        // PrjSourceCodeSize.
                        SourceCodeWriteToFlashLengthProgress = (int)CommProcUtil.ReverseBytes(br.ReadUInt32()) * 2;
                        InvokeSyncOnProgressEvent(OnProgressProgramSourceCodeWriteToFlashEvent, ProgressStatus.Running, SourceCodeWriteToFlashLengthProgress, ProjectDownloadOption.PrjSourceCodeSize);
                        if (SourceCodeWriteToFlashLengthProgress < ProjectDownloadOption.PrjSourceCodeSize)
                            CurrentSubAct = SubAction.Download_Send0002_SC;
                        else
                        {
                            byte[] ResultData2;
                            byte[] Data2 = new byte[4] { 0, 1, DownLoadCode[0], DownLoadCode[1] };
                            // A successful close ends the whole download as Sub_NoAction with
                            // message 0202.0006. Here a failed close goes to Failure, unlike the
                            // byte-code pass.
                            if (asCommunication.Send4228Func(SlaveID, Data2, out ResultData2))
                            {
                                CurrentSubAct = SubAction.Sub_NoAction;
                                DownloadLastErrorMsg = "0202.0006";
                            }
                            else
                            {
                                DownloadLastErrorMsg = "0200.0007";
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                        DownloadLastErrorMsg = "0200.0007";
                    }
                    RunSubAction();
                }
                break;
            case SubAction.ReStartPLC:
                {
                    CurrentSubAct = SubAction.Sub_NoAction;
                    byte[] ResultData;
                    // Sends a 4224 frame built from RunWithOutExecution and ignores its result,
                    // then finishes through Sub_NoAction.
                    byte[] Data = new byte[6] { (byte)ControllerState.RunWithOutExecution / 256, (byte)ControllerState.RunWithOutExecution % 256,0,0,0,0 };
                    asCommunication.Send4224Func(SlaveID, Data, out ResultData);
                    RunSubAction();
                    break;
                }
            case SubAction.Sub_NoAction:
                // Reports Success with whatever message was last set, which may be a code set on a
                // completion path.
                InvokeAsyncOnFinishEvent(OnFinishDownloadProgramEvent, new DownloadErrorMessage { DownloadLastErrorMsg = DownloadLastErrorMsg }, ResultStatus.Success);
                CheckMainAction();
                break;
            case SubAction.Failure:
                {
                    byte[] ResultData;
                    // The closing frame is sent with the current download code before failure is
                    // reported, even if no code was obtained in this run. Its result is ignored.
                    byte[] Data = new byte[4] { 0, 1, DownLoadCode[0], DownLoadCode[1] };
                    asCommunication.Send4228Func(SlaveID, Data, out ResultData);
                    InvokeAsyncOnFinishEvent(OnFinishDownloadProgramEvent, new DownloadErrorMessage { DownloadLastErrorMsg = DownloadLastErrorMsg }, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                }
            default:
                // Any unhandled sub-action is reported as a failure.
                InvokeAsyncOnFinishEvent(OnFinishDownloadProgramEvent, new DownloadErrorMessage { DownloadLastErrorMsg = DownloadLastErrorMsg }, ResultStatus.Failure);
                CheckMainAction();
                break;
        }
    }
    /// <summary>
    /// Upload chain: Sub_Initial reads device info and sizes the buffers, then CheckPLCIDState,
    /// CheckPLCPassword, and GetByteCode via ReadFromPLC(true). PrepareUploadSC and GetSourceCode
    /// fetch the source, ASK_PLC_LABEL adds the label, and ULStartPos and ULCodeSize are shared
    /// with ReadFromPLC. ProjectUploadResult is rebuilt on each run and passed to the finish event.
    /// </summary>
    private void dispatch_UploadProgramAndSourceCodeProcess()
    {

        switch (CurrentSubAct)
        {
            case SubAction.Sub_Initial:
                {
                    CurrentSubAct = SubAction.Sub_NoAction;
                    UploadLastErrorMsg = "";
                    SystemData.InitialDeviceInfo();
                    byte[] ResultData = null;
                    ProjectUploadResult = null;
                    // A fresh result object per run, so buffers from an earlier upload are not
                    // reused.
                    ProjectUploadResult = new UploadResult();
                    if (asCommunication.Send4229Func(SlaveID, out ResultData))
                    {
                        SystemData.Unpack4229(ResultData);
                        var chk1 = BitConverter.GetBytes(SystemData.ILCodeStep);
                        var chk2 = BitConverter.GetBytes(SystemData.SrcCodeSize);
                        var chk3 = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };
                        // An all-FF four-byte step count or source size is reported as 0202.0011,
                        // and nothing is read. SequenceEqual also needs equal length, so only
                        // four-byte values can match.
                        if (chk1.SequenceEqual(chk3) || chk2.SequenceEqual(chk3))
                        {
                            UploadLastErrorMsg = "0202.0011";
                            CurrentSubAct = SubAction.Failure;
                        }
                        else
                        {
                            // Steps become bytes plus a header: an ILCodeStep of 1000 gives 2000 +
                            // F_EXEC_DL_HEADER bytes.
                            UploadExecCodeSize = SystemData.ILCodeStep * 2 + F_EXEC_DL_HEADER;
                            UploadSourceCodeSize = SystemData.SrcCodeSize+32; //for download to saveas file, PLC returns 32 more bytes
                            // Both buffers are sized before any read, so ReadFromPLC can fill them
                            // at offsets from ULStartPos.
                            ProjectUploadResult.ResizeUploadByteCode(UploadExecCodeSize);
                            ProjectUploadResult.ResizeUploadSourceCode(UploadSourceCodeSize);
                            ULStartPos = 0;
                            ULCodeSize = 0;

                            // The first read chunk is capped at AS_DL_MAX_SIZE, like the download
                            // chunks.
                            if (UploadExecCodeSize >= AS_DL_MAX_SIZE)
                                ULCodeSize = AS_DL_MAX_SIZE;
                            else
                                ULCodeSize = UploadExecCodeSize;
                            CurrentSubAct = SubAction.CheckPLCIDState;
                        }
                    }
                    else
                    {
                        UploadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    ResultData = null;
                }
                RunSubAction();
                break;
            case SubAction.CheckPLCIDState:
                // Unlike download, an unlocked device skips the ID step even if the project has an
                // ID. A locked device with no project ID fails with 0200.0005, the same code as a
                // rejected ID.
                if (SystemData.PLCIDLock == 1 && ProjectUploadOption.PrjPLCID != "")
                {
                    byte[] ResultData;
                    byte[] Data = new byte[16];
                    byte[] PLCID = System.Text.Encoding.ASCII.GetBytes(ProjectUploadOption.PrjPLCID);
                    Array.Copy(PLCID, Data, PLCID.Length);
                    if (asCommunication.Send4277Func(SlaveID, Data, out ResultData))
                    {
                        CurrentSubAct = SubAction.CheckPLCPassword;
                    }
                    else
                    {
                        UploadLastErrorMsg = "0200.0005";
                        CurrentSubAct = SubAction.Failure;
                    }
                    ResultData = null;
                }
                else if (SystemData.PLCIDLock == 1 && ProjectUploadOption.PrjPLCID == "")
                {
                    UploadLastErrorMsg = "0200.0005";
                    CurrentSubAct = SubAction.Failure;
                }
                else
                {
                    CurrentSubAct = SubAction.CheckPLCPassword;
                }
                RunSubAction();
                break;
            case SubAction.CheckPLCPassword:
                // Same password rule as download; a C2 74 rejection gives 0200.0006, and other
                // failures give 0200.0007.
                if (SystemData.PasswdLock == (byte)LockStatus.PasswordEnabled || SystemData.PasswdLock == (byte)LockStatus.PasswordDisabled)
                {
                    byte[] ResultData;
                    byte[] Data = new byte[16];
                    Array.Clear(Data, 0, Data.Length);
                    byte[] password = System.Text.Encoding.ASCII.GetBytes(ProjectUploadOption.PrjPLCPWD);
                    Array.Copy(password, 0, Data, 0, password.Length);
                    if (asCommunication.Send4274Func(SlaveID, Data, out ResultData))
                    {
                        CurrentSubAct = SubAction.GetByteCode;
                    }
                    else if ((ResultData != null) && (ResultData[1] == 0xC2) && (ResultData[2] == 0x74))
                    {
                        UploadLastErrorMsg = "0200.0006";
                        CurrentSubAct = SubAction.Failure;
                    }
                    else
                    {
                        UploadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    ResultData = null;
                }
                else
                {
                    CurrentSubAct = SubAction.GetByteCode;
                }
                RunSubAction();
                break;
            case SubAction.GetByteCode:
                // ReadFromPLC takes over this state. true reads the byte-code image into the
                // buffer sized by UploadExecCodeSize.
                ReadFromPLC(true);
                break;
            case SubAction.PrepareUploadSC:
                {
                    // Resets position and chunk size for the source read, sized from
                    // UploadSourceCodeSize, before continuing to GetSourceCode.
                    CurrentSubAct = SubAction.GetSourceCode;
                    ULStartPos = 0;
                    ULCodeSize = 0;

                    if (UploadSourceCodeSize >= AS_DL_MAX_SIZE)
                        ULCodeSize = AS_DL_MAX_SIZE;
                    else
                        ULCodeSize = UploadSourceCodeSize;
                    RunSubAction();
                }
                break;
            case SubAction.GetSourceCode:
                ReadFromPLC(false);
                break;
            case SubAction.ASK_PLC_LABEL:
                {
                    byte[] ResultData;
                    // Builds an 8-byte 4221 request. Bytes 6 and 7 carry the length 16 high byte
                    // first, so they are 00 10 on a little-endian host.
                    byte[] Data = new byte[8];
                    Data[0] = 0xFF;
                    Data[1] = 0xFF;
                    Data[2] = 0x00;
                    Data[3] = 0x00;
                    Data[4] = 0x04;
                    Data[5] = 0x00;
                    byte[] Databytes = BitConverter.GetBytes((short)16);
                    Data[6] = Databytes[1];
                    Data[7] = Databytes[0];
                    // The label is optional: if this request fails, the upload still ends as
                    // Sub_NoAction and PLCLabel is left unset in the result.
                    if (asCommunication.Send4221Func(SlaveID, Data, out ResultData))
                    {
                        SystemData.Unpack4221(ResultData);
                        ProjectUploadResult.PLCLabel = SystemData.PLCLabel;
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    Data = null;
                    RunSubAction();
                    break;
                }
            case SubAction.Sub_NoAction:
                // The error message is copied into the result object, because the finish event
                // carries ProjectUploadResult and not a separate message.
                ProjectUploadResult.UploadLastErrorMsg = UploadLastErrorMsg;
                InvokeAsyncOnFinishEvent(OnFinishUploadProgramEvent, ProjectUploadResult, ResultStatus.Success);
                CheckMainAction();
                break;
            case SubAction.Failure:
                // Unlike download failure, no closing frame is sent before the failure event.
                ProjectUploadResult.UploadLastErrorMsg = UploadLastErrorMsg;
                InvokeAsyncOnFinishEvent(OnFinishUploadProgramEvent, ProjectUploadResult, ResultStatus.Failure);
                CheckMainAction();
                break;
            default:
                // An unhandled upload sub-action raises no finish event; it only calls
                // CheckMainAction.
                CheckMainAction();
                break;
        }
    }
}

}
