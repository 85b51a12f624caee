using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// 用於不同參數背景互動的中介清單類
    /// </summary>
    public interface ILCParameterSetting : IDisposable
    {
        /// <summary>
        /// 目前畫面上的所有參數
        /// </summary>
        List<ILCParameterItem> AllParameters { get; }

        /// <summary>
        /// 根據ID回傳參數，如果ID為DDf或自訂的外部ID，則將第二個參數填為true
        /// </summary>
        ILCParameterItem GetParameterById(string parameterId, bool isDdfId = false);

        /// <summary>
        /// 根據參數的association結果更新_allParameter(用於改變某個在其他參數的lock/hide設定後，通知allParameter本身清單，讓其值修改)
        /// </summary>
        void DoUpdateParameterSettingByAssocitionItem(ILCParameterItem lcParameter, bool isSubItem = false);

        /// <summary>
        /// 釋放參數設定
        /// </summary>
        new void Dispose();
    }
}
