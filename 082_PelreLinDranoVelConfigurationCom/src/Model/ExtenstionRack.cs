/*
 * A rack whose only difference from the base rack is that it reports itself as an extension rack;
 * all module placement is inherited.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model
{
    public class ExtenstionRack : EnityRackBase
    {
        public ExtenstionRack(HWInfo hwInfo) : base(hwInfo)
        {
            RackType = DevRackType.EXTENSIONRACK;
        }
    }
}
