/*
 * Wraps one SolradexDevice behind the resource and device-info interfaces. Most properties forward
 * to the device and return empty, zero, Null or null defaults when no device is held. The
 * constructor subscribes to the device's DataChanged and ServoStoped events and re-raises them
 * with this object as sender, and Dispose unsubscribes and drops the device. IsServoOn reads an
 * output-status parameter and tests one bit. IsAlarm builds on it through the inertia-estimation
 * tool, or falls back to the current system error list. The Read methods pull XML or info from the
 * device's description file.
 */
using LanguageType = PelreLin.DranoVel.Product.DescriptionFile.LanguageType;
using PelreLin.DranoVel.Solradex.Device;
using PelreLin.DranoVel.Solradex.Function.Communication;
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Function.SysInformation;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Solradex.Function.Io;

namespace PelreLin.DranoVel.Solradex
{
    /// <summary>
    /// ASD資訊
    /// </summary>
    internal class SolradexResource : NotifyPropertyChangedModel, ISolradexResource, ISolradexDeviceInfo, IDisposable
    {
        /// <summary>
        /// Prefix placed before the caller's type and method name in messages built by
        /// WriteErrorLogMessage.
        /// </summary>
        public const string ERROR_TITLE_NAME = "[SolradexResource]";

        #region Fields

        /// <summary>
        /// SOLRADEX
        /// </summary>
        private SolradexDevice device = null;

        #region Dispose
        /// <summary>
        /// Set once the first Dispose call has run, so later calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        #endregion Dispose

        #endregion Fields

        #region Properties

        /// <summary>
        /// Returns null after Dispose, because Dispose clears the field.
        /// </summary>
        public IDevice Device
        {
            get { return this.device; }
        }

        public virtual string DeviceName
        {
            get { return this.device != null ? this.device.Name : string.Empty; }
            // With no device, the assigned name is silently discarded.
            set
            {
                if (this.device != null)
                {
                    this.device.Name = value;
                }
            }
        }

        public virtual SolradexDeviceTypeCode DeviceTypeCode
        {
            // The Null enum members stand for "no device" here and in DeviceIdCode.
            get { return this.device != null ? this.device.DeviceTypeCode : SolradexDeviceTypeCode.Null; }
        }

        public virtual SolradexDeviceIdCode DeviceIdCode
        {
            get { return this.device != null ? this.device.DeviceIdCode : SolradexDeviceIdCode.Null; }
        }


        public virtual string FirmwareVersion
        {
            // Joins the two numbers with a dot; with no device both are 0, giving "0.0".
            get { return this.MainVersion + "." + this.SubVersion; }
        }

        public virtual long MainVersion
        {
            //Get 從ASD回傳參數項目主版號
            get { return this.device != null ? this.device.MainVersion : 0; }
        }

        public virtual long SubVersion
        {
            //Get 從ASD回傳參數項目次版號
            get { return this.device != null ? this.device.SubVersion : 0; }
        }

        public virtual IDeviceDescription DeviceDescription
        {
            get { return this.device != null ? this.device.DeviceDescription : null; }
        }

        #region Monitor

        /// <summary>
        /// 監控管理清單
        /// </summary>
        public List<string> MonitorManagementList
        {
            // Backed by the base model's GetProperty/SetProperty with an expression naming this
            // property, not by a field declared in this class.
            get { return GetProperty(() => this.MonitorManagementList); }
            set { SetProperty(() => this.MonitorManagementList, value); }
        }
        #endregion Monitor

        /// <summary>
        /// 傳遞ASD的ParameterUnit
        /// </summary>
        public virtual ISolradexParameterSetting ParameterUnit
        {
            get { return this.device != null ? this.device.ParameterSetting : null; }
        }

        public virtual IOscilloscope Oscilloscope
        {
            get { return this.device != null ? this.device.Oscilloscope : null; }
        }

        /// <summary>
        /// SOLRADEX-A2 軟體是否正常連線中
        /// </summary>
        public virtual bool IsASDASoftAlive
        {
            get
            {
                // SupportedASDASoft is false when there is no device, so the short-circuit keeps
                // device.ASDASoft from being reached without a device.
                return this.SupportedASDASoft &&
                       this.device.ASDASoft.IsASDASoftAlive;
            }
        }

        public bool SupportedASDASoft
        {
            // The null-conditional yields a nullable bool, and "is true" turns a missing device
            // into false.
            get { return this.device?.SupportedASDASoft is true; }
        }

        /// <summary>
        /// 通訊功能
        /// </summary>
        public virtual ISolradexCommunication Communication
        {
            get
            {
                // The as-cast gives null when the device's communication object is not an
                // ISolradexCommunication, so callers see that the same way as no device.
                return this.device != null ? this.device.Communication as ISolradexCommunication : null;
            }
        }

        public bool IsOnLine
        {
            get { return this.Device == null ? false : this.Device.IsOnLine; }
        }

        public bool IsOscilloscopeCapturing
        {
            get { return this.device != null && this.device.IsOscilloscopeCapturing; }
        }

        public string DeviceDirectory
        {
            // Empty when either the device or its file object is missing.
            get { return this.device != null && this.device.File != null ? this.device.File.Directory : string.Empty; }
        }
        #endregion Properties

        #region Events

        /// <summary>
        /// Raised for every DataChanged event from the device; the event arguments are not
        /// inspected.
        /// </summary>
        public event EventHandler DeviceNameChanged;
        public event EventHandler ServoStoped;
        #endregion Events

        #region 建構式

        /// <summary>
        /// 建構式
        /// </summary>
        internal SolradexResource(SolradexDevice device)
        {
            this.device = device;
            // The list is created before the null check, so Dispose can clear it even when no
            // device was given.
            this.MonitorManagementList = new List<string>();
            if (this.device != null)
            {
                // These two subscriptions are matched by the removals in Dispose; a handler added
                // here without a matching removal would keep this object referenced by the device.
                this.device.DataChanged += new DeviceEventHandler(Device_DataChanged);
                this.device.ServoStoped += this.Tuning_ServoStoped;
            }
            else
            {
                // The object is still built with a null device. The properties then return their
                // defaults, but methods such as ReadParameterData dereference the device directly
                // and need one.
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "device is null");
            }
        }

        #region Dispose

        /// <summary>
        /// 釋放資源
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!this.disposedValue)
            {
                this.MonitorManagementList.Clear();

                if (this.device != null)
                {
                    // Removing a newly created delegate works because delegate equality compares
                    // target and method, so it matches the handler added in the constructor.
                    this.device.DataChanged -= new DeviceEventHandler(Device_DataChanged);
                    this.device.ServoStoped -= this.Tuning_ServoStoped;
                    this.device = null;
                }

                // Clearing the events drops every outside subscriber, so none is called or kept
                // reachable after disposal.
                DeviceNameChanged = null;
                ServoStoped = null;

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// The disposing flag is not consulted, so the finalizer runs the same cleanup as an
        /// explicit Dispose.
        /// </summary>
        ~SolradexResource()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion Dispose
        #endregion 建構式

        #region Functions
        /// <summary>
        /// 目前是否為Servo On
        /// Alarm時不可執行
        /// </summary>
        /// <returns></returns>
        public bool IsServoOn(out bool isCommunicationFail)
        {            //讀取ASD輸出狀態
            // Starts false and is set true only when the connection or the parameter table is
            // unavailable.
            isCommunicationFail = false;
            // When the connection is open and the parameter table exists, this never reports a
            // communication failure, even if the read value is unusable.
            if (this.Communication != null && this.Communication.IsConnected && this.ParameterUnit != null)
            {
                IParameterItem parameter = this.ParameterUnit.GetParameter(0, 0x2E/*IOStateMonitor_Output*/);
                //暫時沿用舊版作法
                //因為輸出狀態監控的內容會綁IOMonitorLanguage後有可能名稱會變，因此暫時改為由讀值bit來控制

                this.ParameterUnit.GetValue(ref parameter, false);
                // Bit 1 (mask 0x0002) decides the result: a value of 0x0003 masks to 0x0002,
                // meaning on, while 0x0001 masks to 0, meaning off.
                SolradexParameter servoParameter = parameter as SolradexParameter;
                // A value that is not an SolradexParameter is reported as servo off, not as a
                // communication failure.
                if (servoParameter != null && (servoParameter.Value & 0x0002) != 0)
                {
                    //Servo在On狀態
                    return true;
                }
                // Servo在Off狀態
                return false;
            }
            isCommunicationFail = true;
            return false;
        }

        /// <summary>
        /// 是否Alarm中
        /// </summary>
        /// <returns></returns>
        public bool IsAlarm(out bool isCommunicationFail)
        {
            isCommunicationFail = false;
            // This branch requires the inertia-estimation tool; without it, the second branch
            // checks the system error list instead.
            if (this.Communication != null && this.Communication.IsConnected && this.Device != null && this.device.Tuning != null && this.device.Tuning.SolradexInertiaEstimation != null)
            {
                //暫時沿用舊版作法
                //舊版在執行慣性鑑別時會去檢查ASD是否Alarm中，如果有則會警告
                bool isServoOn = this.IsServoOn(out isCommunicationFail);
                // A failed servo read ends the check with false, while isCommunicationFail stays
                // true so callers can tell this case from "no alarm".
                if (isCommunicationFail)
                {
                    return false;
                }

                // The wait happens only while the oscilloscope is running, adding 300 ms to this
                // call.
                if (this.Oscilloscope != null && !this.Oscilloscope.IsStop)
                {
                    //示波器捕捉中時，先等待300毫秒再詢問狀態
                    Thread.Sleep(300);
                }
                // Both the result and the failure flag from CheckAlarm are returned as they are.
                return this.device.Tuning.SolradexInertiaEstimation.CheckAlarm(isServoOn, out isCommunicationFail);
            }
            else if (this.Communication != null && this.Communication.IsConnected && this.Device != null && this.device.SystemInfoManager != null)
            {

                if (this.Oscilloscope != null)
                {
                    if (!this.Oscilloscope.IsStop)
                    {
                        //示波器捕捉中時，先等待300毫秒再詢問狀態
                        Thread.Sleep(300);
                    }
                }
  
                // Refreshes the current-error data first, so the list reflects the device now; any
                // entry at all counts as an alarm.
                this.device.SystemInfoManager.RefreshData(SystemErrorInfoDataContext.CurrentError);
                return this.device.SystemInfoManager.CurrentErrorList.Length > 0;
            }

            // Unlike IsServoOn, a missing connection here returns false with isCommunicationFail
            // left false.
            return false;
        }

        /// <summary>
        /// Needs a device, since it is dereferenced without a null check; the same holds for the
        /// Read and Parser methods below.
        /// </summary>
        public virtual void AppendDeviceInforXML(XElement source)
        {
            this.device.AppendDeviceInforXML(source);
        }

        /// <summary>
        /// 讀取參數設定內容
        /// </summary>
        public virtual XElement ReadParameterData()
        {
            // Only this reader follows the current UI culture; the other Read methods always
            // request ZH_TW.
            LanguageType lg = TypeHelper.ToLanguage(UIFrameworkManager.LanguageManager.CurrentCulture.ToString());
            return (this.device.DDF).ReadParameterData(lg);
        }

        /// <summary>
        /// 讀取通訊設定內容
        /// </summary>
        public virtual XElement ReadCommunicationData()
        {
            return (this.device.DDF).ReadCommunicationData(LanguageType.ZH_TW);
        }

        public CommunicationInfo ReadCommunicationInfo()
        {
            return (this.device.DDF).ReadCommunicationInfo(LanguageType.ZH_TW);
        }

        /// <summary>
        /// 讀取示波器設定內容
        /// </summary>
        public virtual XElement ReadOscilloscopeData()
        {
            return (this.device.DDF).ReadOscilloscopeData(LanguageType.ZH_TW);
        }

        /// <summary>
        /// 讀取監控設定內容
        /// </summary>
        public virtual XElement ReadMonitorData()
        {
            return (this.device.DDF).ReadMonitorData(LanguageType.ZH_TW);
        }

        /// <summary>
        /// The device fills the out value; this method only forwards the call.
        /// </summary>
        public void ParserDeviceInforXML(XElement source, out object deviceInfor)
        {
            this.device.ParserDeviceInforXML(source, out deviceInfor);
        }

        /// <summary>
        /// 寫入錯誤記錄
        /// </summary>
        public void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            // Frame 1 is the direct caller, so the message names the calling method. Example from
            // the constructor: "[SolradexResource]SolradexResource/.ctor device is null".
            MethodBase caller = new StackTrace().GetFrame(1).GetMethod();
            string message = ownTitle + caller.ReflectedType.Name + "/" + caller.Name + " " + otherMessage;
            // With an exception, the log entry carries it as well; when needWriteToLogFile is
            // false, nothing is written in either case.
            if (ex == null)
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(message);
                }
            }
            else
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(message, ex);
                }
            }
        }

        #endregion Functions

        #region Events

        private void Device_DataChanged(object Device, DeviceEventArgs args)
        {
            DeviceNameChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Tuning_ServoStoped(object sender,EventArgs e)
        {
            // Re-raised with this resource as sender, so subscribers never see the device object.
            ServoStoped?.Invoke(this, EventArgs.Empty);
        }

        #endregion Events
    }
}
