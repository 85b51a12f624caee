// 120's version of the EnumConverter in 038's EtherCatSlaveOptionType, on 120's own types.
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Network.EtherCAT.SlaveOptions
{
    internal static class EnumConverter
    {
        /// <summary>
        /// Unlike GetName, an unknown value throws here, so an unmapped enum member cannot be saved
        /// silently.
        /// </summary>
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
                    throw new System.ArgumentOutOfRangeException(nameof(t));
            }
        }
        /// <summary>
        /// Throws on any value not listed, so a project file holding an unknown value fails on load
        /// instead of falling back to a default.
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
        /// Only cyclic and state-change mailbox modes exist in the file format; any other value
        /// throws.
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
        /// Inverse of the mapping above; keep both in step when a mode is added.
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
