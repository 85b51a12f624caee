/*
 * Keypad display selection codes as ushort: a general set and a separate AFE set.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
  public enum KeyPadDispType : ushort
  {
    Frequency = 0,
    OutputF = 1,
    UserDefine = 2,
    OutputC = 3
  }

  public enum AFEKeyPadDispType : ushort
  {
    PLL_F = 0,
    Dcbus = 1,
    Amp = 2
  }
}
