/*
 * Holds the results of the checks made before a PLC goes online and turns the failed ones into
 * CheckItem rows for display. The flags are public and are set from outside. IsCheckItemAllPass
 * combines only the top-level flags, while UpdateErrorMessageList also reads the detail flags to
 * decide which rows to add.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Serialization;
using PelreLin.DranoVel.Plc.Function.EtherCAT;

namespace PelreLin.DranoVel.Plc.Function.Online
{
    public class PlcOnlineChecker : UIFramework.Mvvm.NotifyPropertyChangedModel, IDisposable
    {
        /// <summary>
        /// The view model uses None to mean that nothing is chosen yet, and it blocks confirmation
        /// while this value is selected.
        /// </summary>
        public enum ONLINE_CHECK_ACTION_RESULT
        {
            GoOnLine,
            Upload,
            AutoCompileAndDownload,
            None
        }
        public ONLINE_CHECK_ACTION_RESULT SelectAction
        {
            get { return GetProperty(() => SelectAction); }
            set { SetProperty(() => SelectAction, value); }
        }

        /// <summary>
        /// The not-compiled and inconsistent-data flags add rows only while the online check flag
        /// is false. The arrangement and label flags add rows only while the hardware check flag is
        /// false. None of these four feeds IsCheckItemAllPass.
        /// </summary>
        public bool deviceIsNotCompile_Programing = false;
        public bool deviceIsInconsistentProgramData_Programing = false;
        public bool deviceIsOnlineCheckPass_Programing = false;
        public bool deviceIsDataExchangeCheckPass = false;
        public bool deviceIsHWCheckPass = false;
        public bool deviceIsHWArrangementSame = false;
        public bool deviceIsHWLabelNameSame = false;
        /// <summary>
        /// The EtherCAT flag and the two synchronisation properties start as true, so they count as
        /// passing unless set to false.
        /// </summary>
        public bool deviceIsEtherCATSame = true;
        public bool IsAxisDataSynchronized { get; set; } = true;
        public bool IsECamDataSynchronized { get; set; } = true;

        private bool disposedValue;

        public List<CheckItem> CheckItemList { get; private set; }

        public PlcOnlineChecker()
        {
            initResultFlag();
            CheckItemList = new List<CheckItem>();
        }

        /// <summary>
        /// Resets every flag except the two synchronisation properties, which keep their current
        /// values.
        /// </summary>
        private void initResultFlag()
        {
            deviceIsNotCompile_Programing = false;
            deviceIsInconsistentProgramData_Programing = false;
            deviceIsOnlineCheckPass_Programing = false;
            deviceIsDataExchangeCheckPass = false;
            deviceIsHWCheckPass = false;
            deviceIsHWArrangementSame = false;
            deviceIsHWLabelNameSame = false;
            deviceIsEtherCATSame = true;
        }

        /// <summary>
        /// Any single false value blocks the result: with every flag true except
        /// IsECamDataSynchronized, the method returns false.
        /// </summary>
        public bool IsCheckItemAllPass()
        {
            return deviceIsOnlineCheckPass_Programing &&
                    deviceIsDataExchangeCheckPass &&
                    deviceIsHWCheckPass &&
                    deviceIsEtherCATSame && IsAxisDataSynchronized && IsECamDataSynchronized;
        }

        public void UpdateErrorMessageList(List<(string, string)> errorMessages)
        {
            // Replaces the list with a new instance on each call, so a reference to the previous
            // list taken elsewhere keeps its old rows.
            CheckItemList = new List<CheckItem>();

            if (!deviceIsOnlineCheckPass_Programing)
            {
                if (deviceIsNotCompile_Programing)
                {
                    CheckItem checkItem = new CheckItem();
                    checkItem.FunctionName = UIFrameworkManager.LanguageManager.GetString("PRG_Programming");
                    checkItem.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_DEVICE_NOT_COMPILED");
                    CheckItemList.Add(checkItem);
                }
                if (deviceIsInconsistentProgramData_Programing)
                {
                    CheckItem checkItem = new CheckItem();
                    checkItem.FunctionName = UIFrameworkManager.LanguageManager.GetString("PRG_Programming");
                    checkItem.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_INCONSISTENT_COMPARE");
                    CheckItemList.Add(checkItem);
                }
            }
            if (!deviceIsDataExchangeCheckPass)
            {
                CheckItem checkItem = new CheckItem();
                checkItem.FunctionName = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                checkItem.ErrorMessage =
                    UIFrameworkManager.LanguageManager.GetString("BOP_INCONSISTENT_COMPARE");
                CheckItemList.Add(checkItem);
            }
            if (!deviceIsHWCheckPass)
            {
                if (!deviceIsHWArrangementSame)
                {
                    CheckItem checkItem = new CheckItem();
                    checkItem.FunctionName = UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig");
                    checkItem.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_INCONSISTENT_COMPARE");
                    CheckItemList.Add(checkItem);
                }
                if (!deviceIsHWLabelNameSame)
                {
                    CheckItem checkItem = new CheckItem();
                    checkItem.FunctionName = UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING");
                    // The message is the device-name string and the inconsistent-compare string
                    // joined with a hyphen.
                    checkItem.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("HWC_DEVICENAME") + "-" + UIFrameworkManager.LanguageManager.GetString("BOP_INCONSISTENT_COMPARE");
                    CheckItemList.Add(checkItem);
                }
            }
            if (!deviceIsEtherCATSame)
            {
                CheckItem checkItem = new CheckItem();
                checkItem.FunctionName = UIFrameworkManager.LanguageManager.GetString(PlcEtherCAT.NODE_NAME);
                checkItem.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_INCONSISTENT_COMPARE");
                CheckItemList.Add(checkItem);
            }
            if (!IsAxisDataSynchronized)
            {
                CheckItemList.Add(new CheckItem()
                {
                    FunctionName = Localization.Resources.Language.MOT_Axis_Unit_Conversion,
                    ErrorMessage = Localization.Resources.Language.COM_Not_Synchornized,
                });
            }

            if (!IsECamDataSynchronized)
            {
                CheckItemList.Add(new CheckItem()
                {
                    FunctionName = Localization.Resources.Language.MOT_ECAM,
                    ErrorMessage = Localization.Resources.Language.COM_Not_Synchornized,
                });
            }

            // Each (name, message) pair overwrites the message of only the first row whose
            // FunctionName matches; pairs that match no row are ignored. If both programming rows
            // are present, a pair naming that function changes only the not-compiled row.
            if (null != errorMessages)
            {
                foreach (var item in errorMessages)
                {
                    var update = CheckItemList.FirstOrDefault(x => x.FunctionName == item.Item1);
                    if (null != update)
                    {
                        update.ErrorMessage = item.Item2;
                    }
                }
            }
        }
        /// <summary>
        /// This only records that disposal has happened; nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(disposing: true);
        }
       
    }
}
