using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public enum AccessType : int
    {
        /// <summary>
        /// The display name is the short access text shown to the user.
        /// </summary>
        [Display(Name = "RO")]
        RO = 0,

        [Display(Name = "RW")]
        RW = 1,

        [Display(Name = "WO")]
        WO = 2,
        /// <summary>
        /// The file gave no access value.
        /// </summary>
        Undefined = 3,
    }
}
