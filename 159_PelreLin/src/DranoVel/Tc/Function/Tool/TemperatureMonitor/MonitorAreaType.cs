/*
 * Names the temperature monitor's areas: the monitor area, eight setup areas, and the broader
 * AllSetupArea and All values.
 */
namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor
{
    public enum MonitorAreaType
    {
        MonitorArea,
        AlarmSetupArea,
        GeneralSetupArea,
        FunctionSetupArea,
        TuningSetupArea,
        PIDSetupArea,
        ONOFFSetupArea,
        ManualSetupArea,
        ProgramSetupArea,
        AllSetupArea,
        All
    }
}
