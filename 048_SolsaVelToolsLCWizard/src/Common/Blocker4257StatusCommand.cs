namespace SolsaVel.Tools.LCWizard.Common
{
    /// <summary>
    /// 4257 block status
    /// </summary>
    internal enum Blocker4257StatusCommand
    {
        /// <summary>
        /// Override is 0, the default of this type, so an unset value reads as Override.
        /// </summary>
        Override = 0x0000,
        Protect = 0x0001,
    }
}
