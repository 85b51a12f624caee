using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// 校正頁面的一次通道校正
    /// </summary>
    public interface ICalibrationChannel : IDisposable
    {
        /// <summary>
        /// 通道編號
        /// </summary>
        int ChannelNo { get; }

        /// <summary>
        /// 一次校正的參數清單
        /// </summary>
        List<ILCParameterItem> Parameters { get; }

        /// <summary>
        /// 在此次校正中要量測n個重量步驟，每個步驟對應一個量測參數(如量測步驟2對應的量測參數即為TargetWeight_2)
        /// </summary>
        List<ICalibrationProcessItem> CalibrationSteps { get; }

        /// <summary>
        /// 啟動/關閉此次通道校正的按鈕是否接受點擊
        /// </summary>
        bool IsCalibrationActive { get; set; }

        /// <summary>
        /// 校正步驟數變更
        /// </summary>
        Action<List<ICalibrationProcessItem>> CalibrationStepNumberChanged { get; set; }

        /// <summary>
        /// 開始量測按鈕點擊測試，由ViewModel提供
        /// </summary>
        Func<bool> StartCalibrationButtonClickEvent { get; set; }

        /// <summary>
        /// 完成量測按鈕點擊測試，由ViewModel提供
        /// </summary>
        Func<bool> FinishCalibrationButtonClickEvent { get; set; }

        /// <summary>
        /// 下校正開始命令給通訊層
        /// </summary>
        Func<short, bool> StartCalibrationEvent { get; set; }

        /// <summary>
        /// 下校正完成指令給通訊層
        /// </summary>
        Func<short, bool> FinishCalibrationEvent { get; set; }

        /// <summary>
        /// 下觸發校正指令給通訊層
        /// </summary>
        Func<short, bool> TriggerChannelStepCalibrationEvent { get; set; }

        /// <summary>
        /// 釋放校正通道
        /// </summary>
        new void Dispose();
    }
}
