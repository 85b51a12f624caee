using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// 監控頁的實際監控對象
    /// </summary>
    public interface IMonitorItem : IDisposable
    {
        /// <summary>
        /// 目前監控頁的通道監控對象，會提供該頁圖釘視圖中的通道部份和通道名稱
        /// </summary>
        List<IMonitorChannel> MonitorChannelList { get; }

        /// <summary>
        /// 外接電源失敗，用於此控制器的共用燈號圖片，可由設備變更
        /// </summary>
        string ExternalPowerErrorImagePath { get; set; }

        /// <summary>
        /// 硬體錯誤燈號圖片路徑，用於此控制器的共用燈號圖片，可由設備變更
        /// </summary>
        string HardwareErrorImagPath { get; set; }

        /// <summary>
        /// 驅動程式版本錯誤燈號圖片路徑，用於此控制器的共用燈號圖片，可由設備變更
        /// </summary>
        string DriverErrorImagePath { get; set; }

        /// <summary>
        /// 目前模組是否可以進行調校，在監控的CR中指定那個byte中的哪個bit，可由設備變更
        /// </summary>
        string CalibrationEnableImagePath { get; set; }

        /// <summary>
        /// 由 Model 提供此方法，在刷新燈號時會觸發此事件
        /// </summary>
        Action UpdateLampEvent { get; set; }

        /// <summary>
        /// 在取得通訊層的量測資訊時，由通訊層來下達更新監控頁燈號的指令
        /// </summary>
        /// <param name="monitorByteArray">監控byte array</param>
        void SetMonitorLamps(byte[] monitorByteArray);

        /// <summary>
        /// 重設所有燈號，剛切換到監控頁時，如果此時是離線狀態，則將所有燈號重設
        /// </summary>
        void ResetLamp();

        /// <summary>
        /// 釋放監控項目
        /// </summary>
        new void Dispose();
    }
}
