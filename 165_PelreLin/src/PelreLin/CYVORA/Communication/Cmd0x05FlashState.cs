/*
 * Command 0x05 erase results; NA is 0x09, just past the single-bit codes 0x01 to 0x08.
 */
namespace PelreLin.CYVORA.Communication
{
    public enum Cmd0x05FlashState
    {
        UserFlashEraseComplete = 0x01,
        LoaderFlashEraseComplet = 0x02,
        DataFlashEraseComplete = 0x04,
        UserFlashEraseError = 0x08,
        NA = 0x09
    }



}
