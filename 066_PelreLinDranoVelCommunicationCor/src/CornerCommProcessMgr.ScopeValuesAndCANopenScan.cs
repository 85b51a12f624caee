/*
 * Runs several multi-step device jobs as sub-step state machines: logger record-mode setup,
 * uploading tracer and logger device values, uploading triggered sample data and their times,
 * setting tracer and logger access state, and a CANopen network scan. Apart from the CANopen scan,
 * each dispatch method handles the one sub-step named by CurrentSubAct per call. It builds a
 * request with a newly created tracer or logger protocol handler, exchanges it for SlaveID through
 * asCommunication.Send42A1Func, parses the reply, stores the next sub-step and calls RunSubAction.
 * The terminal Success, Failure and Sub_NoAction cases raise the job's finish event with a
 * ResultStatus and then call CheckMainAction. Locals are recreated on every call, so data needed
 * across steps lives in fields such as tracerDataInfo, loggerDataInfo and the uploaded value
 * fields.
 */
using System;
using Logger = PelreLin.DranoVel.Communication.ScopeProtocol.Logger;
using System.Collections;
using System.Linq;
using System.IO.Ports;
using System.Resources;
using System.Security.Cryptography;
using System.Net.Sockets;
using System.Net.NetworkInformation;

using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Tunnel;
using PelreLin.DranoVel.Communication.Tunnel.Corner;
using PelreLin.DranoVel.Communication.SecondProtocol;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Product.DescriptionFile;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region Override function - Dispatch job list

        //按下static tracer按鈕後就進入state machine的dispatch_DownloadLoggerRecordModeSettingProcess， case SubAction.Sub_Initial, 
        private void dispatch_DownloadLoggerRecordModeSettingProcess()
        {
            // Locals and the protocol handler are rebuilt on every call, so only CurrentSubAct and
            // fields carry progress from one sub-step to the next. Record-mode setup runs
            // Sub_Initial, Logger_DownloadMonitorDevice, Logger_DownloadSamplingParameter and
            // Logger_AccessState in that order, and any failed exchange jumps to Failure.
            byte[] SendBuffer = null;
            byte[] ReceiveBuffer = null;
            LoggerProtocolHandler ASFunction = new LoggerProtocolHandler((byte)SlaveID, false, GetLoggerMsgHandler);
            //上次做到SubAction.Sub_Initial，結束之後要在subaction裡進入SubAction.XXXXXXX，接著去做XXXXXXX實際的通訊命令，做到SubAction.Success/Failure再結束本次subaction
            switch (CurrentSubAct)
            {
                // The first request asks for ActSt_RecordingMode, and the job moves on only when
                // the reply reports that same state. A reply with any other state, or a failed
                // exchange, ends the job as Failure before any device list is sent.
                case SubAction.Sub_Initial:
                    SendBuffer = ASFunction.GenFunc42xxAct0000ReqPacket(Logger.ActionOrState.ActSt_RecordingMode);
                    if (this.asCommunication.Send42A1Func(base.SlaveID, SendBuffer, out ReceiveBuffer))
                    {
                        if (ASFunction.ParseFunc42xxAct0000Resp(ReceiveBuffer).LoggerState == Logger.ActionOrState.ActSt_RecordingMode)
                        {
                            CurrentSubAct = SubAction.Logger_DownloadMonitorDevice;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else { CurrentSubAct = SubAction.Failure; }
                    RunSubAction();
                    break;

                case SubAction.Logger_DownloadMonitorDevice:
                    // Sends the whole loggerDataInfo.Devices list in one request. The parsed reply
                    // is not inspected, so at this step only a failed exchange stops the sequence.
                    SendBuffer = ASFunction.GenFunc42xxAct0009ReqPacket(loggerDataInfo.Devices.ToArray());
                    if (this.asCommunication.Send42A1Func(base.SlaveID, SendBuffer, out ReceiveBuffer))
                    {
                        ASFunction.ParseFunc42xxAct0009Resp(ReceiveBuffer);
                        CurrentSubAct = SubAction.Logger_DownloadSamplingParameter;
                    }
                    else { CurrentSubAct = SubAction.Failure; }
                    RunSubAction();
                    break;

                case SubAction.Logger_DownloadSamplingParameter:
                    // The sampling configuration goes out after the device list. Its reply is
                    // parsed, but as with the device step, the reply's content does not affect the
                    // next state.
                    SendBuffer = ASFunction.GenFunc42xxAct000AReqPacket(loggerDataInfo.LoggerSampConf);
                    if (this.asCommunication.Send42A1Func(base.SlaveID, SendBuffer, out ReceiveBuffer))
                    {
                        ASFunction.ParseFunc42xxAct000AResp(ReceiveBuffer);
                        CurrentSubAct = SubAction.Logger_AccessState;
                    }
                    else { CurrentSubAct = SubAction.Failure; }
                    RunSubAction();
                    break;

                case SubAction.Logger_AccessState:
                    // Sends the state held in loggerDataInfo.LoggerState, yet success requires the
                    // reply to report ActSt_AutoMode. For example, a reply that still shows
                    // ActSt_RecordingMode gives Failure.
                    SendBuffer = ASFunction.GenFunc42xxAct0000ReqPacket(loggerDataInfo.LoggerState);
                    if (this.asCommunication.Send42A1Func(base.SlaveID, SendBuffer, out ReceiveBuffer))
                    {
                        if (ASFunction.ParseFunc42xxAct0000Resp(ReceiveBuffer).LoggerState == Logger.ActionOrState.ActSt_AutoMode)
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else { CurrentSubAct = SubAction.Failure; }
                    RunSubAction();
                    break;

                // The terminal steps raise the finish event with the outcome and then hand control
                // to CheckMainAction rather than RunSubAction, which ends this sub-step chain.
                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerRecordModeSettingEvent, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerRecordModeSettingEvent, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                case SubAction.Sub_NoAction:
                    base.InvokeAsyncOnFinishEvent(this.OnFinishLoggerRecordModeSettingEvent, ResultStatus.None);
                    CheckMainAction();
                    break;
                // A sub-step this job does not handle raises no finish event and only calls
                // CheckMainAction.
                default:
                    CheckMainAction();
                    break;
            }
        }

        private void dispatch_UploadTracerDeviceValueProcess()
        {
            // The tracer value upload is a single exchange. Sub_Initial moves straight to
            // Tracer_UploadDeviceValue, and that step's result decides Success or Failure.
            byte[] SendBuffer = null;
            byte[] ReceiveBuffer = null;
            TracerProtocolHandler ASFunction = new TracerProtocolHandler((byte)base.SlaveID, false, this.GetTracerMsgHandler);

            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Tracer_UploadDeviceValue;
                    RunSubAction();
                    break;

                case SubAction.Tracer_UploadDeviceValue:
                    SendBuffer = ASFunction.GenFunc42xxAct800EReqPacket();
                    if (this.asCommunication.Send42A1Func(base.SlaveID, SendBuffer, out ReceiveBuffer))
                    {
                        // The field is cleared before parsing, so the parse, which fills it by
                        // ref, starts from null rather than from an earlier upload's values.
                        tracerDeviceValues = null;
                        ASFunction.ParseFunc42xxAct800EResp(ReceiveBuffer, ref tracerDeviceValues);
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishTracerAutoModeUploadEvent, tracerDeviceValues, ResultStatus.Success);
                    CheckMainAction();
                    break;

                // The finish event carries tracerDeviceValues for every outcome. After a failed
                // send it still holds whatever an earlier run left, because the field is cleared
                // only after a successful exchange.
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishTracerAutoModeUploadEvent, tracerDeviceValues, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                case SubAction.Sub_NoAction:
                    base.InvokeAsyncOnFinishEvent(this.OnFinishTracerAutoModeUploadEvent, tracerDeviceValues, ResultStatus.None);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        private void dispatch_UploadLoggerDeviceValueProcess()
        {
            // Mirrors the tracer value upload, using the logger handler and loggerDeviceValues.
            // Logger_UploadDeviceValue is the only exchange.
            byte[] SendBuffer = null;
            byte[] ReceiveBuffer = null;
            LoggerProtocolHandler ASFunction = new LoggerProtocolHandler((byte)base.SlaveID, false, this.GetLoggerMsgHandler);
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Logger_UploadDeviceValue;
                    RunSubAction();
                    break;

                case SubAction.Logger_UploadDeviceValue:
                    SendBuffer = ASFunction.GenFunc42xxAct000EReqPacket();
                    if (this.asCommunication.Send42A1Func(base.SlaveID, SendBuffer, out ReceiveBuffer))
                    {
                        // Cleared before the by-ref parse for the same reason as the tracer field.
                        // The finish events below then pass loggerDeviceValues for every outcome.
                        loggerDeviceValues = null;
                        ASFunction.ParseFunc42xxAct000EResp(ReceiveBuffer, ref loggerDeviceValues);
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerAutoModeUploadEvent, loggerDeviceValues, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerAutoModeUploadEvent, loggerDeviceValues, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                case SubAction.Sub_NoAction:
                    base.InvokeAsyncOnFinishEvent(this.OnFinishLoggerAutoModeUploadEvent, loggerDeviceValues, ResultStatus.None);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        private void dispatch_UploadTracerTriggeredDeviceValueProcess()
        {
            // The per-type arrays and UploadNums are locals, so each call reports only the chunk
            // parsed in that call. Progress through the device list is kept in
            // tracerDataInfo.UploadIndex, which this method advances but never resets, so the
            // upload starts at whatever index the field already holds.
            byte[] SendBuffer = null;
            byte[] ReceiveBuffer = null;
            bool[] NegativeArray = null;
            short[] Integer16Array = null;
            int[] Integer32Array = null;
            long[] Integer64Array = null;
            float[] SinglePrecision = null;
            double[] DoublePrecision = null;
            DateTime[] UploadTime = null;
            int UploadNums = 0;

            TracerProtocolHandler ASFunction = new TracerProtocolHandler((byte)base.SlaveID, false, this.GetTracerMsgHandler);
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Tracer_UploadTriggeredDeviceValue;
                    RunSubAction();
                    break;

                case SubAction.Tracer_UploadTriggeredDeviceValue:
                    // Guards the Devices lookup below. With an empty device list, Count is 0, so
                    // index 0 already fails here.
                    if (tracerDataInfo.UploadIndex >= tracerDataInfo.Devices.Count())
                    {
                        CurrentSubAct = SubAction.Failure;
                        RunSubAction();
                        break;
                    }
                    // The request names the device by its index, cast to UInt16. The reply is
                    // parsed according to that device's Type into the matching typed array.
                    SendBuffer = ASFunction.GenFunc42xxAct800DReqPacket((UInt16)tracerDataInfo.UploadIndex);
                    if (this.asCommunication.Send42A1Func(base.SlaveID, SendBuffer, out ReceiveBuffer))
                    {
                        ASFunction.ParseFunc42xxAct800DResp(ReceiveBuffer, tracerDataInfo.Devices[tracerDataInfo.UploadIndex].Type, ref NegativeArray, ref Integer16Array, ref Integer32Array, ref Integer64Array, ref SinglePrecision, ref DoublePrecision, ref UploadNums);
                        // A positive UploadNums keeps the same index and repeats this step, so one
                        // device can arrive over several exchanges. Each chunk is reported by its
                        // own progress event.
                        if (UploadNums > 0)
                        {
                            base.InvokeAsyncOnProgressEvent(OnTracerTriggeredUploadEvent, NegativeArray, Integer16Array, Integer32Array, Integer64Array, SinglePrecision, DoublePrecision, tracerDataInfo.UploadIndex);
                            CurrentSubAct = SubAction.Tracer_UploadTriggeredDeviceValue;
                        }
                        else if (UploadNums == 0)
                        {
                            // Zero marks the last chunk for this device: it is still reported, and
                            // then the index advances. With three devices, finishing index 2 gives
                            // 3, which equals Count, so the job moves on to reading the trigger
                            // time. A negative UploadNums goes to Failure.
                            base.InvokeAsyncOnProgressEvent(OnTracerTriggeredUploadEvent, NegativeArray, Integer16Array, Integer32Array, Integer64Array, SinglePrecision, DoublePrecision, tracerDataInfo.UploadIndex);
                            int UploadIndex = tracerDataInfo.UploadIndex + 1;
                            if (UploadIndex < tracerDataInfo.Devices.Count())
                            {
                                tracerDataInfo.UploadIndex = UploadIndex;
                                CurrentSubAct = SubAction.Tracer_UploadTriggeredDeviceValue;
                            }
                            else if (UploadIndex == tracerDataInfo.Devices.Count())
                            {
                                CurrentSubAct = SubAction.Tracer_UploadTriggeredDeviceTime;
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

                case SubAction.Tracer_UploadTriggeredDeviceTime:
                    // The trigger time arrives as one DateTime. It is wrapped in a one-element
                    // DateTime array and reported through OnTracerTriggeredUploadTimeEvent with
                    // index 0, and a successful reply completes the upload.
                    SendBuffer = ASFunction.GenFunc42xxAct8006ReqPacket();
                    if (this.asCommunication.Send42A1Func(base.SlaveID, SendBuffer, out ReceiveBuffer))
                    {
                        DateTime DT = ASFunction.ParseFunc42xxAct8006Resp(ReceiveBuffer);
                        UploadTime = (DateTime[])(new ArrayList() { DT }).ToArray(typeof(DateTime));
                        base.InvokeAsyncOnProgressEvent(OnTracerTriggeredUploadTimeEvent, UploadTime, 0);
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                // Success is reached only after every device's last chunk and the time reply have
                // been reported through progress events. The finish event itself carries only the
                // status.
                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishTracerTriggeredUploadEvent, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishTracerTriggeredUploadEvent, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                case SubAction.Sub_NoAction:
                    base.InvokeAsyncOnFinishEvent(this.OnFinishTracerTriggeredUploadEvent, ResultStatus.None);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        private void dispatch_UploadLoggerTriggeredDeviceValueProcess()
        {
            // The logger triggered upload follows the tracer pattern for each device and then
            // chooses a time step from the sampling configuration. Progress is kept in
            // loggerDataInfo.UploadIndex, which this method also never resets.
            byte[] SendBuffer = null;
            byte[] ReceiveBuffer = null;
            bool[] NegativeArray = null;
            short[] Integer16Array = null;
            int[] Integer32Array = null;
            long[] Integer64Array = null;
            float[] SinglePrecision = null;
            double[] DoublePrecision = null;
            DateTime[] UploadTime = null;
            int UploadNums = 0;

            LoggerProtocolHandler ASFunction = new LoggerProtocolHandler((byte)base.SlaveID, false, this.GetLoggerMsgHandler);
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Logger_UploadTriggeredDeviceValue;
                    RunSubAction();
                    break;

                case SubAction.Logger_UploadTriggeredDeviceValue:
                    if (loggerDataInfo.UploadIndex >= loggerDataInfo.Devices.Count())//個數超過 Counter的個數 代表解析出錯 要走failure
                    {
                        CurrentSubAct = SubAction.Failure;
                        RunSubAction();
                        break;
                    }
                    // GetRegisterValue with the current index requests that device's recorded
                    // values. The reply is decoded according to the device's Type.
                    SendBuffer = ASFunction.GenFunc42xxAct000DReqPacket(LoggerProtocolHandler.LoggerRecordType.GetRegisterValue, (UInt16)loggerDataInfo.UploadIndex);
                    if (this.asCommunication.Send42A1Func(base.SlaveID, SendBuffer, out ReceiveBuffer))
                    {
                        ASFunction.ParseFunc42xxAct000DResp(ReceiveBuffer, loggerDataInfo.Devices[loggerDataInfo.UploadIndex].Type, ref NegativeArray, ref Integer16Array, ref Integer32Array, ref Integer64Array, ref SinglePrecision, ref DoublePrecision, ref UploadNums);
                        // Same chunk rule as the tracer: a positive UploadNums repeats this index,
                        // zero reports the final chunk and advances, and a negative value fails.
                        if (UploadNums > 0)
                        {
                            base.InvokeAsyncOnProgressEvent(OnLoggerTriggeredUploadEvent, NegativeArray, Integer16Array, Integer32Array, Integer64Array, SinglePrecision, DoublePrecision, loggerDataInfo.UploadIndex);
                            CurrentSubAct = SubAction.Logger_UploadTriggeredDeviceValue;
                        }
                        else if (UploadNums == 0)
                        {
                            base.InvokeAsyncOnProgressEvent(OnLoggerTriggeredUploadEvent, NegativeArray, Integer16Array, Integer32Array, Integer64Array, SinglePrecision, DoublePrecision, loggerDataInfo.UploadIndex);
                            int UploadIndex = loggerDataInfo.UploadIndex + 1;
                            if (UploadIndex < loggerDataInfo.Devices.Count())
                            {
                                loggerDataInfo.UploadIndex = UploadIndex;
                                CurrentSubAct = SubAction.Logger_UploadTriggeredDeviceValue;
                            }
                            else
                            {
                                if (UploadIndex == loggerDataInfo.Devices.Count()) //上傳完Device值後，會進入上傳時間的步驟
                                {
                                    // After the last device, SamplingPeriod selects the time step.
                                    // A period of 0 takes Logger_UploadTriggeredDeviceTime, which
                                    // reads a list of trigger times. Any positive period takes
                                    // Logger_UploadFirstDataTime, which reads a single time. A
                                    // negative period fails.
                                    if (loggerDataInfo.LoggerSampConf.SamplingPeriod == 0)// event mode
                                    {
                                        CurrentSubAct = SubAction.Logger_UploadTriggeredDeviceTime;
                                    }
                                    else if (loggerDataInfo.LoggerSampConf.SamplingPeriod > 0)// PLC mode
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

                case SubAction.Logger_UploadFirstDataTime:
                    // Reads one DateTime and reports it as a one-element array with index 0. A
                    // successful reply ends the job.
                    SendBuffer = ASFunction.GenFunc42xxAct0006ReqPacket();
                    if (this.asCommunication.Send42A1Func(base.SlaveID, SendBuffer, out ReceiveBuffer))
                    {
                        DateTime DT = ASFunction.ParseFunc42xxAct0006Resp(ReceiveBuffer);
                        UploadTime = (DateTime[])(new ArrayList() { DT }).ToArray(typeof(DateTime));
                        base.InvokeAsyncOnProgressEvent(OnLoggerTriggeredUploadTimeEvent, UploadTime, 0);
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.Logger_UploadTriggeredDeviceTime:
                    // Asks for trigger times with GetTimeOfTriggeredSampling and a fixed index of
                    // 0. The request is the same on every repeat, and the reply's UploadNums
                    // decides whether another chunk follows.
                    SendBuffer = ASFunction.GenFunc42xxAct000DReqPacket(LoggerProtocolHandler.LoggerRecordType.GetTimeOfTriggeredSampling, 0);
                    if (this.asCommunication.Send42A1Func(base.SlaveID, SendBuffer, out ReceiveBuffer))
                    {
                        ASFunction.ParseFunc42xxAct000DResp_GetTriggeredSamplingTime(ReceiveBuffer, ref UploadTime, ref UploadNums);
                        // A positive UploadNums reports this chunk of times and repeats the step.
                        // Zero reports the last chunk and finishes with Success, and a negative
                        // value fails. Each chunk goes out as a separate progress event, so a
                        // listener has to collect them.
                        if (UploadNums > 0)
                        {
                            base.InvokeAsyncOnProgressEvent(OnLoggerTriggeredUploadTimeEvent, UploadTime, 0);
                            CurrentSubAct = SubAction.Logger_UploadTriggeredDeviceTime;
                        }
                        else if (UploadNums == 0)
                        {
                            base.InvokeAsyncOnProgressEvent(OnLoggerTriggeredUploadTimeEvent, UploadTime, 0);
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
                    RunSubAction();
                    break;
                // The finish event carries only the status, since all values and times were
                // already sent through progress events.
                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerTriggeredUploadEvent, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerTriggeredUploadEvent, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                case SubAction.Sub_NoAction:
                    base.InvokeAsyncOnFinishEvent(this.OnFinishLoggerTriggeredUploadEvent, ResultStatus.None);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        //tracer 按鈕 update/history，發送42A1命令要求Tracer AccessState為Start或Stop
        private void dispatch_TracerStateSettingProcess()
        {
            // Sends the requested tracerDataInfo.TracerState in one exchange and stores the state
            // parsed from the reply in the tracerState field.
            byte[] SendBuffer = null;
            byte[] ReceiveBuffer = null;
            TracerProtocolHandler ASFunction = new TracerProtocolHandler((byte)base.SlaveID, false, this.GetTracerMsgHandler);

            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Tracer_AccessState;
                    RunSubAction();
                    break;

                case SubAction.Tracer_AccessState:
                    SendBuffer = ASFunction.GenFunc42xxAct8000ReqPacket(this.tracerDataInfo.TracerState);
                    if (this.asCommunication.Send42A1Func(base.SlaveID, SendBuffer, out ReceiveBuffer))
                    {
                        // Only a successful exchange updates tracerState, so the Failure event
                        // below passes the value left by an earlier run.
                        tracerState = ASFunction.ParseFunc42xxAct8000Resp(ReceiveBuffer);
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishTracerStateSettingEvent, tracerState, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishTracerStateSettingEvent, tracerState, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                case SubAction.Sub_NoAction:
                    base.InvokeAsyncOnFinishEvent(this.OnFinishTracerStateSettingEvent, tracerState, ResultStatus.None);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }


        //(只有PLC模式會進去) history按鈕，發送42A1命令要求Logger Accessstate為Start，要求sampling其上一次所設的Devices值
        private void dispatch_LoggerStateSettingProcess()
        {
            // Same single-exchange pattern for the logger: the requested
            // loggerDataInfo.LoggerState goes out, and the reported state is kept in the
            // loggerState field.
            byte[] SendBuffer = null;
            byte[] ReceiveBuffer = null;
            LoggerProtocolHandler ASFunction = new LoggerProtocolHandler((byte)base.SlaveID, false, this.GetLoggerMsgHandler);

            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Logger_AccessState;
                    RunSubAction();
                    break;

                case SubAction.Logger_AccessState:
                    SendBuffer = ASFunction.GenFunc42xxAct0000ReqPacket(this.loggerDataInfo.LoggerState);
                    if (this.asCommunication.Send42A1Func(base.SlaveID, SendBuffer, out ReceiveBuffer))
                    {
                        this.loggerState = ASFunction.ParseFunc42xxAct0000Resp(ReceiveBuffer).LoggerState;
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.Success:
                    // Both the requested and the reported state are passed, so the listener can
                    // see whether the device took the requested state. ResultStatus depends only
                    // on whether the exchange succeeded, not on whether the two states match.
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerStateSettingEvent, this.loggerDataInfo.LoggerState, this.loggerState, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerStateSettingEvent, this.loggerDataInfo.LoggerState, this.loggerState, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                case SubAction.Sub_NoAction:
                    base.InvokeAsyncOnFinishEvent(this.OnFinishLoggerStateSettingEvent, this.loggerDataInfo.LoggerState, this.loggerState, ResultStatus.None);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        private void dispatch_ScanByCANopen()
        {
            // Unlike the other dispatch methods, the scan does not switch on CurrentSubAct. Every
            // call polls CANopenCommMgr.Scan once and acts on the result it returns.
            UInt32 SlaveIndex = 0;
            object Param = null;

            switch (CANopenCommMgr.Scan(out SlaveIndex, out Param))
            {
                // While the scan is still running, RunSubAction is called again without raising
                // any event.
                case CornerCANopenProcessMgr.Result.InProcess:
                    RunSubAction();
                    break;
                // Master and slave results are reported as soon as they are found, and the scan
                // continues with RunSubAction. Only Done and the failure results end the scan
                // through CheckMainAction. The master info is read from ScanningNetInfo at the
                // time of this call, not from Param.
                case CornerCANopenProcessMgr.Result.HasGottenMaster:
                    InvokeAsyncOnFinishEvent(OnFinishMasterInfoByCANopenEvent, this.CANopenCommMgr.ScanningNetInfo.Master, ResultStatus.Success);
                    RunSubAction();
                    break;
                case CornerCANopenProcessMgr.Result.HasGottenSlave:
                    IdentityObject IdentityObj = null;
                    IdentityObjectExistence IdentityObjConfiged = null;
                    CANopenSlave Slave = null;

                    // Param from Scan is used to look up the slave in ScanningNetInfo. If the
                    // lookup fails, both identity values stay null, yet the event still reports
                    // Success together with SlaveIndex.
                    if (this.CANopenCommMgr.ScanningNetInfo.GetSlave(Param, ref Slave))
                    {
                        IdentityObj = Slave.IdentityObj;
                        IdentityObjConfiged = Slave.HasIdentityObj;
                    }

                    InvokeAsyncOnFinishEvent(OnFinishSlaveInfoByCANopenEvent, SlaveIndex, IdentityObj, IdentityObjConfiged, ResultStatus.Success);
                    RunSubAction();
                    break;
                case CornerCANopenProcessMgr.Result.Done:
                    // Done passes an empty code string, while each failure result passes its own
                    // code string with Failure.
                    InvokeAsyncOnFinishEvent(OnFinishScanByCANopenEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.FailedCommunication:
                    InvokeAsyncOnFinishEvent(OnFinishScanByCANopenEvent, "0200.0007", ResultStatus.Failure);

                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.MasterNotMatch:
                    InvokeAsyncOnFinishEvent(OnFinishScanByCANopenEvent, "0200.0004", ResultStatus.Failure);

                    CheckMainAction();
                    break;
                case CornerCANopenProcessMgr.Result.NotInMasterMode:
                    InvokeAsyncOnFinishEvent(OnFinishScanByCANopenEvent, "0200.0017", ResultStatus.Failure);

                    CheckMainAction();
                    break;
                // UnknownError passes the same code string as the default branch below.
                case CornerCANopenProcessMgr.Result.UnknownError:
                    InvokeAsyncOnFinishEvent(OnFinishScanByCANopenEvent, "0200.0018", ResultStatus.Failure);

                    CheckMainAction();
                    break;

                case CornerCANopenProcessMgr.Result.GetResponseFailed:
                    InvokeAsyncOnFinishEvent(OnFinishScanByCANopenEvent, "0200.0019", ResultStatus.Failure);
                    CheckMainAction();
                    break;

                // Any result not listed above is treated as a failure with the same code string as
                // UnknownError.
                default:
                    InvokeAsyncOnFinishEvent(OnFinishScanByCANopenEvent, "0200.0018", ResultStatus.Failure);

                    CheckMainAction();
                    break;
            }
        }
        #endregion

    }

}
