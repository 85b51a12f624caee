/*
 * Adjusts which items of a controller download may run, based on the CPU information the
 * controller reports, and then carries out several of those downloads. The CPU-information
 * callback marks program items invalid on firmware without SR-bit support, and it sets up the OPC
 * UA table from the CPU module number, the firmware version and the tag count. Two blocking
 * checks, password comparison and label consistency, follow the same pattern: subscribe a handler,
 * issue the command, wait on an AutoResetEvent, then read a result field that the handler wrote.
 * The calendar and position-table downloads instead await a TaskCompletionSource. That source is
 * completed by the finish event or by cancellation, and the handlers are removed in a finally
 * block.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Plc.Devices.AS
{
    /// <summary>
    /// ASDownloadManager used for download items
    /// </summary>
    public partial class DownloadManager : IDisposable
    {
        /// <summary>
        /// OnFinishGetControllerInformationForCpuVersion
        /// </summary>
        /// <param name="status">status</param>
        /// <param name="information">device information</param>
        /// <param name="description">description</param>
        private void OnFinishGetControllerInformationForCpuVersion(PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus status, DeviceInfomation information, string description)
        {
            // On any non-success status nothing is stored and no item is changed, so the download
            // items keep whatever state they already had.
            if (status == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success)
            {
                _deviceInfo = information;
                ushort cpuModuleNo = (ushort)information.CPUModuleNo;
                // System.Version parses each dotted part as an integer, so "1.08.90" becomes
                // 1.8.90. A CPUVersion string that is not in dotted numeric form makes this
                // constructor throw.
                System.Version _CpuVersion = new System.Version(information.CPUVersion);

                // The flag is derived from CheckIsSupportInitialValue. DoDownloadInitialValueAsync
                // calls the same method later to choose between the new and the old initial-value
                // path.
                device.DownloadItem.IsCpuNewVersion = CheckIsSupportInitialValue();

                // The SR-bit firmware check is skipped entirely for DVPES3 series devices, and for
                // projects whose code has no SR bit.
                if (!IsDVPES3SeriesDevice && CodeHasSRBit())
                {
                    System.Version supportSRBitVersion = new System.Version(AS_SUPPORT_INITIAL_VALUE_AND_SR_BIT_VERSION);

                    // If the CPU firmware is older than the SR-bit threshold, every
                    // program-related item below is marked Invalid. A selected Invalid item is
                    // then refused by CheckDownloadItem and ignored by IsNeedPLCPWDItemSelected.
                    if (_CpuVersion.CompareTo(supportSRBitVersion) < 0)
                    {
                        // Items are found by their localized display names, so each name passed
                        // here must match the text the item tree was built with. The returned
                        // items are used below without a null check.
                        DownloadItem programDownloadItem = device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_AND_SOURCE_CODE"));
                        DownloadItem iecProgramDownloadItem = device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_IEC_SOURCE_CODE"));
                        DownloadItem pouDownloadItem = device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_POU_COMMENTS"));
                        DownloadItem sectionDownloadItem = device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_SECTION_COMMENTS"));
                        DownloadItem variableDownloadItem = device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_VARIABLE_COMMENTS"));
                        DownloadItem registerDownloadItem = device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_REGISTER_COMMENTS"));
                        DownloadItem cprogramDownloadItem = device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_C_SOURCE_CODE"));

                        //This firmware version not support SR bit
                        programDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("BOP_NOT_SUPPORT_SR_BIT");
                        // Only the program item gets an explanatory description. The IEC, POU,
                        // section, variable, register and C source items are just marked Invalid.
                        programDownloadItem.CheckStatus = CheckStatus.Invalid;
                        iecProgramDownloadItem.CheckStatus = CheckStatus.Invalid;
                        pouDownloadItem.CheckStatus = CheckStatus.Invalid;
                        sectionDownloadItem.CheckStatus = CheckStatus.Invalid;
                        variableDownloadItem.CheckStatus = CheckStatus.Invalid;
                        registerDownloadItem.CheckStatus = CheckStatus.Invalid;
                        cprogramDownloadItem.CheckStatus = CheckStatus.Invalid;
                    }
                }

                // The OPC UA item is configured only when the project supports OPC UA and the item
                // exists. Selection, description and warning are set first, and then CpuNotSupport
                // is set from the same thresholds.
                if (IsSupportOpcua)
                {
                    DownloadItem child = _opcUaTableDownloadItem;
                    if (child != null)
                    {
                        InitialOPCUATableByCpuVersion(cpuModuleNo, _CpuVersion, child);
                        child.CpuNotSupport = !IsSupportOPCUA(cpuModuleNo, _CpuVersion);
                    }
                }
            }
        }

        /// <summary>
        /// InitialOPCUATableByCpuVersion
        /// </summary>
        /// <param name="cpuModuleNo">cpuModuleNo</param>
        /// <param name="cpuVersion">cpuVersion</param>
        /// <param name="downloadItem">downloadItem</param>
        private void InitialOPCUATableByCpuVersion(ushort cpuModuleNo, System.Version cpuVersion, DownloadItem downloadItem)
        {
            // Both local variables are version thresholds despite their similar names. The first
            // (1.8.90) is the higher one and allows up to 1000 tags; the second (1.8.30) is the
            // lower one and allows up to 64 tags.
            System.Version standardVersion_1008_0 = new System.Version("1.08.90");
            System.Version StandardVersion_1008_0 = new System.Version("1.08.30");

            int varNumV = 0;
            // If the OPC UA tag worksheet is missing, the tag count stays 0, so every tag limit
            // below is met.
            var opcuaCount = GetGlobalVarWorkSheetByName("OPC UA_Tag_Table");
            if (opcuaCount != null)
            {
                varNumV = opcuaCount.VariableWorkSheet.Count;
            }

            // This format string is also used for the 64-tag limit, with the limit passed as its
            // argument.
            string exceed1000VarString = UIFrameworkManager.LanguageManager.GetString("BOP_EXCEED_FW_SUPPORT_SYMBOL_LIMIT");
            string updateFwString = UIFrameworkManager.LanguageManager.GetString("BOP_UPDATE_FW_SUPPORT_VERSION");

            // This module number is checked before the general thresholds and has its own firmware
            // threshold of 1.12.10. It never falls through to the 1.8.x branches.
            if (cpuModuleNo == 12368)
            {
                if (cpuVersion.CompareTo(new System.Version("1.12.10")) >= 0)
                {
                    if (varNumV <= 1000)
                    {
                        downloadItem.IsSelected = true;
                    }
                    else
                    {
                        downloadItem.IsSelected = false;
                        // Exceeding the limit still leaves the item usable but deselected, with
                        // Warning status rather than Invalid.
                        downloadItem.Description = string.Format(exceed1000VarString, "1000");
                        downloadItem.CheckStatus = CheckStatus.Warning;
                    }
                }
                else
                {
                    downloadItem.IsSelected = false;
                    // Firmware below 1.12.10 on this module only deselects the item and explains
                    // the required update. No CheckStatus is set here.
                    downloadItem.Description = string.Format(updateFwString, "V1.12.10");
                }
            }
            else if (cpuVersion.CompareTo(standardVersion_1008_0) >= 0)
            {
                if (varNumV <= 1000)
                {
                    downloadItem.IsSelected = true;
                }
                else
                {
                    downloadItem.IsSelected = false;
                    downloadItem.Description = string.Format(exceed1000VarString, "1000");
                    downloadItem.CheckStatus = CheckStatus.Warning;
                }
            }
            else if (cpuVersion.CompareTo(StandardVersion_1008_0) >= 0)
            {
                if (varNumV <= 64)
                {
                    downloadItem.IsSelected = true;
                }
                else
                {
                    downloadItem.IsSelected = false;
                    downloadItem.Description = string.Format(exceed1000VarString, "64") + " " + string.Format(updateFwString, "V1.08.90");
                    downloadItem.CheckStatus = CheckStatus.Warning;
                }
            }
            else
            {
                downloadItem.IsSelected = false;
                downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("BOP_NOT_SUPPORT_OPC_UA");
            }
        }

        /// <summary>
        /// IsSupportOPCUA
        /// </summary>
        /// <param name="cpuModuleNo">cpuModuleNo</param>
        /// <param name="cpuVersion">cpuVersion</param>
        /// <returns>return true if true else return false</returns>
        private bool IsSupportOPCUA(ushort cpuModuleNo, System.Version cpuVersion)
        {
            // This method mirrors the branch structure of InitialOPCUATableByCpuVersion, and both
            // must keep identical thresholds and limits. Otherwise an item could be selected while
            // flagged CpuNotSupport.
            bool isSupported = false;
            System.Version standardVersion_1008_0 = new System.Version("1.08.90");
            System.Version StandardVersion_1008_0 = new System.Version("1.08.30");

            int varNumV = 0;
            var opcuaCount = GetGlobalVarWorkSheetByName("OPC UA_Tag_Table");
            if (opcuaCount != null)
            {
                varNumV = opcuaCount.VariableWorkSheet.Count;
            }

            if (cpuModuleNo == 12368)
            {
                // For this module, support needs both the 1.12.10 firmware and at most 1000 tags.
                // Any other version on this module returns false without checking the general
                // thresholds.
                if (cpuVersion.CompareTo(new System.Version("1.12.10")) >= 0 && varNumV <= 1000)
                {
                    isSupported = true;
                }
            }
            else if (cpuVersion.CompareTo(standardVersion_1008_0) >= 0)
            {
                if (varNumV <= 1000)
                {
                    isSupported = true;
                }
            }
            else if (cpuVersion.CompareTo(StandardVersion_1008_0) >= 0)
            {
                if (varNumV <= 64)
                {
                    isSupported = true;
                }
            }
            // The result is false for firmware below 1.8.30 and for any case where the tag count
            // is over its branch limit.
            return isSupported;
        }

        /// <summary>
        /// IsNeedPLCPWDItemSelected
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>if need selected return true else return false</returns>
        private bool IsNeedPLCPWDItemSelected(PelreLin.DranoVel.Product.Function.DownloadItem item)
        {
            // The C source item may be null; the condition below checks for that before reading
            // it. The IEC item is read without a null check.
            DownloadItem cTreeRoot = _iecSourceCodeDownloadItem;
            DownloadItem cPROGRAM = _cSourceCodeDownloadItem;
            bool flag = false;
            string objectCode = UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE");
            string sourceCodeName = UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_AND_SOURCE_CODE");
            string etherNetIPTable = UIFrameworkManager.LanguageManager.GetString("BOP_ETHERNET_IP_TABLE");
            string positionPulsTable = UIFrameworkManager.LanguageManager.GetString("BOP_POSITON_PLAN_TABLE");
            string opcuaTable = UIFrameworkManager.LanguageManager.GetString("BOP_OPC_UA_TABLE");
            string realTimeCalendar = UIFrameworkManager.LanguageManager.GetString("BOP_REAL_TIME_CALENDAR");
            string synPrjPwd = UIFrameworkManager.LanguageManager.GetString("BOP_SYNCHRONIZE_PROJECT_AND_PLC_PASSWORD");

            // The child tree is walked depth-first, and the walk returns on the first match. A
            // match is an Invalid-free child whose name equals one of the localized item names and
            // which is selected.
            foreach (DownloadItem tempItem in item.ChildItems)
            {
                // The program/source item is an exception: it counts whenever the IEC source item
                // is not selected, or when C language is supported and the C program item is
                // selected, regardless of its own IsSelected.
                if ((tempItem.IsSelected == true && tempItem.Name.Equals(objectCode)
                    && tempItem.CheckStatus != CheckStatus.Invalid)
                    || ((cTreeRoot.IsSelected == false || (IsSupportCLanguage && cPROGRAM != null && cPROGRAM.IsSelected == true)) && tempItem.Name.Equals(sourceCodeName)
                    && tempItem.CheckStatus != CheckStatus.Invalid)
                    || (tempItem.IsSelected == true && tempItem.Name.Equals(etherNetIPTable)
                    && tempItem.CheckStatus != CheckStatus.Invalid)
                    || (tempItem.IsSelected == true && tempItem.Name.Equals(positionPulsTable)
                    && tempItem.CheckStatus != CheckStatus.Invalid)
                    || (IsSupportOpcua && tempItem.IsSelected == true && tempItem.Name.Equals(opcuaTable)
                    && tempItem.CheckStatus != CheckStatus.Invalid)
                    || (tempItem.IsSelected == true && tempItem.Name.Equals(realTimeCalendar)
                    && tempItem.CheckStatus != CheckStatus.Invalid)
                    || (tempItem.IsSelected == true && tempItem.Name.Equals(synPrjPwd)
                    && tempItem.CheckStatus != CheckStatus.Invalid))
                {
                    return true;
                }
                else
                {
                    // Leaf items are not recursed into, and flag stays false for them. A true
                    // result from a subtree returns at once, so flag never carries a true value
                    // into a later iteration.
                    if(tempItem.ChildItemCount>0)
                    {
                        flag = IsNeedPLCPWDItemSelected(tempItem);
                    }
                    if (flag)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// CheckPLCLabelIsConsistent
        /// </summary>
        /// <returns>return true if true else return false</returns>
        private bool CheckPLCLabelIsConsistent()
        {
            // A fresh event is created per call and closed after the wait. The handler must
            // therefore fire exactly once while this event is alive. WaitOne has no timeout, so
            // the calling thread blocks until the finish event arrives.
            _finishPLCLabelAutoResetEvent = new System.Threading.AutoResetEvent(false);
            communicationProcessMgr.OnFinishLabelNameCheckEvent += OnFinishLabelNameCheckEvent;
            communicationProcessMgr.ExeControllerLabelNameCheck();
            _finishPLCLabelAutoResetEvent.WaitOne();
            _finishPLCLabelAutoResetEvent.Close();
            var returnValue = isLabelNameConsistent;
            // The field is reset to true after being read, so the next check starts from
            // "consistent" unless its handler reports otherwise.
            isLabelNameConsistent = true;
            return returnValue;
        }

        /// <summary>
        /// OnFinishLabelNameCheckEvent
        /// </summary>
        /// <param name="isMatch">isMatch</param>
        /// <param name="resultStatus">resultStatus</param>
        private void OnFinishLabelNameCheckEvent(bool isMatch, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus resultStatus)
        {
            // The handler unsubscribes itself first, so each CheckPLCLabelIsConsistent call leaves
            // no handler behind and repeated calls do not stack handlers.
            communicationProcessMgr.OnFinishLabelNameCheckEvent -= OnFinishLabelNameCheckEvent;

            if (resultStatus == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success)
            {
                isLabelNameConsistent = isMatch;
            }
            else
            {
                // Any failed or unknown result status counts as inconsistent labels, whatever
                // isMatch says.
                isLabelNameConsistent = false;
            }
            _finishPLCLabelAutoResetEvent.Set();
        }

        /// <summary>
        /// OnFinishPasswordCompareEvent
        /// </summary>
        /// <param name="exceptionCode">exception code</param>
        /// <param name="resultStatus">result status</param>
        private void OnFinishPasswordCompareEvent(string exceptionCode, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus resultStatus)
        {
            // The status is stored before Set so that GetPLCPWDDownloadProgOption reads it only
            // after the wait is released.
            communicationProcessMgr.OnFinishPasswordCompareEvent -= OnFinishPasswordCompareEvent;
            _comparePasswordResult = resultStatus;
            _finishPasswordAutoResetEvent.Set();
        }

        /// <summary>
        /// GetPLCPWDDownloadProgOption
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>DownloadProgOption</returns>
        private DownloadProgOption GetPLCPWDDownloadProgOption(PelreLin.DranoVel.Product.Function.DownloadItem item)
        {
            DownloadProgOption downloadProgOption = new DownloadProgOption();
            // The controller password is compared only when some selected item needs it. Otherwise
            // the option tells the later command to do the check itself (CheckPrjPLCPWD true, not
            // yet succeeded).
            if (IsNeedPLCPWDItemSelected(item))
            {
                _finishPasswordAutoResetEvent = new System.Threading.AutoResetEvent(false);
                communicationProcessMgr.OnFinishPasswordCompareEvent += OnFinishPasswordCompareEvent;
                // The project password is sent as text together with the program id from the
                // security data. This call blocks until OnFinishPasswordCompareEvent sets the
                // event.
                communicationProcessMgr.ExeControllerPasswordComparison(item.Password.ToString(), securityManager.SecurityData.ProgramId);
                _finishPasswordAutoResetEvent.WaitOne();
                _finishPasswordAutoResetEvent.Close();

                // After a comparison, CheckPrjPLCPWD is false in both outcomes. Only
                // CheckPrjPLCPWDSucceeded records whether the controller accepted the password.
                if (_comparePasswordResult == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success)
                {
                    downloadProgOption.CheckPrjPLCPWD = false;
                    downloadProgOption.CheckPrjPLCPWDSucceeded = true;
                }
                else
                {
                    downloadProgOption.CheckPrjPLCPWD = false;
                    downloadProgOption.CheckPrjPLCPWDSucceeded = false;
                }
                // The stored result is reset to Unknown so a later comparison cannot reuse this
                // outcome if its own result never arrives.
                _comparePasswordResult = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Unknown;
            }
            else
            {
                downloadProgOption.CheckPrjPLCPWD = true;
                downloadProgOption.CheckPrjPLCPWDSucceeded = false;
            }

            return downloadProgOption;
        }

        /// <summary>
        /// CheckDownloadItem
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>return true if true else return false</returns>
        private bool CheckDownloadItem(PelreLin.DranoVel.Product.Function.DownloadItem item)
        {
            // A null item counts as not downloadable.
            if (item == null)
            {
                return false;
            }

            // Only a selected Invalid item is rejected, and it gets a compile-or-connection error
            // description. An unselected Invalid item passes, so callers test IsSelected and
            // CheckStatus themselves.
            if (item.IsSelected == true && item.CheckStatus == CheckStatus.Invalid)
            {
                item.Description = Language.BOP_COMPILE_ERROR_OR_CONNECTION_ERROR;
                return false;
            }

            return true;
        }

        /// <summary>
        /// DoDownloadEtherCAT
        /// </summary>
        /// <param name="etherCATProjectItem">etherCATProjectItem</param>
        private async Task DoDownloadEtherCATAsync(PelreLin.DranoVel.Product.Function.DownloadItem etherCATProjectItem, CancellationToken cancellationToken = default)
        {
            if (!CheckDownloadItem(etherCATProjectItem) || etherCATProjectItem.IsSelected != true)
            {
                return;
            }

            // EtherCAT download also depends on the product serial number from the device
            // description. Any null along that chain is passed on as null.
            if (!PlcEtherCAT.IsSupportPlcECATByDdfSerialNumber(device?.DeviceDescription?.Product?.SerialNumber))
            {
                return;
            }

            if (etherCAT != null)
            {
                await etherCAT.DownloadToDeviceAsync(etherCATProjectItem, cancellationToken);
            }
            else
            {
                // Without an EtherCAT instance, the item is given ResultStatus Failure and no
                // progress status, and the item name is logged as an error.
                etherCATProjectItem.ProgressStatus = PelreLin.DranoVel.Product.Function.ProgressStatus.None;
                etherCATProjectItem.ResultStatus = PelreLin.DranoVel.Product.Function.ResultStatus.Failure;
                etherCATProjectItem.SetStatus(DownloadStatus.Success);
                LogService.Error("[" + etherCATProjectItem.Name + "] - DoDownloadConfiguration(): The etherCATProjectItem is null.");
            }
        }

        /// <summary>
        /// DoDownloadInitialValueAsync
        /// </summary>
        /// <param name="downloadItem">downloadItem</param>
        private Task DoDownloadInitialValueAsync(PelreLin.DranoVel.Product.Function.DownloadItem downloadItem, CancellationToken cancellationToken = default)
        {
            // The new path generates the initial values locally and completes synchronously. The
            // old path clears the stored byte array and delegates the whole download to
            // OldDownloadInitialValue, returning that task.
            if (!CheckDownloadItem(downloadItem) || downloadItem.IsSelected != true || downloadItem.CheckStatus == CheckStatus.Invalid)
            {
                return Task.CompletedTask;
            }

            if (CheckIsSupportInitialValue())
            {
                GenerateInitialValues();
                return Task.CompletedTask;
            }
            else
            {
                initialValueByteArray = null;
                PelreLin.DranoVel.Plc.Function.Programming.InitialValue.OldDownloadInitialValue OldDownloadInitialValue = new PelreLin.DranoVel.Plc.Function.Programming.InitialValue.OldDownloadInitialValue(new PelreLin.DranoVel.IspProgramming.Project.IspVarTypeSizer(programmingProjectFunction.ProgrammingProject), programmingProjectFunction.ProgrammingProject, communicationProcessMgr, programmingProjectFunction.VarAddressManager);
                return OldDownloadInitialValue.DownloadInitialValueAsync(downloadItem, cancellationToken);
            }
        }

        /// <summary>
        /// DoDownloadCalendarAsync
        /// </summary>
        /// <param name="downloadItem">downloadItem</param>
        /// <param name="downloadProgOption">downloadProgOption</param>
        private async Task DoDownloadCalendarAsync(PelreLin.DranoVel.Product.Function.DownloadItem downloadItem, DownloadProgOption downloadProgOption, CancellationToken cancellationToken = default)
        {
            if (!CheckDownloadItem(downloadItem) || downloadItem.IsSelected != true || downloadItem.CheckStatus == CheckStatus.Invalid)
            {
                return;
            }

            downloadItem.SetStatus(DownloadStatus.Downloading);
            // The current local time is split into its numeric fields. Only the last two digits of
            // the year are kept, so a year ending in "07" is sent as 7.
            string[] dateTime = DateTime.Now.ToString("yyyy,MM,dd,HH,mm,ss").Split(',');
            SystemTimeInfo systemTime = new SystemTimeInfo()
            {
                Year = Convert.ToInt32(dateTime[0].Substring(dateTime[0].Length - 2, 2)),
                Month = Convert.ToInt32(dateTime[1]),
                Date = Convert.ToInt32(dateTime[2]),
                Hour = Convert.ToInt32(dateTime[3]),
                Minute = Convert.ToInt32(dateTime[4]),
                Second = Convert.ToInt32(dateTime[5]),
                Day = (int)DateTime.Now.DayOfWeek,
            };

            // The password decision from GetPLCPWDDownloadProgOption is copied into a new option,
            // so the caller's option object is not changed.
            var downloadOption = new DownloadProgOption
            {
                PrjPLCID = securityManager.SecurityData.ProgramId,
                PrjPLCPWD = device.DownloadItem.Password as string,
                CheckPrjPLCPWD = downloadProgOption.CheckPrjPLCPWD,
                CheckPrjPLCPWDSucceeded = downloadProgOption.CheckPrjPLCPWDSucceeded
            };

            var tcs = new TaskCompletionSource<bool>();
            // Cancellation completes the wait with false, but it does not stop the controller
            // command that is already sent. Whichever of cancellation or the finish event comes
            // first sets the task result.
            var onCancelled = cancellationToken.Register(() => tcs.TrySetResult(false));

            Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> onFinished = (data, resultStatus) =>
            {
                // The finish event is forwarded to the existing progress handler before the
                // awaited task completes. Failure is passed through only as the boolean result,
                // which this method does not inspect.
                OnProgressCalendarSetEvent(data, resultStatus);
                tcs.TrySetResult(resultStatus == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success);
            };

            // The handler is attached before the command is sent so that a fast completion is not
            // missed. The finally block detaches it even if the command throws.
            communicationProcessMgr.OnFinishSystemTimeSetEvent += onFinished;
            try
            {
                communicationProcessMgr.ExeControllerSetSystemTime(systemTime, downloadOption);
                await tcs.Task;
            }
            finally
            {
                onCancelled.Dispose();
                communicationProcessMgr.OnFinishSystemTimeSetEvent -= onFinished;
            }
        }

        /// <summary>
        /// DoDownloadPositionPlanTableAsync
        /// </summary>
        /// <param name="downloadItem">downloadItem</param>
        /// <param name="downloadProgOption">downloadProgOption</param>
        private async Task DoDownloadPositionPlanTableAsync(PelreLin.DranoVel.Product.Function.DownloadItem downloadItem, DownloadProgOption downloadProgOption, CancellationToken cancellationToken = default)
        {
            if (!CheckDownloadItem(downloadItem) || downloadItem.IsSelected != true || downloadItem.CheckStatus == CheckStatus.Invalid)
            {
                return;
            }

            // The position plan table is encoded before the option is built. The option receives
            // the byte code by reference.
            var byteCode = positionPlanTableFunction.PositionPlanTableManager.EncodeForDownload();
            DownloadProgOption PRDownloadOptions = new DownloadProgOption();
            PRDownloadOptions.SetPositionPlanTableByteCode(ref byteCode);
            // The serial number is parsed as hexadecimal into an unsigned 16-bit value and then
            // converted to a signed one. Convert.ToInt16 throws OverflowException for values above
            // 0x7FFF.
            PRDownloadOptions.PrjMachineID = Convert.ToInt16(Convert.ToUInt16(ddf.Product.SerialNumber, 16));
            PRDownloadOptions.PrjPLCID = securityManager.SecurityData.ProgramId;
            PRDownloadOptions.PrjPLCPWD = device.DownloadItem.Password as string;
            PRDownloadOptions.CheckPrjPLCPWD = downloadProgOption.CheckPrjPLCPWD;
            PRDownloadOptions.CheckPrjPLCPWDSucceeded = downloadProgOption.CheckPrjPLCPWDSucceeded;
            // The label check is requested unless the user chose to continue despite label
            // differences.
            PRDownloadOptions.CheckPLCLabel = !device.DownloadItem.LabelDifferentStillExecuteIsChecked;

            var tcs = new TaskCompletionSource<bool>();
            var onCancelled = cancellationToken.Register(() => tcs.TrySetResult(false));

            Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> onFinished = (data, resultStatus) =>
            {
                DownloadPositionTableEventHandler(data, resultStatus);
                tcs.TrySetResult(resultStatus == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success);
            };

            // The flash-write progress handler and the finish handler are both attached before the
            // command is sent, and both are removed in the finally block once the wait ends, on
            // completion, cancellation or exception.
            communicationProcessMgr.OnProgressPositionTableWriteToFlashEvent += OnProgressPositionTableWriteToFlashEvent;
            communicationProcessMgr.OnFinishDownloadPositionTableEvent += onFinished;
            try
            {
                communicationProcessMgr.ExeDownloadPositionPlanTable(PRDownloadOptions);
                await tcs.Task;
            }
            finally
            {
                onCancelled.Dispose();
                communicationProcessMgr.OnFinishDownloadPositionTableEvent -= onFinished;
                communicationProcessMgr.OnProgressPositionTableWriteToFlashEvent -= OnProgressPositionTableWriteToFlashEvent;
            }
        }
    }
}
