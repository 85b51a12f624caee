// Stand-in for DevExpress XtraTreeList: the tree list's filter options.
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraTreeList
{
    public class TreeListOptionsFilter : BaseTreeListOptions
    {
        public DevExpress.Utils.DefaultBoolean ShowCustomFunctions { get; set; }
        FilterMode filterMode;
        DefaultBoolean allowAutoFilterConditionChange = DefaultBoolean.Default;

        [DefaultValue(FilterMode.Default)]
        public FilterMode FilterMode
        {
            get { return filterMode; }
            set
            {
                if (filterMode == value) return;
                var old = filterMode;
                filterMode = value;
                OnChanged(new BaseOptionChangedEventArgs(nameof(FilterMode), old, value));
            }
        }

        [DefaultValue(DefaultBoolean.Default)]
        public DefaultBoolean AllowAutoFilterConditionChange
        {
            get { return allowAutoFilterConditionChange; }
            set
            {
                if (allowAutoFilterConditionChange == value) return;
                var old = allowAutoFilterConditionChange;
                allowAutoFilterConditionChange = value;
                OnChanged(new BaseOptionChangedEventArgs(nameof(AllowAutoFilterConditionChange), old, value));
            }
        }

        bool expandNodesOnFiltering;

        /// <summary>Expands the parents of the nodes that a filter leaves shown.</summary>
        [DefaultValue(false)]
        public bool ExpandNodesOnFiltering
        {
            get { return expandNodesOnFiltering; }
            set { if (expandNodesOnFiltering == value) return; expandNodesOnFiltering = value; OnChanged(new BaseOptionChangedEventArgs(nameof(ExpandNodesOnFiltering), !value, value)); }
        }

        bool allowFilterEditor = true;

        [DefaultValue(true)]
        public bool AllowFilterEditor
        {
            get { return allowFilterEditor; }
            set { if (allowFilterEditor == value) return; allowFilterEditor = value; BooleanChanged(nameof(AllowFilterEditor), value); }
        }
    }
}
