using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Tc.Function.Communication;
using PelreLin.DranoVel.Tc.Function.Parameter;
using PelreLin.DranoVel.Tc.Product;
using System;

namespace PelreLin.DranoVel.Tc
{
    /// <summary>
    /// 提供Function裝置資訊
    /// </summary>
    public interface ITcDeviceInfo
    {
        /// <summary>
        /// Device 序號
        /// </summary>
        object DeviceID { get; }

        /// <summary>
        /// 只是單純的敘述Device 名稱
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Device 處理器的版本
        /// </summary>
        string FirmwareVersion { get; }

        /// <summary>
        /// 設備描述檔 待儲存
        /// </summary>
        IDeviceDescription DeviceDescription { get; }

        /// <summary>
        /// Device路徑
        /// </summary>
        string DeviceDirectory { get; }

        /// <summary>
        /// 參數設定功能
        /// </summary>
        ITcParameterSetting ParameterSetting { get; }

        /// <summary>
        /// 通訊功能
        /// </summary>
        ITcCommunication Communication { get; }

        /// <summary>
        /// Tc機種
        /// </summary>
        TcDeviceType DeviceType { get; }

        /// <summary>
        /// 是CPU，看要不要綁DDF
        /// </summary>
        bool IsCPU { get; }

        /// <summary>
        /// 表示是否處於連線中
        /// </summary>
        bool IsOnLine { get; }

        /// <summary>
        /// 示波器是否正在擷取中，若正在擷取中則為true
        /// </summary>
        bool IsOscilloscopeCapturing { get; }

        /// <summary>
        /// 在日誌檔與監控訊息列中顯示一個元件錯誤訊息
        /// 使用前務必確認該function已經被call過一次
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="functionName"></param>
        void ShowErrorMessage(string errorMessage, string functionName);

        /// <summary>
        /// 在日誌檔與監控訊息列中顯示一個元件警告訊息
        /// 使用前務必確認該function已經被call過一次
        /// </summary>
        /// <param name="warningMessage"></param>
        /// <param name="functionName"></param>
        void ShowWarningMessage(string warningMessage, string functionName);

        /// <summary>
        /// 在日誌檔與監控訊息列中顯示一個元件資訊訊息
        /// 使用前務必確認該function已經被call過一次
        /// </summary>
        /// <param name="infoMessage"></param>
        /// <param name="functionName"></param>
        void ShowInfoMessage(string infoMessage, string functionName);

        /// <summary>
        ///     This event will be raised when the device changed.<br/>
        ///     This event can be used to notify UI the status changed.
        /// </summary>
        event EventHandler DeviceNameChanged;

        /// <summary>
        /// 用來通知連線狀態改變的Event，參數是指最後連線狀態。
        /// </summary>
        event EventHandler OnlineChanged;
    }
}
