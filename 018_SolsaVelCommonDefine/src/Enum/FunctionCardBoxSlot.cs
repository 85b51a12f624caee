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
        DownSlot,
        // Members that the network device model names.
        A = 2,
        B = 3,
        FunctionCardSlot1 = 4,
        Left = 5,
        RightSlot = 6,
        Slot0 = 7,
        Slot1 = 8,
        // Members that the AS device view (006) names.
        FunctionCardBox0,
        FunctionCard_1,
    }
}
