/*
 * Lets a container hand out its DiagramViewBase through one accessor.
 */
namespace Obledex.Diagram.Shared
{
    public interface IDiagramViewContainer
    {
        DiagramViewBase GetDiagramViewBase();
    }
}
