/*
 * Start addresses of eight tables, Table1 at 0x0064 and each next one 0x194 higher; Unknown is 0.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr.Base
{
    public enum CRTableStartAddress : ushort
    {
        Unknown = 0x0000,
        Table1  = 0x0064,
        Table2  = 0x01F8,
        Table3  = 0x038C,
        Table4  = 0x0520,
        Table5  = 0x06B4,
        Table6  = 0x0848,
        Table7  = 0x09DC,
        Table8  = 0x0B70
    }
}
