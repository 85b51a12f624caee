using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Configuration.CommonModelVFD.Model;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD
{
    /// <summary>
    /// The rack of a drive: the drive's own slots, with the drive as main device.
    /// </summary>
    public class RackManager
    {
        public IRack MainRack { get; }

        public IRack SelectRack { get; set; }

        public bool IsOnline { get; set; }

        public RackManager(IDeviceDescription mainDeviceDdf)
        {
            MainRack = new VfdRack(mainDeviceDdf);
            SelectRack = MainRack;
        }
    }
}
