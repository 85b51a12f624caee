/*
 * Oscilloscope enums: curve mode with display-text keys, sampling choice, and DriverOperationType,
 * which lists command, status and keypad channels with implicit values counting up from CmdStop at
 * 0.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
  public enum OscilloscopeCurveMode
  {
    [LanguageKey("CMS_OSCILLOSCOPE_LINEAR_CURVE_MODE")]
    Linear = 0,
    [LanguageKey("CMS_OSCILLOSCOPE_DIGITAL_CURVE_MODE")]
    Digital = 1
  }

  public enum SamplingType
  {
    Fastest = 0,
    UserDefine = 1
  }

  public enum DriverOperationType
  {
    CmdStop = 0,
    CmdRun,
    CmdJogAndRun,
    CmdFwd,
    CmdRev,
    CmdChangeDirection,
    StatusStop,
    StatusDecelerating,
    StatusStandby,
    StatusOperating,
    StatusJog,
    StatusFwd,
    StatusRevToFwd,
    StatusRev,
    StatusFwdToRev,
    StatusError,
    /// <summary>
    /// KeyPadDispValue is 16 because the members are positional, so inserting a member renumbers
    /// every later one.
    /// </summary>
    KeyPadDispValue,
    KeyPadDispUnit,
    KeyPadCANRun,
    KeyPadCANErr,
    KeyPadCANState,
    KeyPadPLCState
  }
}
