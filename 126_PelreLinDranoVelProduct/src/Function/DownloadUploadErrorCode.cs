/*
 * Error codes paired with DownloadUploadStatus by IDeviceCommunication.ReadDownloadUploadResult.
 * NO_ERROR is 0, the default, and values follow declaration order, so inserting a member shifts
 * every later number.
 */
namespace PelreLin.DranoVel.Product.Function
{
    public enum DownloadUploadErrorCode
    {
        NO_ERROR,
        OPEN_FILE_FAILED,
        NOT_SUPPORT_VERSION,
        WRONG_ACCESS_CODE,
        WRONG_COMMAND,
        WRONG_FILE_COUNT,
        INVALID_FILE_INDEX,
        REQUIREMENT_NOT_EXIST,
        // Members the motion controller (117) uses, beside the ones above.
        DOWNLOADING_SIZE_INVALID, DOWNLOADING_WRITE_OPERATION_ERROR, DOWNLOADING_OUT_OF_MEMORY, DOWNLOADED_FILE_CHECKSUM_ERROR, DOWNLOADED_FILE_VERIFY_ERROR, DOWNLOADED_FILE_CHECK_ERROR
    }
}
