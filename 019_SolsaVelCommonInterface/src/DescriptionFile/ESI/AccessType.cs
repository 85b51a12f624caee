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
        ro = RO,
        rw = RW,
        wo = WO,
        // Names that the EtherCAT network view (009) uses for the same values.
        ReadOnly = RO,
        READ_ONLY = RO,
        WriteOnly = WO,
        WRITE_ONLY = WO,
    }
}
