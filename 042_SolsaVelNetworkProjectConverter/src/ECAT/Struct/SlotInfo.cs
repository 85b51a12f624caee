using System;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    /// <summary>
    /// 每個空白槽的模組認定碼
    /// 由於ESI中定義了一個模組中可能會有多個Slot
    /// 所以透過這一組類別儲存每個Slot的當前被插入的模組資訊
    /// 並在UI中呈現每一個Slot的模組資訊
    /// </summary>
    [Serializable]
    public class SlotInfo
    {
        public SlotInfo()
        { 
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="slotIndex"></param>
        /// <param name="slotSpec"></param>
        public SlotInfo(uint slotIndex, ESIPaser.Slot slotSpec)
        {
            this.SlotIndex = slotIndex;
            this.SlotSpec = slotSpec;
        }

        /// <summary>
        /// Null means nothing is plugged in; PlugModule and UnplugModule set and clear it.
        /// </summary>
        public uint? ModuleIdent { get; set; }

        /// <summary>
        /// 表示該Slot索引號碼
        /// </summary>
        public uint SlotIndex { get; set; }

        /// <summary>
        /// The ESI slot definition that limits which module classes or idents may be plugged in
        /// here.
        /// </summary>
        public ESIPaser.Slot SlotSpec { get; set; }

        /// <summary>
        /// 如果沒有任何模組在 Slot 中
        /// 則此值為 True
        /// 反之則為 False
        /// </summary>
        public bool Empty
        {
            get
            {
                // Null and an empty value are both treated as empty.
                if(ModuleIdent != null)
                {
                    return !ModuleIdent.HasValue;
                }

                return true;
            }
        }
    }
}
