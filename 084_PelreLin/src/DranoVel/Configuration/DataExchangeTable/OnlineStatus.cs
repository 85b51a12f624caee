/*
 * Three outcomes for an online status: OK, FAIL or NONE.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public enum OnlineStatus
    {
        OK,
        FAIL,
        NONE
    }
}
