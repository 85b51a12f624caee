/*
 * Row-major, two per row: Row3_Column2 = (3−1)×2 + (2−1) = 5.
 */
namespace SolsaVel.Define.Enum
{
    public enum FunctionCardPosition : int
    {
        Row1_Column1 = 0,
        Row1_Column2,
        Row2_Column1,
        Row2_Column2,
        Row3_Column1,
        Row3_Column2,
        Row4_Column1,
        Row4_Column2,
    }
}
