/*
 * Run/stop LED state of a TC device, with UNKNOWN as the zero default.
 */
namespace PelreLin.DranoVel.Tc.Product
{
    public enum LEDStatus
    {
        UNKNOWN = 0,
        STOP = 1,
        RUN = 2
    }
}
