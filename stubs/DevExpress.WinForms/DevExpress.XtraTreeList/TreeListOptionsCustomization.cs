// Stand-in for DevExpress XtraTreeList: one of the tree list's option sets.
using System.ComponentModel;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraTreeList
{
    public class TreeListOptionsCustomization : BaseTreeListOptions
    {
        bool allowFilter = true;

        [DefaultValue(true)]
        public bool AllowFilter
        {
            get { return allowFilter; }
            set { if (allowFilter == value) return; allowFilter = value; BooleanChanged(nameof(AllowFilter), value); }
        }

        bool allowColumnMoving = true;

        [DefaultValue(true)]
        public bool AllowColumnMoving
        {
            get { return allowColumnMoving; }
            set { if (allowColumnMoving == value) return; allowColumnMoving = value; BooleanChanged(nameof(AllowColumnMoving), value); }
        }

        bool allowSort = true;

        [DefaultValue(true)]
        public bool AllowSort
        {
            get { return allowSort; }
            set { if (allowSort == value) return; allowSort = value; BooleanChanged(nameof(AllowSort), value); }
        }
    }
}
