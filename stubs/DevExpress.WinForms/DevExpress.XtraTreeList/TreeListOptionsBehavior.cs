// Stand-in for DevExpress XtraTreeList: how the tree list behaves.
using System.ComponentModel;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraTreeList
{
    public class TreeListOptionsBehavior : BaseTreeListOptions
    {
        public bool AutoSelectAllInEditor { get; set; } = true;
        /// <summary>Checking a node checks its children, and a partly checked parent shows the indeterminate state.</summary>
        public bool AllowRecursiveNodeChecking { get; set; }

        bool editable = true;

        [DefaultValue(true)]
        public bool Editable
        {
            get { return editable; }
            set { if (editable == value) return; editable = value; BooleanChanged(nameof(Editable), value); }
        }

        bool autoScrollOnSorting = true;

        [DefaultValue(true)]
        public bool AutoScrollOnSorting
        {
            get { return autoScrollOnSorting; }
            set { if (autoScrollOnSorting == value) return; autoScrollOnSorting = value; BooleanChanged(nameof(AutoScrollOnSorting), value); }
        }

        bool smartMouseHover = true;

        [DefaultValue(true)]
        public bool SmartMouseHover
        {
            get { return smartMouseHover; }
            set { if (smartMouseHover == value) return; smartMouseHover = value; BooleanChanged(nameof(SmartMouseHover), value); }
        }

        bool readOnly = false;

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set { if (readOnly == value) return; readOnly = value; BooleanChanged(nameof(ReadOnly), value); }
        }

        bool populateServiceColumns = false;

        [DefaultValue(false)]
        public bool PopulateServiceColumns
        {
            get { return populateServiceColumns; }
            set { if (populateServiceColumns == value) return; populateServiceColumns = value; BooleanChanged(nameof(PopulateServiceColumns), value); }
        }
        public bool ShowToolTips { get; set; } = true;
    }
}
