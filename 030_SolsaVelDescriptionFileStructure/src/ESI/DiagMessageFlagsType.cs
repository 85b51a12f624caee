/*
 * Carries the optional class, reset, reaction and type flags of a diagnostic message; every member
 * is nullable and stays null unless it is set.
 */
namespace SolsaVel.DescriptionFile.Structure.ESI
{
    using SolsaVel.Common.Interface.DescriptionFile.ESI;

    public sealed class DiagMessageFlagsType : IDiagMessageFlagsType
    {
        public DiagMessageFlagsType()
        {
            this.DiagClass = null;
        }

        public DiagClassType? DiagClass { get; set; }

        public int? DiagReset { get; set; }

        public int? DiagReaction { get; set; }

        public int? DiagType { get; set; }
    }
}
