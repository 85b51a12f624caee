// Stand-in for DevExpress XtraTreeList: one of the tree list's option sets.
using DevExpress.Utils.Controls;

namespace DevExpress.XtraTreeList
{
    public class TreeListOptionsPrint : BaseTreeListOptions
    {
        public bool PrintHorzLines { get; set; } = true;
        public bool PrintPageHeader { get; set; } = true;
        public bool PrintReportFooter { get; set; } = true;
        public bool PrintVertLines { get; set; } = true;
        public bool AutoRowHeight { get; set; } = true;
        public bool AutoWidth { get; set; } = true;
    }
}
