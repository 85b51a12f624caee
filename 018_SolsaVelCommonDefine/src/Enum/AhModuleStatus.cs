namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// DISABLE is 0, so a default-initialized value reads as disabled.
    /// </summary>
    public enum AhModuleStatus
    {
        DISABLE = 0,
        RUN = 1,
        STOP = 2,
        Enable,
        Disable,
        TemporaryRun,
        // Members that the network model (036) names.
        Normal = 6,
        Mismatch = 7,
    }
}
