using System;
using System.Windows.Forms;

namespace PelreLin.DranoVel.CommonComponentAdapter
{
    /// <summary>
    /// 提供一些基本UI相关的方法
    /// </summary>
    public interface IBasicUIProvider
    {
        /// <summary>
        /// Host可以控制Component的Enable
        /// </summary>
        Action<bool> OnLoading { get; }
        /// <summary>
        /// Component利用Event Handling Message flow传送一则接口互动信息。
        /// </summary>
        Action<ShowGeneralMessageArgs> ShowGeneralMessage { get; }

        /// <summary>
        /// 提供一个ShowMessageBox的方法
        /// </summary>
        Func<MessageBoxArgs, DialogResult> ShowMessageBox { get; }
    }
}
