namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Values run 0 to 3 in declaration order, so inserting a member shifts every later value.
    /// </summary>
    public enum ASCanPortWorkingMode
    {
        AS_Remote_Communication = 0,
        Obledex_Special_Driver_And_AS_Remote_Mode,
        CANopen_DS301,
        Obledex_Special_Driver_And_CANopen_DS301_mode
    }
}
