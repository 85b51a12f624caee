/*
 * Command 0x04 check results: Pass is 0, each error is a single bit from 0x01 to 0x40, and NA is
 * 0x41.
 */
namespace PelreLin.CYVORA.Communication
{
    public enum Cmd0x04ErrorState
    {
        Pass = 0x00,
        ProductError = 0x01,
        MachineError = 0x02,
        HWVersionError = 0x04,
        LoaderVersionError = 0x08,
        DecryptError = 0x10,
        MCU_ID_Error = 0x20,
        APPCodeSizeTooBig = 0x40,
        NA = 0x41
    }
}
