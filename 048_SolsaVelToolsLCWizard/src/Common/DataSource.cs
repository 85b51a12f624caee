/*
 * Seven data areas of an AS02LC-A module, whose implicit values run 0 to 6 in declaration order,
 * channel 1 before channel 2.
 */
namespace SolsaVel.Tools.LCWizard.Common
{
    /// <summary>
    /// AS02LC-A module Data source.
    /// </summary>
    internal enum DataSource
    {
        ParameterSettingChannel1,
        ParameterSettingChannel2,
        AlarmAlarmSetting,
        CalibrationParameterSettingChannel1,
        CalibrationParameterSettingChannel2,
        CalibrationProcessChannel1,
        CalibrationProcessChannel2,
    }
}
