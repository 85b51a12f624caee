/*
 * Language codes read as two-byte values: English 0 through Swedish 0x0B, with NoLanguage 0xFFFF,
 * every bit set.
 */
namespace PelreLin.CYVORA.Communication
{
    public enum LanguageEnum
    {
        English = 0x00,
        Tradition_Chinese = 0x01,
        Simple_Chinese = 0x02,
        Turkish = 0x03,
        Portugues = 0x04,
        Spanish = 0x05,
        Franch = 0x06,
        Russian = 0x07,
        Polish = 0x08,
        German = 0x09,
        Italian = 0x0A,
        Swedish = 0x0B,
        NoLanguage = 0xFFFF
    }
}
