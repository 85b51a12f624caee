namespace PelreLin.DranoVel.Product.Function
{
    /// <summary>
    /// Transfer state polled from the device. It is read together with DownloadUploadErrorCode.
    /// </summary>
    public enum DownloadUploadStatus
    {
        DONE,
        BUSY,
        ERROR,
        // Members the motion controller (117) uses, beside the ones above.
        CLEAR
    }
}
