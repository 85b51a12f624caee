/*
 * Describes one rack slot: the detailed module types it accepts, the module it holds (null when
 * empty), a default module id and its rectangle. Clone builds an independent slot from these
 * values.
 */
using SolsaVel.Network.DeviceBase;
using System.Collections.Generic;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// 槽資訊
    /// </summary>
    public sealed class SlotInfo
    {
        /// <summary>
        /// 建構
        /// </summary>
        public SlotInfo()
        {
            // A new slot is empty: no accepted types, no module and a zero rectangle, with
            // DefaultModuleId left null.
            SupportModuleTypeList = new List<Define.Enum.DetailModuleType>();
            ModuleInfo = null;
            SlotSize = new System.Windows.Rect(0, 0, 0, 0);
        }

        /// <summary>
        /// 槽支援模組類型清單
        /// </summary>
        public List<Define.Enum.DetailModuleType> SupportModuleTypeList { get; set; }

        /// <summary>
        /// 占有的模組
        /// </summary>
        public ModuleInfo ModuleInfo { get; set; }

        /// <summary>
        /// 預設載入的模組ID
        /// </summary>
        public string DefaultModuleId { get; set; }

        /// <summary>
        /// 槽位寬度
        /// </summary>
        public System.Windows.Rect SlotSize { get; set; }

        /// <summary>
        /// 深層複製
        /// </summary>
        public SlotInfo Clone()
        {
            // DefaultModuleId is not copied, so the clone's is null; an empty slot stays empty
            // through the null-conditional Clone call.
            return new SlotInfo()
            {
                SupportModuleTypeList = Common.Utility.Extension.ConvertExtension.DeepClone(this.SupportModuleTypeList),
                ModuleInfo = this.ModuleInfo?.Clone(),
                SlotSize = Common.Utility.Extension.ConvertExtension.DeepClone(this.SlotSize)
            };
        }
    }
}
