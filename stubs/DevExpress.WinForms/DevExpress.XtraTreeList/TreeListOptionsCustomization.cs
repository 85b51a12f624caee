// Stand-in for DevExpress XtraTreeList: one of the tree list's option sets.
using System.ComponentModel;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraTreeList
{
    public class TreeListOptionsCustomization : BaseTreeListOptions
    {
        public bool AllowBandResizing { get; set; } = true;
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

        bool allowBandMoving = true;

        [DefaultValue(true)]
        public bool AllowBandMoving
        {
            get { return allowBandMoving; }
            set { if (allowBandMoving == value) return; allowBandMoving = value; BooleanChanged(nameof(AllowBandMoving), value); }
        }

        bool showBandsInCustomizationForm = true;

        [DefaultValue(true)]
        public bool ShowBandsInCustomizationForm
        {
            get { return showBandsInCustomizationForm; }
            set { if (showBandsInCustomizationForm == value) return; showBandsInCustomizationForm = value; BooleanChanged(nameof(ShowBandsInCustomizationForm), value); }
        }

        bool allowQuickHideColumns = true;

        [DefaultValue(true)]
        public bool AllowQuickHideColumns
        {
            get { return allowQuickHideColumns; }
            set { if (allowQuickHideColumns == value) return; allowQuickHideColumns = value; BooleanChanged(nameof(AllowQuickHideColumns), value); }
        }
    }
}
