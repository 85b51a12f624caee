using System.Collections.Generic;
using PelreLin.DranoVel.Quamevik.Function.Communication;
using PelreLin.DranoVel.Quamevik.Function.Communication.Download;

using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

using CORNER.DEVICETYPE;

namespace PelreLin.DranoVel.Quamevik
{
    /// <summary>
    /// Device API interface for DL2,(Can't add test method)
    /// </summary>
    public interface IQuamevikDeviceInfo
    {
        #region Device Info
        /// <summary>
        /// 取得設備標誌碼
        /// </summary>
        /// <returns></returns>
        object DeviceID { get; }
        /// <summary>
        /// 取得設備的名稱
        /// </summary>
        /// <returns></returns>
        string DeviceName { get; }
        /// <summary>
        /// 取得固件的下載序列號
        /// </summary>
        /// <returns></returns>
        string FirmwareVersion { get; }
        /// <summary>
        /// 取得此設備的描述/參考文件(DDF)
        /// </summary>
        /// <returns></returns>
        IDeviceDescription DeviceDescription { get;}
        /// <summary>
        /// 取得設備檔案存放的路徑
        /// </summary> 
        /// <returns></returns>
        string DeviceDirectory { get; }

        /// <summary>
        /// Shows whether this device offers PLC functions.
        /// </summary>
        bool HasPlcFunction { get; }

        /// <summary>
        /// The communication channel for this device, covering connection, download and upload.
        /// </summary>
        IQuamevikCommunication Communication { get; }
        /// <summary>
        /// 當前設備的線上狀態
        /// </summary>
        bool IsOnLine { get; }
        /// <summary>
        /// 當前設備是否在擷波中
        /// </summary>
        bool IsOscilloscopeCapturing { get; }
        #endregion

        /// <summary>
        /// 取得此設備的PLC.Data變數類型
        /// </summary>
        /// <returns></returns>
        string GetPlcVariableType(string qipCode);

        /// <summary>
        /// Creates the variables for a module on the given global variable sheet and returns them
        /// as a list.
        /// </summary>
        List<Variable> SetModuleVariables(string qipCode, string varName, GlobalVarSheetType varSheetType);


        #region Message
        /// <summary>
        /// Show error message to message view window
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="functionName"></param>
        void ShowErrorMessage(string errorMessage, string functionName);

        /// <summary>
        /// Show warning message to message view window
        /// </summary>
        /// <param name="warningMessage"></param>
        /// <param name="functionName"></param>
        void ShowWarningMessage(string warningMessage, string functionName);

        /// <summary>
        /// Show message to message view window
        /// </summary>
        /// <param name="infoMessage"></param>
        /// <param name="functionName"></param>
        void ShowInfoMessage(string infoMessage, string functionName);

        #endregion Message

        #region PC->PLC Event
        /// <summary>
        /// Device name changed event handler.
        /// </summary>
        event System.EventHandler DeviceNameChanged;

        /// <summary>
        /// Device ID changed event handler.
        /// </summary>
        event System.EventHandler DeviceIdChanged;

        /// <summary>
        /// Device status change event handler.
        /// </summary>
        event System.EventHandler DeviceOnlineStatusChanged;
        #endregion
    }
}
