/*
 * Runs six controller jobs as step machines through secondProtocolLib.SecondTransfer: program
 * clean, password set, change and cancel, and ID set and verify. Each dispatch method switches on
 * CurrentSubAct, performs one step, stores the next step and calls RunSubAction. The Success,
 * Failure and default branches instead raise that job's finish event with a code and status, then
 * call CheckMainAction. The steps share SendDataBuf with its payload length SendDataBufPt, the
 * exceptionCode of the latest failure, the requested values in passwordInformation, and the lock
 * and retry-count values kept in PLCsysData. Many writes count as confirmed only when the reply
 * equals the request byte for byte, and lock values read or stored by one step decide which branch
 * a later step takes.
 */
using System;
using System.Text;
using System.Linq;

using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.SecondProtocol;
using PelreLin.DranoVel.Communication.ProcessVFD.Process;

namespace PelreLin.DranoVel.Communication.CommProcessVFD.Process
{
    /// <summary>
    /// Communication Process管理器
    /// </summary>
    public partial class VFDCommProcessMgr : CommProcessManager, IECamProcessManager
    {
        /// <summary>
        /// Program-clean job. The first step samples the controller's run state. The stored ID lock
        /// and then the password lock are checked, in that order, before the clean command is sent,
        /// and either lock stops the job with its own code before any clean request goes out.
        /// </summary>
        private void dispatch_ControllerProgramCleanModeProcess()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.CheckPLCIDState;
                    // The coil at this relay address is written false and then read back. Only a
                    // failed write stops the job; a failed read leaves AH_PLC_State as it was, and
                    // the job still moves on to the ID check.
                    regAddressHex = VFDCommRegAddressBase.RelayM(1072);
                    if (this.IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(regAddressHex, false, out exception))
                    {
                        byte[] checkPLCIDStatusBuf;
                        if (this.IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetCoilStatus(regAddressHex, 1, out checkPLCIDStatusBuf, out exception))
                        {
                            // Bit 0 of the first returned byte decides the state: a set bit means
                            // Run and a clear bit means Stop.
                            if ((checkPLCIDStatusBuf[0] & 0x01) == 0x01)
                            {
                                PLCsysData.AH_PLC_State = ControllerState.Run;
                            }
                            else
                            {
                                PLCsysData.AH_PLC_State = ControllerState.Stop;
                            }
                        }
                    }
                    else
                    {
                        // Code 0200.0007 is stored throughout this file whenever an exchange with
                        // the device does not complete, here the coil write.
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.CheckPLCIDState:

                    // PLCIDLock is not read from the device in this job. It is the value last
                    // stored in PLCsysData, which the ID jobs below set to 0x00 or 0x01.
                    if (PLCsysData.PLCIDLock == 1)
                    {
                        exceptionCode = "0200.0023";
                        CurrentSubAct = SubAction.Failure;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.CheckPLCPassword;
                    }
                    RunSubAction();
                    break;
                case SubAction.CheckPLCPassword:
                    // Only the exact value 0x10 blocks the clean. The password-set path below
                    // instead requires PasswdLock to be 0x00 before writing a new password.
                    if (PLCsysData.PasswdLock == 0x10)
                    {
                        exceptionCode = "0200.0024";
                        CurrentSubAct = SubAction.Failure;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.ProgramClean;
                    }
                    RunSubAction();
                    break;
                case SubAction.ProgramClean:
                    // The first 210 bytes of the shared buffer are zeroed and the payload length
                    // is set to 0, so the clean request carries no data bytes.
                    Array.Clear(SendDataBuf, 0, 210);
                    SendDataBufPt = 0;
                    byte[] SendBuf;
                    byte[] RecieveBuf;
                    if (secondProtocolLib.SecondTransfer(SlaveID, 0x64, 0x00, 0x0B, SendDataBuf, SendDataBufPt, out SendBuf, out RecieveBuf))
                    {
                        // The clean counts as done only when the reply equals the request byte for
                        // byte, length included. A differing reply fails without setting
                        // exceptionCode, so the code reported is whatever was stored before.
                        if (RecieveBuf.SequenceEqual(SendBuf))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.Success:
                    // On success the finish event carries the Run or Stop state read in
                    // Sub_Initial in place of an error code.
                    this.InvokeAsyncOnFinishEvent(this.OnFinishProgramCleanEvent, PLCsysData.AH_PLC_State.ToString(), ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishProgramCleanEvent, exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    // Any step this job does not handle reports Unknown with an empty code and
                    // hands control back through CheckMainAction.
                    this.InvokeAsyncOnFinishEvent(this.OnFinishProgramCleanEvent, "", ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }
        #region Password相關
        /// <summary>
        /// Password-set job. It validates the input and may read the remaining-retry count. In one
        /// step it then writes the retry limit and the 4-character password; if the device echoes
        /// the password write, it sends the lock command.
        /// </summary>
        private void dispatch_ControllerPasswordSetProcess()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        // PasswordSet is stored first, and each failing check below overwrites it
                        // with Failure. Later checks still run, so when several fail the last one
                        // decides exceptionCode. For example, a 3-character password with retries
                        // enabled on a device without SupportPWDCount ends with 0202.0014 rather
                        // than 0200.0006.
                        CurrentSubAct = SubAction.PasswordSet;
                        if (passwordInformation.Password.Length != 4)
                        {
                            CurrentSubAct = SubAction.Failure;
                            exceptionCode = "0200.0006";
                        }
                        if (passwordInformation.RetryStatus == PasswordRetry.Enable)
                        {
                            if (!PLCFuncFlag.SupportPWDCount)
                            {
                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0202.0014";
                            }
                        }
                        // The count read still runs when an earlier check has already failed, so
                        // PWDRemainCount is refreshed either way. A failed read replaces the
                        // stored code with 0200.0007.
                        if (PLCFuncFlag.SupportPWDCount)
                        {
                            // 步驟一:讀取錯誤次數寄存器狀態
                            // 01 64 01 25 00 00 00 00 B0 95
                            // 01 64 02 25 00 00 00 ?? ?? ?? ... 需檢查主機回應 02之後的Byte數不可少於4碼 並且從第5碼開始檢查 可用次數為正常轉換為10進位
                            Array.Clear(SendDataBuf, 0, 210);
                            // A payload length of 1 sends one byte, which is zero because the
                            // buffer was just cleared.
                            SendDataBufPt = 1;
                            byte[] rbuf;
                            // This overload returns only the reply. No echo comparison is made
                            // here; the reply is read as data.
                            if (secondProtocolLib.SecondTransfer((byte)SlaveID, 0x64, 0x01, 0x25, SendDataBuf, SendDataBufPt, out rbuf))
                            {
                                short val = 0;
                                // 如果6&7是0表示為 0 否則是正常讀取數值
                                if (rbuf[5] != 0x00)
                                {
                                    val = rbuf[5];
                                }
                                else
                                {
                                    val = 0;
                                }
                                PLCsysData.PWDRemainCount = val;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0200.0007";
                            }
                        }
                        RunSubAction();
                    }
                    break;

                // A new password is written only while PasswdLock is 0x00. Any other value fails
                // with 0200.0024 before anything is sent.
                case SubAction.PasswordSet:
                    // 下指令密碼設定 include 01 64 01 work-count-reg retryTime

                    if (PLCsysData.PasswdLock == 0x00)
                    {
                        //設定試錯次數
                        if (passwordInformation.RetryStatus == PasswordRetry.Enable)
                        {
                            Array.Clear(SendDataBuf, 0, 210);
                            byte[] SendBuf = null;
                            byte[] RecieveBuf = null;

                            // RetryTimes goes out as a single byte, so only values 0 to 255 arrive
                            // as given.
                            SendDataBuf[0] = (byte)passwordInformation.RetryTimes;
                            SendDataBufPt = 1;
                            if (secondProtocolLib.SecondTransfer((byte)SlaveID, 0x64, 0x01, 0x26, SendDataBuf, SendDataBufPt, out SendBuf, out RecieveBuf))
                            {
                                // A completed retry write records in PLCsysData that the device
                                // keeps a retry count. The reply to this write is not compared
                                // with the request.
                                PLCsysData.SupportPWDCount = true;

                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0200.0007";
                            }
                        }
                        // Sub_Initial has held Password to 4 characters, and ASCII encoding gives
                        // one byte per character. The copy therefore fills exactly the 4-byte
                        // block placed at the start of the buffer.
                        byte[] passwd4 = new byte[4];
                        byte[] org = Encoding.ASCII.GetBytes(passwordInformation.Password);
                        System.Array.Copy(org, passwd4, org.Length);
                        System.Array.Copy(passwd4, SendDataBuf, passwd4.Length);
                        SendDataBufPt = 4;
                        {
                            byte[] SendBuf = null;
                            byte[] RecieveBuf = null;
                            // Because CurrentSubAct is tested first and && short-circuits, a
                            // failed retry write skips the password transfer entirely and keeps
                            // the 0200.0007 already stored.
                            if (CurrentSubAct != SubAction.Failure && secondProtocolLib.SecondTransfer((byte)SlaveID, 0x64, 0x01, 0x0B, SendDataBuf, SendDataBufPt, out SendBuf, out RecieveBuf))
                            {
                                // An echo equal to the request confirms the write and leads to the
                                // lock command; a differing reply fails with 0200.0024.
                                if (RecieveBuf.SequenceEqual(SendBuf))
                                {
                                    CurrentSubAct = SubAction.StartPasswordLock;
                                }
                                else
                                {
                                    CurrentSubAct = SubAction.Failure;
                                    exceptionCode = "0200.0024";
                                }
                            }

                            else
                            {

                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0200.0007";
                            }
                        }
                        passwd4 = null;

                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                        exceptionCode = "0200.0024";
                    }
                    RunSubAction();
                    break;

                case SubAction.StartPasswordLock:
                    {
                        // Only the first byte is reset and sent, so leftover buffer contents from
                        // the previous step do not matter. Any completed transfer counts as
                        // success without comparing the reply. A failure here keeps whatever
                        // exceptionCode was stored earlier.
                        SendDataBuf[0] = 0x00;
                        SendDataBufPt = 1;
                        byte[] SendBuf = null;
                        byte[] RecieveBuf = null;
                        if (secondProtocolLib.SecondTransfer(SlaveID, 0x64, 0x01, 0x0C, SendDataBuf, SendDataBufPt, out SendBuf, out RecieveBuf))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;

                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPasswordSettingEvent, "", ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPasswordSettingEvent, exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPasswordSettingEvent, "", ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }
        /// <summary>
        /// Password-change job. It validates the new password and may read the retry count. When
        /// the device is unlocked it writes the new password directly; when it is locked it first
        /// unlocks with the current password. In both cases it then sends the lock command.
        /// </summary>
        private void dispatch_ControllerPasswordChangeProcess()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        // Taken together, the two tests fail exactly when newPassword is not 4
                        // characters. Password's length is not checked here; it matters only on
                        // the locked path below, where more than 4 bytes fail with 0200.0006.
                        if (passwordInformation.Password.Length != 4 && passwordInformation.newPassword.Length != 4)
                        {
                            CurrentSubAct = SubAction.Failure;
                            exceptionCode = "0200.0006";
                        }
                        else if (passwordInformation.Password.Length == 4 && passwordInformation.newPassword.Length != 4)
                        {
                            CurrentSubAct = SubAction.Failure;
                            exceptionCode = "0200.0006";
                        }
                        else
                        {
                            CurrentSubAct = SubAction.PasswordSet;
                        }
                        // As in the set job, requesting retries on a device without
                        // SupportPWDCount fails with 0202.0014, overriding any length code stored
                        // above.
                        if (passwordInformation.RetryStatus == PasswordRetry.Enable)
                        {
                            if (!PLCFuncFlag.SupportPWDCount)
                            {
                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0202.0014";
                            }
                        }
                        if (PLCFuncFlag.SupportPWDCount)
                        {
                            // 步驟一:讀取錯誤次數寄存器狀態
                            // 01 64 01 25 00 00 00 00 B0 95
                            // 01 64 02 25 00 00 00 ?? ?? ?? ... 需檢查主機回應 02之後的Byte數不可少於4碼 並且從第5碼開始檢查 可用次數為正常轉換為10進位
                            Array.Clear(SendDataBuf, 0, 210);
                            SendDataBufPt = 1;
                            byte[] rbuf;
                            if (secondProtocolLib.SecondTransfer((byte)SlaveID, 0x64, 0x01, 0x25, SendDataBuf, SendDataBufPt, out rbuf))
                            {
                                short val = 0;
                                // 如果6&7是0表示為 0 否則是正常讀取數值
                                if (rbuf[5] != 0x00)
                                {
                                    val = rbuf[5];
                                    // Unlike the set job, this read also sets
                                    // PLCsysData.SupportPWDCount from the count: a nonzero byte at
                                    // index 5 sets it, and a zero byte clears it.
                                    PLCsysData.SupportPWDCount = true;
                                }
                                else
                                {
                                    val = 0;
                                    PLCsysData.SupportPWDCount = false;
                                }

                                PLCsysData.PWDRemainCount = val;

                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0200.0007";
                            }
                        }
                        RunSubAction();
                    }
                    break;

                // There are two paths. With PasswdLock 0x00, the new password is written as in the
                // set job. With any other value, the current password is first sent as an unlock,
                // and the retry limit and new password are written only after the device echoes
                // it.
                case SubAction.PasswordSet:
                    // 下指令密碼設定 include 01 64 01 work-count-reg retryTime
                    if (PLCsysData.PasswdLock == 0x00)
                    {
                        //設定試錯次數
                        if (passwordInformation.RetryStatus == PasswordRetry.Enable)
                        {
                            Array.Clear(SendDataBuf, 0, 210);
                            byte[] SendBuf = null;
                            byte[] RecieveBuf = null;

                            SendDataBuf[0] = (byte)passwordInformation.RetryTimes;
                            SendDataBufPt = 1;
                            if (secondProtocolLib.SecondTransfer((byte)SlaveID, 0x64, 0x01, 0x26, SendDataBuf, SendDataBufPt, out SendBuf, out RecieveBuf))
                            {
                                PLCsysData.SupportPWDCount = true;

                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0200.0007";
                            }
                        }
                        byte[] passwd4 = new byte[4];
                        // The unlocked path sends newPassword, not Password. Its 4-character
                        // length was enforced in Sub_Initial.
                        byte[] org = Encoding.ASCII.GetBytes(passwordInformation.newPassword);
                        System.Array.Copy(org, passwd4, org.Length);
                        System.Array.Copy(passwd4, SendDataBuf, passwd4.Length);
                        SendDataBufPt = 4;
                        {
                            byte[] SendBuf = null;
                            byte[] RecieveBuf = null;
                            if (CurrentSubAct != SubAction.Failure && secondProtocolLib.SecondTransfer((byte)SlaveID, 0x64, 0x01, 0x0B, SendDataBuf, SendDataBufPt, out SendBuf, out RecieveBuf))
                            {
                                if (RecieveBuf.SequenceEqual(SendBuf))
                                {
                                    CurrentSubAct = SubAction.StartPasswordLock;
                                }
                                else
                                {
                                    CurrentSubAct = SubAction.Failure;
                                    exceptionCode = "0200.0024";
                                }
                            }

                            else
                            {

                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0200.0007";
                            }
                        }
                        passwd4 = null;

                    }
                    else
                    {
                        // Locked path: Password is zero-padded into 4 bytes, so "12" goes out as
                        // 0x31 0x32 0x00 0x00. Math.Min keeps a longer password from overflowing
                        // the block before the length test below rejects it.
                        Array.Clear(SendDataBuf, 0, 210);
                        byte[] SendBuf = null;
                        byte[] RecieveBuf = null;
                        byte[] passwd4 = new byte[4];
                        byte[] org = Encoding.ASCII.GetBytes(passwordInformation.Password);
                        System.Array.Copy(org, passwd4, Math.Min(org.Length, passwd4.Length));
                        System.Array.Copy(passwd4, SendDataBuf, passwd4.Length);
                        SendDataBufPt = 4;
                        SendBuf = null;
                        RecieveBuf = null;
                        // More than 4 encoded bytes fail with 0200.0006 and nothing is sent.
                        // Passwords of 4 bytes or fewer go out with sub-code 0x0D.
                        if (org.Length > passwd4.Length)
                        {
                            CurrentSubAct = SubAction.Failure;
                            exceptionCode = "0200.0006";
                        }
                        else if (secondProtocolLib.SecondTransfer((byte)SlaveID, 0x64, 0x01, 0x0D, SendDataBuf, SendDataBufPt, out SendBuf, out RecieveBuf))
                        {
                            // A matching echo means the current password was accepted, and only
                            // then are the retry limit and the new password written.
                            if (RecieveBuf.SequenceEqual(SendBuf))
                            {
                                CurrentSubAct = SubAction.StartPasswordLock;
                                if (passwordInformation.RetryStatus == PasswordRetry.Enable)
                                {
                                    Array.Clear(SendDataBuf, 0, 210);
                                    SendDataBuf[0] = (byte)passwordInformation.RetryTimes;
                                    SendDataBufPt = 1;
                                    SendBuf = null;
                                    RecieveBuf = null;
                                    // The retry limit is written only after the unlock is echoed,
                                    // as one byte with sub-code 0x26, the same as in the unlocked
                                    // path.
                                    if (secondProtocolLib.SecondTransfer((byte)SlaveID, 0x64, 0x01, 0x26, SendDataBuf, SendDataBufPt, out SendBuf, out RecieveBuf))
                                    {

                                    }
                                    else
                                    {
                                        CurrentSubAct = SubAction.Failure;
                                        exceptionCode = "0200.0007";
                                    }
                                }
                                // Sub_Initial has held newPassword to 4 characters, so it fills
                                // the 4-byte block exactly and overwrites the old password bytes
                                // at the start of the buffer.
                                byte[] passwd4new = new byte[4];
                                byte[] orgnew = Encoding.ASCII.GetBytes(passwordInformation.newPassword);
                                System.Array.Copy(orgnew, passwd4new, orgnew.Length);
                                System.Array.Copy(passwd4new, SendDataBuf, passwd4new.Length);
                                SendDataBufPt = 4;
                                SendBuf = null;
                                RecieveBuf = null;
                                // The new password uses sub-code 0x0B as in the unlocked path, and
                                // a matching echo again leads to StartPasswordLock.
                                if (secondProtocolLib.SecondTransfer((byte)SlaveID, 0x64, 0x01, 0x0B, SendDataBuf, SendDataBufPt, out SendBuf, out RecieveBuf))
                                {
                                    if (RecieveBuf.SequenceEqual(SendBuf))
                                    {
                                        CurrentSubAct = SubAction.StartPasswordLock;
                                    }
                                    else
                                    {
                                        CurrentSubAct = SubAction.Failure;
                                        exceptionCode = "0200.0024";

                                    }
                                }
                                else
                                {

                                    CurrentSubAct = SubAction.Failure;
                                    exceptionCode = "0200.0007";
                                }
                                org = null;
                            }
                            else
                            {
                                // A rejected current password lowers the remaining count by one
                                // but never below -1: 3 becomes 2, 0 becomes -1, and -1 stays -1.
                                PLCsysData.PWDRemainCount = PLCsysData.PWDRemainCount > -1 ? (short)(PLCsysData.PWDRemainCount - 1) : (short)-1;
                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0200.0024";

                            }
                        }

                        else
                        {

                            CurrentSubAct = SubAction.Failure;
                            exceptionCode = "0200.0007";
                        }
                        org = null;
                    }
                    RunSubAction();
                    break;

                case SubAction.StartPasswordLock:
                    {
                        // This is the same lock command as in the set job: one zero byte with
                        // sub-code 0x0C, accepted on any completed transfer without comparing the
                        // reply.
                        SendDataBuf[0] = 0x00;
                        SendDataBufPt = 1;
                        byte[] SendBuf = null;
                        byte[] RecieveBuf = null;
                        if (secondProtocolLib.SecondTransfer(SlaveID, 0x64, 0x01, 0x0C, SendDataBuf, SendDataBufPt, out SendBuf, out RecieveBuf))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;

                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPasswordChangeEvent, "", ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPasswordChangeEvent, exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPasswordChangeEvent, "", ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }
        /// <summary>
        /// Password-cancel job. It checks that Password is 4 characters, then sends it with
        /// sub-code 0x0D. An echoed reply removes the password and clears the retry-count flag.
        /// </summary>
        private void dispatch_ControllerPasswordCancelProcess()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        // Only the length is checked here. Unlike the set and change jobs, no
                        // retry-count read or SupportPWDCount test is made.
                        CurrentSubAct = SubAction.PasswordCancel;
                        if (passwordInformation.Password.Length != 4)
                        {
                            CurrentSubAct = SubAction.Failure;
                            exceptionCode = "0200.0006";
                        }
                        RunSubAction();
                    }
                    break;
                case SubAction.PasswordCancel:
                    // 下指令解除PLC密碼
                    {
                        Array.Clear(SendDataBuf, 0, 210);
                        byte[] SendBuf = null;
                        byte[] RecieveBuf = null;
                        byte[] passwd4 = new byte[4];
                        byte[] org = Encoding.ASCII.GetBytes(passwordInformation.Password);
                        // Sub_Initial allows only 4 characters, so the ASCII bytes fill the 4-byte
                        // block exactly.
                        System.Array.Copy(org, passwd4, org.Length);
                        System.Array.Copy(passwd4, SendDataBuf, passwd4.Length);
                        SendDataBufPt = 4;
                        SendBuf = null;
                        RecieveBuf = null;
                        if (secondProtocolLib.SecondTransfer((byte)SlaveID, 0x64, 0x01, 0x0D, SendDataBuf, SendDataBufPt, out SendBuf, out RecieveBuf))
                        {
                            if (RecieveBuf.SequenceEqual(SendBuf))
                            {
                                CurrentSubAct = SubAction.Success;
                                // With the password removed, PLCsysData no longer records
                                // retry-count support.
                                PLCsysData.SupportPWDCount = false;
                            }
                            else
                            {
                                // A rejected password uses the same floor as the change job: the
                                // count drops by one per failure, down to -1.
                                PLCsysData.PWDRemainCount = PLCsysData.PWDRemainCount > -1 ? (short)(PLCsysData.PWDRemainCount - 1) : (short)-1;
                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0200.0024";

                            }
                        }

                        else
                        {

                            CurrentSubAct = SubAction.Failure;
                            exceptionCode = "0200.0007";
                        }
                        org = null;
                    }
                    RunSubAction();
                    break;

                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPasswordCancelEvent, "", ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPasswordCancelEvent, exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPasswordCancelEvent, "", ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }
        #endregion Password相關
        #region
        /// <summary>
        /// ID-set job. It checks the ID length and device support, then reads the ID lock state
        /// from the device. The ID is written only if the device reports it unlocked.
        /// </summary>
        private void dispatch_ControllerIDSetProcess()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:

                    CurrentSubAct = SubAction.SetPLCID;
                    // Allowed IDs are 4 to 8 characters, so 8 passes and 9 fails with 0200.0023. A
                    // device without SupportPLCID then overrides that with 0202.0014.
                    if (passwordInformation.PLCID.Length > 8 || passwordInformation.PLCID.Length < 4)
                    {
                        CurrentSubAct = SubAction.Failure;
                        exceptionCode = "0200.0023";
                    }
                    if (!PLCFuncFlag.SupportPLCID)
                    {
                        CurrentSubAct = SubAction.Failure;
                        exceptionCode = "0202.0014";
                    }
                    // The lock-state read is still sent when a check above has already failed. Its
                    // outcome can replace the stored code with 0200.0007 but never turns Failure
                    // back into SetPLCID.
                    Array.Clear(SendDataBuf, 0, 210);
                    SendDataBuf[0] = 0x00;
                    SendDataBufPt = 1;
                    byte[] LockStausbuf;// 6:1 由於字元為Reg 因此寫入2Byte得到的答案由于6開始
                    if (secondProtocolLib.SecondTransfer(SlaveID, 0x64, 0x01, 0x2A, SendDataBuf, SendDataBufPt, out LockStausbuf))
                    {
                        // Byte index 5 of the reply holds the lock state. 0x00 stores unlocked
                        // (0x00), 0xFF stores locked (0x01), and any other value fails with
                        // 0200.0007.
                        if (LockStausbuf[5] == 0x00)
                        {
                            PLCsysData.PLCIDLock = 0x00;
                        }
                        else if (LockStausbuf[5] == 0xFF)
                        {
                            PLCsysData.PLCIDLock = 0x01;
                        }
                        else
                        {
                            // An unexpected lock byte leaves PLCIDLock at its previous value.
                            exceptionCode = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();

                    break;

                case SubAction.SetPLCID:
                    byte[] SendBuf = null;
                    byte[] RecieveBuf = null;
                    // Only an unlocked ID may be written. A locked one fails with 0200.0005 and
                    // nothing is sent.
                    if (PLCsysData.PLCIDLock == 0x00)
                    {
                        Array.Clear(SendDataBuf, 0, 210);
                        // ASCII gives one byte per character, so the ID bytes and the payload
                        // length both equal PLCID.Length, 4 to 8 bytes, written with sub-code
                        // 0x29.
                        byte[] strbuf = new byte[passwordInformation.PLCID.Length];
                        byte[] org = Encoding.ASCII.GetBytes(passwordInformation.PLCID);
                        System.Array.Copy(org, strbuf, org.Length);
                        System.Array.Copy(strbuf, SendDataBuf, strbuf.Length);
                        SendDataBufPt = passwordInformation.PLCID.Length;
                        if (secondProtocolLib.SecondTransfer(SlaveID, 0x64, 0x01, 0x29, SendDataBuf, SendDataBufPt, out SendBuf, out RecieveBuf))
                        {
                            // The write is confirmed only by an echo equal to the request; a
                            // differing reply fails with 0200.0024.
                            if (RecieveBuf.SequenceEqual(SendBuf))
                            {
                                CurrentSubAct = SubAction.Success;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0200.0024";
                            }
                        }

                        else
                        {

                            CurrentSubAct = SubAction.Failure;
                            exceptionCode = "0200.0007";
                        }
                        strbuf = null;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                        exceptionCode = "0200.0005";
                    }
                    RunSubAction();
                    break;

                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPLCIDSettingEvent, "", ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPLCIDSettingEvent, exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPLCIDSettingEvent, "", ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }
        /// <summary>
        /// ID-verify job. It runs the same input checks and lock-state read as the ID-set job, then
        /// sends the ID for comparison only when the device reports it locked.
        /// </summary>
        private void dispatch_ControllerIDVerifyProcess()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // Validation and the lock read below follow the ID-set job step for step,
                    // including the codes they store.
                    CurrentSubAct = SubAction.VerifyPLCID;
                    if (passwordInformation.PLCID.Length > 8 || passwordInformation.PLCID.Length < 4)
                    {
                        CurrentSubAct = SubAction.Failure;
                        exceptionCode = "0200.0023";
                    }
                    if (!PLCFuncFlag.SupportPLCID)
                    {
                        CurrentSubAct = SubAction.Failure;
                        exceptionCode = "0202.0014";
                    }
                    Array.Clear(SendDataBuf, 0, 210);
                    SendDataBuf[0] = 0x00;
                    SendDataBufPt = 1;
                    byte[] LockStausbuf;
                    // 1. 接收判斷可能為任何指令 06才正常讀取
                    // 64 01 06 2A 00 00 

                    if (secondProtocolLib.SecondTransfer(SlaveID, 0x64, 0x01, 0x2A, SendDataBuf, SendDataBufPt, out LockStausbuf))
                    {
                        if (LockStausbuf[5] == 0x00)
                        {
                            PLCsysData.PLCIDLock = 0x00;
                        }
                        else if (LockStausbuf[5] == 0xFF)
                        {
                            PLCsysData.PLCIDLock = 0x01;
                        }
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
                    RunSubAction();
                    break;

                case SubAction.VerifyPLCID:
                    // 下指令驗證PLCID rcv
                    byte[] SendBuf = null;
                    byte[] RecieveBuf = null;

                    // An unlocked device has no ID to compare, so the job succeeds without sending
                    // anything. A locked device is sent the ID with sub-code 0x2A, the code used
                    // above to read the lock state, but now carrying 4 to 8 ID bytes.
                    if (PLCsysData.PLCIDLock == 0x01)
                    {
                        Array.Clear(SendDataBuf, 0, 210);
                        byte[] IDstrbuf = new byte[passwordInformation.PLCID.Length];
                        byte[] IDorg = Encoding.ASCII.GetBytes(passwordInformation.PLCID);
                        System.Array.Copy(IDorg, IDstrbuf, IDorg.Length);
                        System.Array.Copy(IDstrbuf, SendDataBuf, IDstrbuf.Length);
                        SendDataBufPt = passwordInformation.PLCID.Length;
                        if (secondProtocolLib.SecondTransfer(SlaveID, 0x64, 0x01, 0x2A, SendDataBuf, SendDataBufPt, out SendBuf, out RecieveBuf))
                        {
                            // A matching echo means the ID was accepted, and the buffer is reset
                            // to a single zero byte before reporting success. A differing reply
                            // fails with 0200.0024.
                            if (RecieveBuf.SequenceEqual(SendBuf))
                            {
                                Array.Clear(SendDataBuf, 0, 210);
                                SendDataBuf[0] = 0x00;
                                SendDataBufPt = 1;
                                CurrentSubAct = SubAction.Success;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                                exceptionCode = "0200.0024";
                            }
                        }

                        else
                        {

                            CurrentSubAct = SubAction.Failure;
                            exceptionCode = "0200.0007";
                        }
                        IDstrbuf = null;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    RunSubAction();
                    break;

                case SubAction.Success:
                    // The compare event reports success both for an accepted ID and for an
                    // unlocked device, with an empty code in each case.
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPLCIDCompareEvent, "", ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPLCIDCompareEvent, exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishPLCIDCompareEvent, "", ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }
        #endregion Device ID Lock 相關
    }
}
