/*
 * Holds a device description and exposes it read-only through DDF; the reference is set once in
 * the constructor.
 */
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model
{
    public class HWInfo
    {
        private IDeviceDescription ddf;
        public IDeviceDescription DDF => ddf;

        public HWInfo(IDeviceDescription ddf)
        {
            this.ddf = ddf;
        }
    }
}
