/*
 * Collects a controller's system information and passes it to a subscriber as three labelled
 * groups: CPU details, scan times and user program data. GetPLCInfo builds fresh localized labels
 * and publishes an empty table at once. When connected, it also subscribes to the
 * controller-information result and requests it. OnFinishGetControllerInformation unsubscribes on
 * the first result, so each request is answered once, and publishes the parsed table. After
 * Dispose clears the labels, later results are ignored.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Plc.Function.SystemErrInfo
{
    public class PlcSystemInfo : IDisposable
    {
        private IPlcResource deviceResource;

        private DeviceInfomation PLCSysData { get; set; }

        private PlcGroupItem plcGroupItem;
        /// <summary>
        /// Receives a flag, the three group headers and one dictionary per group in the same order;
        /// false marks the placeholder sent before a result or without a connection.
        /// </summary>
        public Action<bool, List<string>, List<Dictionary<string, string>>> plcSystemData;
        private List<string> headerList;
        private bool disposedValue;

        internal bool IsConnect { get; set; }

        public PlcSystemInfo(IPlcResource deviceResource)
        {
            this.deviceResource = deviceResource;
        }

        /// <summary>
        /// Ignores results while no labels exist, that is, before GetPLCInfo or after Dispose.
        /// Otherwise it removes itself from the event, so each later GetPLCInfo must subscribe
        /// again. It then publishes a blank table for Unknown and a filled one for Success. Failure
        /// publishes nothing, and the earlier placeholder stays.
        /// </summary>
        public void OnFinishGetControllerInformation(DeviceInfomation plcSysData, string responseMessage, ResultStatus status)
        {
            if (plcGroupItem != null)
            {
                deviceResource.Communication.ProcessManager.OnFinishGetControllerInformation -= new System.Action<DeviceInfomation, string, ResultStatus>(OnFinishGetControllerInformation);

                PLCSysData = plcSysData;

                switch (status)
                {
                    case ResultStatus.Unknown:
                        {
                            plcSystemData(true, headerList, ParsePlcSysData(null));
                        }
                        break;
                    case ResultStatus.Success:
                        {
                            plcSystemData(true, headerList, ParsePlcSysData(plcSysData));
                        }
                        break;
                    case ResultStatus.Failure:
                        {
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A new PlcGroupItem is created on each call, so the labels follow the current language.
        /// </summary>
        public void GetPLCInfo(bool isConnect)
        {
            plcGroupItem = new PlcGroupItem();

            headerList = new List<string>();
            headerList.Add(plcGroupItem.CPU);
            headerList.Add(plcGroupItem.SCAN_TIME);
            headerList.Add(plcGroupItem.PROGRAM);

            // The placeholder table goes out first in both branches; in the disconnected branch
            // the same blank table is then sent a second time.
            InvokeHelper.Invoke((obj) =>
            {
                plcSystemData(false, headerList, ParsePlcSysData(null));
                if (isConnect)
                {
                    IsConnect = true;
                    // Subscribing before the request puts the handler in place before the result
                    // can be raised.
                    deviceResource.Communication.ProcessManager.OnFinishGetControllerInformation += new System.Action<DeviceInfomation, string, ResultStatus>(OnFinishGetControllerInformation);
                    deviceResource.Communication.ProcessManager.ExeControllerInformation();
                }
                else
                {
                    IsConnect = false;
                    plcSystemData(false, headerList, ParsePlcSysData(null));
                }
            }, null);
        }

        /// <summary>
        /// Builds the CPU, scan-time and program dictionaries in header order. Keys are translated
        /// labels, so two labels with identical text would make Add throw. A null result yields the
        /// same keys with empty values.
        /// </summary>
        private List<Dictionary<string, string>> ParsePlcSysData(DeviceInfomation plcSysData)
        {
            List<Dictionary<string, string>> returnValue = new List<Dictionary<string, string>>();
            Dictionary<string, string> dicCPU = new Dictionary<string, string>();
            Dictionary<string, string> dicTime = new Dictionary<string, string>();
            Dictionary<string, string> dicProg = new Dictionary<string, string>();

            if (plcSysData == null)
            {
                dicCPU.Add(plcGroupItem.TYPE, string.Empty);
                dicCPU.Add(plcGroupItem.LABEL, string.Empty);
                dicCPU.Add(plcGroupItem.VERSION, string.Empty);
                dicCPU.Add(plcGroupItem.STATION_ADDRESS, string.Empty);
                dicCPU.Add(plcGroupItem.MAC, string.Empty);
                dicCPU.Add(plcGroupItem.PRODUCT_SERIAL_NUMBER, string.Empty);
                returnValue.Add(dicCPU);

                dicTime.Add(plcGroupItem.CURRENT, string.Empty);
                dicTime.Add(plcGroupItem.MINIMUN, string.Empty);
                dicTime.Add(plcGroupItem.MAXIMUM, string.Empty);
                returnValue.Add(dicTime);

                dicProg.Add(plcGroupItem.CAPACITY, string.Empty);
                dicProg.Add(plcGroupItem.LOCK, string.Empty);
                returnValue.Add(dicProg);
            }
            else
            {
                dicCPU.Add(plcGroupItem.TYPE, plcSysData.MachineNameStr);

                // NUL characters are removed from the label before display.
                dicCPU.Add(plcGroupItem.LABEL, plcSysData.PLCLabel.Replace("\0", string.Empty));
                dicCPU.Add(plcGroupItem.VERSION, plcSysData.CPUVersion);
                dicCPU.Add(plcGroupItem.STATION_ADDRESS, plcSysData.StationID.ToString());
                dicCPU.Add(plcGroupItem.MAC, plcSysData.MacAddress);

                // The serial number comes from the device resource rather than from the controller
                // result.
                dicCPU.Add(plcGroupItem.PRODUCT_SERIAL_NUMBER, deviceResource.Device.ProductSerialNumber);
                returnValue.Add(dicCPU);

                dicTime.Add(plcGroupItem.CURRENT, plcSysData.AvgScanTime);
                dicTime.Add(plcGroupItem.MINIMUN, plcSysData.MinScanTime);
                dicTime.Add(plcGroupItem.MAXIMUM, plcSysData.MaxScanTime);
                returnValue.Add(dicTime);

                // Capacity is MaxExeStep times 1024 minus 32, so 16 gives 16 × 1024 − 32 = 16352,
                // shown as "16352 Steps". The product is computed as int, so it does not wrap at
                // the Int16 range.
                dicProg.Add(plcGroupItem.CAPACITY, ((Convert.ToInt16(plcSysData.MaxExeStep) * 1024) - 32).ToString() + " Steps");
                dicProg.Add(plcGroupItem.LOCK, transformToStatus(plcSysData.PasswdLock));
                returnValue.Add(dicProg);
            }

            return returnValue;
        }

        /// <summary>
        /// Maps the lock byte: 0 is unlocked, 1 is write-protected and 16 is read- and
        /// write-protected; any other value shows the untranslated text Unknown.
        /// </summary>
        private string transformToStatus(byte passwordLock)
        {
            string returnValue = string.Empty;

            if (passwordLock == 0)
            {
                returnValue = plcGroupItem.UNLOCK;
            }
            else if (passwordLock == 1)
            {
                returnValue = plcGroupItem.WRITE_PROTECT;
            }
            else if (passwordLock == 16)
            {
                returnValue = plcGroupItem.READWRITE_PROTECT;
            }
            else
            {
                returnValue = plcGroupItem.UNKNOWN;
            }

            return returnValue;
        }

        /// <summary>
        /// Drops the stored result and labels; clearing plcGroupItem makes
        /// OnFinishGetControllerInformation ignore any later result.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                PLCSysData = null;
                plcGroupItem = null;
                disposedValue = true;
            }
        }

        ~PlcSystemInfo()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }

    /// <summary>
    /// Holds the display labels. Each one is fetched from the language manager when an instance is
    /// created, so a new instance uses the language in effect at that moment. UNKNOWN is the only
    /// fixed English text.
    /// </summary>
    public class PlcGroupItem
    {
        #region PLC system curCPU type
        internal string CPU = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_CPU");
        internal string SCAN_TIME = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_SCAN_TIME");
        internal string PROGRAM = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_PROGRAM");
        internal string TYPE = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_PLC_TYPE");
        internal string LABEL = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_LABEL");
        internal string VERSION = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_VERSION");
        internal string STATION_ADDRESS = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_STATION_ADDRESS");
        internal string MAC = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_MAC");
        internal string PRODUCT_SERIAL_NUMBER = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_SerialNumber");
        #endregion

        #region System Time
        internal string CURRENT = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_CURRENT");
        internal string MINIMUN = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_MIN");
        internal string MAXIMUM = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_MAX");

        #endregion

        #region System User Program
        internal string CAPACITY = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_CAPACITY");
        internal string LOCK = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_LOCKED");
        #endregion

        #region status defined
        internal string UNLOCK = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_UNLOCK");
        internal string WRITE_PROTECT = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_WRITE_PROTECT");
        internal string READWRITE_PROTECT = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_READ_WRITE_PROTECT");
        internal string UNKNOWN = "Unknown";
        #endregion
    }
}
