/*
 * Contract for attaching a click event and a device id to an error message.
 */
using PelreLin.DranoVel.Programming.Utility.Error;

namespace PelreLin.DranoVel.Programming.UI.Utility.Error
{
    public interface IErrorClickEventManager
    {
        void AppendErrorMessageClickEventAndDeviceId(ErrorMessage error, object deviceId);
    }
}
