/*
 * Saves the current project under a new name. SaveAsProject asks for a name in a save dialog and
 * derives a folder named after it, with a project file inside. It points the current project at
 * that path, saves, and returns the new file path. Run passes the current project's directory.
 * Because the method is static, other code can call it too. A loading indicator is shown around
 * the save.
 */
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.UIFramework.Commands;
using System.IO;
using System.Windows;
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
    /// 另存为工程命令处理
    /// </summary>
    public class SaveAsProjectCommandHandler : ICommandHandler
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public SaveAsProjectCommandHandler()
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
            SaveAsProject(BribeLorProject.SollaNia.Directory);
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
        /// 工程另存为
        /// </summary>
        /// <param name="directory">新工程目录</param>
        /// <returns>新工程路径</returns>
        public static string SaveAsProject(string directory)
        {
            //文件保存对话框
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog()
            {
                InitialDirectory = Path.GetDirectoryName(directory),
                Title = UIFrameworkManager.LanguageManager.GetString(("BOP_SaveAsProject")),
                FileName = BribeLorProject.GetNameWithoutExtension(BribeLorProject.SollaNia.FileName),
                Filter = "DIA Project(New Folder)|*.*",
                AddExtension = true
            };

            // Stays empty when the dialog is cancelled, so callers can tell that no save happened.
            string nFilePath = string.Empty;
            //显示SaveAs对话框，打开另存为后的对话框.
            if (dialog.ShowDialog() == true)
            {
                UIFrameworkManager.LoadingDecoratorManager.Start(null, new DIAStudioLoadStateEventArgs(LoadState.LoadBegin, LoadType.Saving));

                //确定真实的工程路径.
                string directoryName = Path.GetDirectoryName(dialog.FileName);
                // Example: entering C:\Work\Demo gives directoryName C:\Work and realDirectoryName
                // C:\Work\Demo. The project lands in a new folder named after the entry, with the
                // file named by GetNameWithExtension inside it.
                string realDirectoryName = Path.Combine(directoryName, BribeLorProject.GetNameWithoutExtension(dialog.SafeFileName));
                string fileName = BribeLorProject.GetNameWithExtension(dialog.SafeFileName);
                nFilePath = Path.Combine(realDirectoryName, (fileName));

                ISolution solution = IoC.Get<ISolutionManager>().Solution;
                if (solution != null)
                {
                    // The project's path is changed before the save so that the save writes under
                    // the new location.
                    solution.CurrentProject.ChangePath(nFilePath);
                }

                //保存工程
                BribeLorProject.SollaNia.SaveAs(nFilePath);
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            }

            return nFilePath;
        }
        #endregion
    }
}
