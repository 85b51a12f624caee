namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum FailureType
    {
        None,
        // used by the PLC parameter setting (123)
        DownloadFailByNaN,
    }
}
