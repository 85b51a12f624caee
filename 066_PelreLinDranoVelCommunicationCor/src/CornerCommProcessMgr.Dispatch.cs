using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.Corner;
using PelreLin.DranoVel.IO;
using WorkingMode = PelreLin.DranoVel.Product.DescriptionFile.WorkingMode;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    // Steps of main actions that the Corner manager dispatches and shares with the sibling AS
    // manager (065, protocol 0x42 too): the register triggers, the program clean, the CANopen
    // requests and the parameter backup.
    public partial class CornerCommProcessMgr
    {
        /// <summary>
        /// Mirror of the rising trigger: high first, then low. The caller must start in PullHigh,
        /// because any other state ends without a finish event.
        /// </summary>
        private void dispatch_ControllerRegisterFallingTriggerProcess()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.PullHigh:
                    {
                        String regRawDataCatch = "";

                        regRawDataCatch = FallingTriggerRegisterName + ",1" + "," + "0x01" + ";";

                        byte[] rawData1 = System.Text.Encoding.Default.GetBytes(regRawDataCatch);
                        byte[] result;
                        if (asCommunication.Send4203Func(SlaveID, rawData1, out result))
                        {
                            // The low write is sent only after the high write has succeeded.
                            CurrentSubAct = SubAction.PullLow;
                        }
                        else
                        {
                            CommunicationMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;
                case SubAction.PullLow:
                    {
                        String regRawDataCatch = "";

                        regRawDataCatch = FallingTriggerRegisterName + ",1" + "," + "0x00" + ";";

                        byte[] rawData1 = System.Text.Encoding.Default.GetBytes(regRawDataCatch);
                        byte[] result;
                        if (asCommunication.Send4203Func(SlaveID, rawData1, out result))
                        {
                            CommunicationMsg = "Trigger success";
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                        else
                        {

                            CommunicationMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(this.OnFinishRegisterFallingTriggerEvent, CommunicationMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(this.OnFinishRegisterFallingTriggerEvent, CommunicationMsg, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Pulses RisingTriggerRegisterName low and then high to produce a rising edge. The caller
        /// must set CurrentSubAct to PullLow first, because any other starting state only calls
        /// CheckMainAction and raises no finish event.
        /// </summary>
        private void dispatch_ControllerRegisterRisingTriggerProcess()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.PullLow:
                    {
                        String regRawDataCatch = "";

                        // The write string is "name,1,0x00;" to clear the bit; the next step sends
                        // "0x01" to set it.
                        regRawDataCatch = RisingTriggerRegisterName + ",1" + "," + "0x00" + ";";

                        byte[] rawData1 = System.Text.Encoding.Default.GetBytes(regRawDataCatch);
                        byte[] result;
                        if (asCommunication.Send4203Func(SlaveID, rawData1, out result))
                        {
                            // The high write happens only after the low write has succeeded. A
                            // failed low write never sends the high value.
                            CurrentSubAct = SubAction.PullHigh;
                        }
                        else
                        {
                            CommunicationMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;
                case SubAction.PullHigh:
                    {
                        String regRawDataCatch = "";

                        regRawDataCatch = RisingTriggerRegisterName + ",1" + "," + "0x01" + ";";

                        byte[] rawData1 = System.Text.Encoding.Default.GetBytes(regRawDataCatch);
                        byte[] result;
                        if (asCommunication.Send4203Func(SlaveID, rawData1, out result))
                        {
                            CommunicationMsg = "Trigger success";
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                        else
                        {
                            CommunicationMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(this.OnFinishRegisterRisingTriggerEvent, CommunicationMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(this.OnFinishRegisterRisingTriggerEvent, CommunicationMsg, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// PLC Program Clean 的 流程控制
        /// </summary>
        private void dispatch_ControllerProgramCleanModeProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.GetPLCAccessCode;
                    RunSubAction();
                    break;
                case SubAction.GetPLCAccessCode:
                    {

                        GetPLCAccessCodeRequest getPLCAccessCodeRequest = new GetPLCAccessCodeRequest();
                        getPLCAccessCodeRequest.actType = 0x00;

                        bool isLittleEndianGetPLCAccessCode = BitConverter.IsLittleEndian;

                        byte[] getPLCAccessCodeDataBytes =
                            getPLCAccessCodeRequest.ToByteArray(isLittleEndianGetPLCAccessCode);

                        if (asCommunication.Send4228Func(SlaveID, getPLCAccessCodeDataBytes,
                                out var getPLCAccessCodeResponseBlock))
                        {
                            getPLCAccessCodeResponse = new GetPLCAccessCodeResponse();
                            getPLCAccessCodeResponse =
                                getPLCAccessCodeResponseBlock.ToStructure<GetPLCAccessCodeResponse>(
                                    isLittleEndianGetPLCAccessCode);
                            CurrentSubAct = SubAction.ProgramClean;
                        }
                        else
                        {
                            // No response at all maps to the 0200.0007 code. Any other response is
                            // passed on as its hex text without the first byte.
                            if (getPLCAccessCodeResponseBlock == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(getPLCAccessCodeResponseBlock);
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                            }

                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                        break;
                    }
                case SubAction.ProgramClean:
                    {
                        byte[] programCleanResponseBlock = null;

                        var separateReq = new byte[4];

                        bool isLittleEndianProgramClean = BitConverter.IsLittleEndian;

                        // 將原本2bytes的長度加成至4 bytes
                        tmpAccessCode = getPLCAccessCodeResponse.accessCode.ToByteArray(isLittleEndianProgramClean);
                        // The request is 4 bytes: the 2 access code bytes first, then 2 zero bytes
                        // of padding.
                        Array.Copy(tmpAccessCode, separateReq, 2);
                        separateReq[2] = 0x00;
                        separateReq[3] = 0x00;

                        if (asCommunication.Send4213Func(SlaveID, separateReq, out programCleanResponseBlock))
                        {
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }
                        else
                        {
                            if (programCleanResponseBlock == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(programCleanResponseBlock);
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                                // Only these three controller responses are turned into tool error
                                // codes. Any other response keeps its raw hex text as the code.
                                if (exceptionCode == "C2-13-74-08")
                                {
                                    exceptionCode = "0200.0021";
                                }
                                else if (exceptionCode == "C2-13-81-08")
                                {
                                    exceptionCode = "0200.0023";
                                }
                                else if (exceptionCode == "C2-13-81-09")
                                {
                                    exceptionCode = "0200.0024";
                                }
                            }

                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                        break;
                    }
                case SubAction.ReleaseAccessCode:
                    {
                        byte[] releaseAccessCodeResponseBlock = null;

                        // The release request is 0x00 and 0x01 followed by the access code bytes
                        // in the order they were serialized. It depends on ProgramClean having set
                        // tmpAccessCode first.
                        var separateReq = new byte[4] { 0x00, 0x01, tmpAccessCode[0], tmpAccessCode[1] };
                        // The release runs only after a successful clean. A failed clean goes
                        // straight to Failure without releasing the access code.
                        if (asCommunication.Send4228Func(SlaveID, separateReq, out releaseAccessCodeResponseBlock))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            if (releaseAccessCodeResponseBlock == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(releaseAccessCodeResponseBlock);
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                            }


                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                        break;
                    }
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishProgramCleanEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishProgramCleanEvent, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    // Any state not handled above ends the operation with a NoAction result, so
                    // the caller still gets a finish event.
                    InvokeAsyncOnFinishEvent(OnFinishProgramCleanEvent, "", ResultStatus.Unknown);
                    CheckMainAction();
                    break;
            }
        }

        private void dispatch_DowndloadDataExchangeTableByCANopen()
        {
            // The CANopen manager downloads its DownloadingNetInfo. The
            // finish events report the master's DeviceId read after the call.
            CornerCANopenProcessMgr.Result result = CANopenCommMgr.Download();

            switch (result)
            {
                case CornerCANopenProcessMgr.Result.InProcess:
                    RunSubAction();
                    break;
                case CornerCANopenProcessMgr.Result.Done:
                    InvokeAsyncOnFinishEvent<object, string>(OnFinishDownloadByCANopenEvent, CANopenCommMgr.DownloadingNetInfo.Master.DeviceId, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.FailedCommunication:
                    InvokeAsyncOnFinishEvent<object, string>(OnFinishDownloadByCANopenEvent, CANopenCommMgr.DownloadingNetInfo.Master.DeviceId, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.UnknownError:
                    InvokeAsyncOnFinishEvent<object, string>(OnFinishDownloadByCANopenEvent, CANopenCommMgr.DownloadingNetInfo.Master.DeviceId, "0200.0018", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.GetResponseFailed:
                    InvokeAsyncOnFinishEvent<object, string>(OnFinishDownloadByCANopenEvent, CANopenCommMgr.DownloadingNetInfo.Master.DeviceId, "0200.0019", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.InvalidResponse:
                    InvokeAsyncOnFinishEvent<object, string>(OnFinishDownloadByCANopenEvent, CANopenCommMgr.DownloadingNetInfo.Master.DeviceId, "0200.0012", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        private void dispatch_DownloadParamBackup()
        {
            // The backup download is stepwise. InProcess returns right after rescheduling, and a
            // final result reports the request's device name with its code.
            CornerParamBackupProcessMgr.Result result = ParamBackupProcessMgr.Download();

            switch (result)
            {
                case CornerParamBackupProcessMgr.Result.InProcess:
                    RunSubAction();
                    return;

                case CornerParamBackupProcessMgr.Result.Done:
                    InvokeAsyncOnFinishEvent(OnFinishDownloadParamBackupFile, "", ParamBackupProcessMgr.Request.DeviceName, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case CornerParamBackupProcessMgr.Result.FailedCommunication:
                    InvokeAsyncOnFinishEvent(OnFinishDownloadParamBackupFile, "0200.0007", ParamBackupProcessMgr.Request.DeviceName, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                case CornerParamBackupProcessMgr.Result.UnknownError:
                    InvokeAsyncOnFinishEvent(OnFinishDownloadParamBackupFile, "0200.0018", ParamBackupProcessMgr.Request.DeviceName, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                // Devices that do not support parameter backup get their own error code, separate
                // from communication failures.
                case CornerParamBackupProcessMgr.Result.NotSupported:
                    InvokeAsyncOnFinishEvent(OnFinishDownloadParamBackupFile, "0200.0025", ParamBackupProcessMgr.Request.DeviceName, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }

        private void dispatch_GetWorkingMode()
        {
            // Only Done and FailedCommunication raise a finish event. Any other result ends the
            // main action with no event, so a caller waiting on OnFinishGetWorkingMode gets no
            // reply.
            CornerCANopenProcessMgr.Result ret = CANopenCommMgr.GetWorkingMode();

            switch (ret)
            {
                case CornerCANopenProcessMgr.Result.Done:
                    InvokeAsyncOnFinishEvent(OnFinishGetWorkingMode, CANopenCommMgr.WorkMode, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.FailedCommunication:
                    // On failure the mode is reported as UNKNOWN, not a stale WorkMode value.
                    InvokeAsyncOnFinishEvent(OnFinishGetWorkingMode, WorkingMode.Unknown, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        private void dispatch_Online()
        {
            // Online is polled like the scan. InProcess reschedules this dispatcher, and any other
            // result ends the main action.
            CornerCANopenProcessMgr.Result result = CANopenCommMgr.Online();

            switch (result)
            {
                case CornerCANopenProcessMgr.Result.InProcess:
                    RunSubAction();
                    break;
                case CornerCANopenProcessMgr.Result.Done:
                    InvokeAsyncOnFinishEvent(OnFinishOnlineByCANopenEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.FailedCommunication:
                    InvokeAsyncOnFinishEvent(OnFinishOnlineByCANopenEvent, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.MasterNotMatch:
                    InvokeAsyncOnFinishEvent(OnFinishOnlineByCANopenEvent, "0200.0004", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.UnknownError:
                    InvokeAsyncOnFinishEvent(OnFinishOnlineByCANopenEvent, "0200.0018", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.GetResponseFailed:
                    InvokeAsyncOnFinishEvent(OnFinishOnlineByCANopenEvent, "0200.0019", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        private void dispatch_SendSDO()
        {
            // SendSdo is called again on each reschedule until it stops returning InProcess.
            CornerCANopenProcessMgr.Result result = CANopenCommMgr.SendSdo();

            switch (result)
            {
                case CornerCANopenProcessMgr.Result.InProcess:
                    RunSubAction();
                    break;
                case CornerCANopenProcessMgr.Result.Done:
                    string value = "";
                    // Only an upload reads a value back. For other commands the success event
                    // carries an empty string.
                    if (CANopenCommMgr.SdoMsg.Command == SDO.ServiceCode.Read)
                    {
                        value = CANopenCommMgr.SdoMsg.Value.ToString();
                    }
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, value, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.FailedCommunication:
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.UnknownError:
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, "0200.0018", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.GetResponseFailed:
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, "0200.0019", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.InvalidResponse:
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, "0200.0012", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.DestinationNotExist:
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, "0200.0020", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.NotInMasterMode:
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, "0200.0017", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        private void dispatch_SetWorkingMode()
        {
            // Only Done and FailedCommunication notify the caller. Other results end the main
            // action silently.
            CornerCANopenProcessMgr.Result ret = CANopenCommMgr.SetWorkingMode();

            switch (ret)
            {
                case CornerCANopenProcessMgr.Result.Done:
                    InvokeAsyncOnFinishEvent(OnFinishSetWorkingMode, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.FailedCommunication:
                    InvokeAsyncOnFinishEvent(OnFinishSetWorkingMode, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }
    
        /// <summary>
        /// Sends the first queued parameter SDO (ExeSendParamSDO queues one per call); it leaves
        /// the queue once the CANopen manager has an answer, and the finish event carries its
        /// node, the value read (or the error code) and the result.
        /// </summary>
        private void dispatch_SendParamSDO()
        {
            if (SdoParamMsgList.Count == 0)
            {
                CheckMainAction();
                return;
            }
            CANopenCommMgr.SdoParamMsg = SdoParamMsgList[0];
            CornerCANopenProcessMgr.Result result = CANopenCommMgr.SendParamSdo();
            if (result == CornerCANopenProcessMgr.Result.InProcess)
            {
                RunSubAction();
                return;
            }
            CommProcessMgr.SDO sdo = SdoParamMsgList[0];
            SdoParamMsgList.RemoveAt(0);
            string message;
            ResultStatus status = ResultStatus.Failure;
            switch (result)
            {
                case CornerCANopenProcessMgr.Result.Done:
                    message = sdo.Command == SDO.ServiceCode.Read ? CANopenCommMgr.SdoParamMsg.Value.ToString() : "";
                    status = ResultStatus.Success;
                    break;
                case CornerCANopenProcessMgr.Result.FailedCommunication:
                    message = "0200.0007";
                    break;
                case CornerCANopenProcessMgr.Result.GetResponseFailed:
                    message = "0200.0019";
                    break;
                case CornerCANopenProcessMgr.Result.InvalidResponse:
                    message = "0200.0012";
                    break;
                case CornerCANopenProcessMgr.Result.DestinationNotExist:
                    message = "0200.0020";
                    break;
                case CornerCANopenProcessMgr.Result.NotInMasterMode:
                    message = "0200.0017";
                    break;
                default:
                    message = "0200.0018";
                    break;
            }
            InvokeAsyncOnFinishEvent(OnFinishSendSdoParamEvent, sdo.NodeId, message, status);
            CheckMainAction();
        }
    }
}
