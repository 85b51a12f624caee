/*
 * Transistor (0) and Relay (1), each displayed under a fixed, unlocalized name.
 */
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    public enum FittingType
    {
        [Display(Name = "Transistor")]
        Transistor = 0,

        [Display(Name = "Relay")]
        Relay = 1,
    }
}
