/*
 * Saves the current project in place. Run wraps the static SaveProject in a loading indicator.
 * SaveProject saves and then pauses briefly before returning. Update enables the command only
 * while a project exists.
 */
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.UIFramework.Commands;
using System.Threading;
using Caliburn.Micro;
using PelreLin.DranoVel.DranoVel.Common.Modules.Enum;
using PelreLin.DIAStudio.DIAStudio.Common.Modules.EventArgs;
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DIAStudio.BribeLor.Commands
{
    /// <summary>
    /// 保存工程命令处理
    /// </summary>
    public class SaveProjectCommandHandler : ICommandHandler
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public SaveProjectCommandHandler()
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
            UIFrameworkManager.LoadingDecoratorManager.Start(null, new DIAStudioLoadStateEventArgs(LoadState.LoadBegin, LoadType.Saving));
            SaveProject();
            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
        }

        /// <summary>
        /// 更新命令项状态
        /// </summary>
        /// <param name="command">命令项显示对象 View 的逻辑层</param>
        public void Update(CommandViewModel command)
        {
            if (IoC.Get<ISolutionManager>().IsExistProject)
            {
                command.IsEnabled = true;
            }
            else
            {
                command.IsEnabled = false;
            }
        }

        /// <summary>
        /// 保存工程
        /// </summary>
        public static void SaveProject()
        {
            // After this save, the SpinWait below has a condition that never becomes true, so it
            // always runs the full 300 ms timeout. That blocks the calling thread, and the loading
            // indicator in Run stays up for the same time.
            BribeLorProject.SollaNia.Save();

            //添加轻微延时，以让视图添加代码线程完成
            SpinWait.SpinUntil(() => false, 300);
        }
        #endregion
    }
}
