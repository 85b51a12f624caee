using System;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// 一次校正中的單個校正步驟
    /// </summary>
    public interface ICalibrationProcessItem : IDisposable
    {
        /// <summary>
        /// 步驟序號
        /// </summary>
        int CalibrationOrder { get; }

        /// <summary>
        /// 校正步驟總次數
        /// </summary>
        int TotalCalibrationTimes { get; }

        /// <summary>
        /// 此步驟對應的量測重量參數
        /// </summary>
        ILCParameterItem WeightParameter { get; }

        /// <summary>
        /// 量測警示燈狀態是否為”量測穩定”的圖示路徑,此圖示為步驟內容的一部分
        /// </summary>
        string StableMeasurementImagePath { get; }

        /// <summary>
        /// 步驟對應的量測數值結果，如果為空則不顯示
        /// </summary>
        string MeasurementInfoString { get; }

        /// <summary>
        /// 量測時的標準注意圖示路徑
        /// </summary>
        string CalibrationNoteImagePath { get; }

        /// <summary>
        /// 開始量測按鈕點擊時，由ViewModel所提供的事件，Boolean是是否點擊成功的flag
        /// </summary>
        Func<ICalibrationProcessItem, bool> ViewNextBtnOnClick { get; set; }

        /// <summary>
        /// “量測穩定”的圖示狀態是否改變
        /// </summary>
        Action StableMeasurementLampChanged { get; set; }

        /// <summary>
        /// 用來在EM和EA中切換不同的圖示路徑，當“量測穩定”
        /// 的圖示狀態改變後，由Model提供相對應的設備圖示路徑
        /// </summary>
        /// <param name="imgPath">要變更為的路徑</param>
        void SetStableMeasurementLamp(string imgPath);

        /// <summary>
        /// 釋放校正步驟
        /// </summary>
        new void Dispose();
    }
}
