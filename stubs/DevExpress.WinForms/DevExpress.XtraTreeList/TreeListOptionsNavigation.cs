// Stand-in for DevExpress XtraTreeList: one of the tree list's option sets.
using System.ComponentModel;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraTreeList
{
    public class TreeListOptionsNavigation : BaseTreeListOptions
    {
        bool useTabKey = false;

        [DefaultValue(false)]
        public bool UseTabKey
        {
            get { return useTabKey; }
            set { if (useTabKey == value) return; useTabKey = value; BooleanChanged(nameof(UseTabKey), value); }
        }
    }
}
