/*
 * Holds a slave's FoE mailbox information; its Update does nothing, so no FoE init commands come
 * from here.
 */
namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// FoE dependency
    /// </summary>
    internal class EcDependencyMailboxFoe
    {
        public EcInfoMailboxFoe Information { get; set; }

        public EcDependencyMailboxFoe(EcInfoMailboxFoe info)
        {
            Information = info;
        }

        public void Update()
        {
        }
    }
}
