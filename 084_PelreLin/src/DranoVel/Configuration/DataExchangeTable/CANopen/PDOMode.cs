/*
 * Distinguishes receive (RxPDO) from transmit (TxPDO) CANopen process data objects.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    public enum PDOMode
    {
        RxPDO,
        TxPDO
    }
}
