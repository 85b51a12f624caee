/*
 * Runs device jobs one at a time on a background loop. Each public Exe* method refuses its job
 * while that action's Polling worker is running. Otherwise it appends the MainAction to
 * ScheduleList and stores the job data and the finish callback. CommThreadLoop takes the head of
 * the list, runs its worker, and blocks until SubActionStop releases it, then removes the head.
 * InitialSubAction loads a step table and a first step for a job, and DoSubAction runs one step
 * per call. The test cases move through the table by returned SubAction values. Device jobs chain
 * their steps by direct calls and end in a finish_ method, which raises the callback and calls
 * SubActionStop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessMgr.Base;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.SecondProtocol;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Communication.CommProcessDVP.Process
{
    public partial class DVPCommProcessMgr : CommProcessManager, IPolling
    {
        #region main thread loop
        //***thread loop (polling communication task) ***
        protected override void CommThreadLoop(CancellationToken cts_Token)
        {
            // The try surrounds the whole loop, so one exception from a job ends polling rather
            // than a single job.
            try
            {
                do
                {
                    // Blocks here while Pause is in effect, before the next queued job is looked
                    // at.
                    pauseEvent_FromUserControl.WaitOne(Timeout.Infinite);
                    CheckMainActionStatus();
                    // The predicate is never true, so this just waits about 1 ms between checks.
                    SpinWait.SpinUntil(() => false, 1);
                } while (!cts_Token.IsCancellationRequested);
            }
            catch (Exception e)
            {
                // The exception is printed, logged and recorded but not rethrown, and the loop
                // does not restart.
                string errMsg = e.Message.ToString();
                Debug.Print(errMsg);
                LogService.Error("[Title]DVPCommProcessMgr\n[Function]CommThreadLoop\nException", e);
                Record("Title: DVPCommProcessMgr, Function: CommThreadLoop, Exception: " + e);
            }
            finally
            {
            }
        }

        private Boolean IsAbleToPutInQueue(MainAction curMainAction)
        {
            // Only a running worker blocks the request. If the same action is already waiting in
            // ScheduleList, it is appended again.
            bool flag = (mainActionDictionary[curMainAction].CurThreadState != CommProcessMgr.ThreadState.Running);

            if (flag)
            {
                AddToScheduleList(curMainAction);
            }

            return flag;
        }

        private List<MainAction> ScheduleList = null;
        /// <summary>
        /// Guards ScheduleList between callers of the Exe* methods and the polling loop.
        /// </summary>
        private readonly object scheduleListLock = new object();
        private void AddToScheduleList(MainAction mainAct)
        {
            lock (scheduleListLock)
            {
                ScheduleList.Add(mainAct);
            }
        }

        /// <summary>
        /// Builds new dictionaries and two signaled events, then starts one Polling worker per
        /// action. ExeStopAllCommunicationFunction calls this again to replace everything at once.
        /// </summary>
        protected override void InitialCommThread()
        {
            mainActionDictionary = new Dictionary<MainAction, Polling<MainAction>>();
            subActionDictionary = new Dictionary<SubAction, Delegate>();

            pauseEvent_mainThread = new ManualResetEvent(true);
            pauseEvent_FromUserControl = new ManualResetEvent(true);

            // 有幾個main action 需要先init
            foreach (MainAction enumItem in Enum.GetValues(typeof(MainAction)))
            {
                // The dictionary was created just above, so ContainsKey is false here; only
                // Main_NoAction is skipped.
                if (mainActionDictionary.ContainsKey(enumItem) == false)
                    if (enumItem != MainAction.Main_NoAction)
                    {
                        // Each worker gets its action and this manager. Wait is called right after
                        // Start, before the worker is stored.
                        Polling<MainAction> comm = new Polling<MainAction>(enumItem, this);
                        comm.Start();
                        comm.Wait();
                        mainActionDictionary.Add(enumItem, comm);
                    }
            }
        }

        private void CheckMainActionStatus()
        {
            if (ScheduleList.Count > 0)
            {
                lock (scheduleListLock)
                {
                    // The head is only read here. It stays in the list while the job runs and is
                    // removed after the wait below.
                    CurrentMainAct = ScheduleList.First();
                }
                // temp keeps the action for the record line, because SubActionStop sets
                // CurrentMainAct back to Main_NoAction.
                MainAction temp = CurrentMainAct;
                // IsInitialState goes from true here, to false in SubActionStart, to null in
                // SubActionStop.
                mainActionDictionary[CurrentMainAct].IsInitialState = true;
                // The reset comes before Run, so a job that finishes quickly still leaves the
                // event set for the WaitOne below.
                pauseEvent_mainThread.Reset();
                mainActionDictionary[CurrentMainAct].Run();
                // Waits with no timeout until SubActionStop sets the event.
                pauseEvent_mainThread.WaitOne(Timeout.Infinite);
                lock (scheduleListLock)
                {
                    // Removes the job just finished, which is still at index 0.
                    ScheduleList.RemoveAt(0);
                }
                Record(typeof(MainAction).Name + ": " + temp.ToString() + ": Done!");
            }
            else
            {
                CurrentMainAct = MainAction.Main_NoAction;
            }
        }

        /// <summary>
        /// Runs one step of the current main action and stores the returned SubAction as the next
        /// step. A step that returns nothing leaves Sub_NoAction, which has no table entry. Calling
        /// again after the job has stopped throws KeyNotFoundException, because CurrentMainAct is
        /// then Main_NoAction and has no worker.
        /// </summary>
        public void DoSubAction()
        {
            // choice subaction
            pauseEvent_FromUserControl.WaitOne(Timeout.Infinite);
            SubAction nextSubAction = SubAction.Sub_NoAction;

            // Begin fires on every step, not only the first.
            mainActionDictionary[CurrentMainAct].InvokeAsyncOnProgressEvent(ProgressStatus.Begin, 0);

            Record(CurrentSubAct.ToString());
            switch (CurrentSubAct)
            {
                // Success and Failure both post a Completed progress event, then call their finish
                // handler with the ResultStatus and stop the job.
                case SubAction.Success:
                    mainActionDictionary[this.CurrentMainAct].InvokeAsyncOnProgressEvent(ProgressStatus.Completed, 0);
                    subActionDictionary[CurrentSubAct].DynamicInvoke(new object[] { ResultStatus.Success });
                    SubActionStop();
                    break;
                case SubAction.Failure:
                    mainActionDictionary[this.CurrentMainAct].InvokeAsyncOnProgressEvent(ProgressStatus.Completed, 0);
                    subActionDictionary[CurrentSubAct].DynamicInvoke(new object[] { ResultStatus.Failure });
                    SubActionStop();
                    break;
                // SubTestCase3 is the one step that takes arguments; they are fixed at 1 and 2.
                case SubAction.SubTestCase3:
                    // For Test case 3...
                    nextSubAction = (SubAction)subActionDictionary[CurrentSubAct].DynamicInvoke(new object[] { 1, 2 });
                    break;
                default:
                    // A void step returns null, which is turned into Sub_NoAction. A step missing
                    // from the table throws KeyNotFoundException.
                    nextSubAction = (SubAction)(subActionDictionary[CurrentSubAct].DynamicInvoke(null) ?? SubAction.Sub_NoAction);
                    break;
            }
            CurrentSubAct = nextSubAction;
        }

        /// <summary>
        /// Sets the step the next DoSubAction call will run, and clears the worker's initial flag.
        /// </summary>
        public void SubActionStart(SubAction firstSubAction)
        {
            mainActionDictionary[CurrentMainAct].IsInitialState = false;
            CurrentSubAct = firstSubAction;
        }

        /// <summary>
        /// Ends the current job. It nulls the worker's initial flag, waits on the worker, clears
        /// both current actions and finally sets pauseEvent_mainThread. Because the event is set
        /// last, CheckMainActionStatus removes the job only after the state is cleared.
        /// </summary>
        public void SubActionStop()
        {
            mainActionDictionary[CurrentMainAct].IsInitialState = null;
            mainActionDictionary[CurrentMainAct].Wait();
            CurrentSubAct = SubAction.Sub_NoAction;
            CurrentMainAct = MainAction.Main_NoAction;
            pauseEvent_mainThread.Set();
        }

        /// <summary>
        /// input must be the name of a MainAction; Enum.Parse throws ArgumentException otherwise.
        /// The table is cleared first so Add does not hit keys left by the previous job.
        /// </summary>
        public void InitialSubAction(String input)
        {
            MainAction mainAct = (MainAction)Enum.Parse(typeof(MainAction), input);
            subActionDictionary.Clear();
            switch (mainAct)
            {
                // Device jobs register only their first step. That step returns void and calls the
                // later steps directly, ending in a finish_ method.
                case MainAction.ReadDeviceOperation:
                    subActionDictionary.Add(SubAction.ReadDeviceOperation, this.dispatch_ReadDeviceOperationStatus);
                    SubActionStart(SubAction.ReadDeviceOperation);
                    break;
                case MainAction.SCAN_DeviceType:
                    subActionDictionary.Add(SubAction.ReadRightModuleCount, this.dispatch_ReadRightModuleCount);
					SubActionStart(SubAction.ReadRightModuleCount);
                    break;
                case MainAction.DownloadResistanceTable_Second:
                    subActionDictionary.Add(SubAction.Sub_Initial, this.dispatch_TurnOnDownloadResistanceTableFlag_Second);
                    SubActionStart(SubAction.Sub_Initial);
                    break;
                case MainAction.UploadResistanceTable_Second:
                    subActionDictionary.Add(SubAction.Sub_Initial, this.dispatch_UploadInitial_Second);
                    SubActionStart(SubAction.Sub_Initial);
                    break;
                case MainAction.DownloadResistanceTable:
                    subActionDictionary.Add(SubAction.Sub_Initial, this.dispatch_SetTemperatureDataFormat);
                    SubActionStart(SubAction.Sub_Initial);
                    break;
                case MainAction.UploadResistanceTable:
                    subActionDictionary.Add(SubAction.Sub_Initial, this.dispatch_ReadTemperatureDataFormat);
                    SubActionStart(SubAction.Sub_Initial);
                    break;
                case MainAction.TestCase1_Add:
                    subActionDictionary.Add(SubAction.Sub_Initial, this.dispatch_ControllerTestCaseInitial);
                    subActionDictionary.Add(SubAction.ReadSystemInformation, this.dispatch_ControllerReadSystemInformation);
                    subActionDictionary.Add(SubAction.Tmp_ReadSystemInformation, this.dispatch_ControllerTestCase1);
                    subActionDictionary.Add(SubAction.SubTestCase2, this.dispatch_ControllerTestCase2);
                    subActionDictionary.Add(SubAction.Success, this.dispatch_FinishTestCase1_Add);
                    subActionDictionary.Add(SubAction.Failure, this.dispatch_FinishTestCase1_Add);
                    // Test case 1 alone posts a Running progress event with the value 6 before its
                    // first step.
                    mainActionDictionary[CurrentMainAct].InvokeAsyncOnProgressEvent(ProgressStatus.Running, 6);
                    SubActionStart(SubAction.Sub_Initial);
                    break;
                case MainAction.TestCase2_Add:
                    subActionDictionary.Add(SubAction.Sub_Initial, this.dispatch_ControllerTestCaseInitial);
                    subActionDictionary.Add(SubAction.ReadSystemInformation, this.dispatch_ControllerReadSystemInformation);
                    subActionDictionary.Add(SubAction.Tmp_ReadSystemInformation, this.dispatch_ControllerTestCase4);
                    subActionDictionary.Add(SubAction.Success, this.dispatch_FinishTestCase2_Add);
                    subActionDictionary.Add(SubAction.Failure, this.dispatch_FinishTestCase2_Add);
                    SubActionStart(SubAction.Sub_Initial);
                    break;
                case MainAction.TestCase3_Add:
                    subActionDictionary.Add(SubAction.Sub_Initial, this.dispatch_ControllerTestCase3Initial);
                    subActionDictionary.Add(SubAction.SubTestCase3, this.dispatch_ControllerTestCase3);
                    subActionDictionary.Add(SubAction.Success, this.dispatch_FinishTestCase3_Add);
                    subActionDictionary.Add(SubAction.Failure, this.dispatch_FinishTestCase3_Add);
                    SubActionStart(SubAction.Sub_Initial);
                    break;
                // A MainAction without a case, such as Control_StopAct, leaves the table empty and
                // sets no first step.
                case MainAction.Control_RunAct:
                    subActionDictionary.Add(SubAction.SetRun, this.dispatch_SetDeivceRun);
                    SubActionStart(SubAction.SetRun);
                    break;

            }
        }

        #endregion

        #region dispatch fun
        // dispatch fun

        #region test case setting func.

        #region 1008.7.15_Add_For_EDS PPT
        public override bool ExeRunTestCase1(string input, Action<Progress> OnProgressEvent, Action<String, ResultStatus> OnFinishTestCase1Event)
        {
            // A refused request returns false and changes nothing. An accepted one stores the
            // input string and subscribes the progress handler on the test case 1 worker.
            if (IsAbleToPutInQueue(MainAction.TestCase1_Add))
            {
                testCaseDataTemplate1.StringTest = input;
                mainActionDictionary[MainAction.TestCase1_Add].SubscribeProgressEvent(OnProgressEvent);
                // Assigning to an event field inside its class replaces any earlier handler
                // instead of adding one. The other Exe* methods behave the same way.
                this.OnFinishTestCase1Event = OnFinishTestCase1Event;
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 2014.1.21 Add for TriggerCommunicationEvent(0210 ver)
        /// </summary>
        public override bool ExeRunTestCase2(Action<int, String, ResultStatus> OnFinishTestCase2Event)
        {
            if (IsAbleToPutInQueue(MainAction.TestCase2_Add))
            {
                this.OnFinishTestCase2Event = OnFinishTestCase2Event;
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 2014.1.21 Add for PLC Plugin(0210 ver)
        /// </summary>
        public override bool ExeRunTestCase3(TestCaseDataTemplate input, Action<TestCaseDataTemplate, String, ResultStatus> OnFinishTestCase3Event)
        {
            if (IsAbleToPutInQueue(MainAction.TestCase3_Add))
            {
                // Stored as the worker's Data. dispatch_ControllerTestCase3Initial reads it back
                // through CurrentMainAct.
                mainActionDictionary[MainAction.TestCase3_Add].Data = input;
                this.OnFinishTestCase3Event = OnFinishTestCase3Event;
            }
            else
            {
                return false;
            }
            return true;
        }
        #endregion

        #endregion

        /// <summary>
        /// On success the scan reports the module list with the input and output totals. On failure
        /// the list is null and both counts are 0.
        /// </summary>
        public override bool ExeScanDeviceType(Action<List<DVPModuleName>, Int16, Int16, ResultStatus> OnfinishScanEvent)
        {
            if (IsAbleToPutInQueue(MainAction.SCAN_DeviceType))
            {
                OnFinishScanDeviceEvent = OnfinishScanEvent;
                return true;
            }
            return false;
        }

        public override bool ExeDownloadResistanceTable(UpDownloadResistanceTable downloadTable, Action<ResultStatus> OnFinishDownloadTable)
        {
            if (IsAbleToPutInQueue(MainAction.DownloadResistanceTable))
            {
                // Read back by dispatch_SetTemperatureDataFormat with an 'as' cast when the job
                // runs.
                this.mainActionDictionary[MainAction.DownloadResistanceTable].Data = downloadTable;
                this.OnFinishDownloadResistanceTable = OnFinishDownloadTable;
                return true;
            }
            return false;
        }

        public override bool ExeUploadResistanceTable(UpDownloadResistanceTable uploadTable, Action<UpDownloadResistanceTable, ResultStatus> OnFinishUploadTable)
        {
            if (IsAbleToPutInQueue(MainAction.UploadResistanceTable))
            {
                this.mainActionDictionary[MainAction.UploadResistanceTable].Data = uploadTable;
                this.OnFinishUploadResistanceTable = OnFinishUploadTable;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shares the OnFinishDownloadResistanceTable callback slot with the first-protocol
        /// download. Whichever request was accepted last owns it.
        /// </summary>
        public override bool ExeDownloadResistanceTable_Second(UpDownloadResistanceTable downloadTable, Action<ResultStatus> OnFinishDownloadTable)
        {
            if (IsAbleToPutInQueue(MainAction.DownloadResistanceTable_Second))
            {
                mainActionDictionary[MainAction.DownloadResistanceTable_Second].Data = downloadTable;
                this.OnFinishDownloadResistanceTable = OnFinishDownloadTable;
                return true;
            }
            return false;
        }

        public override bool ExeUploadResistanceTable_Second(UpDownloadResistanceTable uploadTable, Action<UpDownloadResistanceTable, ResultStatus> OnFinishUploadTable)
        {
            if (IsAbleToPutInQueue(MainAction.UploadResistanceTable_Second))
            {
                mainActionDictionary[MainAction.UploadResistanceTable_Second].Data = uploadTable;
                this.OnFinishUploadResistanceTable = OnFinishUploadTable;
                return true;
            }
            return false;
        }

        public override bool ExeReadDeviceOperation(Action<CPUStatus, ResultStatus> OnFinishReadDeviceOperation)
        {
            if (IsAbleToPutInQueue(MainAction.ReadDeviceOperation))
            {
                this.OnFinishReadDeviceOperation = OnFinishReadDeviceOperation;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns nothing, so a refused run request is silent to the caller.
        /// </summary>
        public override void ExeControllerRun(Action<CPUStatus, ResultStatus> OnFinishSetRun)
        {
			if (IsAbleToPutInQueue(MainAction.Control_RunAct))
			{
				this.OnFinishSetPLCRunEvent = OnFinishSetRun;
			}

        }

        public override void ExeControllerStop()
        {
        }
        /// <summary>
        /// Stop/Init all CommFunction
        /// </summary>
        public override void ExeStopAllCommunicationFunction()
        {
            // Keeps references to the old workers and events, rebuilds fresh ones through
            // InitialCommThread, then stops the old workers. Setting the old events releases
            // anything still waiting on them. ScheduleList is not cleared.
            var oldActions = mainActionDictionary;
            var oldMainEvent = pauseEvent_mainThread;
            var oldUserEvent = pauseEvent_FromUserControl;
            InitialCommThread();
            if (oldActions != null)
            {
                foreach (var comm in oldActions.Values)
                {
                    if (comm != null)
                        comm.Stop();
                }
            }
            if (oldMainEvent != null)
                oldMainEvent.Set();
            if (oldUserEvent != null)
                oldUserEvent.Set();
        }

        /// <summary>
        /// Resetting the user event blocks CommThreadLoop and DoSubAction at their next WaitOne.
        /// Resume sets it again.
        /// </summary>
        public override bool Pause()
        {
            this.pauseEvent_FromUserControl.Reset();
            return true;
        }
        public override bool Resume()
        {
            this.pauseEvent_FromUserControl.Set();
            return true;
        }
        #endregion

        #region callback/observer event
        # region Enterprise library　logger
        ~DVPCommProcessMgr()
        {
            Dispose(false);
        }
        public override void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Stops and drops every worker on both the finalizer and Dispose paths. StopCommThread is
        /// called only when disposing, and any exception from it is discarded.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //關閉所有Safe thread
            foreach (MainAction enumItem in Enum.GetValues(typeof(MainAction)))
            {
                if (this.mainActionDictionary != null && this.mainActionDictionary.ContainsKey(enumItem))
                {
                    this.mainActionDictionary[enumItem].Stop();
                    this.mainActionDictionary[enumItem] = null;
                }
            }
            if (mainActionDictionary != null)
                mainActionDictionary.Clear();

            if (disposing)
            {
                try
                {
                    StopCommThread();
                }
                catch (Exception err)
                {
                    //do not raise exception
                }
            }
        }
        #endregion

        #endregion

        #region internal callback handler
        //! Find available modules on the DVP controller
        private void dispatch_ReadRightModuleCount()
        {
            // Step 1 of the scan. A read failure ends the scan as Failure, and zero modules ends
            // it as Success with a null list.
            short moduleCount;
            bool success = ReadRightModuleCount(out moduleCount);

            if (success)
            {
                //! 如果讀到右方沒有module，直接結束；否則讀其他資訊
                if (moduleCount == 0)
                    finish_ScanModule(ResultStatus.Success);
                else
                    dispatch_ReadModuleIOTotalCount(moduleCount);
            }
            else
                finish_ScanModule(ResultStatus.Failure);
        }

        private void dispatch_ReadModuleIOTotalCount(short moduleCount)
        {
            Int16 countX = 0, countY = 0;
            // The && skips the output read if the input read fails. Both counts start at 0.
            bool success = ReadModuleInputTotalCount(out countX) && ReadModuleOutputTotalCount(out countY);

            // Module types are then read over the second protocol, one CR read per module, rather
            // than from the D1320 words.
            if (success)
                dispatch_SecondProtocolReadRightModule(moduleCount, countX, countY);
            else
                finish_ScanModule(ResultStatus.Failure);
        }

        /// <summary>
        /// First-protocol version of the type read. The first unreadable or unknown type ends the
        /// scan as Failure, and types already read are dropped.
        /// </summary>
        private void dispatch_ReadRightModule(short moduleCount, short countX, short countY)
        {
            List<DVPModuleName> moduleList = new List<DVPModuleName>();
            for (int index = 0; index < moduleCount; index++)
            {
                short moduleName;
				if (ReadRightModuleType(index, out moduleName) && Enum.IsDefined(typeof(DVPModuleName), moduleName))
                    moduleList.Add((DVPModuleName)moduleName);
				else
				{
					finish_ScanModule(ResultStatus.Failure);
					return;
				}
            }
            finish_ScanModule(ResultStatus.Success, moduleList, countX, countY);
        }

        // 使用2代協議寫入CR2I讀出來數值判斷右側模組型態
        private void dispatch_SecondProtocolReadRightModule(short moduleCount, short countX, short countY)
        {
            List<DVPModuleName> moduleList = new List<DVPModuleName>();
            short moduleName;
            // CR 0 is read from each module for its type. Modules are addressed by their 0-based
            // position on the right side.
            byte numberCR = 0x00;

            //! 右邊有幾個module就讀幾次
            for (byte index = 0x00; index < moduleCount; index++)
            {
                // 每次用第一代協議讀回來的index是全域的，因為index接下來要傳CR2C 所以另外宣告一個小index
                bool success = ReadSingleCR(index, numberCR, out moduleName);

                // One failed read ends the scan as Failure, and types already collected are
                // discarded.
                if (!success)
                {
                    finish_ScanModule(ResultStatus.Failure);
                    return;
                }

                //! 如果不符合已知模組，需先加入未知模組原因是要讓該模組的位置可以佔到
                if (Enum.IsDefined(typeof(DVPModuleName), (DVPModuleName)moduleName))
                    moduleList.Add((DVPModuleName)moduleName);
                else
                    moduleList.Add(DVPModuleName.Unknown);
            }
            // Unknown type values are stored as DVPModuleName.Unknown, so each list position still
            // lines up with its module.
            finish_ScanModule(ResultStatus.Success, moduleList, countX, countY);
        }

        // 2代協議
        private void dispatch_TurnOnDownloadResistanceTableFlag_Second()
        {
            // Start of the second-protocol download. It writes 0x5555 to CR 0x23, the table start
            // address to CR 0x24, then the format and values to CR 0x25, and ends by writing the
            // table command to CR 0x23.
            UpDownloadResistanceTable downloadTableStruct = mainActionDictionary[MainAction.DownloadResistanceTable_Second].Data as UpDownloadResistanceTable;

            byte numberCR = 0x23;
            byte[] disableFlagData = CommProcessUtilies.ToByteArray((UInt16)0x5555, System.BitConverter.IsLittleEndian);

            bool success = WriteSingleCR(downloadTableStruct.ModuleNum, numberCR, disableFlagData, out exceptionCode);

            if (success)
                dispatch_WriteResistanceTableStartAddress_Second(downloadTableStruct);
            else
                finish_DownloadRegisitanceTable(ResultStatus.Failure);
        }

        private void dispatch_WriteResistanceTableStartAddress_Second(UpDownloadResistanceTable downloadTableStruct)
        {
            byte numberCR = 0x24; ;
            // TableIndex must be 1–8, or this lookup throws KeyNotFoundException.
            CRTableStartAddress address = MappingCRTableAddressDic[downloadTableStruct.TableIndex];
            byte[] tableStartAddress = CommProcessUtilies.ToByteArray((UInt16)address, System.BitConverter.IsLittleEndian);

            bool success = WriteSingleCR(downloadTableStruct.ModuleNum, numberCR, tableStartAddress, out exceptionCode);

            if (success)
                dispatch_SetTemperatureDataFormat_Second(downloadTableStruct);
            else
                finish_DownloadRegisitanceTable(ResultStatus.Failure);
        }

        private void dispatch_SetTemperatureDataFormat_Second(UpDownloadResistanceTable downloadTableStruct)
        {
            byte numberCR = 0x25;
            // Temperatures are sent as tenths in an Int16: 25.5 becomes 255, and a gap of 0.5
            // becomes 5. The cast truncates, so 25.55 also becomes 255.
            byte[] originalTemperature = CommProcessUtilies.ToByteArray((Int16)(downloadTableStruct.OriTemperature * 10), System.BitConverter.IsLittleEndian);
            byte[] gapTemperature = CommProcessUtilies.ToByteArray((Int16)(downloadTableStruct.TemperatureGap * 10), System.BitConverter.IsLittleEndian);
            byte[] temperatureCount = CommProcessUtilies.ToByteArray(downloadTableStruct.TemperatureCount, System.BitConverter.IsLittleEndian);

            // The three words go to the same CR 0x25 one after another. The first failure stops
            // the rest.
            bool success = WriteSingleCR(downloadTableStruct.ModuleNum, numberCR, originalTemperature, out exceptionCode) &&
                WriteSingleCR(downloadTableStruct.ModuleNum, numberCR, gapTemperature, out exceptionCode) &&
                WriteSingleCR(downloadTableStruct.ModuleNum, numberCR, temperatureCount, out exceptionCode);

            if (success)
            {
                // With a count of 0 no values are written and the table command is written
                // straight away.
                if (downloadTableStruct.TemperatureCount == 0x00)
                    dispatch_SaveDownloadResistanceTableFlag_Second(downloadTableStruct);
                else
                    dispatch_WriteMultiResistance_Second(downloadTableStruct);
            }
            else
                finish_DownloadRegisitanceTable(ResultStatus.Failure);
        }

        private void dispatch_WriteMultiResistance_Second(UpDownloadResistanceTable downloadTableStruct)
        {
            byte numberCR = 0x25;
            byte[] response;

            // 二代協議需換字組，因為是用2個CR去擺一個浮點數
            foreach (float resistance in downloadTableStruct.Resistance)
            {
                // Each float becomes four bytes, and SwapWord exchanges its two 16-bit halves
                // before the double-CR write to CR 0x25.
                byte[] resistanceArray = CommProcessUtilies.ToByteArray(resistance, System.BitConverter.IsLittleEndian);
                CommProcessUtilies.SwapWord(ref resistanceArray);

                bool success = WriteTwoCR(downloadTableStruct.ModuleNum, numberCR, resistanceArray, out response);
                if (!success)
                {
                    finish_DownloadRegisitanceTable(ResultStatus.Failure);
                    return;
                }
            }
            // Runs only after every value has been written; any failed write has already finished
            // the job.
            dispatch_SaveDownloadResistanceTableFlag_Second(downloadTableStruct);
        }

        private void dispatch_SaveDownloadResistanceTableFlag_Second(UpDownloadResistanceTable downloadTableStruct)
        {
            byte numberCR = 0x23;
            CRTableStartAddress address = MappingCRTableAddressDic[downloadTableStruct.TableIndex];

            // GetTableCommand turns the same table into its 0x5000-range command, which is then
            // written to CR 0x23.
            byte[] tableStartAddress = CommProcessUtilies.ToByteArray(GetTableCommand(address), System.BitConverter.IsLittleEndian);

            bool success = WriteSingleCR(downloadTableStruct.ModuleNum, numberCR, tableStartAddress, out exceptionCode);
            if (success)
                finish_DownloadRegisitanceTable(ResultStatus.Success);
            else
                finish_DownloadRegisitanceTable(ResultStatus.Failure);
        }

        // 第一代
        // download
        private void dispatch_SetTemperatureDataFormat()
        {
            UpDownloadResistanceTable downloadTableStruct = mainActionDictionary[MainAction.DownloadResistanceTable].Data as UpDownloadResistanceTable;

            // The table's start address doubles as the Modbus register number. TableIndex must be
            // 1–8, or the lookup throws.
            Int16 startAddress = (Int16)MappingTableAddressDic[downloadTableStruct.TableIndex];

            // The format takes three consecutive registers: start, start+1 and start+2.
            // Temperatures are stored in tenths, the same as the second protocol.
            bool success = modbusComm.TrySetValue(startAddress, (Int16)(downloadTableStruct.OriTemperature * 10), out exception) &&
                        modbusComm.TrySetValue(startAddress + 1, (Int16)(downloadTableStruct.TemperatureGap * 10), out exception) &&
                        modbusComm.TrySetValue(startAddress + 2, downloadTableStruct.TemperatureCount, out exception);

            if (success)
            {
                // Values begin at start+3, right after the three format registers.
                if (downloadTableStruct.TemperatureCount == 0x00)
                    dispatch_SaveDownloadResistanceTableFlag(downloadTableStruct.TableIndex);
                else
                    dispatch_WriteMultiResistance(downloadTableStruct, (Int16)(startAddress + 3));
            }
            else
                finish_DownloadRegisitanceTable(ResultStatus.Failure);
        }

        private void dispatch_WriteMultiResistance(UpDownloadResistanceTable downloadTableStruct, Int16 startAddress)
        {
            bool success;
            foreach (float resistance in downloadTableStruct.Resistance)
            {
                // Each float takes four bytes in host order and fills two registers. Values go to
                // start+3, start+5, start+7 and so on.
                byte[] resistanceArray = BitConverter.GetBytes(resistance);

                success = modbusComm.TrySetValue(startAddress, resistanceArray, out exception, false);
                //! 如果無法寫入該數值，直接回傳失敗
                if (!success)
                {
                    finish_DownloadRegisitanceTable(ResultStatus.Failure);
                    return;
                }
                startAddress = (short)(startAddress + 2);
            }
            dispatch_SaveDownloadResistanceTableFlag(downloadTableStruct.TableIndex);
        }

        private void dispatch_SaveDownloadResistanceTableFlag(int tabIndex)
        {
            bool success;
            // Table numbers 1–8 write 0x5000 through 0x5007 to register 0x4023; any other number
            // writes 0.
            const Int16 disableFlagAddress = 0x4023;
            Int16 data = 0x00;

            switch (tabIndex)
            {
                case 1:
                    data = 0x5000;
                    break;
                case 2:
                    data = 0x5001;
                    break;
                case 3:
                    data = 0x5002;
                    break;
                case 4:
                    data = 0x5003;
                    break;
                case 5:
                    data = 0x5004;
					break;
                case 6:
                    data = 0x5005;
					break;
                case 7:
                    data = 0x5006;
					break;
                case 8:
					data = 0x5007;
					break;
                default:
                    data = 0x0000;
                    break;
            }

            //! 嘗試寫入要下載的表格的啟用標籤，並且依據有無成功回傳成功或失敗
            success = modbusComm.TrySetValue(disableFlagAddress, data, out exception);
            // Success here depends only on this last flag write, because earlier failures have
            // already ended the job.
            if (!success)
                finish_DownloadRegisitanceTable(ResultStatus.Failure);
            else
                finish_DownloadRegisitanceTable(ResultStatus.Success);
        }
        
        //second
        private void dispatch_UploadInitial_Second()
        {
            // Start of the second-protocol upload. It writes the table start address to CR 0x24,
            // then reads the format and values back from CR 0x25.
            UpDownloadResistanceTable uploadTableStruct = mainActionDictionary[MainAction.UploadResistanceTable_Second].Data as UpDownloadResistanceTable;
            byte numberCR = 0x24;

            CRTableStartAddress address = MappingCRTableAddressDic[uploadTableStruct.TableIndex];
            byte[] tableStartAddress = CommProcessUtilies.ToByteArray((UInt16)address, System.BitConverter.IsLittleEndian);
			bool success = WriteSingleCR(uploadTableStruct.ModuleNum, numberCR, tableStartAddress, out exceptionCode);


            if (success)
                dispatch_ReadTemperatureDataFormat_Second(uploadTableStruct);
            else
                finish_UploadRegistanceTable(ResultStatus.Failure, null);
        }

        private void dispatch_ReadTemperatureDataFormat_Second(UpDownloadResistanceTable uploadTableStruct)
        {
            byte numberCR = 0x25;
            short originalTemperature, gap = 0, temperatureCount = 0;

            // The three words are read from CR 0x25 in the order the download writes them. The
            // first failed read stops the rest.
            bool success = ReadSingleCR(uploadTableStruct.ModuleNum, numberCR, out originalTemperature) &&
                            ReadSingleCR(uploadTableStruct.ModuleNum, numberCR, out gap) &&
                            ReadSingleCR(uploadTableStruct.ModuleNum, numberCR, out temperatureCount);

            if (success)
            {
                // Stored tenths are turned back to degrees: 255 becomes 25.5.
                uploadTableStruct.OriTemperature = (double)originalTemperature / 10;
                uploadTableStruct.TemperatureGap = (double)gap / 10;
                uploadTableStruct.TemperatureCount = temperatureCount;

                if (temperatureCount == 0x00)
                    finish_UploadRegistanceTable(ResultStatus.Success, uploadTableStruct);
                else
                    dispatch_ReadMultiRegistance_Second(uploadTableStruct);
            }
            else
                finish_UploadRegistanceTable(ResultStatus.Failure, null);
        }

        private void dispatch_ReadMultiRegistance_Second(UpDownloadResistanceTable table)
        {
            byte numberCR = 0x25;
            List<float> registanceList = new List<float>();

            // Reads TemperatureCount values, one double-CR read each. A negative count reads none
            // and returns an empty list.
            for (int index = 0; index < table.TemperatureCount; index++)
            {
                byte[] rawData;

                bool success = ReadTwoCR(table.ModuleNum, numberCR, out rawData);
                if (success)
                {
                    //! 前面表示錯誤碼或其他前置資料，扣除後面四個byte才是資料
                    byte[] data = GetDataFromPackage(rawData, 4);

                    //！ 二代協議讀取回來的32位浮點數首先要交換byte順序才可以判別正負號
                    CommProcessUtilies.SwapWord(ref data);
                    // After SwapWord puts the halves back in order, the four bytes are read as a
                    // float with the host's endianness flag.
                    float resistance = CommProcessUtilies.ToStructure<float>(data, BitConverter.IsLittleEndian);

                    registanceList.Add(resistance);
                }
                else
                {
                    finish_UploadRegistanceTable(ResultStatus.Failure, null);
                    return;
                }
            }
            // Overwrites the caller's Resistance list only after every value has been read.
            table.Resistance = registanceList;
            finish_UploadRegistanceTable(ResultStatus.Success, table);
        }

        // 第一代
        // upload
        private void dispatch_ReadTemperatureDataFormat()
        {
            UpDownloadResistanceTable uploadTableStruct = mainActionDictionary[MainAction.UploadResistanceTable].Data as UpDownloadResistanceTable;

            Int16 startAddress = (Int16)MappingTableAddressDic[uploadTableStruct.TableIndex];
            Int16 originalTemperature = 0, gap = 0, temperatureCount = 0;

            // The post-increments leave startAddress at start+3 after three successful reads,
            // which is where the values begin.
            bool success = modbusComm.TryGetWord(startAddress++, out originalTemperature, out exception) &&
                            modbusComm.TryGetWord(startAddress++, out gap, out exception) &&
                            modbusComm.TryGetWord(startAddress++, out temperatureCount, out exception);

            if (success)
            {
                uploadTableStruct.OriTemperature = (double)originalTemperature / 10;
                uploadTableStruct.TemperatureGap = (double)gap / 10;
                uploadTableStruct.TemperatureCount = temperatureCount;

                // A count of 0 returns the format alone, without reading any values.
                if (temperatureCount == 0x00)
                    finish_UploadRegistanceTable(ResultStatus.Success, uploadTableStruct);
                else
                    dispatch_ReadMultiRegistance(uploadTableStruct, startAddress);
            }
            else
                finish_UploadRegistanceTable(ResultStatus.Failure, null);
        }

        private void dispatch_ReadMultiRegistance(UpDownloadResistanceTable table, Int16 startAddress)
        {
            bool success;
            List<float> registanceList = new List<float>();

            for (int index = 0; index < table.TemperatureCount; index++)
            {
                byte[] bytes;

                // Four bytes per value, two registers apart. The bytes are decoded with the
                // endianness flag set to false.
                success = modbusComm.TryGetByteArray(startAddress, 4, out bytes, out exception, false);
                if (!success)
                {
                    finish_UploadRegistanceTable(ResultStatus.Failure, null);
                    return;
                }

                float resistance = CommProcessUtilies.ToStructure<float>(bytes, false);
                registanceList.Add(resistance);
                startAddress = (short)(startAddress + 2);
            }

            table.Resistance = registanceList;
            finish_UploadRegistanceTable(ResultStatus.Success, table);
        }

        /// <summary>
        /// Raises the upload callback, then stops the job. A failed upload passes a null table.
        /// </summary>
        private void finish_UploadRegistanceTable(ResultStatus resultStatus, UpDownloadResistanceTable table = null)
        {
            InvokeAsyncOnFinishEvent(OnFinishUploadResistanceTable, table, resultStatus);
            SubActionStop();
        }

        /// <summary>
        /// Raises the download callback with the result only, then releases the polling loop
        /// through SubActionStop.
        /// </summary>
        private void finish_DownloadRegisitanceTable(ResultStatus resultStatus)
        {
            InvokeAsyncOnFinishEvent(OnFinishDownloadResistanceTable, resultStatus);
            SubActionStop();
        }

        /// <summary>
        /// Defaults give a null list and zero counts, which is what every failed scan reports.
        /// </summary>
        private void finish_ScanModule(ResultStatus resultStatus, List<DVPModuleName> moduleNameList = null, Int16 countX = 0, Int16 countY = 0)
        {
            InvokeAsyncOnFinishEvent(OnFinishScanDeviceEvent, moduleNameList, countX, countY, resultStatus);
            SubActionStop();
        }


        #region ScheduleTask1 Action
        /// <summary>
        /// Test case 1 runs Sub_Initial, then ReadSystemInformation, then Tmp_ReadSystemInformation
        /// (mapped to dispatch_ControllerTestCase1), then SubTestCase2, then Success.
        /// </summary>
        public SubAction dispatch_ControllerTestCaseInitial()
        {
            return SubAction.ReadSystemInformation;
        }
        #endregion

        #region ScheduleTask3 Action
        /// <summary>
        /// Returns SubTestCase3 whatever Data holds.
        /// </summary>
        public SubAction dispatch_ControllerTestCase3Initial()
        {
            TestCaseDataTemplate data = mainActionDictionary[CurrentMainAct].Data as TestCaseDataTemplate;
            return SubAction.SubTestCase3;
        }
        #endregion

        #region ScheduleTask1 Action
        public SubAction dispatch_ControllerTestCase1()
        {
            return SubAction.SubTestCase2;
        }
        #endregion

        #region ScheduleTask2 Action
        public SubAction dispatch_ControllerTestCase2()
        {
            return SubAction.Success;
        }
        #endregion

        #region ScheduleTask4 Action
        /// <summary>
        /// Registered as test case 2's Tmp_ReadSystemInformation step, so test case 2 reaches
        /// Failure with ExceptionCode "0xAAAA".
        /// </summary>
        public SubAction dispatch_ControllerTestCase4()
        {
			ExceptionCode = "0xAAAA";
            return SubAction.Failure;
        }
        #endregion

        #region ScheduleTask3 Action
        /// <summary>
        /// DoSubAction passes 1 and 2, so the sum is 3 and the step returns Success.
        /// </summary>
        public SubAction dispatch_ControllerTestCase3(int arg1, int arg2)
        {
            int result = arg1 + arg2;
            if (result == 3)
            {
                return SubAction.Success;
            }
            else
            {
                ExceptionCode = "0xAAAA";
                return SubAction.Failure;
            }
        }
        #endregion

        #region FinishTask1 Action
        /// <summary>
        /// Builds a list holding an empty string or ExceptionCode, followed by the status, and
        /// passes it with the test case 1 callback to InvokeAsyncOnFinishEvent.
        /// </summary>
        public void dispatch_FinishTestCase1_Add(ResultStatus resultStatus)
        {
            List<Object> RetTestCaseData = new List<object>();

            if (resultStatus == ResultStatus.Success)
            {
                RetTestCaseData.Add("");
                RetTestCaseData.Add(resultStatus);
            }
            else
            {
                RetTestCaseData.Add(this.ExceptionCode);
                RetTestCaseData.Add(resultStatus);
            }

            InvokeAsyncOnFinishEvent(OnFinishTestCase1Event, RetTestCaseData);

        }
        #endregion

        #region FinishTask2 Action
        /// <summary>
        /// The list holds template 2's IntTest, an empty string or ExceptionCode, and the status,
        /// in that order.
        /// </summary>
        public void dispatch_FinishTestCase2_Add(ResultStatus resultStatus)
        {
            List<Object> RetTestCaseData = new List<object>();

            if (resultStatus == ResultStatus.Success)
            {
                RetTestCaseData.Add(this.testCaseDataTemplate2.IntTest);
                RetTestCaseData.Add("");
                RetTestCaseData.Add(resultStatus);

            }
            else
            {
                RetTestCaseData.Add(this.testCaseDataTemplate2.IntTest);
                RetTestCaseData.Add(this.ExceptionCode);
                RetTestCaseData.Add(resultStatus);
            }

            InvokeAsyncOnFinishEvent(OnFinishTestCase2Event, RetTestCaseData);
        }

        #endregion

        #region FinishTask3 Action
        /// <summary>
        /// On success the list carries template 3; on failure it carries null and ExceptionCode
        /// instead.
        /// </summary>
        public void dispatch_FinishTestCase3_Add(ResultStatus resultStatus)
        {
            List<Object> RetTestCaseData = new List<object>();
            if (resultStatus == ResultStatus.Success)
            {
                RetTestCaseData.Add(testCaseDataTemplate3);
                RetTestCaseData.Add("");
                RetTestCaseData.Add(resultStatus);

            }
            else
            {
                RetTestCaseData.Add(null);
                RetTestCaseData.Add(this.ExceptionCode);
                RetTestCaseData.Add(resultStatus);
            }

            InvokeAsyncOnFinishEvent(OnFinishTestCase3Event, RetTestCaseData);

        }
        #endregion

        #region ReadSystemInformation_Action

        /// <summary>
        /// Returns Tmp_ReadSystemInformation, which moves the test case on to whichever handler
        /// InitialSubAction registered for that key.
        /// </summary>
        public SubAction dispatch_ControllerReadSystemInformation()
        {
            SubAction subAction = SubAction.Tmp_ReadSystemInformation;

            subAction = SubAction.Tmp_ReadSystemInformation;

            return subAction;
        }

        #endregion

        #region Change_subaction_state

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        public SubAction dispatch_ChangeSubActionState(SubAction nextSubAction)
        {
            return nextSubAction;
        }
        #endregion

        #region demo_handler

        /// <summary>
        /// Reports the status read at M1072. A failed read is reported as DVP_Unknown with Failure.
        /// </summary>
        private void dispatch_ReadDeviceOperationStatus()
        {
            CPUStatus deviceStatus;
            bool success = ReadDeviceStatus(out deviceStatus);

            if (success)
                finish_ReadDeviceOperationStatus(deviceStatus, ResultStatus.Success);
            else
                finish_ReadDeviceOperationStatus(CPUStatus.DVP_Unknown, ResultStatus.Failure);
        }

        // finish job handler
        private void finish_ReadDeviceOperationStatus(CPUStatus devStatus, ResultStatus result)
        {
            InvokeAsyncOnFinishEvent(OnFinishReadDeviceOperation, devStatus, result);
            SubActionStop();
        }

        private void dispatch_SetDeivceRun()
        {
            CPUStatus deviceStatus = CPUStatus.DVP_Unknown;
            bool success = ReadDeviceStatus(out deviceStatus);

            if (success)
            {
                // Success needs the device to have read as stopped and the run write to succeed. A
                // device already running gives Failure without any write. The callback gets the
                // status read before the write.
                if (deviceStatus == CPUStatus.DVP_Stopped && SetDeviceRunning())
                {
                    finish_SetDeviceRun(deviceStatus, ResultStatus.Success);
                }
                else
                    finish_SetDeviceRun(deviceStatus, ResultStatus.Failure);
            }
            else
                finish_SetDeviceRun(deviceStatus, ResultStatus.Failure);
        }

        private void finish_SetDeviceRun(CPUStatus status, ResultStatus result)
        {
            this.InvokeAsyncOnFinishEvent<CPUStatus>(this.OnFinishSetPLCRunEvent, status, result);
            SubActionStop();
        }
        #endregion

        #endregion

        #region events
        /// <summary>
        /// The test-case events are public. The rest are private and are set by assignment in the
        /// matching Exe* method.
        /// </summary>
        public event Action<string, ResultStatus> OnFinishTestCase1Event;
        public event Action<int, string, ResultStatus> OnFinishTestCase2Event;
        public event Action<TestCaseDataTemplate, string, ResultStatus> OnFinishTestCase3Event;
        private event Action<List<DVPModuleName>, Int16, Int16, ResultStatus> OnFinishScanDeviceEvent;
        private event Action<ResultStatus> OnFinishDownloadResistanceTable;
        private event Action<UpDownloadResistanceTable, ResultStatus> OnFinishUploadResistanceTable;
        private event Action<CPUStatus, ResultStatus> OnFinishSetPLCRunEvent;
        private event Action<CPUStatus, ResultStatus> OnFinishReadDeviceOperation;

        #endregion

    }
}
