/*
 * Declares flags that switch off single compatibility checks, and a compatibility option whose
 * members show localized names from the UserInterface resource.
 */
using System.ComponentModel.DataAnnotations;
using SolsaVel.Language;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    /// <summary>
    /// Each member is its own bit, so they combine with OR: IgnoreSeriesCheck | IgnoreVersionCheck
    /// gives 0b0011 and skips both checks.
    /// </summary>
    [System.Flags]
    public enum CompatibilityCheckConditions
    {
        IgnoreSeriesCheck = 0b0001,
        IgnoreVersionCheck = 0b0010,
        IgnoreVoltageParameterCheck = 0b0100,
        IgnorePowerSectionParameterCheck = 0b1000,
    }

    public enum CompatibilityCheckOption
    {
        [Display(ResourceType = typeof(UserInterface), Name = "PartiallyCompatible")]
        Partial,

        [Display(ResourceType = typeof(UserInterface), Name = "FullCompatible")]
        Full,

        [Display(ResourceType = typeof(UserInterface), Name = "ForceWrite")]
        None,
    }
}
