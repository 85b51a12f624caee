// Stand-in for DevExpress XtraTreeList.StyleFormatConditions: a format rule bound to a column or to the whole row.
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.StyleFormatConditions
{
    public class TreeListFormatRule
    {
        public bool ApplyToRow { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public string Name { get; set; }
        public TreeListColumn Column { get; set; }
        public string ColumnName { get; set; }
        public FormatConditionRuleBase Rule { get; set; }
    }
}
