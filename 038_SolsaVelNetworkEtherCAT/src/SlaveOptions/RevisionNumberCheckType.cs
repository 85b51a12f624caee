using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Network.EtherCAT.SlaveOptions
{
    /// <summary>
    /// 檢查ESI中RevisionNo的規則
    /// </summary>
    public enum RevisionNumberCheckType
    {
        [Display(Name = "Do not check")]
        ENone, //Revision must not be checked. 

        [Display(Name = "Check high word and low word")]
        EEq, //Revision must be equal (=) to the expected value.

        /// <summary>
        /// EEqOrG and the other entries without a Display name do not get a display label.
        /// </summary>
        EEqOrG, //Revision must be equal or greater (=>) than the expected value.

        [Display(Name = "Check low word only")]
        ELwEq, //Only low word of the Revision must be equal (=) to the expected value.

        ELwEqHwEqOrG, //Only low word of the Revision must be equal or reater (=<) than the expected value.

        [Display(Name = "Check high word only")]
        EHwEq, //Only high word of the Revision must be equal (=) to the expected value.

        EHwEqLwEqOrG, //Only high word of the Revision must be equal or greater (=<) than the expected value.,
    }
}
