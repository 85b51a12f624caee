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
        // added for 117 (motion controller)
        NotHaveMCPS05HMI,
        // added for 163 (VFD): the outcomes of the VFD's online check
        AddressesContinuous,
        NoProjectAndNotCompiled,
        NoModifyProject,
        NoDownloadProject
    }
}
