/*
 * Pairs an EDS device identity with settable device and network images.
 */
using System.Drawing;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IBasic
    {
        IEdsDevice Device { get; }
        Image DeviceIcon { get; set; }
        Image NetworkIcon { get; set; }
    }
}
