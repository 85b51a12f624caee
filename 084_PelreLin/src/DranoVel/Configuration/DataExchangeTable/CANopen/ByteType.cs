/*
 * Two values choosing between a low byte and a high byte.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    public enum ByteType
    {
        LowByte,
        HighByte
    }
}
