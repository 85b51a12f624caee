// Stand-in for DevExpress XtraLayout: a cell that shows only its caption (drawn as the caption of a control cell).
namespace DevExpress.XtraLayout
{
    public class SimpleLabelItem : LayoutControlItem
    {
    }
}
