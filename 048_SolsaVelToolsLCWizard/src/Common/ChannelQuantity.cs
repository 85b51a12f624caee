namespace SolsaVel.Tools.LCWizard.Common
{
    /// <summary>
    /// Channel quantity
    /// </summary>
    internal enum ChannelQuantity
    {
        /// <summary>
        /// Sizes ChannelValueList and TareWeightValueList, so channel indexes run from 0 to 1.
        /// </summary>
        AS02LC = 2,
    }
}
