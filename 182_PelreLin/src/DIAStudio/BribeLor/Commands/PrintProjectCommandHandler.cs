/*
 * Shows a modal print dialog for the whole project, and from it a maximized preview window. Run
 * creates a new PrinterView in a popup. It then reads the view model that the view set as its own
 * DataContext, and hooks that model's Preview event to OnPopupPreview and its Canceled event to
 * closing the popup. Update enables the command only while a project exists.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Globalization;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System.Windows;

namespace PelreLin.DIAStudio.BribeLor.Commands
{
    /// <summary>
    /// 打印工程命令处理
    /// </summary>
    public class PrintProjectCommandHandler : ICommandHandler
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintProjectCommandHandler()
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
            var projectPrintView = new PelreLin.DranoVel.UIFramework.Modules.Print.PrinterView();
            var projectPrintPopupView = new PopupWindowView();
             projectPrintPopupView.Title = IoC.Get<ILanguageManager>().GetString("BOP_BASICDESIGNER_FAV_PRINT_ALL_PROJ");
            projectPrintPopupView.Content = projectPrintView;
            projectPrintPopupView.SizeToContent = SizeToContent.WidthAndHeight;
            projectPrintPopupView.Owner = Application.Current.MainWindow;
            projectPrintPopupView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            projectPrintPopupView.ShowIcon = false;

            // The view model is not created here; it comes from PrinterView itself. The handlers
            // therefore have to be attached after the view is built and before ShowDialog blocks.
            var printCtxView = projectPrintView.DataContext as PelreLin.DranoVel.UIFramework.Modules.Print.PrinterViewModel ;
            //Judge whether to open print preview
            printCtxView.Preview += (s, e) => { OnPopupPreview(); };
            //Judge whether to close popupwindow
            printCtxView.Canceled+= (s, e) => { projectPrintPopupView.Close(); };

            // Blocks until the popup closes. A preview opened in the meantime is shown from inside
            // the Preview handler while this dialog is still open.
            projectPrintPopupView.ShowDialog();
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
        #endregion

        #region 私有方法
        /// <summary>
        /// PrintPreviewView content
        /// </summary>
        private void OnPopupPreview()
        {
            var projectPreViewView = new PelreLin.DranoVel.UIFramework.Modules.Print.PrintPreview();
            var projectPrintPreviewPopupView = new PopupWindowView();
            projectPrintPreviewPopupView.Title = IoC.Get<ILanguageManager>().GetString("BOP_BASICDESIGNER_FAV_PRINT_ALL_PROJ");
            projectPrintPreviewPopupView.Content = projectPreViewView;
            // The preview fills the screen. Being maximized outweighs the centering set below once
            // the window is shown.
            projectPrintPreviewPopupView.WindowState = WindowState.Maximized;
            projectPrintPreviewPopupView.Owner = Application.Current.MainWindow;
            projectPrintPreviewPopupView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            projectPrintPreviewPopupView.ShowIcon = false;
            // Blocks inside the Preview handler, so the print popup stays open underneath until
            // this preview closes.
            projectPrintPreviewPopupView.ShowDialog();
        }
        #endregion
    }
}
