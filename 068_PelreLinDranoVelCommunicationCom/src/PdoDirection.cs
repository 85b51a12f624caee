/*
 * PDO direction flag: RxPDO is 0 and TxPDO is 1.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum PdoDirection
    {
        RxPDO = 0x00,
        TxPDO = 0x01
    }
}
