namespace SolsaVel.Tools.LCWizard.Common
{
    /// <summary>
    /// The id of tree node in the group
    /// </summary>
    internal enum MainTreeNodeId
    {
        /// <summary>
        /// Values start at 2 with no member for 0, so the default of this type matches no member.
        /// </summary>
        ParameterSetting = 2,
        CalibrationProcess = 3,
        Monitor = 4,
    }
}
