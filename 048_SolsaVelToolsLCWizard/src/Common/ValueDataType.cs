namespace SolsaVel.Tools.LCWizard.Common
{
    /// <summary>
    /// Data type of address for LC module
    /// </summary>
    internal enum ValueDataType
    {
        /// <summary>
        /// U16 and S16 share the value 1, as do Fl32 and U32, so a value cannot tell either pair
        /// apart.
        /// </summary>
        U16 = 1,
        S16 = 1,
        Fl32 = 2,
        U32 = 2,
    }
}
