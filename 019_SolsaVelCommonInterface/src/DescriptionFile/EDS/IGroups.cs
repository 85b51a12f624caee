using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Parameter Group (PARAMETERS_GROUPS)
    /// </summary>
    public interface IGroups
    {
        /// <summary>
        /// This keyword is VERSION NUMBER of the corresponding section.
        /// </summary>
        ushort? Revision { get; }

        /// <summary>
        /// Each instance count is nullable, so a count the file leaves out stays null instead of
        /// becoming zero.
        /// </summary>
        ushort? MaxInst { get; }

        ushort? NumberOfStaticInstances { get; }

        ushort? MaxNumberOfDynamicInstances { get; }

        /// <summary>
        /// [Groups] 的方法
        /// </summary>
        IReadOnlyList<IGroupN> GroupList { get; }
    }
}
