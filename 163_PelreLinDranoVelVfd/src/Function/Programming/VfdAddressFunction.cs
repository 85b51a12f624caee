/*
 * Holds an AddressFunction for a device node; the constructor only passes the device resource to
 * VfdNodeBase, and the property is assigned by other code.
 */
using PelreLin.DranoVel.Programming.Address.View.Function;

namespace PelreLin.DranoVel.Vfd.Function.Programming
{
    public class VfdAddressFunction:VfdNodeBase
    {
        #region properties
        public AddressFunction AddressFunction { get; set; }
        #endregion

        #region Constructors
        public VfdAddressFunction(IVfdResource deviceInfor) : base(deviceInfor) { }
        #endregion

    }
}
