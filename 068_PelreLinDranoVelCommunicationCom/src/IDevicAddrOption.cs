/*
 * Rewrites an octal register address string as decimal when required.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public interface IDevicAddrOption
    {
        string ConvertRegisterOctToDecimalIfNeed(string addressString);
    }
}
