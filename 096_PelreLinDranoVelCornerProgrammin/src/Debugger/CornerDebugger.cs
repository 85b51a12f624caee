/*
 * Runs a debug session for a device through a communication manager. Most public commands first
 * check the link with VerifyCommgrCommunication and then send Exe* requests through the
 * Corner-specific manager. Replies come back later through events subscribed in the constructor,
 * and the handlers pass results on to deviceObject.DebugAdaptor. Breakpoints are kept locally as
 * ProgramLocation keys mapped to "upg.cpp:N" strings, where N is a C++ line taken from
 * PouDebugLineTables. Reverse lookups scan the same tables to turn a line reported by the target
 * back into a ProgramLocation. The active task's position comes from the manager's polling task
 * list, keyed by the name of the task selected in TaskManager; when it changes, the POU editor is
 * moved to that location on the UI dispatcher.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.Communication.CornerCommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Translation;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace PelreLin.DranoVel.CornerProgramming.Debugger
{
    /// <summary>
    /// Corner除錯器
    /// </summary>
    public class CornerDebugger : IDisposable, IDebugManger
    {

        #region Fields

        /// <summary>
        /// Set to null by Dispose; after that IsCommgrConnected returns false, so every command
        /// guarded by it sends nothing.
        /// </summary>
        private CommProcessManager commProcessMgr = null;
        private DeviceInfoObject deviceObject;
        private uint currentStepNum = 0; // 目前停留在現在step
        private bool IsTracingInto = false; // 是否為追蹤子POU狀態
        private bool isTraceUntilFend = false; // TraceUntil結束條件是FEND ,若為FALSE RET
        /// <summary>
        /// Becomes true once Judge_LabelCall sees an SRET or RET instruction, and stays true until
        /// Reset_LabelCall clears it.
        /// </summary>
        private bool turnaroundFromRET = false;
        private string m_csCornerException;
        private ResultStatus m_CornerResultStatus;
        private bool isStop = false;
        /// <summary>
        /// Cleared just before a stop request and set by OnDebug_StopDebugFinish;
        /// StopDebugAndOffline spins on it to wait for that reply.
        /// </summary>
        private bool isStopDebugFinished = false;
        /// <summary>
        /// Set to true only when a delete-breakpoint reply carries UInt32.MaxValue, which marks a
        /// clear-all reply; it is cleared before each clear-all request sent while stopping.
        /// </summary>
        private bool isClearAllFinished = false;
        /// <summary>
        /// Holds the label text after a "MAR" instruction, as extracted in Judge_LabelCall; empty
        /// means no trace target.
        /// </summary>
        private string targetLabel = string.Empty;
        #endregion


        #region Properties
        public int CurrentThreadNum { get; set; }

        /// <summary>
        /// Returns the manager only when it is a CornerCommProcessMgr, and null for any other type
        /// or for null. Callers that dereference it therefore rely on the manager being of that
        /// type.
        /// </summary>
        private CornerCommProcessMgr GetCornerProcessMgr
        {
            get
            {
                if (commProcessMgr is CornerCommProcessMgr)
                    return (CornerCommProcessMgr)commProcessMgr;
                return null;
            }
        }

        /// <summary>
        /// 取得或指定工作管理員。
        /// </summary>
        public Project.CornerTaskManager TaskManager { get; set; }

        /// <summary>
        /// 取得或指定執行中專案功能實體。
        /// </summary>
        public ProgrammingProjectFunction ProgrammingProjectFunction { get; set; }
        public event Action<VerifyCommgrResultType> CommErrorEvent;
        #endregion

        #region Constructor
        /// <summary>
        /// A non-null manager must be a CornerCommProcessMgr, because the Corner-only events in the
        /// second group are reached through GetCornerProcessMgr. With a null manager no handlers
        /// are attached and the debugger stays passive.
        /// </summary>
        public CornerDebugger(DeviceInfoObject deviceObject, CommProcessManager commProcessMgr)
        {
            this.deviceObject = deviceObject;
            this.commProcessMgr = commProcessMgr;
            if (this.commProcessMgr != null)
            {
                this.commProcessMgr.OnFinishStartDebugEvent += OnDebug_StartDebugFinish; // 開始除錯
                this.commProcessMgr.OnFinishAddBreakpointEvent += OnDebug_AddBreakPointFinish; // 新增breakpoint
                this.commProcessMgr.OnFinishDeleteBreakpointEvent += OnDebug_DeleteBreakPointFinish; // 刪除breakpoint
                this.commProcessMgr.OnFinishNextMoveEvent += OnDebug_NextMoveFinish; //除錯移動
                this.commProcessMgr.OnEnterStartContinueRunEvent += OnDebug_EnterStartContinueRun; //進入除錯Running
                this.commProcessMgr.OnFinishStopDebugEvent += OnDebug_StopDebugFinish; // 停止除錯

                GetCornerProcessMgr.OnFinishPollingNotifyTaskPositionEvent += OnPollingNotifyTaskPosition;
                GetCornerProcessMgr.OnGetLocationEvent += OnNotifyGetLocationEventHandler;
                GetCornerProcessMgr.OnGetActivedTaskName += OnNotifyGetActivedTaskNameEventHandler;
                GetCornerProcessMgr.OnSetActivedTaskName += OnNotifySetActivedTaskNameEventHandler;
                GetCornerProcessMgr.OnSetTaskStatus += OnNotifySetTaskStatusEventHandler;
                GetCornerProcessMgr.OnIsCurrentInGraph += OnNotifyIsCurrentInGraphEventHandler;
            }
        }
        /// <summary>
        /// Returns true only when the manager reports VERIFY_COMM_OK. Any other result is raised
        /// through CommErrorEvent and gives false. A null manager gives false without raising the
        /// event.
        /// </summary>
        private bool IsCommgrConnected()
        {
            // 1. 解決執行階段提示無法連線時，若不需連線直接關閉Commgr也會提示連線問題de bug
            // 2. 避免連線逾時需等待的時間過久
            if (commProcessMgr != null)
            {
                VerifyCommgrResultType result = commProcessMgr.VerifyCommgrCommunication();
                if (result == VerifyCommgrResultType.VERIFY_COMM_OK)
                    return true;
                else
                    CommErrorEvent?.Invoke(result);
            }
            return false;
        }
        /// <summary>
        /// Detaches the handlers attached in the constructor, so that the manager no longer calls
        /// into this instance.
        /// </summary>
        public void Dispose()
        {
            if (commProcessMgr != null)
            {
                commProcessMgr.OnFinishStartDebugEvent -= OnDebug_StartDebugFinish;
                commProcessMgr.OnFinishAddBreakpointEvent -= OnDebug_AddBreakPointFinish;
                commProcessMgr.OnFinishDeleteBreakpointEvent -= OnDebug_DeleteBreakPointFinish;
                commProcessMgr.OnFinishNextMoveEvent -= OnDebug_NextMoveFinish;
                commProcessMgr.OnFinishStopDebugEvent -= OnDebug_StopDebugFinish;
                //corner
                GetCornerProcessMgr.OnFinishPollingNotifyTaskPositionEvent -= OnPollingNotifyTaskPosition;
                commProcessMgr.OnEnterStartContinueRunEvent -= OnDebug_EnterStartContinueRun;

                GetCornerProcessMgr.OnGetLocationEvent -= OnNotifyGetLocationEventHandler;
                GetCornerProcessMgr.OnGetActivedTaskName -= OnNotifyGetActivedTaskNameEventHandler;
                GetCornerProcessMgr.OnSetActivedTaskName -= OnNotifySetActivedTaskNameEventHandler;
                GetCornerProcessMgr.OnSetTaskStatus -= OnNotifySetTaskStatusEventHandler;
                GetCornerProcessMgr.OnIsCurrentInGraph -= OnNotifyIsCurrentInGraphEventHandler;
                //corner
            }
            commProcessMgr = null;
        }

        #endregion

        #region Corner 特有function

        /// <summary>
        /// Keyed by POU source name. Each table maps either an LdObjectWithNet (graph element) or a
        /// value convertible to Int32 (network index) to a position whose Line is the line in
        /// upg.cpp. This is the only bridge between editor locations and target lines.
        /// </summary>
        public Dictionary<string, Corner.DebugLineTable> PouDebugLineTables { get; } = new Dictionary<string, Corner.DebugLineTable>();

        /// <summary>
        /// Step commands set kPaused and ContinueRun sets kRunning. OnDebug_EnterStartContinueRun
        /// reports a run start only while this is kRunning, so the target resuming briefly during a
        /// step is not shown as a continuous run.
        /// </summary>
        private CornerTask.RUN_STATE runState = CornerTask.RUN_STATE.kRunning;
        /// <summary>
        /// Values are "upg.cpp:N" strings; lookups in both directions compare against this exact
        /// text.
        /// </summary>
        private Dictionary<ProgramLocation, string> breakPoints = new Dictionary<ProgramLocation, string>();
        /// <summary>
        /// Looks up the polling entry for the task selected in TaskManager, and returns null when
        /// the manager has no entry under that name.
        /// </summary>
        public CornerTask getActivedTask()
        {
            if (!GetCornerProcessMgr.m_pollingInfo.m_taskList.ContainsKey(TaskManager.SelectedTask?.Name))
                return null; // not exist
            else
                return GetCornerProcessMgr.m_pollingInfo.m_taskList[TaskManager.SelectedTask.Name];
        }
        public ProgramLocation GetLocationByStep(string cppName, int cplusLineNum)
        {
            string cpName = null;
            cpName = string.Format(@"upg.cpp:{0}", cplusLineNum);
            foreach (var breakpoint in breakPoints.ToList())
            {
                if (breakpoint.Value == cpName)
                    return breakpoint.Key;
            }
            return null;
        }

        /// <summary>
        /// Resolves an editor location to its upg.cpp line, or -1 when the location is null, its
        /// POU has no table, or the element is not in the table.
        /// </summary>
        private int GetCplusLineNum(ProgramLocation location)
        {
            if (location == null)
                return -1;

            if (!PouDebugLineTables.ContainsKey(location.SourceName))
                return -1;

            // A non-empty SubLocation GUID means the location points at a graph element inside a
            // network rather than at a whole network or line.
            bool isEnableSubLocation = location.SubLocation != new Guid();
            Corner.DebugLineTable lineTable = PouDebugLineTables[location.SourceName];

            if (!isEnableSubLocation)
            {
                if (!lineTable.ContainsKey(location.MainLocation))
                    return -1;

                var position = lineTable[location.MainLocation];

                return position.Line;
            }
            else
            {
                LdObjectWithNet graphSrc = null;
                // In this branch every key of the table is cast to LdObjectWithNet, and the
                // element is matched by its GlobalId rather than by key equality.
                graphSrc = (LdObjectWithNet)lineTable.Keys.FirstOrDefault(x =>
                   ((x as LdObjectWithNet).LdObject as IBaseGraphObject).GlobalId == location.SubLocation);
                if (graphSrc == null)
                    return -1;

                var position = lineTable[graphSrc];

                return position.Line;
            }
        }
        private bool TryAddBreakPointToDictionary(ProgramLocation location, out int cplusLineNum, out string command)
        {
            command = null;
            cplusLineNum = 0;

            if ((cplusLineNum = GetCplusLineNum(location)) == -1)
                return false;
            string cpName = null;
            cpName = string.Format(@"upg.cpp:{0}", cplusLineNum);
            // Setting by key replaces any entry already stored for this location.
            breakPoints[location] = cpName;
            command = string.Format(@"b {0}", cpName);
            return true;

        }
        /// <summary>
        /// Finds the entry by IsSameDebugLoction rather than by key equality, so that a different
        /// ProgramLocation instance for the same spot still matches. It returns false if the
        /// location has no line or no entry matches.
        /// </summary>
        private bool TryRemoveBreakPointFromDictionary(ProgramLocation location, out int cplusLineNum, out string command)
        {
            command = null;
            cplusLineNum = 0;

            if ((cplusLineNum = GetCplusLineNum(location)) == -1)
                return false;
            var removePair = default(KeyValuePair<ProgramLocation, string>);
            foreach (var breakpoint in breakPoints.ToList())
            {
                if (breakpoint.Key.IsSameDebugLoction(location))
                {
                    removePair = breakpoint;
                    break;
                }
            }
            // A default pair (null key) signals that the loop found nothing, since no stored entry
            // has a null key.
            if (removePair.Equals(default(KeyValuePair<ProgramLocation, string>)))
            {
                return false;
            }
            breakPoints.Remove(removePair.Key);
            // Uses the stored text, so for an entry "upg.cpp:120" the command is "clear
            // upg.cpp:120".
            command = string.Format(@"clear {0}", removePair.Value);
            return true;
        }


        /// <summary>
        /// Unlike GetLocationByStep, this method builds the search text from the given file name,
        /// as in "upg.cpp:7". It returns null when no breakpoint is set on that line.
        /// </summary>
        private ProgramLocation GetLocatonByCppNameAndLineNumInBreakpointList(string strCpp, int nLine)
        {
            string cpName = null;
            cpName = string.Format("{0}:{1}", strCpp, nLine);
            foreach (var breakpoint in breakPoints.ToList())
            {
                if (breakpoint.Value == cpName)
                    return breakpoint.Key;
            }
            return null;
        }
        /// <summary>
        /// Scans every table, and the first entry with a matching line decides the result: true
        /// when that entry is a graph element. It returns false when no entry has that line.
        /// </summary>
        private bool IsGraphPou(string strCpp, int nLine)
        {
            foreach (var linetable in PouDebugLineTables.ToList())
            {
                foreach (var kv in linetable.Value.ToList())
                {
                    if (kv.Value.Line == nLine)
                    {
                        if (kv.Key is LdObjectWithNet)
                            return true;
                        else
                            return false;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns a fresh ProgramLocation rather than null when no line matches, so callers must
        /// check its fields, as OnNotifyGetLocationEventHandler does with SourceName.
        /// </summary>
        private ProgramLocation GetLocatonByCppNameAndLineNum(string strCpp, int nLine)
        {
            ProgramLocation ret = new ProgramLocation();
            foreach (var linetable in PouDebugLineTables.ToList())
            {
                foreach (var kv in linetable.Value.ToList())
                {
                    if (kv.Value.Line == nLine)
                    {
                        // For a graph element, the location gets both the network index and the
                        // element's GlobalId. A network key is stored as MainLocation only, which
                        // leaves SubLocation at its default.
                        ret.SourceName = linetable.Key;
                        if (kv.Key is LdObjectWithNet)
                        {
                            ret.MainLocation = (kv.Key as LdObjectWithNet).NetworkIdx;
                            ret.SubLocation = ((kv.Key as LdObjectWithNet).LdObject as IBaseGraphObject).GlobalId;
                        }
                        else
                            ret.MainLocation = Convert.ToInt32(kv.Key);
                        return ret;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Translates the active task's current break line into an editor location, reports it to
        /// the adaptor and then scrolls the editor. It does nothing when the selected task has no
        /// polling entry.
        /// </summary>
        private void NotifyLatestActivedTaskPosition()
        {
            if (getActivedTask() == null)
                return;
            ProgramLocation location = null;
            location = GetLocatonByCppNameAndLineNum(getActivedTask().breakCppName, getActivedTask().breakLineNum);
            deviceObject.DebugAdaptor.ReceiveGoToPositionReadyResult(location);
            MoveToLocation(location);

        }
        /// <summary>
        /// Lists every local breakpoint and marks as ON_FOCUS the one at which the active task is
        /// currently stopped. Because the active location is found through GetLocationByStep, a
        /// stop on a line without a breakpoint leaves every entry as SET.
        /// </summary>
        public List<ProgramLocationInfo> ReloadBreakPoints()
        {
            List<ProgramLocationInfo> IsCurrentLoction = new List<ProgramLocationInfo>();
            ProgramLocation actived = GetLocationByStep(getActivedTask().breakCppName, getActivedTask().breakLineNum);
            foreach (KeyValuePair<ProgramLocation, string> kv in breakPoints)
            {
                if (actived != null && kv.Key.IsSameDebugLoction(actived))
                    IsCurrentLoction.Add(new ProgramLocationInfo(kv.Key, ProgramLocationInfo.BreakPointStatus.ON_FOCUS));
                else
                    IsCurrentLoction.Add(new ProgramLocationInfo(kv.Key, ProgramLocationInfo.BreakPointStatus.SET));
            }
            return IsCurrentLoction;
        }

        /// <summary>
        /// 開始除錯
        /// </summary>
        public void StartDebug()
        {
            // IsDebugMode is not set here; it changes only when the start reply arrives in
            // OnDebug_StartDebugFinish.
            if (IsCommgrConnected())
                GetCornerProcessMgr.ExeStartDebug();
        }

        /// <summary>
        /// 開始除錯完成
        /// </summary>
        /// <param name="responseMessage">回應訊息。</param>
        /// <param name="status">執行狀態。</param>
        private void OnDebug_StartDebugFinish(string responseMessage, ResultStatus status)
        {
            // A failed start goes through StopDebug, which first asks the user to confirm leaving
            // debug mode.
            if (status != ResultStatus.Success)
            {
                StopDebug();
                return;
            }
            // IsDebugMode is switched through InvokeHelper; when InvokeHelper is not supported the
            // flag stays as it was.
            if (InvokeHelper.IsSupported)
            {
                InvokeHelper.Invoke(new SendOrPostCallback((object o) =>
                {
                    if (status == ResultStatus.Success)
                        deviceObject.IsDebugMode = true;
                }), true, false);
            }
        }

        /// <summary>
        /// 新增中斷點
        /// </summary>
        /// <param name="location">程式位置。</param>
        public bool TryAddBreakPoint(ProgramLocation location)
        {
            int cplusLineNum;
            string command;
            bool bResult = false;
            // The local dictionary is updated even when the link check that follows fails, so the
            // returned value reflects only whether the location maps to a line.
            bResult = TryAddBreakPointToDictionary(location, out cplusLineNum, out command);
            if (bResult && IsCommgrConnected())
            {
                Reset_TracingInto();
                if (cplusLineNum > 0)
                {
                    if (GetCornerProcessMgr != null)
                    {
                        uint linenumber;
                        uint.TryParse(cplusLineNum.ToString(), out linenumber);
                        GetCornerProcessMgr.ExeAddBreakpoint(linenumber, "upg.cpp");
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// 新增中斷點完成
        /// </summary>
        /// <param name="responseMessage">回應訊息。</param>
        /// <param name="status">執行狀態。</param>
        private void OnDebug_AddBreakPointFinish(string responseMessage, ResultStatus status)
        {
            // On failure the line stays at Int32.MaxValue and location stays null, so the adaptor
            // receives a null location along with the failed status.
            int nLine = Int32.MaxValue;
            ProgramLocation location = null;
            if (status == ResultStatus.Success)
            {
                // On success the reply text carries the line number, which is mapped back to the
                // stored breakpoint location.
                nLine = Convert.ToInt32(responseMessage);
                location = GetLocatonByCppNameAndLineNumInBreakpointList("upg.cpp", nLine);
            }

            deviceObject.DebugAdaptor.ReceiveAddBreakPointResult(location, status);
        }

        private void OnDebug_DeleteBreakPointFinish(string responseMessage, ResultStatus status)
        {
            int nLine = Int32.MaxValue;
            string command;
            ProgramLocation location = null;
            bool IsClearAll = false;
            if (status == ResultStatus.Success)
            {
                // A reply of UInt32.MaxValue marks a clear-all rather than the removal of a single
                // line.
                if (Convert.ToUInt32(responseMessage) == UInt32.MaxValue)
                {
                    IsClearAll = true;
                    isClearAllFinished = true;
                }
                else
                {
                    nLine = Convert.ToInt32(responseMessage);
                    location = GetLocatonByCppNameAndLineNumInBreakpointList("upg.cpp", nLine);
                }
            }
            if (IsClearAll)
            {
                // The local dictionary is cleared only here, once the device has confirmed the
                // clear-all.
                breakPoints.Clear();
                deviceObject.DebugAdaptor.ReceiveClearAllBreakPointsResult(status);
                return;
            }

            // After a failure nLine is still Int32.MaxValue, so this lookup finds no breakpoint
            // and reports a null location.
            location = GetLocatonByCppNameAndLineNumInBreakpointList("upg.cpp", nLine);
            deviceObject.DebugAdaptor.ReceiveDeleteBreakPointResult(location, status);
            // Removal runs after the adaptor has been notified, because the lookup above needs the
            // entry to still exist. A null location resolves to -1 and leaves the dictionary
            // unchanged.
            TryRemoveBreakPointFromDictionary(location, out nLine, out command);
        }
        /// <summary>
        /// 移除中斷點
        /// </summary>
        /// <param name="location">程式位置。</param>
        public bool TryDeleteBreakPoint(ProgramLocation location)
        {
            // The local entry is not removed here; it is dropped in OnDebug_DeleteBreakPointFinish
            // when the device replies. The method returns true whenever the location maps to a
            // line, even if the link check fails.
            int cplusLineNum;
            if ((cplusLineNum = GetCplusLineNum(location)) == -1)
                return false;

            if (IsCommgrConnected())
            {
                Reset_TracingInto();
                uint nLine;
                uint.TryParse(cplusLineNum.ToString(), out nLine);
                GetCornerProcessMgr.ExeDeleteBreakpoint(nLine, "upg.cpp");
            }

            return true;
        }

        /// <summary>
        /// 清除全部中斷點
        /// </summary>
        public void ClearAllBreakPoints()
        {
            // Asks the user for confirmation first; the local list is cleared only when the
            // clear-all reply arrives.
            ClearAllBreakPoints(true);

        }

        /// <summary>
        /// 執行至下個中斷點
        /// </summary>
        public void NextBreakpoint()
        {

            ContinueRun();

        }

        /// <summary>
        /// 逐步執行不進入副程式，並重整畫面
        /// </summary>
        public void StepOver()
        {
            if (IsCommgrConnected())
            {
                Reset_TracingInto();
                runState = CornerTask.RUN_STATE.kPaused;
                // Sends the active task's current break line with an empty file name. The state is
                // set to paused so that the resulting run notification is not reported as a
                // continuous run.
                GetCornerProcessMgr.ExeStepOver(Convert.ToUInt32(getActivedTask().breakLineNum), "");
            }
        }

        /// <summary>
        /// 逐步執行進入副程式，並重整畫面
        /// </summary>
        public void TraceInto()
        {

            if (IsCommgrConnected())
            {
                // Corner
                Reset_TracingInto();
                runState = CornerTask.RUN_STATE.kPaused;
                // Sets the paused state before the step request for the same reason as StepOver.
                GetCornerProcessMgr.ExeStepInto();
                // Corner
            }
        }

        /// <summary>
        /// 執行至副程式結束，並重整畫面
        /// </summary>
        public void StepOut()
        {
            if (IsCommgrConnected())
            {
                // Corner
                Reset_TracingInto();
                runState = CornerTask.RUN_STATE.kPaused;
                GetCornerProcessMgr.ExeStepOut();
                // Corner
            }
        }

        /// <summary>
        /// 取得目前的step數
        /// </summary>
        public ProgramLocation GetCurrentStepNum()
        {
            return null;

        }

        /// <summary>
        /// 移動至現在的step
        /// </summary>
        public void GoToCurrentStep()
        {
            // for set step update location to monitor
            NotifyLatestActivedTaskPosition();
        }

        /// <summary>
        /// 持續執行
        /// </summary>
        public void ContinueRun()
        {
            if (IsCommgrConnected())
            {
                // The state is set before the request so that OnDebug_EnterStartContinueRun sees
                // kRunning and forwards the run-start result.
                runState = CornerTask.RUN_STATE.kRunning;
                GetCornerProcessMgr.ExeStartContinueRun();
            }
        }

        /// <summary>
        /// 停止持續執行
        /// </summary>
        public void StopContinueRun()
        {

            if (IsCommgrConnected())
            {
                runState = CornerTask.RUN_STATE.kPaused;
                GetCornerProcessMgr.ExeStopContinueRun();
            }
        }
        /// <summary>
        /// Does nothing unless the user confirms. Breakpoints are cleared on the device before the
        /// stop request, and the clear-all reply later empties the local list.
        /// </summary>
        public void StopDebug()
        {
            if (InqueryStopDebugMode)
            {
                if (IsCommgrConnected())
                {
                    // corner
                    Reset_TracingInto();
                    isClearAllFinished = false;
                    GetCornerProcessMgr.ExeClearBreakpoints();
                    GetCornerProcessMgr.ExeStopDebug();
                    // corner
                }
            }

        }
        /// <summary>
        /// 停止除錯
        /// </summary>
        private void OnDebug_StopDebugFinish(string responseMessage, ResultStatus status)
        {
            // On success IsDebugMode is cleared on the UI thread, if InvokeHelper is supported.
            if (InvokeHelper.IsSupported)
            {
                InvokeHelper.Invoke(new SendOrPostCallback((object o) =>
                {
                    if (status == ResultStatus.Success)
                        deviceObject.IsDebugMode = false;
                }), true, false);
            }
            isStop = false;
            // Set regardless of status, so a failed stop also releases the wait in
            // StopDebugAndOffline; the adaptor is told only on success.
            isStopDebugFinished = true;
            if (status == ResultStatus.Success)
                deviceObject.DebugAdaptor.ReceiveStopDebugResult(status);
        }
        /// <summary>
        /// Requires the user's confirmation, then clears breakpoints without a second prompt, stops
        /// debugging and switches the device offline.
        /// </summary>
        public void StopDebugAndOffline()
        {
            if (InqueryStopDebugMode)
            {
                if (IsCommgrConnected())
                {
                    // corner
                    Reset_TracingInto();
                    isClearAllFinished = false;
                    ClearAllBreakPoints(false);
                    // Reset right before the stop request so that the wait below reacts only to
                    // this request's reply.
                    isStopDebugFinished = false;
                    GetCornerProcessMgr.ExeStopDebug();
                    // corner
                    SpinWait.SpinUntil(() => { return isStopDebugFinished; }, 1000);
                    deviceObject.IsDebugMode = false;
                    deviceObject.DeviceOperationHolder.OfflineOperation.Run(null);
                }
            }
        }
        /// <summary>
        /// Used when the link is already gone, so it skips the link check and sends no request,
        /// resetting only local state. The run state and debug flag are changed on the UI thread.
        /// </summary>
        public void StopDebugWhenDisconnected()
        {
            Reset_TracingInto();
            isStop = true;
            isClearAllFinished = false;
            isStopDebugFinished = false;

            if (InvokeHelper.IsSupported)
            {
                InvokeHelper.Invoke(new SendOrPostCallback((object o) =>
                {
                    this.runState = CornerTask.RUN_STATE.kPaused;
                    deviceObject.IsDebugMode = false; // 除錯模式

                }), null, false);
            }
        }

        /// <summary>
        /// 是否通知使用者確認離開除錯模式
        /// </summary>
        private bool InqueryStopDebugMode
        {
            get
            {
                string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation");
                if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ARE_YOU_SURE_TO_EXIST_DEBUG_MODE"),
                    caption, String.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Default) == MessageBoxResult.Yes)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Returns false in every branch, so success is reported only through the clear-all reply
        /// in OnDebug_DeleteBreakPointFinish. Passing false skips the confirmation prompt.
        /// </summary>
        private bool ClearAllBreakPoints(bool bNeedConfirm)
        {
            bool bconfirm = true;
            if (bNeedConfirm)
                bconfirm = InqueryClearAllBreakPoints;
            if (bconfirm)
            {
                if (IsCommgrConnected())
                {
                    Reset_TracingInto();
                    //corner
                    GetCornerProcessMgr.ExeClearBreakpoints();
                    //corner
                }
                return false;
            }
            else
                return false;
        }


        /// <summary>
        /// 是否通知使用者確認清除全部中斷點
        /// </summary>
        private bool InqueryClearAllBreakPoints
        {
            get
            {
                string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation");
                if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ARE_YOU_SURE_TO_RELEASE_ALL_BREAK_POINTS"),
                    caption, String.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Default) == MessageBoxResult.Yes)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// 清除全部中斷點完成
        /// </summary>
        /// <param name="responseMessage">回應訊息。</param>
        /// <param name="status">執行狀態。</param>
        private void OnDebug_ClearAllBreakPointsFinish(string responseMessage, ResultStatus status)
        {
            this.breakPoints.Clear();
            deviceObject.DebugAdaptor.ReceiveClearAllBreakPointsResult(m_CornerResultStatus);
            deviceObject.DebugAdaptor.ReceiveClearAllBreakPointsResult(status);
        }
        /// <summary>
        /// 所有持續執行到breakpoint
        /// </summary>
        /// <param name="responseMessage">回應訊息。</param>
        /// <param name="status">執行狀態。</param>
        private void OnDebug_SingleRoundOfContinueRunFinish(DebugModeInfo location, string responseMessage, ResultStatus status)
        {
            ContinueRun();
        }

        /// <summary>
        /// 事件 => 訓程當前的任務名稱取得。
        /// </summary>
        /// <returns> 回傳當前task名稱。</returns>
        private string OnNotifyGetActivedTaskNameEventHandler()
        {
            if (TaskManager.SelectedTask == null)
            {
                if (TaskManager.TaskList.Count == 0)
                    return "";
                TaskManager.SelectedTask = TaskManager.TaskList.FirstOrDefault();
                return TaskManager.SelectedTask.Name;
            }
            return TaskManager.SelectedTask.Name;
        }

        /// <summary>
        /// 事件 => 訓程通知monitor選擇task。
        /// </summary>
        /// <param name="taskName">task名稱。</param>
        private void OnNotifySetActivedTaskNameEventHandler(string taskName)
        {
            // Called by the manager to change the selected task; TaskManager decides whether the
            // name is valid.
            TaskManager.TrySelectTask(taskName);
        }
        /// <summary>
        /// for task狀態
        /// </summary>
        /// <param name="taskName">task名稱。</param>
        /// <param name="nStatus">task狀態。</param>
        private void OnNotifySetTaskStatusEventHandler(string taskName, int nStatus)
        {
            IecTask task;
            TaskManager.TryGetTask(taskName, out task);
            if (task != null)
            {
                task.RunMode = (RunMode)nStatus;
                // need get monitor location
                if (getActivedTask()?.taskName == task.Name)
                {
                    if (task.RunMode == RunMode.Run)
                    {
                        deviceObject.DebugAdaptor.ReceiveStartContinueRunResult(ResultStatus.Success);
                    }
                    else if (task.RunMode == RunMode.Stop)
                    {
                        deviceObject.DebugAdaptor.ReceiveStopContinueRunResult(ResultStatus.Success);
                    }
                }
            }
        }

        /// <summary>
        /// for item選擇
        /// </summary>
        private bool OnNotifyIsCurrentInGraphEventHandler()
        {
            // Tells the manager whether the active task's break line belongs to a graph element,
            // using IsGraphPou.
            return IsGraphPou(getActivedTask().breakCppName, getActivedTask().breakLineNum);
        }

        /// <summary>
        /// for item選擇
        /// </summary>
        private string OnNotifyGetLocationEventHandler()
        {
            // Returns "" when there is no active task or its line matches no table. Otherwise it
            // returns the source name, the main location and the SubLocation GUID joined without
            // separators, such as "Main3" followed by the GUID text.
            ProgramLocation location = null;
            if (getActivedTask() == null)
                return "";
            location = GetLocatonByCppNameAndLineNum(getActivedTask().breakCppName, getActivedTask().breakLineNum);
            if (location.SourceName == "")
                return "";
            return location.SourceName + location.MainLocation.ToString() + location.SubLocation.ToString();
        }
        /// <summary>
        /// Ignored outside debug mode. Unless the selected task is stopped, the selection follows
        /// the polled task. The editor moves only when the polled task is the active one after that
        /// step.
        /// </summary>
        private void OnPollingNotifyTaskPosition(string taskName, ResultStatus status)
        {
            if (deviceObject.IsDebugMode == false)
                return;
            if (TaskManager.SelectedTask?.RunMode != RunMode.Stop)
                TaskManager.TrySelectTask(taskName);
            if (taskName == OnNotifyGetActivedTaskNameEventHandler())
                NotifyLatestActivedTaskPosition();
        }
        #endregion

        #region 除錯kernel function
        /// <summary>
        /// 除錯移動完成
        /// </summary>
        /// <param name="responseMessage">回應訊息。</param>
        /// <param name="status">執行狀態。</param>
        private void OnDebug_NextMoveFinish(DebugModeInfo location, bool srcIsStop, string responseMessage, ResultStatus status)
        {
        }
        #endregion

        #region 除錯設置

        /// <summary>
        /// 移動打開的Pou，使視窗移動至起始Network或第一個元件位置
        /// </summary>
        /// <param name="location" isBackGround="true">使用者選取的節點。</param>
        public void MoveToLocation(ProgramLocation location)
        {
            // Ignored outside debug mode, and acts only on locations without a MemberName. The
            // editor is opened synchronously on the application dispatcher, because the view
            // managers belong to the UI thread.
            if (this.deviceObject.IsDebugMode == false)
                return;

            // 為全域變數
            if (string.IsNullOrEmpty(location.MemberName))
                //DispatcherPriority.Input改為DispatcherPriority.Normal. location.MainLocation 撰寫15configN00 會顯示configD00, 造成無法轉換
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)(() => { this.OpenEditorAtPouLocation(location); }));
        }

        /// <summary>
        /// 開啟POU編輯器，POU程序
        /// </summary>
        /// <param name="location">程式位置。</param>
        private void OpenEditorAtPouLocation(ProgramLocation location)
        {
            // Does nothing when the project function or its POU view manager is absent.
            this.ProgrammingProjectFunction?.PouViewManager?.OpenEditorAtProgramLocation(location);
        }

        /// <summary>
        /// 開啟 Instance View 編輯器，FB 實例。
        /// </summary>
        /// <param name="instance" isBackGround="true">FB實例。</param>
        /// <param name="location" isBackGround="true">程式位置。</param>
        private void OpenEditorAtFbInstanceLocation(FbInstance instance, ProgramLocation location)
        {
            this.ProgrammingProjectFunction?.FbInstanceViewManager?.OpenEditorAtProgramLocation(instance, location);
        }

        #endregion

        private void OnDebug_EnterStartContinueRun(ResultStatus status)
        {
            // Start notifications are forwarded only while a continuous run is the requested
            // state; after a step request they are dropped.
            if (this.runState == CornerTask.RUN_STATE.kRunning)
            {
                deviceObject.DebugAdaptor.ReceiveStartContinueRunResult(status);
            }
        }
        #region tracingInto
        private void Init_TracingInto()
        {
            if (this.IsTracingInto == false)
                this.IsTracingInto = true;
        }

        /// <summary>
        /// The label state is cleared before the flag is dropped, because Reset_LabelCall acts only
        /// while IsTracingInto is still true.
        /// </summary>
        private void Reset_TracingInto()
        {
            if (this.IsTracingInto == true)
            {
                this.Reset_LabelCall();
                this.IsTracingInto = false;
            }
        }
        /// <summary>
        /// Follows a trace into a labelled call. A "MAR" instruction seen before any return sets
        /// the target label; for "MAR L1", Substring(4) gives "L1". Once a return has been seen, or
        /// FEND is reached while a target is set and isTraceUntilFend is true, the label state is
        /// cleared.
        /// </summary>
        private void Judge_LabelCall(int step)
        {
            string stepIL;
            if (this.IsTracingInto == true && TryGetCodeByStep(step, out stepIL))
            {
                // 判斷是否是return (全域初始值是False, 只有一旦遇到SRET or RET才會改成True)
                string IL = stepIL.Trim();
                if (IL == "SRET" || IL == "RET")
                    turnaroundFromRET = true;

                // 判斷trace目的地
                if (!turnaroundFromRET && IL.StartsWith("MAR"))
                    targetLabel = IL.Substring(4).Trim();
                else
                {
                    // 判斷IF條件 : 
                    // 條件1)是否在call中 (to endp)
                    // 條件2)是否為NON-BREAK子Graph
                    //    判斷條件1 : 設定為true / traceInto為到endp完成
                    //    判斷條件2 : 設定為true / ret後完成
                    if (isTraceUntilFend && !string.IsNullOrWhiteSpace(targetLabel))
                    {
                        // 判斷方式若為FEND 判斷IL中是否有FEND (or FBEND , FCEND) (若為完成/中斷都不再往下走)
                        if (IL == "FEND" || turnaroundFromRET)
                        {
                            this.Reset_LabelCall();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clears the trace target and the return flag, but only while tracing into is active.
        /// </summary>
        private void Reset_LabelCall()
        {
            if (this.IsTracingInto == true)
            {
                this.isTraceUntilFend = false;
                this.targetLabel = string.Empty;
                this.turnaroundFromRET = false;
            }
        }
        private bool TryGetCodeByStep(int step, out string ilCode)
        {
            ilCode = string.Empty;
            return true;
        }
        #endregion
    }
}
