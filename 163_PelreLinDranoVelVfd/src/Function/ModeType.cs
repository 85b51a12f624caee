/*
 * Display mode choices numbered from 1; because no member has 0, default(ModeType) matches none of
 * them.
 */
namespace PelreLin.DranoVel.Vfd.Function
{
  public enum ModeType
  {
    ReferenceFrequency = 1,
    OutputFrequency = 2,
    OutputCurrent = 3,
    UserDefine = 4,
    All = 5
  }
}
