/*
 * Fixed ascending integer values that name Eip tag data header fields: id, check, the consumed and
 * produced groups, reserve and end.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.Eip
{
    public enum Header
    {
        TAGDATA_ID = 0,
        TAGDATA_CHK = 4,	

        TAGDATA_CONSUMED_NUM = 8,	
        TAGDATA_CONSUMED_BUF_SIZE = 10,	
        TAGDATA_CONSUMED_BUF_ADDR = 12,	

        TAGDATA_PRODUCED_NUM = 16,	
        TAGDATA_PRODUCED_BUF_SIZE = 18,	
        TAGDATA_PRODUCED_BUF_ADDR = 20,

        TAGDATA_RESERVE = 24,

        TAGDATA_END = 32,
    }
}
