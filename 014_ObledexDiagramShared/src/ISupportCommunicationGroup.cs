/*
 * Implemented by types that expose a read-only CommunicationGroup named Communication.
 */
namespace Obledex.Diagram.Shared
{
    public interface ISupportCommunicationGroup
    {
        CommunicationGroup Communication { get; }
    }
}
