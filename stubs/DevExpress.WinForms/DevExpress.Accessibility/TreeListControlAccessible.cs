// Stand-in for DevExpress Accessibility: the tree list as seen by accessibility clients.
using System.Windows.Forms;

namespace DevExpress.Accessibility
{
    public class TreeListControlAccessible : BaseAccessible
    {
        public TreeListControlAccessible(Control treeList) : base(treeList) { }

        /// <summary>The stand-in exposes the tree list as one element: its own id finds it.</summary>
        public BaseAccessible GetAccessibleById(int objectId, int childId)
        {
            return objectId == ObjectId ? this : null;
        }
    }
}
