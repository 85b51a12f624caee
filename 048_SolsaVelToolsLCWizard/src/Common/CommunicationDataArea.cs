namespace SolsaVel.Tools.LCWizard.Common
{
    /// <summary>
    /// LC module communication data area enum.
    /// </summary>
    internal enum CommunicationDataArea
    {
        /// <summary>
        /// Values are explicit and not consecutive. ModuleSetting is 0 and so also the default.
        /// </summary>
        ModuleSetting = 0,
        FromTo = 4,
    }
}
