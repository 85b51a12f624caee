// Stand-in for DevExpress XtraTreeList: the find panel option set.
using System.ComponentModel;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsFind : BaseTreeListOptions
    {

        bool allowFindPanel = false;

        [DefaultValue(false)]
        public bool AllowFindPanel
        {
            get { return allowFindPanel; }
            set { if (allowFindPanel == value) return; allowFindPanel = value; BooleanChanged(nameof(AllowFindPanel), value); }
        }
    }
}
