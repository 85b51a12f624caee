// Stand-in for DevExpress Diagram.Core.Native: whether the diagram's selection may be deleted or copied.
using System.Linq;
using DevExpress.Xpf.Diagram;

namespace DevExpress.Diagram.Core.Native
{
    public static class DiagramControlActions
    {
        public static bool CanDeleteSelectedItems(DiagramControl diagram)
        {
            return diagram.SelectedItems.Any(i => i.CanDelete);
        }

        public static bool CanCopySelectedItems(DiagramControl diagram)
        {
            return diagram.SelectedItems.Any();
        }
    }
}
