namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Why a module's compile failed, as the compile result's ErrorInfo1 carries it: the module
    /// itself, its device range, a device range beyond the CPU's maximum, an unknown device found,
    /// an incompatible module, only a warning, or an unknown cause.
    /// </summary>
    public enum CompileFailedState
    {
        Unknow,
        Code1_Module,
        Code2_DeviceRange,
        CPU_DEVICERANGE_EXCEED_MAXIMUM,
        UNKNOWN_DEVICE_FOUND,
        Incompatible,
        Warning,
    }
}
