/*
 * Implemented by types that expose a read-only BarStatus through one property.
 */
namespace Obledex.Diagram.Shared
{
    public interface ISupportBarStatus
    {
        BarStatus BarStatus { get; }
    }
}
