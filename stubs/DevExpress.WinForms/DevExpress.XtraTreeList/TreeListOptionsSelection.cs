// Stand-in for DevExpress XtraTreeList: one of the tree list's option sets.
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraTreeList
{
    public class TreeListOptionsSelection : BaseTreeListOptions
    {
        bool selectNodesOnRightClick = false;

        [DefaultValue(false)]
        public bool SelectNodesOnRightClick
        {
            get { return selectNodesOnRightClick; }
            set { if (selectNodesOnRightClick == value) return; selectNodesOnRightClick = value; BooleanChanged(nameof(SelectNodesOnRightClick), value); }
        }

        bool enableAppearanceFocusedRow = true;

        [DefaultValue(true)]
        public bool EnableAppearanceFocusedRow
        {
            get { return enableAppearanceFocusedRow; }
            set { if (enableAppearanceFocusedRow == value) return; enableAppearanceFocusedRow = value; BooleanChanged(nameof(EnableAppearanceFocusedRow), value); }
        }

        bool enableAppearanceFocusedCell = true;

        [DefaultValue(true)]
        public bool EnableAppearanceFocusedCell
        {
            get { return enableAppearanceFocusedCell; }
            set { if (enableAppearanceFocusedCell == value) return; enableAppearanceFocusedCell = value; BooleanChanged(nameof(EnableAppearanceFocusedCell), value); }
        }

        DefaultBoolean enableAppearanceHotTrackedRow = DefaultBoolean.Default;

        [DefaultValue(DefaultBoolean.Default)]
        public DefaultBoolean EnableAppearanceHotTrackedRow
        {
            get { return enableAppearanceHotTrackedRow; }
            set { if (enableAppearanceHotTrackedRow == value) return; var old = enableAppearanceHotTrackedRow; enableAppearanceHotTrackedRow = value; OnChanged(new DevExpress.Utils.BaseOptionChangedEventArgs(nameof(EnableAppearanceHotTrackedRow), old, value)); }
        }
    }
}
