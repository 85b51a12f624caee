/*
 * Two state machines of VFDCommProcessMgr, both driven by CurrentSubAct: one cancels the
 * controller's PLC ID lock, and one runs the steps around a program download. Each case does one
 * step with secondProtocolLib.SecondTransfer or a Modbus coil or register call and picks the next
 * sub-action. It then calls RunSubAction to go on, while the Success, Failure and default cases
 * raise finish events and call CheckMainAction. The cases share SendDataBuf, which is cleared over
 * 210 bytes before most payloads, and SendDataBufPt, which carries the payload length. They also
 * share PLCsysData.PLCIDLock, HaveUnLockPasswordFg and an error code, kept in exceptionCode for
 * the cancel flow and in DownloadLastErrorMsg for the download flow. Success or failure of a step
 * is mostly taken from the transfer's return value, and for the two-array overload also from the
 * two returned arrays being equal.
 */
#region Using Directives

using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.Communication.ProcessVFD.Process;
using PelreLin.DranoVel.Communication.SecondProtocol;
using System.Linq;
using System.Text;
using System.Threading;

#endregion Using Directives

namespace PelreLin.DranoVel.Communication.CommProcessVFD.Process
{
    public partial class VFDCommProcessMgr : CommProcessManager, IECamProcessManager
    {
        #region Private Functions

        /// <summary>
        /// Cancel-PLC-ID flow: Sub_Initial checks the input and reads the lock state, CancelPLCID
        /// clears the lock only when the device reports it locked, and the terminal cases report
        /// through OnFinishPLCIDCancelEvent.
        /// </summary>
        private void dispatch_ControllerIDCancelProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:

                    // CancelPLCID is only the default next step; any check below that fails
                    // replaces it with Failure, and nothing later in this case sets it back.
                    CurrentSubAct = SubAction.CancelPLCID;

                    // The PLC ID must be 4 to 8 characters long; for example "ABC" (3) or
                    // "ABCDEFGHI" (9) fails with 0200.0023. If the controller also lacks PLC ID
                    // support, the next check overwrites the code with 0202.0014.
                    if (this.passwordInformation.PLCID.Length > 8 || this.passwordInformation.PLCID.Length < 4)
                    {
                        CurrentSubAct = SubAction.Failure;
                        exceptionCode = "0200.0023";
                    }
                    if (!PLCFuncFlag.SupportPLCID)
                    {
                        CurrentSubAct = SubAction.Failure;
                        exceptionCode = "0202.0014";
                    }

                    // The lock query is sent even when a check above has already chosen Failure;
                    // its result then only updates PLCIDLock and cannot undo that Failure.
                    System.Array.Clear(SendDataBuf, 0, 210);
                    SendDataBuf[0] = 0x00;
                    SendDataBufPt = 1;

                    if (secondProtocolLib.SecondTransfer(SlaveID, 0x64, 1, 0x2A, SendDataBuf, SendDataBufPt, out var readData1))//取得PLCID Locked
                    {
                        // Byte 5 of the reply holds the lock state: 0x00 is stored as unlocked (0)
                        // and 0xFF as locked (1). Any other value, or a failed transfer, ends the
                        // flow with 0200.0007.
                        if (readData1[5] == 0x00)
                        {
                            PLCsysData.PLCIDLock = 0x00;
                        }
                        else if (readData1[5] == 0xFF)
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

                    // RunSubAction re-enters this dispatcher, which now acts on the sub-action
                    // chosen above.
                    RunSubAction();
                    break;


                case SubAction.CancelPLCID:
                    // Both arrays are filled by the two-output SecondTransfer overload, and each
                    // step below needs them equal to count as acknowledged.
                    byte[] cf1 = null;
                    byte[] cf2 = null;
                    // Only a locked device needs the two writes; an unlocked one goes straight to
                    // Success with nothing sent.
                    if (PLCsysData.PLCIDLock == 0x01)
                    {
                        //Write PLCID
                        System.Array.Clear(SendDataBuf, 0, 210);
                        // The ID goes out as its ASCII bytes, with the payload length set to the
                        // string length; for "1234" that is 4 bytes and SendDataBufPt = 4.
                        byte[] temp9 = new byte[this.passwordInformation.PLCID.Length];
                        byte[] temp10 = System.Text.Encoding.ASCII.GetBytes(this.passwordInformation.PLCID);
                        System.Array.Copy(temp10, temp9, temp10.Length);
                        System.Array.Copy(temp9, SendDataBuf, temp9.Length);
                        SendDataBufPt = this.passwordInformation.PLCID.Length;

                        if (secondProtocolLib.SecondTransfer(SlaveID,
                            0x64, 1, 0x2A, SendDataBuf, SendDataBufPt, out cf1, out cf2))
                        {
                            // The 0x29 write with a single 0x00 byte is sent only after the 0x2A
                            // write of the ID has returned matching arrays. A mismatch at either
                            // step gives 0200.0024, and a failed transfer gives 0200.0007.
                            if (cf1.SequenceEqual(cf2))        //Write PLCID
                            {
                                System.Array.Clear(SendDataBuf, 0, 210);
                                SendDataBuf[0] = 0x00;
                                SendDataBufPt = 1;

                                if (secondProtocolLib.SecondTransfer(SlaveID,
                                    0x64, 1, 0x29, SendDataBuf, SendDataBufPt, out cf1, out cf2))
                                {
                                    if (cf1.SequenceEqual(cf2))        // Write PLCID lock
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
                        temp9 = null;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Success;
                    }

                    RunSubAction();
                    break;

                // Both terminal cases raise the finish event asynchronously and hand control back
                // through CheckMainAction; Failure passes the last stored exceptionCode, Success
                // passes an empty string.
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent<string>(OnFinishPLCIDCancelEvent, "",
                                         ResultStatus.Success);

                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent<string>(OnFinishPLCIDCancelEvent, exceptionCode,
                                        ResultStatus.Failure);

                    CheckMainAction();
                    break;


                // Any unexpected sub-action still raises the finish event, with
                // ResultStatus.Unknown, so the listener always gets a result.
                default:
                    InvokeAsyncOnFinishEvent<string>(OnFinishPLCIDCancelEvent, "",
                                         ResultStatus.Unknown);
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Download flow: chooses a path by machine series, unlocks the PLC ID and password where
        /// needed, may stop the PLC, enables program writing, and hands off to WriteToPLC in
        /// RegWrit. The later cases restore the password lock, set sync coils or clock registers
        /// and check the sync result before reporting through OnFinishDownloadProgramEvent.
        /// </summary>
        private void dispatch_DownloadProgramSourceCodeProcess()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    #region SubAction.Sub_Initial

                    // Series 3 skips the PLC ID stage. Series 6, 8, 9, 12, 13, 16 and 17 go
                    // through CheckPLCIDState, and any other series fails with 0200.0004.
                    if (PLCsysData.MachineSeries == 3)
                    {

                        this.CurrentSubAct = SubAction.CheckPLCState;

                    }
                    else if (PLCsysData.MachineSeries == 8
                        || PLCsysData.MachineSeries == 12
                        || PLCsysData.MachineSeries == 13
                        || PLCsysData.MachineSeries == 9
                        || PLCsysData.MachineSeries == 6
                        || PLCsysData.MachineSeries == 16
                        || PLCsysData.MachineSeries == 17)
                    {
                        this.CurrentSubAct = SubAction.CheckPLCIDState;
                    }
                    else
                    {
                        this.DownloadLastErrorMsg = "0200.0004";
                        this.CurrentSubAct = SubAction.Failure;
                    }


                    // The size check runs after the series choice, so a program larger than
                    // PLCsysData.MemorySize fails with 0200.0009 even for a supported series.
                    if (this.ProjectDownloadOption.PrjByteCodeSize > PLCsysData.MemorySize)
                    {
                        this.DownloadLastErrorMsg = "0200.0009";
                        this.CurrentSubAct = SubAction.Failure;
                    }

                    this.RunSubAction();

                    #endregion
                    break;

                case SubAction.CheckPLCIDState:
                    // Without PLC ID support no query is sent, and PLCIDLock keeps whatever value
                    // it already held.
                    if (this.PLCFuncFlag.SupportPLCID)
                    {

                        System.Array.Clear(this.SendDataBuf, 0, 210);
                        this.SendDataBuf[0] = 0x00;
                        this.SendDataBufPt = 1;

                        if (this.secondProtocolLib.SecondTransfer(SlaveID,
                            0x64, 1, 0x2A, this.SendDataBuf, this.SendDataBufPt, out byte[] readData1))//取得PLCID Locked
                        {
                            if (readData1[5] == 0x00)
                            {
                                PLCsysData.PLCIDLock = 0x00;
                            }
                            else if (readData1[5] == 0xFF)
                            {
                                PLCsysData.PLCIDLock = 0x01;
                            }
                            else
                            {
                                this.DownloadLastErrorMsg = "0200.0007";
                                this.CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            this.DownloadLastErrorMsg = "0200.0007";
                            this.CurrentSubAct = SubAction.Failure;
                        }
                    }
                    // Outcomes of this chain: an ID in the project with a locked device sends the
                    // unlock write; no ID with an unlocked device goes on to CheckPLCState. An ID
                    // with an unlocked device fails with 0202.0004, and no ID with a locked device
                    // fails with 0202.0005.
                    if (this.ProjectDownloadOption.PrjPLCID != "" && PLCsysData.PLCIDLock == 0x01)
                    {
                        // The project's PLC ID is sent as ASCII bytes with command 0x2A; matching
                        // returned arrays let the flow go on to CheckPLCState.
                        byte[] temp = System.Text.Encoding.ASCII.GetBytes(ProjectDownloadOption.PrjPLCID);
                        System.Array.Clear(this.SendDataBuf, 0, 210);
                        System.Array.Copy(temp, this.SendDataBuf, temp.Length);

                        this.SendDataBufPt = temp.Length;

                        if (this.secondProtocolLib.SecondTransfer(SlaveID,
                            0x64, 1, 0x2A, this.SendDataBuf, this.SendDataBufPt,
                            out byte[] writeData, out byte[] readData))//PLCID Unlock
                        {
                            if (readData.SequenceEqual(writeData))
                            {
                                this.CurrentSubAct = SubAction.CheckPLCState;
                            }
                            else
                            {
                                this.DownloadLastErrorMsg = "0200.0005"; // Write PLC ID Time Out
                                this.CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            //write error cmd
                            this.DownloadLastErrorMsg = "0200.0007";
                            this.CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else if (this.ProjectDownloadOption.PrjPLCID == "" && PLCsysData.PLCIDLock != 0x01)
                    {
                        this.CurrentSubAct = SubAction.CheckPLCState;
                    }
                    else if (this.ProjectDownloadOption.PrjPLCID != "")
                    {
                        this.DownloadLastErrorMsg = "0202.0004"; //Pojrect目標裝置需 PLC ID 
                        this.CurrentSubAct = SubAction.Failure;
                    }
                    else
                    {
                        this.DownloadLastErrorMsg = "0202.0005"; //Pojrect目標裝置不需 PLC ID
                        this.CurrentSubAct = SubAction.Failure;
                    }
                    // The if-chain above runs after the lock query, so the sub-action it sets is
                    // the one RunSubAction acts on.
                    this.RunSubAction();
                    break;

                #region CheckPLC Active
                case SubAction.CheckPLCState:
                    // The PLC is switched off RUN only when it is not in state 0x00 and the option
                    // asks for it; otherwise the coil is left alone.
                    if (this.PLCsysData.AH_PLC_State != 0x00 && this.ProjectDownloadOption.SwitchToStop) //RUN
                    {
                        // The coil is cleared by writing false; if the Modbus write fails, the
                        // download ends with 0200.0007.
                        this.regAddressHex = VFDCommRegAddressBase.RelayM(0x430); //1072

                        if (base.IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(this.regAddressHex, false, out this.exception))
                        {
                            this.CurrentSubAct = SubAction.CheckPLCPassword;
                        }
                        else
                        {
                            this.DownloadLastErrorMsg = "0200.0007";
                            this.CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        this.CurrentSubAct = SubAction.CheckPLCPassword;
                    }

                    this.RunSubAction();
                    break;
                #endregion

                #region CheckPLCPassword

                case SubAction.CheckPLCPassword:
                    // The flag is reset on every pass so that StartPasswordLock re-locks only when
                    // this pass has unlocked the password.
                    this.HaveUnLockPasswordFg = false;

                    // A PasswdLock value of 0x10 means the project password is written with
                    // command 0x0D. Matching returned arrays set HaveUnLockPasswordFg; a mismatch
                    // or a failed transfer gives 0200.0006.
                    if (this.PLCsysData.PasswdLock == 0x10)
                    {
                        byte[] temp = Encoding.ASCII.GetBytes(this.ProjectDownloadOption.PrjPLCPWD);
                        System.Array.Clear(this.SendDataBuf, 0, 210);
                        System.Array.Copy(temp, this.SendDataBuf, temp.Length);

                        this.SendDataBufPt = temp.Length;


                        if (this.secondProtocolLib.SecondTransfer(SlaveID,
                            0x64, 1, 0x0D, this.SendDataBuf, this.SendDataBufPt,
                            out byte[] writeData, out byte[] readData))
                        {
                            if (readData.SequenceEqual(writeData))
                            {
                                this.HaveUnLockPasswordFg = true;
                                this.CurrentSubAct = SubAction.SubPWDASK;
                            }
                            else
                            {
                                this.DownloadLastErrorMsg = "0200.0006"; //SetPLC Password Time Out
                                this.CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            this.DownloadLastErrorMsg = "0200.0006";
                            this.CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        this.CurrentSubAct = SubAction.SubPWDASK;
                    }

                    this.RunSubAction();

                    break;

                #endregion

                case SubAction.SubPWDASK:

                    // Series 3 skips the sub-password query; other series send it only when
                    // SupportSubPWD is set.
                    if (this.PLCsysData.MachineSeries == 3)
                    {
                        this.CurrentSubAct = SubAction.P_RegisterFgEnable;
                    }
                    else
                    {
                        if (this.PLCFuncFlag.SupportSubPWD)
                        {
                            // The buffer is not cleared here; byte 0 is set to 0x00 and the count
                            // passed is 1.
                            this.SendDataBuf[0] = 0x00;
                            this.SendDataBufPt = 1;

                            // Only the transfer's return value is checked here; the two returned
                            // arrays are not compared.
                            if (secondProtocolLib.SecondTransfer(SlaveID,
                                0x64, 1, 0x28, this.SendDataBuf, this.SendDataBufPt,
                                out byte[] dummy, out byte[] response))
                            {
                                this.CurrentSubAct = SubAction.P_RegisterFgEnable;
                            }
                            else
                            {
                                this.DownloadLastErrorMsg = "0200.0024"; // Check Sub Password Time Out.
                                this.CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.P_RegisterFgEnable;
                        }
                    }
                    this.RunSubAction();
                    break;

                case SubAction.P_RegisterFgEnable:
                    {
                        // Command 0x19 with byte 0x01 enables program writing, and
                        // P_RegisterFgdisable later sends the same command with 0x00.
                        this.SendDataBuf[0] = 0x01;
                        this.SendDataBufPt = 1;

                        if (secondProtocolLib.SecondTransfer(SlaveID,
                            0x64, 1, 0x19, this.SendDataBuf, this.SendDataBufPt,
                            out byte[] dummy, out byte[] response))
                        {
                            if (response.SequenceEqual(dummy))
                            {
                                // The write window starts at offset 0, and its first chunk is
                                // capped at DVP_DL_MAX_SIZE. For example, a code size above the
                                // cap gives DLCodeSize = DVP_DL_MAX_SIZE, while a smaller one
                                // gives the full code size.
                                this.DLStartPos = 0;
                                this.DLCodeSize = 0;

                                if (ProjectDownloadOption.PrjByteCodeSize >= DVP_DL_MAX_SIZE)
                                {
                                    this.DLCodeSize = DVP_DL_MAX_SIZE;
                                }
                                else
                                {
                                    this.DLCodeSize = ProjectDownloadOption.PrjByteCodeSize;
                                }
                                this.CurrentSubAct = SubAction.RegWrit;

                            }
                            else
                            {
                                this.DownloadLastErrorMsg = "0202.0002"; // Update Program Setting Time Out. 
                                this.CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            this.DownloadLastErrorMsg = "0202.0002"; // Update Program Setting Time Out.
                            this.CurrentSubAct = SubAction.Failure;
                        }

                        this.RunSubAction();
                    }
                    break;

                case SubAction.RegWrit:

                    // This case does not call RunSubAction itself; how the flow goes on from here
                    // is left to WriteToPLC.
                    this.WriteToPLC();
                    break;


                case SubAction.P_RegisterFgdisable:
                    {
                        this.SendDataBuf[0] = 0x00;
                        this.SendDataBufPt = 1;


                        // Only the transfer's return value decides this step. After it, series 3
                        // skips StartPasswordLock and goes straight to SynChkSignal.
                        if (this.secondProtocolLib.SecondTransfer(SlaveID,
                            0x64, 1, 0x19, this.SendDataBuf, this.SendDataBufPt,
                            out byte[] writeData, out byte[] readData))
                        {
                            if (this.PLCsysData.MachineSeries == 3)
                            {
                                this.CurrentSubAct = SubAction.SynChkSignal;
                            }
                            else
                            {
                                this.CurrentSubAct = SubAction.StartPasswordLock;
                            }
                        }
                        else
                        {
                            this.DownloadLastErrorMsg = "0202.0002"; // Update Program Setting Time Out.
                            this.CurrentSubAct = SubAction.Failure;
                        }
                        this.RunSubAction();
                    }
                    break;

                case SubAction.StartPasswordLock:
                    // SynChkSignal is the default next step, and command 0x0C is sent only when
                    // CheckPLCPassword unlocked the password in this run; a failed transfer
                    // replaces the next step with Failure (0202.0002).
                    this.CurrentSubAct = SubAction.SynChkSignal;
                    if (this.HaveUnLockPasswordFg)
                    {
                        this.SendDataBuf[0] = 0x00;
                        this.SendDataBufPt = 1;

                        if (!this.secondProtocolLib.SecondTransfer(SlaveID,
                            0x64, 1, 0x0C, this.SendDataBuf, this.SendDataBufPt,
                            out byte[] readData1, out byte[] readData) )
                        {
                            this.DownloadLastErrorMsg = "0202.0002";
                            this.CurrentSubAct = SubAction.Failure;
                        }
                    }
                    this.RunSubAction();
                    break;



                case SubAction.SynChkSignal:
                    // Series 3 goes on to SetD1016 and then Success, while the other series go to
                    // CheckSynM1004 and read back the sync result.
                    this.CurrentSubAct = SubAction.CheckSynM1004;

                    if (this.PLCsysData.MachineSeries == 3)
                    {
                        this.CurrentSubAct = SubAction.SetD1016;
                    }

                    // Coil M1073 is set true for both paths; a failed write overrides the chosen
                    // step with Failure.
                    this.regAddressHex = VFDCommRegAddressBase.RelayM(1073);
                    if (!base.IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(this.regAddressHex, true, out this.exception))
                    {
                        this.DownloadLastErrorMsg = "0200.0007";
                        this.CurrentSubAct = SubAction.Failure;
                    }

                    this.RunSubAction();

                    break;

                case SubAction.SetD1016:
                    {
                        // Four bytes are written to D1016: 0x00, then the local hour, minute and
                        // second. For example, 14:05:09 gives {0x00, 0x0E, 0x05, 0x09}.
                        byte[] arrayVal = new byte[4];
                        System.DateTime dateTime = System.DateTime.Now;
                        arrayVal[0] = 0x00;
                        arrayVal[1] = (byte)dateTime.Hour;
                        arrayVal[2] = (byte)dateTime.Minute;
                        arrayVal[3] = (byte)dateTime.Second;

                        this.regAddressHex = VFDCommRegAddressBase.RelayD(1016);

                        if (base.IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetValue(this.regAddressHex, arrayVal, out this.exception, true))
                        {
                            this.CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            this.DownloadLastErrorMsg = "0200.0007";
                            this.CurrentSubAct = SubAction.Failure;
                        }

                        this.RunSubAction();
                        break;
                    }

                case SubAction.CheckSynM1004:
                    {
                        this.regAddressHex = VFDCommRegAddressBase.RelayM(1004);

                        if (base.IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetCoilStatus(this.regAddressHex, 1, out var readValue, out this.exception))
                        {
                            // Only the lowest bit of the first status byte is tested. An odd value
                            // such as 0x01 sets SynErrorFg and reads the error registers, and an
                            // even value goes on to SetSubPWD.
                            if (readValue[0] % 2 != 0x00)
                            {
                                this.CurrentSubAct = SubAction.ReadErrorCode;
                                this.SynErrorFg = true;
                            }
                            else
                            {
                                this.SynErrorFg = false;
                                this.CurrentSubAct = SubAction.SetSubPWD;
                            }
                        }
                        else
                        {
                            this.DownloadLastErrorMsg = "0200.0007";
                            this.CurrentSubAct = SubAction.Failure;
                        }
                        this.RunSubAction();
                        break;
                    }


                case SubAction.ReadErrorCode:
                    {
                        this.regAddressHex = VFDCommRegAddressBase.RelayD(1137);

                        // Both register reads are tried whatever the first one returns, so the
                        // second read's result sets the final sub-action: a failed first read
                        // followed by a good second read still ends in Success.
                        if (base.IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetWord(this.regAddressHex, out short readValue, out byte readException))
                        {
                            this.SynChk_ErrorAddress = readValue;
                            this.CurrentSubAct = SubAction.Success;
                        }
                        else
                        {

                            this.DownloadLastErrorMsg = "0200.0007";
                            this.CurrentSubAct = SubAction.Failure;
                        }

                        // D1137 is stored as SynChk_ErrorAddress and D1004 as SynChk_ErrorCode;
                        // the flow then ends in Success, with the two values kept in these fields.
                        this.regAddressHex = VFDCommRegAddressBase.RelayD(1004);

                        if (base.IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetWord(this.regAddressHex, out readValue, out readException))
                        {
                            this.SynChk_ErrorCode = readValue;
                            this.CurrentSubAct = SubAction.Success;
                        }
                        else
                        {

                            this.DownloadLastErrorMsg = "0200.0007";
                            this.CurrentSubAct = SubAction.Failure;
                        }

                        this.RunSubAction();
                        break;
                    }
                case SubAction.SetSubPWD:
                    // A null sub-routine password skips this step, while an empty one is sent as
                    // four 0xFF bytes instead of a zero-length payload.
                    if (this.ProjectDownloadOption.SubRoutinePWD != null)
                    {
                        var temp1 = System.Text.Encoding.ASCII.GetBytes(ProjectDownloadOption.SubRoutinePWD);
                        if (temp1 != null && temp1.Count() == 0)
                        {
                            temp1 = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };
                        }

                        System.Array.Clear(this.SendDataBuf, 0, 210);
                        System.Array.Copy(temp1, this.SendDataBuf, temp1.Length);
                        this.SendDataBufPt = temp1.Length;
                        // Command 0x27 carries the sub-routine password; matching returned arrays
                        // lead to Success, and anything else fails with 0200.0007.
                        if (this.secondProtocolLib.SecondTransfer(SlaveID,
                            0x64, 1, 0x27, this.SendDataBuf, this.SendDataBufPt, out byte[] writeData, out byte[] readData))
                        {
                            if (readData.SequenceEqual(writeData))
                            {
                                this.HaveUnLockPasswordFg = true;
                                this.CurrentSubAct = SubAction.Success;
                            }
                            else
                            {
                                this.DownloadLastErrorMsg = "0200.0007"; //Set Sub Password Time Out.
                                this.CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            this.DownloadLastErrorMsg = "0200.0007"; //Set Sub Password Time Out.
                            this.CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        this.CurrentSubAct = SubAction.Success;
                    }
                    this.RunSubAction();
                    break;

                case SubAction.Success:

                    // The unlock flag is cleared on both outcomes so the next download starts
                    // without a pending re-lock.
                    HaveUnLockPasswordFg = false;

                    // Success also stores 0202.0006 as the message passed out with the finish
                    // event.
                    this.DownloadLastErrorMsg = "0202.0006";
                    // The completed-progress event is raised synchronously at 100 of 100, the
                    // thread pauses 10 ms, and only then is the asynchronous finish event raised.
                    InvokeSyncOnProgressEvent(OnProgressProgramByteCodeWriteToFlashEvent,
                                                   ProgressStatus.Completed, 100, 100);
                    Thread.Sleep(10);

                    this.ProjectDownloadErrorMessage.DownloadLastErrorMsg = this.DownloadLastErrorMsg;
                    InvokeAsyncOnFinishEvent<DownloadErrorMessage>(OnFinishDownloadProgramEvent,
                                                                   this.ProjectDownloadErrorMessage,
                                                                   ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:

                    HaveUnLockPasswordFg = false;

                    // The last recorded DownloadLastErrorMsg is copied into
                    // ProjectDownloadErrorMessage, which goes out with the finish event.
                    this.ProjectDownloadErrorMessage.DownloadLastErrorMsg = this.DownloadLastErrorMsg;
                    InvokeAsyncOnFinishEvent<DownloadErrorMessage>(OnFinishDownloadProgramEvent,
                                                                   this.ProjectDownloadErrorMessage,
                                                                   ResultStatus.Failure);
                    CheckMainAction();
                    break;

                // Unlike the cancel flow, an unknown sub-action here raises no finish event and
                // only returns control through CheckMainAction.
                default:
                    CheckMainAction();

                    break;
            }
        }

        #endregion Private Functions
    }
}
