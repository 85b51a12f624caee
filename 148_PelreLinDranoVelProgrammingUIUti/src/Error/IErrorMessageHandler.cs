/*
 * Contract for a handler that receives one error message per call.
 */
using PelreLin.DranoVel.Programming.Utility.Error;

namespace PelreLin.DranoVel.Programming.UI.Utility.Error
{
    public interface IErrorMessageHandler
    {
        void HandleErrorMessage(ErrorMessage error);
    }
}
