/*
 * Runs the close-project command: Run asks about saving the open project through
 * BribeLorProject.CheckCurrentProjectSave. Update enables the command only while the solution
 * manager reports an existing project.
 */
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.UIFramework.Commands;
using Caliburn.Micro;
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Project;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DIAStudio.BribeLor.Commands
{
    /// <summary>
    /// 关闭工程命令处理
    /// </summary>
    public class CloseProjectCommandHandler : ICommandHandler
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public CloseProjectCommandHandler()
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
            // The MessageBoxResult that comes back is not used here, so a Cancel answer makes no
            // difference inside this method.
            BribeLorProject.CheckCurrentProjectSave();
        }

        /// <summary>
        /// 更新命令项状态
        /// </summary>
        /// <param name="command">命令项显示对象 View 的逻辑层</param>
        public void Update(CommandViewModel command)
        {
            // Update is called to refresh the enabled state. The solution manager is resolved from
            // the IoC container on each call, so the state follows projects being opened and
            // closed.
            if (IoC.Get<ISolutionManager>().IsExistProject)
            {
                command.IsEnabled = true;
            }
            else
            {
                command.IsEnabled = false;
            }
        }
        #endregion
    }
}
