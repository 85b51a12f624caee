/*
 * Lists TC models: DTA to DT3 take 0–7, TC_Unknow is -1, and TIC400 continues at 8.
 */
namespace PelreLin.DranoVel.Tc.Product
{
    public enum TcDeviceType : short
    {
        DTA,
        DTB,
        DTC1000,
        DTC2000,
        DTD,
        DTE,
        DTM,
        DT3,
        TC_Unknow = -1,
        TIC400 = 8,
        TIC600,
        TIC800,
        DTC3000
    }
}
