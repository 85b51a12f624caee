/*
 * Runs the step-by-step state machines for uploading tracer and logger trigger data, setting
 * tracer and logger states, and CANopen and parameter-backup operations. Each dispatch method
 * handles one step: it picks the next CurrentSubAct and calls RunSubAction, or it raises a finish
 * event and calls CheckMainAction when the operation is over. The tracer and logger protocol
 * handlers are built fresh on every call, so progress between steps is carried only by
 * CurrentSubAct and oscilloscopeDataInfo.UploadIndex. The CANopen and backup methods hand each
 * step to a manager object and act on the Result it returns, where InProcess means the step is
 * repeated.
 */
using System;
using System.Collections;
using System.Linq;
using System.Resources;

using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.ScopeProtocol.Tracer;
using PelreLin.DranoVel.Communication.ScopeProtocol.Logger;
using PelreLin.DranoVel.Communication.CommProcessMgr;

using PelreLin.DranoVel.Communication.Tunnel.AS;
using WorkingMode = PelreLin.DranoVel.Product.DescriptionFile.WorkingMode;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : PelreLin.DranoVel.Communication.CommProcessMgr.AHProtocol_ProcessMgr
    {
        #region dispatch
        //=================================================================================================//
        private void dispatch_UploadTracerTriggeredDeviceValueProcess()
        {
            byte[] sendPacket = null;
            byte[] responsePacket = null;
            bool[] o_validity = null;
            byte[] o_dataLength = null;
            Int16[] o_data16 = null;
            Int32[] o_data32 = null;
            Int64[] o_data64 = null;
            Single[] o_dataF = null;
            double[] o_dataD = null;
            // Only the device-value branch fills the typed arrays; the time branch fills
            // o_resultTime instead.
            DateTime[] o_resultTime = null;

            int o_uploadState = 0;

            // Built anew on each call, so the handler keeps nothing between steps.
            TracerProtocolHandler tracerProtocolHandler = new TracerProtocolHandler((byte)SlaveID, false, new GetTracerMsgHandler(GetTracerMsgHandler));

            switch (CurrentSubAct)
            {
                // The first step only chooses the value upload, so each upload starts with the
                // device data.
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Tracer_UploadTriggeredDeviceValue;
                    RunSubAction();
                    break;
                case SubAction.Tracer_UploadTriggeredDeviceValue:
                    // This guard keeps Devices[UploadIndex] in range. An empty Devices list (count
                    // 0, index 0) also fails here, before any packet is sent.
                    if (oscilloscopeDataInfo.UploadIndex >= oscilloscopeDataInfo.Devices.Count())
                    {
                        CurrentSubAct = SubAction.Failure;
                        RunSubAction();
                        return;
                    }

                    // The cast to UInt16 keeps the low 16 bits, so the index is sent unchanged
                    // only while it is below 65536. The guard above keeps it below the device
                    // count.
                    sendPacket = tracerProtocolHandler.GenFunc42xxAct800DReqPacket((UInt16)oscilloscopeDataInfo.UploadIndex);
                    if (asCommunication.Send42A1Func(SlaveID, sendPacket, out responsePacket) == true)
                    {
                        // The device's Type tells the parser which of the typed arrays to fill.
                        // The upload state it returns decides whether more parts of this device
                        // follow.
                        tracerProtocolHandler.ParseFunc42xxAct800DResp(responsePacket, oscilloscopeDataInfo.Devices[oscilloscopeDataInfo.UploadIndex].Type,
                                ref o_validity, ref o_data16, ref o_data32, ref o_data64, ref o_dataF, ref o_dataD, ref o_uploadState);

                        // UploadIndex is left unchanged here, so the next step asks again for the
                        // same device and gets its next part.
                        if (o_uploadState > 0) // continuing uploading specific device's data
                        {
                            // Every part is sent to listeners with the current UploadIndex, so
                            // they can tell which device the values belong to.
                            InvokeAsyncOnProgressEvent(OnTracerTriggeredUploadEvent, o_validity, o_data16, o_data32, o_data64, o_dataF, o_dataD, oscilloscopeDataInfo.UploadIndex);
                            CurrentSubAct = SubAction.Tracer_UploadTriggeredDeviceValue;
                        }
                        else if (o_uploadState == 0) // it was the last part of specific device data, and must send success event to caller
                        {
                            InvokeAsyncOnProgressEvent(OnTracerTriggeredUploadEvent, o_validity, o_data16, o_data32, o_data64, o_dataF, o_dataD, oscilloscopeDataInfo.UploadIndex);

                            // UploadIndex only moves forward after a device's final part, so a
                            // failure partway through leaves it pointing at that device.
                            int iNextUploadIndex = oscilloscopeDataInfo.UploadIndex + 1;
                            if (iNextUploadIndex < oscilloscopeDataInfo.Devices.Count())
                            {
                                oscilloscopeDataInfo.UploadIndex = iNextUploadIndex;
                                CurrentSubAct = SubAction.Tracer_UploadTriggeredDeviceValue;
                            }
                            else if (iNextUploadIndex == oscilloscopeDataInfo.Devices.Count())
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
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    // Runs for every outcome of this case, including Failure, so that the terminal
                    // case below raises the finish event.
                    RunSubAction();
                    break;
                // Reads a single trigger timestamp with one request; it has no multi-part loop
                // like the value upload.
                case SubAction.Tracer_UploadTriggeredDeviceTime:
                    sendPacket = tracerProtocolHandler.GenFunc42xxAct8006ReqPacket();
                    if (asCommunication.Send42A1Func(SlaveID, sendPacket, out responsePacket) == true)
                    {
                        DateTime triggeredTime = tracerProtocolHandler.ParseFunc42xxAct8006Resp(responsePacket);
                        // Wraps the single timestamp in a one-element DateTime array, so the time
                        // progress event gets the same array shape as a multi-part time upload.
                        o_resultTime = (new ArrayList { triggeredTime }).ToArray(typeof(DateTime)) as DateTime[];

                        // The index passed here is always 0, because the timestamp belongs to the
                        // whole trace and not to one device.
                        InvokeAsyncOnProgressEvent(OnTracerTriggeredUploadTimeEvent, o_resultTime, 0);
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                // Terminal states report Success, Failure, or Unknown for Sub_NoAction. Each then
                // calls CheckMainAction.
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishTracerTriggeredUploadEvent, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishTracerTriggeredUploadEvent, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(OnFinishTracerTriggeredUploadEvent, ResultStatus.Unknown);
                    CheckMainAction();
                    break;
                // Any other sub-action value calls CheckMainAction without raising a finish event.
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Follows the same per-device loop as the tracer upload, using the logger request for
        /// register values. After the last device, it does not finish at once but uploads a
        /// timestamp. Which timestamp depends on LoggerSampConf.SamplingPeriod: 0 selects the
        /// multi-part triggered sampling time, a positive value selects the single first-data time,
        /// and a negative value gives Failure.
        /// </summary>
        private void dispatch_UploadLoggerTriggeredDeviceValueProcess()
        {
            byte[] sendPacket = null;
            byte[] responsePacket = null;
            bool[] o_validity = null;
            Int16[] o_data16 = null;
            Int32[] o_data32 = null;
            Int64[] o_data64 = null;
            Single[] o_dataF = null;
            double[] o_dataD = null;
            DateTime[] o_resultTime = null;

            int o_uploadState = 0;

            LoggerProtocolHandler loggerProtocolHandler = new LoggerProtocolHandler((byte)SlaveID, false, new GetLoggerMsgHandler(GetLoggerMsgHandler));

            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Logger_UploadTriggeredDeviceValue;
                    RunSubAction();
                    break;
                case SubAction.Logger_UploadTriggeredDeviceValue:
                    // The same range guard as the tracer upload: an out-of-range or empty device
                    // list fails before Devices is indexed.
                    if (oscilloscopeDataInfo.UploadIndex >= oscilloscopeDataInfo.Devices.Count())
                    {
                        CurrentSubAct = SubAction.Failure;
                        RunSubAction();
                        return;
                    }

                    // The record type in the request tells the device that register values are
                    // wanted. The time request below uses the same function with another record
                    // type.
                    sendPacket = loggerProtocolHandler.GenFunc42xxAct000DReqPacket(LoggerProtocolHandler.LoggerRecordType.GetRegisterValue, (UInt16)oscilloscopeDataInfo.UploadIndex);
                    if (asCommunication.Send42A1Func(SlaveID, sendPacket, out responsePacket) == true)
                    {
                        loggerProtocolHandler.ParseFunc42xxAct000DResp(responsePacket, oscilloscopeDataInfo.Devices[oscilloscopeDataInfo.UploadIndex].Type,
                                ref o_validity, ref o_data16, ref o_data32, ref o_data64, ref o_dataF, ref o_dataD, ref o_uploadState);

                        if (o_uploadState > 0) // continuing uploading specific device's data
                        {
                            InvokeAsyncOnProgressEvent(OnLoggerTriggeredUploadEvent, o_validity, o_data16, o_data32, o_data64, o_dataF, o_dataD, oscilloscopeDataInfo.UploadIndex);
                            CurrentSubAct = SubAction.Logger_UploadTriggeredDeviceValue;
                        }
                        else if (o_uploadState == 0) // it was the last part of specific device data, and must send success event to caller
                        {
                            InvokeAsyncOnProgressEvent(OnLoggerTriggeredUploadEvent, o_validity, o_data16, o_data32, o_data64, o_dataF, o_dataD, oscilloscopeDataInfo.UploadIndex);

                            // For example, with 2 devices, finishing index 0 gives 1 < 2 and the
                            // loop continues. Finishing index 1 gives 2 == 2 and moves on to the
                            // time upload.
                            int iNextUploadIndex = oscilloscopeDataInfo.UploadIndex + 1;
                            if (iNextUploadIndex < oscilloscopeDataInfo.Devices.Count())
                            {
                                oscilloscopeDataInfo.UploadIndex = iNextUploadIndex;
                                CurrentSubAct = SubAction.Logger_UploadTriggeredDeviceValue;
                            }
                            else if (iNextUploadIndex == oscilloscopeDataInfo.Devices.Count())
                            {
                                // The device values alone do not complete a logger upload; a
                                // timestamp request always follows before Success.
                                if (oscilloscopeDataInfo.LoggerSampConf.SamplingPeriod == 0) // uploading Triggered sampling time
                                {
                                    CurrentSubAct = SubAction.Logger_UploadTriggeredDeviceTime;
                                }
                                else if (oscilloscopeDataInfo.LoggerSampConf.SamplingPeriod > 0) // uploading first data time
                                {
                                    CurrentSubAct = SubAction.Logger_UploadFirstDataTime;
                                }
                                else
                                {
                                    CurrentSubAct = SubAction.Failure;
                                }
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                // Chosen for a positive sampling period. A single reply holds the first data time,
                // so success follows directly.
                case SubAction.Logger_UploadFirstDataTime:
                    sendPacket = loggerProtocolHandler.GenFunc42xxAct0006ReqPacket();
                    if (asCommunication.Send42A1Func(SlaveID, sendPacket, out responsePacket) == true)
                    {
                        DateTime firstDataTime = loggerProtocolHandler.ParseFunc42xxAct0006Resp(responsePacket);
                        // Packs the one timestamp into an array, so it reaches the same time event
                        // that the multi-part triggered-time upload uses.
                        o_resultTime = (new ArrayList { firstDataTime }).ToArray(typeof(DateTime)) as DateTime[];

                        InvokeAsyncOnProgressEvent(OnLoggerTriggeredUploadTimeEvent, o_resultTime, 0);
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                // Chosen for a sampling period of 0. Like the device values, it may take several
                // replies; the parser's upload state is above 0 while more parts follow.
                case SubAction.Logger_UploadTriggeredDeviceTime:
                    // The index argument is 0 here because the triggered time is not tied to a
                    // device.
                    sendPacket = loggerProtocolHandler.GenFunc42xxAct000DReqPacket(LoggerProtocolHandler.LoggerRecordType.GetTimeOfTriggeredSampling, 0);
                    if (asCommunication.Send42A1Func(SlaveID, sendPacket, out responsePacket) == true)
                    {
                        loggerProtocolHandler.ParseFunc42xxAct000DResp_GetTriggeredSamplingTime(responsePacket, ref o_resultTime, ref o_uploadState);

                        if (o_uploadState > 0) // continuing uploading Triggered sampling time
                        {
                            // Each part is reported as soon as it arrives, so listeners must
                            // gather the partial time arrays themselves.
                            InvokeAsyncOnProgressEvent(OnLoggerTriggeredUploadTimeEvent, o_resultTime, 0);
                            CurrentSubAct = SubAction.Logger_UploadTriggeredDeviceTime;
                        }
                        else if (o_uploadState == 0) // it was the last part of Triggered sampling time, and must send success event to caller
                        {
                            InvokeAsyncOnProgressEvent(OnLoggerTriggeredUploadTimeEvent, o_resultTime, 0);
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    // Always followed by RunSubAction, so both success and failure reach the
                    // terminal cases, which raise the finish event.
                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishLoggerTriggeredUploadEvent, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishLoggerTriggeredUploadEvent, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(OnFinishLoggerTriggeredUploadEvent, ResultStatus.Unknown);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Sends the requested oscilloscopeDataInfo.TracerState to the device in one request. It
        /// stores the state the device returns in the tracerState field and then reports it.
        /// </summary>
        private void dispatch_TracerStateSettingProcess()
        {
            byte[] sendPacket = null;
            byte[] responsePacket = null;

            TracerProtocolHandler tracerProtocolHandler = new TracerProtocolHandler((byte)SlaveID, false, new GetTracerMsgHandler(GetTracerMsgHandler));

            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Tracer_AccessState;
                    RunSubAction();
                    break;
                case SubAction.Tracer_AccessState:
                    sendPacket = tracerProtocolHandler.GenFunc42xxAct8000ReqPacket(oscilloscopeDataInfo.TracerState);
                    if (asCommunication.Send42A1Func(SlaveID, sendPacket, out responsePacket) == true)
                    {
                        // tracerState changes only when a reply arrives. On failure, the finish
                        // event carries whatever value the field held before.
                        tracerState = tracerProtocolHandler.ParseFunc42xxAct8000Resp(responsePacket);
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishTracerStateSettingEvent, tracerState, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishTracerStateSettingEvent, tracerState, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(OnFinishTracerStateSettingEvent, tracerState, ResultStatus.Unknown);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Sends the requested oscilloscopeDataInfo.LoggerState and stores the state the device
        /// returns in loggerState. The finish event carries both, so a listener can compare the
        /// requested state with the device's state.
        /// </summary>
        private void dispatch_LoggerStateSettingProcess()
        {
            byte[] sendPacket = null;
            byte[] responsePacket = null;

            LoggerProtocolHandler loggerProtocolHandler = new LoggerProtocolHandler((byte)SlaveID, false, new GetLoggerMsgHandler(GetLoggerMsgHandler));

            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Logger_AccessState;
                    RunSubAction();
                    break;
                case SubAction.Logger_AccessState:
                    sendPacket = loggerProtocolHandler.GenFunc42xxAct0000ReqPacket(oscilloscopeDataInfo.LoggerState);
                    if (asCommunication.Send42A1Func(SlaveID, sendPacket, out responsePacket) == true)
                    {
                        // Only the LoggerState member of the parsed reply is kept; everything else
                        // in the reply is dropped.
                        loggerState = loggerProtocolHandler.ParseFunc42xxAct0000Resp(responsePacket).LoggerState;
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishLoggerStateSettingEvent, oscilloscopeDataInfo.LoggerState, loggerState, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishLoggerStateSettingEvent, oscilloscopeDataInfo.LoggerState, loggerState, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(OnFinishLoggerStateSettingEvent, oscilloscopeDataInfo.LoggerState, loggerState, ResultStatus.Unknown);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }
        /// <summary>
        /// Each call moves the CANopen scan forward by one step in CANopenCommMgr, which updates
        /// CanNetInfo by reference. Finding the master or a slave raises its own finish event, but
        /// the scan itself goes on. Only Done or a failure result ends the scan and calls
        /// CheckMainAction. Each failure result is reported with its own fixed code string.
        /// </summary>
        private void dispatch_ScanByCANopen()
        {
            uint slaveId = 0;
            object deviceInfoDB = null;

            // slaveId and deviceInfoDB are only meaningful for the HasGottenSlave result, which is
            // the only case that reads them.
            ASCANopenProcessMgr.Result result = CANopenCommMgr.Scan(ref CanNetInfo, out slaveId, out deviceInfoDB);

            switch (result)
            {
                case ASCANopenProcessMgr.Result.InProcess:
                    RunSubAction();
                    break;
                case ASCANopenProcessMgr.Result.HasGottenMaster:
                    // The master is reported as soon as it is found, and RunSubAction then keeps
                    // scanning for slaves.
                    InvokeAsyncOnFinishEvent<CANopenMaster>(OnFinishMasterInfoByCANopenEvent, CanNetInfo.Master, ResultStatus.Success);                    
                    RunSubAction();
                    break;
                case ASCANopenProcessMgr.Result.HasGottenSlave:
                    IdentityObject iobj = null;
                    CANopenSlave s = null;
                    // If GetSlave cannot find the slave in CanNetInfo, iobj stays null, and the
                    // event is still raised with Success and a null identity object.
                    if (CanNetInfo.GetSlave(deviceInfoDB, ref s))
                    {
                        iobj = s.IdentityObj;
                    }
                    // A fresh IdentityObjectExistence is passed with each slave event rather than
                    // one built from the reply.
                    InvokeAsyncOnFinishEvent(OnFinishSlaveInfoByCANopenEvent, slaveId, iobj, new IdentityObjectExistence(), ResultStatus.Success);
                    RunSubAction();
                    break;
                case ASCANopenProcessMgr.Result.Done:
                    // An empty string for the code marks success; the failure cases below pass a
                    // non-empty code instead.
                    InvokeAsyncOnFinishEvent<string>(OnFinishScanByCANopenEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.FailedCommunication:
                    InvokeAsyncOnFinishEvent<string>(OnFinishScanByCANopenEvent, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.MasterNotMatch:
                    InvokeAsyncOnFinishEvent<string>(OnFinishScanByCANopenEvent, "0200.0004", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.NotInMasterMode:
                    InvokeAsyncOnFinishEvent<string>(OnFinishScanByCANopenEvent, "0200.0017", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.UnknownError:
                    InvokeAsyncOnFinishEvent<string>(OnFinishScanByCANopenEvent, "0200.0018", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.GetResponseFailed:
                    InvokeAsyncOnFinishEvent<string>(OnFinishScanByCANopenEvent, "0200.0019", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                // Results not listed here, such as InvalidResponse, raise no finish event.
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Sends the SDO already set up in CANopenCommMgr, repeating while it reports InProcess. On
        /// Done, only a read command returns a value: the event carries SdoMsg.Value as a string,
        /// while a write gets an empty string.
        /// </summary>
        private void dispatch_SendSDO()
        {
            ASCANopenProcessMgr.Result result = CANopenCommMgr.SendSdo();

            switch (result)
            {
                case ASCANopenProcessMgr.Result.InProcess:
                    RunSubAction();
                    break;
                case ASCANopenProcessMgr.Result.Done:
                    string value = "";
                    // The Command of the message decides whether Value means anything. For other
                    // commands the success event carries "" as its value.
                    if (CANopenCommMgr.SdoMsg.Command == SDO.ServiceCode.Read)
                    {
                        value = CANopenCommMgr.SdoMsg.Value.ToString();
                    }
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, value, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.FailedCommunication:
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.UnknownError:
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, "0200.0018", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.GetResponseFailed:
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, "0200.0019", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                // The SDO path has extra failure results, InvalidResponse, DestinationNotExist and
                // NotInMasterMode, each with its own code string.
                case ASCANopenProcessMgr.Result.InvalidResponse:
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, "0200.0012", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.DestinationNotExist:
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, "0200.0020", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.NotInMasterMode:
                    InvokeAsyncOnFinishEvent(OnFinishSendSdoEvent, "0200.0017", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Steps the download of CanNetInfo through CANopenCommMgr until it reports a final result.
        /// Every finish event includes CanNetInfo.Master.DeviceId, so Master must be set before
        /// this runs.
        /// </summary>
        private void dispatch_DowndloadDataExchangeTableByCANopen()
        {
            // CanNetInfo is passed by reference, so the manager may update it during any step.
            ASCANopenProcessMgr.Result result = CANopenCommMgr.Download(ref CanNetInfo);

            switch (result)
            {
                case ASCANopenProcessMgr.Result.InProcess:
                    RunSubAction();
                    break;
                case ASCANopenProcessMgr.Result.Done:
                    InvokeAsyncOnFinishEvent<object, string>(OnFinishDownloadByCANopenEvent, CanNetInfo.Master.DeviceId, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.FailedCommunication:
                    InvokeAsyncOnFinishEvent<object, string>(OnFinishDownloadByCANopenEvent, CanNetInfo.Master.DeviceId, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.UnknownError:
                    InvokeAsyncOnFinishEvent<object, string>(OnFinishDownloadByCANopenEvent, CanNetInfo.Master.DeviceId, "0200.0018", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.GetResponseFailed:
                    InvokeAsyncOnFinishEvent<object, string>(OnFinishDownloadByCANopenEvent, CanNetInfo.Master.DeviceId, "0200.0019", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.InvalidResponse:
                    InvokeAsyncOnFinishEvent<object, string>(OnFinishDownloadByCANopenEvent, CanNetInfo.Master.DeviceId, "0200.0012", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Steps the CANopen online operation, repeating while InProcess. It raises one finish
        /// event with an empty code on Done, or a code string on the listed failures.
        /// </summary>
        private void dispatch_Online()
        {
            ASCANopenProcessMgr.Result result = CANopenCommMgr.Online();

            switch (result)
            {
                case ASCANopenProcessMgr.Result.InProcess:
                    RunSubAction();
                    break;
                case ASCANopenProcessMgr.Result.Done:
                    InvokeAsyncOnFinishEvent(OnFinishOnlineByCANopenEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.FailedCommunication:
                    InvokeAsyncOnFinishEvent(OnFinishOnlineByCANopenEvent, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.MasterNotMatch:
                    InvokeAsyncOnFinishEvent(OnFinishOnlineByCANopenEvent, "0200.0004", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.UnknownError:
                    InvokeAsyncOnFinishEvent(OnFinishOnlineByCANopenEvent, "0200.0018", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.GetResponseFailed:
                    InvokeAsyncOnFinishEvent(OnFinishOnlineByCANopenEvent, "0200.0019", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Reads the working mode in one call. There is no InProcess case, so any result other than
        /// Done or FailedCommunication goes straight to CheckMainAction without a finish event.
        /// </summary>
        private void dispatch_GetWorkingMode()
        {
            ASCANopenProcessMgr.Result ret = CANopenCommMgr.GetWorkingMode();

            switch (ret)
            {
                case ASCANopenProcessMgr.Result.Done:
                    // On success the event carries the mode stored in CANopenCommMgr.WorkMode; on
                    // failure it carries WorkingMode.Unknown instead.
                    InvokeAsyncOnFinishEvent(OnFinishGetWorkingMode, CANopenCommMgr.WorkMode, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.FailedCommunication:
                    InvokeAsyncOnFinishEvent(OnFinishGetWorkingMode, WorkingMode.Unknown, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Applies the working mode in one call. As with reading it, only Done and
        /// FailedCommunication raise a finish event.
        /// </summary>
        private void dispatch_SetWorkingMode()
        {
            ASCANopenProcessMgr.Result ret = CANopenCommMgr.SetWorkingMode();

            switch (ret)
            {
                case ASCANopenProcessMgr.Result.Done:
                    InvokeAsyncOnFinishEvent(OnFinishSetWorkingMode, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case ASCANopenProcessMgr.Result.FailedCommunication:
                    InvokeAsyncOnFinishEvent(OnFinishSetWorkingMode, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        #region ParamBackupProcessMgr

        /// <summary>
        /// Steps the parameter backup download through ParamBackupProcessMgr. Every finish event
        /// includes Request.DeviceName, so a listener knows which device the result is for.
        /// </summary>
        private void dispatch_DownloadParamBackup()
        {
            ASParamBackupProcessMgr.Result result = ParamBackupProcessMgr.Download();

            switch (result)
            {
                case ASParamBackupProcessMgr.Result.InProcess:
                    RunSubAction();
                    // Returns right after RunSubAction, so an unfinished download raises no event
                    // and does not call CheckMainAction.
                    return;

                case ASParamBackupProcessMgr.Result.Done:
                    InvokeAsyncOnFinishEvent(OnFinishDownloadParamBackupFile, "", ParamBackupProcessMgr.Request.DeviceName, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case ASParamBackupProcessMgr.Result.FailedCommunication:
                    InvokeAsyncOnFinishEvent(OnFinishDownloadParamBackupFile, "0200.0007", ParamBackupProcessMgr.Request.DeviceName, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                case ASParamBackupProcessMgr.Result.UnknownError:
                    InvokeAsyncOnFinishEvent(OnFinishDownloadParamBackupFile, "0200.0018", ParamBackupProcessMgr.Request.DeviceName, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                // NotSupported is the one result here that no CANopen dispatch handles, and it is
                // given its own code string.
                case ASParamBackupProcessMgr.Result.NotSupported:
                    InvokeAsyncOnFinishEvent(OnFinishDownloadParamBackupFile, "0200.0025", ParamBackupProcessMgr.Request.DeviceName, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Appends the action to the end of ScheduleList without checking for duplicates, so adding
        /// the same action twice schedules it twice.
        /// </summary>
        private void AddMainActionToScheduleList(MainAction ActionItem)
        {
            ScheduleList.Add(ActionItem);
        }

        //=================================================================================================//
        #endregion
    }
}
