/*
 * Port choices; DEFAULT comes first, so it is default(Port).
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    /// <summary>
    /// 埠位
    /// </summary>
    public enum Port
    {
        DEFAULT,
        A,
        B,
        C,
        D
    }
}
