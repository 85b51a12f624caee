using PelreLin.DranoVel.Solradex.Function.Communication;
using PelreLin.DranoVel.Solradex.Function.Monitor;
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Solradex
{
    /// <summary>
    /// Everything the tool holds for one drive: identity, parameter access, oscilloscope and
    /// communication. Being INotifyPropertyChanged, its property changes can drive bindings.
    /// </summary>
    public interface ISolradexResource : ISolradexDeviceInfo, INotifyPropertyChanged
    {
        IDevice Device
        {
            get;
        }

        /// <summary>
        /// device's path(指該device檔案存在工作環境的路徑)
        /// </summary>
        string DeviceDirectory
        {
            get;
        }

        /// <summary>
        /// 參數存取
        /// </summary>
        ISolradexParameterSetting ParameterUnit
        {
            get;
        }

        /// <summary>
        /// 波型習示器
        /// </summary>
        IOscilloscope Oscilloscope
        {
            get;
        }

        /// <summary>
        /// 更細版類別
        /// </summary>
        ISolradexCommunication Communication
        {
            get;
        }

        /// <summary>
        /// Whether the ASDA-Soft link to the drive is currently alive; SupportedASDASoft says
        /// whether it can be used at all.
        /// </summary>
        bool IsASDASoftAlive { get; }

        /// <summary>
        /// ASDA-Soft是否支援
        /// </summary>
        bool SupportedASDASoft { get; }

        /// <summary>
        /// 目前設備是否是在攝限狀態
        /// </summary>
        bool IsOnLine{ get;}

        /// <summary>
        /// 監控管理畫面清單
        /// </summary>
        List<string> MonitorManagementList { get; set; }

        /// <summary>
        /// 判斷Scope是否正在擷取中
        /// </summary>
        bool IsOscilloscopeCapturing { get; }

        /// <summary>
        /// 設備Servo停止時的事件
        /// </summary>
        event EventHandler ServoStoped;

        /// <summary>
        /// 是否進入Servo on
        /// </summary>
        /// <param name="isCommunicationFail">是否通訊是否成功</param>
        /// <returns>是否進入Servo ON</returns>
        bool IsServoOn(out bool isCommunicationFail);

        /// <summary>
        /// 是否產生警報
        /// </summary>
        /// <param name="isCommunicationFail">是否通訊是否成功</param>
        /// <returns>是否產生警報</returns>
        bool IsAlarm(out bool isCommunicationFail);
        /// <summary>
        /// 加入設備資訊
        /// </summary>
        /// <param name="source"></param>
        void AppendDeviceInforXML(XElement source);

        /// <summary>
        /// 解析剛加入的DeviceInforXML
        /// </summary>
        /// <param name="source"></param>
        /// <param name="deviceInfor"></param>
        void ParserDeviceInforXML(XElement source, out object deviceInfor);

        #region Update Data

        /// <summary>
        /// Read  all parameter from device
        /// </summary>
        /// <returns></returns>
        XElement ReadParameterData();
        /// <summary>
        /// Read  all communication data from device
        /// </summary>
        /// <returns></returns>
        XElement ReadCommunicationData();

        /// <summary>
        /// 讀取設備通訊參數與指令辨識碼
        /// </summary>
        /// <returns></returns>
        CommunicationInfo ReadCommunicationInfo();


        /// <summary>
        /// Read oscilloscope all setting data from device
        /// </summary>
        /// <returns></returns>
        XElement ReadOscilloscopeData();

        /// <summary>
        /// Reads the monitor settings from the device as XML, like the other Read*Data methods.
        /// </summary>
        XElement ReadMonitorData();
        #endregion
    }
}
