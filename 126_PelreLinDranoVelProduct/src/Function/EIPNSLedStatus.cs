/*
 * NS LED states from ReadEtherNetIPLedStatus; None is 0, the default.
 */
namespace PelreLin.DranoVel.Product.Function
{
    public enum EIPNSLedStatus
    {
        None,
        GreenLightOn,
        GreenLightBlink,
        RedLightBlink,
        RedLightOn,
        AllLightOff
    }
}
