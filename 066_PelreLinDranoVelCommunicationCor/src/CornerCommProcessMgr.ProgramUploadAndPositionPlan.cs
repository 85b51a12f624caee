/*
 * Three state machines drive exchanges with the connected controller: uploading the program and
 * source code, downloading a position plan table, and uploading a position plan table. Each call
 * of a dispatch method runs the case for the current CurrentSubAct, sends at most a few
 * asCommunication requests, stores the next sub-action, and usually calls RunSubAction to go on.
 * The chunked transfer steps hand control to ReadFromPLC, WriteToPositionData or
 * ReadFromPositionData instead. Sub_Initial must run first, because it resets SystemData and fills
 * it from the 4229 reply that later cases read. SystemData, the error-message fields, the chunk
 * cursors and DownLoadCode are shared by all three machines.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.Corner;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    /// <summary>
    /// AH CommProcessMgr
    /// </summary>
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {

        #region Method(s)
        /// <summary>
        /// dispatch执行上传Program与SC指令封包处理及解析函式
        /// </summary>
        private void dispatch_UploadProgramAndSourceCodeProcess()
        {
            // The program upload runs Sub_Initial, CheckPLCIDState, CheckPLCPassword, GetByteCode,
            // then PrepareUploadSC and GetSourceCode. It ends in Sub_NoAction, which raises the
            // success event, or in Failure. Every case except the two read steps picks its
            // successor and then calls RunSubAction, so one chain of calls walks through the
            // checks.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Sub_NoAction;
                    // Clearing the message keeps an error code from an earlier upload out of this
                    // run's result.
                    UploadLastErrorMsg = "";
                    // Device info is reset before Unpack4229 refills it, so a failed 4229 request
                    // cannot leave values from a previous device for the lock checks below.
                    SystemData.InitialDeviceInfo();

                    byte[] SendBuffer = null;
                    ProjectUploadResult = null;
                    // A fresh result object per upload means both buffers are sized only from this
                    // device's reported code sizes.
                    ProjectUploadResult = new UploadResult();
                    if (asCommunication.Send4229Func(SlaveID, out SendBuffer))
                    {
                        SystemData.Unpack4229(SendBuffer);
                        // When the byte image of ILCodeStep or SrcCodeSize is exactly four 0xFF
                        // bytes, the upload stops with 0202.0011 before any size is computed.
                        // SequenceEqual also compares lengths, so only a four-byte value can
                        // match.
                        byte[] chkILCode = System.BitConverter.GetBytes(SystemData.ILCodeStep);
                        byte[] chkSrcCode = System.BitConverter.GetBytes(SystemData.SrcCodeSize);
                        byte[] chk = { 0xFF, 0xFF, 0xFF, 0xFF};
                        if (chkILCode.SequenceEqual(chk) || chkSrcCode.SequenceEqual(chk))
                        {
                            UploadLastErrorMsg = "0202.0011";
                            CurrentSubAct = SubAction.Failure;
                        }
                        else
                        {
                            // The program image is two bytes per IL step plus F_EXEC_DL_HEADER,
                            // and the source image is SrcCodeSize plus 32. For example, ILCodeStep
                            // 1000 gives 2000 + F_EXEC_DL_HEADER bytes, and SrcCodeSize 500 gives
                            // 532 bytes.
                            UploadExecCodeSize = (SystemData.ILCodeStep *2) + F_EXEC_DL_HEADER;
                            UploadSourceCodeSize = SystemData.SrcCodeSize + 32;
                            //ULSC
                            //UL Program
                            ProjectUploadResult.ResizeUploadByteCode(UploadExecCodeSize);
                            ProjectUploadResult.ResizeUploadSourceCode(UploadSourceCodeSize);
                            // The start offset and size of the first program read are reset here,
                            // so each upload starts reading at offset 0.
                            ULStartPos = 0;
                            ULCodeSize = 0;
                            // A program image of at least AS_DL_MAX_SIZE bytes is read with a
                            // first request of exactly that size. A smaller image is requested
                            // whole, for example 600 bytes when the maximum is larger.
                            if (UploadExecCodeSize >= AS_DL_MAX_SIZE)
                            {
                                ULCodeSize = AS_DL_MAX_SIZE;
                            }
                            else
                            {
                                ULCodeSize = UploadExecCodeSize;
                            }
                            CurrentSubAct = SubAction.CheckPLCIDState;
                        }
                    }
                    else
                    {
                        UploadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }

                    // Every branch above has already set the next sub-action, so RunSubAction
                    // continues with either the ID check or Failure.
                    SendBuffer = null;
                    RunSubAction();
                    break;

                case SubAction.CheckPLCIDState:
                    // The ID check only sends when the device reports PLCIDLock == 1 and a project
                    // ID is set. A locked device with no project ID fails without sending, and an
                    // unlocked device skips straight to the password check.
                    if (SystemData.PLCIDLock == 1 && ProjectUploadOption.PrjPLCID != "")
                    {
                        // The new array is zero-filled, so an ASCII ID shorter than
                        // PLC_LABEL_LEN_AS goes out padded with zero bytes to the fixed field
                        // length.
                        byte[] PLCIDByteBuffer = new byte[PLC_LABEL_LEN_AS];
                        byte[] PLCID = System.Text.Encoding.ASCII.GetBytes(ProjectUploadOption.PrjPLCID);
                        Array.Copy(PLCID, PLCIDByteBuffer, PLCID.Length);

                        byte[] SendBuffer2;
                        if (asCommunication.Send4277Func(SlaveID, PLCIDByteBuffer, out SendBuffer2))
                        {
                            // A 4277 request that the device accepts leads on to the password
                            // check. Any failed send or refused reply gives 0200.0005.
                            CurrentSubAct = SubAction.CheckPLCPassword;
                        }
                        else
                        {
                            UploadLastErrorMsg = "0200.0005";
                            CurrentSubAct = SubAction.Failure;
                        }

                        SendBuffer2 = null;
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
                    // A password is sent when PasswdLock is 1 or equals PLC_LABEL_LEN_AS. Any
                    // other value moves on to reading the byte code without sending one.
                    if (SystemData.PasswdLock == 1 || SystemData.PasswdLock == PLC_LABEL_LEN_AS)
                    {
                        byte[] PassWordBuffer = new byte[PLC_LABEL_LEN_AS];
                        Array.Clear(PassWordBuffer, 0, PassWordBuffer.Length);
                        // The ASCII password is copied into the front of the fixed-size zeroed
                        // buffer, the same way the ID is padded.
                        byte[] PassWord = System.Text.Encoding.ASCII.GetBytes(ProjectUploadOption.PrjPLCPWD);
                        Array.Copy(PassWord, 0, PassWordBuffer, 0, PassWord.Length);

                        byte[] SendBuffer3;
                        if (asCommunication.Send4274Func(SlaveID, PassWordBuffer, out SendBuffer3))
                        {                            
                            CurrentSubAct = SubAction.GetByteCode;
                        }
                        else if ((SendBuffer3 != null) && (SendBuffer3.Length > 2) && (SendBuffer3[1] == 0xC2 && SendBuffer3[2] == 0x74))
                        {
                            UploadLastErrorMsg = "0200.0006";
                            CurrentSubAct = SubAction.Failure;
                        }
                        else
                        {
                            UploadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }

                        SendBuffer3 = null;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.GetByteCode;
                    }             
                    RunSubAction();
                    break;
                // This case sets no next sub-action and does not call RunSubAction. Reading the
                // program chunks and moving on depend entirely on ReadFromPLC(true).
                case SubAction.GetByteCode:
                    ReadFromPLC(true);
                    break;

                // This resets the read cursor for the source-code pass and caps the first request
                // at AS_DL_MAX_SIZE, the same way Sub_Initial did for the program image.
                case SubAction.PrepareUploadSC:
                    CurrentSubAct = SubAction.GetSourceCode;
                    ULStartPos = 0;
                    ULCodeSize = 0;
                    if (UploadSourceCodeSize >= AS_DL_MAX_SIZE)
                    {
                        ULCodeSize = AS_DL_MAX_SIZE;
                    }
                    else
                    {
                        ULCodeSize = UploadSourceCodeSize;
                    }
                    RunSubAction();
                    break;

                // The source-code chunks are read by ReadFromPLC(false), which, like GetByteCode,
                // is left to choose what happens next.
                case SubAction.GetSourceCode:
                    ReadFromPLC(false);
                    break;

                case SubAction.ASK_PLC_LABEL:
                    {
                        byte[] SendBuffer3;
                        // The request body is 0xFF 0xFF 0x00 0x00 0x04 0x00, followed by the label
                        // length as two bytes.
                        byte[] CMDSet = new byte[8];

                        CMDSet[0] = 0xFF;
                        CMDSet[1] = 0xFF;
                        CMDSet[2] = 0x00;
                        CMDSet[3] = 0x00;
                        CMDSet[4] = 0x04;
                        CMDSet[5] = 0x00;

                        // BitConverter gives the host's little-endian bytes, so index 1 then index
                        // 0 sends the length high byte first. A length of 0x0120 would go out as
                        // 0x01, 0x20.
                        byte[] LabelLength = BitConverter.GetBytes((short)PLC_LABEL_LEN_AS);
                        CMDSet[6] = LabelLength[1];
                        CMDSet[7] = LabelLength[0];

                        if (asCommunication.Send4221Func(SlaveID, CMDSet, out SendBuffer3))
                        {
                            // Only a successful 4221 reply updates SystemData.PLCLabel and copies
                            // it into the result.
                            SystemData.Unpack4221(SendBuffer3);
                            ProjectUploadResult.PLCLabel = SystemData.PLCLabel;
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                        else
                        {
                            // A failed label request is not an error. The run still finishes
                            // through Sub_NoAction and keeps whatever PLCLabel the result already
                            // had.
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }

                        CMDSet = null;
                        RunSubAction();
                    }
                    break;

                case SubAction.Sub_NoAction:
                    // The error message is copied into the result before the event is raised, so
                    // handlers see the code together with the uploaded data.
                    ProjectUploadResult.UploadLastErrorMsg = UploadLastErrorMsg;
                    // Sub_NoAction always reports ResultStatus.Success, even when
                    // UploadLastErrorMsg holds a code set earlier in the run.
                    InvokeAsyncOnFinishEvent(OnFinishUploadProgramEvent, ProjectUploadResult, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    ProjectUploadResult.UploadLastErrorMsg = UploadLastErrorMsg;
                    // Failure reports the same result object with ResultStatus.Failure. Its
                    // buffers may be only partly filled, or empty if the 4229 request failed.
                    InvokeAsyncOnFinishEvent(OnFinishUploadProgramEvent, ProjectUploadResult, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                // For any sub-action this method does not handle, control returns to
                // CheckMainAction without raising a finish event.
                default:
                    CheckMainAction();
                    break;
            }
        }

        //dispatch_Download Index之封包的處理及解析函式
        private void dispatch_DownloadPositionPlanTableProcess()
        {

            // The position plan table download runs Sub_Initial, ASK_PLC_LABEL, CheckPLCIDState,
            // CheckPLCState, CheckPLCPassword, GetDownloadCode, Download_PositionData, then
            // Download_Send0003 and Download_Send0002 polling. Most failures go through
            // ReleaseAccessCode, which sends a release with DownLoadCode and then moves to
            // Failure. The two ID-mismatch codes and the final 0202.0007 instead end at
            // Sub_NoAction.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Sub_NoAction;
                    DownloadLastErrorMsg = "";
                    // Resetting device info before the 4229 request keeps the module-number and
                    // lock checks from using a previous device's values.
                    SystemData.InitialDeviceInfo();

                    byte[] SendBuffer;
                    if (asCommunication.Send4229Func(SlaveID, out SendBuffer))
                    {
                        SystemData.Unpack4229(SendBuffer);
                        // The download goes on when CPUModuleNo equals the project's machine ID or
                        // is one of the three fixed module numbers 12368, 12369 or 12371. Any
                        // other module gives 0200.0004.
                        if((SystemData.CPUModuleNo == PPTDownloadOption.PrjMachineID) || (SystemData.CPUModuleNo == 12368) || (SystemData.CPUModuleNo == 12369) || (SystemData.CPUModuleNo == 12371))
                        {
                            CurrentSubAct = SubAction.ASK_PLC_LABEL;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0004";
                            // Even this early failure goes through ReleaseAccessCode. At this
                            // point it sends whatever DownLoadCode currently holds, because
                            // GetDownloadCode has not run yet in this download.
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
                    // With CheckPLCLabel false, the label comparison is skipped entirely and no
                    // label request is made.
                    if(PPTDownloadOption.CheckPLCLabel == false)
                    {
                        CurrentSubAct = SubAction.CheckPLCIDState;
                    }
                    else
                    {                        
                        string PLCLabelName;
                        // A label that cannot be parsed counts as a communication error
                        // (0200.0007), not a mismatch.
                        if (TryParsePlcLabelName(out PLCLabelName) == true)
                        {
                            SystemData.PLCLabel = PLCLabelName;
                            // With no handler attached, the null-conditional call yields null.
                            // Equals(null) is then false, so only an empty device label passes.
                            var LocalDeviceLableName = GetCurrentDeviceLabelNameEvent?.Invoke();
                            // An empty label on the device always passes. Otherwise the device
                            // label must equal the label reported by
                            // GetCurrentDeviceLabelNameEvent, case-sensitively.
                            if ((SystemData.PLCLabel == "") || (PLCLabelName.Equals(LocalDeviceLableName)))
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

                case SubAction.CheckPLCIDState:
                    // The branches cover the four combinations of project ID and lock state. ID
                    // set and device locked sends 4277. No ID and unlocked proceeds. ID set but
                    // unlocked gives 0202.0004. No ID but locked gives 0202.0005.
                    if (PPTDownloadOption.PrjPLCID != "" && SystemData.PLCIDLock == 1)
                    {
                        byte[] PLCIDByteBuffer = new byte[PLC_LABEL_LEN_AS];
                        byte[] PLCID = System.Text.Encoding.ASCII.GetBytes(PPTDownloadOption.PrjPLCID);
                        // The ASCII ID is placed at the front of a zeroed PLC_LABEL_LEN_AS-byte
                        // buffer, so shorter IDs are padded with zeros.
                        Array.Copy(PLCID, PLCIDByteBuffer, PLCID.Length);

                        byte[] SendBuffer2;
                        if (asCommunication.Send4277Func(SlaveID, PLCIDByteBuffer, out SendBuffer2))
                        {
                            CurrentSubAct = SubAction.CheckPLCState;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0005";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }

                        SendBuffer2 = null;
                    }
                    else if (PPTDownloadOption.PrjPLCID == "" && SystemData.PLCIDLock != 1)
                    {
                        CurrentSubAct = SubAction.CheckPLCState;
                    }
                    else if (PPTDownloadOption.PrjPLCID != "")
                    {
                        DownloadLastErrorMsg = "0202.0004";
                        // Unlike the other failures here, these mismatches go to Sub_NoAction. No
                        // access-code release is sent, and the finish event reports Success
                        // carrying the code.
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0202.0005";
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    RunSubAction();
                    break;

                case SubAction.CheckPLCState:

                    // The table is only downloaded to a stopped controller. A controller already
                    // stopped is left as is, and HaveStopPLC stays false.
                    if (SystemData.AH_PLC_State == ControllerState.Stop)
                    {
                        CurrentSubAct = SubAction.CheckPLCPassword;
                        PPTDownloadOption.HaveStopPLC = false;
                    }
                    else if (SystemData.AH_PLC_State != ControllerState.Stop && PPTDownloadOption.SwitchToStop)
                    {
                        byte[] SendBuffer4224;
                        byte[] CMDRet = new byte[6];
                        CMDRet[0] = 0x00;
                        CMDRet[1] = 0x02;
                        CMDRet[2] = 0x00;
                        CMDRet[3] = 0x00;
                        CMDRet[4] = 0x00;
                        CMDRet[5] = 0x00;
                        if (asCommunication.Send4224Func(SlaveID, CMDRet, out SendBuffer4224))
                        {
                            CurrentSubAct = SubAction.CheckPLCPassword;
                            PPTDownloadOption.HaveStopPLC = true;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                            PPTDownloadOption.HaveStopPLC = false;
                        }

                        SendBuffer4224 = null;
                        CMDRet = null;
                    }
                    else
                    {
                        // A running controller with SwitchToStop off cannot take the download, so
                        // the run fails with 0200.0007.
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.ReleaseAccessCode;
                    }
                    RunSubAction();

                    break;

                case SubAction.CheckPLCPassword:
                    // The password rule matches the program upload: it is sent when PasswdLock is
                    // 1 or PLC_LABEL_LEN_AS, and the reply bytes 0xC2, 0x74 give 0200.0006 rather
                    // than 0200.0007.
                    if (SystemData.PasswdLock == 1 || SystemData.PasswdLock == PLC_LABEL_LEN_AS)
                    {
                        byte[] PassWordBuffer = new byte[PLC_LABEL_LEN_AS];
                        Array.Clear(PassWordBuffer, 0, PassWordBuffer.Length);
                        byte[] PassWord = System.Text.Encoding.ASCII.GetBytes(PPTDownloadOption.PrjPLCPWD);
                        Array.Copy(PassWord, 0, PassWordBuffer, 0, PassWord.Length);

                        byte[] SendBuffer3;                        
                        if (asCommunication.Send4274Func(SlaveID, PassWordBuffer, out SendBuffer3))
                        {
                            CurrentSubAct = SubAction.GetDownloadCode;
                        }
                        else if ((SendBuffer3 != null) && (SendBuffer3.Length >2) && (SendBuffer3[1] == 0xC2 && SendBuffer3[2] == 0x74))
                        {
                            DownloadLastErrorMsg = "0200.0006";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }

                        SendBuffer3 = null;
                        PassWordBuffer = null;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.GetDownloadCode;
                    }                    

                    RunSubAction();
                    break;

                case SubAction.GetDownloadCode:
                    {
                        // Both download cursors are cleared, so each download starts writing the
                        // table at offset 0.
                        DL_PositionPlanTable_StartPos = 0;
                        DL_PositionPlanTable_CodeSize = 0;

                        byte[] SendBuffer2;
                        byte[] CMDSet = new byte[2];
                        CMDSet[0] = 0x00;
                        CMDSet[1] = 0x00;

                        // A 4228 request with body 00 00 returns the two-byte DownLoadCode. The
                        // Send0003, Send0002 and ReleaseAccessCode steps all send this code back.
                        if (asCommunication.Send4228Func(SlaveID, CMDSet, out SendBuffer2))
                        {
                            BinaryReader SendBody = new BinaryReader(new MemoryStream(SendBuffer2));
                            // The first five reply bytes are skipped, and bytes 5 and 6 are taken
                            // as the code, in order.
                            SendBody.ReadBytes(5);

                            DownLoadCode[0] = SendBody.ReadByte();
                            DownLoadCode[1] = SendBody.ReadByte();

                            // The first write is capped at AS_DL_MAX_SIZE. A table smaller than
                            // that, for example 400 bytes, is written in one block of its full
                            // size.
                            if (PPTDownloadOption.PositionPlanTableByteCodeSize >= AS_DL_MAX_SIZE)
                            {
                                DL_PositionPlanTable_CodeSize = AS_DL_MAX_SIZE;
                            }
                            else
                            {
                                DL_PositionPlanTable_CodeSize = PPTDownloadOption.PositionPlanTableByteCodeSize;
                            }
                            CurrentSubAct = SubAction.Download_PositionData;
                        }
                        else
                        {
                            // Without a DownLoadCode from this run, the release request below
                            // sends the code still held from before.
                            DownloadLastErrorMsg = "0200.0008";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }

                        SendBuffer2 = null;
                        CMDSet = null;
                        RunSubAction();
                    }
                    break;

                // This case neither sets CurrentSubAct nor calls RunSubAction, so progress past
                // this point depends on WriteToPositionData.
                case SubAction.Download_PositionData:
                    WriteToPositionData();
                    break;

                // Setting Send0002 first makes it the default next step. The branches below keep
                // it on success or replace it with ReleaseAccessCode.
                case SubAction.Download_Send0003:
                    {
                        CurrentSubAct = SubAction.Download_Send0002;

                        byte[] SendBuffer3;

                        byte[] CMDSet2 = new byte[8];
                        CMDSet2[0] = DownLoadCode[0];
                        CMDSet2[1] = DownLoadCode[1];
                        CMDSet2[2] = 0x00;
                        CMDSet2[3] = 0x03;

                        // The four checksum bytes are sent as indexes 2, 3, 0, 1 of the host byte
                        // image. For a 32-bit checksum 0x11223344 on a little-endian host,
                        // GetBytes gives 44 33 22 11, so the request carries 22 11 44 33.
                        byte[] bChecksum = BitConverter.GetBytes(PPTDownloadOption.PositionPlanTableByteCodeChkSum);
                        CMDSet2[4] = bChecksum[2];
                        CMDSet2[5] = bChecksum[3];

                        CMDSet2[6] = bChecksum[0];
                        CMDSet2[7] = bChecksum[1];

                        if (asCommunication.Send4212Func(SlaveID, CMDSet2, out SendBuffer3))
                        {
                            CurrentSubAct = SubAction.Download_Send0002;
                        }
                        else if ((SendBuffer3 != null) && (SendBuffer3.Length > 4) && (SendBuffer3[1] == 0xC2 && SendBuffer3[2] == 0x12) && SendBuffer3[3] == 0x81 && SendBuffer3[4] == 0x04)
                        {
                            DownloadLastErrorMsg = "0200.0003";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0202.0003";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }

                        SendBuffer3 = null;
                        CMDSet2 = null;

                        RunSubAction();
                    }
                    break;

                case SubAction.Download_Send0002:
                    {
                        // Send0002 is a polling step. Each pass sends one status request, and the
                        // step repeats itself through RunSubAction until the reported progress
                        // reaches the table size.
                        CurrentSubAct = SubAction.Download_Send0002;

                        byte[] SendBuffer2;

                        byte[] CMDSet2 = new byte[4];
                        CMDSet2[0] = DownLoadCode[0];
                        CMDSet2[1] = DownLoadCode[1];
                        CMDSet2[2] = 0x00;
                        CMDSet2[3] = 0x02;

                        if (asCommunication.Send4212Func(SlaveID, CMDSet2, out SendBuffer2))
                        {
                            BinaryReader SendBody = new BinaryReader(new MemoryStream(SendBuffer2));
                            SendBody.ReadBytes(5);

                            // Progress is the 32-bit value after the five skipped reply bytes,
                            // passed through ReverseBytes and doubled. A value of 300 reports 600
                            // bytes against PositionPlanTableByteCodeSize.
                            PositionPlanTable_WriteToFlashLengthProgress = ((int)CommProcessUtilies.ReverseBytes(SendBody.ReadUInt32())) * 2;
                            InvokeSyncOnProgressEvent(OnProgressPositionTableWriteToFlashEvent, ProgressStatus.Running, PositionPlanTable_WriteToFlashLengthProgress, PPTDownloadOption.PositionPlanTableByteCodeSize);

                            // While progress is below the table size, the state stays Send0002, so
                            // the next RunSubAction sends another status request. Nothing here
                            // limits the number of passes.
                            if (PositionPlanTable_WriteToFlashLengthProgress < PPTDownloadOption.PositionPlanTableByteCodeSize)
                            {
                                CurrentSubAct = SubAction.Download_Send0002;
                            }
                            else
                            {
                                // Once progress reaches the size, a 4228 request with 00 01 and
                                // DownLoadCode closes the session. Success records 0202.0007 and
                                // finishes through Sub_NoAction.
                                byte[] SendBuffer5;
                                byte[] ByteCodeCheckSum = new byte[4];
                                ByteCodeCheckSum[0] = 0x00;
                                ByteCodeCheckSum[1] = 0x01;
                                ByteCodeCheckSum[2] = DownLoadCode[0];
                                ByteCodeCheckSum[3] = DownLoadCode[1];

                                if (asCommunication.Send4228Func(SlaveID, ByteCodeCheckSum, out SendBuffer5))
                                {
                                    DownloadLastErrorMsg = "0202.0007";
                                    CurrentSubAct = SubAction.Sub_NoAction;
                                }
                                else
                                {
                                    // A failed closing request, like a failed status request, goes
                                    // through ReleaseAccessCode with 0202.0003.
                                    DownloadLastErrorMsg = "0202.0003";
                                    CurrentSubAct = SubAction.ReleaseAccessCode;
                                }

                                SendBuffer5 = null;
                                ByteCodeCheckSum = null;
                            }

                            SendBody = null;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0202.0003";
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }

                        SendBuffer2 = null;
                        CMDSet2 = null;

                        RunSubAction();
                    }
                    break;

                case SubAction.ReleaseAccessCode:
                    {
                        byte[] SendBuffer6;
                        // The release body 00 01 plus DownLoadCode matches the closing request
                        // sent after a completed write.
                        byte[] ByteCodeReleaseAC = new byte[4];
                        ByteCodeReleaseAC[0] = 0x00;
                        ByteCodeReleaseAC[1] = 0x01;
                        ByteCodeReleaseAC[2] = DownLoadCode[0];
                        ByteCodeReleaseAC[3] = DownLoadCode[1];

                        // The release reply and its result are ignored. The download has already
                        // failed, so this step always moves on to Failure.
                        asCommunication.Send4228Func(SlaveID, ByteCodeReleaseAC, out SendBuffer6);

                        SendBuffer6 = null;
                        ByteCodeReleaseAC = null;
                    }
                    CurrentSubAct = SubAction.Failure;
                    RunSubAction();
                    break;

				case SubAction.Sub_NoAction:
                    // The download finish event carries only the message string, not a result
                    // object. A run that ends here reports Success even with the 0202.0004,
                    // 0202.0005 or 0202.0007 codes.
                    InvokeAsyncOnFinishEvent(OnFinishDownloadPositionTableEvent, DownloadLastErrorMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    // Every path through ReleaseAccessCode ends here with ResultStatus.Failure and
                    // the message set where the failure happened.
                    InvokeAsyncOnFinishEvent(OnFinishDownloadPositionTableEvent, DownloadLastErrorMsg, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }

        //dispatch_Upload Index之封包的處理及解析函式
        private void dispatch_UploadPositionPlanTableProcess()
        {

            // The position plan table upload runs Sub_Initial, CheckPLCIDState,
            // Positioning_AckUploadPSW, then Positioning_DecideSize, CheckPLCPassword and
            // Positioning_GetData. DecideSize reads an 84-byte header first and sizes the whole
            // table from the plan count in it. Failures go straight to Failure, with no
            // access-code release.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.CheckPLCIDState;
                    UploadLastErrorMsg = "";
                    // Clearing the previous result keeps old table bytes out of this upload.
                    PPTUploadResult.ClearAll();
                    SystemData.InitialDeviceInfo();

                    byte[] SendBuffer;
                    if (asCommunication.Send4229Func(SlaveID, out SendBuffer))
                    {
                        SystemData.Unpack4229(SendBuffer);
                        CurrentSubAct = SubAction.CheckPLCIDState;
                    }
                    else
                    {
                        UploadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }

                    SendBuffer = null;
                    RunSubAction();
                    break;

                case SubAction.CheckPLCIDState:
                    // The ID rule is the same as in the program upload: locked with no project ID
                    // fails as 0200.0005 without sending, and an unlocked device skips the check.
                    if (SystemData.PLCIDLock == 1 && PPTUploadOption.PrjPLCID != "")
                    {
                        byte[] PLCIDByteBuffer = new byte[PLC_LABEL_LEN_AS];
                        byte[] PLCID = System.Text.Encoding.ASCII.GetBytes(PPTUploadOption.PrjPLCID);
                        Array.Copy(PLCID, PLCIDByteBuffer, PLCID.Length);

                        byte[] SendBuffer2;
                        if (asCommunication.Send4277Func(SlaveID, PLCIDByteBuffer, out SendBuffer2))
                        {
                            CurrentSubAct = SubAction.Positioning_AckUploadPSW;
                        }
                        else
                        {
                            UploadLastErrorMsg = "0200.0005";
                            CurrentSubAct = SubAction.Failure;
                        }

                        SendBuffer2 = null;
                    }
                    else if (SystemData.PLCIDLock == 1 && PPTUploadOption.PrjPLCID == "")
                    {
                        UploadLastErrorMsg = "0200.0005";
                        CurrentSubAct = SubAction.Failure;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Positioning_AckUploadPSW;
                    }
                    RunSubAction();
                    break;

                case SubAction.Positioning_AckUploadPSW:
                    {
                        byte[] SendBuffer3;
                        // The first 4278 request is an all-zero eight-byte body. Bytes 7 and 8 of
                        // its reply decide whether a table password must be sent.
                        byte[] CMDSet = new byte[8];
                        Array.Clear(CMDSet, 0, CMDSet.Length);

                        if (asCommunication.Send4278Func(SlaveID, CMDSet, out SendBuffer3))
                        {
                            // This assignment is always replaced below, by Positioning_DecideSize
                            // or by Failure.
                            CurrentSubAct = SubAction.CheckPLCIDState;

                            // A reply long enough to index byte 8, with bytes 7 and 8 equal to 00
                            // 01, triggers the password request. Any other successful reply goes
                            // straight to reading the table header.
                            if (SendBuffer3 != null && SendBuffer3.Length > 8 && SendBuffer3[7] == 0x00 && SendBuffer3[8] == 0x01)
                            {
                                byte[] SendBuffer4;
                                byte[] CMDSet2 = new byte[18];
                                Array.Clear(CMDSet2, 0, CMDSet2.Length);

                                CMDSet2[0] = 0x00;
                                CMDSet2[1] = 0x01;

                                // The table password is encoded with the system default encoding,
                                // not ASCII, and copied after the 00 01 prefix. The 18-byte body
                                // leaves 16 bytes for it.
                                byte[] bPLCPPT_PSW = Encoding.Default.GetBytes(PPTUploadOption.PositionPlanTablePWD);
                                Array.Copy(bPLCPPT_PSW, 0, CMDSet2, 2, bPLCPPT_PSW.Length);

                                if (asCommunication.Send4278Func(SlaveID, CMDSet2, out SendBuffer4))
                                {
                                    CurrentSubAct = SubAction.Positioning_DecideSize;
                                }
                                else
                                {
                                    // A refused table password is reported as 0200.0022 and ends
                                    // the upload.
                                    UploadLastErrorMsg = "0200.0022";
                                    CurrentSubAct = SubAction.Failure;
                                }

                                CMDSet2 = null;
                                SendBuffer4 = null;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Positioning_DecideSize;
                            }
                        }
                        else
                        {
                            UploadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }

                        CMDSet = null;
                        SendBuffer3 = null;
                        RunSubAction();
                    }
                    break;

                case SubAction.Positioning_DecideSize:
                    
                    UL_PositionPlanTable_StartPos = 0;
                    // The first read always requests the fixed 84-byte header at offset 0, before
                    // the table size is known.
                    UL_PositionPlanTable_CodeSize = 84;
                    
                    byte[] SendBuffer5;
                    byte[] CMDSet3 = new byte[8];
                    Array.Clear(CMDSet3, 0, CMDSet3.Length);

                    // The 4211 body is 05 00, then the start offset as four bytes and the size as
                    // two bytes, both high byte first. A size of 84 (0x0054) goes out as 00 54.
                    CMDSet3[0] = 0x05;
                    CMDSet3[1] = 0x00;

                    var UL1_PosTab_StartPos = BitConverter.GetBytes(UL_PositionPlanTable_StartPos);
                    CMDSet3[2] = UL1_PosTab_StartPos[3];
                    CMDSet3[3] = UL1_PosTab_StartPos[2];
                    CMDSet3[4] = UL1_PosTab_StartPos[1];
                    CMDSet3[5] = UL1_PosTab_StartPos[0];

                    var UL1_PosTab_CodeSize = BitConverter.GetBytes(UL_PositionPlanTable_CodeSize);
                    // Only the low two bytes of the size are sent, so a single request can ask for
                    // at most 65535 bytes.
                    CMDSet3[6] = UL1_PosTab_CodeSize[1];
                    CMDSet3[7] = UL1_PosTab_CodeSize[0];

                    // A failed send, or a reply that is too short, with fewer than 9 header bytes
                    // plus 84, is treated as a communication error.
                    if (!asCommunication.Send4211Func(SlaveID, CMDSet3, out SendBuffer5) || (SendBuffer5 == null || SendBuffer5.Length < 9 + UL_PositionPlanTable_CodeSize))
                    {
                        UploadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    else if (SendBuffer5 != null)
                    {
                        // The 84 header bytes sit after a nine-byte reply prefix, which the length
                        // check above ensures is present.
                        byte[] TempUpLoadBuffer = new byte[UL_PositionPlanTable_CodeSize];
                        Array.Copy(SendBuffer5, 9, TempUpLoadBuffer, 0, TempUpLoadBuffer.Length);

                        // Bytes 80 to 83 hold the stored checksum with byte 80 most significant.
                        // Reversing them before a little-endian BitConverter read gives that
                        // value.
                        var byLen = BitConverter.ToUInt32(new byte[] { TempUpLoadBuffer[83], TempUpLoadBuffer[82], TempUpLoadBuffer[81], TempUpLoadBuffer[80]}, 0);
                        uint chkSum = 0;
                        // The checksum is the two's complement of the sum of bytes 0 to 79. If
                        // they sum to 0x1F4, the computed value is ~0x1F4 + 1 = 0xFFFFFE0C, and it
                        // must equal the stored value or the upload fails with 0200.0003.
                        for (int i = 0; i < TempUpLoadBuffer.Length - 4; i++)
                        {
                            chkSum += TempUpLoadBuffer[i];
                        }

                        chkSum = ~chkSum + 1;
                        if (chkSum != byLen)
                        {
                            UploadLastErrorMsg = "0200.0003";
                            CurrentSubAct = SubAction.Failure;
                        }
                        else if ((short)CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(TempUpLoadBuffer, F_EXEC_DL_HEADER)) < 0)
                        {
                            UploadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.CheckPLCPassword;
                            int PlanNumber = (short)CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(TempUpLoadBuffer, F_EXEC_DL_HEADER));
                            // The table is 84 header bytes plus 52 per plan. For example, 3 plans
                            // give 3 * 52 + 84 = 240 bytes, and the header just read is copied
                            // into the first 84.
                            int PosTablePacketLength = ((PlanNumber) * 52) + 84;

                            PPTUploadResult.ResizeUploadByteCode(PosTablePacketLength);
                            Array.Copy(SendBuffer5, 9, PPTUploadResult.UploadByteCode, UL_PositionPlanTable_StartPos, UL_PositionPlanTable_CodeSize);

                            // After the header, reading resumes at offset 84. The next request is
                            // the remaining length, capped at AS_DL_MAX_SIZE, so 3 plans leave 156
                            // bytes.
                            UL_PositionPlanTable_StartPos = UL_PositionPlanTable_CodeSize;

                            if ((PPTUploadResult.UploadByteCode.Length - UL_PositionPlanTable_StartPos) >= AS_DL_MAX_SIZE)
                            {
                                UL_PositionPlanTable_CodeSize = AS_DL_MAX_SIZE;
                            }
                            else
                            {
                                // With zero plans the remainder is 0, and CheckPLCPassword then
                                // treats the upload as complete.
                                UL_PositionPlanTable_CodeSize = PPTUploadResult.UploadByteCode.Length - UL_PositionPlanTable_StartPos;
                            }
                        }
                    }

                    CMDSet3 = null;
                    SendBuffer5 = null;
                    RunSubAction();
                    break;

                case SubAction.CheckPLCPassword:
                    // The password check runs after the header read. On success or with no lock, a
                    // zero remaining size ends the upload, and a non-zero size moves on to reading
                    // the plans.
                    if (SystemData.PasswdLock == 1 || SystemData.PasswdLock == PLC_LABEL_LEN_AS)
                    {
                        byte[] PassWordBuffer = new byte[PLC_LABEL_LEN_AS];
                        Array.Clear(PassWordBuffer, 0, PassWordBuffer.Length);
                        byte[] PassWord = System.Text.Encoding.ASCII.GetBytes(PPTUploadOption.PrjPLCPWD);
                        Array.Copy(PassWord, 0, PassWordBuffer, 0, PassWord.Length);

                        byte[] SendBuffer4;
                        if (asCommunication.Send4274Func(SlaveID, PassWordBuffer, out SendBuffer4))
                        {
                            if (UL_PositionPlanTable_CodeSize == 0)
                            {
                                // An empty table finishes through Sub_NoAction with code
                                // 0202.0009, reporting a completed progress of the header length
                                // against itself.
                                UploadLastErrorMsg = "0202.0009";
                                CurrentSubAct = SubAction.Sub_NoAction;
                                InvokeSyncOnProgressEvent(OnProgressPositionTableUploadEvent, ProgressStatus.Running, PPTUploadResult.UploadByteCode.Length, PPTUploadResult.UploadByteCode.Length);
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Positioning_GetData;
                            }
                        }
                        else if ((SendBuffer4 != null) && (SendBuffer4.Length > 2) && (SendBuffer4[1] == 0xC2 && SendBuffer4[2] == 0x74))
                        {
                            UploadLastErrorMsg = "0200.0006";
                            CurrentSubAct = SubAction.Failure;
                        }
                        else
                        {
                            UploadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }

                        SendBuffer4 = null;
                    }
                    else if (UL_PositionPlanTable_CodeSize == 0)
                    {
                        UploadLastErrorMsg = "0202.0009";
                        CurrentSubAct = SubAction.Sub_NoAction;
                        InvokeSyncOnProgressEvent(OnProgressPositionTableUploadEvent, ProgressStatus.Running, PPTUploadResult.UploadByteCode.Length, PPTUploadResult.UploadByteCode.Length);
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Positioning_GetData;
                    }
                    RunSubAction();
                    break;

                // The plan data is read in chunks by ReadFromPositionData from the cursor set in
                // Positioning_DecideSize. This case sets no next sub-action itself.
                case SubAction.Positioning_GetData:
                    ReadFromPositionData();
                    break;

                case SubAction.Sub_NoAction:
                    // The message is stored in the result before the event, so handlers get both
                    // the table bytes and any code such as 0202.0009.
                    PPTUploadResult.UploadLastErrorMsg = UploadLastErrorMsg;
                    InvokeAsyncOnFinishEvent(OnFinishUploadPositionTableEvent, PPTUploadResult, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    PPTUploadResult.UploadLastErrorMsg = UploadLastErrorMsg;
                    // A failed upload still sends PPTUploadResult. It is empty when Sub_Initial or
                    // the ID check failed, or holds only part of the table after a later failure.
                    InvokeAsyncOnFinishEvent(OnFinishUploadPositionTableEvent, PPTUploadResult, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion
    }
}
