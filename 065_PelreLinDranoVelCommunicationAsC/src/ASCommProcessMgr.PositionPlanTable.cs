/*
 * Drives a position plan table download to a PLC and an upload from it, as two sub-action state
 * machines over the AS communication commands. Each case does one request, stores the next step in
 * CurrentSubAct and calls RunSubAction, except the data-transfer cases, which hand off to
 * WriteToPositionData or ReadFromPositionData. State shared across steps lives in fields:
 * SystemData (filled from the 4229 reply), DownLoadCode, the DL_/UL_ start and size counters and
 * PPTUploadResult. Both machines end in Sub_NoAction (finish event with Success) or Failure
 * (finish event with Failure), and then call CheckMainAction.
 */
using System;
using System.Text;
using System.IO;

using PelreLin.DranoVel.Communication.Tunnel.AS;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region DispatchDownloadPositionPlanTable
        /// <summary>
        /// Download order: Sub_Initial, ASK_PLC_LABEL, CheckPLCIDState, CheckPLCState,
        /// CheckPLCPassword, GetDownloadCode, Download_PositionData, Download_Send0003, then
        /// Download_Send0002 until the flash length is reached, then Sub_NoAction.
        /// DownloadLastErrorMsg holds the code that the finish event reports.
        /// </summary>
        private void dispatch_DownloadPositionPlanTableProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:

                    // Every branch below overwrites this value before RunSubAction.
                    CurrentSubAct = SubAction.Sub_NoAction;
                    DownloadLastErrorMsg = "";
                    // Reinitializes device info before the 4229 request, so the later checks read
                    // only what Unpack4229 fills in for this run.
                    SystemData.InitialDeviceInfo();
                    byte[] retData;
                    if (this.asCommunication.Send4229Func(SlaveID, out retData))
                    {
                        SystemData.Unpack4229(retData);
                        // The connected CPU module number is accepted if it equals the project's
                        // machine ID or either of the two fixed numbers 12368 and 12369. Any other
                        // value ends the run with 0200.0004.
                        if (SystemData.CPUModuleNo == PPTDownloadOption.PrjMachineID
                            || SystemData.CPUModuleNo == 12368
                            || SystemData.CPUModuleNo == 12369
                            )
                        {
                            CurrentSubAct = SubAction.ASK_PLC_LABEL;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0004"; // the DriveID and the Motion ID are not matching.
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007"; // Communication and command may be failed.
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                case SubAction.ASK_PLC_LABEL:
                    // The label check is optional. With CheckPLCLabel off, the flow goes straight
                    // to the PLC ID check.
                    if (!PPTDownloadOption.CheckPLCLabel)
                    {
                        CurrentSubAct = SubAction.CheckPLCIDState;
                    }
                    else
                    {
                        string PLCLabel = null;
                        if (TryParsePlcLabelName(out PLCLabel))
                        {
                            SystemData.PLCLabel = PLCLabel;

                            // If no handler is attached, MachineLabel is null.
                            string MachineLabel = GetCurrentDeviceLabelNameEvent?.Invoke();

                            // An empty label read from the PLC passes whatever the machine label
                            // is. Otherwise the labels must match exactly, so a non-empty PLC
                            // label with a null MachineLabel fails, because Equals(null) is false.
                            if ((SystemData.PLCLabel == "") || (PLCLabel.Equals(MachineLabel)))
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
                            DownloadLastErrorMsg = "0200.0007"; // Communication and command may be failed.
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;

                case SubAction.CheckPLCIDState:
                    // The project ID and the PLC lock give four cases. ID set and lock 1 sends the
                    // ID with 4277. ID empty and lock not 1 moves on. ID set but lock not 1 gives
                    // 0202.0004. ID empty but lock 1 gives 0202.0005. The last two go to
                    // Sub_NoAction, so they are reported with ResultStatus.Success and carry their
                    // code in the message.
                    if (PPTDownloadOption.PrjPLCID != "" && SystemData.PLCIDLock == 1)
                    {
                        byte[] retData1;
                        // The ID is copied as ASCII into a zero-filled buffer of PLC_LABEL_LEN_AS
                        // bytes. A shorter ID is padded with zeros, and an ID longer than the
                        // buffer makes Array.Copy throw.
                        byte[] PLCID = new byte[PLC_LABEL_LEN_AS];
                        byte[] SHID = Encoding.ASCII.GetBytes(PPTDownloadOption.PrjPLCID);
                        Array.Copy(SHID, PLCID, SHID.Length);
                        if (this.asCommunication.Send4277Func(SlaveID, PLCID, out retData1))
                        {
                            CurrentSubAct = SubAction.CheckPLCState;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0005"; // Security level or code error.
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else if (PPTDownloadOption.PrjPLCID == "" && SystemData.PLCIDLock != 1)
                    {
                        CurrentSubAct = SubAction.CheckPLCState;
                    }
                    else if (PPTDownloadOption.PrjPLCID != "")
                    {
                        DownloadLastErrorMsg = "0202.0004"; // PLC is locked. Please unlock PLC.
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0202.0005"; // Project ID is not match. Can't unlck PLC ID.
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }

                    RunSubAction();
                    break;

                //10. Check PLC state
                case SubAction.CheckPLCState:
                    // A PLC that is already stopped needs no command, and HaveStopPLC stays false.
                    // A running PLC is stopped with 4224 only when SwitchToStop is set, and
                    // HaveStopPLC then records that this run issued the stop. A running PLC
                    // without SwitchToStop fails with 0200.0007.
                    if (SystemData.AH_PLC_State == ControllerState.Stop)
                    {
                        CurrentSubAct = SubAction.CheckPLCPassword;
                        PPTDownloadOption.HaveStopPLC = false;
                    }
                    else if ((SystemData.AH_PLC_State != ControllerState.Stop) && PPTDownloadOption.SwitchToStop == true)
                    {

                        byte[] retData2;
                        // The fixed six-byte payload sent with 4224.
                        byte[] cmdData = new byte[6];
                        cmdData[0] = 0x00;
                        cmdData[1] = 0x02;
                        cmdData[2] = 0x00;
                        cmdData[3] = 0x00;
                        cmdData[4] = 0x00;
                        cmdData[5] = 0x00;
                        if (this.asCommunication.Send4224Func(SlaveID, cmdData, out retData2))
                        {
                            CurrentSubAct = SubAction.CheckPLCPassword;
                            PPTDownloadOption.HaveStopPLC = true;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0007"; // Communication and command may be failed.
                            CurrentSubAct = SubAction.Failure;
                            PPTDownloadOption.HaveStopPLC = false;
                        }
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007"; // Communication and command may be failed.
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;

                //11. Check password.
                case SubAction.CheckPLCPassword:
                    // A password is sent only when PasswdLock equals 1 or PLC_LABEL_LEN_AS.
                    // Otherwise the step is skipped.
                    if (SystemData.PasswdLock == 1 || SystemData.PasswdLock == PLC_LABEL_LEN_AS)
                    {
                        byte[] retData3;
                        byte[] sendData2 = new byte[PLC_LABEL_LEN_AS];
                        Array.Clear(sendData2, 0, sendData2.Length);
                        // The ASCII password is placed at the start of a zero-cleared buffer of
                        // PLC_LABEL_LEN_AS bytes. Unused bytes stay zero, and a longer password
                        // makes Array.Copy throw.
                        byte[] PassWord = Encoding.ASCII.GetBytes(PPTDownloadOption.PrjPLCPWD);
                        Array.Copy(PassWord, 0, sendData2, 0, PassWord.Length);
                        if (this.asCommunication.Send4274Func(SlaveID, sendData2, out retData3))
                        {
                            CurrentSubAct = SubAction.GetDownloadCode;
                        }
                        else
                        {
                            // A failure reply with 0xC2 0x74 at indexes 1 and 2 is reported as
                            // 0200.0006. A null, short or other reply is reported as 0200.0007.
                            // The length test keeps the indexing in range.
                            if (retData3 != null && retData3.Length > 2 && retData3[1] == 0xc2 && retData3[2] == 0x74)
                            {
                                DownloadLastErrorMsg = "0200.0006"; // Security level or code error.
                            }
                            else
                            {
                                DownloadLastErrorMsg = "0200.0007"; // Communication and command may be failed.
                            }
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.GetDownloadCode;
                    }
                    RunSubAction();
                    break;

                //16. Get code-info.
                case SubAction.GetDownloadCode:
                    {
                        // Resets the chunk counters before asking the device for a download code.
                        DL_PositionPlanTable_StartPos = 0;
                        DL_PositionPlanTable_CodeSize = 0;
                        byte[] retData4;
                        byte[] cmdData = new byte[2];
                        cmdData[0] = 0x00;
                        cmdData[1] = 0x00;
                        if (this.asCommunication.Send4228Func(SlaveID, cmdData, out retData4))
                        {
                            // The reply's first five bytes are skipped. The next two bytes become
                            // DownLoadCode, which is echoed in every later 4212 command and in the
                            // closing 4228 command.
                            BinaryReader br = new BinaryReader(new MemoryStream(retData4));
                            br.ReadBytes(5);
                            DownLoadCode[0] = br.ReadByte();
                            DownLoadCode[1] = br.ReadByte();

                            // Caps the first chunk at AS_DL_MAX_SIZE. A table smaller than that is
                            // sent as a single chunk of its own size.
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
                            DownloadLastErrorMsg = "0200.0008"; // Code-info is not matching.
                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                        break;
                    }

                //17. Write data to position table
                case SubAction.Download_PositionData:
                    // Unlike most cases, this one neither changes CurrentSubAct nor calls
                    // RunSubAction. It passes control to WriteToPositionData.
                    WriteToPositionData();
                    break;

                //18. Check sum verification.
                case SubAction.Download_Send0003:
                    {
                        // Set up front so the success path and the later RunSubAction agree. The
                        // failure branch overwrites it.
                        CurrentSubAct = SubAction.Download_Send0002;
                        byte[] retData4;
                        // Payload layout: DownLoadCode, sub-command 00 03, then the four checksum
                        // bytes.
                        byte[] sendData4 = new byte[8];
                        sendData4[0] = DownLoadCode[0];
                        sendData4[1] = DownLoadCode[1];
                        sendData4[2] = 0x00;
                        sendData4[3] = 0x03;

                        // The bytes are taken in the order 2, 3, 0, 1. On a little-endian host,
                        // the checksum 0x11223344 gives 44 33 22 11 from BitConverter and is sent
                        // as 22 11 44 33: high word first, each word low byte first.
                        byte[] tempBuffer4 = BitConverter.GetBytes(PPTDownloadOption.PositionPlanTableByteCodeChkSum);
                        sendData4[4] = tempBuffer4[2];
                        sendData4[5] = tempBuffer4[3];
                        sendData4[6] = tempBuffer4[0];
                        sendData4[7] = tempBuffer4[1];

                        if (this.asCommunication.Send4212Func(SlaveID, sendData4, out retData4))
                        {
                            CurrentSubAct = SubAction.Download_Send0002;
                        }
                        else
                        {
                            // The reply pattern C2 12 81 04 at indexes 1 to 4 means a checksum
                            // mismatch (0200.0003). Any other failure is treated as a flash write
                            // error (0202.0003).
                            if (retData4 != null && retData4.Length > 4 && retData4[1] == 0xc2 && retData4[2] == 0x12 &&
                                retData4[3] == 0x81 && retData4[4] == 0x04)
                            {
                                DownloadLastErrorMsg = "0200.0003"; // Check Sum error.

                            }
                            else
                            {
                                DownloadLastErrorMsg = "0202.0003"; // position table write to flash error.
                            }
                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                        break;
                    }

                //19. Check length.
                case SubAction.Download_Send0002:
                    {
                        CurrentSubAct = SubAction.Download_Send0002;
                        byte[] retData5;
                        // Sub-command 00 02 asks how much of the table has been written to flash.
                        byte[] sendData = new byte[4];
                        sendData[0] = DownLoadCode[0];
                        sendData[1] = DownLoadCode[1];
                        sendData[2] = 0x00;
                        sendData[3] = 0x02;

                        if (this.asCommunication.Send4212Func(SlaveID, sendData, out retData5))
                        {
                            BinaryReader br = new BinaryReader(new MemoryStream(retData5));
                            br.ReadBytes(5);
                            // The 32-bit value after the five skipped bytes goes through
                            // ReverseBytes and is then doubled before it is compared with the byte
                            // size. For example, a reported 150 becomes 300.
                            PositionPlanTable_WriteToFlashLengthProgress = (int)CommProcUtil.ReverseBytes(br.ReadUInt32()) * 2;

                            InvokeSyncOnProgressEvent(
                                OnProgressPositionTableWriteToFlashEvent,
                                ProgressStatus.Running,
                                PositionPlanTable_WriteToFlashLengthProgress,
                                PPTDownloadOption.PositionPlanTableByteCodeSize);

                            // While progress is below the byte size, the step stays on
                            // Download_Send0002, and RunSubAction polls again. This code adds no
                            // delay between polls.
                            if (PositionPlanTable_WriteToFlashLengthProgress < PPTDownloadOption.PositionPlanTableByteCodeSize)
                            {
                                CurrentSubAct = SubAction.Download_Send0002;
                            }
                            else
                            {
                                byte[] retData2;
                                // Once the length is reached, 4228 is sent with 00 01 followed by
                                // DownLoadCode. GetDownloadCode sent 00 00 with no code. Success
                                // ends in Sub_NoAction with the completion code 0202.0007.
                                byte[] sendData2 = new byte[4];
                                sendData2[0] = 0x00;
                                sendData2[1] = 0x01;
                                sendData2[2] = DownLoadCode[0];
                                sendData2[3] = DownLoadCode[1];

                                if (this.asCommunication.Send4228Func(SlaveID, sendData2, out retData2))
                                {
                                    DownloadLastErrorMsg = "0202.0007"; // position table write to flash complete
                                    CurrentSubAct = SubAction.Sub_NoAction;
                                }
                                else
                                {
                                    DownloadLastErrorMsg = "0202.0003"; // position table write to flash error.
                                    CurrentSubAct = SubAction.Failure;
                                }
                            }
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0202.0003"; // position table write to flash error.
                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                        break;
                    }

                //finish
                case SubAction.Sub_NoAction:
                    // DownloadLastErrorMsg can be the completion code or one of the PLC ID codes
                    // from CheckPLCIDState. All of them reach the handler with
                    // ResultStatus.Success.
                    InvokeAsyncOnFinishEvent(OnFinishDownloadPositionTableEvent, DownloadLastErrorMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;

                //Failure
                case SubAction.Failure:
                    {
                        // Before reporting failure, sends the same 00 01 plus DownLoadCode 4228
                        // command as the success path and ignores its result. If the failure came
                        // before GetDownloadCode, DownLoadCode still holds what it held before
                        // this run.
                        byte[] retData2;
                        byte[] sendData2 = new byte[4];
                        sendData2[0] = 0x00;
                        sendData2[1] = 0x01;
                        sendData2[2] = DownLoadCode[0];
                        sendData2[3] = DownLoadCode[1];

                        this.asCommunication.Send4228Func(SlaveID, sendData2, out retData2);
                        InvokeAsyncOnFinishEvent(OnFinishDownloadPositionTableEvent, DownloadLastErrorMsg, ResultStatus.Failure);
                        CheckMainAction();
                    }
                    break;

                // An unhandled sub-action goes straight back to the main-action dispatcher.
                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion

        #region DispatchUploadPositionPlanTable
        /// <summary>
        /// Upload order: Sub_Initial, CheckPLCIDState, Positioning_AckUploadPSW,
        /// Positioning_DecideSize, CheckPLCPassword, Positioning_GetData, then Sub_NoAction or
        /// Failure. PPTUploadResult gathers the table bytes and the final message for the finish
        /// event.
        /// </summary>
        private void dispatch_UploadPositionPlanTableProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        CurrentSubAct = SubAction.CheckPLCIDState;
                        UploadLastErrorMsg = "";
                        // Clears the previous upload result, so a failure reports only data from
                        // this run.
                        PPTUploadResult.ClearAll();
                        SystemData.InitialDeviceInfo();
                        byte[] retData;
                        if (this.asCommunication.Send4229Func(SlaveID, out retData))
                        {
                            SystemData.Unpack4229(retData);
                            CurrentSubAct = SubAction.CheckPLCIDState;
                        }
                        else
                        {
                            UploadLastErrorMsg = "0200.0007"; // Communication and command may be failed.
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        break;
                    }

                //2. Check PLC ID state
                case SubAction.CheckPLCIDState:
                    // Only a locked PLC matters here. A locked PLC needs the project ID, sent with
                    // 4277, and fails with 0200.0005 when the ID is empty. An unlocked PLC
                    // continues whether or not an ID is set, which differs from the download path.
                    if (SystemData.PLCIDLock == 1 && PPTUploadOption.PrjPLCID != "")
                    {
                        byte[] retData;
                        byte[] PLCID = new byte[PLC_LABEL_LEN_AS];
                        byte[] SHID = Encoding.ASCII.GetBytes(PPTUploadOption.PrjPLCID);
                        Array.Copy(SHID, PLCID, SHID.Length);
                        if (this.asCommunication.Send4277Func(SlaveID, PLCID, out retData))
                        {
                            CurrentSubAct = SubAction.Positioning_AckUploadPSW;
                        }
                        else
                        {
                            UploadLastErrorMsg = "0200.0005"; // Security level or code error.
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else if (SystemData.PLCIDLock == 1 && PPTUploadOption.PrjPLCID == "")
                    {
                        UploadLastErrorMsg = "0200.0005"; // Security level or code error.
                        CurrentSubAct = SubAction.Failure;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Positioning_AckUploadPSW;
                    }
                    RunSubAction();
                    break;

                //3. Check PSW
                case SubAction.Positioning_AckUploadPSW:
                    {
                        byte[] retData;
                        byte[] sendData = new byte[8];
                        Array.Clear(sendData, 0, sendData.Length);
                        // Queries the table password state with eight zero bytes. Reply bytes 7
                        // and 8 equal to 00 01 mean a table password must be sent; any other value
                        // moves straight to sizing.
                        if (this.asCommunication.Send4278Func(SlaveID, sendData, out retData))
                        {
                            // Overwritten in both inner branches below.
                            CurrentSubAct = SubAction.CheckPLCIDState;
                            if (retData[7] == 0x00 && retData[8] == 0x01)
                            {
                                byte[] retData2;
                                // The 18-byte payload is 00 01 followed by the ASCII table
                                // password at offset 2. That leaves room for 16 bytes, and a
                                // longer password makes Array.Copy throw.
                                byte[] sendData2 = new byte[18];
                                Array.Clear(sendData2, 0, sendData2.Length);
                                sendData2[0] = 0x00;
                                sendData2[1] = 0x01;
                                byte[] genPassWord = Encoding.ASCII.GetBytes(PPTUploadOption.PositionPlanTablePWD);
                                Array.Copy(genPassWord, 0, sendData2, 2, genPassWord.Length);
                                if (this.asCommunication.Send4278Func(SlaveID, sendData2, out retData2))
                                {
                                    CurrentSubAct = SubAction.Positioning_DecideSize;
                                }
                                else
                                {
                                    UploadLastErrorMsg = "0200.0022"; // PositionPlanTable password is incorrect.
                                    CurrentSubAct = SubAction.Failure;
                                }
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Positioning_DecideSize;
                            }
                        }
                        else
                        {
                            UploadLastErrorMsg = "0200.0007"; // Communication and command may be failed.
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        break;
                    }

                //4. Check size
                case SubAction.Positioning_DecideSize:
                    {
                        // The first read fetches only the 84-byte header from address 0, to learn
                        // the table's full length.
                        UL_PositionPlanTable_StartPos = 0;
                        UL_PositionPlanTable_CodeSize = 84;
                        byte[] retData;
                        byte[] sendData = new byte[8];
                        Array.Clear(sendData, 0, sendData.Length);
                        // Request layout: 05 00, the start address as four big-endian bytes, then
                        // the length as two big-endian bytes. On a little-endian host, 84 (0x0054)
                        // is sent as 00 54.
                        sendData[0] = 0x05; sendData[1] = 0x00;
                        byte[] temp = BitConverter.GetBytes(UL_PositionPlanTable_StartPos);
                        sendData[2] = temp[3];
                        sendData[3] = temp[2];
                        sendData[4] = temp[1];
                        sendData[5] = temp[0];
                        temp = BitConverter.GetBytes(UL_PositionPlanTable_CodeSize);
                        sendData[6] = temp[1];
                        sendData[7] = temp[0];

                        // When this call fails, a communication error is set and the upload
                        // moves to Failure.
                        if (this.asCommunication.Send4211Func(SlaveID, sendData, out retData))
                        {
                            byte[] tempData = new byte[UL_PositionPlanTable_CodeSize];
                            // Table bytes start at offset 9 of the reply.
                            Array.Copy(retData, 9, tempData, 0, tempData.Length);

                            // Bytes 80 to 83 hold the stored checksum, reversed here so that a
                            // big-endian value reads correctly on a little-endian host.
                            uint senddataSum = BitConverter.ToUInt32(new byte[]{ tempData[83],
                                                                         tempData[82],
                                                                         tempData[81],
                                                                         tempData[80] }, 0);
                            uint tempCheckSum = 0;
                            for (int i = 0; i < tempData.Length - 4; i++)
                            {
                                tempCheckSum += tempData[i];
                            }
                            // The expected checksum is the two's complement of the sum of bytes 0
                            // to 79, so the sum plus the checksum is 0 modulo 2^32. For example,
                            // bytes that sum to 0x100 expect 0xFFFFFF00.
                            tempCheckSum = ~tempCheckSum + 1;

                            if (tempCheckSum != senddataSum)
                            {
                                UploadLastErrorMsg = "0200.0003"; // Check Sum error.
                                CurrentSubAct = SubAction.Failure;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.CheckPLCPassword;
                                // The record count at F_EXEC_DL_HEADER is byte-swapped, read as a
                                // signed short, and given 52 bytes per record after the 84-byte
                                // header. A count of 3 gives 3 * 52 + 84 = 240 bytes.
                                int pathByteLength = ((short)CommProcUtil.ReverseBytes(BitConverter.ToUInt16(tempData, F_EXEC_DL_HEADER))) * 52 + 84;
                                PPTUploadResult.ResizeUploadByteCode(pathByteLength);

                                // The verified header fills the start of the result buffer.
                                // StartPos then moves to 84 for the next read.
                                Array.Copy(retData, 9, PPTUploadResult.UploadByteCode, UL_PositionPlanTable_StartPos, UL_PositionPlanTable_CodeSize);
                                UL_PositionPlanTable_StartPos = UL_PositionPlanTable_CodeSize;

                                // The next chunk is the smaller of the remaining bytes and
                                // AS_DL_MAX_SIZE. A record count of 0 leaves 84 - 84 = 0, which
                                // CheckPLCPassword treats as an empty table.
                                if ((PPTUploadResult.UploadByteCode.Length - UL_PositionPlanTable_StartPos) >= AS_DL_MAX_SIZE)
                                {
                                    UL_PositionPlanTable_CodeSize = AS_DL_MAX_SIZE;
                                }
                                else
                                {
                                    UL_PositionPlanTable_CodeSize = PPTUploadResult.UploadByteCode.Length - UL_PositionPlanTable_StartPos;
                                }
                            }
                        }
                        else
                        {
                            UploadLastErrorMsg = "0200.0007"; // Communication and command may be failed.
                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                        break;
                    }

                //14. Check password.
                case SubAction.CheckPLCPassword:
                    // Same password rule, buffer layout and error codes as the download's
                    // CheckPLCPassword.
                    if (SystemData.PasswdLock == 1 || SystemData.PasswdLock == PLC_LABEL_LEN_AS)
                    {
                        byte[] retData;
                        byte[] sendData2 = new byte[PLC_LABEL_LEN_AS];
                        Array.Clear(sendData2, 0, sendData2.Length);
                        byte[] PassWord2 = Encoding.ASCII.GetBytes(PPTUploadOption.PrjPLCPWD);
                        Array.Copy(PassWord2, 0, sendData2, 0, PassWord2.Length);
                        if (this.asCommunication.Send4274Func(SlaveID, sendData2, out retData))
                        {
                            // With nothing left after the header, the upload ends as Success with
                            // 0202.0009, and progress is reported as complete (84 of 84).
                            if (UL_PositionPlanTable_CodeSize == 0)
                            {
                                UploadLastErrorMsg = "0202.0009"; // No position table data.
                                CurrentSubAct = SubAction.Sub_NoAction;

                                InvokeSyncOnProgressEvent(OnProgressPositionTableUploadEvent,
                                                            ProgressStatus.Running,
                                                            PPTUploadResult.UploadByteCode.Length,
                                                            PPTUploadResult.UploadByteCode.Length);

                            }
                            else
                            {
                                CurrentSubAct = SubAction.Positioning_GetData;
                            }
                        }
                        else
                        {
                            if (retData != null && retData.Length > 2 && retData[1] == 0xc2 && retData[2] == 0x74)
                            {
                                UploadLastErrorMsg = "0200.0006"; // Security level or code error.
                            }
                            else
                            {
                                UploadLastErrorMsg = "0200.0007"; // Communication and command may be failed.
                            }
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        // Same empty-table handling for a PLC without a password lock.
                        if (UL_PositionPlanTable_CodeSize == 0)
                        {
                            UploadLastErrorMsg = "0202.0009"; // No position table data.
                            CurrentSubAct = SubAction.Sub_NoAction;
                            InvokeSyncOnProgressEvent(OnProgressPositionTableUploadEvent,
                                                       ProgressStatus.Running,
                                                       PPTUploadResult.UploadByteCode.Length,
                                                       PPTUploadResult.UploadByteCode.Length);
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Positioning_GetData;
                        }
                    }
                    RunSubAction();
                    break;

                //15. Get position data
                case SubAction.Positioning_GetData:
                    // As in the download, this case leaves CurrentSubAct and RunSubAction to
                    // ReadFromPositionData.
                    ReadFromPositionData();
                    break;

                //finish
                case SubAction.Sub_NoAction:
                    // The message is copied into the result before the event, because the handler
                    // receives only PPTUploadResult.
                    PPTUploadResult.UploadLastErrorMsg = UploadLastErrorMsg;
                    InvokeAsyncOnFinishEvent(OnFinishUploadPositionTableEvent, PPTUploadResult, ResultStatus.Success);
                    CheckMainAction();
                    break;

                //Failure
                case SubAction.Failure:
                    // On failure, the handler still gets whatever bytes PPTUploadResult holds at
                    // this point, along with the error code.
                    PPTUploadResult.UploadLastErrorMsg = UploadLastErrorMsg;
                    InvokeAsyncOnFinishEvent(OnFinishUploadPositionTableEvent, PPTUploadResult, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                // An unhandled sub-action returns control to the main-action dispatcher.
                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion
    }
}
