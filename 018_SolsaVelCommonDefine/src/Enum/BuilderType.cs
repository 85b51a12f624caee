using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    public enum BuilderType
    {
        /// <summary>
        /// The Display name is the text shown to the user; the member name is unaffected by it.
        /// </summary>
        [Display(Name = "Hardware Configration")]
        HWCONFIG = 0,

        [Display(Name = "EtherNet I/P")]
        EIP_Builder,

        [Display(Name = "IO-Link")]
        IOLink_Builder
    }
}
