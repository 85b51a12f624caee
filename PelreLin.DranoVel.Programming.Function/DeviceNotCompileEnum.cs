namespace PelreLin.DranoVel.Programming.Function
{
    /// <summary>
    /// The answer of the dialogs asked when the device's program is not compiled or differs from the project:
    /// UnDefine until the user picks one, None when nothing is to be done; the AS family answers with the upper-case modes,
    /// the DVP family with the others.
    /// </summary>
    public enum DeviceNotCompileEnum
    {
        UnDefine,
        None,
        DEVICE_OFFNLINE,
        DOWNLOAD_MODE,
        UPDATE_MODE,
        Goto_COMPILE,
        GoOnLine,
        DownloadOnly,
        CompileAfterOnlineBeforeDownload,
        CompileAfterTransferBeforeDownload,
    }
}
