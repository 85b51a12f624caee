namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Which device range of a module: its inputs or its outputs.
    /// </summary>
    public enum DeviceRangeInOut
    {
        Input,
        Output,
        // Ranges of a rail that lie outside (offboard) or inside the main module's own area, and
        // Dummy where the direction does not matter (a forced start value).
        External,
        Internal,
        Dummy
    }
}
