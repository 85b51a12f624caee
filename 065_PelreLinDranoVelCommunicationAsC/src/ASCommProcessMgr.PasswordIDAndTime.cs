/*
 * Runs the controller's password, ID-lock and clock requests as small state machines inside the
 * partial ASCommProcessMgr, one dispatch method per operation, all keyed on the shared
 * CurrentSubAct field. Each method moves from Sub_Initial to a work step, which packs a byte frame
 * from passwordInformation or systemTimeInformation and sends it through one
 * asCommunication.SendXXFunc call. The send's result picks Success or Failure, and RunSubAction is
 * called again with that new sub-action. The terminal branches raise the operation's finish event
 * through InvokeAsyncOnFinishEvent and then call CheckMainAction. Failure text is carried between
 * steps in the shared responseBlock and exceptionCode fields.
 */
using System;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.AS;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region Authority Protect

        /// <summary>
        /// Controller密碼密碼變更流程
        /// </summary>
        private void dispatch_ControllerPasswordChangeProcess()
        {
            // Each call handles one step. Every non-terminal branch stores the next step in
            // CurrentSubAct before calling RunSubAction, so the order of those two lines matters.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // A PasswdLock of zero takes the first-time set path, which sends only the new
                    // password. Any other value takes the change path, which also sends the
                    // current password so the controller can check it.
                    if (SystemData.PasswdLock == 0)
                    {
                        CurrentSubAct = SubAction.PasswordSet;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.PasswordChange;
                    }

                    this.RunSubAction();
                    break;

                case SubAction.PasswordSet:
                    // The frame is 20 bytes: two leading zero bytes, a start address, a character
                    // count, then at most 16 password bytes at offsets 4 to 19. Slots that are not
                    // written stay zero from the array allocation.
                    byte[] RBX_PassChange_Old = new byte[20];
                    RBX_PassChange_Old[0] = 0x00;
                    RBX_PassChange_Old[1] = 0x00;
                    RBX_PassChange_Old[2] = 0;   // Start Address
                    RBX_PassChange_Old[3] = PLC_LABEL_LEN_AS;   // Characters number
                    int Index_PassChange = 4;
                    // Each element is taken as an int code. Codes below 128 are copied as one
                    // byte, and anything else is sent as 0. For "ab" the frame holds 0x61 at
                    // offset 4, 0x62 at offset 5, and zeros up to offset 19.
                    foreach (int PassChar in passwordInformation.newPassword)
                    {
                        if (PassChar < 128)
                        {
                            RBX_PassChange_Old[Index_PassChange] = (byte)PassChar;
                        }
                        else
                        {
                            RBX_PassChange_Old[Index_PassChange] = 0;
                        }

                        // The loop stops right after writing the last slot, so a password longer
                        // than the 16 free bytes is cut off instead of overrunning the array.
                        if (Index_PassChange == RBX_PassChange_Old.Length - 1)
                        {
                            break;
                        }
                        Index_PassChange += 1;
                    }


                    // result is only read on failure. A non-null result is turned into an error
                    // code, and a null result is treated as no reply.
                    if (asCommunication.Send4271Func(this.SlaveID, RBX_PassChange_Old, out byte[] result))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        if (result != null)
                        {
                            // BitConverter.ToString gives dash-separated hex pairs, and
                            // Substring(3) drops the first pair and its dash. For bytes {0x01,
                            // 0x02, 0x03} the text is "01-02-03" and the code becomes "02-03". A
                            // reply of one byte gives an empty code.
                            responseBlock = BitConverter.ToString(result);
                            exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                        }
                        else
                        {
                            exceptionCode = "0200.0007";    //NO_RESPONSE
                        }

                        CurrentSubAct = SubAction.Failure;
                    }

                    // With Success or Failure now set, this call moves on to the branch that
                    // reports the result.
                    this.RunSubAction();
                    break;

                case SubAction.PasswordChange:
                    // The frame is 36 bytes. Offsets 0 and 1 carry the retry status and retry
                    // count, 2 and 3 carry the start address and character count, 4 to 19 hold the
                    // current password, and 20 to 35 hold the new one.
                    byte[] RBX_PassChange = new byte[36];

                    // Both retry values are cast straight to byte, so only their low 8 bits reach
                    // the frame.
                    RBX_PassChange[0] = (byte)passwordInformation.RetryStatus;
                    RBX_PassChange[1] = (byte)passwordInformation.RetryTimes;
                    RBX_PassChange[2] = 0;   // Start Address
                    RBX_PassChange[3] = PLC_LABEL_LEN_AS;   // Characters number

                    int Index = 4;
                    // The current password uses the same rule as the set path: codes of 128 and up
                    // become 0, and unused slots stay zero.
                    foreach (int PassChar in passwordInformation.Password)
                    {
                        if (PassChar < 128)
                        {
                            RBX_PassChange[Index] = (byte)PassChar;
                        }
                        else
                        {
                            RBX_PassChange[Index] = 0x00;
                        }

                        // The current password fills at most the 16 bytes before offset 20.
                        if (Index == 20 - 1)
                        {
                            break;
                        }
                        Index += 1;
                    }

                    // Index is reset to 20 whatever the current password's length, so a short
                    // current password leaves zero padding before the new one and never shifts it.
                    Index = 20;
                    foreach (int PassChar in passwordInformation.newPassword)
                    {
                        if (PassChar < 128)
                        {
                            RBX_PassChange[Index] = (byte)PassChar;
                        }
                        else
                        {
                            RBX_PassChange[Index] = 0;
                        }

                        // The new password stops at the last array slot, offset 35, which caps it
                        // at 16 bytes as well.
                        if (Index == RBX_PassChange.Length - 1)
                        {
                            break;
                        }
                        Index += 1;
                    }

                    // On success the controller has accepted the current password and taken the
                    // new one. On failure the code below tells a rejected password apart from
                    // other errors.
                    if (asCommunication.Send4272Func(this.SlaveID, RBX_PassChange, out byte[] result2))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        if (result2 != null)
                        {
                            responseBlock = BitConverter.ToString(result2);
                            exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;

                            // When the trimmed error text equals the string form of CmdState72Err,
                            // it is replaced with the fixed password-mismatch code, so callers get
                            // one code for a wrong current password.
                            if (exceptionCode == MessageFromAS.CmdState72Err.ToString())
                            {
                                exceptionCode = "0200.0006";    //PASSWORD_NOT_MATCH
                            }
                        }
                        else
                        {
                            exceptionCode = "0200.0007";    //NO_RESPONSE
                        }

                        CurrentSubAct = SubAction.Failure;
                    }

                    this.RunSubAction();
                    break;

                case SubAction.Success:
                    // The success event passes an empty error string, and the failure branch
                    // passes whatever exceptionCode the send step stored.
                    InvokeAsyncOnFinishEvent(OnFinishPasswordChangeEvent, "", ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishPasswordChangeEvent, exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    // Any sub-action this switch does not know, such as one left over from another
                    // operation, ends the flow with Unknown instead of stalling it.
                    InvokeAsyncOnFinishEvent(OnFinishPasswordChangeEvent, "", ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Controller密碼取消流程
        /// </summary>
        private void dispatch_ControllerPasswordCancelProcess()
        {
            // This flow has a single work step, PasswordCancel, reached from Sub_Initial.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.PasswordCancel;
                    this.RunSubAction();
                    break;

                case SubAction.PasswordCancel:
                    // Unlike the set and change frames there is no header: the current password
                    // starts at offset 0 and fills up to PLC_LABEL_LEN_AS bytes, and the rest stay
                    // zero.
                    byte[] RBX_PassCancel = new byte[PLC_LABEL_LEN_AS];

                    int Index = 0;
                    foreach (int PassChar in passwordInformation.Password)
                    {
                        if (PassChar < 128)
                        {
                            RBX_PassCancel[Index] = (byte)PassChar;
                        }
                        else
                        {
                            RBX_PassCancel[Index] = 0;
                        }

                        // The loop breaks after writing the final slot, so characters past
                        // PLC_LABEL_LEN_AS are dropped.
                        if (Index == RBX_PassCancel.Length - 1)
                        {
                            break;
                        }
                        Index += 1;
                    }

                    // Same error handling as the other sends: reply bytes after the first become
                    // exceptionCode, and a null reply gets the no-response code.
                    if (asCommunication.Send4273Func(this.SlaveID, RBX_PassCancel, out byte[] result))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        if (result != null)
                        {
                            responseBlock = BitConverter.ToString(result);
                            exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                        }
                        else
                        {
                            exceptionCode = "0200.0007";    //NO_RESPONSE
                        }

                        CurrentSubAct = SubAction.Failure;
                    }

                    this.RunSubAction();
                    break;

                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishPasswordCancelEvent, "", ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishPasswordCancelEvent, exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    InvokeAsyncOnFinishEvent(OnFinishPasswordCancelEvent, "", ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Controller密碼密碼比對流程
        /// </summary>
        private void dispatch_ControllerPasswordCompareProcess()
        {
            // Compare sends the same header-less password frame as cancel, but through
            // Send4274Func, and success means the controller accepted the password.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.PasswordCompare;
                    this.RunSubAction();
                    break;

                case SubAction.PasswordCompare:
                    // Bytes are written from offset 0; codes of 128 and up become 0, and slots
                    // past the password's end stay zero.
                    byte[] RBX_PassCompare = new byte[PLC_LABEL_LEN_AS];

                    int Index = 0;
                    foreach (int PassChar in passwordInformation.Password)
                    {
                        if (PassChar < 128)
                        {
                            RBX_PassCompare[Index] = (byte)PassChar;
                        }
                        else
                        {
                            RBX_PassCompare[Index] = 0;
                        }

                        if (Index == RBX_PassCompare.Length - 1)
                        {
                            break;
                        }
                        Index += 1;
                    }

                    // Failure is passed on through exceptionCode, and no password-mismatch mapping
                    // is done here as in the change flow.
                    if (asCommunication.Send4274Func(this.SlaveID, RBX_PassCompare, out byte[] result))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        if (result != null)
                        {
                            responseBlock = BitConverter.ToString(result);
                            exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                        }
                        else
                        {
                            exceptionCode = "0200.0007";    //NO_RESPONSE
                        }

                        CurrentSubAct = SubAction.Failure;
                    }

                    this.RunSubAction();
                    break;

                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishPasswordCompareEvent, "", ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishPasswordCompareEvent, exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    InvokeAsyncOnFinishEvent(OnFinishPasswordCompareEvent, "", ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Controller 查詢密碼鎖定狀態流程
        /// </summary>
        private void dispatch_ControllerAskPositionPasswordProcess()
        {
            // There is no separate work step here: Sub_Initial sends the query and turns the reply
            // straight into one of three ending sub-actions.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // Query password status (Ex: locked/unlocked)
                    byte[] RBX_QueryPassword_Data = new byte[4];
                    // The query payload is four zero bytes.
                    System.Array.Clear(RBX_QueryPassword_Data, 0, RBX_QueryPassword_Data.Length);

                    if (asCommunication.Send4278Func(this.SlaveID, RBX_QueryPassword_Data, out byte[] result))
                    {
                        CurrentSubAct = SubAction.CheckPLCIDState;

                        // Only bytes 7 and 8 of the reply are checked. The pair 0x00, 0x01 is
                        // reported as LockPLCIDAndPassword, and any other pair as NoLock, both
                        // with a Success status.
                        if (result[7] == 0x00
                            && result[8] == 0x01)
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            // Sub_NoAction marks a good reply that shows no lock, which keeps it
                            // apart from a failed send.
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                    }
                    else
                    {
                        // This flow leaves exceptionCode unset, so a failed query is reported only
                        // through FailureLock and the Failure status.
                        CurrentSubAct = SubAction.Failure;
                    }
                    RBX_QueryPassword_Data = null;
                    result = null;

                    this.RunSubAction();
                    break;

                case SubAction.Success:
                    // The finish event for this flow carries a PasswordLockStatus where the other
                    // flows pass an error string.
                    InvokeAsyncOnFinishEvent(OnFinishAskPositionPasswordEvent, PasswordLockStatus.LockPLCIDAndPassword, ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(OnFinishAskPositionPasswordEvent, PasswordLockStatus.NoLock, ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishAskPositionPasswordEvent, PasswordLockStatus.FailureLock, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    InvokeAsyncOnFinishEvent(OnFinishAskPositionPasswordEvent, PasswordLockStatus.FailureLock, ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// controller Password Lock File Function
        /// </summary>
        private void dispatch_ControllerIDSetProcess()
        {
            // Setting the ID is one send step, SetPLCID, between Sub_Initial and the result
            // branches.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.SetPLCID;
                    this.RunSubAction();
                    break;

                case SubAction.SetPLCID:
                    // The PLCID is written from offset 0 with the usual rule: codes below 128 are
                    // copied, others become 0.
                    byte[] RBX_PassID_Lock = new byte[PLC_LABEL_LEN_AS];

                    int Index = 0;
                    foreach (int PassChar in passwordInformation.PLCID)
                    {
                        if (PassChar < 128)
                        {
                            RBX_PassID_Lock[Index] = (byte)PassChar;
                        }
                        else
                        {
                            RBX_PassID_Lock[Index] = 0x00;
                        }

                        // The loop stops at the second-to-last slot, so the final byte of the
                        // frame is always zero and the ID holds at most PLC_LABEL_LEN_AS - 1
                        // characters.
                        if (Index == RBX_PassID_Lock.Length - 1 - 1)    //位置為Index15的Bit預留
                        {
                            break;
                        }
                        Index += 1;
                    }
                    // A failed send leaves the trimmed reply text, or the no-response code, in
                    // exceptionCode for the Failure branch.
                    if (asCommunication.Send4275Func(this.SlaveID, RBX_PassID_Lock, out byte[] result))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        if (result != null)
                        {
                            responseBlock = BitConverter.ToString(result);
                            exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : "";
                        }
                        else
                        {
                            exceptionCode = "0200.0007";    //NO_RESPONSE
                        }

                        CurrentSubAct = SubAction.Failure;
                    }

                    this.RunSubAction();
                    break;

                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishPLCIDSettingEvent, "", ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishPLCIDSettingEvent, exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    InvokeAsyncOnFinishEvent(OnFinishPLCIDSettingEvent, "", ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// controller Password Unlock File Function
        /// </summary>
        private void dispatch_ControllerIDCancelProcess()
        {
            // Cancelling the ID builds the same frame as setting it and sends it through
            // Send4276Func.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.CancelPLCID;
                    this.RunSubAction();
                    break;

                case SubAction.CancelPLCID:
                    byte[] RBX_PassID_Unlock = new byte[PLC_LABEL_LEN_AS];

                    int Index = 0;
                    foreach (int PassChar in passwordInformation.PLCID)
                    {
                        if (PassChar < 128)
                        {
                            RBX_PassID_Unlock[Index] = (byte)PassChar;
                        }
                        else
                        {
                            RBX_PassID_Unlock[Index] = 0x00;
                        }

                        // As in the set flow, the last byte is kept zero, so a PLCID longer than
                        // PLC_LABEL_LEN_AS - 1 characters is cut off.
                        if (Index == RBX_PassID_Unlock.Length - 1 - 1)    //位置為Index15的Bit預留
                        {
                            break;
                        }
                        Index += 1;
                    }

                    // Success is reported with an empty string, and failure with the code taken
                    // from the reply, or the no-response code.
                    if (asCommunication.Send4276Func(this.SlaveID, RBX_PassID_Unlock, out byte[] result))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        if (result != null)
                        {
                            responseBlock = BitConverter.ToString(result);
                            exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : "";
                        }
                        else
                        {
                            exceptionCode = "0200.0007";    //NO_RESPONSE
                        }

                        CurrentSubAct = SubAction.Failure;
                    }

                    this.RunSubAction();
                    break;

                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishPLCIDCancelEvent, "", ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishPLCIDCancelEvent, exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    InvokeAsyncOnFinishEvent(OnFinishPLCIDCancelEvent, "", ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// controller Password Compare File Function
        /// </summary>
        private void dispatch_ControllerIDCompareProcess()
        {
            // The compare frame is built exactly like the cancel frame and is sent with
            // Send4277Func.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.ComparePLCID;
                    this.RunSubAction();
                    break;

                case SubAction.ComparePLCID:
                    byte[] RBX_PassID = new byte[PLC_LABEL_LEN_AS];

                    int Index = 0;
                    // Same packing as the set and cancel flows: one byte per character from offset
                    // 0, non-ASCII codes written as 0.
                    foreach (int PassChar in passwordInformation.PLCID)
                    {
                        if (PassChar < 128)
                        {
                            RBX_PassID[Index] = (byte)PassChar;
                        }
                        else
                        {
                            RBX_PassID[Index] = 0x00;
                        }

                        // The break leaves the final byte untouched at zero.
                        if (Index == RBX_PassID.Length - 1 - 1)    //位置為Index15的Bit預留
                        {
                            break;
                        }
                        Index += 1;
                    }

                    // As in the other ID flows, a failed send sets exceptionCode before Failure is
                    // chosen.
                    if (asCommunication.Send4277Func(this.SlaveID, RBX_PassID, out byte[] result))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        if (result != null)
                        {
                            responseBlock = BitConverter.ToString(result);
                            exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : "";
                        }
                        else
                        {
                            exceptionCode = "0200.0007";    //NO_RESPONSE
                        }

                        CurrentSubAct = SubAction.Failure;
                    }

                    this.RunSubAction();
                    break;

                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishPLCIDCompareEvent, "", ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishPLCIDCompareEvent, exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    InvokeAsyncOnFinishEvent(OnFinishPLCIDCompareEvent, "", ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }

        #endregion Authority Protect

        #region 控制器

        /// <summary>
        /// 讀取時間流程
        /// </summary>
        private void dispatch_ControllerReadTimeProcess()
        {
            // Reading the clock sends no payload. The reply is mapped onto SystemTimeReadResponse
            // and repacked into systemTimeInfo for the finish event.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.ReadSystemTime;
                    this.RunSubAction();
                    break;

                case SubAction.ReadSystemTime:
                    // Send4231Func takes only the slave ID. The clock fields come back in result.
                    if (asCommunication.Send4231Func(this.SlaveID, out byte[] result) == true)
                    {
                        var littleEndian = BitConverter.IsLittleEndian;
                        systemTimeReadResponse = new SystemTimeReadResponse();
                        // The host's byte order is passed so that ToStructure can read the
                        // multi-byte fields of the reply correctly. The SystemTimeReadResponse
                        // built on the line above is replaced by this result.
                        systemTimeReadResponse = CommProcessUtilies.ToStructure<SystemTimeReadResponse>(result, littleEndian);
                        systemTimeInfo = new SystemTimeInfo();
                        CurrentSubAct = SubAction.Success;

                        // 打包系統時間訊息
                        systemTimeInfo.PackDate = systemTimeInfo.CombineDate(systemTimeReadResponse.year, systemTimeReadResponse.month, systemTimeReadResponse.date);
                        // PackDate, PackClock and PackDay are filled from the decoded fields
                        // through SystemTimeInfo's own helpers. Setting CurrentSubAct first does
                        // not change the outcome, since the state is only read at the next
                        // RunSubAction.
                        systemTimeInfo.PackClock = systemTimeInfo.CombineClock(systemTimeReadResponse.hour, systemTimeReadResponse.minute, systemTimeReadResponse.second);
                        systemTimeInfo.PackDay = systemTimeInfo.ParseDayInformation(systemTimeReadResponse.day);
                    }
                    else
                    {
                        // On failure systemTimeInfo is not rebuilt, so the Failure event passes
                        // whatever value the field already held.
                        if (result != null)
                        {
                            responseBlock = BitConverter.ToString(result);
                            exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                        }
                        else
                        {
                            exceptionCode = "0200.0007";    //NO_RESPONSE
                        }

                        CurrentSubAct = SubAction.Failure;
                    }

                    this.RunSubAction();
                    break;

                case SubAction.Success:
                    // This event overload also carries the packed time, so listeners get the date,
                    // clock and weekday along with the status.
                    InvokeAsyncOnFinishEvent(OnFinishSystemTimeReadEvent, string.Empty, systemTimeInfo, ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishSystemTimeReadEvent, exceptionCode, systemTimeInfo, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    InvokeAsyncOnFinishEvent(OnFinishSystemTimeReadEvent, string.Empty, systemTimeInfo, ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// 設定時間流程
        /// </summary>
        private void dispatch_ControllerSetTimeProcess()
        {
            // Setting the clock packs systemTimeInformation into seven BCD bytes and sends them in
            // one request.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.SetSystemTime;
                    this.RunSubAction();
                    break;

                case SubAction.SetSystemTime:
                    // Byte order is year, month, date, hour, minute, second, then weekday, as the
                    // array name spells out.
                    byte[] Year_Month_Date_Hour_Minute_Second_Day = new byte[7];
                    // Each value is stored as two-digit BCD: tens in the high nibble and units in
                    // the low one. For 59 that is 5 * 16 + 9 = 89, or 0x59. This works only for 0
                    // to 99; for larger values the cast keeps only the low 8 bits.
                    Year_Month_Date_Hour_Minute_Second_Day[0] = (byte)((systemTimeInformation.Year / 10) * 16 + (systemTimeInformation.Year % 10));
                    Year_Month_Date_Hour_Minute_Second_Day[1] = (byte)((systemTimeInformation.Month / 10) * 16 + (systemTimeInformation.Month % 10));
                    Year_Month_Date_Hour_Minute_Second_Day[2] = (byte)((systemTimeInformation.Date / 10) * 16 + (systemTimeInformation.Date % 10));
                    Year_Month_Date_Hour_Minute_Second_Day[3] = (byte)((systemTimeInformation.Hour / 10) * 16 + (systemTimeInformation.Hour % 10));
                    Year_Month_Date_Hour_Minute_Second_Day[4] = (byte)((systemTimeInformation.Minute / 10) * 16 + (systemTimeInformation.Minute % 10));
                    Year_Month_Date_Hour_Minute_Second_Day[5] = (byte)((systemTimeInformation.Second / 10) * 16 + (systemTimeInformation.Second % 10));
                    // Day goes through the same BCD step, so a single-digit weekday such as 3 is
                    // sent unchanged as 0x03.
                    Year_Month_Date_Hour_Minute_Second_Day[6] = (byte)((systemTimeInformation.Day / 10) * 16 + (systemTimeInformation.Day % 10));

                    // No reply data is used on success. On failure the reply, or its absence, sets
                    // exceptionCode as in the other flows.
                    if (asCommunication.Send4232Func(this.SlaveID, Year_Month_Date_Hour_Minute_Second_Day, out byte[] result))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        if (result != null)
                        {
                            responseBlock = BitConverter.ToString(result);
                            exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                        }
                        else
                        {
                            exceptionCode = "0200.0007";    //NO_RESPONSE
                        }

                        CurrentSubAct = SubAction.Failure;
                    }

                    this.RunSubAction();
                    break;

                case SubAction.Success:
                    // The set flow's events carry only an error string and status, with no time
                    // data.
                    InvokeAsyncOnFinishEvent(OnFinishSystemTimeSetEvent, string.Empty, ResultStatus.Success);
                    this.CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishSystemTimeSetEvent, exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;

                default:
                    InvokeAsyncOnFinishEvent(OnFinishSystemTimeSetEvent, string.Empty, ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
            }
        }

        #endregion 控制器
    }
}
