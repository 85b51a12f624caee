using SolsaVel.Define.Language;
using System;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Values are device codes in hex. The DVP group is 0x50-0x54, AS is 0x3050-0x3052 and AH is
    /// 0xE050-0xE052. Within each group the low byte counts up from 0x50.
    /// </summary>
    public enum Simulator : int
    {
        /// <summary>
        /// DVP EH2.SV. Old Series
        /// </summary>
        [Display(Name = "DVP EH2/SV/Old Series")]
        EH2_SV_OLDSERIES_DVP = 0x50,

        /// <summary>
        /// DVP EH3.EH3-L.SV2
        /// </summary>
        [Display(Name = "DVP EH3/EH3-L/SV2")]
        EH3_EH3L_SV2_DVP = 0x51,

        /// <summary>
        /// DVP ES2.EX2.SA2.SX2.MC
        /// </summary>
        [Display(Name = "DVP ES2/EX2/SA2/SX2/MC")]
        ES2_EX2_SA2_SX2_MC_DVP = 0x52,


        /// <summary>
        /// DVP SE(EN module)
        /// </summary>
        [Display(Name = "DVP SE")]
        SE_DVP = 0x53,


        /// <summary>
        /// DVP SS2.EC3_8K
        /// </summary>
        [Display(Name = "DVP SS2/EC3_8K")]
        SS2_EC38K_DVP = 0x54,


        /// <summary>
        /// AS300
        /// </summary>
        [Display(Name = "AS300")]
        AS300 = 0x3050,//AS300     
        /// <summary>
        /// AS200
        /// </summary>
        [Display(Name = "AS200")]
        AS200 = 0x3051,//AS200
        /// <summary>
        /// AS500
        /// </summary>
        [Display(Name = "AS500")]
        AS500 = 0x3052, //AS500


        /// <summary>
        /// AH5x0
        /// </summary>
        [Display(Name = "AH5x0")]
        AH5x0 = 0xE050,//AH5x0

        /// <summary>
        /// AH5x1
        /// </summary>
        [Display(Name = "AH5x1")]
        AH5x1 = 0xE051,//AH5x1

        /// <summary>
        /// AH10EMC
        /// </summary>
        [Display(Name = "AH10EMC")]
        AH10EMC = 0xE052,//AH10 EMC MODULE

        /// <summary>
        /// Empty is 0xFFFF, or 65535, which lies above every model code. Keep it apart from real
        /// models so that it cannot equal an assigned code.
        /// </summary>
        [Display(Name = "Empty")]
        Empty = 0xFFFF
    }
}
