/*
 * Tree-node wrapper for one PLC resource that holds the AddressFunction assigned to it after
 * construction.
 */
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Programming.Address.View.Function;

namespace PelreLin.DranoVel.Plc.Function.Programming
{
    public class PlcAddressFunction : PlcNodeBase
    {
        public PlcAddressFunction(IPlcResource resource):base(resource)
        {
        }
        public AddressFunction AddressFunction { get; set; }
    }
}
