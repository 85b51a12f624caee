/*
 * Lets an upper layer supply the number of decimal places.
 */
namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 取得小數位數設定－上層提供
    /// </summary>
    public interface INumberOfDecimalPlaceEventObject
    {
        int OnGetNumberOfDecimalPlaceHandler();
    }
}
