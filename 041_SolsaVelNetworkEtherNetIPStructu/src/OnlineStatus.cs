/*
 * Three online states, shown by fixed display names rather than resource lookups.
 */
using SolsaVel.Language;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public enum OnlineStatus
    {
        [Display(Name = "Ok")]
        OK,

        [Display(Name = "N/A")]
        NA,

        [Display(Name = "NG")]
        NG
    }
}
