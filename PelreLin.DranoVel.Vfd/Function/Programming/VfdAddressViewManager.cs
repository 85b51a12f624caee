using PelreLin.DranoVel.IspProgramming.Address;
using PelreLin.DranoVel.Programming.Address.View.Function;

namespace PelreLin.DranoVel.Vfd.Function.Programming
{
    /// <summary>
    /// The drive's address views: the ISP programming's views (the drive is programmed through
    /// the ISP programming), over the project's address function.
    /// </summary>
    public class VfdAddressViewManager : IspAddressViewManager
    {
        public VfdAddressViewManager(AddressFunction addressFunction) : base(addressFunction)
        {
        }
    }
}
