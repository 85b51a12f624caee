/*
 * Command 0x07 acknowledge results: Complete 1, CRC_Error 2, NA 3.
 */
namespace PelreLin.CYVORA.Communication
{
    public enum Cmd0x07AckState
    {
        Complete = 0x01,
        CRC_Error = 0x02,
        NA = 3
    }
}
