namespace PelreLin.DranoVel.Product.Function
{
    /// <summary>
    /// Error reported by the device for a transfer. NO_ERROR is 0, the default value.
    /// </summary>
    public enum DownloadUploadErrorCode
    {
        NO_ERROR,
        OPEN_FILE_FAILED,
        NOT_SUPPORT_VERSION,
        WRONG_ACCESS_CODE,
        WRONG_COMMAND,
        WRONG_FILE_COUNT,
        INVALID_FILE_INDEX,
        REQUIREMENT_NOT_EXIST
    }
}
