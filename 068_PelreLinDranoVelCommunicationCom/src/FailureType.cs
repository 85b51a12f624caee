namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum FailureType
    {
        None,
        // used by the PLC parameter setting (123)
        DownloadFailByNaN,
        // used by 119 (network configuration)
        Connect2DiffCtr, DeviceLabelDifferent, IPMisMatchForStation, Incompatible, IsNotDefined
    }
}
