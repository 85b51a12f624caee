/*
 * Status bar item that carries a command and two flags telling StatusBarItemTemplateSelector
 * whether to draw it as a button or as a check bar, with IsChecked holding the check state.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using System.Windows.Input;

namespace PelreLin.DranoVel.UIFramework.Modules.StatusBar
{
    /// <summary>
    /// 状态栏按钮或控件项。
    /// </summary>
    public class BarControlStatusBar : StatusBarItem
    {
        #region 属性

        /// <summary>
        /// 指定是否是状态栏按钮项
        /// </summary>
        public bool IsButton
        {
            // When both IsButton and IsCheckBar are true the template selector picks the button
            // template, since it tests IsButton first; with neither set it falls back to the base
            // selector's result.
            get { return GetProperty(() => IsButton); }
            set { SetProperty(() => IsButton, value); }
        }
        /// <summary>
        /// 指定是否是状态栏Checkbox控件项
        /// </summary>
        public bool IsCheckBar
        {
            get { return GetProperty(() => IsCheckBar); }
            set { SetProperty(() => IsCheckBar, value); }
        }
        /// <summary>
        /// 指定是否被选中
        /// </summary>
        public bool IsChecked
        {
            get { return GetProperty(() => IsChecked); }
            set { SetProperty(() => IsChecked, value); }
        }

        /// <summary>
        /// 状态栏按钮项的命令
        /// </summary>
        public ICommand Command
        {
            get { return GetProperty(() => Command); }
            protected set { SetProperty(() => Command, value); }
        }
        #endregion 属性

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="Command">命令</param>
        public BarControlStatusBar(ICommand Command)
        {
            // The command is fixed at construction; the setter is protected, so only subclasses
            // can replace it.
            this.Command = Command;

        }
        #endregion 构造函数

    }
}
