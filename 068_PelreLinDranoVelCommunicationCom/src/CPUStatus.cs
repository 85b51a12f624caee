namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum CPUStatus
    {
        UNKNOWN,
        RUN,
        STOP,
        DVP_Unknown,
        DVP_Running,
        DVP_Stopped,
        // used by the PLC devices (123): a status request cancelled by the user
        Canceled
    }
}
