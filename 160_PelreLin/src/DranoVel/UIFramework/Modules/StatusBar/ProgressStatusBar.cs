/*
 * Status bar item holding an integer progress value; the template selector gives it the progress
 * template, and StatusBarManager exposes the first such item as ProgressStatusBar.
 */
namespace PelreLin.DranoVel.UIFramework.Modules.StatusBar
{
    /// <summary>
    /// 进度显示项
    /// </summary>
    public class ProgressStatusBar : StatusBarItem
    {
        #region 属性
        /// <summary>
        /// 进度值
        /// </summary>
        public int Value
        {
            get
            {
                return GetProperty(() => Value);
            }
            set
            {
                SetProperty(() => Value, value);
            }
        }
        #endregion 属性
    }
}
