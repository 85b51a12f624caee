namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// The protocol a function card of the serial communication module runs, as its protocol
    /// parameter holds it.
    /// </summary>
    public enum AS00SCM_FunctionCardProtocol : ushort
    {
        NA = 0,
        Modbus_RTU = 1,
        Modbus_MAC = 2,
        NotDefined = 0xFFFF,
    }
}
