using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Plc.Function.Calendar
{
    /// <summary>
    /// Picks where the calendar time comes from. Device and Custom keep explicit values, so 0 and 1
    /// stay stable if members are added.
    /// </summary>
    public enum TimeSelect
    {
        /// <summary>
        /// 時間來自裝置
        /// </summary>
        Device = 0,
        /// <summary>
        /// 時間為自訂
        /// </summary>
        Custom = 1
    }
 
}
