/*
 * Assigns device ID codes: EC is 1 and Null is -1.
 */
namespace PelreLin.DranoVel.Quamevik.Function.Oscilloscope
{
    public enum QuamevikDeviceIdCode
    {
        EC = 1,
        Null = -1
    }
}
