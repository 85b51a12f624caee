/*
 * Declares a read-only association record: a source parameter and bit with value texts, a
 * condition and a control, plus the destination items they apply to.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using System.Collections.Generic;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// 聯集群組資料界面介面
    /// </summary>
    public interface IAssociationGroup
    {
        string SrcParamNo { get; }

        string SrcBitNo { get; }

        string SrcValueText1 { get; }

        string SrcValueText2 { get; }

        string DstValueText { get; }

        AssociationCondition Condition { get; }

        AssociationControl Control { get; }

        List<IAssociationItem> AssociationItemsList { get; }
    }
}
