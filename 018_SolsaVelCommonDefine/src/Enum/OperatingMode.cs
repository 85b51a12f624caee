using SolsaVel.Define.Language;
using System;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Each member's Display name is a UserInterface resource key.
    /// </summary>
    public enum OperatingMode
    {
        /// <summary>
        /// Inactive
        /// </summary>
        [Display(Name = "Inactive", ResourceType = typeof(UserInterface))]
        Inactive = 0,
        /// <summary>
        /// DO
        /// </summary>
        [Display(Name = "DigitalOutput", ResourceType = typeof(UserInterface))]
        DigitalOutput = 1,
        /// <summary>
        /// DI
        /// </summary>
        [Display(Name = "DigitalInput", ResourceType = typeof(UserInterface))]
        DigitalInput = 2,
        /// <summary>
        /// Fix Mode
        /// </summary>
        [Display(Name = "FixMode", ResourceType = typeof(UserInterface))]
        FixedMode = 3,
        // Members that the network device model names.
        IOLink_mode = 4,
        None = 5,
        SIO = 6,
        Standard_IO_mode_DI = 7,
        Standard_IO_mode_DO = 8,
        // Members that the AS device view (006) names.
        IOLinkMode,
    }
}
