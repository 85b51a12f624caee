/*
 * Runs the oscilloscope setting downloads and value uploads for one slave as sub-action state
 * machines inside ASCommProcessMgr. Each dispatch method builds a new tracer or logger protocol
 * handler for SlaveID and switches on CurrentSubAct. It generates a request packet, sends it
 * through asCommunication.Send42A1Func, parses the reply, sets the next CurrentSubAct and calls
 * RunSubAction again. Every download first stops the tracer or logger, then writes devices or
 * parameters from oscilloscopeDataInfo, then writes the target state and checks the state the
 * slave reports; a failed send or an unexpected state moves to Failure. Terminal sub-actions raise
 * the matching finish event with Success, Failure or Unknown and then call CheckMainAction. The
 * ExtMon upload repeats while oscilloscopeMonitorON is set and hands each parsed batch to
 * OnFinishExtMonUploadEvent through a ConcurrentQueue that background tasks drain under
 * oscillo_Lock.
 */
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    /// <summary>
    /// AsCommProcessMgr
    /// </summary>
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        /// <summary>
        /// Dispatch DownloadExtMonSettingProcess
        /// </summary>
        private void dispatch_DownloadExtMonSettingProcess()
        {
            // Both buffers start null; ResponseMsg is read only after Send42A1Func returns true,
            // so a failed send never reaches a parse call.
            byte[] RequestMsg = null, ResponseMsg = null;
            
            // A new handler is built on every pass through this method, so no handler state
            // carries from one sub-action to the next; SlaveID is narrowed to a byte for the
            // packet.
            TracerProtocolHandler tph =

                new TracerProtocolHandler(

                    (byte)SlaveID,

                    false,

                    new GetTracerMsgHandler(GetTracerMsgHandler)

                    );
            // Step order is Sub_Initial (stop), Tracer_DownloadExtMonParameter,
            // Tracer_AccessState, then Success; any failed send or state mismatch jumps straight
            // to Failure, which skips the remaining steps.
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:

                    // The tracer is stopped before anything is written, so the parameter write in
                    // the next step only happens on a stopped tracer.
                    RequestMsg = tph.GenFunc42xxAct8000ReqPacket(PelreLin.DranoVel.Communication.ScopeProtocol.Tracer.ActionOrState.ActSt_Stop);

                    if (asCommunication.Send42A1Func(
                        this.SlaveID,
                        RequestMsg,
                        out ResponseMsg))
                    {
                        // Only a reply reporting ActSt_Stop lets the chain go on; a successful
                        // send whose reply shows any other state still counts as Failure.
                        if (tph.ParseFunc42xxAct8000Resp(ResponseMsg) == PelreLin.DranoVel.Communication.ScopeProtocol.Tracer.ActionOrState.ActSt_Stop)
                        {
                            this.CurrentSubAct = SubAction.Tracer_DownloadExtMonParameter;
                        }
                        else this.CurrentSubAct = SubAction.Failure;
                    }
                    else this.CurrentSubAct = SubAction.Failure;
                    // CurrentSubAct is always assigned before this call, so the next pass picks
                    // the case chosen above.
                    this.RunSubAction();

                    break;
                case SubAction.Tracer_DownloadExtMonParameter:

                    // Writes the ExtMonData held in oscilloscopeDataInfo to the slave.
                    RequestMsg = tph.GenFunc42xxAct800FReqPacket(oscilloscopeDataInfo.ExtMonData);

                    if (asCommunication.Send42A1Func(this.SlaveID, RequestMsg, out ResponseMsg))
                    {
                        // The parse result is not inspected; any successful send moves on to the
                        // state step.
                        tph.ParseFunc42xxAct800FResp(ResponseMsg);
                        this.CurrentSubAct = SubAction.Tracer_AccessState;
                    }
                    else this.CurrentSubAct = SubAction.Failure;
                    this.RunSubAction();

                    break;
                case SubAction.Tracer_AccessState:

                    // Requests whatever state oscilloscopeDataInfo.TracerState holds.
                    RequestMsg = tph.GenFunc42xxAct8000ReqPacket(oscilloscopeDataInfo.TracerState);

                    if (asCommunication.Send42A1Func(
                        this.SlaveID,
                        RequestMsg,
                        out ResponseMsg))
                    {
                        // Here success means the slave echoes exactly the requested TracerState,
                        // e.g. requesting ActSt_Stop and reading ActSt_Stop back succeeds. The
                        // mode downloads below instead compare against one fixed state.
                        if (tph.ParseFunc42xxAct8000Resp(ResponseMsg) == oscilloscopeDataInfo.TracerState)
                        {
                            this.CurrentSubAct = SubAction.Success;
                        }
                        else this.CurrentSubAct = SubAction.Failure;
                    }
                    else this.CurrentSubAct = SubAction.Failure;
                    this.RunSubAction();

                    break;
                // Terminal cases raise the finish event through InvokeAsyncOnFinishEvent and then
                // return control through CheckMainAction instead of RunSubAction.
                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishExtMonSettingEvent, ResultStatus.Success);
                    this.CheckMainAction();
                    break;
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishExtMonSettingEvent, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
                // Sub_NoAction reports the outcome as Unknown.
                case SubAction.Sub_NoAction:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishExtMonSettingEvent, ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
                // Any sub-action not handled here, such as one belonging to another process,
                // raises no finish event.
                default:
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Dispatch DownloadTracerAutoModeSettingProcess
        /// </summary>
        private void dispatch_DownloadTracerAutoModeSettingProcess()
        {
            byte[] RequestMsg = null, ResponseMsg = null;
            
            // A tracer handler is built in the same way as in the ExtMon setting download.
            TracerProtocolHandler tph = 

                new TracerProtocolHandler(
                    
                    (byte)SlaveID, 
                    
                    false,
                    
                    new GetTracerMsgHandler(GetTracerMsgHandler) 
                    
                    ); 
            // Step order is stop, Tracer_DownloadMonitorDevice, Tracer_AccessState; this differs
            // from the ExtMon setting download only in the middle write and the final state check.
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:

                    RequestMsg = tph.GenFunc42xxAct8000ReqPacket(PelreLin.DranoVel.Communication.ScopeProtocol.Tracer.ActionOrState.ActSt_Stop);

                    if (asCommunication.Send42A1Func(
                        this.SlaveID,
                        RequestMsg,
                        out ResponseMsg))
                    {
                        if (tph.ParseFunc42xxAct8000Resp(ResponseMsg) == PelreLin.DranoVel.Communication.ScopeProtocol.Tracer.ActionOrState.ActSt_Stop)
                        {
                            this.CurrentSubAct = SubAction.Tracer_DownloadMonitorDevice;
                        }
                        else this.CurrentSubAct = SubAction.Failure;
                    }
                    else this.CurrentSubAct = SubAction.Failure;
                    this.RunSubAction();

                    break;
                case SubAction.Tracer_DownloadMonitorDevice:

                    // ToArray passes the configured monitor devices to the packet builder as an
                    // array.
                    RequestMsg = tph.GenFunc42xxAct8009ReqPacket(oscilloscopeDataInfo.Devices.ToArray());

                    if (asCommunication.Send42A1Func(this.SlaveID, RequestMsg, out ResponseMsg))
                    {
                        // As with the other writes, only the send result decides the next step;
                        // the parsed reply is not checked.
                        tph.ParseFunc42xxAct8009Resp(ResponseMsg);
                        this.CurrentSubAct = SubAction.Tracer_AccessState;
                    }
                    else this.CurrentSubAct = SubAction.Failure;
                    this.RunSubAction();

                    break;
                case SubAction.Tracer_AccessState:

                    // Sends the configured TracerState, but the check below does not compare
                    // against it.
                    RequestMsg = tph.GenFunc42xxAct8000ReqPacket(oscilloscopeDataInfo.TracerState);

                    if (asCommunication.Send42A1Func(
                        this.SlaveID,
                        RequestMsg,
                        out ResponseMsg))
                    {
                        // Success requires the slave to report ActSt_AutoModeRun whatever
                        // TracerState was sent; e.g. if TracerState asks for a stop, the stopped
                        // reply gives Failure.
                        if (tph.ParseFunc42xxAct8000Resp(ResponseMsg) == PelreLin.DranoVel.Communication.ScopeProtocol.Tracer.ActionOrState.ActSt_AutoModeRun)
                        {
                            this.CurrentSubAct = SubAction.Success;
                        }
                        else this.CurrentSubAct = SubAction.Failure;
                    }
                    else this.CurrentSubAct = SubAction.Failure;
                    this.RunSubAction();

                    break;
                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishTracerAutoModeSettingEvent, ResultStatus.Success);
                    this.CheckMainAction();
                    break;
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishTracerAutoModeSettingEvent, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishTracerAutoModeSettingEvent, ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
                default:
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        //  Dispatch DownloadLoggerAutoModeSettingProcess
        /// </summary>
        private void dispatch_DownloadLoggerAutoModeSettingProcess()
        {
            byte[] RequestMsg = null, ResponseMsg = null;
            // Logger counterpart of the tracer handlers, built from the slave ID and the logger
            // message callback.
            LoggerProtocolHandler lph =

                new LoggerProtocolHandler(

                    (byte)SlaveID,

                    false,

                    new GetLoggerMsgHandler(GetLoggerMsgHandler)

                    );
            // Step order is stop, Logger_DownloadMonitorDevice, Logger_AccessState, mirroring the
            // tracer auto-mode chain with logger packets.
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:

                    // The logger is stopped through the 0000 action first, like the tracer's 8000
                    // stop.
                    RequestMsg = lph.GenFunc42xxAct0000ReqPacket(PelreLin.DranoVel.Communication.ScopeProtocol.Logger.ActionOrState.ActSt_Stop);

                    if (asCommunication.Send42A1Func(
                        this.SlaveID,
                        RequestMsg,
                        out ResponseMsg))
                    {
                        // The parse returns a result object; only its LoggerState is compared with
                        // ActSt_Stop.
                        if (lph.ParseFunc42xxAct0000Resp(ResponseMsg).LoggerState == PelreLin.DranoVel.Communication.ScopeProtocol.Logger.ActionOrState.ActSt_Stop)
                        {
                            this.CurrentSubAct = SubAction.Logger_DownloadMonitorDevice;
                        }
                        else this.CurrentSubAct = SubAction.Failure;
                    }
                    else this.CurrentSubAct = SubAction.Failure;

                    this.RunSubAction();

                    break;
                case SubAction.Logger_DownloadMonitorDevice:

                    // Uses the same oscilloscopeDataInfo.Devices list as the tracer device
                    // downloads.
                    RequestMsg = lph.GenFunc42xxAct0009ReqPacket(oscilloscopeDataInfo.Devices.ToArray());

                    if (asCommunication.Send42A1Func(this.SlaveID, RequestMsg, out ResponseMsg))
                    {
                        lph.ParseFunc42xxAct0009Resp(ResponseMsg);
                        this.CurrentSubAct = SubAction.Logger_AccessState;
                    }
                    else this.CurrentSubAct = SubAction.Failure;

                    this.RunSubAction();

                    break;
                case SubAction.Logger_AccessState:

                    // Sends the configured LoggerState.
                    RequestMsg = lph.GenFunc42xxAct0000ReqPacket(oscilloscopeDataInfo.LoggerState);

                    if (asCommunication.Send42A1Func(
                        this.SlaveID,
                        RequestMsg,
                        out ResponseMsg))
                    {
                        // Success requires ActSt_AutoMode in the reply, independent of the
                        // LoggerState that was sent.
                        if (lph.ParseFunc42xxAct0000Resp(ResponseMsg).LoggerState == PelreLin.DranoVel.Communication.ScopeProtocol.Logger.ActionOrState.ActSt_AutoMode)
                        {
                            this.CurrentSubAct = SubAction.Success;
                        }
                        else this.CurrentSubAct = SubAction.Failure;
                    }
                    else this.CurrentSubAct = SubAction.Failure;

                    this.RunSubAction();

                    break;
                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerAutoModeSettingEvent, ResultStatus.Success);
                    this.CheckMainAction();
                    break;
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerAutoModeSettingEvent, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerAutoModeSettingEvent, ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
                default:
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Dispatch DownloadTracerTriggerModeSettingProcess
        /// </summary>
        private void dispatch_DownloadTracerTriggerModeSettingProcess()
        {
            byte[] RequestMsg = null, ResponseMsg = null;

            TracerProtocolHandler tph =

                new TracerProtocolHandler(

                    (byte)SlaveID,

                    false,

                    new GetTracerMsgHandler(GetTracerMsgHandler)

                    );
            // Step order is stop, Tracer_DownloadMonitorDevice, Tracer_DownloadSamplingParameter,
            // Tracer_AccessState; trigger mode adds the sampling step between devices and state.
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:

                    RequestMsg = tph.GenFunc42xxAct8000ReqPacket(PelreLin.DranoVel.Communication.ScopeProtocol.Tracer.ActionOrState.ActSt_Stop);

                    if (asCommunication.Send42A1Func(
                        this.SlaveID,
                        RequestMsg,
                        out ResponseMsg))
                    {
                        if (tph.ParseFunc42xxAct8000Resp(ResponseMsg) == PelreLin.DranoVel.Communication.ScopeProtocol.Tracer.ActionOrState.ActSt_Stop)
                        {
                            this.CurrentSubAct = SubAction.Tracer_DownloadMonitorDevice;
                        }
                        else this.CurrentSubAct = SubAction.Failure;
                    }
                    else this.CurrentSubAct = SubAction.Failure;
                    this.RunSubAction();

                    break;
                case SubAction.Tracer_DownloadMonitorDevice:

                    RequestMsg = tph.GenFunc42xxAct8009ReqPacket(oscilloscopeDataInfo.Devices.ToArray());

                    if (asCommunication.Send42A1Func(this.SlaveID, RequestMsg, out ResponseMsg))
                    {
                        tph.ParseFunc42xxAct8009Resp(ResponseMsg);
                        // Devices go down before the sampling configuration; this case sends the
                        // chain to the sampling step instead of straight to the state step.
                        this.CurrentSubAct = SubAction.Tracer_DownloadSamplingParameter;
                    }
                    else this.CurrentSubAct = SubAction.Failure;
                    this.RunSubAction();

                    break;
                case SubAction.Tracer_DownloadSamplingParameter:

                    // Writes the tracer sampling configuration TracerSampConf.
                    RequestMsg = tph.GenFunc42xxAct800AReqPacket(oscilloscopeDataInfo.TracerSampConf);

                    if (asCommunication.Send42A1Func(this.SlaveID, RequestMsg, out ResponseMsg))
                    {
                        // The sampling reply is parsed but not checked; a successful send
                        // advances.
                        tph.ParseFunc42xxAct800AResp(ResponseMsg);
                        this.CurrentSubAct = SubAction.Tracer_AccessState;
                    }
                    else this.CurrentSubAct = SubAction.Failure;
                    this.RunSubAction();

                    break;
                case SubAction.Tracer_AccessState:

                    RequestMsg = tph.GenFunc42xxAct8000ReqPacket(oscilloscopeDataInfo.TracerState);

                    if (asCommunication.Send42A1Func(
                        this.SlaveID,
                        RequestMsg,
                        out ResponseMsg))
                    {
                        // Success requires ActSt_TriggerModeRun in the reply.
                        if (tph.ParseFunc42xxAct8000Resp(ResponseMsg) == PelreLin.DranoVel.Communication.ScopeProtocol.Tracer.ActionOrState.ActSt_TriggerModeRun)
                        {
                            this.CurrentSubAct = SubAction.Success;
                        }
                        else this.CurrentSubAct = SubAction.Failure;
                    }
                    else this.CurrentSubAct = SubAction.Failure;
                    this.RunSubAction();

                    break;
                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishTracerTriggerModeSettingEvent, ResultStatus.Success);
                    this.CheckMainAction();
                    break;
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishTracerTriggerModeSettingEvent, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishTracerTriggerModeSettingEvent, ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
                default:
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Dispatch DownloadLoggerRecordModeSettingProcess
        /// </summary>
        private void dispatch_DownloadLoggerRecordModeSettingProcess()
        {
            byte[] RequestMsg = null, ResponseMsg = null;
            LoggerProtocolHandler lph =

                new LoggerProtocolHandler(

                    (byte)SlaveID,

                    false,

                    new GetLoggerMsgHandler(GetLoggerMsgHandler)

                    );

            // Step order is stop, Logger_DownloadMonitorDevice, Logger_DownloadSamplingParameter,
            // Logger_AccessState; the logger version of the trigger-mode chain.
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:

                    RequestMsg = lph.GenFunc42xxAct0000ReqPacket(PelreLin.DranoVel.Communication.ScopeProtocol.Logger.ActionOrState.ActSt_Stop);

                    if (asCommunication.Send42A1Func(
                        this.SlaveID,
                        RequestMsg,
                        out ResponseMsg))
                    {
                        if (lph.ParseFunc42xxAct0000Resp(ResponseMsg).LoggerState == PelreLin.DranoVel.Communication.ScopeProtocol.Logger.ActionOrState.ActSt_Stop)
                        {
                            this.CurrentSubAct = SubAction.Logger_DownloadMonitorDevice;
                        }
                        else this.CurrentSubAct = SubAction.Failure;
                    }
                    else this.CurrentSubAct = SubAction.Failure;

                    this.RunSubAction();

                    break;
                case SubAction.Logger_DownloadMonitorDevice:

                    RequestMsg = lph.GenFunc42xxAct0009ReqPacket(oscilloscopeDataInfo.Devices.ToArray());

                    if (asCommunication.Send42A1Func(this.SlaveID, RequestMsg, out ResponseMsg))
                    {
                        lph.ParseFunc42xxAct0009Resp(ResponseMsg);
                        this.CurrentSubAct = SubAction.Logger_DownloadSamplingParameter;
                    }
                    else this.CurrentSubAct = SubAction.Failure;
                    this.RunSubAction();

                    break;
                case SubAction.Logger_DownloadSamplingParameter:

                    // Writes the logger sampling configuration LoggerSampConf.
                    RequestMsg = lph.GenFunc42xxAct000AReqPacket(oscilloscopeDataInfo.LoggerSampConf);

                    if (asCommunication.Send42A1Func(this.SlaveID, RequestMsg, out ResponseMsg))
                    {
                        lph.ParseFunc42xxAct000AResp(ResponseMsg);
                        this.CurrentSubAct = SubAction.Logger_AccessState;
                    }
                    else this.CurrentSubAct = SubAction.Failure;

                    this.RunSubAction();

                    break;
                case SubAction.Logger_AccessState:

                    RequestMsg = lph.GenFunc42xxAct0000ReqPacket(oscilloscopeDataInfo.LoggerState);

                    if (asCommunication.Send42A1Func(
                        this.SlaveID,
                        RequestMsg,
                        out ResponseMsg))
                    {
                        // Success requires ActSt_RecordingMode in the reply.
                        if (lph.ParseFunc42xxAct0000Resp(ResponseMsg).LoggerState == PelreLin.DranoVel.Communication.ScopeProtocol.Logger.ActionOrState.ActSt_RecordingMode)
                        {
                            this.CurrentSubAct = SubAction.Success;
                        }
                        else this.CurrentSubAct = SubAction.Failure;
                    }
                    else this.CurrentSubAct = SubAction.Failure;

                    this.RunSubAction();

                    break;
                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerRecordModeSettingEvent, ResultStatus.Success);
                    this.CheckMainAction();
                    break;
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerRecordModeSettingEvent, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    this.InvokeAsyncOnFinishEvent(this.OnFinishLoggerRecordModeSettingEvent, ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
                default:
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Dispatch UploadExtMonDeviceValueProcess
        /// </summary>
        private void dispatch_UploadExtMonDeviceValueProcess()
        {
            byte[] RequestMsg = null, ResponseMsg = null;

            TracerProtocolHandler tph =

                new TracerProtocolHandler(

                    (byte)SlaveID,

                    false,

                    new GetTracerMsgHandler(GetTracerMsgHandler)

                    );

            // The data-type configuration is copied onto the new handler before any parse in this
            // pass, so every batch is parsed with the current configuration.
            tph.ExtMonDataTypeConfig = base.IProcessManagerConfiguration.ExtMonDataTypeConfig;

            // There is no Sub_Initial case, so this process must be entered at
            // Tracer_UploadExtMonDeviceValue; Sub_Initial falls to default and leaves without an
            // event.
            switch (this.CurrentSubAct)
            {
                case SubAction.Tracer_UploadExtMonDeviceValue :

                    // The flag is checked on every pass, so clearing it ends the polling loop the
                    // next time this method runs.
                    if (oscilloscopeMonitorON)
                    {
                        // The request carries only the Mode of the configured ExtMonData.
                        RequestMsg = tph.GenFunc42xxAct8010ReqPacket(oscilloscopeDataInfo.ExtMonData.Mode);

                        if (asCommunication.Send42A1Func(
                            this.SlaveID,
                            RequestMsg,
                            out ResponseMsg))
                        {
                            List<ExtMonRegValue[]> elem =null;
                            // The parser returns the batch through the out parameter; elem is
                            // passed on as returned, with no null or empty check.
                            tph.ParseFunc42xxAct8010Resp(ResponseMsg, out elem);

                            // The batch is queued before the task starts, so each task has at
                            // least one queued item it can take, unless the queue has been
                            // replaced.
                            this.extMonDeviceValuesQueueBuffer.Enqueue(elem);

                            // Each received batch starts its own task, so subscribers run off the
                            // polling path. Every task takes the head of the queue under the lock,
                            // so events fire in the order the batches were queued, whatever order
                            // the tasks start in.
                            Task.Factory.StartNew(() =>
                            {
                                lock (oscillo_Lock)
                                {
                                    List<ExtMonRegValue[]> temp;
                                    if (extMonDeviceValuesQueueBuffer.TryDequeue(out temp))
                                    {
                                        // Reading the event into a local means the null check and
                                        // the call use the same delegate even if subscribers
                                        // change between them.
                                        var handler = OnFinishExtMonUploadEvent;
                                        if (handler != null)
                                            handler(temp, exceptionCode, ResultStatus.Success);
                                    }
                                }
                            });     

                            // The sub-action stays the same, so the RunSubAction call below polls
                            // again; the loop runs until the flag is cleared or a send fails.
                            this.CurrentSubAct = SubAction.Tracer_UploadExtMonDeviceValue;
                        }
                        else this.CurrentSubAct = SubAction.Failure;

                        this.RunSubAction();
                    }
                    else
                    {
                        // When monitoring is off, the queue is replaced by an empty one, so
                        // batches not yet dequeued are dropped and the next session starts empty.
                        extMonDeviceValuesQueueBuffer = null;
                        extMonDeviceValuesQueueBuffer = new ConcurrentQueue<List<ExtMonRegValue[]>>();

                        // The normal end of the polling loop goes to CheckMainAction without
                        // raising a finish event.
                        this.CheckMainAction();
                    }
                    break;
                // The terminal cases report the extMonDeviceValues field, not the queued batches,
                // and call the event on this thread instead of through InvokeAsyncOnFinishEvent.
                case SubAction.Success:
                    
                    if (OnFinishExtMonUploadEvent != null) 
                        OnFinishExtMonUploadEvent(this.extMonDeviceValues, this.exceptionCode, ResultStatus.Success);
                    this.CheckMainAction();
                    break;
                case SubAction.Failure:
                    // Failure is reached when a send inside the polling loop fails; the event
                    // fires once with Failure.
                    if (OnFinishExtMonUploadEvent != null) OnFinishExtMonUploadEvent(this.extMonDeviceValues, this.exceptionCode, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    if (OnFinishExtMonUploadEvent != null) OnFinishExtMonUploadEvent(this.extMonDeviceValues, this.exceptionCode, ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
                default:
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Dispatch UploadTracerDeviceValueProcess
        /// </summary>
        private void dispatch_UploadTracerDeviceValueProcess()
        {
            byte[] RequestMsg = null, ResponseMsg = null;

            TracerProtocolHandler tph =

                new TracerProtocolHandler(

                    (byte)SlaveID,

                    false,

                    new GetTracerMsgHandler(GetTracerMsgHandler)

                    );
            // Sub_Initial sends nothing; it only moves to the upload step and runs again.
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    this.CurrentSubAct = SubAction.Tracer_UploadDeviceValue;
                    this.RunSubAction();
                    break;
                case SubAction.Tracer_UploadDeviceValue:

                    // The upload request takes no arguments; the slave returns its current tracer
                    // values.
                    RequestMsg = tph.GenFunc42xxAct800EReqPacket();

                    if (asCommunication.Send42A1Func(
                        this.SlaveID,
                        RequestMsg,
                        out ResponseMsg))
                    {
                        // The field is cleared before the ref parse, so if the parser assigns
                        // nothing the event reports null instead of the previous upload's values.
                        this.tracerDeviceValues = null;
                        tph.ParseFunc42xxAct800EResp(ResponseMsg, ref this.tracerDeviceValues);
                        // Any successful send counts as Success; the parsed contents are not
                        // inspected.
                        this.CurrentSubAct = SubAction.Success;
                    }
                    else this.CurrentSubAct = SubAction.Failure;

                    this.RunSubAction();

                    break;
                // The generic overload carries the uploaded values along with the status.
                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent<RegisterValue[]>(
                        this.OnFinishTracerAutoModeUploadEvent, this.tracerDeviceValues, ResultStatus.Success);
                    this.CheckMainAction();
                    break;
                // On a failed send the field was not cleared, so Failure reports whatever the
                // previous upload left in tracerDeviceValues.
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent<RegisterValue[]>(
                        this.OnFinishTracerAutoModeUploadEvent, this.tracerDeviceValues, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    this.InvokeAsyncOnFinishEvent<RegisterValue[]>(
                        this.OnFinishTracerAutoModeUploadEvent, this.tracerDeviceValues, ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
                default:
                    this.CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Dispatch UploadLoggerDeviceValueProcess
        /// </summary>
        private void dispatch_UploadLoggerDeviceValueProcess()
        {
            byte[] RequestMsg = null, ResponseMsg = null;

            LoggerProtocolHandler lph =

                new LoggerProtocolHandler(

                    (byte)SlaveID,

                    false,

                    new GetLoggerMsgHandler(GetLoggerMsgHandler)

                    );
            // Same two-step shape as the tracer upload: Sub_Initial moves to
            // Logger_UploadDeviceValue, which sends, parses and finishes.
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    this.CurrentSubAct = SubAction.Logger_UploadDeviceValue;
                    this.RunSubAction();
                    break;
                case SubAction.Logger_UploadDeviceValue:

                    RequestMsg = lph.GenFunc42xxAct000EReqPacket();

                    if (asCommunication.Send42A1Func(
                        this.SlaveID,
                        RequestMsg,
                        out ResponseMsg))
                    {
                        // As on the tracer side, the field is cleared only after a successful send
                        // and before the parse fills it by ref.
                        this.loggerDeviceValues = null;
                        lph.ParseFunc42xxAct000EResp(ResponseMsg, ref this.loggerDeviceValues);
                        this.CurrentSubAct = SubAction.Success;
                    }
                    else this.CurrentSubAct = SubAction.Failure;

                    this.RunSubAction();

                    break;
                // Success passes loggerDeviceValues to the logger upload finish event.
                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent<RegisterValue[]>(
                        this.OnFinishLoggerAutoModeUploadEvent, loggerDeviceValues, ResultStatus.Success);
                    this.CheckMainAction();
                    break;
                // On Failure, loggerDeviceValues still holds the previous successful upload's
                // result, or its initial value if there was none.
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent<RegisterValue[]>(
                        this.OnFinishLoggerAutoModeUploadEvent, this.loggerDeviceValues, ResultStatus.Failure);
                    this.CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    this.InvokeAsyncOnFinishEvent<RegisterValue[]>(
                        this.OnFinishLoggerAutoModeUploadEvent, this.loggerDeviceValues, ResultStatus.Unknown);
                    this.CheckMainAction();
                    break;
                default:
                    this.CheckMainAction();
                    break;
            }
        }
    }
}
