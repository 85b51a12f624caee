namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// An EtherCAT state transition, named by the first letters of its states (I = Init, P = PreOP,
    /// S = SafeOP, O = OP, B = Bootstrap) as in the ESI file.
    /// </summary>
    public enum Transition
    {
        IP,
        PI,
        PS,
        SP,
        SO,
        OS,
        SI,
        OP,
        OI,
        IB,
        BI,
        // Transitions that the EtherCAT network view (009) offers for init commands.
        BS,
        SB
    }
}

namespace SolsaVel.ProjectFile.V0008
{
    public static class TransitionExtension
    {
        /// <summary>The transition as the ENI builder names it ("IP", "PS", ...).</summary>
        public static string GetEniGeneratorKeyword(this Transition transition)
        {
            return transition.ToString();
        }
    }
}
