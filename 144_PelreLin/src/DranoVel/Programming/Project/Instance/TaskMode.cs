using System.ComponentModel;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.Project.Instance
{
    /// <summary>
    /// No explicit values: any stored numeric value depends on this member order.
    /// </summary>
    public enum TaskMode
    {
        [Description("Cyclic")]
        [LanguageKey("PRG_TaskCyclic")]
        Cyclic,
        [Description("Freewheeling")]
        [LanguageKey("PRG_TaskFreewheeling")]
        Freewheeling,
        [Description("Event")]
        [LanguageKey("PRG_TaskEvent")]
        Event,
        [Description("Initial")]
        [LanguageKey("PRG_TaskInitial")]
        Initial,
        /// <summary>
        /// This member's language key uses a BOP_ prefix, unlike the PRG_ keys of the others.
        /// </summary>
        [Description("Motion")]
        [LanguageKey("BOP_Motion")]
        Motion,
        /// <summary>
        /// The cyclic root task of a Corner controller (096 compiles it with its interval).
        /// </summary>
        [Description("RootCyclic")]
        [LanguageKey("PRG_TaskRootCyclic")]
        RootCyclic,
        // Members the motion controller (117) uses, beside the ones above.
        Iec, MASTER, MotionMonitoring, Pos, TIME_INTERVAL,
        // used by the PLC devices (123) task options
        Servo, Freeze, Synchronous
    }
}
