// Stand-in for DevExpress XtraTreeList: one of the tree list's option sets.
using System.ComponentModel;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraTreeList
{
    public class TreeListOptionsMenu : BaseTreeListOptions
    {
        bool showAutoFilterRowItem = true;

        [DefaultValue(true)]
        public bool ShowAutoFilterRowItem
        {
            get { return showAutoFilterRowItem; }
            set { if (showAutoFilterRowItem == value) return; showAutoFilterRowItem = value; BooleanChanged(nameof(ShowAutoFilterRowItem), value); }
        }

        bool enableColumnMenu = true;

        [DefaultValue(true)]
        public bool EnableColumnMenu
        {
            get { return enableColumnMenu; }
            set { if (enableColumnMenu == value) return; enableColumnMenu = value; BooleanChanged(nameof(EnableColumnMenu), value); }
        }

        bool showExpandCollapseItems = true;

        [DefaultValue(true)]
        public bool ShowExpandCollapseItems
        {
            get { return showExpandCollapseItems; }
            set { if (showExpandCollapseItems == value) return; showExpandCollapseItems = value; BooleanChanged(nameof(ShowExpandCollapseItems), value); }
        }

        bool enableFooterMenu = true;

        [DefaultValue(true)]
        public bool EnableFooterMenu
        {
            get { return enableFooterMenu; }
            set { if (enableFooterMenu == value) return; enableFooterMenu = value; BooleanChanged(nameof(EnableFooterMenu), value); }
        }
        public bool EnableNodeMenu { get; set; } = true;
    }
}
