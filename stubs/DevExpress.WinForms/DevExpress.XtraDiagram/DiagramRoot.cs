// Stand-in for DevExpress XtraDiagram: the diagram's own root item, which stands for the diagram as a whole.
namespace DevExpress.XtraDiagram
{
    public class DiagramRoot : DiagramContainer
    {
    }
}
