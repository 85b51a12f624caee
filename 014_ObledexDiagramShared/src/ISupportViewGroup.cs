/*
 * Implemented by types that expose a read-only ViewGroup named View.
 */
namespace Obledex.Diagram.Shared
{
    public interface ISupportViewGroup
    {
        ViewGroup View { get; }
    }
}
