using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using Caliburn.Micro;

namespace PelreLin.DIAStudio.BribeLor.Commands
{
    /// <summary>
    /// 退出命令处理
    /// </summary>
    public class ExitCommandHandler : ICommandHandler
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ExitCommandHandler()
        {
        }
        #endregion

        #region 接口方法
        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="command">指定处理的命令 Model 类型</param>
        public void Run(CommandViewModel command)
        {
            // Exit closes the main window, so any close handling on that window still applies.
            IoC.Get<IMainWindow>().Close();
        }

        /// <summary>
        /// 更新命令项状态
        /// </summary>
        /// <param name="command">命令项显示对象 View 的逻辑层</param>
        public void Update(CommandViewModel command)
        {
            // Always enabled.
            command.IsEnabled = true;
        }
        #endregion
    }
}
