/*
 * Holds the view-model state of one connected controller: identity strings, sizes, mode flags, and
 * the adaptors for monitoring, register writes, debugging and online editing. The mode-flag
 * setters skip both storing and notifying when the value is unchanged, while most identity and
 * size setters always notify. Setting IsOnline pushes the new state into MonitorAdaptor and
 * CanNotEdit. While an adaptor is attached, its ControllerState changes drive IsRun. Upload
 * completion is announced through OnFinishDeviceUploadEvent whenever FinidshDeviceUpload is
 * called.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.OnlineEdit;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.ComponentModel;

namespace PelreLin.DranoVel.Programming.UI.Utility.Device
{
    /// <summary>
    /// 装置信息
    /// </summary>
    public class DeviceInfoObject : ViewModelBase
    {
        #region 事件

        /// <summary>
        /// Its subscribers are counted by FinishDeviceUploadEventCount.
        /// </summary>
        public event System.EventHandler OnFinishDeviceUploadEvent;//上传装置完成触发事件

        #endregion 事件

        #region 常量

        public const string DATA_FORMATE = "DeviceInfo";

        #endregion 常量

        #region 字段

        private string name;                    //裝置名稱
        /// <summary>
        /// Starts as an empty string rather than null, so the first equality check in the setter
        /// compares against empty.
        /// </summary>
        private string onlineEditTarget = string.Empty;  //RS232、ETHERNET等
        private bool isOnline;                  //是否連線
        private bool isDebugMode;              //在除錯模式
        /// <summary>
        /// Forced to true whenever the device goes online, and it cannot be cleared while online.
        /// </summary>
        private bool canNotEdit;                     //可容許跳出程式編輯視窗
        private bool isOnlineEditMode;      //在線上程式編輯模式中
        private bool isRun;                     //是否為執行狀態
        private bool isMonitorable;             //是否為可監視狀態
        private object id;                      //识别视图的序号
        private int programSize;                //使用者程式容量
        private int sourceCodeSize;             //控制器存在FLASH的Source Code的大小
        /// <summary>
        /// Defaults to 1; the setter accepts any value, including zero or negative.
        /// </summary>
        private int howManyByteOneStep = 1;     //控制器每个step的大小
        private string serialNumber;            //控制器序列號
        private string programId;               //程式識別號
        /// <summary>
        /// Assign through the MonitorAdaptor property, not this field, so the PropertyChanged
        /// subscription moves with the adaptor.
        /// </summary>
        private MonitorAdaptor monitorAdaptor;  //監控相關
        private string productType;             //装置的ProductSeries + ProductSubseries
        private string productSeries;           //装置的ProductSeries，如DVP229R系列是DVP
        private string productSubseries;        //装置的ProductSubseries，如DVP229R系列是DVP229
        /// <summary>
        /// Feature switch exposed through a change-checked notifying property, as is the field
        /// below.
        /// </summary>
        private bool enableDataTypeInconsistencyCheck;
        private bool enableSTCopyAllArrayElements;
        #endregion 字段

        #region 屬性

        public int FinishDeviceUploadEventCount
        {
            get
            {
                // With no subscribers the event field is null and 0 is returned. Example: two +=
                // subscriptions give 2, and subscribing the same handler twice also counts 2.
                return OnFinishDeviceUploadEvent != null ? OnFinishDeviceUploadEvent.GetInvocationList().Length : 0;
            }
        }
        /// <summary>
        /// 裝置名稱
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                // Notifies even when the value is unchanged, as do the product strings, ID,
                // ProgramSize, HowManyByteOneStep, SerialNumber and ProgramId.
                RaisePropertyChanged("Name");
            }
        }
        /// <summary>
        /// 装置的ProductSeries + ProductSubseries
        /// </summary>
        public string ProductType
        {
            get { return productType; }
            set
            {
                // Stored on its own; setting ProductSeries or ProductSubseries does not rebuild
                // this value.
                productType = value;
                RaisePropertyChanged("ProductType");                
            }
        }
        /// <summary>
        /// 装置的ProductSeries，如DVP229R系列是DVP
        /// </summary>
        public string ProductSeries
        {
            get { return productSeries; }
            set
            {
                productSeries = value;
                RaisePropertyChanged("ProductSeries");
            }
        }
        /// <summary>
        /// 装置的ProductSubseries，如DVP229R系列是DVP229
        /// </summary>
        public string ProductSubseries
        {
            get { return productSubseries; }
            set
            {
                productSubseries = value;
                RaisePropertyChanged("ProductSubseries");
            }
        }
        /// <summary>
        /// 裝置識別號
        /// </summary>
        public object ID
        {
            get { return id; }
            set
            {
                id = value;
                RaisePropertyChanged("ID");
            }
        }
        /// <summary>
        /// 可容許跳出程式編輯視窗
        /// </summary>
        public bool CanNotEdit
        {
            get { return canNotEdit; }
            set
            {
                // While online, setting false is ignored, so the flag stays true until IsOnline
                // turns false, which itself sets this flag to false.
                if (isOnline && value == false)
                    return;
                if (canNotEdit == value)
                    return;

                canNotEdit = value;
                RaisePropertyChanged("CanNotEdit");
            }
        }
        /// <summary>
        /// 是否為可監視狀態
        /// </summary>
        public bool IsMonitorable
        {
            get { return isMonitorable; }
            set
            {
                if (isMonitorable == value)
                    return;
                isMonitorable = value;
                RaisePropertyChanged("IsMonitorable");
            }
        }
        /// <summary>
        /// 是否為連線狀態
        /// </summary>
        public bool IsOnline
        {
            get { return isOnline; }
            set
            {
                if (isOnline == value)
                    return;
                // The field is updated before the side effects, so CanNotEdit's guard sees the new
                // state; clearing CanNotEdit first would be blocked by the still-true isOnline.
                isOnline = value;
                // Dereferences MonitorAdaptor, so one must be attached before IsOnline changes.
                MonitorAdaptor.IsOnline = isOnline;
                CanNotEdit = isOnline;
                // Raised after CanNotEdit updates, so IsOnline listeners already see the new edit
                // flag.
                RaisePropertyChanged("IsOnline");
            }
        }
        /// <summary>
        /// 線上編輯模式目標 RS232、ETHERNET等
        /// </summary>
        public string OnlineEditTarget
        {
            get { return onlineEditTarget; }
            set
            {
                if (onlineEditTarget == value)
                    return;
                onlineEditTarget = value;
                RaisePropertyChanged("OnlineEditTarget");
            }
        }
        /// <summary>
        /// 在除錯模式中
        /// </summary>
        public bool IsDebugMode
        {
            get { return isDebugMode; }
            set
            {
                if (isDebugMode == value)
                    return;
                isDebugMode = value;
                RaisePropertyChanged("IsDebugMode");
            }
        }
        /// <summary>
        /// 在線上編輯模式中
        /// </summary>
        public bool IsOnlineEditMode
        {
            get { return isOnlineEditMode; }
            set
            {
                if (isOnlineEditMode == value)
                    return;
                isOnlineEditMode = value;
                RaisePropertyChanged("IsOnlineEditMode");
            }
        }
        /// <summary>
        /// 是否為執行狀態
        /// </summary>
        public bool IsRun
        {
            get { return isRun; }
            set
            {
                if (isRun == value)
                    return;
                isRun = value;
                RaisePropertyChanged("IsRun");
            }
        }
        /// <summary>
        /// 裝置程式容量
        /// </summary>
        public int ProgramSize
        {
            get { return programSize; }
            set
            {
                programSize = value;
                RaisePropertyChanged("ProgramSize");
            }
        }
        /// <summary>
        /// 控制器存在FLASH的Source Code的大小
        /// </summary>
        public int SourceCodeSize
        {
            get { return sourceCodeSize; }
            set
            {
                // Unlike the other size properties, this setter raises no PropertyChanged, so
                // bindings do not refresh.
                sourceCodeSize = value;
            }
        }
        /// <summary>
        /// 控制器每个step的大小
        /// </summary>
        public int HowManyByteOneStep
        {
            get { return howManyByteOneStep; }
            set
            {
                howManyByteOneStep = value;
                RaisePropertyChanged("HowManyByteOneStep");
            }
        }

        /// <summary>
        /// 控制器序列號
        /// </summary>
        public string SerialNumber
        {
            get { return serialNumber; }
            set
            {
                serialNumber = value;
                RaisePropertyChanged("SerialNumber");
            }
        }
        /// <summary>
        /// ProgramID
        /// </summary>
        public string ProgramId
        {
            get { return programId; }
            set
            {
                programId = value;
                RaisePropertyChanged("ProgramId");
            }
        }
        /// <summary>
        /// Communication Monitor Status
        /// </summary>
        public ControllerState ControllerState
        {
            get
            {
                // Reads straight through to the adaptor and throws NullReferenceException if none
                // is attached. This class never raises a change notification for ControllerState.
                return this.MonitorAdaptor.ControllerState;
            }
        }

        /// <summary>
        /// This and the adaptor and collection properties below are plain auto-properties with no
        /// change notification.
        /// </summary>
        public DeviceOperationHolder DeviceOperationHolder { get; set; }

        public MonitorAdaptor MonitorAdaptor
        {
            get { return monitorAdaptor; }
            set
            {
                // Unsubscribes from the old adaptor first, so it no longer holds a reference to
                // this object or drives IsRun. Reassigning the same instance leaves exactly one
                // subscription, and the setter raises no PropertyChanged.
                if (monitorAdaptor != null)
                {
                    monitorAdaptor.PropertyChanged -= MonitorAdaptor_PropertyChanged;

                }
                monitorAdaptor = value;
                if (monitorAdaptor != null)
                {
                    monitorAdaptor.PropertyChanged += MonitorAdaptor_PropertyChanged;
                }
            }
        }

        public WriteRegValueAdaptor WriteRegAdaptor { get; set; }

        public DebugAdaptor DebugAdaptor { get; set; }

        public IOnlineEditManager OnlineEditFunction { get; set; }

        public BreakPointCollection BreakPointCollection { get; set; }

        public bool EnableDataTypeInconsistencyCheck
        {
            get
            {
                return this.enableDataTypeInconsistencyCheck;
            }
            set
            {
                if (this.enableDataTypeInconsistencyCheck != value)
                {
                    this.enableDataTypeInconsistencyCheck = value;
                    this.RaisePropertyChanged("EnableDataTypeInconsistencyCheck");
                }
            }
        }

        public bool EnableSTCopyAllArrayElements
        {
            get
            {
                return this.enableSTCopyAllArrayElements;
            }
            set
            {
                if (this.enableSTCopyAllArrayElements != value)
                {
                    this.enableSTCopyAllArrayElements = value;
                    this.RaisePropertyChanged("EnableSTCopyAllArrayElements");
                }
            }
        }

        #endregion 屬性

        #region 建構

        /// <summary>
        /// Leaves every adaptor null; MonitorAdaptor must be assigned before IsOnline changes or
        /// ControllerState is read.
        /// </summary>
        public DeviceInfoObject()
        {
        }
        #endregion 建構
        #region 方法

        public void WeekRegisterEvent(System.EventHandler<PropertyChangedEventArgs> handler)
        {
            // The wrapper's Handler is what gets subscribed, not handler itself, so removing
            // handler from PropertyChanged directly would not detach it.
            this.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(handler).Handler;
        }

        private void MonitorAdaptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null PropertyName, which WPF uses to mean every property changed, would throw on
            // this Equals call.
            if (e.PropertyName.Equals("ControllerState"))
            {
                // Zero counts as not running and any other state as running. Example: state 0 sets
                // IsRun false, state 2 sets it true, and IsRun's guard suppresses repeat
                // notifications.
                if (MonitorAdaptor.ControllerState == 0)
                    IsRun = false;
                else
                    IsRun = true;
            }
        }

        public void FinidshDeviceUpload()
        {
            // The null-conditional call makes this do nothing without subscribers; handlers
            // receive a null sender and null EventArgs.
            this.OnFinishDeviceUploadEvent?.Invoke(null, null);
        }

        #endregion 方法
    }
}
