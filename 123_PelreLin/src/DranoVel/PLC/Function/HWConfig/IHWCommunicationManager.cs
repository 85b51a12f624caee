using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ProjectFile.Latest;
using System.Threading;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// HW Config 通訊管理介面, 定義對外公開使用的 Method &amp; Properties &amp; Events。
    /// </summary>
    public interface IHWCommunicationManager : INotifyPropertyChanged, IDisposable
    {
        ///<summary>
        ///Hw config 判斷是否要問RTU的位置
        /// </summary>
        event EventHandler ConfirmConnectionCPUToRTU;

        /// <summary>
        /// IO Scan判斷要顯示的RTU
        /// </summary>
        event EventHandler IOScanedEvent;

        /// <summary>
        /// 下載RTU參數完成後的 Action
        /// </summary>
        event Action<PelreLin.DranoVel.Configuration.CommonModel.Hardware.IControllerModuleBase> DownloadRTUParameterCompleted;

        /// <summary>
        /// 取得目前 Fieldbus Type
        /// </summary>
        /// <returns>目前Fieldbus Type</returns>
        PelreLin.DranoVel.ProjectFile.Latest.FieldbusType GetCurrentFieldbusType();

        /// <summary>
        /// Hw config 取得該 RTU IP
        /// </summary>
        Func<string, string> GetRTUCommunicationIPAddress { get; set; }

        /// <summary>
        /// Downloads the EtherNet/IP RTU parameters as one operation. With no token passed, the
        /// default is CancellationToken.None, so the call cannot be cancelled.
        /// </summary>
        Task DownloadAllEIPRtuParamtersAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Hw config 取得所有 module 的錯誤
        /// </summary>
        /// <returns></returns>
        List<Tuple<bool, int, string, List<uint>>> GetModulesErrorCode();

        /// <summary>
        /// Hwconfig Dirty init判斷Auto Label Name
        /// </summary>
        bool IsOnlineCheckPassLabelName();

        /// <summary>
        /// Hwconfig Dirty init判斷硬體配置
        /// </summary>
        /// <returns></returns>
        bool IsOnlineCheckPassHWArrangement();

        /// <summary>
        /// Hw config 註冊上傳事件
        /// </summary>
        /// <param name="registerOrNot"></param>
        void RegisterUploadEventFromParameter(bool registerOrNot);

        /// <summary>
        /// 用來在 HW Config 中 點擊 在RTU掃描SCM
        /// </summary>
        /// <param name="fieldbusType">Fieldbus Type</param>
        /// <param name="controllerModuleBase">RTU</param>
        void ScanRtuScm(FieldbusType fieldbusType, IControllerModuleBase controllerModuleBase);

        /// <summary>
        /// Hw config 設定下載前資訊
        /// </summary>
        void SetDownloadInfoToParameterEditor();

        /// <summary>
        /// This is the upload counterpart of the async download, but it is synchronous and takes no
        /// token, so callers cannot cancel it.
        /// </summary>
        void UploadAllEIPRtuParamters();
    }
}
