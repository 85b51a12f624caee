// Stand-in for DevExpress XtraDiagram: the object a WinForms diagram item shows (its Tag), as the item interface gives it.
using DevExpress.Diagram.Core;

namespace DevExpress.XtraDiagram
{
    public partial class DiagramItem
    {
        object IDiagramItem.DataContext => Tag;
    }
}
