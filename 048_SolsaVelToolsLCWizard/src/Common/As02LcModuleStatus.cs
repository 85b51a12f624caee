namespace SolsaVel.Tools.LCWizard.Common
{
    /// <summary>
    /// The module detected status of AS02LC-A.
    /// </summary>
    internal enum As02LcModuleStatus
    {
        /// <summary>
        /// Values follow declaration order from 0, so inserting a member shifts all later ones.
        /// </summary>
        LightSignal,
        ChannelOutput,
        ChannelTareWeight,
        ModuleSeries,
        ModuleVersion,
    }
}
