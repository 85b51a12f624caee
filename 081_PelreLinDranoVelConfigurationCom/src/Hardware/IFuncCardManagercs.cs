using System;
using System.Collections.ObjectModel;
using CoreProject = PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// Manages the function cards of one module; the count of slots limits how many entries in
    /// FCList are used.
    /// </summary>
    public interface IFuncCardManagercs : IDisposable
    {
        #region Property and Event

        /// <summary>
        /// A settable callback, so assigning it replaces the earlier handler; it receives the card
        /// port info that changed.
        /// </summary>
        Action<FuncCardPortInfo> Event_ChangeFunctionCard { set; get; }

        ObservableCollection<FuncCardPortInfo> FCList { set; get; }

        /// <summary>
        /// The number of card slots the owning module provides, 0 when cards cannot be fitted.
        /// </summary>
        int CardSlotQuan { get; }

        /// <summary>
        /// 修改清單命令必須傳入是哪張卡
        /// </summary>
        int UpdateCardIdx { set; get; }

        #endregion

        #region Method

        /// <summary>
        /// 更新功能卡清單資訊
        /// </summary>
        /// <param name="fcList"></param>
        /// <param name="cardSlotQuan"></param>
        void UpdateFunctionCardList(ObservableCollection<FuncCardPortInfo> fcList
            , int cardSlotQuan);

        /// <summary>
        /// 根據插槽取回指定索引FC
        /// </summary>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        FuncCardPortInfo GetFCInfoBySlot(int slotIndex);

        /// <summary>
        /// 依照Fieldbus插入預設Slot
        /// </summary>
        /// <param name="fieldbus"></param>
        /// <returns></returns>
        bool InsertDefaultFunctionCardByFiedbus(CoreProject.FieldbusType fieldbus);

        /// <summary>
        /// 確認Fieldbus是否屬於支援清單
        /// </summary>
        /// <param name="fieldbus"></param>
        /// <returns></returns>
        bool IsFieldbusInSupportList(CoreProject.FieldbusType fieldbus);

        /// <summary>
        /// 依照ComboBox顯示目前備選卡設定
        /// </summary>
        void ApplyFCSettingByComboBoxValueInView();

        /// <summary>
        /// 發送每一張功能卡設定
        /// </summary>
        void TriggerNofifyEachFunctionCardSetting();

        #endregion
    }
}
