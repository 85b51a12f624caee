/*
 * Process manager state codes; Progress is 0, so it is also the enum's default value.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public  enum ProcessMgrState : int
    {
        Progress = 0x0000,  //確保過程中露出key值，讓主緒得以離開
        Online = 0x0001,    //用戶可使用Timer查詢進度
        Finish = 0x0002,    //用戶可使用Timer查詢進度
        None = 0x0003,
    }
}
