/*
 * Runs a PLC download one step at a time, with CurrentSubAct as the state and one dispatcher each
 * for OPC UA data and EIP tag data. Both dispatchers follow the same sequence; they differ only in
 * which finish event they raise. The steps read the PLC's info and check its model and the project
 * size, optionally compare CPU labels, reconcile the PLC ID lock, optionally switch the PLC to
 * stop, unlock the password and obtain a two-byte download code. They then hand off to
 * WriteToEIPTagData, send the checksum, poll flash-write progress until it reaches the project
 * byte-code size, and release the code. DownloadLastErrorMsg, DownLoadCode, DLStartPos,
 * DLCodeSize, EIPTag0002Count and ByteCodeWriteToFlashLengthProgress carry state from step to
 * step, and every error path goes through ReleaseAccessCode before Failure.
 */
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.Corner;
using System;
using System.IO;
using System.Text;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region Download OPCUA
        /// <summary>
        /// Runs the step of the OPC UA data download named by CurrentSubAct. Most steps set the
        /// next state and then call RunSubAction, so one download is a chain of these calls; an
        /// error sets DownloadLastErrorMsg and routes to ReleaseAccessCode.
        /// </summary>
        private void dispatch_DownloadOPCUAProcess()
        {
            switch (CurrentSubAct)
            {
                // Starting step: clears the device info and the last error, then reads the PLC's
                // info with command 4229 and checks model and size before anything is sent that
                // changes the PLC.
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Sub_NoAction;
                    DownloadLastErrorMsg = "";

                    // Device info is reset before unpacking so that no field from an earlier
                    // connection leaks into the checks below.
                    SystemData.InitialDeviceInfo();
                    //Get PLC info
                    if (asCommunication.Send4229Func(SlaveID, out byte[] ReplyDataByte_4229))
                    {
                        SystemData.Unpack4229(ReplyDataByte_4229);
                        // The CPU passes if its module number equals the project's machine ID or
                        // one of three fixed module numbers; any other module stops with
                        // "0200.0004".
                        if (SystemData.CPUModuleNo == ProjectEIPDownloadOption.PrjMachineID ||
                            SystemData.CPUModuleNo == 12368 ||
                            SystemData.CPUModuleNo == 12369 ||
                            SystemData.CPUModuleNo == 12371)
                        {
                            // The project byte code may be at most 4128 bytes: a size of 4128 goes
                            // on to the label check, while 4129 fails with "0200.0009".
                            if (ProjectEIPDownloadOption.PrjByteCodeSize > 4128)
                            {
                                DownloadLastErrorMsg = "0200.0009";
                                CurrentSubAct = SubAction.ReleaseAccessCode;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.ASK_PLC_LABEL;
                            }
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0004";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }
                    }
                    else
                    {
                        // Without a 4229 reply the PLC's model is unknown, so no further command
                        // is tried.
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.ReleaseAccessCode;
                    }
                    RunSubAction();
                    break;
                // Label check; it is skipped entirely when the project option turns it off.
                case SubAction.ASK_PLC_LABEL:
                    if (ProjectEIPDownloadOption.CheckPLCLabel == false)
                    {
                        CurrentSubAct = SubAction.CheckPLCIDState;
                    }
                    else
                    {
                        string CurrentLabelFromReply = null;
                        // A failed label read gets the same code, "0200.0007", as a failed 4229
                        // request.
                        bool TryParseResult = TryParsePlcLabelName(out CurrentLabelFromReply);
                        if (TryParseResult)
                        {
                            SystemData.PLCLabel = CurrentLabelFromReply;

                            // The software's label comes from an event. With no subscriber it is
                            // null, Equals(null) is false, and then only an empty PLC label lets
                            // this step pass.
                            var szLabelFromSoftware = GetCurrentDeviceLabelNameEvent?.Invoke();
                            // An empty label on the PLC counts as matching whatever the software
                            // has.
                            if (SystemData.PLCLabel == "" || CurrentLabelFromReply.Equals(szLabelFromSoftware))
                            {
                                CurrentSubAct = SubAction.CheckPLCIDState;
                            }
                            else
                            {
                                DownloadLastErrorMsg = "The CPU Label is different between the connected CPU module and the software settings";
                                CurrentSubAct = SubAction.ReleaseAccessCode;
                            }
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }
                    }
                    RunSubAction();
                    break;
                // Covers the four combinations of project ID (set or empty) and PLC ID lock (1 or
                // not). Both set sends the ID with 4277; neither set moves on; an ID with an
                // unlocked PLC fails with "0202.0004"; a locked PLC with no ID fails with
                // "0202.0005".
                case SubAction.CheckPLCIDState:
                    if (ProjectEIPDownloadOption.PrjPLCID != "" && SystemData.PLCIDLock == 1)
                    {
                        byte[] ReplyDataByte_4277;
                        // The ID goes out as a fixed PLC_LABEL_LEN_AS buffer, zero-padded after
                        // its ASCII bytes. An ID longer than the buffer makes Array.Copy throw,
                        // and Encoding.ASCII turns non-ASCII characters into '?'.
                        byte[] DataByte = new byte[PLC_LABEL_LEN_AS];
                        byte[] SourceByte = Encoding.ASCII.GetBytes(ProjectEIPDownloadOption.PrjPLCID);
                        Array.Copy(SourceByte, DataByte, SourceByte.Length);
                        // A rejected or unanswered 4277 fails with "0200.0005" instead of going on
                        // to the PLC state check.
                        if (asCommunication.Send4277Func(SlaveID, DataByte, out ReplyDataByte_4277) == false)
                        {
                            DownloadLastErrorMsg = "0200.0005";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.CheckPLCState;
                        }
                    }
                    else if (ProjectEIPDownloadOption.PrjPLCID == "" && SystemData.PLCIDLock != 1)
                    {
                        CurrentSubAct = SubAction.CheckPLCState;
                    }
                    else if (ProjectEIPDownloadOption.PrjPLCID != "")
                    {
                        DownloadLastErrorMsg = "0202.0004";
                        CurrentSubAct = SubAction.ReleaseAccessCode;
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0202.0005";
                        CurrentSubAct = SubAction.ReleaseAccessCode;
                    }
                    RunSubAction();
                    break;
                case SubAction.CheckPLCState:
                    // Only a PLC that isn't stopped, with SwitchToStop set, gets command 4224 and
                    // its fixed six-byte payload. A stopped PLC, or one with the option off, goes
                    // straight to the password step.
                    if (SystemData.AH_PLC_State != ControllerState.Stop && ProjectEIPDownloadOption.SwitchToStop)
                    {
                        byte[] DataByte = new byte[6] { 0, 2, 0, 0, 0, 0 };
                        if (asCommunication.Send4224Func(SlaveID, DataByte, out byte[] ReplyDataByte_4224) == false)
                        {
                            // If 4224 fails, the download goes to ReleaseAccessCode and nothing is
                            // written.
                            DownloadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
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
                    // The password is sent only when PasswdLock is 1 or equals PLC_LABEL_LEN_AS;
                    // any other value skips to fetching the download code.
                    if (SystemData.PasswdLock == 1 || SystemData.PasswdLock == PLC_LABEL_LEN_AS)
                    {
                        byte[] DataByte = new byte[PLC_LABEL_LEN_AS];
                        Array.Clear(DataByte, 0, DataByte.Length);
                        // The password is padded the same way as the PLC ID, so a password longer
                        // than PLC_LABEL_LEN_AS bytes makes Array.Copy throw.
                        byte[] SourceByte = Encoding.ASCII.GetBytes(ProjectEIPDownloadOption.PrjPLCPWD);
                        Array.Copy(SourceByte, 0, DataByte, 0, SourceByte.Length);
                        if (asCommunication.Send4274Func(SlaveID, DataByte, out byte[] ReplyDataByte_4274))
                        {
                            CurrentSubAct = SubAction.GetDownloadCode;
                        }
                        else if (ReplyDataByte_4274 != null && ReplyDataByte_4274[1] == 0xc2 && ReplyDataByte_4274[2] == 0x74)
                        {
                            // Reached when 4274 fails with a reply whose second and third bytes
                            // are 0xC2 and 0x74. That reply gets its own code, "0200.0006"; any
                            // other failure, including no reply, gives "0202.0002".
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                            DownloadLastErrorMsg = "0200.0006";
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0202.0002";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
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
                        // Resetting DLStartPos and DLCodeSize makes the write step start from
                        // offset zero on every download.
                        DLStartPos = 0;
                        DLCodeSize = 0;
                        byte[] DataByte_4228 = new byte[2];
                        // A 4228 with two zero bytes asks for a download code. The reply's first
                        // five bytes are skipped and the next two become DownLoadCode, which every
                        // later 4212 and 4228 command in this flow carries.
                        if (asCommunication.Send4228Func(SlaveID, DataByte_4228, out byte[] ReplyData4228))
                        {
                            BinaryReader br = new BinaryReader(new MemoryStream(ReplyData4228));
                            br.ReadBytes(5);
                            DownLoadCode[0] = br.ReadByte();
                            DownLoadCode[1] = br.ReadByte();
                            // DLCodeSize is the smaller of the project size and AS_DL_MAX_SIZE; a
                            // project at or above the limit is capped at AS_DL_MAX_SIZE.
                            if (ProjectEIPDownloadOption.PrjByteCodeSize >= AS_DL_MAX_SIZE)
                            {
                                DLCodeSize = AS_DL_MAX_SIZE;
                            }
                            else
                            {
                                DLCodeSize = ProjectEIPDownloadOption.PrjByteCodeSize;
                            }
                            CurrentSubAct = SubAction.Download_MachineCode;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0008";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }
                        RunSubAction();
                        break;
                    }
                // Writing is delegated to WriteToEIPTagData. Unlike the other cases, this one
                // neither sets CurrentSubAct nor calls RunSubAction.
                case SubAction.Download_MachineCode:
                    WriteToEIPTagData();
                    break;
                case SubAction.Download_Send0003:
                    // The next state is set before the request is built; each branch below sets it
                    // again based on the reply.
                    CurrentSubAct = SubAction.Download_Send0002;
                    // The eight-byte 4212 request holds the two download-code bytes, then 0x00
                    // 0x03, then four checksum bytes.
                    byte[] DataByte_4212 = new byte[8];
                    DataByte_4212[0] = DownLoadCode[0];
                    DataByte_4212[1] = DownLoadCode[1];
                    DataByte_4212[2] = 0x00;
                    DataByte_4212[3] = 0x03;
                    // Takes the first four bytes of BitConverter's host-order output in the order
                    // [2],[3],[0],[1]. On a little-endian host, 0x11223344 becomes 44 33 22 11 and
                    // is sent as 22 11 44 33: the high 16-bit word first, each word low byte
                    // first.
                    byte[] convertarray = BitConverter.GetBytes(ProjectEIPDownloadOption.PrjByteCodeChkSum);
                    DataByte_4212[4] = convertarray[2];
                    DataByte_4212[5] = convertarray[3];
                    DataByte_4212[6] = convertarray[0];
                    DataByte_4212[7] = convertarray[1];
                    if (asCommunication.Send4212Func(SlaveID, DataByte_4212, out byte[] ReplyData4212))
                    {
                        // The poll counter restarts here, so the 100-poll limit in
                        // Download_Send0002 counts from the checksum command.
                        EIPTag0002Count = 0;
                        CurrentSubAct = SubAction.Download_Send0002;
                    }
                    else if (ReplyData4212 != null && ReplyData4212.Length > 4 && ReplyData4212[1] == 0xc2 && ReplyData4212[2] == 0x12 && ReplyData4212[3] == 0x81 && ReplyData4212[4] == 0x05)
                    {
                        // A failed 4212 whose reply bytes 1 to 4 are C2 12 81 05 gets "0200.0010";
                        // the Length > 4 test keeps index 4 in range. Other failures get
                        // "0202.0002".
                        CurrentSubAct = SubAction.ReleaseAccessCode;
                        DownloadLastErrorMsg = "0200.0010";
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0202.0002";
                        CurrentSubAct = SubAction.ReleaseAccessCode;
                    }
                    RunSubAction();
                    break;
                // Polls flash-write progress with a four-byte 4212 request (the download code,
                // then 0x00 0x02). It stays in this state and calls RunSubAction again until the
                // reported progress reaches the project size.
                case SubAction.Download_Send0002:
                    CurrentSubAct = SubAction.Download_Send0002;
                    byte[] DataByte0002 = new byte[4];
                    DataByte0002[0] = DownLoadCode[0];
                    DataByte0002[1] = DownLoadCode[1];
                    DataByte0002[2] = 0x00;
                    DataByte0002[3] = 0x02;
                    if (asCommunication.Send4212Func(SlaveID, DataByte0002, out byte[] ReplyData0002))
                    {
                        // Gives up with "0200.0010" once more than 100 polls are counted and the
                        // last reported progress is still zero. The counter is 0 after the
                        // checksum and 101 after 101 polls, so the 102nd successful poll stops if
                        // nothing was ever reported. Once progress is nonzero, no poll limit
                        // applies.
                        if (EIPTag0002Count > 100 && ByteCodeWriteToFlashLengthProgress == 0)
                        {
                            EIPTag0002Count = 0;
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                            DownloadLastErrorMsg = "0200.0010";
                        }
                        else
                        {
                            EIPTag0002Count++;
                            BinaryReader br = new BinaryReader(new MemoryStream(ReplyData0002));
                            br.ReadBytes(5);
                            // Skips five header bytes, reads a 32-bit value, passes it through
                            // ReverseBytes and doubles it. For example, a value of 1500 gives a
                            // progress of 3000, which is compared with PrjByteCodeSize below.
                            ByteCodeWriteToFlashLengthProgress = (int)CommProcessUtilies.ReverseBytes(br.ReadUInt32()) * 2;
                            // The progress event fires on every poll, always with the Begin
                            // status, the current progress and the total byte-code size.
                            InvokeSyncOnProgressEvent(OnProgressEIPTagDataWriteToFlashEvent, ProgressStatus.Begin, ByteCodeWriteToFlashLengthProgress, ProjectEIPDownloadOption.PrjByteCodeSize);
                            // Progress equal to or above the size counts as done; for example,
                            // 3000 against a size of 2998 ends the polling.
                            if (ByteCodeWriteToFlashLengthProgress < ProjectEIPDownloadOption.PrjByteCodeSize)
                            {
                                CurrentSubAct = SubAction.Download_Send0002;
                            }
                            else
                            {
                                // After the write completes, the download code is released with a
                                // 4228 payload of 00 01 followed by the two code bytes.
                                byte[] DataByte_4228 = new byte[4];
                                DataByte_4228[0] = 0x00;
                                DataByte_4228[1] = 0x01;
                                DataByte_4228[2] = DownLoadCode[0];
                                DataByte_4228[3] = DownLoadCode[1];

                                // Both outcomes go to Sub_NoAction, which reports Success; only
                                // the message differs: "0202.0006" when the release is
                                // acknowledged, "0201.0001" when it is not.
                                if (asCommunication.Send4228Func(SlaveID, DataByte_4228, out byte[] ReplyData4228))
                                {
                                    DownloadLastErrorMsg = "0202.0006";
                                    CurrentSubAct = SubAction.Sub_NoAction;
                                }
                                else
                                {
                                    DownloadLastErrorMsg = "0201.0001";
                                    CurrentSubAct = SubAction.Sub_NoAction;
                                }
                            }
                            br = null;
                        }
                    }
                    else
                    {
                        // A failed poll goes to release without setting a message, so
                        // DownloadLastErrorMsg keeps its earlier value, which is empty from
                        // Sub_Initial on this path.
                        CurrentSubAct = SubAction.ReleaseAccessCode;
                    }
                    RunSubAction();
                    break;
                case SubAction.ReleaseAccessCode:
                    // Sends 4228 with 00 01 and the download code, ignores the result, and always
                    // ends in Failure. In these methods only GetDownloadCode writes DownLoadCode,
                    // so a failure before that step sends whatever bytes the array already holds.
                    byte[] DataByte_4228_ = new byte[4];
                    DataByte_4228_[0] = 0x00;
                    DataByte_4228_[1] = 0x01;
                    DataByte_4228_[2] = DownLoadCode[0];
                    DataByte_4228_[3] = DownLoadCode[1];
                    asCommunication.Send4228Func(SlaveID, DataByte_4228_, out byte[] ReplyData4228_);
                    ReplyData4228_ = null;
                    DataByte_4228_ = null;
                    CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    // Raises the OPC UA finish event asynchronously with Success and the last
                    // message, which may be a status code set by the final poll.
                    InvokeAsyncOnFinishEvent(OnFinishDownloadOPCUADataEvent, DownloadLastErrorMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    // Same event with Failure; the message is whichever code the failing step set,
                    // or empty if it set none.
                    InvokeAsyncOnFinishEvent(OnFinishDownloadOPCUADataEvent, DownloadLastErrorMsg, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    // Any other state raises no finish event and only hands control back through
                    // CheckMainAction.
                    CheckMainAction();
                    break;
            }
        }
        #endregion Download OPCUA

        #region Dispatch dispatch_DownloadEIP
        /// <summary>
        /// Dispatch之用
        /// </summary>
        private void dispatch_DownloadEIPTagDataProcess()
        {
            // Runs the same steps, commands and codes as the OPC UA dispatcher, written as
            // switches over bool values; the only difference is that finishing raises
            // OnFinishDownloadEIPTagDataEvent. A change to one step needs the matching change in
            // both methods to keep them alike.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Sub_NoAction;
                    DownloadLastErrorMsg = "";

                    SystemData.InitialDeviceInfo();
                    //Get PLC info
                    if (asCommunication.Send4229Func(SlaveID, out byte[] ReplyDataByte_4229))
                    {
                        SystemData.Unpack4229(ReplyDataByte_4229);
                        // Same model rule: the project's machine ID or one of three fixed module
                        // numbers, otherwise "0200.0004".
                        if (SystemData.CPUModuleNo == ProjectEIPDownloadOption.PrjMachineID ||
                            SystemData.CPUModuleNo == 12368 ||
                            SystemData.CPUModuleNo == 12369 ||
                            SystemData.CPUModuleNo == 12371)
                        {
                            // Same 4128-byte limit on the project's byte code as the OPC UA path.
                            if (ProjectEIPDownloadOption.PrjByteCodeSize > 4128)
                            {
                                DownloadLastErrorMsg = "0200.0009";
                                CurrentSubAct = SubAction.ReleaseAccessCode;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.ASK_PLC_LABEL;
                            }
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0004";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.ReleaseAccessCode;
                    }
                    RunSubAction();
                    break;
                case SubAction.ASK_PLC_LABEL:
                    // With the label check off, the case false branch skips straight to the PLC ID
                    // step.
                    switch (ProjectEIPDownloadOption.CheckPLCLabel)
                    {
                        case false:
                            CurrentSubAct = SubAction.CheckPLCIDState;
                            break;
                        case true:
                            string LabelFromReply = null;
                            switch (TryParsePlcLabelName(out LabelFromReply))
                            {
                                case true:
                                    SystemData.PLCLabel = LabelFromReply;
                                    var LabelFromSoftware = GetCurrentDeviceLabelNameEvent?.Invoke();
                                    // An empty PLC label, or one equal to the software's label,
                                    // passes; a null software label (no event subscriber) passes
                                    // only with an empty PLC label.
                                    switch (SystemData.PLCLabel == "" || LabelFromReply.Equals(LabelFromSoftware))
                                    {
                                        case true:
                                            CurrentSubAct = SubAction.CheckPLCIDState;
                                            break;
                                        case false:
                                            DownloadLastErrorMsg = "The CPU Label is different between the connected CPU module and the software settings";
                                            CurrentSubAct = SubAction.ReleaseAccessCode;
                                            break;
                                    }
                                    break;
                                case false:
                                    DownloadLastErrorMsg = "0200.0007";
                                    CurrentSubAct = SubAction.ReleaseAccessCode;
                                    break;
                            }
                            break;
                    }
                    RunSubAction();
                    break;
                case SubAction.CheckPLCIDState:
                    // The case false branch splits further into the three remaining ID and lock
                    // combinations, each handled as in the OPC UA dispatcher.
                    switch (ProjectEIPDownloadOption.PrjPLCID != "" && SystemData.PLCIDLock == 1)
                    {
                        case true:
                            byte[] ReplyDataByte_4277;
                            // Same fixed-length zero-padded ID buffer; an over-long ID makes
                            // Array.Copy throw.
                            byte[] DataByte = new byte[PLC_LABEL_LEN_AS];
                            byte[] SourceByte = Encoding.ASCII.GetBytes(ProjectEIPDownloadOption.PrjPLCID);
                            Array.Copy(SourceByte, DataByte, SourceByte.Length);
                            if (asCommunication.Send4277Func(SlaveID, DataByte, out ReplyDataByte_4277) == true)
                            {
                                CurrentSubAct = SubAction.CheckPLCState;
                            }
                            else
                            {
                                DownloadLastErrorMsg = "0200.0005";
                                CurrentSubAct = SubAction.ReleaseAccessCode;
                            }
                            break;
                        case false:
                            switch (ProjectEIPDownloadOption.PrjPLCID == "" && SystemData.PLCIDLock != 1)
                            {
                                case true:
                                    CurrentSubAct = SubAction.CheckPLCState;
                                    break;
                                case false:
                                    switch (ProjectEIPDownloadOption.PrjPLCID != "")
                                    {
                                        case true:
                                            DownloadLastErrorMsg = "0202.0004";
                                            CurrentSubAct = SubAction.ReleaseAccessCode;
                                            break;
                                        case false:
                                            DownloadLastErrorMsg = "0202.0005";
                                            CurrentSubAct = SubAction.ReleaseAccessCode;
                                            break;
                                    }
                                    break;
                            }
                            break;
                    }
                    RunSubAction();
                    break;
                case SubAction.CheckPLCState:
                    // Only a PLC that isn't stopped, with SwitchToStop set, is sent 4224; failure
                    // gives "0200.0007".
                    switch (SystemData.AH_PLC_State != ControllerState.Stop && ProjectEIPDownloadOption.SwitchToStop)
                    {
                        case true:
                            byte[] DataByte = new byte[6] { 0, 2, 0, 0, 0, 0 };
                            switch (asCommunication.Send4224Func(SlaveID, DataByte, out byte[] ReplyDataByte_4224))
                            {
                                case false:
                                    DownloadLastErrorMsg = "0200.0007";
                                    CurrentSubAct = SubAction.ReleaseAccessCode;
                                    break;
                                case true:
                                    CurrentSubAct = SubAction.CheckPLCPassword;
                                    break;
                            }
                            break;
                        case false:
                            CurrentSubAct = SubAction.CheckPLCPassword;
                            break;
                    }
                    RunSubAction();
                    break;
                case SubAction.CheckPLCPassword:
                    // The password is needed when PasswdLock is 1 or PLC_LABEL_LEN_AS; in all
                    // other cases the step goes straight to fetching the download code.
                    switch (SystemData.PasswdLock == 1 || SystemData.PasswdLock == PLC_LABEL_LEN_AS)
                    {
                        case true:
                            byte[] DataByte = new byte[PLC_LABEL_LEN_AS];
                            Array.Clear(DataByte, 0, DataByte.Length);
                            byte[] SourceByte = Encoding.ASCII.GetBytes(ProjectEIPDownloadOption.PrjPLCPWD);
                            Array.Copy(SourceByte, 0, DataByte, 0, SourceByte.Length);
                            if (asCommunication.Send4274Func(SlaveID, DataByte, out byte[] ReplyDataByte_4274))
                            {
                                CurrentSubAct = SubAction.GetDownloadCode;
                            }
                            else if (ReplyDataByte_4274 != null && ReplyDataByte_4274[1] == 0xc2 && ReplyDataByte_4274[2] == 0x74)
                            {
                                // A failure reply with bytes C2 74 at indexes 1 and 2 gives
                                // "0200.0006"; other failures give "0202.0002".
                                CurrentSubAct = SubAction.ReleaseAccessCode;
                                DownloadLastErrorMsg = "0200.0006";
                            }
                            else
                            {
                                DownloadLastErrorMsg = "0202.0002";
                                CurrentSubAct = SubAction.ReleaseAccessCode;
                            }
                            break;
                        case false:
                            CurrentSubAct = SubAction.GetDownloadCode;
                            break;
                    }
                    RunSubAction();
                    break;
                case SubAction.GetDownloadCode:
                    {
                        DLStartPos = 0;
                        DLCodeSize = 0;
                        byte[] DataByte_4228 = new byte[2];
                        // The two code bytes after the five-byte reply header become DownLoadCode
                        // for every later 4212 and 4228 command.
                        if (asCommunication.Send4228Func(SlaveID, DataByte_4228, out byte[] ReplyData4228))
                        {
                            BinaryReader br = new BinaryReader(new MemoryStream(ReplyData4228));
                            br.ReadBytes(5);
                            DownLoadCode[0] = br.ReadByte();
                            DownLoadCode[1] = br.ReadByte();
                            // The size passed to the write step is capped at AS_DL_MAX_SIZE.
                            if (ProjectEIPDownloadOption.PrjByteCodeSize >= AS_DL_MAX_SIZE)
                            {
                                DLCodeSize = AS_DL_MAX_SIZE;
                            }
                            else
                            {
                                DLCodeSize = ProjectEIPDownloadOption.PrjByteCodeSize;
                            }
                            CurrentSubAct = SubAction.Download_MachineCode;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0008";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }
                        RunSubAction();
                        break;
                    }
                // As in the OPC UA path, the write step neither sets the next state nor calls
                // RunSubAction here.
                case SubAction.Download_MachineCode:
                    WriteToEIPTagData();
                    break;
                case SubAction.Download_Send0003:
                    CurrentSubAct = SubAction.Download_Send0002;
                    byte[] DataByte_4212 = new byte[8];
                    DataByte_4212[0] = DownLoadCode[0];
                    DataByte_4212[1] = DownLoadCode[1];
                    DataByte_4212[2] = 0x00;
                    DataByte_4212[3] = 0x03;
                    // Same checksum word order: on a little-endian host, 0x11223344 is sent as 22
                    // 11 44 33.
                    byte[] convertarray = BitConverter.GetBytes(ProjectEIPDownloadOption.PrjByteCodeChkSum);
                    DataByte_4212[4] = convertarray[2];
                    DataByte_4212[5] = convertarray[3];
                    DataByte_4212[6] = convertarray[0];
                    DataByte_4212[7] = convertarray[1];
                    if (asCommunication.Send4212Func(SlaveID, DataByte_4212, out byte[] ReplyData4212))
                    {
                        EIPTag0002Count = 0;
                        CurrentSubAct = SubAction.Download_Send0002;
                    }
                    else if (ReplyData4212 != null && ReplyData4212.Length > 4 && ReplyData4212[1] == 0xc2 && ReplyData4212[2] == 0x12 && ReplyData4212[3] == 0x81 && ReplyData4212[4] == 0x05)
                    {
                        CurrentSubAct = SubAction.ReleaseAccessCode;
                        DownloadLastErrorMsg = "0200.0010";
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0202.0002";
                        CurrentSubAct = SubAction.ReleaseAccessCode;
                    }
                    RunSubAction();
                    break;
                case SubAction.Download_Send0002:
                    CurrentSubAct = SubAction.Download_Send0002;
                    byte[] DataByte0002 = new byte[4];
                    DataByte0002[0] = DownLoadCode[0];
                    DataByte0002[1] = DownLoadCode[1];
                    DataByte0002[2] = 0x00;
                    DataByte0002[3] = 0x02;
                    if (asCommunication.Send4212Func(SlaveID, DataByte0002, out byte[] ReplyData0002))
                    {
                        // Same limit: more than 100 counted polls with progress still zero ends
                        // with "0200.0010".
                        if (EIPTag0002Count > 100 && ByteCodeWriteToFlashLengthProgress == 0)
                        {
                            EIPTag0002Count = 0;
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                            DownloadLastErrorMsg = "0200.0010";
                        }
                        else
                        {
                            EIPTag0002Count++;
                            BinaryReader br = new BinaryReader(new MemoryStream(ReplyData0002));
                            br.ReadBytes(5);
                            // Progress is the ReverseBytes result of the 32-bit field after the
                            // header, times two.
                            ByteCodeWriteToFlashLengthProgress = (int)CommProcessUtilies.ReverseBytes(br.ReadUInt32()) * 2;
                            InvokeSyncOnProgressEvent(OnProgressEIPTagDataWriteToFlashEvent, ProgressStatus.Begin, ByteCodeWriteToFlashLengthProgress, ProjectEIPDownloadOption.PrjByteCodeSize);
                            if (ByteCodeWriteToFlashLengthProgress < ProjectEIPDownloadOption.PrjByteCodeSize)
                            {
                                CurrentSubAct = SubAction.Download_Send0002;
                            }
                            else
                            {
                                byte[] DataByte_4228 = new byte[4];
                                DataByte_4228[0] = 0x00;
                                DataByte_4228[1] = 0x01;
                                DataByte_4228[2] = DownLoadCode[0];
                                DataByte_4228[3] = DownLoadCode[1];

                                // The release result only chooses between "0202.0006" and
                                // "0201.0001"; both end as Success.
                                if (asCommunication.Send4228Func(SlaveID, DataByte_4228, out byte[] ReplyData4228))
                                {
                                    DownloadLastErrorMsg = "0202.0006";
                                    CurrentSubAct = SubAction.Sub_NoAction;
                                }
                                else
                                {
                                    DownloadLastErrorMsg = "0201.0001";
                                    CurrentSubAct = SubAction.Sub_NoAction;
                                }
                            }
                            br = null;
                        }
                    }
                    else
                    {
                        // A failed poll keeps the earlier message, empty from Sub_Initial on this
                        // path.
                        CurrentSubAct = SubAction.ReleaseAccessCode;
                    }
                    RunSubAction();
                    break;
                case SubAction.ReleaseAccessCode:
                    // The release result is ignored, and this path always ends in Failure.
                    byte[] DataByte_4228_ = new byte[4];
                    DataByte_4228_[0] = 0x00;
                    DataByte_4228_[1] = 0x01;
                    DataByte_4228_[2] = DownLoadCode[0];
                    DataByte_4228_[3] = DownLoadCode[1];
                    asCommunication.Send4228Func(SlaveID, DataByte_4228_, out byte[] ReplyData4228_);
                    ReplyData4228_ = null;
                    DataByte_4228_ = null;
                    CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    // Raises the EIP tag finish event asynchronously with Success and the last
                    // message.
                    InvokeAsyncOnFinishEvent(OnFinishDownloadEIPTagDataEvent, DownloadLastErrorMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    // Raises the same event with Failure.
                    InvokeAsyncOnFinishEvent(OnFinishDownloadEIPTagDataEvent, DownloadLastErrorMsg, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    // Unhandled states raise no finish event and only return through
                    // CheckMainAction.
                    CheckMainAction();
                    break;
            }
        }
        #endregion Dispatch dispatch_DownloadEIP
    }
}
