using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Vfd.Function.Communication;
using PelreLin.DranoVel.Vfd.Function.Keypad;
using PelreLin.DranoVel.Vfd.Function.Parameter;
using PelreLin.DranoVel.Vfd.Product;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Vfd
{
  public interface IVfdResource : IVfdDeviceInfo, INotifyPropertyChanged
  {
    /// <summary>
    /// 驅動器的元件（Null：表示不存在）
    /// </summary>
    IDevice Device { get; }

    /// <summary>
    /// 裝置名稱
    /// </summary>
    string DeviceName { get; set; }

    /// <summary>
    /// 系列編號(由DDF<ProductCode>轉換)
    /// </summary>
    VfdSeriesIdCode SeriesIdCode { get; }

    /// <summary>
    /// FW 3.x版本代表True
    /// FW 2.x版本代表False
    /// </summary>
    bool IsC2000Plus { get; }

    /// <summary>
    /// 韌體版本
    /// </summary>
    string FirmwareVersionText { get; }

    /// <summary>
    /// 參數管理
    /// </summary>
    IVfdParameterSetting ParameterUnit { get; }

    /// <summary>
    /// 虛擬Keypad
    /// </summary>
    IVfdKeypad VirtualKeyPad { get; }

    /// <summary>
    /// 裝置的路徑
    /// </summary>
    string DeviceDirectory { get; }

    /// <summary>
    /// 通討功能管理模組
    /// </summary>
    IVfdCommunication Communication { get; }

    /// <summary>
    /// DDF描述檔
    /// </summary>
    IDeviceDescription DeviceDescription { get; }

    /// <summary>
    /// 專案的路徑
    /// </summary>
    string ProjectDirectory { get; }

    /// <summary>
    /// 裝置是否有PLC功能
    /// </summary>
    bool HasPlcFunction { get; }

    /// <summary>
    /// 是否需要同步通訊相關參數
    /// </summary>
    bool DoSyncCommunicationSettingParameter { get; }

    /// <summary>
    /// 是否可以在Device Manager進行Module設定
    /// </summary>
    bool CanDoModuleSettingInHWConfig { get; }

    /// <summary>
    /// 裝置是否連線中
    /// </summary>
    bool IsOnLine { get; }

    /// <summary>
    /// Names of monitor items the device keeps for its monitor view; settable so a loaded project
    /// can replace the whole list.
    /// </summary>
    List<string> MonitorManagementList { get; set; }

    /// <summary>
    /// 示波器運行中
    /// </summary>
    bool IsOscilloscopeCapturing { get; }

    /// <summary>
    /// Current state of a long-running function such as backup or oscilloscope capture.
    /// </summary>
    VfdFunctionExecutionStatus FunctionExecutionStatus { get; }
    /// <summary>
    /// The return value reports whether the status read succeeded; isRunning carries the drive
    /// state only when it did.
    /// </summary>
    bool CheckRunStatus(out bool isRunning);

    /// <summary>
    /// Writes this device's identity into the given project XML element; ParserDeviceInforXML reads
    /// the same layout back.
    /// </summary>
    void AppendDeviceInforXML(XElement source);

    /// <summary>
    /// deviceInfor is returned as object, so callers must cast it to the type the implementation
    /// produces.
    /// </summary>
    void ParserDeviceInforXML(XElement source, out object deviceInfor);

    /// <summary>
    /// Parameter, communication and oscilloscope data are each read as separate XML blocks so a
    /// project file can store them independently.
    /// </summary>
    XElement ReadParameterData();

    XElement ReadCommunicationData();

    CommunicationInfo ReadCommunicationInfo();

    XElement ReadOscilloscopeData();

    /// <summary>
    /// PLC為連線狀態
    /// </summary>
    bool IsPlcOnLine { get; }

    #region Events

    /// <summary>
    /// 裝置名稱改變事件
    /// </summary>
    event EventHandler DeviceNameChanged;

    #endregion Events
  }
}
