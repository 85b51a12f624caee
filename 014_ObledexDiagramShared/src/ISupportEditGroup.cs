/*
 * Implemented by types that expose a read-only EditGroup named Edit.
 */
namespace Obledex.Diagram.Shared
{
    public interface ISupportEditGroup
    {
        EditGroup Edit { get; }
    }
}
