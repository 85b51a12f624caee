/*
 * A bindable log row that pairs an entry text with its time, both kept as strings through the base
 * class GetProperty and SetProperty helpers.
 */
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    public class LogItem : UIViewModelBase
    {
        /// <summary>
        /// 项目
        /// </summary>
        public string Entry { get { return GetProperty(() => Entry); } set { SetProperty(() => Entry, value); } }

        /// <summary>
        /// 日志时间
        /// </summary>
        public string LogTime { get { return GetProperty(() => LogTime); } set { SetProperty(() => LogTime, value); } }
    }
}
