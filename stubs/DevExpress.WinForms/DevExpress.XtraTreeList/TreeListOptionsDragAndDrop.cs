// Stand-in for DevExpress XtraTreeList: one of the tree list's option sets.
using System.ComponentModel;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraTreeList
{
    public class TreeListOptionsDragAndDrop : BaseTreeListOptions
    {

        DragNodesMode dragNodesMode = DragNodesMode.None;

        [DefaultValue(DragNodesMode.None)]
        public DragNodesMode DragNodesMode
        {
            get { return dragNodesMode; }
            set { if (dragNodesMode == value) return; var old = dragNodesMode; dragNodesMode = value; OnChanged(new DevExpress.Utils.BaseOptionChangedEventArgs(nameof(DragNodesMode), old, value)); }
        }
    }
}
