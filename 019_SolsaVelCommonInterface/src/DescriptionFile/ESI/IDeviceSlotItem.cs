using System.Collections.Generic;
using System.Drawing;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// 工作站的擴充模組 Slot 資訊(IModuleIdent)
    /// </summary>
    public interface IDeviceSlotItem
    {
        IReadOnlyList<INameType> NameList { get; }

        string DisplayName { get; }

        /// <summary>
        /// Null when the slot belongs to no group.
        /// </summary>
        uint? SlotGroup { get; }

        /// <summary>
        ///   The number of minimum instances of this slot. The start address is sto
        ///   red in the offset in the SlotIndexIncrement.
        /// </summary>
        uint MinInstances { get; }

        /// <summary>
        ///   The number of maximum instances of this slot. The start address is sto
        ///   red in the offset in the SlotIndexIncrement.
        /// </summary>
        uint MaxInstances { get; }

        uint? SlotPdoIncrement { get; }

        uint? SlotGroupPdoIncrement { get; }

        uint? SlotIndexIncrement { get; }

        /// <summary>
        ///   The objects defined here have to be added on the Slot Group Level to th
        ///   e ObjectSet
        /// </summary>
        uint? SlotGroupIndexIncrement { get; }

        /// <summary>
        ///   可共存的模組。此測試要求檢檔須有 ModuleClass 和 Module 的設定（應該被要求）
        /// </summary>
        IReadOnlyList<IModuleClass> ModuleClassList { get; }

        /// <summary>
        ///   可共存的模組。此測試要求檢檔須有 ModuleClass 和 Module 的設定（應該被要求）
        /// </summary>
        IReadOnlyList<IModuleIdent> ModuleIdentList { get; }

        Bitmap Image { get; }
    }
}
