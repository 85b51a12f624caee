/*
 * Download progress and result states used for display. Members carrying a LanguageKey attribute
 * map to a localization key for their text, while Dependency, Partially_Done and X_UPGRADE carry
 * none. Values are implicit, following declaration order from ReadyForDownload as 0.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Product.Function
{
    public enum DownloadStatus
    {
        [LanguageKey("COM_DOWNLOAD_READY_FOR_DOWNLOAD")]
        ReadyForDownload,

        [LanguageKey("COM_DOWNLOAD_DOWNLOADING")]
        Downloading,

        [LanguageKey("COM_DOWNLOAD_SUCCESS")]
        Success,

        [LanguageKey("COM_DOWNLOAD_FAILURE")]
        Failure,

        [LanguageKey("COM_DOWNLOAD_NOT_AVAILABLE")]
        NotAvailable,

        [LanguageKey("COM_DOWNLOAD_PERCENT")]
        Percent,

        [LanguageKey("BOP_Warning")]
        Warning,

		[LanguageKey("")]
        None,
        // used by the PLC download (123)
        Dependency,
        // used by the PLC devices (123) download items
        Partially_Done, X_UPGRADE
    }
}
