/*
 * Each CRTableStartAddress value plus 0x4000: 0x4064, then steps of 0x194 up to 0x4B70.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr.Base
{
    public enum TableStartAddress : ushort
    {
        Unknown = 0x0,
        Table1 = 0x4064,
        Table2 = 0x41F8,
        Table3 = 0x438C,
        Table4 = 0x4520,
        Table5 = 0x46B4,
        Table6 = 0x4848,
        Table7 = 0x49DC,
        Table8 = 0x4B70
    }
}
