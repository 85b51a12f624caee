// Stand-in for DevExpress XtraTreeList: the fields that the tree list itself reads from the records.
namespace DevExpress.XtraTreeList
{
    public enum ServiceColumnEnum
    {
        KeyFieldName,
        ParentFieldName,
        ImageIndexFieldName
    }
}
