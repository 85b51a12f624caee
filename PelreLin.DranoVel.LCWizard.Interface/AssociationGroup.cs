using System.Collections.Generic;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.Product.DescriptionFile;

namespace PelreLin.DranoVel.LCWizard
{
    /// <summary>
    /// The wizard's copy of a parameter's association group: when the source parameter (or its
    /// bit) takes the values, the control applies to the destination items. The PLC device (123)
    /// fills it from the module's parameter model.
    /// </summary>
    public class AssociationGroup : IAssociationGroup
    {
        public string SrcParamNo { get; set; }

        public string SrcBitNo { get; set; }

        public string SrcValueText1 { get; set; }

        public string SrcValueText2 { get; set; }

        public string DstValueText { get; set; }

        public AssociationCondition Condition { get; set; }

        public AssociationControl Control { get; set; }

        public List<IAssociationItem> AssociationItemsList { get; set; }
    }

    /// <summary>A destination of an association group: group, parameter and bit numbers.</summary>
    public class AssociationItem : IAssociationItem
    {
        public string DstGroupNo { get; set; }

        public string DstParamNo { get; set; }

        public string DstBitNo { get; set; }

        public void Dispose()
        {
        }
    }
}
