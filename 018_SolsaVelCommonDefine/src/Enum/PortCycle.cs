/*
 * Port cycle modes with fixed values 0 to 5; the first three carry Display attributes whose names
 * are keys into the UserInterface resources, while the last three carry no attribute.
 */
using SolsaVel.Define.Language;
using System;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    public enum PortCycle
    {
        [Display(Name = "FreeRun", ResourceType = typeof(UserInterface))]
        FreeRun = 0,
        [Display(Name = "FixedValue", ResourceType = typeof(UserInterface))]
        FixedValue = 1,
        [Display(Name = "MessageSynchronization", ResourceType = typeof(UserInterface))]
        MessageSynchronization = 2,
        // Members that the network device model names.
        A = 3,
        IPT_1_8_ms = 4,
        TM1 = 5,
    }
}
