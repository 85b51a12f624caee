/*
 * Command 0x06 acknowledge results; NA is 5, outside the codes 1, 2 and 4.
 */
namespace PelreLin.CYVORA.Communication
{
    public enum Cmd0x06AckState
    {
        Complete = 0x01,
        DataError = 0x02,
        CRC_Error = 0x04,
        NA = 5
    }
}
