/*
 * Maps revision-number-check and mailbox-mode enums to other forms: a display name for each
 * revision check type, and converters in both directions between the runtime enums and the
 * project-file enums. Each converter pair is a mutual inverse over the listed members, so a value
 * such as EEqOrG goes to EEqOrGrt and back to EEqOrG. Names fall back to "UNDEF" for an unlisted
 * value, while the converters throw ArgumentOutOfRangeException instead.
 */
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.EtherCAT.SlaveOptions
{
    /// <summary>
    /// Re Values:
    ///  - None
    ///  - Equal
    ///  - LowWordEqual
    ///  - HighWordEqual
    ///  - EqOrGrt
    ///  - LowWordEqHighWordEqOrGrt
    ///  - HighWordEqLowWordEqOrGrt
    /// </summary>
    public static class RevisionNumberCheckTypeHelper
    {
        /// <summary>
        /// Extension method giving a short upper-case code per check type, matching the value list
        /// in the summary above; for example ELwEqHwEqOrG gives "LW_EQ_HW_EQ_OR_G".
        /// </summary>
        public static string GetName(this RevisionNumberCheckType input)
        {
            switch (input)
            {
                case RevisionNumberCheckType.ENone:
                    return "NONE";
                case RevisionNumberCheckType.EEq:
                    return "EQ";
                case RevisionNumberCheckType.ELwEq:
                    return "LW_EQ";
                case RevisionNumberCheckType.EHwEq:
                    return "HW_EQ";
                case RevisionNumberCheckType.EEqOrG:
                    return "EQ_OR_G";
                case RevisionNumberCheckType.ELwEqHwEqOrG:
                    return "LW_EQ_HW_EQ_OR_G";
                case RevisionNumberCheckType.EHwEqLwEqOrG:
                    return "HW_EQ_LW_EQ_OR_G";
                // Any value outside the seven cases, such as an integer cast to the enum, yields
                // "UNDEF" rather than an exception.
                default:
                    return "UNDEF";
            }
        }
    }

    /// <summary>
    /// Two-way translation between the runtime enums and their Project-prefixed counterparts from
    /// the project-file namespace; each pair of overloads is chosen by the argument's enum type.
    /// </summary>
    internal static class EnumConverter
    {
        internal static ProjectRevisionNumberCheckType ConvertRevisionNumberCheckType(RevisionNumberCheckType t)
        {
            switch (t)
            {
                case RevisionNumberCheckType.ENone:
                    return ProjectRevisionNumberCheckType.ENone;
                case RevisionNumberCheckType.EEq:
                    return ProjectRevisionNumberCheckType.EEqual;
                case RevisionNumberCheckType.EEqOrG:
                    return ProjectRevisionNumberCheckType.EEqOrGrt;
                case RevisionNumberCheckType.ELwEq:
                    return ProjectRevisionNumberCheckType.ELowWordEqual;
                case RevisionNumberCheckType.ELwEqHwEqOrG:
                    return ProjectRevisionNumberCheckType.ELowWordEqHighWordEqOrGrt;
                case RevisionNumberCheckType.EHwEq:
                    return ProjectRevisionNumberCheckType.EHighWordEqual;
                case RevisionNumberCheckType.EHwEqLwEqOrG:
                    return ProjectRevisionNumberCheckType.EHighWordEqLowWordEqOrGrt;
                default:
                    // An unlisted value throws, so a new enum member needs a case here and in the
                    // reverse overload to keep round trips working.
                    throw new System.ArgumentOutOfRangeException(nameof(t));
            }
        }
        /// <summary>
        /// Reverse of the overload above: ProjectRevisionNumberCheckType.EEqual maps back to EEq,
        /// and so on, case for case.
        /// </summary>
        internal static RevisionNumberCheckType ConvertRevisionNumberCheckType(ProjectRevisionNumberCheckType t)
        {
            switch (t)
            {
                case ProjectRevisionNumberCheckType.ENone:
                    return RevisionNumberCheckType.ENone;
                case ProjectRevisionNumberCheckType.EEqual:
                    return RevisionNumberCheckType.EEq;
                case ProjectRevisionNumberCheckType.EEqOrGrt:
                    return RevisionNumberCheckType.EEqOrG;
                case ProjectRevisionNumberCheckType.ELowWordEqual:
                    return RevisionNumberCheckType.ELwEq;
                case ProjectRevisionNumberCheckType.ELowWordEqHighWordEqOrGrt:
                    return RevisionNumberCheckType.ELwEqHwEqOrG;
                case ProjectRevisionNumberCheckType.EHighWordEqual:
                    return RevisionNumberCheckType.EHwEq;
                case ProjectRevisionNumberCheckType.EHighWordEqLowWordEqOrGrt:
                    return RevisionNumberCheckType.EHwEqLwEqOrG;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(t));
            }
        }

        /// <summary>
        /// Only Cyclic and StateChange are mapped, to ECyclic and EChange respectively; anything
        /// else throws.
        /// </summary>
        internal static ProjectMailboxMode ConvertMailboxMode(MailboxMode t)
        {
            switch (t)
            {
                case MailboxMode.Cyclic:
                    return ProjectMailboxMode.ECyclic;
                case MailboxMode.StateChange:
                    return ProjectMailboxMode.EChange;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(t));
            }
        }

        /// <summary>
        /// Inverse of ConvertMailboxMode above, so ECyclic returns Cyclic and EChange returns
        /// StateChange.
        /// </summary>
        internal static MailboxMode ConvertMailboxMode(ProjectMailboxMode t)
        {
            switch (t)
            {
                case ProjectMailboxMode.ECyclic:
                    return MailboxMode.Cyclic;
                case ProjectMailboxMode.EChange:
                    return MailboxMode.StateChange;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(t));
            }
        }
    }
}
