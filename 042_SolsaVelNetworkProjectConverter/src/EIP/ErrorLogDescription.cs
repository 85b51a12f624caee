/*
 * Names six error log fields, numbered 0 to 5 in declared order, from ModuleAdrress to ErrorTime.
 */
namespace SolsaVel.Network.ProjectConverter.EIP
{
    //parmeter%"enter value"%%"Error code（中間值)"%"Error description(中間值)"％"Eror time(中間值）":"裝置轉換錯誤訊息時間(中間值）
    internal enum ErrorLogDescription
    {
        ModuleAdrress,
        ErrorParamArress,
        EnterValue,
        ErrorCode,
        ErrorDescription,
        ErrorTime
    }
}
