namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Which device range of a module: its inputs or its outputs.
    /// </summary>
    public enum DeviceRangeInOut
    {
        Input,
        Output
    }
}
