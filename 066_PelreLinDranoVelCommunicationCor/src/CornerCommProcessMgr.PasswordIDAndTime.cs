/*
 * Runs the controller's password, ID and clock commands as small state machines keyed on
 * CurrentSubAct. Each dispatch_ method starts at Sub_Initial and moves to a working step. That
 * step packs fields from passwordInformation or systemTimeInformation into a byte message, sends
 * it through asCommunication to SlaveID, then sets Success or Failure and calls RunSubAction. The
 * terminal steps raise the matching OnFinish event asynchronously and then call CheckMainAction.
 * Failure details pass from the working step to the Failure step through the shared exceptionCode
 * and responseBlock fields, so the Failure step reports whatever the last working step stored
 * there.
 */
#region namespace import
using System;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Communication.Tunnel.Corner;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Communication.SecondProtocol;
using System.Threading;
using PelreLin.DranoVel.UIFramework;
#endregion

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{   
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region dispatch function

        /// <summary>
        /// Sets the password with the 4271 command. The 20-byte request holds two retry bytes, two
        /// fixed bytes, then up to 16 password characters.
        /// </summary>
        private void dispatch_ControllerPasswordSetProcess()
        {
            // Each call handles only the step named by CurrentSubAct. A step changes CurrentSubAct
            // before calling RunSubAction, so the order is Sub_Initial, PasswordSet, then Success
            // or Failure.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        // Sub_Initial sends nothing itself. It only selects PasswordSet and hands
                        // control to RunSubAction.
                        CurrentSubAct = SubAction.PasswordSet;
                        RunSubAction();
                        return;
                    }
                case SubAction.PasswordSet:
                    {
                        byte[] response;
                        // The layout is byte 0 RetryStatus, byte 1 RetryTimes, bytes 2-3 the fixed
                        // pair 0x00 0x10, and bytes 4-19 the password. A new byte array starts all
                        // zero, so a short password is zero padded to the end.
                        byte[] msgSend = new byte[20];
                        // RetryStatus is converted to a 16-bit number and then narrowed to a byte.
                        // RetryTimes is cast straight to a byte, so only its low 8 bits are sent.
                        msgSend[0] = (byte)Convert.ToInt16(passwordInformation.RetryStatus);
                        msgSend[1] = (byte)passwordInformation.RetryTimes;
                        msgSend[2] = 0x00;
                        msgSend[3] = 0x10;
                        int msgSendIndex = 4;
                        // Copies the password one character per byte from index 4. For example,
                        // "ab1" gives bytes 4-6 = 0x61 0x62 0x31 and bytes 7-19 = 0x00. An empty
                        // password leaves bytes 4-19 all zero.
                        foreach (char j in passwordInformation.Password)
                        {
                            // Any character at or above 128 is sent as 0x00 but still uses its
                            // slot, so "aé1" becomes 0x61 0x00 0x31.
                            if (j < 128)
                                msgSend[msgSendIndex] = (byte)j;
                            else
                                msgSend[msgSendIndex] = 0x00;
                            // The check runs after the write, so index 19 is filled before the
                            // loop stops. At most 16 characters are sent, and a 20-character
                            // password loses its last 4.
                            if (msgSendIndex == 19)
                                break;
                            msgSendIndex++;
                        }
                        // Returns true on success. On failure, response may be null when no reply
                        // came back, which the null check below separates from an error reply.
                        if (asCommunication.Send4271Func(SlaveID, msgSend, out response))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            // With no reply at all there is nothing to decode, so a fixed code is
                            // stored for the Failure step.
                            if (response == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                // The reply is kept as hyphenated hex text in the shared
                                // responseBlock field, for example {0x01, 0x02, 0x03} becomes
                                // "01-02-03".
                                responseBlock = BitConverter.ToString(response);
                                // Dropping the first three characters removes the first byte and
                                // its hyphen, so "01-02-03" yields "02-03". A one-byte reply such
                                // as "01" is only 2 characters long, so the guard gives an empty
                                // code instead of throwing.
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                            }
                            // The code was stored before the state changes, so the Failure step
                            // always finds the code for this attempt.
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        return;
                    }
                case SubAction.Success:
                    {
                        // Success reports an empty code and does not read exceptionCode, so a
                        // value left over from an earlier failure is never reported here.
                        InvokeAsyncOnFinishEvent(OnFinishPasswordSettingEvent, string.Empty, ResultStatus.Success);
                        CheckMainAction();
                        return;
                    }
                case SubAction.Failure:
                    {
                        // Passes the code set in the PasswordSet step as the failure detail.
                        InvokeAsyncOnFinishEvent(OnFinishPasswordSettingEvent, exceptionCode, ResultStatus.Failure);
                        CheckMainAction();
                        return;
                    }
                default:
                    {
                        // Any sub-action this switch does not name ends the process with Unknown
                        // and an empty code instead of hanging.
                        InvokeAsyncOnFinishEvent(OnFinishPasswordSettingEvent, string.Empty, ResultStatus.Unknown);
                        CheckMainAction();
                        return;
                    }
            }
        }

        /// <summary>
        /// Changes the password. It uses either the set command (4271) or the change command
        /// (4272), depending on SystemData.PasswdLock.
        /// </summary>
        private void dispatch_ControllerPasswordChangeProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        // When PasswdLock is 0, the new password goes through the plain set
                        // command and the old password is not sent. Any other value takes the
                        // change path, which sends both passwords.
                        if (SystemData.PasswdLock == 0)
                        {
                            CurrentSubAct = SubAction.PasswordSet;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.PasswordChange;
                        }
                        RunSubAction();
                        return;
                    }
                case SubAction.PasswordSet:
                    {
                        // Same 20-byte set layout as the set process, with two differences: both
                        // retry bytes are forced to 0x00, and the password comes from newPassword
                        // instead of Password.
                        byte[] response;
                        byte[] msgSend = new byte[20];
                        msgSend[0] = 0x00;
                        msgSend[1] = 0x00;
                        msgSend[2] = 0x00;
                        msgSend[3] = 0x10;
                        int msgSendIndex = 4;
                        // Only newPassword is copied here, from byte 4 up to byte 19, with the
                        // same 16-character cap and the same 0x00 for non-ASCII characters.
                        foreach (char j in passwordInformation.newPassword)
                        {
                            if (j < 128)
                                msgSend[msgSendIndex] = (byte)j;
                            else
                                msgSend[msgSendIndex] = 0x00;
                            if (msgSendIndex == 19)
                                break;
                            msgSendIndex++;
                        }
                        if (asCommunication.Send4271Func(SlaveID, msgSend, out response))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            if (response == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(response);
                                // Same trimming as elsewhere. The first reply byte is dropped, and
                                // a reply of one byte gives an empty code.
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                            }
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        return;
                    }
                case SubAction.PasswordChange:
                    {
                        byte[] response;
                        // The layout is bytes 0-1 retry fields, bytes 2-3 the fixed pair 0x00
                        // 0x10, bytes 4-19 the current Password, and bytes 20-35 newPassword. Each
                        // password field is zero padded on its own.
                        byte[] msgSend = new byte[36];
                        // The retry fields are built the same way as in the set process, so the
                        // change request carries the caller's RetryStatus and RetryTimes.
                        msgSend[0] = (byte)Convert.ToInt16(passwordInformation.RetryStatus);
                        msgSend[1] = (byte)passwordInformation.RetryTimes;
                        msgSend[2] = 0x00;
                        msgSend[3] = 0x10;
                        int msgSendIndex = 4;
                        // The first field is capped at index 19, so a long current password cannot
                        // spill into the new-password field.
                        foreach (char j in passwordInformation.Password)
                        {
                            if (j < 128)
                                msgSend[msgSendIndex] = (byte)j;
                            else
                                msgSend[msgSendIndex] = 0x00;
                            if (msgSendIndex == 19)
                                break;
                            msgSendIndex++;
                        }
                        // The new password always starts at byte 20, however many characters the
                        // first loop wrote. For example, "ab" as the old password still leaves
                        // bytes 6-19 zero before the new one starts.
                        msgSendIndex = 20;
                        foreach (char j in passwordInformation.newPassword)
                        {
                            if (j < 128)
                                msgSend[msgSendIndex] = (byte)j;
                            else
                                msgSend[msgSendIndex] = 0x00;
                            // The second field stops after writing index 35, the last byte of the
                            // buffer, so newPassword is also capped at 16 characters.
                            if (msgSendIndex == 35)
                                break;
                            msgSendIndex++;
                        }
                        // Uses the change command 4272 rather than the 4271 set command used in
                        // the other branch.
                        if (asCommunication.Send4272Func(SlaveID, msgSend, out response))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            if (response == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(response);
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                                // Only on this path, a reply whose trimmed hex text is exactly
                                // this value is replaced with the fixed code "0200.0006". Any
                                // other reply text is passed on unchanged.
                                if (exceptionCode == "C2-72-75-7E")
                                {
                                    exceptionCode = "0200.0006";
                                }
                            }
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        return;
                    }
                case SubAction.Success:
                    {
                        // Both the set branch and the change branch end here, so listeners get
                        // OnFinishPasswordChangeEvent whichever command was sent.
                        InvokeAsyncOnFinishEvent(OnFinishPasswordChangeEvent, string.Empty, ResultStatus.Success);
                        CheckMainAction();
                        return;
                    }
                case SubAction.Failure:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPasswordChangeEvent, exceptionCode, ResultStatus.Failure);
                        CheckMainAction();
                        return;
                    }
                default:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPasswordChangeEvent, string.Empty, ResultStatus.Unknown);
                        CheckMainAction();
                        return;
                    }
            }
        }

        /// <summary>
        /// Cancels the password with the 4273 command. The payload is only the current password in
        /// 16 bytes, with no retry or fixed header bytes.
        /// </summary>
        private void dispatch_ControllerPasswordCancelProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        CurrentSubAct = SubAction.PasswordCancel;
                        RunSubAction();
                        return;
                    }
                case SubAction.PasswordCancel:
                    {
                        byte[] response;
                        // There is no header, so the password starts at byte 0 and fills bytes
                        // 0-15, zero padded.
                        byte[] msgSend = new byte[16];
                        int msgSendIndex = 0;
                        // Same copy rule as the header layouts, but starting at 0. For example,
                        // "pw" gives 0x70 0x77 followed by fourteen 0x00 bytes.
                        foreach (char j in passwordInformation.Password)
                        {
                            if (j < 128)
                                msgSend[msgSendIndex] = (byte)j;
                            else
                                msgSend[msgSendIndex] = 0x00;
                            // Stops after writing index 15, so at most 16 characters are sent.
                            if (msgSendIndex == 15)
                                break;
                            msgSendIndex++;
                        }
                        if (asCommunication.Send4273Func(SlaveID, msgSend, out response))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            if (response == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(response);
                                // Failure decoding matches the set process: a null reply gets the
                                // fixed code, otherwise the reply's hex text without its first
                                // byte.
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                            }
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        return;
                    }
                case SubAction.Success:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPasswordCancelEvent, string.Empty, ResultStatus.Success);
                        CheckMainAction();
                        return;
                    }
                case SubAction.Failure:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPasswordCancelEvent, exceptionCode, ResultStatus.Failure);
                        CheckMainAction();
                        return;
                    }
                default:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPasswordCancelEvent, string.Empty, ResultStatus.Unknown);
                        CheckMainAction();
                        return;
                    }
            }
        }

        /// <summary>
        /// Checks a password with the 4274 command, using the same 16-byte password-only payload as
        /// the cancel process.
        /// </summary>
        private void dispatch_ControllerPasswordCompareProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        CurrentSubAct = SubAction.PasswordCompare;
                        RunSubAction();
                        return;
                    }
                case SubAction.PasswordCompare:
                    {
                        byte[] response;
                        byte[] msgSend = new byte[16];
                        int msgSendIndex = 0;
                        // Password is copied from byte 0 with the 16-character cap; non-ASCII
                        // characters become 0x00.
                        foreach (char j in passwordInformation.Password)
                        {
                            if (j < 128)
                                msgSend[msgSendIndex] = (byte)j;
                            else
                                msgSend[msgSendIndex] = 0x00;
                            if (msgSendIndex == 15)
                                break;
                            msgSendIndex++;
                        }
                        // The outcome depends only on this call's result. The reply content is
                        // used only to build the failure code.
                        if (asCommunication.Send4274Func(SlaveID, msgSend, out response))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            if (response == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(response);
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                            }
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        return;
                    }
                case SubAction.Success:
                    {
                        // A matching password ends as Success with an empty code. A mismatch ends
                        // as Failure carrying the reply-derived code.
                        InvokeAsyncOnFinishEvent(OnFinishPasswordCompareEvent, string.Empty, ResultStatus.Success);
                        CheckMainAction();
                        return;
                    }
                case SubAction.Failure:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPasswordCompareEvent, exceptionCode, ResultStatus.Failure);
                        CheckMainAction();
                        return;
                    }
                default:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPasswordCompareEvent, string.Empty, ResultStatus.Unknown);
                        CheckMainAction();
                        return;
                    }
            }
        }

        /// <summary>
        /// Queries the lock state with the 4278 command and four zero bytes. It reports a
        /// PasswordLockStatus value instead of an error string.
        /// </summary>
        private void dispatch_ControllerAskPositionPasswordProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        // This process does its work in Sub_Initial, so Sub_Initial sends the
                        // query here instead of handing off to a separate step.
                        byte[] response;
                        byte[] msgSend = new byte[4];
                        Array.Clear(msgSend, 0, msgSend.Length);
                        // On a successful send the reply is read by fixed index, so the reply must
                        // be at least 9 bytes long.
                        if (asCommunication.Send4278Func(SlaveID, msgSend, out response))
                        {
                            CurrentSubAct = SubAction.CheckPLCIDState;
                            // Only bytes 7 and 8 together decide the result. 0x00 followed by 0x01
                            // gives Success, and any other pair, such as 0x00 0x00, counts as
                            // unlocked.
                            if ((response[7] == 0x00) && (response[8] == 0x01))
                            {
                                CurrentSubAct = SubAction.Success;
                            }
                            else
                            {
                                // Sub_NoAction is used here as a second success outcome, not as an
                                // idle state. Its case below still reports ResultStatus.Success.
                                CurrentSubAct = SubAction.Sub_NoAction;
                            }
                        }
                        else
                        {
                            // No exceptionCode is set on this path. The Failure case reports
                            // FailureLock as its payload rather than a code string.
                            CurrentSubAct = SubAction.Failure;
                        }
                        msgSend = null;
                        response = null;
                        RunSubAction();
                        return;
                    }
                case SubAction.Success:
                    {
                        // The payload is a PasswordLockStatus, so this event has a different
                        // handler signature from the string-code events used by the other
                        // processes.
                        InvokeAsyncOnFinishEvent(OnFinishAskPositionPasswordEvent, PasswordLockStatus.LockPLCIDAndPassword, ResultStatus.Success);
                        CheckMainAction();
                        return;
                    }
                case SubAction.Sub_NoAction:
                    {
                        // An unlocked controller is still a successful query, so the status is
                        // Success with Unlock as the payload.
                        InvokeAsyncOnFinishEvent(OnFinishAskPositionPasswordEvent, PasswordLockStatus.Unlock, ResultStatus.Success);
                        CheckMainAction();
                        return;
                    }
                case SubAction.Failure:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishAskPositionPasswordEvent, PasswordLockStatus.FailureLock, ResultStatus.Failure);
                        CheckMainAction();
                        return;
                    }
                default:
                    {
                        // Unrecognised sub-actions report FailureLock with ResultStatus.Unknown,
                        // so listeners can tell them apart from a failed send.
                        InvokeAsyncOnFinishEvent(OnFinishAskPositionPasswordEvent, PasswordLockStatus.FailureLock, ResultStatus.Unknown);
                        CheckMainAction();
                        return;
                    }
            }
        }

        /// <summary>
        /// Writes the controller ID with the 4275 command. The ID comes from
        /// passwordInformation.PLCID and is packed into 16 bytes from index 0.
        /// </summary>
        private void dispatch_ControllerIDSetProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        CurrentSubAct = SubAction.SetPLCID;
                        RunSubAction();
                        return;
                    }
                case SubAction.SetPLCID:
                    {
                        byte[] response;
                        byte[] msgSend = new byte[16];
                        int msgSendIndex = 0;
                        // Same packing as the password-only commands: up to 16 characters,
                        // non-ASCII written as 0x00, and the remainder zero padded.
                        foreach (char j in passwordInformation.PLCID)
                        {
                            if (j < 128)
                                msgSend[msgSendIndex] = (byte)j;
                            else
                                msgSend[msgSendIndex] = 0x00;
                            if (msgSendIndex == 15)
                                break;
                            msgSendIndex++;
                        }
                        if (asCommunication.Send4275Func(SlaveID, msgSend, out response))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            if (response == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(response);
                                // The literal "" behaves like string.Empty here, so a one-byte
                                // reply still gives an empty code.
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : "";
                            }
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        return;
                    }
                case SubAction.Success:
                    {
                        // Reports success through the ID-setting event rather than any of the
                        // password events.
                        InvokeAsyncOnFinishEvent(OnFinishPLCIDSettingEvent, string.Empty, ResultStatus.Success);
                        CheckMainAction();
                        return;
                    }
                case SubAction.Failure:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPLCIDSettingEvent, exceptionCode, ResultStatus.Failure);
                        CheckMainAction();
                        return;
                    }
                default:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPLCIDSettingEvent, string.Empty, ResultStatus.Unknown);
                        CheckMainAction();
                        return;
                    }
            }
        }

        /// <summary>
        /// Clears the controller ID with the 4276 command, sending the current PLCID in the same
        /// 16-byte layout as the set step.
        /// </summary>
        private void dispatch_ControllerIDCancelProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        CurrentSubAct = SubAction.CancelPLCID;
                        RunSubAction();
                        return;
                    }
                case SubAction.CancelPLCID:
                    {
                        byte[] response;
                        byte[] msgSend = new byte[16];
                        int msgSendIndex = 0;
                        // The ID is copied under the same rules, from index 0 to at most index 15.
                        foreach (char j in passwordInformation.PLCID)
                        {
                            if (j < 128)
                                msgSend[msgSendIndex] = (byte)j;
                            else
                                msgSend[msgSendIndex] = 0x00;
                            if (msgSendIndex == 15)
                                break;
                            msgSendIndex++;
                        }
                        // The reply text is trimmed the same way as in the ID set process on
                        // failure.
                        if (asCommunication.Send4276Func(SlaveID, msgSend, out response))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            if (response == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(response);
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : "";
                            }
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        return;
                    }
                case SubAction.Success:
                    {
                        // Success and Failure both go through OnFinishPLCIDCancelEvent, so one
                        // handler sees every outcome of this process.
                        InvokeAsyncOnFinishEvent(OnFinishPLCIDCancelEvent, string.Empty, ResultStatus.Success);
                        CheckMainAction();
                        return;
                    }
                case SubAction.Failure:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPLCIDCancelEvent, exceptionCode, ResultStatus.Failure);
                        CheckMainAction();
                        return;
                    }
                default:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPLCIDCancelEvent, string.Empty, ResultStatus.Unknown);
                        CheckMainAction();
                        return;
                    }
            }
        }

        /// <summary>
        /// Checks the controller ID with the 4277 command, using the same 16-byte PLCID payload.
        /// </summary>
        private void dispatch_ControllerIDCompareProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        CurrentSubAct = SubAction.ComparePLCID;
                        RunSubAction();
                        return;
                    }
                case SubAction.ComparePLCID:
                    {
                        byte[] response;
                        byte[] msgSend = new byte[16];
                        int msgSendIndex = 0;
                        // Packs PLCID exactly as the set and cancel steps do, so the same ID
                        // string produces the same bytes in all three commands.
                        foreach (char j in passwordInformation.PLCID)
                        {
                            if (j < 128)
                                msgSend[msgSendIndex] = (byte)j;
                            else
                                msgSend[msgSendIndex] = 0x00;
                            if (msgSendIndex == 15)
                                break;
                            msgSendIndex++;
                        }
                        if (asCommunication.Send4277Func(SlaveID, msgSend, out response))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            if (response == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                // Unlike the other processes, the reply content is never decoded
                                // here. Any non-null failed reply maps to the fixed code
                                // "0200.0005", and a null reply still gets "0200.0007".
                                exceptionCode = "0200.0005";
                            }
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        return;
                    }
                case SubAction.Success:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPLCIDCompareEvent, string.Empty, ResultStatus.Success);
                        CheckMainAction();
                        return;
                    }
                case SubAction.Failure:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPLCIDCompareEvent, exceptionCode, ResultStatus.Failure);
                        CheckMainAction();
                        return;
                    }
                default:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishPLCIDCompareEvent, string.Empty, ResultStatus.Unknown);
                        CheckMainAction();
                        return;
                    }
            }
        }

        /// <summary>
        /// Reads the controller clock with the 4231 command, which takes no payload. The reply is
        /// turned into a SystemTimeInfo that the finish event carries.
        /// </summary>
        private void dispatch_ControllerReadTimeProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        CurrentSubAct = SubAction.ReadSystemTime;
                        RunSubAction();
                        return;
                    }
                case SubAction.ReadSystemTime:
                    {
                        byte[] response;
                        // This overload has no message argument. The reply bytes are the only
                        // input to the decoding that follows.
                        if (asCommunication.Send4231Func(SlaveID, out response))
                        {
                            // The host's byte order is passed to ToStructure, so how multi-byte
                            // fields are read depends on the machine running this code.
                            bool isLittleEndian = BitConverter.IsLittleEndian;
                            systemTimeReadResponse = new SystemTimeReadResponse();
                            // The reply is mapped onto SystemTimeReadResponse. The fields year,
                            // month, date, hour, minute, second and day are then read from that
                            // structure.
                            systemTimeReadResponse = CommProcessUtilies.ToStructure<SystemTimeReadResponse>(response, isLittleEndian);
                            // A new SystemTimeInfo is built on each successful read, so results
                            // from a previous read are not mixed into this one.
                            systemTimeInfo = new SystemTimeInfo();
                            CurrentSubAct = SubAction.Success;
                            // Date and clock are each combined from three reply fields by
                            // SystemTimeInfo's own helpers. The weekday is decoded separately from
                            // the day field.
                            systemTimeInfo.PackDate = systemTimeInfo.CombineDate(systemTimeReadResponse.year, systemTimeReadResponse.month, systemTimeReadResponse.date);
                            systemTimeInfo.PackClock = systemTimeInfo.CombineClock(systemTimeReadResponse.hour, systemTimeReadResponse.minute, systemTimeReadResponse.second);
                            systemTimeInfo.PackDay = systemTimeInfo.ParseDayInformation(systemTimeReadResponse.day);
                        }
                        else
                        {
                            // On failure systemTimeInfo is not reassigned, so the Failure event
                            // below carries whatever that field held before: an earlier result, or
                            // null if no read had succeeded.
                            if (response == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(response);
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                            }
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        return;
                    }
                case SubAction.Success:
                    {
                        // This event passes both a code and the SystemTimeInfo, unlike the
                        // password and ID events, which pass only a code.
                        InvokeAsyncOnFinishEvent(OnFinishSystemTimeReadEvent, string.Empty, systemTimeInfo, ResultStatus.Success);
                        CheckMainAction();
                        return;
                    }
                case SubAction.Failure:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishSystemTimeReadEvent, exceptionCode, systemTimeInfo, ResultStatus.Failure);
                        CheckMainAction();
                        return;
                    }
                default:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishSystemTimeReadEvent, string.Empty, systemTimeInfo, ResultStatus.Unknown);
                        CheckMainAction();
                        return;
                    }
            }
        }

        /// <summary>
        /// Sets the controller clock with the 4232 command. It sends seven packed-decimal bytes
        /// built from systemTimeInformation.
        /// </summary>
        private void dispatch_ControllerSetTimeProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        CurrentSubAct = SubAction.SetSystemTime;
                        RunSubAction();
                        return;
                    }
                case SubAction.SetSystemTime:
                    {
                        byte[] response;
                        // The byte order is year, month, date, hour, minute, second, then day
                        // last. Each byte holds one field.
                        byte[] msgSend = new byte[7];
                        // Each field becomes two decimal digits in one byte: tens in the high
                        // nibble and units in the low nibble. For example, Year 24 gives 2*16+4 =
                        // 0x24 and Month 9 gives 0x09. The formula only fits values from 0 to 99,
                        // so Year must be two digits.
                        msgSend[0] = (byte)((systemTimeInformation.Year / 10) * 16 + systemTimeInformation.Year % 10);
                        msgSend[1] = (byte)((systemTimeInformation.Month / 10) * 16 + systemTimeInformation.Month % 10);
                        msgSend[2] = (byte)((systemTimeInformation.Date / 10) * 16 + systemTimeInformation.Date % 10);
                        // Hour, minute and second use the same packing. For example, 23:59:07
                        // gives 0x23 0x59 0x07.
                        msgSend[3] = (byte)((systemTimeInformation.Hour / 10) * 16 + systemTimeInformation.Hour % 10);
                        msgSend[4] = (byte)((systemTimeInformation.Minute / 10) * 16 + systemTimeInformation.Minute % 10);
                        msgSend[5] = (byte)((systemTimeInformation.Second / 10) * 16 + systemTimeInformation.Second % 10);
                        // Day goes through the same packing. For a single-digit value the byte
                        // simply equals the value, for example 5 gives 0x05.
                        msgSend[6] = (byte)((systemTimeInformation.Day / 10) * 16 + systemTimeInformation.Day % 10);
                        if (asCommunication.Send4232Func(SlaveID, msgSend, out response))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            if (response == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(response);
                                // A failed set is reported with the same trimmed reply text as the
                                // read process, or "0200.0007" when there was no reply.
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                            }
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        return;
                    }
                case SubAction.Success:
                    {
                        // Setting the time returns no data, so this event takes only a code and a
                        // status, unlike the read event.
                        InvokeAsyncOnFinishEvent(OnFinishSystemTimeSetEvent, string.Empty, ResultStatus.Success);
                        CheckMainAction();
                        return;
                    }
                case SubAction.Failure:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishSystemTimeSetEvent, exceptionCode, ResultStatus.Failure);
                        CheckMainAction();
                        return;
                    }
                default:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishSystemTimeSetEvent, string.Empty, ResultStatus.Unknown);
                        CheckMainAction();
                        return;
                    }
            }
        }

        #endregion
    }
}
