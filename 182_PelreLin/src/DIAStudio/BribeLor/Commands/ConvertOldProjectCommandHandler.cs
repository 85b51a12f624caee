using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DIAStudio.BribeLor.Commands
{
    /// <summary>
    /// 迁移旧工程命令处理
    /// </summary>
    public class ConvertOldProjectCommandHandler : ICommandHandler
    {
        private ShellViewModel viewModel;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="viewModel">窗口界面逻辑</param>
        public ConvertOldProjectCommandHandler(ShellViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="command">指定处理的命令 Model 类型</param>
        public void Run(CommandViewModel command)
        {
            // Migration is done by the shell view model.
            viewModel.MigrateProject();
        }

        /// <summary>
        /// 更新命令项状态
        /// </summary>
        /// <param name="command">命令项显示对象 View 的逻辑层</param>
        public void Update(CommandViewModel command)
        {
            // Always enabled, since no project needs to be open to migrate an old one.
            command.IsEnabled = true;
        }
    }
}
