/*
 * Lets the user pick tree nodes in a modal export dialog and passes the checked ones to the export
 * routine of a PLC device found among them. Run builds the dialog. Its Confirmed event closes the
 * window and then calls Export. Export walks the selection trees, collecting checked nodes and
 * recording a PLC device in the plcDeviceBase field, which CheckPassword then reads. CheckPassword
 * can show up to two password prompts before the export goes ahead. Update disables the command
 * while any device of the current project is online.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Project;
using PelreLin.DIAStudio.Programming.UI;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.Security.UI.Views;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product.Device;

namespace PelreLin.DIAStudio.BribeLor.Commands
{
    /// <summary>
    /// 导出本地备份命令处理
    /// </summary>
    public class ExportCommandHandler : ICommandHandler
    {
        /// <summary>
        /// Supplies the real tree items that Export pairs, index by index, with the dialog's
        /// selection nodes.
        /// </summary>
        private ITreeViewManager treeViewManager;
        /// <summary>
        /// Scratch field set by SearchExportTreeNode for each device node it visits. Only its
        /// Device is read, and only right after it is set.
        /// </summary>
        private DeviceTreeNode deviceTreeNode;
        //plcDeviceBase flag for whether security manager info is required
        private PLCDeviceBase plcDeviceBase;
        // object of the DIAProduct Nodes
        private SolutionExplorerViewModel solution; 

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="manager">树状视图管理接口</param>
        /// <param name="solution">树状视图接口</param>
        public ExportCommandHandler(ITreeViewManager manager, SolutionExplorerViewModel solution)
        {
            this.treeViewManager = manager;
            this.solution = solution;
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="command">指定处理的命令 Model 类型</param>
        public void Run(CommandViewModel command)
        {
            ExportView viewExport = new ExportView();
            ExportViewModel vmExport = new ExportViewModel(treeViewManager);
            viewExport.DataContext = vmExport;
            PopupWindowView wind = new PopupWindowView();
            wind.Title = UIFrameworkManager.LanguageManager.GetString("BOP_EXPORT");
            wind.CustomContent = viewExport;
            wind.ResizeMode = ResizeMode.NoResize;
            wind.SizeToContent = SizeToContent.WidthAndHeight;
            wind.Owner = Application.Current.MainWindow;
            wind.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            wind.ShowIcon = false;
            vmExport.Confirmed += (s, e) =>
            {
                wind.Close();
                Export(vmExport);
            };
            vmExport.Cancel += (s, e) =>
            {
                wind.Close();
            };
            wind.ShowDialog();
        }

        /// <summary>
        /// The checked nodes go to the export of the PLC device found among them, once its project
        /// password and program ID are passed.
        /// </summary>
        public void Export(ExportViewModel vmExport)
        {
            List<Node> exportList = new List<Node>();
            // Reset before every search so a device found in an earlier export is not reused. If
            // no device is found, CheckPassword returns false and nothing is exported.
            plcDeviceBase = null;
            for (int i = 0; i < vmExport.Nodes.Count; i++)
            {
                // The i-th selection root is resolved against the i-th tree item, so both lists
                // are expected to be in the same order.
                SearchExportTreeNode(treeViewManager.TreeNodeItems[i], vmExport.Nodes[i], exportList);
            }
            // The order of the checks matters: with no checked nodes, CheckPassword never runs and
            // no prompt is shown.
            if (exportList.Count > 0 && CheckPassword())
            {
                // The password typed in the export dialog is passed along. The export list holds
                // the dialog's selection nodes, not the real tree nodes.
                plcDeviceBase.ExportInProjectTree(exportList, vmExport.Password);
            }
        }

        /// <summary>
        /// 查找树视图的节点
        /// </summary>
        /// <param name="treeNodeItem">树视图显示对象</param>
        /// <param name="node">节点</param>
        /// <param name="exportList">导出的节点列表信息</param>
        private void SearchExportTreeNode(ITreeNodeItem treeNodeItem, Node node, List<Node> exportList)
        {
            // Finds the real tree node under this root item whose ID matches the selection node.
            var realTreeNode = treeNodeItem.GetFirstOrDefaultNode(node.NodeId);
            if (realTreeNode is DeviceTreeNode)
            {
                //check for plc device and excluded the check in editor
                deviceTreeNode = realTreeNode as DeviceTreeNode;
                // A PLC device is kept only for an enabled node. Because the search visits every
                // root depth-first, the last such node wins. Example: roots A and B, each an
                // enabled PLC node, leave B's device.
                if (node.NodeIsEnabled && deviceTreeNode.Device is PLCDeviceBase)
                {
                    plcDeviceBase = deviceTreeNode.Device as PLCDeviceBase;
                }
            }
            // Being checked is tested separately from the device test. Any checked node is listed,
            // device or not, in pre-order with each parent before its children.
            if (node.NodeIsChecked)
            {
                exportList.Add(node);
            }
            if (node.ChildNodes.Count() > 0)
            {
                foreach (Node childNode in node.ChildNodes)
                {
                    SearchExportTreeNode(treeNodeItem, childNode, exportList);
                }
            }
        }

        /// <summary>
        /// 更新命令项状态
        /// </summary>
        /// <param name="command">命令项显示对象 View 的逻辑层</param>
        public void Update(CommandViewModel command)
        {
            if (IoC.Get<ISolutionManager>().IsExistProject)
            {
                //离线时才可以导出
                IEnumerable<IDevice> devices = solution.Solution.CurrentProject.Devices.Where((device) => { return device.IsOnLine; });
                // Any online device disables export. For example, three devices with one online
                // gives IsEnabled false. An empty device list gives true.
                command.IsEnabled = !devices.Any();
            }
            else
            {
                command.IsEnabled = false;
            }
        }

        /// <summary>
        /// Returns true when the export may go on: a PLC device was found, and each required prompt
        /// was either not needed (no secret set, or already passed once) or answered OK. If the
        /// first prompt fails, the second is skipped.
        /// </summary>
        private bool CheckPassword()
        {
            // Captured by the Closed handlers below. ShowDialog blocks until the window closes, so
            // the flag is updated before it is read.
            bool isOpeningEditor = true;
            if (plcDeviceBase == null)
            {
                return false;
            }
            // The project password prompt appears only when a password is set and has not yet been
            // passed. IsProjectLoginOnce is set on OK, so later exports skip the prompt.
            if (plcDeviceBase.SecurityManager.SecurityData.HasProjectPassword &&
                !plcDeviceBase.SecurityManager.SecurityData.IsProjectLoginOnce)
            {
                PasswordDialogView passwordView = new PasswordDialogView();
                PasswordDialogViewModel passwordViewModel = new PasswordDialogViewModel();
                passwordView.DataContext = passwordViewModel;
                PopupWindowView popupWindow = new PopupWindowView();
                popupWindow.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PlcSwPwd");
                popupWindow.CustomContent = passwordView;
                popupWindow.SizeToContent = SizeToContent.WidthAndHeight;
                popupWindow.Owner = System.Windows.Application.Current.MainWindow;
                popupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                popupWindow.ShowIcon = false;
                popupWindow.ResizeMode = ResizeMode.NoResize;
                // overriding the Password validation
                passwordViewModel.ValidatePassword = pw =>
                {
                    // Accepts the entry when string.CompareTo, which compares using the current
                    // culture, reports it equal to the stored project password.
                    return (pw.CompareTo(plcDeviceBase.SecurityManager.SecurityData.ProjectPassword) == 0);
                };
                passwordViewModel.Closed = () =>
                {
                    popupWindow.Close();
                };
                // Any result other than OK vetoes the export by clearing isOpeningEditor.
                popupWindow.Closed += (s, e) =>
                {
                    if (passwordViewModel.DialogResult == MessageBoxResult.OK)
                    { plcDeviceBase.SecurityManager.SecurityData.IsProjectLoginOnce = true; }
                    else
                    { isOpeningEditor = false; }
                };

                popupWindow.ShowDialog();
            }
            // The program ID step runs only if the password step did not fail. It follows the same
            // pass-once rule, using IsProgramIdLoginOnce.
            if (isOpeningEditor && plcDeviceBase.SecurityManager.SecurityData.HasProgramId &&
                !plcDeviceBase.SecurityManager.SecurityData.IsProgramIdLoginOnce)
            {
                PasswordDialogView passwordView = new PasswordDialogView();
                PasswordDialogViewModel passwordViewModel = new PasswordDialogViewModel();
                passwordView.DataContext = passwordViewModel;
                PopupWindowView popupWindow = new PopupWindowView();
                popupWindow.Title = UIFrameworkManager.LanguageManager.GetString("SEC_ProgramId");
                popupWindow.CustomContent = passwordView;

                popupWindow.SizeToContent = SizeToContent.WidthAndHeight;
                popupWindow.Owner = System.Windows.Application.Current.MainWindow;
                popupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                popupWindow.ShowIcon = false;
                popupWindow.ResizeMode = ResizeMode.NoResize;
                // overriding the Password validation
                passwordViewModel.ValidatePassword = pw =>
                {
                    return (pw.CompareTo(plcDeviceBase.SecurityManager.SecurityData.ProgramId) == 0);
                };
                passwordViewModel.Closed = () =>
                {
                    popupWindow.Close();
                };
                popupWindow.Closed += (s, e) =>
                {
                    if (passwordViewModel.DialogResult == MessageBoxResult.OK)
                    { plcDeviceBase.SecurityManager.SecurityData.IsProgramIdLoginOnce = true; }
                    else
                    { isOpeningEditor = false; }
                };

                popupWindow.ShowDialog();
            }
            return isOpeningEditor;
        }
    }
}
