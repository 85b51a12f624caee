// Stand-in for DevExpress XtraTreeList.StyleFormatConditions: a legacy format condition of the tree list.
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.StyleFormatConditions
{
    public class StyleFormatCondition
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool ApplyToRow { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public string Name { get; set; }
        public TreeListColumn Column { get; set; }
        public string ColumnName { get; set; }
        public FormatConditionEnum Condition { get; set; }
        public string Expression { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
    }
}
