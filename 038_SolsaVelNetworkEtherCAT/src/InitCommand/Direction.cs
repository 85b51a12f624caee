/*
 * Transfer direction of an init command; Download is 0x01 and Upload 0x02, not zero-based.
 */
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Network.EtherCAT.InitCommand
{
    public enum Direction
    {
        [Display(Name = "Upload")]
        Upload = 0x02,

        [Display(Name = "Download")]
        Download = 0x01
    }
}
