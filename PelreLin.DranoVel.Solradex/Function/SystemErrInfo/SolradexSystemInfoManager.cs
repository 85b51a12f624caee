using System;
using System.Collections.Generic;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function.SysInformation;
using PelreLin.DranoVel.Product.Function.SystemErrorInfo;
using PelreLin.DranoVel.Solradex.Function.Communication;

namespace PelreLin.DranoVel.Solradex.Function.SystemErrInfo
{
    /// <summary>
    /// The drive's alarms: the current alarm is P0-01 (0 when there is none), the alarm history
    /// P4-00 (latest) to P4-04. Codes show in hexadecimal as the drive's display does, e.g. 0x009
    /// as "AL009".
    /// </summary>
    public class SolradexSystemInfoManager : SolradexNodeBase
    {
        public const string NODE_NAME = "ErrorMessage";

        /// <summary>P0-01: the alarm the drive has now.</summary>
        public const int CURRENT_ALARM_ADDRESS = 0x0002;

        /// <summary>P4-00 to P4-04: the five latest alarms, the newest first.</summary>
        public const int ALARM_HISTORY_ADDRESS = 0x0400;
        public const int ALARM_HISTORY_COUNT = 5;

        private ErrorItem[] currentErrorList = new ErrorItem[0];
        private ErrorItem[] historyErrorList = new ErrorItem[0];

        public SolradexSystemInfoManager(ISolradexResource resource) : base(resource)
        {
            this.ToolName = NODE_NAME;
            this.Enable = true;
        }

        public ErrorItem[] CurrentErrorList => this.currentErrorList;

        public ErrorItem[] HistoryErrorList => this.historyErrorList;

        public static string ToAlarmCode(int value)
        {
            return "AL" + (value & 0xFFFF).ToString("X3");
        }

        /// <summary>Reads the part asked for from the drive: the current alarm, or the current alarm and the history.</summary>
        public void RefreshData(SystemErrorInfoDataContext context)
        {
            ISolradexCommunication communication = this.deviceReource?.Communication;
            if (communication == null || !communication.IsConnected)
            {
                this.currentErrorList = new ErrorItem[0];
                this.historyErrorList = new ErrorItem[0];
                return;
            }

            try
            {
                if (context == SystemErrorInfoDataContext.CurrentError || context == SystemErrorInfoDataContext.ErrorInformation)
                {
                    List<ErrorItem> current = new List<ErrorItem>();
                    if (communication.GetValue(CURRENT_ALARM_ADDRESS, out int alarm, out SolradexCommunicationExceptionType _) && (alarm & 0xFFFF) != 0)
                    {
                        current.Add(new ErrorItem(ToAlarmCode(alarm), string.Empty));
                    }

                    this.currentErrorList = current.ToArray();
                    RaisePropertyChanged(() => this.CurrentErrorList);
                }

                if (context == SystemErrorInfoDataContext.ErrorInformation)
                {
                    List<ErrorItem> history = new List<ErrorItem>();
                    for (int index = 0; index < ALARM_HISTORY_COUNT; index++)
                    {
                        if (communication.GetValue(ALARM_HISTORY_ADDRESS + index * 2, out int alarm, out SolradexCommunicationExceptionType _) && (alarm & 0xFFFF) != 0)
                        {
                            history.Add(new ErrorItem(ToAlarmCode(alarm), string.Empty) { ErrorStep = index });
                        }
                    }

                    this.historyErrorList = history.ToArray();
                    RaisePropertyChanged(() => this.HistoryErrorList);
                }
            }
            catch (Exception ex)
            {
                LogService.Error("[SolradexSystemInfoManager] RefreshData", ex);
            }
        }
    }
}
