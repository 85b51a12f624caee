using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Event payload whose handler sets IsCanSetOn; the flag starts false, so switching on stays
    /// refused unless some handler allows it.
    /// </summary>
    public class CheckCanSetOnAddressEventArgs : EventArgs
    {
        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// 是否允许设置On状态
        /// </summary>
        public bool IsCanSetOn { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="address">地址</param>
        public CheckCanSetOnAddressEventArgs(string address)
        {
            // Address is fixed at construction and read-only; stored as given, with no null or
            // format check.
            this.Address = address;
        }
    }
}
