/*
 * DVP is 0 and the default; AH is 1 and AS is 2.
 */
namespace SolsaVel.Define.Enum
{
    public enum ExternalExecutePlcSeries : int
    {
        DVP=0,
        AH,
        AS
    }
}
