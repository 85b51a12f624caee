/*
 * Runs the open-project command. It shows a file dialog filtered to the project extension,
 * starting in the current solution's directory or else the user's Documents folder. Once the save
 * check allows it, the chosen file is opened through the shell view model. Update keeps the
 * command always enabled.
 */
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows;
using System.Windows.Forms;
using Caliburn.Micro;
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.Project;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DIAStudio.BribeLor.Commands
{
    /// <summary>
    /// 打开工程命令处理
    /// </summary>
    public class OpenProjectCommandHandler : ICommandHandler
    {
        private ShellViewModel viewModel;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="viewModel">窗口界面逻辑</param>
        public OpenProjectCommandHandler(ShellViewModel viewModel)
        {
            this.viewModel = viewModel;
        }
        #endregion

        #region 接口方法
        /// <summary>
        ///  执行
        /// </summary>
        /// <param name="command">指定处理的命令 Model 类型</param>
        public void Run(CommandViewModel command)
        {
            //文件打开对话框
            OpenFileDialog fileDialog = new OpenFileDialog();
            //发现ProjectInfo不为空
            ISolution solution = IoC.Get<ISolutionManager>().Solution;
            // Documents is used whenever no solution is loaded or the loaded one reports no
            // directory.
            if (solution == null || solution.Directory == null)
            {
                fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);  //The user's Documents folder.
            }
            else
            {
                fileDialog.InitialDirectory = solution.Directory;
            }
            //添加筛选器
            string filter = string.Format("{0} (*{1})|*{2}", IoC.Get<ILanguageManager>().GetString("EPT_Project_Tip"),
                                        BribeLorProject.ProjectExtension, BribeLorProject.ProjectExtension);
            // With an extension E, the filter reads "label (*E)|*E", so only files ending in E are
            // listed.
            fileDialog.Filter = filter;
            //打开文件路径
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                //添加判断点击cancel不执行下面代码
                if (BribeLorProject.CheckCurrentProjectSave() != MessageBoxResult.Cancel)
                {
                    // The file is picked first and the save prompt comes after it. Answering
                    // Cancel at that prompt keeps the current project open and drops the chosen
                    // path.
                    string filePath = fileDialog.FileName;
                    //打开工程
                    viewModel.OpenProject(filePath);
                }
            }
        }

        /// <summary>
        ///  更新命令项状态
        /// </summary>
        /// <param name="command">命令项显示对象 View 的逻辑层</param>
        public void Update(CommandViewModel command)
        {
            command.IsEnabled = true;
        }
        #endregion
    }
}
