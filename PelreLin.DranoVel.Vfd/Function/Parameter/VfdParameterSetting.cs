using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    /// <summary>
    /// The drive's own parameter setting (registered as the "ParameterSetting" node when the
    /// drive takes no cards). It reads and writes the drive's registers as a module setting does,
    /// in slot 0: the drive itself.
    /// </summary>
    public class VfdParameterSetting : VfdModuleParameterSetting
    {
        public VfdParameterSetting(IVfdResource deviceInfor, IDeviceDescription ddf)
            : base(deviceInfor, ddf, 0)
        {
        }
    }
}
