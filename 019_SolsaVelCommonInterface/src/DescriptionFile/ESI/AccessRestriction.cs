/*
 * Lists the EtherCAT states, or pairs of states, for a read or write restriction.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// Read_Restriction / Write_Restriction
    /// </summary>
    public enum AccessRestriction : int
    {
        PreOP = 0,

        PreOP_SafeOP = 1,

        PreOP_OP = 2,

        SafeOP = 3,

        SafeOP_OP = 4,

        OP = 5,
        /// <summary>
        /// Values 6 to 8 follow the state values and are no state combination.
        /// </summary>
        None = 6,
        Unknown = 7,
        SaveOP = 8
    }
}
