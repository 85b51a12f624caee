using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Variant selected by bits; each bit selection picks one entry when its bit is set and another
    /// when it is clear.
    /// </summary>
    public interface IBitStringVariantN
    {
        /// <summary>
        /// 用跳轉索引值取得項目
        /// </summary>
        uint Number { get; }

        /// <summary>
        /// 此選項的名稱
        /// 當enum.txt中Class 0xdf的Enumeration[ElementName]=0，用來決定InstanceID
        /// 在工具中此項目所屬選項， C:\Program Files\Common Files\ODVA\Eds\enum.txt 的通用硬體類群定義進行查詢比對
        /// </summary>
        string Name { get; }

        /// <summary>
        /// {help=}
        /// 在工具中此項目所屬的說明檔，若為空白會使用一般工具的說明檔，但理論上不應
        /// </summary>
        string HelpString { get; }

        /// <summary>
        /// USINT
        /// BitStringVariant開關值
        /// </summary>
        object BitSwitchSelector { get; }
        /// <summary>
        /// Tells how to read BitSwitchSelector, which is untyped.
        /// </summary>
        Assembly_BitStringVariant_BitSwitchSelector BitSwitchSelectorField { get; }

        /// <summary>
        /// 開關集合
        /// </summary>
        IReadOnlyList<IBitSelection> BitSelectionList { get; }
    }
}
