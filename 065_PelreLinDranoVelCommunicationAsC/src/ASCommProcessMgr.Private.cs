using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    // The manager's private steps that the dispatchers of the other parts call: the chunked
    // program, source, position-table and tag-data transfers, the file-register walks, the
    // debug and online-edit dispatchers. They follow the same steps of the sibling manager of
    // the Corner controllers, whose protocol (function 0x42) the AS controllers share.
    public partial class ASCommProcessMgr
    {
        /// <summary>
        /// the method of writing project to PLC
        /// </summary>
        /// <param name="isExeCode"></param>
        private void WriteToPLC(bool isExeCode)
        {
            byte[] vRecvData;
            int totalSize = 0;

            // The request is a 10-byte header followed by one chunk. The header holds the download
            // code in bytes 0 and 1, the sub-command in bytes 2 and 3, the start offset in bytes 4
            // to 7 and the chunk size in bytes 8 and 9.
            byte[] sbuffer = new byte[DLCodeSize + 10];
            Array.Clear(sbuffer, 0, sbuffer.Length);
            sbuffer[0] = DownLoadCode[0];
            sbuffer[1] = DownLoadCode[1];
            sbuffer[2] = 0;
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

            // BitConverter gives little-endian bytes on the usual hosts, so they are copied in
            // reverse to put the start offset on the wire big-endian. For example, DLStartPos
            // 0x00001234 goes out as bytes 00 00 12 34 in positions 4 to 7.
            byte[] value = BitConverter.GetBytes(DLStartPos);

            sbuffer[4] = value[3];
            sbuffer[5] = value[2];
            sbuffer[6] = value[1];
            sbuffer[7] = value[0];

            // Only the low two bytes of the chunk size are sent, also big-endian. This means a
            // chunk must fit in 16 bits. For example, 1024 goes out as 04 00.
            value = BitConverter.GetBytes(DLCodeSize);
            sbuffer[8] = value[1];
            sbuffer[9] = value[0];

            // The header is already built, but nothing is sent for an empty project. The sequence
            // ends as a failure without setting an error message.
            if (totalSize == 0)
            {
                CurrentSubAct = SubAction.Failure;
                RunSubAction();
                return;
            }

            if (isExeCode)
            {
                Array.Copy(ProjectDownloadOption.PrjByteCode, DLStartPos, sbuffer, 10, DLCodeSize);
            }
            else
            {
                Array.Copy(ProjectDownloadOption.PrjSourceCode, DLStartPos, sbuffer, 10, DLCodeSize);
            }

            if (asCommunication.Send4212Func(SlaveID, sbuffer, out vRecvData))
            {
                // The offset moves forward only after a successful send. On failure the same
                // offset stays in place and the sequence goes to ReleaseAccessCode.
                DLStartPos += DLCodeSize;
                if (isExeCode)
                {
                    InvokeSyncOnProgressEvent(OnProgressProgramByteCodeWriteToMemEvent, ProgressStatus.Running, DLStartPos, ProjectDownloadOption.PrjByteCodeSize);

                    // The byte code and the source code each move to their own follow-up step once
                    // every byte has been sent.
                    if (totalSize - DLStartPos == 0)
                    {
                        CurrentSubAct = SubAction.Download_Send0003;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Download_MachineCode;
                        // The next chunk is the smaller of the remaining bytes and AS_DL_MAX_SIZE.
                        // For example, with 2500 bytes and a maximum of 1024, the chunks are 1024,
                        // 1024 and 452, so the last chunk ends exactly at totalSize and the == 0
                        // test above is reached.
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
                    InvokeSyncOnProgressEvent(OnProgressProgramSourceCodeWriteToMemEvent, ProgressStatus.Running, DLStartPos, ProjectDownloadOption.PrjSourceCodeSize);

                    if (totalSize - DLStartPos == 0)
                    {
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


            asCommunication.Send4211Func(SlaveID, sbuffer, out vRecvData);
            sbuffer = null;

            // A reply is accepted only when it echoes function 0x42 0x11. Any other reply, or none
            // at all, ends the upload as a failure.
            if (vRecvData != null
                && vRecvData[1] == 0x42
                && vRecvData[2] == 0x11)
            {
                // The payload length is the big-endian 16-bit value at offset 7, and the payload
                // starts at offset 9. For example, bytes 01 C4 at offset 7 mean 452 bytes are
                // copied.
                Int16 Tmp_DataLen = (Int16)CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(vRecvData, 7));
                if (isExeCode)
                {
                    Array.Copy(vRecvData, 9, ProjectUploadResult.UploadByteCode, ULStartPos, Tmp_DataLen);
                    // The offset moves forward by the size that was requested, not by the length
                    // reported in the reply.
                    ULStartPos += ULCodeSize;
                    InvokeSyncOnProgressEvent(OnProgressUploadProgramByteCodeEvent, ProgressStatus.Running, ULStartPos, ProjectUploadResult.UploadByteCode.Length);

                    // When all byte code has arrived, the upload goes on to the source code. When
                    // all source code has arrived, it goes on to the label check.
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

            // An empty table stops the sequence with an error message, and nothing is copied or
            // sent.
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
                // The end test uses the length of the byte array, while the empty check above uses
                // PositionPlanTableByteCodeSize.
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

            if (asCommunication.Send4211Func(SlaveID, sbuffer, out vRecvData))
            {
                Int16 Tmp_DataLen = (Int16)CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(vRecvData, 7));
                Array.Copy(vRecvData, 9, PPTUploadResult.UploadByteCode, UL_PositionPlanTable_StartPos, Tmp_DataLen);
                // Progress is reported with the start offset of this chunk, before it is advanced.
                InvokeSyncOnProgressEvent(OnProgressPositionTableUploadEvent, ProgressStatus.Running, UL_PositionPlanTable_StartPos, PPTUploadResult.UploadByteCode.Length);
                UL_PositionPlanTable_StartPos += UL_PositionPlanTable_CodeSize;

                // When the last chunk arrives, the sequence ends with no further action, and the
                // message code shows the read is done.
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
            sVersion = sVersion.Replace(".", "");
            return Convert.ToUInt32(sVersion, 10);
        }

        /// <summary>
        /// Sends one online-edit change with a 12-byte header. Sub-command 0x02 means insert and
        /// 0x03 means the other case. The start address is sent as 4 big-endian bytes, followed by
        /// a 4-byte count.
        /// </summary>
        private void SendChangeToPLC(bool isInsert)
        {
            byte[] vRecvData;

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

            // The count is in 16-bit words, not bytes. For example, OLE_CodeSize 64 is sent as 00
            // 00 00 20, which is 32. An odd byte size loses its last byte in this count.
            value = BitConverter.GetBytes(OLE_CodeSize / 2);
            sbuffer[8] = value[3];
            sbuffer[9] = value[2];
            sbuffer[10] = value[1];
            sbuffer[11] = value[0];

            Array.Copy(OnlineEditSendChangeOption.OnlineEditChangeCode, OLE_StartPos, sbuffer, 12, OLE_CodeSize);

            // Only a failure changes CurrentSubAct. On success, the sub-action that was set before
            // the call runs again through RunSubAction.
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
            Byte Sufunc = 100;
            Byte SuSubfunc = 1;
            Byte Extfd = 17;


            // Only the first 210 bytes are cleared. With 5 header bytes, a batch must stay within
            // 102 registers (5 + 2 * 102 = 209), and the count byte limits a batch to 255.
            Array.Clear(SendDataBuf, 0, 210);
            SendDataBuf[i++] = 00;

            Byte[] value = BitConverter.GetBytes(WriteFileReg_SendPt);
            SendDataBuf[i++] = value[1];
            SendDataBuf[i++] = value[0];

            // A full batch is sent only when it ends at or before the end register. For example,
            // with SendPt 100, Addend 50 and EndPost 120, 149 is past 120, so the else branch
            // sends the final 21 registers.
            if ((WriteFileReg_SendPt + WriteFileReg_SendPtAddend - 1) <= WriteFileReg_EndPost)
            {
                value = BitConverter.GetBytes(WriteFileReg_SendPtAddend);
                SendDataBuf[i++] = value[0];

                Byte[] WrtData = new Byte[2];
                for (counter = WriteFileReg_SendPt; counter < (WriteFileReg_SendPt + WriteFileReg_SendPtAddend); counter++)
                {
                    Array.Copy(WriteFileRegisterValue.ValueBuf, counter * 2, WrtData, 0, 2);
                    SendDataBuf[i++] = WrtData[0];
                    SendDataBuf[i++] = WrtData[1];
                }

                Byte[] vRecvData;
                secondProtocolLib.SecondTransfer(SlaveID, Sufunc, SuSubfunc, Extfd, SendDataBuf, i, out vRecvData);
                // The reply must echo 100, 1 and 17 in bytes 1 to 3. Any other reply is treated as
                // a communication failure.
                if ((vRecvData != null) && (vRecvData[1] == 100) && (vRecvData[2] == 1) && (vRecvData[3] == 17))
                {
                    WriteFileReg_SendPt += WriteFileReg_SendPtAddend;
                    if (WriteFileReg_SendPt > WriteFileReg_EndPost)
                    {
                        DownloadLastErrorMsg = "0202.0010";
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else
                    {
                        int WrtTotal = WriteFileRegisterValue.FileRegister_EndPos - WriteFileRegisterValue.FileRegister_StartPos + 1;
                        // Progress is counted from FileRegister_StartPos, so it shows how many
                        // registers have been written out of the whole requested range.
                        int WrtProc = WriteFileReg_SendPt - WriteFileRegisterValue.FileRegister_StartPos;
                        InvokeSyncOnProgressEvent(OnProgressWriteFileRegisterEvent, ProgressStatus.Running, WrtProc, WrtTotal);
                        CurrentSubAct = SubAction.FileRegisterWrtIn;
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
                    // After the final partial batch, the pointer is set to the end register rather
                    // than past it.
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
                    // The number of bytes copied comes from the requested count, not from the
                    // reply. For example, 50 registers copy 100 bytes.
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
                        // Progress uses the saved original range, because ReadFileReg_SendPt moves
                        // forward with each batch.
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

        /// <summary>
        /// Moves the program under debug: to the next breakpoint (0x4215 sub-command 00 01), one
        /// step over (00 02), one step into (00 03) or into continue run (00 05), under the
        /// download code taken when debug started, like the other debug commands (00 00 start,
        /// 00 04 breakpoints, 00 06 stop). The reply carries the step reached (double word, high
        /// word first), which OnFinishNextMoveEvent reports.
        /// </summary>
        private void dispatch_DebugToBreakPoint()
        {
            switch (CurrentSubAct)
            {
                case SubAction.DebugToNextBreakpoint:
                case SubAction.DebugToStepOver:
                case SubAction.DebugToStepInto:
                case SubAction.StartContinueRun:
                    byte subCommand = CurrentSubAct == SubAction.DebugToNextBreakpoint ? (byte)0x01
                        : CurrentSubAct == SubAction.DebugToStepOver ? (byte)0x02
                        : CurrentSubAct == SubAction.DebugToStepInto ? (byte)0x03 : (byte)0x05;
                    byte[] responseData;
                    byte[] cmd = new byte[] { DownLoadCode[0], DownLoadCode[1], 0x00, subCommand };
                    if (!asCommunication.Send4215Func(SlaveID, cmd, out responseData))
                    {
                        CurrentSubAct = SubAction.CommunicationFail;
                    }
                    else if (responseData == null)
                    {
                        CurrentSubAct = SubAction.NoResposneData;
                    }
                    else if (responseData.Length > 2 && responseData[1] == 0x42 && responseData[2] == 0x15)
                    {
                        if (responseData.Length >= 9)
                        {
                            debugInfo.StepNumber = (uint)(responseData[5] << 24 | responseData[6] << 16 | responseData[7] << 8 | responseData[8]);
                        }
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else if (responseData.Length > 2 && responseData[1] == 0xC2 && responseData[2] == 0x15)
                    {
                        exceptionCode = GetExceptionInfo(ref responseData);
                        CurrentSubAct = SubAction.Exception;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.InvalidResponse;
                    }
                    RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, debugInfo, false, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Exception:
                    InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.InvalidResponse:
                    InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, "0200.0012", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.CommunicationFail:
                    InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.NoResposneData:
                    InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, "0200.0019", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }


        private void dispatch_OnlineEditSendChangeProcess()
        {

            // Each case performs one protocol step, stores the next sub-action in CurrentSubAct
            // and then calls RunSubAction to continue. The only exceptions are the cases that hand
            // off to SendChangeToPLC or WriteToPLCOnlineEdit, which do not call RunSubAction here.
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // Sub_NoAction is a placeholder. Every branch below overwrites it with either
                    // GetDownloadCode or Failure.
                    this.CurrentSubAct = SubAction.Sub_NoAction;

                    this.DownloadLastErrorMsg = "";

                    this.StartAddr = 0;
                    SystemData.InitialDeviceInfo();

                    byte[] resp;

                    // The device info is read again on every run, so the checks below always
                    // compare against the controller's current state.
                    if (asCommunication.Send4229Func(this.SlaveID, out resp) == true)
                    {
                        SystemData.Unpack4229(resp);
                        // An online edit is only allowed when the controller already holds the
                        // same byte code the edit was built against. If the checksums differ, the
                        // change ranges computed on the PC would not line up with the controller's
                        // memory.
                        if (this.OnlineEditSendChangeOption.PrjByteCodeChkSum == SystemData.newILCodeChkSum)
                        {
                            if (SystemData.PasswdLock == 0)
                            {
                                if (SystemData.AH_PLC_State == ControllerState.Debug)
                                {
                                    this.DownloadLastErrorMsg = "System is in debug mode";
                                    this.CurrentSubAct = SubAction.Failure;
                                }
                                else
                                {

                                    this.CurrentSubAct = SubAction.GetDownloadCode;
                                }
                            }
                            else
                            {
                                this.DownloadLastErrorMsg = "Please remove password first";
                                this.CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            this.DownloadLastErrorMsg = "Program are not consistent";
                            this.CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        this.DownloadLastErrorMsg = "0200.0007";
                        this.CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                case SubAction.GetDownloadCode:

                    byte[] respGetDownloadCode;
                    BinaryReader bReaderGetDownloadCode;
                    byte[] reqGetDownloadCode = new byte[2] { 0, 0 };
                    if (this.asCommunication.Send4228Func(this.SlaveID, reqGetDownloadCode, out respGetDownloadCode) == true)
                    {
                        bReaderGetDownloadCode = new BinaryReader(new MemoryStream(respGetDownloadCode));
                        // The first five bytes of the response are skipped as a header. The two
                        // download-code bytes come right after them and prefix every later request
                        // in this session.
                        bReaderGetDownloadCode.ReadBytes(5);


                        this.DownLoadCode[0] = bReaderGetDownloadCode.ReadByte();
                        this.DownLoadCode[1] = bReaderGetDownloadCode.ReadByte();


                        this.CurrentSubAct = SubAction.StartOnLineEdit;

                        bReaderGetDownloadCode = null;
                    }
                    else
                    {
                        this.DownloadLastErrorMsg = "0200.0008";
                        this.CurrentSubAct = SubAction.Failure;

                    }

                    respGetDownloadCode = null;
                    reqGetDownloadCode = null;

                    RunSubAction();

                    break;

                case SubAction.StartOnLineEdit:

                    byte[] respStartOnLineEdit;
                    byte[] reqStartOnLineEdit = new byte[2 + 2];

                    reqStartOnLineEdit[0] = this.DownLoadCode[0];
                    reqStartOnLineEdit[1] = this.DownLoadCode[1];

                    reqStartOnLineEdit[2] = 0;
                    reqStartOnLineEdit[3] = 0;

                    // OnlineChangeUpdateStart is a byte offset, while the controller addresses
                    // 16-bit words. For example, a byte offset of 0x200 becomes word address
                    // 0x100.
                    this.StartAddr = this.OnlineEditSendChangeOption.OnlineChangeUpdateStart / 2;

                    if (this.asCommunication.Send4214Func(this.SlaveID, reqStartOnLineEdit, out respStartOnLineEdit) == true)
                    {
                        // When the byte code keeps its size, the changed range is overwritten in
                        // place. When the size changes, the old range is deleted first and the new
                        // code is then inserted.
                        if (this.OnlineEditSendChangeOption.OnlineChange_PrjByteCodeSizeAfter == this.OnlineEditSendChangeOption.OnlineChange_PrjByteCodeSizeBefore)
                        {


                            this.CurrentSubAct = SubAction.ON_LINE_EDIT_REP;

                        }
                        else
                        {

                            this.CurrentSubAct = SubAction.ON_LINE_EDIT_DEL;
                        }

                    }
                    else
                    {
                        this.DownloadLastErrorMsg = "0200.0007";
                        this.CurrentSubAct = SubAction.Failure;
                    }

                    respStartOnLineEdit = null;
                    reqStartOnLineEdit = null;

                    RunSubAction();

                    break;

                case SubAction.ON_LINE_EDIT_REP:
                    this.CurrentSubAct = SubAction.ON_LINE_EDIT_REP_DOWNLOAD;

                    if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize > 0)
                    {
                        this.OLE_StartPos = 0;
                        this.OLE_CodeSize = 0;


                        // Changes larger than AS_DL_MAX_SIZE are sent in chunks. OLE_StartPos
                        // tracks the byte offset into the change and OLE_CodeSize holds the length
                        // of the current chunk.
                        if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize >= AS_DL_MAX_SIZE)
                        {
                            this.OLE_CodeSize = AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            this.OLE_CodeSize = this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize;
                        }
                    }
                    else
                    {
                        this.CurrentSubAct = SubAction.Failure;
                    }


                    RunSubAction();
                    break;


                // No RunSubAction call here. CurrentSubAct already points at the wait case before
                // SendChangeToPLC runs, so the chunk loop resumes from there.
                case SubAction.ON_LINE_EDIT_REP_DOWNLOAD:
                    this.CurrentSubAct = SubAction.ON_LINE_EDIT_REP_DOWNLOAD_WAIT;
                    SendChangeToPLC(false);
                    break;

                case SubAction.ON_LINE_EDIT_REP_DOWNLOAD_WAIT:
                    // StartAddr advances in words and OLE_StartPos in bytes. For example, with a
                    // 1000-byte change and a chunk limit of 400, the chunks are 400, 400 and 200
                    // bytes, and StartAddr moves on by 200, 200 and 100 words.
                    this.StartAddr += this.OLE_CodeSize / 2;
                    this.OLE_StartPos += this.OLE_CodeSize;

                    // The loop ends only when the sent bytes exactly equal
                    // OnlineEditChangeCodeSize. Because each chunk is clamped to the remaining
                    // size, the difference never goes below zero.
                    if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize - this.OLE_StartPos == 0)
                    {
                        this.CurrentSubAct = SubAction.ON_LINE_EDIT_FINISH;

                    }
                    else
                    {
                        this.CurrentSubAct = SubAction.ON_LINE_EDIT_REP_DOWNLOAD;

                        if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize - this.OLE_StartPos >= AS_DL_MAX_SIZE)
                        {
                            this.OLE_CodeSize = AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            this.OLE_CodeSize = (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize - this.OLE_StartPos);
                        }
                    }

                    RunSubAction();
                    break;


                case SubAction.ON_LINE_EDIT_DEL:

                    // OLE_HasDel is remembered so the insert step can tell a pure deletion from an
                    // empty change.
                    if (this.OnlineEditSendChangeOption.OnlineChange_DelSize == 0)
                    {
                        this.OLE_HasDel = false;
                        this.CurrentSubAct = SubAction.ON_LINE_EDIT_INSERT;
                    }
                    else
                    {
                        this.OLE_HasDel = true;
                        byte[] respONDEL;

                        byte[] reqONDEL = new byte[12];

                        reqONDEL[0] = this.DownLoadCode[0];
                        reqONDEL[1] = this.DownLoadCode[1];

                        reqONDEL[2] = 0;
                        // In every request to Send4214Func, bytes 2-3 select the sub-operation,
                        // and the two download-code bytes come first.
                        reqONDEL[3] = 1;


                        // The address is written most significant byte first. Taking the bytes
                        // from BitConverter in reverse order only gives that result on a
                        // little-endian host.
                        byte[] buffer = BitConverter.GetBytes(StartAddr);
                        reqONDEL[4] = buffer[3];
                        reqONDEL[5] = buffer[2];
                        reqONDEL[6] = buffer[1];
                        reqONDEL[7] = buffer[0];


                        // The deleted length is also sent in words. For example, a 64-byte
                        // deletion goes out as 32.
                        byte[] buffer1 = BitConverter.GetBytes(this.OnlineEditSendChangeOption.OnlineChange_DelSize / 2);
                        reqONDEL[8] = buffer1[3];
                        reqONDEL[9] = buffer1[2];
                        reqONDEL[10] = buffer1[1];
                        reqONDEL[11] = buffer1[0];


                        if (this.asCommunication.Send4214Func(this.SlaveID, reqONDEL, out respONDEL) == true)
                        {
                            this.CurrentSubAct = SubAction.ON_LINE_EDIT_INSERT;
                        }
                        else
                        {
                            // This failure leaves the message empty, so listeners get no error
                            // code for a failed delete.
                            this.DownloadLastErrorMsg = "";
                            this.CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();

                    break;

                case SubAction.ON_LINE_EDIT_INSERT:
                    this.CurrentSubAct = SubAction.ON_LINE_EDIT_INSERT_DOWNLOAD;

                    if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize > 0)
                    {
                        this.OLE_StartPos = 0;
                        this.OLE_CodeSize = 0;


                        if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize >= AS_DL_MAX_SIZE)
                        {
                            this.OLE_CodeSize = AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            this.OLE_CodeSize = this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize;
                        }
                    }
                    else
                    {
                        // A change with no code to insert is only valid after a deletion, which
                        // removes code without adding any. With neither a deletion nor new code,
                        // the edit fails.
                        if (this.OLE_HasDel == true) this.CurrentSubAct = SubAction.ON_LINE_EDIT_FINISH;
                        else
                        {

                            this.DownloadLastErrorMsg = "0200.0007";
                            this.CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;


                case SubAction.ON_LINE_EDIT_INSERT_DOWNLOAD:
                    this.CurrentSubAct = SubAction.ON_LINE_EDIT_INSERT_DOWNLOAD_WAIT;
                    SendChangeToPLC(true);
                    break;

                case SubAction.ON_LINE_EDIT_INSERT_DOWNLOAD_WAIT:
                    this.StartAddr += this.OLE_CodeSize / 2;
                    this.OLE_StartPos += this.OLE_CodeSize;

                    if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize - this.OLE_StartPos == 0)
                    {
                        this.CurrentSubAct = SubAction.ON_LINE_EDIT_FINISH;
                    }
                    else
                    {
                        this.CurrentSubAct = SubAction.ON_LINE_EDIT_INSERT_DOWNLOAD;

                        if (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize - this.OLE_StartPos >= AS_DL_MAX_SIZE)
                        {
                            this.OLE_CodeSize = AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            this.OLE_CodeSize = (this.OnlineEditSendChangeOption.OnlineEditChangeCodeSize - this.OLE_StartPos);
                        }
                    }

                    RunSubAction();
                    break;






                case SubAction.ON_LINE_EDIT_FINISH:


                    byte[] respONFinish;

                    byte[] reqONFinish = new byte[8];

                    reqONFinish[0] = this.DownLoadCode[0];
                    reqONFinish[1] = this.DownLoadCode[1];

                    reqONFinish[2] = 0;
                    reqONFinish[3] = 7;


                    // The checksum of the changed code goes out big-endian, in the same byte order
                    // used for the address and the length.
                    byte[] buffer2 = BitConverter.GetBytes(this.OnlineEditSendChangeOption.OnlineEditChangeCodeChkSum);
                    reqONFinish[4] = buffer2[3];
                    reqONFinish[5] = buffer2[2];
                    reqONFinish[6] = buffer2[1];
                    reqONFinish[7] = buffer2[0];



                    if (this.asCommunication.Send4214Func(this.SlaveID, reqONFinish, out respONFinish) == true)
                    {
                        this.CurrentSubAct = SubAction.Keep_ON_Edit_Mode;
                    }
                    else
                    {
                        this.DownloadLastErrorMsg = "0200.0010";
                        this.CurrentSubAct = SubAction.Failure;
                    }

                    buffer2 = null;
                    reqONFinish = null;
                    respONFinish = null;
                    RunSubAction();
                    break;

                // This case polls itself. It stays in Keep_ON_Edit_Mode and reports progress until
                // the controller reports that zero words are left to write to flash.
                case SubAction.Keep_ON_Edit_Mode:

                    byte[] respKON;

                    byte[] reqKON = new byte[4];

                    reqKON[0] = this.DownLoadCode[0];
                    reqKON[1] = this.DownLoadCode[1];

                    reqKON[2] = 0;
                    reqKON[3] = 4;
                    if (this.asCommunication.Send4214Func(this.SlaveID, reqKON, out respKON) == true)
                    {

                        BinaryReader brON_Monitor;

                        brON_Monitor = new BinaryReader(new MemoryStream(respKON));

                        brON_Monitor.ReadBytes(5);


                        // The 16-bit value after the five-byte header arrives big-endian and is
                        // byte-swapped before use.
                        this.OLE_WriteToFlashLengthProgress = CommProcessUtilies.ReverseBytes(brON_Monitor.ReadUInt16());

                        if (this.OLE_WriteToFlashLengthProgress == 0) //complete
                        {

                            byte[] respDownloadFlashComplete;
                            byte[] reqDownloadFlashComplete = new byte[4];

                            // In this completion request the operation bytes come before the
                            // download code. That is the reverse of the Send4214Func layout.
                            reqDownloadFlashComplete[0] = 0;
                            reqDownloadFlashComplete[1] = 1;

                            reqDownloadFlashComplete[2] = this.DownLoadCode[0];
                            reqDownloadFlashComplete[3] = this.DownLoadCode[1];

                            if (this.asCommunication.Send4228Func(this.SlaveID, reqDownloadFlashComplete, out respDownloadFlashComplete) == true)
                            {
                                if (this.OnlineEditSendChangeOption.IsDownloadSC == true)
                                {

                                    this.CurrentSubAct = SubAction.ON_LINE_DL_SC;
                                }
                                else
                                {
                                    // This is not an error. Sub_NoAction reports RESULT_SUCCESS
                                    // and passes this code as the completion message.
                                    this.DownloadLastErrorMsg = "0202.0006";
                                    this.CurrentSubAct = SubAction.Sub_NoAction;
                                }
                            }
                            else
                            {
                                this.DownloadLastErrorMsg = "0201.0001";
                                this.CurrentSubAct = SubAction.Sub_NoAction;

                            }

                            respDownloadFlashComplete = null;
                            reqDownloadFlashComplete = null;
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Keep_ON_Edit_Mode;
                            // Progress is raised on every poll that is not finished. The result
                            // value is the same one every time, so listeners must rely on the
                            // remaining length.
                            this.InvokeAsyncOnFinishEvent(OnWriteOnlineChangeCodeToFlashEvent, this.OLE_WriteToFlashLengthProgress, ResultOnlineEditStatus.FinishWriteToFlash);

                        }

                        brON_Monitor = null;
                    }
                    else
                    {

                        this.DownloadLastErrorMsg = "0200.0010";
                        this.CurrentSubAct = SubAction.Failure;
                    }


                    respKON = null;
                    reqKON = null;
                    RunSubAction();
                    break;


                case SubAction.ON_LINE_DL_SC:
                    // The source-code phase resets its own counters and requests a fresh download
                    // code, because the byte-code session was closed by the completion request
                    // above.
                    this.DLStartPos = 0;
                    this.DLCodeSize = 0;

                    byte[] respGetDownloadCodeSC;
                    BinaryReader bReaderGetDownloadCodeSC;
                    byte[] reqGetDownloadCodeSC = new byte[2] { 0, 0 };
                    if (this.asCommunication.Send4228Func(this.SlaveID, reqGetDownloadCodeSC, out respGetDownloadCodeSC) == true)
                    {
                        bReaderGetDownloadCodeSC = new BinaryReader(new MemoryStream(respGetDownloadCodeSC));
                        bReaderGetDownloadCodeSC.ReadBytes(5);


                        this.DownLoadCode[0] = bReaderGetDownloadCodeSC.ReadByte();
                        this.DownLoadCode[1] = bReaderGetDownloadCodeSC.ReadByte();


                        // Only the first chunk size is set here. WriteToPLCOnlineEdit is expected
                        // to continue the chunking and then move on to Download_Send0003_SC.
                        if (this.OnlineEditSendChangeOption.PrjSourceCodeSize >= AS_DL_MAX_SIZE)
                        {
                            this.DLCodeSize = AS_DL_MAX_SIZE;
                        }
                        else
                        {
                            this.DLCodeSize = this.OnlineEditSendChangeOption.PrjSourceCodeSize;
                        }


                        this.CurrentSubAct = SubAction.Download_SourceCode;

                        bReaderGetDownloadCodeSC = null;
                    }
                    else
                    {
                        this.DownloadLastErrorMsg = "0200.0007";
                        this.CurrentSubAct = SubAction.Failure;
                    }
                    respGetDownloadCodeSC = null;
                    reqGetDownloadCodeSC = null;
                    RunSubAction();
                    break;

                case SubAction.Download_SourceCode:

                    this.WriteToPLCOnlineEdit();

                    break;

                case SubAction.Download_Send0003_SC:

                    this.CurrentSubAct = SubAction.Download_Send0002_SC;

                    byte[] respSendChkSumSC;

                    byte[] reqSendChkSumSC = new byte[8];

                    reqSendChkSumSC[0] = this.DownLoadCode[0];
                    reqSendChkSumSC[1] = this.DownLoadCode[1];

                    reqSendChkSumSC[2] = 0;
                    reqSendChkSumSC[3] = 3;


                    // The source checksum uses a different byte order from the edit checksum. The
                    // low 16-bit word goes first, and each word is big-endian. For example,
                    // 0x11223344 is sent as 33 44 11 22.
                    byte[] buffer1SC = BitConverter.GetBytes(this.OnlineEditSendChangeOption.PrjSourceCodeChkSum);
                    reqSendChkSumSC[4] = buffer1SC[1];
                    reqSendChkSumSC[5] = buffer1SC[0];
                    reqSendChkSumSC[6] = buffer1SC[3];
                    reqSendChkSumSC[7] = buffer1SC[2];


                    if (this.asCommunication.Send4212Func(this.SlaveID, reqSendChkSumSC, out respSendChkSumSC) == true)
                    {
                        this.CurrentSubAct = SubAction.Download_Send0002_SC;
                    }
                    else if (respSendChkSumSC != null)
                    {
                        // When the send fails, a response with these bytes is reported as
                        // 0200.0010. Any other failure, including no response at all, is reported
                        // as 0200.0007.
                        if (respSendChkSumSC[1] == 0xc2 && respSendChkSumSC[2] == 0x12 && respSendChkSumSC[3] == 0x81 && respSendChkSumSC[4] == 0x05)
                        {
                            this.CurrentSubAct = SubAction.Failure;
                            this.DownloadLastErrorMsg = "0200.0010";
                        }
                        else
                        {

                            this.CurrentSubAct = SubAction.Failure;
                            this.DownloadLastErrorMsg = "0200.0007";
                        }
                    }
                    else
                    {

                        this.CurrentSubAct = SubAction.Failure;
                        this.DownloadLastErrorMsg = "0200.0007";
                    }
                    RunSubAction();
                    break;


                case SubAction.Download_Send0002_SC:

                    // This case also polls itself until the flash write of the source code covers
                    // PrjSourceCodeSize.
                    this.CurrentSubAct = SubAction.Download_Send0002_SC;

                    byte[] respCheckWriteSC;
                    BinaryReader brCheckWriteSC;
                    byte[] reqCheckWriteSC = new byte[2 + 2];

                    reqCheckWriteSC[0] = this.DownLoadCode[0];
                    reqCheckWriteSC[1] = this.DownLoadCode[1];

                    reqCheckWriteSC[2] = 0;
                    reqCheckWriteSC[3] = 2;


                    if (this.asCommunication.Send4212Func(this.SlaveID, reqCheckWriteSC, out respCheckWriteSC) == true)
                    {

                        brCheckWriteSC = new BinaryReader(new MemoryStream(respCheckWriteSC));

                        brCheckWriteSC.ReadBytes(5);


                        // The device reports progress in words, and it is doubled here to compare
                        // against the byte size. For example, 1500 words means 3000 bytes.
                        this.SourceCodeWriteToFlashLengthProgress = (int)CommProcessUtilies.ReverseBytes(brCheckWriteSC.ReadUInt32()) * 2;
                        this.InvokeSyncOnProgressEvent(OnProgressProgramSourceCodeWriteToFlashEvent, ProgressStatus.Running, SourceCodeWriteToFlashLengthProgress, this.OnlineEditSendChangeOption.PrjSourceCodeSize);
                        // The loop also ends if the reported progress overshoots the size, since
                        // the check is "less than" and not "equal".
                        if (SourceCodeWriteToFlashLengthProgress < this.OnlineEditSendChangeOption.PrjSourceCodeSize)
                        {
                            this.CurrentSubAct = SubAction.Download_Send0002_SC;
                        }
                        else
                        {

                            byte[] respDownloadFlashCompleteSC;
                            byte[] reqDownloadFlashCompleteSC = new byte[4];

                            reqDownloadFlashCompleteSC[0] = 0;
                            reqDownloadFlashCompleteSC[1] = 1;

                            reqDownloadFlashCompleteSC[2] = this.DownLoadCode[0];
                            reqDownloadFlashCompleteSC[3] = this.DownLoadCode[1];

                            if (this.asCommunication.Send4228Func(this.SlaveID, reqDownloadFlashCompleteSC, out respDownloadFlashCompleteSC) == true)
                            {
                                this.CurrentSubAct = SubAction.Sub_NoAction;
                                this.DownloadLastErrorMsg = "0202.0006";
                            }
                            else
                            {
                                this.CurrentSubAct = SubAction.Failure;
                                this.DownloadLastErrorMsg = "0200.0007";

                            }

                            respDownloadFlashCompleteSC = null;
                            reqDownloadFlashCompleteSC = null;

                        }

                        brCheckWriteSC = null;
                    }
                    else
                    {
                        this.CurrentSubAct = SubAction.Failure;
                        this.DownloadLastErrorMsg = "0200.0007";
                    }

                    respCheckWriteSC = null;
                    reqCheckWriteSC = null;

                    RunSubAction();
                    break;



                case SubAction.Sub_NoAction:

                    // The message code is passed through even on success, so a code such as
                    // 0202.0006 can arrive together with RESULT_SUCCESS.
                    this.InvokeAsyncOnFinishEvent(OnFinishOnlineEditSendChangeEvent, this.DownloadLastErrorMsg, ResultStatus.Success);
                    CheckMainAction();

                    break;

                case SubAction.Failure:

                    this.InvokeAsyncOnFinishEvent(OnFinishOnlineEditSendChangeEvent, this.DownloadLastErrorMsg, ResultStatus.Failure);
                    CheckMainAction();


                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }
    }
}
