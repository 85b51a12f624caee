/*
 * Implemented by types that expose a read-only ToolGroup named Tool.
 */
namespace Obledex.Diagram.Shared
{
    public interface ISupportToolGroup
    {
        ToolGroup Tool { get; }
    }
}
