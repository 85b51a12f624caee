/*
 * Mailbox handling for a slave: Cyclic is 0 and State Change is 1, each with a Display name.
 */
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Network.EtherCAT.SlaveOptions
{
    public enum MailboxMode
    {
        [Display(Name = "Cyclic")]
        Cyclic = 0,
        [Display(Name = "State Change")]
        StateChange = 1
    }
}
