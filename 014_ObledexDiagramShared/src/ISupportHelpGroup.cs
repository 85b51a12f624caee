/*
 * Implemented by types that expose a read-only HelpGroup named Help.
 */
namespace Obledex.Diagram.Shared
{
    public interface ISupportHelpGroup
    {
        HelpGroup Help { get; }
    }
}
