namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// The Modbus serial transmission mode of a UART link.
    /// </summary>
    public enum Mode
    {
        ASCII,
        RTU,
    }
}
