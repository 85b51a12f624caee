/*
 * Device info that can also read the device's communication settings as a CommunicationInfo
 * object.
 */
using PelreLin.DranoVel.Quamevik.Function.Communication;
using PelreLin.DranoVel.Product.DDF.Parser;

namespace PelreLin.DranoVel.Quamevik.Function.Communication
{
    public interface IQuamevikCommunicationResource : IQuamevikDeviceInfo
    {
        CommunicationInfo ReadCommunicationInfo();
    }
}
