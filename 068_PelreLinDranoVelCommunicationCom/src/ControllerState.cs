namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Operating state of a controller; Stop is 0, so a state that is not 0 is running.
    /// </summary>
    public enum ControllerState
    {
        Stop = 0,
        Run,
        RUN_IO_ERROR,
        Reset,
        RunWithOutExecution,
        Debug,
        // used by the PLC device (123)
        Program
    }
}
