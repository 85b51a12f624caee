/*
 * Implemented by types that expose a read-only FileGroup named File.
 */
namespace Obledex.Diagram.Shared
{
    public interface ISupportFileGroup
    {
        FileGroup File { get; }
    }
}
