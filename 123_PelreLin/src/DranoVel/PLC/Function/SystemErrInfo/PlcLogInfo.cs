/*
 * Reads a controller's error, download and status logs in a fixed chain and passes each parsed
 * result to a subscriber delegate. It also reports log-clear results to the shared error list.
 * GetPLCInfo(true) requests the error log, and each finished read arrives through
 * OnFinishGetControllerLogInformation. ExeLogFlow then publishes that log and requests the next
 * one, so error leads to download and download leads to status. ResetPLCInfo requests a clear,
 * whose result comes back through OnFinishLogClear. The three public delegates are invoked without
 * null checks, so they must be assigned before any result arrives.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.Function.SystemErrorInfo;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Plc.Function.SystemErrInfo
{
    public class PlcLogInfo : IDisposable
    {
        private IPlcResource deviceResource;
        /// <summary>
        /// Receives the connection flag, the parsed error entries and the module error list; a call
        /// of (true, null, null) after a clear, or (false, null, null) on disconnect, leaves the
        /// view without entries.
        /// </summary>
        public Action<bool, List<ErrorItem>, List<Tuple<bool, int, string, List<uint>>>> plcErrLogInfo;
        public Action<bool, List<LogItem>> plcProgramLogInfo;
        public Action<bool, List<LogItem>> plcStatusLogInfo;

        /// <summary>
        /// Filled by the module error query in the failure path for DVP_ES3 devices and passed
        /// along with each error-log result from ExeLogFlow.
        /// </summary>
        public List<Tuple<bool, int, string, List<uint>>> modelErrorList = new List<Tuple<bool, int, string, List<uint>>>();
        private bool disposedValue;

        public PlcLogInfo(IPlcResource deviceResource)
        {
            this.deviceResource = deviceResource;
            // Subscribed until Dispose, which removes these
            // handlers.
            deviceResource.Communication.ProcessManager.OnFinishLogReadEvent += new Action<LogType, string, List<LogInformation>, ResultStatus>(OnFinishGetControllerLogInformation);
            deviceResource.Communication.ProcessManager.OnFinishLogClearEvent += new Action<LogType, string, ResultStatus>(OnFinishLogClear);
        }

        public IErrorListManager ErrorListManager
        {
            get { return UIFrameworkManager.ErrorListManager; }
        }

        /// <summary>
        /// Handles each finished log read. Success goes straight to ExeLogFlow. Unknown and Failure
        /// also continue the chain, except for an error log on a DVP_ES3: there the module error
        /// codes are fetched first. If that DVP_ES3 resource is not a PlcResource, no branch runs
        /// and the chain stops here.
        /// </summary>
        public void OnFinishGetControllerLogInformation(LogType logType, string errCode, List<LogInformation> logInfo, ResultStatus resultStatus)
        {
            switch (resultStatus)
            {
                case ResultStatus.Unknown:
                case ResultStatus.Failure:
                    {
                        if (logType == LogType.Error)
                        {
                            // Cleared first so that a slow or failed module query leaves an empty
                            // list rather than the result of an earlier read.
                            modelErrorList.Clear();
                            if (deviceResource.DeviceTypeCode == PelreLin.DranoVel.PLC.Product.PlcDeviceTypeCode.DVP_ES3)
                            {
                                if (deviceResource is PlcResource)
                                {
                                    // Runs the module query off the calling thread; the list is
                                    // replaced only when the query returns.
                                    Task modelErrorTask = Task.Run(() => modelErrorList = (deviceResource as PlcResource).GetModulesErrorCode());

                                    Task.Run(() =>
                                    {
                                        // Waits at most 7000 ms. If the query is still running
                                        // then, the error log is published with the list as it
                                        // stands at that moment, normally the empty list cleared
                                        // above.
                                        modelErrorTask.Wait(7000);

                                        ExeLogFlow(logType, logInfo);
                                    });
                                }
                            }
                            else
                            {
                                ExeLogFlow(logType, logInfo);
                            }
                        }
                        else
                        {
                            ExeLogFlow(logType, logInfo);
                        }
                    }
                    break;
                case ResultStatus.Success:
                    {
                        ExeLogFlow(logType, logInfo);
                    }
                    break;
            }

        }

        /// <summary>
        /// Handles a finished clear. Unknown reports a communication failure. Success empties the
        /// matching view through its delegate with a null list and adds an information entry.
        /// Failure adds nothing. The error list layout is shown in every case.
        /// </summary>
        public void OnFinishLogClear(LogType logType, string errCode, ResultStatus resultStatus)
        {
            switch (resultStatus)
            {
                case ResultStatus.Unknown:
                    {
                        ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL"), UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_TAB_NAME"), deviceResource.DeviceName, string.Empty, null, null, null));
                    }
                    break;

                case ResultStatus.Success:
                    {
                        switch (logType)
                        {
                            case LogType.Error:
                                {
                                    plcErrLogInfo(true, null, null);

                                    ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_ErrorLogClear"), UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_TAB_NAME"), deviceResource.DeviceName, string.Empty, null, null, null));
                                }
                                break;
                            case LogType.Download:
                                {
                                    plcProgramLogInfo(true, null);

                                    ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DownloadLogClear"), UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_TAB_NAME"), deviceResource.DeviceName, string.Empty, null, null, null));
                                }
                                break;
                            case LogType.PLC_Status:
                                {
                                    plcStatusLogInfo(true, null);

                                    ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_StatusLogClear"), UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_TAB_NAME"), deviceResource.DeviceName, string.Empty, null, null, null));
                                }
                                break;
                        }
                    }
                    break;
            }

            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
        }

        /// <summary>
        /// With a connection, starts the read chain at the error log, and the other logs follow
        /// from ExeLogFlow; without one, tells all three views that there is no connection by
        /// passing false and no data.
        /// </summary>
        public void GetPLCInfo(bool isConnect)
        {
            if (isConnect)
            {
                deviceResource.Communication.ProcessManager.ExeControllerReadLog(LogType.Error);
            }
            else
            {
                plcErrLogInfo(false, null, null);
                plcProgramLogInfo(false, null);
                plcStatusLogInfo(false, null);
            }
        }

        /// <summary>
        /// The outcome arrives later through OnFinishLogClear, not as a result of this call.
        /// </summary>
        public void ResetPLCInfo(LogType logType)
        {
            deviceResource.Communication.ProcessManager.ExeControllerClearLog(logType);
        }

        /// <summary>
        /// Turns each raw entry into an ErrorItem whose code is four-digit uppercase hexadecimal
        /// with a 16# prefix, so code 419 (0x1A3) becomes "16# 01A3"; the module ID uses the same
        /// four-digit form without the prefix. The list must not be null, since it is iterated
        /// without a check.
        /// </summary>
        private List<ErrorItem> ParseErrLogInfo(List<LogInformation> logInfo)
        {
            List<ErrorItem> returnValue = new List<ErrorItem>();

            foreach (var item in logInfo)
            {
                ErrorItem tempItem = new ErrorItem("16# " + item.ErrorCode.ToString("X4"), string.Empty)
                {
                    BackPlaneNum = item.BoardNo.ToString(),
                    SlotNum = item.SlotNo.ToString(),
                    DeviceID = item.ModuleID.ToString("X4"),
                    ErrorTime = item.PackDate + " " + item.PackClock,
                    ErrorStep = item.ErrorStep
                };

                returnValue.Add(tempItem);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns null for a null list, so the view receives null just as it does after a clear.
        /// Download entries take their text from DownloadLog, and every other type from StatusLog.
        /// The enum's Description is used as a language key and then translated.
        /// </summary>
        private List<LogItem> ParseLogInfo(List<LogInformation> logInfo, LogType logType)
        {
            if (logInfo == null)
            {
                return null;
            }

            List<LogItem> returnValue = new List<LogItem>();
            foreach (var item in logInfo)
            {
                LogItem tempItem = new LogItem();
                if (logType == LogType.Download)
                {
                    tempItem.Entry = UIFrameworkManager.LanguageManager.GetString(GetDescription(item.DownloadLog));
                }
                else
                {
                    tempItem.Entry = UIFrameworkManager.LanguageManager.GetString(GetDescription(item.StatusLog));
                }

                tempItem.LogTime = item.PackDate + " " + item.PackClock;
                returnValue.Add(tempItem);
            }

            return returnValue;
        }

        /// <summary>
        /// Reads the DescriptionAttribute on the enum member through reflection and falls back to
        /// the member name when none is present. The value must be a named member, because GetField
        /// finds no field for any other value.
        /// </summary>
        private string GetDescription(Enum value)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        /// <summary>
        /// Publishes one log and, for the first two types, requests the next read, so results come
        /// back to OnFinishGetControllerLogInformation in the order error, download, status; the
        /// status log ends the chain.
        /// </summary>
        private void ExeLogFlow(LogType logType, List<LogInformation> logInfo)
        {
            switch (logType)
            {
                case LogType.Error:
                    {
                        plcErrLogInfo(true, ParseErrLogInfo(logInfo), modelErrorList);

                        deviceResource.Communication.ProcessManager.ExeControllerReadLog(LogType.Download);
                    }
                    break;
                case LogType.Download:
                    {
                        plcProgramLogInfo(true, ParseLogInfo(logInfo, logType));

                        deviceResource.Communication.ProcessManager.ExeControllerReadLog(LogType.PLC_Status);
                    }
                    break;
                case LogType.PLC_Status:
                    {
                        plcStatusLogInfo(true, ParseLogInfo(logInfo, logType));
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the flag and, when disposing, unsubscribes the process manager handlers.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Removal works with a new delegate instance because delegates compare equal
                    // by target and method.
                    deviceResource.Communication.ProcessManager.OnFinishLogReadEvent -= new Action<LogType, string, List<LogInformation>, ResultStatus>(OnFinishGetControllerLogInformation);
                    deviceResource.Communication.ProcessManager.OnFinishLogClearEvent -= new Action<LogType, string, ResultStatus>(OnFinishLogClear);
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer passes false, so it only sets the flag and leaves the event handlers
        /// attached.
        /// </summary>
        ~PlcLogInfo()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
