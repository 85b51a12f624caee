using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;


namespace SolsaVel.Communication.AsSeries
{
    /// <summary>
    ///   用來查詢當地語系化字串等的強類型資源類別。
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode()]
    internal class Language
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Language()
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (Language.resourceMan == null)
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("SolsaVel.Communication.AsSeries.Language", typeof(Language).Assembly);
                    Language.resourceMan = temp;
                }
                return Language.resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return Language.resourceCulture;
            }
            set
            {
                Language.resourceCulture = value;
            }
        }

        /// <summary>
        ///   查詢類似 ASFFTP01 module type does not match, do firmware update anyway? 的當地語系化字串。
        /// </summary>
        internal static string Asfftp01IsConsistent
        {
            get
            {
                return Language.ResourceManager.GetString("Asfftp01IsConsistent", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 PLC firmware version is [{0}], do you still want to download? 的當地語系化字串。
        /// </summary>
        internal static string AsFirmwareOldConfirm
        {
            get
            {
                return Language.ResourceManager.GetString("AsFirmwareOldConfirm", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 If the AS300 simulator has used communication COM port, please close the communication COM port first, then download.  The default path of AS300 simulator is “C:\Program Files (x86)\Delta Industrial Automation\Obledex PLC Suite\System\VirtualAS300” 的當地語系化字串。
        /// </summary>
        internal static string AsSimDownloadWarning
        {
            get
            {
                return Language.ResourceManager.GetString("AsSimDownloadWarning", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Cancel 的當地語系化字串。
        /// </summary>
        internal static string Cancel
        {
            get
            {
                return Language.ResourceManager.GetString("Cancel", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 User cancel download process 的當地語系化字串。
        /// </summary>
        internal static string CancelDownload
        {
            get
            {
                return Language.ResourceManager.GetString("CancelDownload", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 User cancel online 的當地語系化字串。
        /// </summary>
        internal static string CancelOnline
        {
            get
            {
                return Language.ResourceManager.GetString("CancelOnline", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 User cancel scan 的當地語系化字串。
        /// </summary>
        internal static string CancelScan
        {
            get
            {
                return Language.ResourceManager.GetString("CancelScan", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 User cancel upload process 的當地語系化字串。
        /// </summary>
        internal static string CancelUpload
        {
            get
            {
                return Language.ResourceManager.GetString("CancelUpload", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Please check whether the IOLinkMaster power is turned on 的當地語系化字串。
        /// </summary>
        internal static string CheckIoLinkMaster
        {
            get
            {
                return Language.ResourceManager.GetString("CheckIoLinkMaster", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 CPU type is inconsistent, please change model type. 的當地語系化字串。
        /// </summary>
        internal static string CpuIncorrect
        {
            get
            {
                return Language.ResourceManager.GetString("CpuIncorrect", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Upload label name different than download label name, overwrite upload label name? 的當地語系化字串。
        /// </summary>
        internal static string LabelNameDifferentConfirm
        {
            get
            {
                return Language.ResourceManager.GetString("LabelNameDifferentConfirm", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Upload label name is empty, overwrite it? 的當地語系化字串。
        /// </summary>
        internal static string LabelNameEmpty
        {
            get
            {
                return Language.ResourceManager.GetString("LabelNameEmpty", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 No response from target PLC. 的當地語系化字串。
        /// </summary>
        internal static string MessageNoResponseFromPlc
        {
            get
            {
                return Language.ResourceManager.GetString("MessageNoResponseFromPlc", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 The module on the PLC does not match the module in the project file, process stop, check slot module type error.  Module corresponding to the slot number in the project file [0x{0:X2}]  Module corresponding to the slot number in the PLC [0x{1:X2}] 的當地語系化字串。
        /// </summary>
        internal static string ModuleDoesNotMatch
        {
            get
            {
                return Language.ResourceManager.GetString("ModuleDoesNotMatch", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Module type is consistent, CRC checked 的當地語系化字串。
        /// </summary>
        internal static string ModuleIsConsistent
        {
            get
            {
                return Language.ResourceManager.GetString("ModuleIsConsistent", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Modules type are inconsistent, compare CRC. 的當地語系化字串。
        /// </summary>
        internal static string ModuleIsNotConsistent
        {
            get
            {
                return Language.ResourceManager.GetString("ModuleIsNotConsistent", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 PLC not support storing value in M register, process stop. 的當地語系化字串。
        /// </summary>
        internal static string NoSupportMRegister
        {
            get
            {
                return Language.ResourceManager.GetString("NoSupportMRegister", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 PLC not support tag download, please change device type as 'AS300 No Tag' and download again. 的當地語系化字串。
        /// </summary>
        internal static string NoSupportTag
        {
            get
            {
                return Language.ResourceManager.GetString("NoSupportTag", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Online project and download project are inconsistent, please re-download. 的當地語系化字串。
        /// </summary>
        internal static string OnlineNoMatchReDownload
        {
            get
            {
                return Language.ResourceManager.GetString("OnlineNoMatchReDownload", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Different device configurations, overwrite download configuration? 的當地語系化字串。
        /// </summary>
        internal static string OverwriteConfiguration
        {
            get
            {
                return Language.ResourceManager.GetString("OverwriteConfiguration", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Different module configurations, overwrite download configuration? 的當地語系化字串。
        /// </summary>
        internal static string OverwriteHWConfiguration
        {
            get
            {
                return Language.ResourceManager.GetString("OverwriteHWConfiguration", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Preparing to scan 的當地語系化字串。
        /// </summary>
        internal static string PreparingToScan
        {
            get
            {
                return Language.ResourceManager.GetString("PreparingToScan", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Recover the original RUN status. 的當地語系化字串。
        /// </summary>
        internal static string RecoverRunStatus
        {
            get
            {
                return Language.ResourceManager.GetString("RecoverRunStatus", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Connection module renewal [Bus recognition] now. 的當地語系化字串。
        /// </summary>
        internal static string ResettingDetect
        {
            get
            {
                return Language.ResourceManager.GetString("ResettingDetect", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Scanning 的當地語系化字串。
        /// </summary>
        internal static string Scanning
        {
            get
            {
                return Language.ResourceManager.GetString("Scanning", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 AS300 Simulator error, process stop 的當地語系化字串。
        /// </summary>
        internal static string SimulatorError
        {
            get
            {
                return Language.ResourceManager.GetString("SimulatorError", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Starting scan 的當地語系化字串。
        /// </summary>
        internal static string StartingScan
        {
            get
            {
                return Language.ResourceManager.GetString("StartingScan", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Cannot switch the PLC status to run mode. 的當地語系化字串。
        /// </summary>
        internal static string SwitchCpuStatusToRunFail
        {
            get
            {
                return Language.ResourceManager.GetString("SwitchCpuStatusToRunFail", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Cannot switch the PLC status to stop mode. 的當地語系化字串。
        /// </summary>
        internal static string SwitchCpuStatusToStopFail
        {
            get
            {
                return Language.ResourceManager.GetString("SwitchCpuStatusToStopFail", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Temporary stop the PLC fail. 的當地語系化字串。
        /// </summary>
        internal static string TempStopFailed
        {
            get
            {
                return Language.ResourceManager.GetString("TempStopFailed", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 The PLC is being stopped temporarily, please keep the communicating cable connecting and try it again later. 的當地語系化字串。
        /// </summary>
        internal static string TempStopStatus
        {
            get
            {
                return Language.ResourceManager.GetString("TempStopStatus", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 You failed too many times. 的當地語系化字串。
        /// </summary>
        internal static string TheLimitOfRetryTimes
        {
            get
            {
                return Language.ResourceManager.GetString("TheLimitOfRetryTimes", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 The number of mouthwash exceeds the limit. 的當地語系化字串。
        /// </summary>
        internal static string TheNumberOfMouthwashExceedsTheLimit
        {
            get
            {
                return Language.ResourceManager.GetString("TheNumberOfMouthwashExceedsTheLimit", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Timeout 的當地語系化字串。
        /// </summary>
        internal static string Timeout
        {
            get
            {
                return Language.ResourceManager.GetString("Timeout", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Unknown 的當地語系化字串。
        /// </summary>
        internal static string Unknown
        {
            get
            {
                return Language.ResourceManager.GetString("Unknown", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Waiting for scan now, please wait... 的當地語系化字串。
        /// </summary>
        internal static string WaitingForScan
        {
            get
            {
                return Language.ResourceManager.GetString("WaitingForScan", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Data amount incorrect, process stop. 的當地語系化字串。
        /// </summary>
        internal static string WordCountIncorrect
        {
            get
            {
                return Language.ResourceManager.GetString("WordCountIncorrect", Language.resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Data array length is wrong. 的當地語系化字串。
        /// </summary>
        internal static string DataArrayLengthWrong
        {
            get
            {
                return Language.ResourceManager.GetString("DataArrayLengthWrong", Language.resourceCulture);
            }
        }
    }
}
