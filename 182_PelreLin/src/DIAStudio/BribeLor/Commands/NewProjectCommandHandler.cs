using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DIAStudio.BribeLor.Commands
{
    /// <summary>
    /// 新建工程命令处理
    /// </summary>
    public class NewProjectCommandHandler : ICommandHandler
    {
        private ShellViewModel vm;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="vm">窗口界面逻辑</param>
        public NewProjectCommandHandler(ShellViewModel vm)
        {
            this.vm = vm;
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="command">指定处理的命令 Model 类型</param>
        public void Run(CommandViewModel command)
        {
            // Creation and any save prompt are left to the shell view model.
            vm.CreateNewProject();
        }

        /// <summary>
        /// 更新命令项状态
        /// </summary>
        /// <param name="command">命令项显示对象 View 的逻辑层</param>
        public void Update(CommandViewModel command)
        {
            // Always enabled, with or without an open project.
            command.IsEnabled = true;
        }
    }
}
