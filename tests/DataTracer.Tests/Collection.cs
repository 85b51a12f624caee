using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The tests that set the communication manager's port run one after another.</summary>
    [CollectionDefinition("controller")]
    public class ControllerCollection
    {
    }
}
