/*
 * Runs two step-by-step procedures against a controller, using a secondary protocol for commands
 * and a Modbus channel for register reads and writes. The first procedure reads the program byte
 * code out of the controller and the second writes a queued list of register values. Each dispatch
 * method switches on CurrentSubAct, does one step, sets the next CurrentSubAct and calls
 * RunSubAction to go on, so the order of steps comes from the assignments inside each case and not
 * from the enum order. Shared fields such as SendDataBuf, SendDataBufPt, exceptionCode,
 * HaveEnablePFlag and HaveUnLockPasswordFg carry state from one step to the next and into the
 * Failure cleanup. Both procedures end in Success or Failure, which raise their finish event and
 * hand control back to CheckMainAction.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.ProcessVFD.Process;
using PelreLin.DranoVel.Communication.SecondProtocol;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using PelreLin.DranoVel.Localization;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace PelreLin.DranoVel.Communication.CommProcessVFD.Process
{
    /// <summary>
    /// 負責與 VFD 連線,並進行相關處理
    /// </summary>
    public partial class VFDCommProcessMgr : CommProcessManager, IECamProcessManager
    {
        /// <summary>
        /// Upload procedure, entered with CurrentSubAct at Sub_Initial. The path is: ID lock check,
        /// password lock check, sub password query, enable program access (0x19 with 1), block
        /// reads until the end code is found, disable program access, sub password read, then
        /// relock if this run unlocked the password. Any failed exchange or mismatched echo sets
        /// exceptionCode and jumps to Failure, which undoes what this run enabled or unlocked
        /// before it reports.
        /// </summary>
        void dispatch_UploadProgramAndSourceCodeProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        CurrentSubAct = SubAction.ComparePLCID;//指定行為

                        // A new UploadResult for every run keeps byte code, sub password and error
                        // text from an earlier upload out of this run's finish event.
                        ProjectUploadResult = null;
                        ProjectUploadResult = new UploadResult();
                        RunSubAction();
                    }
                    break;
                case SubAction.ComparePLCID:
                    {
                        // Default next step. The two blocks below overwrite it, and the second
                        // block makes the final choice from PLCIDLock.
                        CurrentSubAct = SubAction.CheckPLC_PasswordLock;

                        byte[] RecvData = null;
                        byte[] SentData = null;

                        // ID query: command 0x2A is sent with one zero byte. Byte 5 of the
                        // response gives the lock state: 0x00 means unlocked and 0xFF means
                        // locked. Any other value, or a failed transfer, sets 0200.0007 and
                        // Failure.
                        if (PLCFuncFlag.SupportPLCID)
                        {

                            Array.Clear(SendDataBuf, 0, 210);
                            SendDataBuf[0] = 0;//stop polling broadcast
                            SendDataBufPt = 1;
                            if (secondProtocolLib.SecondTransfer(SlaveID, 100, 0x01, 0x2A, SendDataBuf, SendDataBufPt, out RecvData))
                            {

                                if (RecvData[5] == 0x00)
                                    PLCsysData.PLCIDLock = 0x00;
                                else if (RecvData[5] == 0xFF)
                                    PLCsysData.PLCIDLock = 0x01;
                                else
                                {
                                    exceptionCode = "0200.0007";
                                    CurrentSubAct = SubAction.Failure;
                                }
                            }
                            else
                            {
                                exceptionCode = "0200.0007";
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            // A controller without ID support is treated as unlocked, so the check
                            // below lets it pass.
                            PLCsysData.PLCIDLock = 0x00;
                        }

                        // PLCIDLock 0x00 goes straight on. PLCIDLock 0x01 requires the project's
                        // ID to be sent and echoed back unchanged.
                        if (PLCFuncFlag.SupportPLCID)
                        {
                            if (PLCsysData.PLCIDLock == 0x00)//success unlock PLC ID , to step next state
                            {
                                CurrentSubAct = SubAction.CheckPLC_PasswordLock;
                            }
                            else if (PLCsysData.PLCIDLock == 0x01)//PLC ID Lock
                            {
                                // A locked controller with no project ID to offer cannot be
                                // unlocked, so this is reported as an ID mismatch.
                                if (string.IsNullOrEmpty(ProjectUploadOption.PrjPLCID))
                                {
                                    CurrentSubAct = SubAction.Failure;
                                    exceptionCode = "0202.0004";// PLC ID MISMATCH
                                }
                                else
                                {

                                    // The ID is encoded as ASCII and placed at the start of the
                                    // send buffer, whose first 210 bytes are cleared. The payload
                                    // length is the string length, so "AB12" gives 4 bytes and
                                    // SendDataBufPt 4.
                                    Array.Clear(SendDataBuf, 0, 210);
                                    byte[] TmpArray = new byte[ProjectUploadOption.PrjPLCID.Length];
                                    byte[] ExampleBuf = Encoding.ASCII.GetBytes(ProjectUploadOption.PrjPLCID);
                                    Array.Copy(ExampleBuf, TmpArray, ExampleBuf.Length);
                                    Array.Copy(TmpArray, SendDataBuf, TmpArray.Length);
                                    SendDataBufPt = ProjectUploadOption.PrjPLCID.Length;

                                    if (secondProtocolLib.SecondTransfer(SlaveID, 100, 0x01, 0x2A, SendDataBuf, SendDataBufPt, out RecvData, out SentData))
                                    {
                                        // The ID counts as accepted only when the response matches
                                        // the sent frame byte for byte. Any difference is reported
                                        // as a wrong password code.
                                        if (RecvData.SequenceEqual(SentData))
                                        {
                                            CurrentSubAct = SubAction.CheckPLC_PasswordLock;
                                        }
                                        else
                                        {
                                            CurrentSubAct = SubAction.Failure;
                                            exceptionCode = "0200.0024"; // 密碼錯誤
                                        }
                                    }
                                    else
                                    {
                                        CurrentSubAct = SubAction.Failure;
                                        exceptionCode = "0200.0007"; //"通訊接收超時";
                                    }
                                    TmpArray = null;
                                }
                            }
                            else
                            {
                                // Reached only when PLCIDLock holds a value other than 0x00 or
                                // 0x01.
                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0200.0007"; //"通訊接收超時";
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.CheckPLC_PasswordLock;
                        }

                        RunSubAction();
                    }
                    break;
                case SubAction.CheckPLC_PasswordLock:
                    {//read password lock
                        // The flag is cleared at this point, so only a successful unlock in this
                        // run causes the relock in WritePasswordToPLC or Failure.
                        CurrentSubAct = SubAction.SubPwdVerify;
                        HaveUnLockPasswordFg = false;
                        // A PasswdLock value of 0x10 in the system data loaded earlier means the
                        // project password must be sent. Any other value skips this step.
                        if (PLCsysData.PasswdLock == 0x10)
                        {
                            if (string.IsNullOrEmpty(ProjectUploadOption.PrjPLCPWD))
                            {
                                exceptionCode = "0200.0006";
                                CurrentSubAct = SubAction.Failure;
                            }
                            else
                            {
                                string AsciiPWD = ProjectUploadOption.PrjPLCPWD;
                                byte[] ExampleBuf = Encoding.ASCII.GetBytes(AsciiPWD);
                                Array.Clear(SendDataBuf, 0, 210);
                                Array.Copy(ExampleBuf, SendDataBuf, ExampleBuf.Length);
                                SendDataBufPt = ExampleBuf.Length;

                                byte[] RecvData = null;
                                byte[] SentData = null;
                                // Command 0x0D carries the ASCII password bytes. An echo equal to
                                // the sent frame means the password was accepted.
                                if (secondProtocolLib.SecondTransfer(SlaveID, 100, 0x01, 0x0D, SendDataBuf, SendDataBufPt, out RecvData, out SentData))
                                {
                                    if (RecvData.SequenceEqual(SentData))
                                    {//success verify password
                                        // Records that this run unlocked the password, so the
                                        // password is closed again on both the success path and
                                        // the failure path.
                                        HaveUnLockPasswordFg = true;
                                        CurrentSubAct = SubAction.SubPwdVerify;
                                    }
                                    else
                                    {
                                        exceptionCode = "0200.0006";
                                        CurrentSubAct = SubAction.Failure;
                                    }
                                }
                                else
                                {
                                    exceptionCode = "0200.0024";
                                    CurrentSubAct = SubAction.Failure;
                                }
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.SubPwdVerify;
                        }

                        RunSubAction();
                    }
                    break;
                case SubAction.SubPwdVerify:
                    {
                        CurrentSubAct = SubAction.P_RegisterFgEnable;
                        // Sub password query: command SubPwdVerify is sent with one zero byte. A
                        // value of 0xFF in byte 5 of the response sets SubPWDLock to true, and any
                        // other value sets it to false. Both outcomes go on to P_RegisterFgEnable;
                        // only a failed transfer fails.
                        if (PLCFuncFlag.SupportSubPWD)
                        {
                            SendDataBuf[0] = 0;
                            SendDataBufPt = 1;

                            byte[] RecvData;
                            byte[] SentData;
                            if (secondProtocolLib.SecondTransfer(SlaveID, 100, 0x01, SubPwdVerify, SendDataBuf, SendDataBufPt, out RecvData, out SentData))
                            {
                                if (RecvData[5] == 0xFF)
                                {
                                    CurrentSubAct = SubAction.P_RegisterFgEnable;
                                    PLCFuncFlag.SubPWDLock = true;
                                }
                                else
                                {
                                    CurrentSubAct = SubAction.P_RegisterFgEnable;
                                    PLCFuncFlag.SubPWDLock = false;
                                }
                            }
                            else
                            {
                                exceptionCode = "0200.0024";
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.P_RegisterFgEnable;
                        }

                        RunSubAction();
                    }
                    break;
                case SubAction.P_RegisterFgEnable:
                    {
                        //進入"程式下載"模式
                        SendDataBuf[0] = 1;
                        SendDataBufPt = 1;//數據內容 1 Byte

                        byte[] RecvData = null;
                        byte[] SentData = null;
                        if (secondProtocolLib.SecondTransfer(SlaveID, 100, 0x01, 0x19, SendDataBuf, SendDataBufPt, out RecvData, out SentData))
                        {
                            // The flag is set as soon as the transfer returns, before the echo is
                            // checked. This way Failure still sends the disable command whenever
                            // the enable may have taken effect.
                            HaveEnablePFlag = true;
                            if (RecvData.SequenceEqual(SentData))
                            {
                                // Sets up the read: the byte cursor starts at 0, each read asks
                                // for DVP_DL_MAX_SIZE, the result buffer is sized to the
                                // controller's MemorySize, and the end code search is reset.
                                ULStartPos = 0;
                                ULCodeSize = DVP_DL_MAX_SIZE;
                                ProjectUploadResult.ResizeUploadByteCode(PLCsysData.MemorySize);
                                IsReadEndCodeFg = false;
                                UpLoadEndCodePt = 0;
                                CurrentSubAct = SubAction.GetProgram;
                            }
                            else
                            {
                                exceptionCode = "0202.0002";//存取受拒
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            exceptionCode = "0202.0002";
                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                    }
                    break;
                case SubAction.GetProgram:
                    {

                        // ULStartPos counts bytes and each register holds two, so the register
                        // index is half the cursor. Indices below 8192 are mapped through RelayP
                        // and the rest through RelayEP. For example, cursor 16384 gives index 8192
                        // and goes through RelayEP.
                        if (ULStartPos / 2 < 8192)
                        {
                            regAddressHex = this.VFDCommRegAddressBase.RelayP((ushort)(ULStartPos / 2));
                        }
                        else
                        {
                            regAddressHex = this.VFDCommRegAddressBase.RelayEP((ushort)(ULStartPos / 2));
                        }
                        byte ByteCnt;
                        byte[] RetArray = null;

                        // Reads one block, then adjusts its byte order with SwapByteArray. A
                        // failure in either the read or the swap is reported as access denied.
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, ULCodeSize, out RetArray, out ByteCnt,false))
                        {
                            if (CommProcessUtilies.SwapByteArray(ref RetArray))
                            {
                                int PreCmpPos = 0;

                                // Searching and copying happen only while no end code has been
                                // seen. If this step is entered after the end code was found, it
                                // goes straight to disabling program access.
                                if (!IsReadEndCodeFg && UpLoadEndCodePt == 0)//still not read END command code ,then continue
                                {
                                    // Checks every adjacent pair of bytes, one byte at a time, for
                                    // 0x0F followed by 0x00, which the code treats as the end
                                    // code. UpLoadEndCodePt is the absolute offset just past it.
                                    // For example, cursor 200 with the pair at PreCmpPos 10 gives
                                    // UpLoadEndCodePt 212, and 12 bytes are copied to offsets
                                    // 200–211.
                                    for (; PreCmpPos + 1 < RetArray.Length; PreCmpPos++)
                                    {
                                        if (RetArray[PreCmpPos] == 0x0F && RetArray[PreCmpPos + 1] == 0x00)
                                        {
                                            UpLoadEndCodePt = ULStartPos + PreCmpPos + 2; //pointer to end code last address
                                            IsReadEndCodeFg = true;
                                            // When the pair starts a block, nothing is copied. The
                                            // check below then reports 0202.0011, and it does so
                                            // for any block, not only the first.
                                            if (PreCmpPos == 0)
                                                break;
                                            Array.Copy(RetArray, 0, ProjectUploadResult.UploadByteCode, ULStartPos, PreCmpPos + 2);
                                            break;
                                        }
                                    }
                                    if (!IsReadEndCodeFg)
                                    {
                                        // With no end code in the block, a full DVP_DL_MAX_SIZE
                                        // bytes are stored at the cursor, the cursor moves on, and
                                        // the same step repeats.
                                        Array.Copy(RetArray, 0, ProjectUploadResult.UploadByteCode, ULStartPos, DVP_DL_MAX_SIZE);
                                        ULStartPos = ULStartPos + DVP_DL_MAX_SIZE;

                                        CurrentSubAct = SubAction.GetProgram;
                                    }
                                    else
                                    {
                                        if (PreCmpPos == 0)
                                        {
                                            exceptionCode = "0202.0011";//PLC no program or program fail incomplete
                                            CurrentSubAct = SubAction.Failure;
                                        }
                                        else
                                            CurrentSubAct = SubAction.P_RegisterFgdisable;
                                    }
                                    // Bounds the loop. If a cursor advance reaches MemorySize with
                                    // no end code found, reading stops with access denied. For
                                    // example, with a block size of 200 and MemorySize 1000, the
                                    // fifth block without an end code moves the cursor to 1000 and
                                    // fails.
                                    if (ULStartPos >= PLCsysData.MemorySize)
                                    {
                                        exceptionCode = "0202.0002";//存取受拒
                                        CurrentSubAct = SubAction.Failure;
                                    }
                                }
                                else
                                {
                                    CurrentSubAct = SubAction.P_RegisterFgdisable;
                                }
                            }
                            else
                            {
                                exceptionCode = "0202.0002";//存取受拒
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            exceptionCode = "0202.0002";//存取受拒
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                    }
                    break;
                case SubAction.P_RegisterFgdisable:
                    {
                        //離開程式下載模式
                        SendDataBuf[0] = 0;
                        SendDataBufPt = 1;//數據內容 1 Byte

                        byte[] RecvData;
                        byte[] SentData;
                        // Command 0x19 with 0 leaves program access, and the echo must match.
                        // HaveEnablePFlag stays set, so a Failure reached later sends the disable
                        // command once more.
                        if (secondProtocolLib.SecondTransfer(SlaveID, 100, 0x01, 0x19, SendDataBuf, SendDataBufPt, out RecvData, out SentData))
                        {
                            if (RecvData.SequenceEqual(SentData))
                            {
                                CurrentSubAct = SubAction.SubPWDRead;
                            }
                            else
                            {
                                exceptionCode = "0202.0002";
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            exceptionCode = "0200.0007"; //"通訊接收超時";
                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                    }
                    break;
                case SubAction.SubPWDRead:
                    {
                        // Pwd stays empty unless a sub password is read. It is stored in the
                        // result on every path out of this step.
                        string Pwd = "";
                        if (PLCFuncFlag.SupportSubPWD)
                        {
                            SendDataBuf[0] = 0;
                            SendDataBufPt = 1;
                            byte[] RecvData;
                            byte[] SentData;
                            // Command 0x28 with one zero byte is sent first. Only the success of
                            // the transfer is checked, not the response content.
                            if (secondProtocolLib.SecondTransfer(SlaveID, 100, 0x01, 0x28, SendDataBuf, SendDataBufPt, out RecvData, out SentData))
                            {
                                if (PLCFuncFlag.SubPWDLock)
                                {
                                    //read subpwd address 0x3E0A(15882)
                                    regAddressHex = this.VFDCommRegAddressBase.RelayEP(0x3E0A);

                                    byte[] ReadData = null;
                                    byte ByteCnt;

                                    IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, 0X12, out ReadData, out ByteCnt,false);

                                    if (ReadData != null && ReadData.Count() > 0)
                                    {
                                        CommProcessUtilies.SwapByteArray(ref ReadData);
                                        // The data is expected to start with 0xC4 followed by a
                                        // count. After that, each character is preceded by its own
                                        // 0xC4 byte. For example, C4 03 C4 'a' C4 'b' C4 'c' gives
                                        // "abc". The loop stops early at the first byte that is
                                        // not 0xC4, and a missing leading 0xC4 leaves the password
                                        // empty.
                                        BinaryReader Reader = new BinaryReader(new MemoryStream(ReadData));
                                        if (Reader.ReadByte() == 0xC4)
                                        {
                                            string temp = null;
                                            Int16 DataLength = (Reader.ReadByte());
                                            for (int Ptr = 0; Ptr < DataLength; Ptr++)
                                            {
                                                char Tmpchar = (char)Reader.ReadByte();
                                                if (Tmpchar != 0xC4)
                                                    break;
                                                temp = ((char)Reader.ReadByte()).ToString();
                                                Pwd += temp;
                                            }
                                        }
                                        else
                                        {
                                            Pwd = "";
                                        }
                                        Reader = null;
                                        CurrentSubAct = SubAction.WritePasswordToPLC;
                                    }
                                    else
                                    {
                                        CurrentSubAct = SubAction.Failure;
                                        exceptionCode = "0200.0007"; //"通訊接收超時";
                                    }
                                }
                                else
                                {
                                    CurrentSubAct = SubAction.WritePasswordToPLC;
                                }
                            }
                            else
                            {
                                exceptionCode = "0200.0024";
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.WritePasswordToPLC;
                        }
                        ProjectUploadResult.PLCSubPassword = Pwd;
                        RunSubAction();
                    }
                    break;
                case SubAction.WritePasswordToPLC:
                    // True only when this run unlocked the password, so the controller must be
                    // locked again before the upload is reported as a success.
                    if (HaveUnLockPasswordFg)
                    {//operator have unlock password to ULoad the program,need to used close command,then close the password
                        // Cleared before the attempts, so a relock that fails here is not tried a
                        // second time in Failure.
                        HaveUnLockPasswordFg = false;

                        // This plain text message ends up in exceptionCode instead of a numeric
                        // code.
                        string CloseFailMsg = "Write password to PLC fail";

                        // When the controller tracks a remaining count above zero, command 0x26
                        // sends that count as a single byte (the cast keeps the low 8 bits), and
                        // then command 0x0C with a zero byte closes the password. Only transfer
                        // success is checked. In every other case the fallback
                        // WritePasswordToPLCWithoutLimitCount is used.
                        if (PLCFuncFlag.SupportPWDCount && PLCsysData.PWDRemainCount > 0)
                        {
                            Array.Clear(SendDataBuf, 0, 210);
                            byte[] RecvData;
                            byte[] SentData;
                            SendDataBuf[0] = (byte)PLCsysData.PWDRemainCount;
                            SendDataBufPt = 1;
                            if (secondProtocolLib.SecondTransfer(SlaveID, 100, 0x01, 0x26, SendDataBuf, SendDataBufPt, out RecvData, out SentData))
                            {
                                SendDataBuf[0] = 0;
                                SendDataBufPt = 1;
                                RecvData = null;
                                SentData = null;
                                if (secondProtocolLib.SecondTransfer(SlaveID, 100, 0x01, 0x0C, SendDataBuf, SendDataBufPt, out RecvData, out SentData))
                                {
                                    CurrentSubAct = SubAction.Success;
                                }
                                else
                                {
                                    exceptionCode = CloseFailMsg;
                                    CurrentSubAct = SubAction.Failure;
                                }
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0200.0007"; //"通訊接收超時";
                            }
                        }
                        else
                        {//No Support Remain Times write into Plc , use old method try to close it
                            if (WritePasswordToPLCWithoutLimitCount())
                            {
                                CurrentSubAct = SubAction.Success;
                            }
                            else
                            {
                                exceptionCode = CloseFailMsg;
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    RunSubAction();
                    break;
                case SubAction.Success:
                    {
                        HaveUnLockPasswordFg = false;//clear flag
                        // Copies whatever exceptionCode holds at this point into the result, even
                        // though the run succeeded.
                        ProjectUploadResult.UploadLastErrorMsg = exceptionCode;

                        // Trims the byte code to end just past the end code. For example, an end
                        // code ending at offset 212 gives a 212-byte result. The prefix is copied
                        // out before the resize and written back afterwards, so the content does
                        // not depend on what ResizeUploadByteCode keeps.
                        byte[] TmpBytecode = new byte[UpLoadEndCodePt];
                        Array.Copy(ProjectUploadResult.UploadByteCode, 0, TmpBytecode, 0, UpLoadEndCodePt);
                        ProjectUploadResult.ResizeUploadByteCode(UpLoadEndCodePt);
                        Array.Copy(TmpBytecode, 0, ProjectUploadResult.UploadByteCode, 0, UpLoadEndCodePt);

                        // The finish event is raised asynchronously with the result, and then
                        // control returns to the main action.
                        InvokeAsyncOnFinishEvent(OnFinishUploadProgramEvent, ProjectUploadResult, ResultStatus.Success);

                        CheckMainAction();
                    }
                    break;
                case SubAction.Failure:
                    {
                        // Cleanup on failure. If program access may still be enabled, the disable
                        // command is sent with its result ignored. If this run unlocked the
                        // password, the same relock sequence as in WritePasswordToPLC is tried,
                        // again ignoring the results. Afterwards the failure is reported with the
                        // current exceptionCode.
                        if (HaveEnablePFlag)
                        {
                            SendDataBuf[0] = 0;
                            SendDataBufPt = 1;

                            byte[] RecvData;
                            byte[] SentData;
                            secondProtocolLib.SecondTransfer(SlaveID, 100, 0x01, 0x19, SendDataBuf, SendDataBufPt, out RecvData, out SentData);
                            HaveEnablePFlag = false;
                        }
                        if (HaveUnLockPasswordFg)
                        {//operator have unlock password to ULoad the program,need to used close command,then close the password
                            if (PLCFuncFlag.SupportPWDCount && PLCsysData.PWDRemainCount > 0)
                            {
                                Array.Clear(SendDataBuf, 0, 210);
                                byte[] RecvData;
                                byte[] SentData;
                                SendDataBuf[0] = (byte)PLCsysData.PWDRemainCount;
                                SendDataBufPt = 1;
                                if (secondProtocolLib.SecondTransfer(SlaveID, 100, 0x01, 0x26, SendDataBuf, SendDataBufPt, out RecvData, out SentData))
                                {
                                    SendDataBuf[0] = 0;
                                    SendDataBufPt = 1;
                                    RecvData = null;
                                    SentData = null;
                                    secondProtocolLib.SecondTransfer(SlaveID, 100, 0x01, 0x0C, SendDataBuf, SendDataBufPt, out RecvData, out SentData);
                                }
                            }
                            else
                            {//No Support Remain Times write into Plc , use old method try to close it
                                WritePasswordToPLCWithoutLimitCount();
                            }
                            HaveUnLockPasswordFg = false;
                        }
                        ProjectUploadResult.UploadLastErrorMsg = exceptionCode;
                        InvokeAsyncOnFinishEvent(OnFinishUploadProgramEvent, ProjectUploadResult, ResultStatus.Failure);
                        CheckMainAction();
                    }
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Register write procedure. It writes the entries of PrepareToSetValueData in list order,
        /// one entry per pass of SetRegisterValue, using PrepareToSetValueDataStartPos as the
        /// cursor. The first failed write stops the run, and entries already written stay written.
        /// </summary>
        void dispatch_ControllerSetValueProcess()
        {

            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // The finish event carries CommunicationMsg. An empty list sets a message here
                    // and fails straight away. Write failures below set exceptionCode instead.
                    CommunicationMsg = "";
                    if (PrepareToSetValueData.Count > 0)
                        CurrentSubAct = SubAction.SetRegisterValue;
                    else
                    {
                        CommunicationMsg = "There is no data to be set";
                        CurrentSubAct = SubAction.Failure;
                    }
                    // The cursor is reset on both paths, so each run starts from the first entry.
                    PrepareToSetValueDataStartPos = 0;
                    RunSubAction();
                    break;
                case SubAction.SetRegisterValue:

                    if (PrepareToSetValueDataStartPos < PrepareToSetValueData.Count)
                    {
                        string TempName = PrepareToSetValueData[PrepareToSetValueDataStartPos].RegisterName;

                        regAddressHex = PrepareToSetValueData[PrepareToSetValueDataStartPos].DVPRegisterAddress;

                        // A value length of 2 writes the first 2 bytes of getRegisterValueHex, and
                        // every other length writes the first 4. The bytes are passed through
                        // SwapByteArray before TrySetValue.
                        if (PrepareToSetValueData[PrepareToSetValueDataStartPos].ValueByteLength == 2)
                        {
                            byte[] InputByte = new byte[2];
                            Array.Copy(PrepareToSetValueData[PrepareToSetValueDataStartPos].getRegisterValueHex(), InputByte, 2);
                            CommProcessUtilies.SwapByteArray(ref InputByte);

                            //AS Handle Tunnel Class
                            if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetValue(regAddressHex, InputByte, out exception,true))
                            {
                                // The cursor moves on only after a successful write, so a failure
                                // leaves it pointing at the entry that did not go through.
                                PrepareToSetValueDataStartPos++;
                                CurrentSubAct = SubAction.SetRegisterValue;
                            }
                            else
                            {
                                exceptionCode = "0200.0007"; //"通訊接收超時";
                                CurrentSubAct = SubAction.Failure;
                            }
                            InputByte = null;
                        }
                        else
                        {
                            byte[] InputByte = new byte[4];
                            Array.Copy(PrepareToSetValueData[PrepareToSetValueDataStartPos].getRegisterValueHex(), InputByte, 4);
                            CommProcessUtilies.SwapByteArray(ref InputByte);

                            //AS Handle Tunnel Class
                            if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetValue(regAddressHex, InputByte, out exception,true))
                            {
                                PrepareToSetValueDataStartPos++;
                                CurrentSubAct = SubAction.SetRegisterValue;
                            }
                            else
                            {
                                exceptionCode = "0200.0007"; //"通訊接收超時";
                                CurrentSubAct = SubAction.Failure;
                            }
                            InputByte = null;
                        }
                    }
                    else
                        CurrentSubAct = SubAction.Success;
                    RunSubAction();
                    break;
                case SubAction.Success:
                    // Both endings raise OnFinishSetWordValueEvent with CommunicationMsg and then
                    // return control to the main action.
                    InvokeAsyncOnFinishEvent(OnFinishSetWordValueEvent, CommunicationMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishSetWordValueEvent, CommunicationMsg, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }
    }
}
