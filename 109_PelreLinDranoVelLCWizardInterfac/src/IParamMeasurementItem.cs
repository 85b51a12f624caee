using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// 參數質量量測UI介面,此項目為view model層
    /// </summary>
    public interface IParamMeasurementItem : IDisposable
    {
        /// <summary>
        /// 通道編號
        /// </summary>
        int ChannelNo { get; }

        /// <summary>
        /// 重量參數值
        /// </summary>
        List<ILCParameterItem> Parameters { get; }

        /// <summary>
        /// 是否使用量測質量功能
        /// </summary>
        bool IsMeasurementFuncNeeded { get; }

        /// <summary>
        /// 皮重重量
        /// </summary>
        string TareWeight { get; }

        /// <summary>
        /// 扣除皮重事件 (有Model負責下發命令)
        /// </summary>
        Func<short, bool> SubstructTareEvent { get; set; }

        /// <summary>
        /// 清除扣除皮重事件 (有Model負責下發命令)
        /// </summary>
        Func<short, bool> ClearSubstructionTareEvent { get; set; }

        /// <summary>
        /// 功能歸零事件 (有Model負責下發命令)
        /// </summary>
        Func<short, bool> ZeroExecutionEvent { get; set; }

        /// <summary>
        /// 當扣除皮重按鈕被按下時觸發
        /// </summary>
        Func<bool> OnSubstructTareBtnClick { get; set; }

        /// <summary>
        /// 當清除扣除皮重按鈕被按下時觸發
        /// </summary>
        Func<bool> OnClearSubstructionTareBtnClick { get; set; }

        /// <summary>
        /// 當歸零按扭被按下時觸發
        /// </summary>
        Func<bool> OnZeroBtnClick { get; set; }

        /// <summary>
        /// 皮重重量改變時觸發
        /// </summary>
        Action TareWeightChanged { get; set; }

        /// <summary>
        /// 設定皮重顯示到UI
        /// </summary>
        /// <param name="weight">皮重</param>
        void SetTareWeight(string weight);

        /// <summary>
        /// 改變小數點
        /// </summary>
        void SetDotPosition(int dotpos);

        /// <summary>
        /// 釋放量測項目
        /// </summary>
        new void Dispose();
    }
}
