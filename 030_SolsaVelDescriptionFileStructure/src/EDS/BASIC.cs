/*
 * Holds basic EDS device data: a settable device reference plus device and network icons, none of
 * them set by default.
 */
#region Using Directives

using System.Drawing;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

#endregion
namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class Basic : IBasic
    {
        public IEdsDevice Device { get; set; }
        public Image DeviceIcon { get; set; }
        public Image NetworkIcon { get; set; }
        public Basic()
        {
        }
    }
}
