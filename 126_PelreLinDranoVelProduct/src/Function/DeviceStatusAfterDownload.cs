/*
 * Chooses the device's state after a download; the first three members map to language keys, while
 * None has no LanguageKey.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Product.Function
{
    public enum DeviceStatusAfterDownload
    {
        [LanguageKey("COM_DOWNLOAD_PRIOR_TO_DOWNLOAD")]
        PriorToDownload,

        [LanguageKey("COM_DOWNLOAD_RUN")]
        RUN,

        [LanguageKey("COM_DOWNLOAD_STOP")]
        STOP,
        // added for 117 (motion controller)
        None
    }
}
