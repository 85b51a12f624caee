/*
 * Names connectors CN1 to CN7, valued 0 to 6 in order.
 */
namespace PelreLin.DranoVel.Solradex.Product
{
    public enum CnConnectorName
    {
        CN1,

        CN2,

        CN3,

        CN4,

        CN5,

        CN6,

        CN7
    }
}
