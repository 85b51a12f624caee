using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Event payload whose handler sets IsCanSetForce; the flag starts false, so forcing stays
    /// refused unless some handler allows it.
    /// </summary>
    public class CheckCanForceAddressEventArgs : EventArgs
    {
        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// 是否允许强制Tag
        /// </summary>
        public bool IsCanSetForce { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="address">地址</param>
        public CheckCanForceAddressEventArgs(string address)
        {
            // Address is fixed at construction and read-only; stored as given, with no null or
            // format check.
            this.Address = address;
        }
    }
}
