// Stand-in for DevExpress XtraDiagram: members the EtherCAT network view (098) calls: z-order one step back, the canvas scroll mode, selection helpers; the stand-in keeps the values.
using System.Collections.Generic;
using System.Linq;
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;

namespace DevExpress.Diagram.Core
{
    public enum ScrollUIMode { Default, Always, Never }

    public static class DiagramExtensionsCore
    {
        /// <summary>The root item stands for the whole page: selecting it clears the selection.</summary>
        public static DiagramItem RootItem(DiagramControl diagram) => null;

        public static void SelectItem(DiagramControl diagram, DiagramItem item, ModifySelectionMode mode)
        {
            if (item == null) diagram.SelectedItems.Clear();
            else diagram.SelectItem(item, mode);
        }
    }
}

namespace DevExpress.XtraDiagram
{
    public partial class DiagramControl
    {
        public ScrollUIMode CanvasScrollMode { get; set; }

        /// <summary>Draws each item one step further back among the items of its container.</summary>
        public void SendItemsBackward(IEnumerable<DiagramItem> items)
        {
            foreach (DiagramItem item in items.ToList())
            {
                DiagramItemCollection owner = item.ParentItem?.Items ?? (item.Diagram == this ? Items : null);
                int index = owner?.IndexOf(item) ?? -1;
                if (index <= 0) continue;
                owner.Remove(item);
                owner.Insert(index - 1, item);
            }
        }
    }

    public partial class DiagramOptionsProtection
    {
        public bool AllowCollapseContainers { get; set; } = true;
    }
}

namespace DevExpress.XtraBars
{
    public partial class BarEditItem
    {
        public int MinWidth { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BestFitMode { None, BestFit, BestFitResizePopup }
}

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemLookUpEdit
    {
        public System.Drawing.Size PopupFormMinSize { get; set; }
        public PopupWidthMode PopupWidthMode { get; set; }
        public DevExpress.XtraEditors.Controls.BestFitMode BestFitMode { get; set; }
    }
}

namespace DevExpress.Diagram.Core
{
    // How many items a click may select: one, several, or none (098 asks for Extended).
    public enum SelectionMode { Single, Multiple, Extended, None }
}

namespace DevExpress.XtraDiagram
{
    public partial class DiagramOptionsBehavior
    {
        public DevExpress.Diagram.Core.SelectionMode SelectionMode { get; set; } = DevExpress.Diagram.Core.SelectionMode.Extended;
    }
}

namespace DevExpress.XtraEditors
{
    public partial class XtraForm
    {
        /// <summary>Whether an MDI child's caption is shown in the parent's title; the stand-in keeps the value.</summary>
        public bool ShowMdiChildCaptionInParentTitle { get; set; }
    }
}
