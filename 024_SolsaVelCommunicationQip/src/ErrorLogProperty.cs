namespace SolsaVel.Communication.Qip
{
    /// <summary>
    /// The property word of an error log entry; shown by name where the device's value has one,
    /// else as the number.
    /// </summary>
    public enum ErrorLogProperty : ushort
    {
    }
}
