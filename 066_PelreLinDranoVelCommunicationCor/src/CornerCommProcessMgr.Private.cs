using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System.Timers;
using System.IO.Ports;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        /// <summary>
        /// the method of writing project to PLC
        /// </summary>
        /// <param name="isExeCode"></param>
        private void WriteToPLC(bool isExeCode)
        {
            byte[] vRecvData;
            int totalSize = 0;

            // The request is a 10-byte header followed by the chunk. Bytes 0–1 hold DownLoadCode,
            // bytes 2–3 select the data kind, bytes 4–7 hold the start offset, bytes 8–9 hold the
            // chunk length, and the payload starts at byte 10, so the buffer needs DLCodeSize + 10
            // bytes.
            byte[] sbuffer = new byte[DLCodeSize + 10];
            Array.Clear(sbuffer, 0, sbuffer.Length);
            sbuffer[0] = DownLoadCode[0];
            sbuffer[1] = DownLoadCode[1];
            sbuffer[2] = 0;
            // Byte 3 is 0 for executable byte code and 1 for source code. totalSize is taken from
            // the matching size field and decides when the transfer is finished.
            if (isExeCode)
            {
                sbuffer[3] = 0;
                totalSize = ProjectDownloadOption.PrjByteCodeSize;
            }
            else
            {
                sbuffer[3] = 1;
                totalSize = ProjectDownloadOption.PrjSourceCodeSize;
            }

            // BitConverter yields bytes in host order, so on a little-endian host value[3] is the
            // most significant byte. For example, DLStartPos 0x00001234 is written into bytes 4–7
            // as 00 00 12 34.
            byte[] value = BitConverter.GetBytes(DLStartPos);

            sbuffer[4] = value[3];
            sbuffer[5] = value[2];
            sbuffer[6] = value[1];
            sbuffer[7] = value[0];

            // Only the low two bytes of DLCodeSize are sent, high byte first. A chunk length of
            // 0x0200 becomes 02 00.
            value = BitConverter.GetBytes(DLCodeSize);
            sbuffer[8] = value[1];
            sbuffer[9] = value[0];

            // An empty project size sends the sequence to Failure before any send, and the early
            // return skips the chunk bookkeeping below.
            if (totalSize == 0)
            {
                CurrentSubAct = SubAction.Failure;
                RunSubAction();
                return;
            }

            if (isExeCode)
            {
                // When an initial table is supported and present, its bytes 30 and 31 are copied
                // into bytes 26 and 27 of the byte code. This runs on every chunk before the copy,
                // so whichever chunk covers those offsets carries the patched values.
                if (ProjectDownloadOption.IsSupportInitialTable && ProjectDownloadOption.InitialTableData != null)
                {
                    ProjectDownloadOption.PrjByteCode[26] = ProjectDownloadOption.InitialTableData[30];
                    ProjectDownloadOption.PrjByteCode[27] = ProjectDownloadOption.InitialTableData[31];
                }

                // DLStartPos + DLCodeSize must stay within the source array, or Array.Copy throws.
                Array.Copy(ProjectDownloadOption.PrjByteCode, DLStartPos, sbuffer, 10, DLCodeSize);
            }
            else
            {
                Array.Copy(ProjectDownloadOption.PrjSourceCode, DLStartPos, sbuffer, 10, DLCodeSize);
            }

            // There is one send per call. On success the offset advances and the next sub-action
            // is chosen; on failure an error code is stored and the sequence moves on without
            // retrying here.
            if (asCommunication.Send4212Func(SlaveID, sbuffer, out vRecvData))
            {
                DLStartPos += DLCodeSize;
                if (isExeCode)
                {
                    InvokeSyncOnProgressEvent(OnProgressProgramByteCodeWriteToMemEvent, ProgressStatus.Running, DLStartPos, ProjectDownloadOption.PrjByteCodeSize);

                    // The transfer is finished when the offset reaches totalSize exactly.
                    // Otherwise the same sub-action is queued again with the smaller of the
                    // remainder and AS_DL_MAX_SIZE. For example, totalSize 1000 after a first
                    // chunk of 400 leaves 600, so the next chunk is 600 unless AS_DL_MAX_SIZE is
                    // smaller.
                    if (totalSize - DLStartPos == 0)
                    {
                        // After the last byte-code chunk the sequence continues with
                        // Download_Send0005, while byte code that still has data left repeats
                        // Download_MachineCode.
                        CurrentSubAct = SubAction.Download_Send0005;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Download_MachineCode;
                        if (totalSize - DLStartPos >= AS_DL_MAX_SIZE)
                        {
                            DLCodeSize = AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            DLCodeSize = totalSize - DLStartPos;
                        }
                    }
                }
                else
                {
                    // Progress reports the bytes sent so far against the full source code size.
                    InvokeSyncOnProgressEvent(OnProgressProgramSourceCodeWriteToMemEvent, ProgressStatus.Running, DLStartPos, ProjectDownloadOption.PrjSourceCodeSize);

                    if (totalSize - DLStartPos == 0)
                    {
                        // Source code has its own follow-up state, Download_Send0003_SC, and
                        // repeats Download_SourceCode while data remains.
                        CurrentSubAct = SubAction.Download_Send0003_SC;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Download_SourceCode;
                        if (totalSize - DLStartPos >= AS_DL_MAX_SIZE)
                        {
                            DLCodeSize = AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            DLCodeSize = totalSize - DLStartPos;
                        }
                    }
                }
            }
            else
            {
                // A failed send here leads to ReleaseAccessCode rather than Failure, and
                // DownloadLastErrorMsg keeps the code for later reporting.
                DownloadLastErrorMsg = "0200.0007";
                CurrentSubAct = SubAction.ReleaseAccessCode;
            }

            sbuffer = null;
            vRecvData = null;
            // Every path ends by handing control back to RunSubAction with the state chosen above.
            // The loop over chunks happens through these repeated calls, not inside this method.
            RunSubAction();
        }

        /// <summary>
        /// the method to update initial table
        /// </summary>
        /// <param name="initialTable"></param>
        private void WriteInitialTableToPLC(byte[] initialTable)
        {
            // The total length is the whole table passed in. DLStartPos and DLCodeSize are the
            // same fields the program download uses, so they must describe this table's first
            // chunk before the first call.
            int totalSize = initialTable.Count();
            byte[] sbuffer = new byte[DLCodeSize + 10];
            sbuffer[0] = DownLoadCode[0];
            sbuffer[1] = DownLoadCode[1];
            // The header matches the program download except that bytes 2–3 are 0x06 0x04.
            sbuffer[2] = 0x06;
            sbuffer[3] = 0x04; //0x06 0x04
            byte[] value = BitConverter.GetBytes(DLStartPos);

            sbuffer[4] = value[3];
            sbuffer[5] = value[2];
            sbuffer[6] = value[1];
            sbuffer[7] = value[0];

            value = BitConverter.GetBytes(DLCodeSize);
            sbuffer[8] = value[1];
            sbuffer[9] = value[0];

            Array.Copy(initialTable, DLStartPos, sbuffer, 10, DLCodeSize);

            byte[] vRecvData;
            if (asCommunication.Send4212Func(SlaveID, sbuffer, out vRecvData))
            {
                DLStartPos += DLCodeSize;
                InvokeSyncOnProgressEvent(OnProgressInitialTableWriteToMemEvent, ProgressStatus.Running, DLStartPos, totalSize);

                // The last chunk leads to Download_Send0003. Otherwise Download_InitialTable is
                // queued again with the next length capped at AS_DL_MAX_SIZE.
                if (totalSize - DLStartPos == 0)
                {
                    CurrentSubAct = SubAction.Download_Send0003;
                }
                else
                {
                    CurrentSubAct = SubAction.Download_InitialTable;
                    if (totalSize - DLStartPos >= AS_DL_MAX_SIZE)
                    {
                        DLCodeSize = AS_DL_MAX_SIZE;
                    }
                    else
                    {
                        DLCodeSize = totalSize - DLStartPos;
                    }
                }
            }
            else
            {
                // As in the program download, a failed send moves to ReleaseAccessCode.
                DownloadLastErrorMsg = "0200.0007";
                CurrentSubAct = SubAction.ReleaseAccessCode;
            }

            sbuffer = null;
            vRecvData = null;
            RunSubAction();
        }

        /// <summary>
        /// read the byte code or source code form PLC
        /// </summary>
        /// <param name="isExeCode"></param>
        private void ReadFromPLC(bool isExeCode)
        {
            byte[] vRecvData;

            // The upload request is 8 bytes. Byte 0 is 0, byte 1 selects byte code (0) or source
            // code (1), bytes 2–5 hold the start offset and bytes 6–7 the requested length, in the
            // same byte order as the download header.
            byte[] sbuffer = new byte[8];
            sbuffer[0] = 0x00;
            if (isExeCode)
            {
                sbuffer[1] = 0x00;
            }
            else
            {
                sbuffer[1] = 0x01;
            }

            byte[] value = BitConverter.GetBytes(ULStartPos);

            sbuffer[2] = value[3];
            sbuffer[3] = value[2];
            sbuffer[4] = value[1];
            sbuffer[5] = value[0];

            value = BitConverter.GetBytes(ULCodeSize);
            sbuffer[6] = value[1];
            sbuffer[7] = value[0];


            // The send result is not used. Success is judged only from the reply, which must be
            // non-null and carry 0x42 0x11 at offsets 1 and 2.
            asCommunication.Send4211Func(SlaveID, sbuffer, out vRecvData);
            sbuffer = null;

            if (vRecvData != null
                && vRecvData[1] == 0x42
                && vRecvData[2] == 0x11)
            {
                // The payload length comes from reply offsets 7–8 through ReverseBytes, and the
                // payload starts at offset 9. That length decides how many bytes are copied, while
                // ULStartPos advances by ULCodeSize.
                Int16 Tmp_DataLen = (Int16)CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(vRecvData, 7));
                if (isExeCode)
                {
                    Array.Copy(vRecvData, 9, ProjectUploadResult.UploadByteCode, ULStartPos, Tmp_DataLen);
                    ULStartPos += ULCodeSize;
                    // Progress is measured against the upload buffer length, while completion
                    // below is tested against UploadExecCodeSize.
                    InvokeSyncOnProgressEvent(OnProgressUploadProgramByteCodeEvent, ProgressStatus.Running, ULStartPos, ProjectUploadResult.UploadByteCode.Length);

                    // After the last byte-code chunk the sequence moves to PrepareUploadSC.
                    // Otherwise GetByteCode is queued again with the next length capped at
                    // AS_DL_MAX_SIZE.
                    if ((UploadExecCodeSize - ULStartPos) == 0)
                    {
                        CurrentSubAct = SubAction.PrepareUploadSC;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.GetByteCode;
                        if ((UploadExecCodeSize - ULStartPos) >= AS_DL_MAX_SIZE)
                        {
                            ULCodeSize = AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            ULCodeSize = UploadExecCodeSize - ULStartPos;
                        }
                    }
                }
                else
                {
                    Array.Copy(vRecvData, 9, ProjectUploadResult.UploadSourceCode, ULStartPos, Tmp_DataLen);
                    ULStartPos += ULCodeSize;
                    InvokeSyncOnProgressEvent(OnProgressUploadProgramSourceCodeEvent, ProgressStatus.Running, ULStartPos, ProjectUploadResult.UploadSourceCode.Length);

                    if ((UploadSourceCodeSize - ULStartPos) == 0)
                    {
                        // When source code is complete, the sequence moves to ASK_PLC_LABEL
                        // instead.
                        CurrentSubAct = SubAction.ASK_PLC_LABEL;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.GetSourceCode;
                        if ((UploadSourceCodeSize - ULStartPos) >= AS_DL_MAX_SIZE)
                        {
                            ULCodeSize = AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            ULCodeSize = UploadSourceCodeSize - ULStartPos;
                        }
                    }
                }
            }
            else
            {
                // A missing or mismatched reply stores the code in UploadLastErrorMsg and ends in
                // Failure.
                UploadLastErrorMsg = "0200.0007";
                CurrentSubAct = SubAction.Failure;
            }
            vRecvData = null;
            RunSubAction();
        }


        /// <summary>
        /// the method to call download position plan table to PLC(sub Command 0x05)
        /// </summary>
        private void WriteToPositionData()
        {
            byte[] vRecvData;

            // Uses its own offset and length pair, DL_PositionPlanTable_StartPos and
            // DL_PositionPlanTable_CodeSize, with header bytes 2–3 set to 0x05 0x00.
            byte[] sbuffer = new byte[DL_PositionPlanTable_CodeSize + 10];
            Array.Clear(sbuffer, 0, sbuffer.Length);
            sbuffer[0] = DownLoadCode[0];
            sbuffer[1] = DownLoadCode[1];
            sbuffer[2] = 0x05;
            sbuffer[3] = 0x00;

            byte[] value = BitConverter.GetBytes(DL_PositionPlanTable_StartPos);

            sbuffer[4] = value[3];
            sbuffer[5] = value[2];
            sbuffer[6] = value[1];
            sbuffer[7] = value[0];

            value = BitConverter.GetBytes(DL_PositionPlanTable_CodeSize);
            sbuffer[8] = value[1];
            sbuffer[9] = value[0];

            // An empty table records a readable message and fails before any send.
            if (PPTDownloadOption.PositionPlanTableByteCodeSize == 0)
            {
                DownloadLastErrorMsg = "There has no position plan table data";
                CurrentSubAct = SubAction.Failure;
                RunSubAction();
                return;
            }

            Array.Copy(PPTDownloadOption.PositionPlanTableByteCode, DL_PositionPlanTable_StartPos, sbuffer, 10, DL_PositionPlanTable_CodeSize);

            if (asCommunication.Send4212Func(SlaveID, sbuffer, out vRecvData))
            {
                DL_PositionPlanTable_StartPos += DL_PositionPlanTable_CodeSize;
                // Completion is tested against PositionPlanTableByteCode.Length. The last chunk
                // leads to Download_Send0003; otherwise Download_PositionData repeats with the
                // next length capped at AS_DL_MAX_SIZE.
                if (PPTDownloadOption.PositionPlanTableByteCode.Length - DL_PositionPlanTable_StartPos == 0)
                {
                    CurrentSubAct = SubAction.Download_Send0003;
                }
                else
                {
                    CurrentSubAct = SubAction.Download_PositionData;
                    if (PPTDownloadOption.PositionPlanTableByteCode.Length - DL_PositionPlanTable_StartPos >= AS_DL_MAX_SIZE)
                    {
                        DL_PositionPlanTable_CodeSize = AS_DL_MAX_SIZE;
                    }
                    else
                    {
                        DL_PositionPlanTable_CodeSize = PPTDownloadOption.PositionPlanTableByteCode.Length - DL_PositionPlanTable_StartPos;
                    }
                }
            }
            else
            {
                // A send failure here ends in Failure, not ReleaseAccessCode.
                DownloadLastErrorMsg = "0200.0007";
                CurrentSubAct = SubAction.Failure;
            }

            RunSubAction();
        }

        /// <summary>
        /// the method to call read position plan table to PLC(sub Command 0x05)
        /// </summary>
        private void ReadFromPositionData()
        {
            byte[] vRecvData;
            // The request is 8 bytes. Bytes 0–1 are 0x05 0x00, followed by the start offset and
            // length in the same layout as the program upload.
            byte[] sbuffer = new byte[8];
            Array.Clear(sbuffer, 0, sbuffer.Length);
            sbuffer[0] = 0x05;
            sbuffer[1] = 0x00;
            byte[] value = BitConverter.GetBytes(UL_PositionPlanTable_StartPos);

            sbuffer[2] = value[3];
            sbuffer[3] = value[2];
            sbuffer[4] = value[1];
            sbuffer[5] = value[0];

            value = BitConverter.GetBytes(UL_PositionPlanTable_CodeSize);
            sbuffer[6] = value[1];
            sbuffer[7] = value[0];

            // Here the send result alone decides success. The reply header is not compared before
            // the length at offsets 7–8 and the payload from offset 9 are read.
            if (asCommunication.Send4211Func(SlaveID, sbuffer, out vRecvData))
            {
                Int16 Tmp_DataLen = (Int16)CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(vRecvData, 7));
                Array.Copy(vRecvData, 9, PPTUploadResult.UploadByteCode, UL_PositionPlanTable_StartPos, Tmp_DataLen);
                // Progress is raised before the offset advances, so it reports the position at
                // which this chunk started.
                InvokeSyncOnProgressEvent(OnProgressPositionTableUploadEvent, ProgressStatus.Running, UL_PositionPlanTable_StartPos, PPTUploadResult.UploadByteCode.Length);
                UL_PositionPlanTable_StartPos += UL_PositionPlanTable_CodeSize;

                // Once the whole buffer is filled, the sequence ends with Sub_NoAction and a
                // completion code in UploadLastErrorMsg. Otherwise Positioning_GetData repeats
                // with the next length capped at AS_DL_MAX_SIZE.
                if (PPTUploadResult.UploadByteCode.Length - UL_PositionPlanTable_StartPos == 0)
                {
                    UploadLastErrorMsg = "0202.0009";
                    CurrentSubAct = SubAction.Sub_NoAction;
                }
                else
                {
                    if (PPTUploadResult.UploadByteCode.Length - UL_PositionPlanTable_StartPos >= AS_DL_MAX_SIZE)
                    {
                        UL_PositionPlanTable_CodeSize = AS_DL_MAX_SIZE;
                    }
                    else
                    {
                        UL_PositionPlanTable_CodeSize = PPTUploadResult.UploadByteCode.Length - UL_PositionPlanTable_StartPos;
                    }

                    CurrentSubAct = SubAction.Positioning_GetData;
                }
            }
            else
            {
                // A failure in this upload is recorded in DownloadLastErrorMsg.
                DownloadLastErrorMsg = "0200.0007";
                CurrentSubAct = SubAction.Failure;
            }

            RunSubAction();
        }

        /// <summary>
        /// the method of writing EIPTAG to PLC
        /// </summary>
        private void WriteToEIPTagData()
        {
            byte[] vRecvData;
            int totalSize = 0;

            byte[] sbuffer = new byte[DLCodeSize + 10];
            Array.Clear(sbuffer, 0, sbuffer.Length);
            sbuffer[0] = DownLoadCode[0];
            sbuffer[1] = DownLoadCode[1];
            sbuffer[2] = 0;
            // The header matches the program download with bytes 2–3 set to 0 and 6. It shares
            // DLStartPos and DLCodeSize, and the data comes from ProjectEIPDownloadOption.
            sbuffer[3] = 6;//0x06

            byte[] value = BitConverter.GetBytes(DLStartPos);

            sbuffer[4] = value[3];
            sbuffer[5] = value[2];
            sbuffer[6] = value[1];
            sbuffer[7] = value[0];

            value = BitConverter.GetBytes(DLCodeSize);
            sbuffer[8] = value[1];
            sbuffer[9] = value[0];

            totalSize = ProjectEIPDownloadOption.PrjByteCodeSize;

            // An empty tag image fails before any send, and no error code is set here.
            if (totalSize == 0)
            {
                CurrentSubAct = SubAction.Failure;
                RunSubAction();
                return;
            }

            Array.Copy(ProjectEIPDownloadOption.PrjByteCode, DLStartPos, sbuffer, 10, DLCodeSize);
            

            if (asCommunication.Send4212Func(SlaveID, sbuffer, out vRecvData))
            {
                DLStartPos += DLCodeSize;
                // The last chunk leads to Download_Send0003. While data remains it queues
                // Download_MachineCode, the same state the byte-code download repeats with.
                if (totalSize - DLStartPos == 0)
                {
                    CurrentSubAct = SubAction.Download_Send0003;
                }
                else
                {
                    CurrentSubAct = SubAction.Download_MachineCode;
                    if (totalSize - DLStartPos >= AS_DL_MAX_SIZE)
                    {
                        DLCodeSize = AS_DL_MAX_SIZE;
                    }
                    else
                    {
                        DLCodeSize = totalSize - DLStartPos;
                    }
                }
            }
            else
            {
                DownloadLastErrorMsg = "0200.0007";
                CurrentSubAct = SubAction.Failure;
            }

            sbuffer = null;
            vRecvData = null;
            RunSubAction();
        }


        /// <summary>
        /// the method to convert the version from string to uint type
        /// </summary>
        /// <param name="sVersion"></param>
        /// <returns></returns>
        private uint Version2int(string sVersion)
        {
            // Removes every dot and parses the remaining digits as decimal, so "1.02.10" becomes
            // 10210. Any other non-digit character left over makes Convert.ToUInt32 throw a
            // FormatException.
            sVersion = sVersion.Replace(".", "");
            return Convert.ToUInt32(sVersion, 10);
        }

        private void SendChangeToPLC(bool isInsert)
        {
            byte[] vRecvData;

            // The request has a 12-byte header: DownLoadCode, then 0, then a change type in byte 3
            // (0x02 when inserting, 0x03 otherwise), StartAddr in bytes 4–7 and a word count in
            // bytes 8–11. It is followed by OLE_CodeSize bytes of OnlineEditChangeCode taken from
            // OLE_StartPos.
            byte[] sbuffer = new byte[OLE_CodeSize + 12];
            Array.Clear(sbuffer, 0, sbuffer.Length);
            sbuffer[0] = DownLoadCode[0];
            sbuffer[1] = DownLoadCode[1];
            sbuffer[2] = 0;

            if (isInsert) //0x03 0x02
            {
                sbuffer[3] = 0x02;
            }
            else
            {
                sbuffer[3] = 0x03;
            }

            byte[] value = BitConverter.GetBytes(StartAddr);
            sbuffer[4] = value[3];
            sbuffer[5] = value[2];
            sbuffer[6] = value[1];
            sbuffer[7] = value[0];

            // The count is OLE_CodeSize / 2, the number of 2-byte words. For example, 40 bytes of
            // change code are sent as a count of 20, written as 00 00 00 14 on a little-endian
            // host.
            value = BitConverter.GetBytes(OLE_CodeSize / 2);
            sbuffer[8] = value[3];
            sbuffer[9] = value[2];
            sbuffer[10] = value[1];
            sbuffer[11] = value[0];

            Array.Copy(OnlineEditSendChangeOption.OnlineEditChangeCode, OLE_StartPos, sbuffer, 12, OLE_CodeSize);

            // Only a failure changes CurrentSubAct. On success the state set before this call
            // stays in place for RunSubAction, and no offset is advanced here.
            if (!asCommunication.Send4214Func(SlaveID, sbuffer, out vRecvData))
            {
                DownloadLastErrorMsg = "0200.0007";
                CurrentSubAct = SubAction.Failure;
            }

            vRecvData = null;
            sbuffer = null;
            RunSubAction();
        }

        /// <summary>
        /// file register write in, writes the file register values to the PLC
        /// </summary>
        private void FilerRegisterWriting()
        {
            int counter = 0;
            int i = 0;
            // Function 100, sub-function 1 and field 17 identify this write in the secondary
            // protocol, and the reply must echo them at offsets 1, 2 and 3.
            Byte Sufunc = 100;
            Byte SuSubfunc = 1;
            Byte Extfd = 17;


            // SendDataBuf is shared with the read path, and its first 210 bytes are cleared first.
            // Byte 0 is 0, bytes 1–2 hold the first register number high byte first, byte 3 holds
            // the register count, and two bytes per register follow.
            Array.Clear(SendDataBuf, 0, 210);
            SendDataBuf[i++] = 00;

            Byte[] value = BitConverter.GetBytes(WriteFileReg_SendPt);
            SendDataBuf[i++] = value[1];
            SendDataBuf[i++] = value[0];

            // A full batch of WriteFileReg_SendPtAddend registers is sent while it does not pass
            // WriteFileReg_EndPost; otherwise only the remainder is sent. For example, start 0,
            // batch 50 and end 119 send 0–49, then 50–99, then a final 20 covering 100–119.
            if ((WriteFileReg_SendPt + WriteFileReg_SendPtAddend - 1) <= WriteFileReg_EndPost)
            {
                value = BitConverter.GetBytes(WriteFileReg_SendPtAddend);
                // Only the low byte of the count goes into the request.
                SendDataBuf[i++] = value[0];

                Byte[] WrtData = new Byte[2];
                for (counter = WriteFileReg_SendPt; counter < (WriteFileReg_SendPt + WriteFileReg_SendPtAddend); counter++)
                {
                    // Each register takes two bytes from ValueBuf at index register * 2, so
                    // ValueBuf is indexed by absolute register number, not by position within the
                    // batch.
                    Array.Copy(WriteFileRegisterValue.ValueBuf, counter * 2, WrtData, 0, 2);
                    SendDataBuf[i++] = WrtData[0];
                    SendDataBuf[i++] = WrtData[1];
                }

                Byte[] vRecvData;
                secondProtocolLib.SecondTransfer(SlaveID, Sufunc, SuSubfunc, Extfd, SendDataBuf, i, out vRecvData);
                if ((vRecvData != null) && (vRecvData[1] == 100) && (vRecvData[2] == 1) && (vRecvData[3] == 17))
                {
                    // After a full batch the pointer advances. If it has passed the end, the write
                    // finishes with Sub_NoAction and the completion code; otherwise progress is
                    // reported and FileRegisterWrtIn repeats.
                    WriteFileReg_SendPt += WriteFileReg_SendPtAddend;
                    if (WriteFileReg_SendPt > WriteFileReg_EndPost)
                    {
                        DownloadLastErrorMsg = "0202.0010";
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else
                    {
                        // Progress counts registers done since FileRegister_StartPos out of the
                        // whole range. With range 0–119, after the first batch of 50 it reports 50
                        // of 120.
                        int WrtTotal = WriteFileRegisterValue.FileRegister_EndPos - WriteFileRegisterValue.FileRegister_StartPos + 1;
                        int WrtProc = WriteFileReg_SendPt - WriteFileRegisterValue.FileRegister_StartPos;
                        InvokeSyncOnProgressEvent(OnProgressWriteFileRegisterEvent, ProgressStatus.Running, WrtProc, WrtTotal);
                        CurrentSubAct = SubAction.FileRegisterWrtIn;
                    }
                }
                else
                {
                    //communcation fail
                    DownloadLastErrorMsg = "0200.0007";
                    // A failed or mismatched reply also ends with Sub_NoAction, told apart from
                    // success only by the code in DownloadLastErrorMsg.
                    CurrentSubAct = SubAction.Sub_NoAction;
                }
            }
            else
            {
                // This is the remainder count: with the pointer at 100 and the end at 119 it is
                // 119 - 100 + 1 = 20.
                int Num_To_Send = WriteFileReg_EndPost - WriteFileReg_SendPt + 1;
                value = BitConverter.GetBytes(Num_To_Send);
                SendDataBuf[i++] = value[0];

                Byte[] WrtData = new Byte[2];
                for (counter = WriteFileReg_SendPt; counter < (WriteFileReg_SendPt + Num_To_Send); counter++)
                {
                    Array.Copy(WriteFileRegisterValue.ValueBuf, counter * 2, WrtData, 0, 2);
                    SendDataBuf[i++] = WrtData[0];
                    SendDataBuf[i++] = WrtData[1];
                }

                Byte[] vRecvData;
                secondProtocolLib.SecondTransfer(SlaveID, Sufunc, SuSubfunc, Extfd, SendDataBuf, i, out vRecvData);

                if ((vRecvData != null) && (vRecvData[1] == 100) && (vRecvData[2] == 1) && (vRecvData[3] == 17))
                {
                    // A remainder batch always ends the write with Sub_NoAction, whether or not
                    // the reply matched.
                    WriteFileReg_SendPt = WriteFileReg_EndPost;
                    DownloadLastErrorMsg = "0202.0010";
                    CurrentSubAct = SubAction.Sub_NoAction;
                }
                else
                {
                    //communcation fail
                    DownloadLastErrorMsg = "0200.0007";
                    CurrentSubAct = SubAction.Sub_NoAction;
                }
            }

            RunSubAction();
        }

        /// <summary>
        /// file resgister read in, reads the file register values from the PLC
        /// </summary>
        private void FilerRegisterReading()
        {
            int i = 0;
            Byte txFunc = 100;
            Byte txSubfunc = 1;
            // The read uses the same request layout as the write, with field 24 and no register
            // values. The reply must echo 100, 1 and 24.
            Byte txExtfd = 24;
            Byte[] value;

            Array.Clear(SendDataBuf, 0, 210);
            SendDataBuf[i++] = 00;

            value = BitConverter.GetBytes(ReadFileReg_SendPt);
            SendDataBuf[i++] = value[1];
            SendDataBuf[i++] = value[0];

            if ((ReadFileReg_SendPt + ReadFileReg_SendPtAddend - 1) <= ReadFileReg_EndPost)
            {
                value = BitConverter.GetBytes(ReadFileReg_SendPtAddend);
                SendDataBuf[i++] = value[0];

                Byte[] vRecvData;
                secondProtocolLib.SecondTransfer(SlaveID, txFunc, txSubfunc, txExtfd, SendDataBuf, i, out vRecvData);

                if ((vRecvData != null) && (vRecvData[1] == 100) && (vRecvData[2] == 1) && (vRecvData[3] == 24))
                {
                    // Each register returns two bytes starting at reply offset 9. They are
                    // appended to ReadFileReg at ReadFileReg_ReceiveBytePos, which advances by the
                    // byte count so batches land back to back; a batch of 50 registers copies 100
                    // bytes.
                    int RetByte = ReadFileReg_SendPtAddend * 2;
                    Array.Copy(vRecvData, 9, ReadFileReg, ReadFileReg_ReceiveBytePos, RetByte);
                    ReadFileReg_ReceiveBytePos += RetByte;

                    ReadFileReg_SendPt += ReadFileReg_SendPtAddend;
                    if (ReadFileReg_SendPt > ReadFileReg_EndPost)
                    {
                        DownloadLastErrorMsg = "0202.0010";
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else
                    {
                        // Progress uses the _Original start and end, so it spans the whole
                        // requested range. With an original range of 10–59 and the pointer at 30,
                        // it reports 20 of 50.
                        int ReadTotal = ReadFileReg_EndPost_Original - ReadFileReg_SendPt_Original + 1;
                        int ReadProc = ReadFileReg_SendPt - ReadFileReg_SendPt_Original;

                        InvokeSyncOnProgressEvent(OnProgressReadFileRegisterEvent, ProgressStatus.Running, ReadProc, ReadTotal);
                        CurrentSubAct = SubAction.FileRegisterRdOut;
                    }
                }
                else
                {
                    //communcation fail
                    DownloadLastErrorMsg = "0200.0007";
                    CurrentSubAct = SubAction.Sub_NoAction;
                }
            }
            else
            {
                // The remainder is sized the same way as in the write: end minus pointer plus one.
                int Num_To_Send = ReadFileReg_EndPost - ReadFileReg_SendPt + 1;
                value = BitConverter.GetBytes(Num_To_Send);
                SendDataBuf[i++] = value[0];

                Byte[] vRecvData;
                secondProtocolLib.SecondTransfer(SlaveID, txFunc, txSubfunc, txExtfd, SendDataBuf, i, out vRecvData);

                if ((vRecvData != null) && (vRecvData[1] == 100) && (vRecvData[2] == 1) && (vRecvData[3] == 24))
                {
                    int RetByte = Num_To_Send * 2;
                    Array.Copy(vRecvData, 9, ReadFileReg, ReadFileReg_ReceiveBytePos, RetByte);
                    ReadFileReg_ReceiveBytePos += RetByte;

                    // The remainder read ends the operation with Sub_NoAction and leaves
                    // ReadFileReg_SendPt at the end register.
                    ReadFileReg_SendPt = ReadFileReg_EndPost;
                    DownloadLastErrorMsg = "0202.0010";
                    CurrentSubAct = SubAction.Sub_NoAction;
                }
                else
                {
                    //communcation fail
                    DownloadLastErrorMsg = "0200.0007";
                    CurrentSubAct = SubAction.Sub_NoAction;
                }
            }

            RunSubAction();
        }

        /// <summary>
        /// reset the flag that marks a triggered stop of continue run
        /// </summary>
        private void ResetFlagHasTriggeredStopContinueRun()
        {
            if (this.HasTriggeredStopContinueRun)
            {
                this.HasTriggeredStopContinueRun = false;
            }
        }

        #region IDispose Member

        /// <summary>
        /// Destructor
        /// </summary>
        ~CornerCommProcessMgr()
        {
            // The finalizer passes false, so StopCommThread is skipped, but the shared cleanup
            // below still runs.
            this.Dispose(false);
        }
        /// <summary>
        /// dispose this object
        /// </summary>
        public override void Dispose()
        {
            // Explicit disposal passes true, which also stops the communication thread.
            Dispose(true);
        }
        /// <summary>
        /// implement of IDisposable
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            //first,disable the commthread
            InitialCommThread();

            // StopCommThread runs only for explicit disposal, after InitialCommThread, and any
            // exception from it is swallowed so the cleanup below still runs.
            if (disposing)
            {
                //the comm thread should be closed when dispose,otherwize the comm thread will not stop.
                //make process of main form be hang.
                try
                {
                    StopCommThread();
                }
                catch (Exception)
                {
                    // Just ignore.
                }
            }

            // Each option and result object is disposed and its field set to null. The null checks
            // make a repeated Dispose skip objects already released.
            if (this.ProjectDownloadOption != null)
            {
                this.ProjectDownloadOption.Dispose();
                this.ProjectDownloadOption = null;
            }

            if (this.ProjectUploadOption != null)
            {
                // ProjectUploadOption is only dropped, not disposed, and PPTUploadOption below is
                // treated the same way.
                this.ProjectUploadOption = null;
            }

            if (this.ProjectUploadResult != null)
            {
                this.ProjectUploadResult.Dispose();
                this.ProjectUploadResult = null;
            }

            if (this.ProjectEIPDownloadOption != null)
            {
                this.ProjectEIPDownloadOption.Dispose();
                this.ProjectEIPDownloadOption = null;
            }

            if (this.PPTDownloadOption != null)
            {
                this.PPTDownloadOption.Dispose();
                this.PPTDownloadOption = null;
            }

            if (this.PPTUploadOption != null)
            {
                this.PPTUploadOption = null;
            }

            if (this.PPTUploadResult != null)
            {
                this.PPTUploadResult.Dispose();
                this.PPTUploadResult = null;
            }

            if (this.OnlineEditSendChangeOption != null)
            {
                this.OnlineEditSendChangeOption.Dispose();
                this.OnlineEditSendChangeOption = null;
            }


            // For each register list, every RegisterDataInfo is disposed before the list reference
            // is cleared.
            if (PrepareToSetValueData != null)
            {
                foreach (RegisterDataInfo tmpRegister in PrepareToSetValueData)
                {
                    tmpRegister.Dispose();
                }
                PrepareToSetValueData = null;
            }

            if (PrepareToSetValueDataMethod1 != null)
            {
                foreach (RegisterDataInfo tmpRegister in PrepareToSetValueDataMethod1)
                {
                    tmpRegister.Dispose();
                }
                PrepareToSetValueDataMethod1 = null;
            }


            if (PrepareToReadValueData != null)
            {
                foreach (RegisterDataInfo tmpRegister in PrepareToReadValueData)
                {
                    tmpRegister.Dispose();
                }
                PrepareToReadValueData = null;
            }
            if (PrepareToReadValueDataMethod1 != null)
            {
                foreach (RegisterDataInfo tmpRegister in PrepareToReadValueDataMethod1)
                {
                    tmpRegister.Dispose();
                }
                PrepareToReadValueDataMethod1 = null;
            }

            if (PrepareToSetBitValueData != null)
            {
                foreach (RegisterDataInfo tmpRegister in PrepareToSetBitValueData)
                {
                    tmpRegister.Dispose();
                }
                PrepareToSetBitValueData = null;
            }

            if (PrepareToSetBitValueDataMethod1 != null)
            {
                foreach (RegisterDataInfo tmpRegister in PrepareToSetBitValueDataMethod1)
                {
                    tmpRegister.Dispose();
                }
                PrepareToSetBitValueDataMethod1 = null;
            }

            if (PrepareToReadBitValueData != null)
            {
                foreach (RegisterDataInfo tmpRegister in PrepareToReadBitValueData)
                {
                    tmpRegister.Dispose();
                }
                PrepareToReadBitValueData = null;
            }

            if (PrepareToForceSetResetBitData != null)
            {
                foreach (RegisterDataInfo tmpRegister in PrepareToForceSetResetBitData)
                {
                    tmpRegister.Dispose();
                }
                PrepareToForceSetResetBitData = null;
            }

            if (PrepareToForceAlltBitData != null)
            {
                foreach (RegisterDataInfo tmpRegister in PrepareToForceAlltBitData)
                {
                    tmpRegister.Dispose();
                }
                PrepareToForceAlltBitData = null;
            }

            //Dispose the object.
            if (WriteFileRegisterValue != null)
            {
                WriteFileRegisterValue.Dispose();
                WriteFileRegisterValue = null;
            }

            if (SendDataBuf != null)
            {
                // SendDataBuf is used by both file-register methods, so calling either of them
                // after this would pass a null buffer to Array.Clear, which throws.
                SendDataBuf = null;
            }
        }
        #endregion
    }
}
