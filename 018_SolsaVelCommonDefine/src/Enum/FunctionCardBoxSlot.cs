using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// UpSlot is shown as FunctionCard1 and DownSlot as FunctionCard2.
    /// </summary>
    public enum FunctionCardBoxSlot : int
    {
        [Display(Name = "FunctionCard1")]
        UpSlot = 0,

        [Display(Name = "FunctionCard2")]
        DownSlot
    }
}
