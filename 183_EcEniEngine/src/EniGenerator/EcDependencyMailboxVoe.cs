/*
 * Holds one slave's VoE mailbox information object; Update has no effect on it.
 */
namespace EcEniEngine.EniGenerator
{
    internal class EcDependencyMailboxVoe
    {
        public EcInfoMailboxVoe Information { get; set; }

        public EcDependencyMailboxVoe(EcInfoMailboxVoe info)
        {
            Information = info;
        }

        public void Update()
        {
        }
    }
}
