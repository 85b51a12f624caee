/*
 * Lets a custom setup view get and replace its communication setup view model.
 */
namespace PelreLin.DranoVel.Product.Function.Communication
{
    public interface IDeviceCommunicationCustomSetupViewModel
    {
        DeviceCommunicationSetupViewModel CommunicationSetupViewModel { get; set; }
    }
}
