/*
 * Opens the project protection settings as a modal popup. The popup hosts ProjectProtectView, is
 * centered on the main window and is sized to its content. Each Run builds a new view and window.
 * The command is enabled only while the solution manager reports an existing project.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework;
using Caliburn.Micro;
using System.Windows;

namespace PelreLin.DIAStudio.BribeLor.Commands
{
    /// <summary>
    /// 工程保护命令处理
    /// </summary>
    public class ProtectProjectCommandHandler : ICommandHandler
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProtectProjectCommandHandler()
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
            var projectProtectView = new ProjectProtectView();
            var projectProtectPopupView = new PopupWindowView();
            projectProtectPopupView.Title = IoC.Get<ILanguageManager>().GetString("SEC_MENU_PROJECT_PROTECT");
            projectProtectPopupView.Content = projectProtectView;
            projectProtectPopupView.SizeToContent = SizeToContent.WidthAndHeight;
            projectProtectPopupView.Owner = Application.Current.MainWindow;
            projectProtectPopupView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            projectProtectPopupView.ShowIcon = false;

            // Blocks until the popup closes. This handler reads no result back from it.
            projectProtectPopupView.ShowDialog();
        }

        /// <summary>
        /// 更新命令项状态
        /// </summary>
        /// <param name="command">命令项显示对象 View 的逻辑层</param>
        public void Update(CommandViewModel command)
        {
            // Resolved from the IoC container on every refresh, so the enabled state follows
            // projects being opened and closed.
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
