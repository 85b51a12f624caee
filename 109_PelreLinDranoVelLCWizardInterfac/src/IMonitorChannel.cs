using System;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// 監控頁面中的通道監控對象
    /// </summary>
    public interface IMonitorChannel : IDisposable
    {
        /// <summary>
        /// 量測穩定的燈號圖案路徑，此照片可由設備變更
        /// </summary>
        string MeasureStabilityImagePath { get; set; }

        /// <summary>
        /// 無負載燈號圖案路徑，此照片可由設備變更
        /// </summary>
        string NoLoadImagePath { get; set; }

        /// <summary>
        /// 量測電壓(Analog)超出量測範圍燈號圖案路徑，此照片可由設備變更
        /// </summary>
        string OutMeasurmentRangeVoltErrorImagePath { get; set; }

        /// <summary>
        /// 超過最大允許量測重量燈號圖案路徑，此照片可由設備變更
        /// </summary>
        string ExceedMaxWeightImagePath { get; set; }

        /// <summary>
        /// 調校失敗燈號圖案路徑，此照片可由設備變更
        /// </summary>
        string TuningErrorImagePath { get; set; }

        /// <summary>
        /// 釋放通道燈號
        /// </summary>
        new void Dispose();
    }
}
