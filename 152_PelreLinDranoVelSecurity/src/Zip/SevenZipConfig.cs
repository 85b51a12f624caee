namespace PelreLin.DranoVel.Security.Zip
{
    /// <summary>
    /// Settings of ZipService.Zip for the controller's source-code pack (pack version 1003, 123's AS download);
    /// the same settings as ZipConfig, ZipType chosen by the caller.
    /// </summary>
    public class SevenZipConfig : ZipConfig
    {
    }

    /// <summary>
    /// Settings of ZipService.UnzipOnce for a source-code pack of version 1003 (123's AS upload); existing files
    /// are overwritten, as the pack replaces the project's temporary copy.
    /// </summary>
    public class UnsevenzipConfig : UnzipConfig
    {
        public UnsevenzipConfig()
        {
            ExtractExisting = Ionic.Zip.ExtractExistingFileAction.OverwriteSilently;
        }
    }
}
