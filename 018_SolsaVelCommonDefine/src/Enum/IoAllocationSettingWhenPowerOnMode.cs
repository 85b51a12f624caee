namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Auto is 0 and is the default.
    /// </summary>
    public enum IoAllocationSettingWhenPowerOnMode
    {
        Auto = 0,
        Manual,
        ManualPlusFlags
    }
}
