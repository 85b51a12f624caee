using PelreLin.DranoVel.Product.DescriptionFile;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// One association rule: when the source parameter or bit meets Condition against one or two
    /// source values, Control is applied to every target in AssociationItemsList.
    /// </summary>
    public interface IAssociationGroup
    {
        /// <summary>
        /// 來源參數編號
        /// </summary>
        string SrcParamNo { get; }

        /// <summary>
        /// 來源參數 Bit 編號
        /// </summary>
        string SrcBitNo { get; }

        /// <summary>
        /// 來源參數數值 1
        /// </summary>
        string SrcValueText1 { get; }

        /// <summary>
        /// 來源參數數值 2
        /// </summary>
        string SrcValueText2 { get; }

        /// <summary>
        /// 目的參數數值
        /// </summary>
        string DstValueText { get; }

        /// <summary>
        /// 條件
        /// </summary>
        AssociationCondition Condition { get; }

        /// <summary>
        /// 控制
        /// </summary>
        AssociationControl Control { get; }

        /// <summary>
        /// Combo (radio) group 群組編號
        /// </summary>
        string ComboGrpNo { get; }

        /// <summary>
        /// 關聯項目集合
        /// </summary>
        List<IAssociationItem> AssociationItemsList { get; }
    }
}
