/*
 * Overall outcomes with implicit values: None 0, Pass 1, Fail 2, Exception 3, then Cmd0x01 through
 * Cmd0x0B as 4 to 14.
 */
namespace PelreLin.CYVORA.Communication
{
    public enum ErrorState
    {
        None,
        Pass,
        Fail,
        Exception,
        Cmd0x01,
        Cmd0x02,
        Cmd0x03,
        Cmd0x04,
        Cmd0x05,
        Cmd0x06,
        Cmd0x07,
        Cmd0x08,
        Cmd0x09,
        Cmd0x0A,
        Cmd0x0B
    }
}
