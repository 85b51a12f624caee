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
        IOLink_Builder,
        // Members that the device views' action dialogs (005, 012) name their task groups by.
        ARM,
        Ifd,
        // Members that the AS device view (006) names.
        Main,
        NodeConfig,
    }
}
