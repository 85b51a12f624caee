// Stand-in for DevExpress XtraGrid: how a format condition compares a cell.
namespace DevExpress.XtraGrid
{
    public enum FormatConditionEnum
    {
        None,
        Expression
    }
}
