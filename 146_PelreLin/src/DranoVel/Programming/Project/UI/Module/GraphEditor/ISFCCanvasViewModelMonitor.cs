using System;
using PelreLin.DranoVel.Communication.MonitorAdaptor;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Interface ProgramView, Library View may used
    /// </summary>
    public interface ISFCCanvasViewModelMonitor
    {
        /// <summary>
        /// 寫入信號給DEVICE
        /// </summary>
        event EventHandler<SFCWriteBooleanToDeviceEventArgs> WriteBooleanToDeviceEvent;

        /// <summary>
        /// 目信連線狀態是否功能啟動中
        /// </summary>
        MonitorAdaptor MonitorAdaptor { get; set; }

        /// <summary>
        /// 目信連線狀態是否功能啟動中
        /// </summary>
        bool IsOnlineMode { get; set; }

        /// <summary>
        /// 目信連線狀態
        /// </summary>
        bool IsMonitorMode { get; set; }

        /// <summary>
        /// Is Debug Mode
        /// </summary>
        bool IsDebugMode { get; set; }

        /// <summary>
        /// 是否為唯讀模式，取消監控狀態顏色變化
        /// </summary>
        bool IsReadOnlyWithNoMonitorable { get; set; }

        /// <summary>
        /// 縣線連線，加入背景執行緒更新監控資訊
        /// </summary>
        void SetOn();

        /// <summary>
        /// 斷線，加入背景執行緒更新監控資訊
        /// </summary>
        void SetOff();

        /// <summary>
        /// 單次更新監控資訊
        /// </summary>
        void MonitorUpdate();

        /// <summary>
        /// 待寫入位置表
        /// </summary>
        void MonitorAdd();

        /// <summary>
        /// 解除強制
        /// </summary>
        void UnLockExecute();

        /// <summary>
        /// 鎖住強制開啟關閉
        /// </summary>
        /// <param name="state"></param>
        void LockExecute(bool state);

        /// <summary>
        /// 解除所有
        /// </summary>
        void UnLockAllExecute();

        /// <summary>
        /// 判斷是否可執行強制，可解除強制
        /// </summary>
        /// <returns></returns>
        bool CanLockExecute();

        /// <summary>
        /// Rising trigger execute
        /// </summary>
        void RisingTriggerExecute();

        /// <summary>
        /// Falling trigger execute
        /// </summary>
        void FallingTriggerExecute();

        /// <summary>
        /// Can trigger execute
        /// </summary>
        /// <returns></returns>
        bool CanBeTriggerExecute();

    }
}
