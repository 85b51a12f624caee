/*
 * Basic section of a DDF: the device identity, two settable icons and the firmware version text.
 */
using System.Drawing;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IBasic
    {
        IDdfDevice Device { get; }

        Image SimulateIcon { get; set; }

        Image NetworkIcon { get; set; }

        string FWVer { get; }
    }
}
