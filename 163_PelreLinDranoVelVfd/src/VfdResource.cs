/*
 * Wraps a VfdDevice and exposes its name, series, firmware, communication, keypad, parameter and
 * DDF data, mostly returning empty defaults when the device reference is null. It listens to the
 * device's DataChanged messages and turns them into property-change notifications and the
 * DeviceNameChanged event. When FunctionExecutionStatus.IsAvailble is set, which the constructor
 * does only for the VP3000 series, those messages also update the shared execution-status flags.
 * InitailFunctionExecutionStatus must be called after construction so that system info, PLC info
 * and parameter transfer states feed those flags too. Dispose removes these handlers before
 * dropping the device reference.
 */
namespace PelreLin.DranoVel.Vfd
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Product.Function.Communication;
    using PelreLin.DranoVel.Product.DDF;
    using PelreLin.DranoVel.Product.DDF.Parser;
    using PelreLin.DranoVel.Product.Device;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using PelreLin.DranoVel.Product.Function;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using PelreLin.DranoVel.Vfd.Device;
    using PelreLin.DranoVel.Vfd.Product;
    using PelreLin.DranoVel.Vfd.Function.SystemErrInfo;
    using LanguageType = PelreLin.DranoVel.Product.DescriptionFile.LanguageType;
    using VfdCommunicationInterface = PelreLin.DranoVel.Vfd.Function.Communication.IVfdCommunication;
    using VfdKeypadInterface = PelreLin.DranoVel.Vfd.Function.Keypad.IVfdKeypad;
    using VfdParameterInterface = PelreLin.DranoVel.Vfd.Function.Parameter.IVfdParameterSetting;

    /// <summary>
    /// VFD resource.
    /// </summary>
    internal class VfdResource : NotifyPropertyChangedModel, IVfdResource
    {
        #region 事件宣告
        /// <summary>
        /// 裝置名稱改變事件.
        /// </summary>
        public event EventHandler DeviceNameChanged;
        #endregion 事件宣告

        #region 私有成員宣告
        /// <summary>
        /// VFD裝置.
        /// </summary>
        private VfdDevice device;

        /// <summary>
        /// To detect redundant calls.
        /// </summary>
        private bool disposedValue;
        #endregion 私有成員宣告

        #region 屬性
        /// <summary>
        /// Gets 裝置.
        /// </summary>
        public PelreLin.DranoVel.Product.Device.IDevice Device
        {
            get
            {
                // Returns the same device as IDevice; this is null after Dispose.
                return this.device;
            }
        }

        /// <summary>
        /// 裝置名稱.
        /// </summary>
        public virtual string DeviceName
        {
            get
            {
                // Falls back to an empty string without a device. Setting the name while the
                // device is null does nothing.
                if (this.device != null)
                {
                    return this.device.Name;
                }

                return string.Empty;
            }

            set
            {
                if (this.device != null)
                {
                    this.device.Name = value;
                }
            }
        }

        /// <summary>
        /// 系列號碼.
        /// </summary>
        public virtual VfdSeriesIdCode SeriesIdCode
        {
            get
            {
                // The constructor depends on this getter to decide whether function-status
                // tracking is enabled; NULL is returned when there is no device.
                if (this.device != null)
                {
                    return this.device.DeviceSeriesIdCode;
                }

                return VfdSeriesIdCode.NULL;
            }
        }

        /// <summary>
        /// 是否為C2000 Plus.
        /// </summary>
        public bool IsC2000Plus
        {
            get
            {
                // Call this only while the device is set; this getter reads it directly.
                return this.device.IsC2000Plus;
            }
        }

        /// <summary>
        /// 韌體版號.
        /// </summary>
        public virtual string FirmwareVersionText
        {
            get
            {
                if (this.device != null)
                {
                    return this.device.FirmwareVersionText;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 實際裝置.
        /// </summary>
        public virtual IDeviceDescription DeviceDescription
        {
            get
            {
                if (this.device != null)
                {
                    return this.device.DeviceDescription;
                }

                return null;
            }
        }

        /// <summary>
        /// 專業編輯模式目錄.
        /// </summary>
        public string ProjectDirectory
        {
            get
            {
                // The test is on ParameterBackupRestore, but the value comes from the
                // ProjectDirectory delegate. The result is an empty string when either object is
                // missing, and null when the delegate itself is null.
                if (this.device != null && this.device.ParameterBackupRestore != null)
                {
                    return this.device.ProjectDirectory?.Invoke();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 是否含有Plc功能.
        /// </summary>
        public bool HasPlcFunction
        {
            get
            {
                // False when no device is attached.
                return (this.device != null) && this.device.HasPlcFunction;
            }
        }

        /// <summary>
        /// 是否需要共享77組參數.
        /// </summary>
        public bool DoSyncCommunicationSettingParameter
        {
            get
            {
                return (this.device != null) && this.device.DoSyncCommunicationSettingParameter;
            }
        }

        /// <summary>
        /// 是否能在硬體組態中執行模組設定.
        /// </summary>
        public bool CanDoModuleSettingInHWConfig
        {
            get
            {
                // Like IsC2000Plus, this needs a live device.
                return this.device.CanDoModuleSettingInHWConfig;
            }
        }
        /// <summary>
        /// 裝置是否連線中.
        /// </summary>
        public bool IsOnLine
        {
            get
            {
                // Goes through the Device property, so a null device yields false.
                return this.Device?.IsOnLine ?? false;
            }
        }

        /// <summary>
        /// Gets or sets 監控下指令列表.
        /// </summary>
        public List<string> MonitorManagementList
        {
            get
            {
                // The list is kept in the base model's property store, keyed by this property
                // expression, not in a field of this class.
                return this.GetProperty(() => this.MonitorManagementList);
            }

            set
            {
                this.SetProperty(() => this.MonitorManagementList, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether 擷取中.
        /// </summary>
        public bool IsOscilloscopeCapturing
        {
            get
            {
                // Only the device is null-tested; the device's Oscilloscope object is read as is.
                return this.device != null ? this.device.Oscilloscope.IsCapturing : false;
            }
        }

        /// <summary>
        /// Gets 功能執行狀態.
        /// </summary>
        public VfdFunctionExecutionStatus FunctionExecutionStatus { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Plc裝置是否連線中.
        /// </summary>
        public bool IsPlcOnLine
        {
            get
            {
                return (this.device != null) && this.device.PlcIsOnline;
            }
        }

        /// <summary>
        /// Gets 通訊物件.
        /// </summary>
        public virtual VfdCommunicationInterface Communication
        {
            get
            {
                if (this.device != null)
                {
                    // The as cast yields null when the device's communication object does not
                    // implement the VFD interface.
                    return this.device.Communication as VfdCommunicationInterface;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets 虛擬鍵盤物件.
        /// </summary>
        public VfdKeypadInterface VirtualKeyPad
        {
            get
            {
                if (this.device != null)
                {
                    return this.device.VirtualKeyPad;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets 參數物件.
        /// </summary>
        public virtual VfdParameterInterface ParameterUnit
        {
            get
            {
                if (this.device != null)
                {
                    return this.device.ParameterSetting;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets 裝置檔案路徑.
        /// </summary>
        public virtual string DeviceDirectory
        {
            get
            {
                // Empty when either the device or its file object is missing.
                if (this.device != null && this.device.File != null)
                {
                    return this.device.File.Directory;
                }

                return string.Empty;
            }
        }

        #endregion 屬性

        #region 建構式

        /// <summary>
        /// Initializes a new instance of the <see cref="VfdResource" /> class.
        /// </summary>
        /// <param name="device">VFD裝置.</param>
        public VfdResource(VfdDevice device)
        {
            this.device = device;
            // The device must be non-null here, because it is subscribed to at once without a
            // test.
            this.device.DataChanged += this.Device_DataChanged;
            // The list and status object are created before the series check below, so that check
            // and Dispose's Clear always find them.
            this.MonitorManagementList = new List<string>();
            this.FunctionExecutionStatus = new VfdFunctionExecutionStatus();

            // 只有VP3000需要判斷介面是否執行中功能(示波器.參數上傳/下載...)
            if (this.SeriesIdCode == VfdSeriesIdCode.VP3000)
            {
                // This flag gates every status update in Device_DataChanged and the subscriptions
                // in InitailFunctionExecutionStatus.
                this.FunctionExecutionStatus.IsAvailble = true;
            }
        }
        #endregion 建構式

        #region 解構

        /// <summary>
        /// Finalizes an instance of the <see cref="VfdResource" /> class.
        /// </summary>
        ~VfdResource()
        {
            // The finalizer runs the same cleanup path as Dispose(true), since Dispose(bool) does
            // not look at disposing.
            this.Dispose(false);
        }

        #endregion 解構

        #region 公開方法

        /// <summary>
        /// Check 該設備是否在運轉中
        /// 該功能以前沒有,只能透過快取取監控指令來判斷是否運轉中,所以自己有獨立進來.
        /// </summary>
        /// <param name="isRunning">是否運轉中.</param>
        /// <returns>是否執行成功.</returns>
        public bool CheckRunStatus(out bool isRunning)
        {
            var result = false;
            isRunning = false;

            // IsNotSupportedQip picks the route. True reads the keypad's monitoring status; false
            // reads the device status through the communication object.
            if (this.Communication.IsNotSupportedQip)
            {
                Vfd.Function.Keypad.MonitoringStatus monitoringStatus;
                TalmetorModbusExceptionType exceptionCode;
                result = this.VirtualKeyPad.GetMonitoringStatus(out monitoringStatus, out exceptionCode);
                // isRunning becomes true only when the read succeeded and the drive state is Run.
                if (result)
                {
                    isRunning = monitoringStatus.DriveState == Vfd.Function.Keypad.DriveStatus.Run;
                }
            }
            else
            {
                // deviceStatus starts as STOP, so with no connection the result is false and
                // isRunning is false.
                DeviceStatus deviceStatus = DeviceStatus.STOP;
                bool faultAlarmSign;
                bool faultAlarmBlink = false;

                if (this.Communication != null && this.Communication.IsConnected)
                {
                    long lastRequestTime;
                    long lastResponeTime;
                    result = this.Communication.ReadDeviceStatus(out deviceStatus, out faultAlarmSign,
                        out faultAlarmBlink, out lastRequestTime, out lastResponeTime);
                }

                // isRunning is set even when ReadDeviceStatus returned false, taking whatever
                // status that call left in the out value.
                isRunning = deviceStatus == DeviceStatus.RUN;
            }

            return result;
        }

        /// <summary>
        /// 初始化功能執行狀態.
        /// 因部分維持功能只有VP3000需要判斷,所以才獨立初始化.
        /// </summary>
        public void InitailFunctionExecutionStatus()
        {
            // Does nothing unless IsAvailble was set in the constructor. Each call adds another
            // set of handlers.
            if (this.FunctionExecutionStatus.IsAvailble)
            {
                this.device.SystemInfoManager.PropertyChanged += this.SystemInfoManager_PropertyChanged;
                this.device.PlcSystemInfoManager.PropertyChanged += this.PlcSystemInfoManager_PropertyChanged;
                (this.ParameterUnit as Vfd.Function.Parameter.VfdParameterSettingBase).PropertyChanged += this.ParameterSetting_PropertyChanged;
            }
        }
        #endregion 公開方法

        #region 私有方法

        /// <summary>
        /// 資訊管理物件狀態改變事件
        /// 若為VFD資訊更新中
        /// 則Set 功能執行狀態.
        /// </summary>
        /// <param name="sender">發起物件.</param>
        /// <param name="e">參數.</param>
        private void SystemInfoManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsRefreshing changes matter; the value is read back from the device, not from
            // the event arguments.
            if (e.PropertyName == nameof(VfdSystemInfoManager.IsRefreshing))
            {
                this.FunctionExecutionStatus.SetFunctionExecutionStatus(FuncExe.DeviceInfoUpdating, device.SystemInfoManager.IsRefreshing);
            }
        }

        /// <summary>
        /// Plc資訊管理物件狀態改變事件
        /// 若為Plc資訊更新中
        /// 則Set 功能執行狀態.
        /// </summary>
        /// <param name="sender">發起物件.</param>
        /// <param name="e">參數.</param>
        private void PlcSystemInfoManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The PLC manager's change is matched against the same IsRefreshing property name, and
            // its value is recorded under BuiltInPlcInfoUpdating.
            if (e.PropertyName == nameof(VfdSystemInfoManager.IsRefreshing))
            {
                this.FunctionExecutionStatus.SetFunctionExecutionStatus(FuncExe.BuiltInPlcInfoUpdating, device.PlcSystemInfoManager.IsRefreshing);
            }
        }

        /// <summary>
        /// 參數物件屬性改變事件
        /// 若為參數上傳/下載/監視狀態改變
        /// 則Set 功能執行狀態.
        /// </summary>
        /// <param name="sender">發起物件.</param>
        /// <param name="e">參數.</param>
        private void ParameterSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events from a sender that is not a VfdParameterSettingBase are ignored.
            var parameterSetting = sender as Vfd.Function.Parameter.VfdParameterSettingBase;
            if (parameterSetting != null)
            {
                // Only the upload, download and monitoring property names update the status; other
                // names fall through with no effect.
                if (e.PropertyName == nameof(Vfd.Function.Parameter.VfdParameterSettingBase.IsParamterUploading))
                {
                    this.FunctionExecutionStatus.SetFunctionExecutionStatus(FuncExe.ParamterUploading, parameterSetting.IsParamterUploading);
                }
                else if (e.PropertyName == nameof(Vfd.Function.Parameter.VfdParameterSettingBase.IsParamterDownloading))
                {
                    this.FunctionExecutionStatus.SetFunctionExecutionStatus(FuncExe.ParamterDownloading, parameterSetting.IsParamterDownloading);
                }
                else if (e.PropertyName == nameof(Vfd.Function.Parameter.VfdParameterSettingBase.IsParamterMonitoring))
                {
                    this.FunctionExecutionStatus.SetFunctionExecutionStatus(FuncExe.ParamterMonitoring, parameterSetting.IsParamterMonitoring);
                }
            }
        }
        #endregion 私有方法

        #region 公開方法

        /// <summary>
        /// 依預設條件參數設定寫至VFD裝置資料表.
        /// </summary>
        /// <param name="source">條件參數設定xml元素.</param>
        public virtual void AppendDeviceInforXML(XElement source)
        {
            // Forwards to the device with the second argument fixed to false.
            this.device.AppendDeviceInforXML(source, false);
        }

        /// <summary>
        /// Read parameter data.
        /// </summary>
        /// <returns>XmlRoot.</returns>
        public virtual XElement ReadParameterData()
        {
            // Parameter data follows the current UI culture, while the other DDF reads below
            // always ask for EN_US.
            LanguageType language = TypeHelper.ToLanguage(UIFrameworkManager.LanguageManager.CurrentCulture.ToString());
            return this.device.DDF.ReadParameterData(language);
        }

        /// <summary>
        /// Read communication data.
        /// </summary>
        /// <returns>XmlRoot.</returns>
        public virtual XElement ReadCommunicationData()
        {
            return this.device.DDF.ReadCommunicationData(LanguageType.EN_US);
        }

        /// <summary>
        /// Read communication data.
        /// </summary>
        /// <returns>XmlRoot.</returns>
        public PelreLin.DranoVel.Product.DDF.Parser.CommunicationInfo  ReadCommunicationInfo()
        {
            return this.device.DDF.ReadCommunicationInfo(LanguageType.EN_US);
        }

        /// <summary>
        /// Read oscilloscope data.
        /// </summary>
        /// <returns>XmlRoot.</returns>
        public virtual XElement ReadOscilloscopeData()
        {
            return this.device.DDF.ReadOscilloscopeData(LanguageType.EN_US);
        }

        /// <summary>
        /// 取得DDF物件.
        /// </summary>
        /// <returns>DDF物件.</returns>
        public virtual VfdDdf GetDDF()
        {
            return this.device.DDF;
        }
        #endregion 公開方法


        /// <summary>
        /// 由本裝置到另外一台裝置之間.
        /// 因技術因素，各裝置的參數結構不同.
        /// 取得傳送參數內容至另一台不同裝置，所需的對應數值.
        /// </summary>
        /// <param name="source">本裝置給予的參數.</param>
        /// <param name="deviceInfor">另一台不同裝置給予的參數.</param>
        public void ParserDeviceInforXML(XElement source, out object deviceInfor)
        {
            // The result comes entirely from the device, which writes deviceInfor.
            this.device.ParserDeviceInforXML(source, out deviceInfor);
        }
        /// <summary>
        /// 裝置資料改變事件.
        /// </summary>
        /// <param name="Device">裝置.</param>
        /// <param name="args">事件.</param>
        private void Device_DataChanged(object Device, DeviceEventArgs args)
        {
            // Messages are matched by exact string. Each check is a separate if, so every message
            // is tested against all branches but matches at most one.
            if (args.Message == "Name")
            {
                this.DeviceNameChanged?.Invoke(this, EventArgs.Empty);
            }

            if (args.Message == "IsOnLine")
            {
                // Listeners are notified first, and the status flag then takes the same live
                // IsOnLine value from the device.
                this.RaisePropertyChanged(() => this.IsOnLine);
                // The null-conditional handles a DataChanged call arriving after Dispose has
                // cleared FunctionExecutionStatus.
                if (this.FunctionExecutionStatus?.IsAvailble ?? false)
                {
                    this.FunctionExecutionStatus?.SetFunctionExecutionStatus(FuncExe.DeviceOnline, this.IsOnLine);
                }
            }

            if (args.Message == "PlcIsOnline")
            {
                this.RaisePropertyChanged(() => this.IsPlcOnLine);
                if (this.FunctionExecutionStatus?.IsAvailble ?? false)
                {
                    this.FunctionExecutionStatus?.SetFunctionExecutionStatus(FuncExe.BuiltInPlcOnline, this.IsPlcOnLine);
                }
            }

            if (args.Message == "ProjectDirectory")
            {
                this.RaisePropertyChanged(() => this.ProjectDirectory);
            }

            if (args.Message == "IsCapturing")
            {
                // An IsCapturing message from any other source is ignored.
                if (args.SourceId.Equals(SourceId.Oscilloscope))
                {
                    // 示波器擷取放在VP3000的行為特屬行為，沒有必要觸發其他VFD
                    this.RaisePropertyChanged(() => this.IsOscilloscopeCapturing);
                    if (this.FunctionExecutionStatus?.IsAvailble ?? false)
                    {
                        this.FunctionExecutionStatus?.SetFunctionExecutionStatus(FuncExe.OscilloscopeCapturing, this.IsOscilloscopeCapturing);
                        // Heavy QIP traffic is allowed only while no capture is running. For
                        // example, capturing true passes false. This happens only when status
                        // tracking is enabled.
                        device.SetCanDoHeavyQIPCommunication(!device.Oscilloscope.IsCapturing);
                    }
                }
            }
        }

        #region IDisposable Support
        /// <summary>
        /// 釋放資料存取檔案物件.
        /// </summary>
        /// <param name="disposing">是否釋放資源.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls, including the finalizer's call, run the
            // cleanup once.
            if (!this.disposedValue)
            {
                this.MonitorManagementList.Clear();

                // ParameterUnit is null once the device is gone, so the handler removal is skipped
                // then.
                if (this.ParameterUnit != null)
                {
                    (this.ParameterUnit as Vfd.Function.Parameter.VfdParameterSettingBase).PropertyChanged -= this.ParameterSetting_PropertyChanged;
                }

                // The manager handlers are reached through the device, so they are removed before
                // the device reference is cleared below.
                if (this.device.SystemInfoManager != null)
                {
                    this.device.SystemInfoManager.PropertyChanged -= this.SystemInfoManager_PropertyChanged;
                }

                if (this.device.PlcSystemInfoManager != null)
                {
                    this.device.PlcSystemInfoManager.PropertyChanged -= this.PlcSystemInfoManager_PropertyChanged;
                }

                if (this.device != null)
                {
                    this.device.DataChanged -= this.Device_DataChanged;
                    this.device = null;
                }

                // Clearing the status object makes later DataChanged calls skip their status
                // updates through the null-conditional checks.
                this.FunctionExecutionStatus = null;
                // Setting the event field to null drops every DeviceNameChanged subscriber at
                // once.
                this.DeviceNameChanged = null;

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
        }
        #endregion
    }
}
