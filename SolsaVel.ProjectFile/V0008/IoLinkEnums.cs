namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// How the digital input/output pin of an IO-Link port is used.
    /// </summary>
    public enum DIDOType
    {
        NoDiDo = 0,
        Input = 1,
        DA = 2,
    }

    /// <summary>
    /// Data storage setting of an IO-Link port.
    /// </summary>
    public enum DataStorage
    {
        None = 0,
        Disable = 1,
        Deactivate = 2,
        Automatic = 3,
        WrittenDuringStartup = 4,
        // Members that the AS device view (006) names.
        Disable_DSC,
        Enable_DSC,
        Enable_DSC_Without_Upload,
        UploadAfterPowerOn,
        Upload_DownloadAuto,
    }

}

namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// The data type of a logged register.
    /// </summary>
    public enum Format
    {
        BOOLEAN = 0,
        UINT16 = 1,
        INT16 = 2,
        UINT32 = 3,
        INT32 = 4,
        SINGLE = 5,
        STRING = 6,
    }
}
