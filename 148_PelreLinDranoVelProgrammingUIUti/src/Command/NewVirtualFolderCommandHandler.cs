/*
 * Lets the user add a virtual folder under one tree node. Run opens a modal window that hosts
 * AddItemView, bound to an AddVirtualFolderViewModel. When the view model raises AddVirtualFolder,
 * the window closes and a VirtualFolderTreeNode with a de-duplicated name is appended to the
 * node's children and expanded. Update always leaves the command enabled. The drag-accept
 * predicate given to the constructor is passed unchanged to each folder node created.
 */
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using DevExpress.Xpf.Core;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    /// <summary>
    /// 新增虛擬目錄
    /// </summary>
    public class NewVirtualFolderCommandHandler : ICommandHandler
    {
        /// <summary>
        /// Parent node: new folders are added to its Nodes, and only its direct children are
        /// checked for name clashes.
        /// </summary>
        private ITreeNodeItem treeNodeItem;
        private Func<ITreeNodeItem, bool> dragAcceptCondition;

        /// <summary>
        /// 建構子
        /// </summary>
        public NewVirtualFolderCommandHandler(ITreeNodeItem treeNodeItem, Func<ITreeNodeItem, bool> dragAcceptCondition)
        {
            this.treeNodeItem = treeNodeItem;
            this.dragAcceptCondition = dragAcceptCondition;
        }

        /// <summary>
        /// 執行
        /// </summary>
        /// <param name="command">執行的參數</param>
        public void Run(CommandViewModel command)
        {
            AddVirtualFolderView();
        }

        /// <summary>
        /// 更新功能
        /// </summary>
        /// <param name="command">執行的參數</param>
        public void Update(CommandViewModel command)
        {
            command.IsEnabled = true;
        }

        /// <summary>
        /// 新增虛擬截點
        /// </summary>
        /// <param name="folderName">目錄名稱</param>
        private void AddVirtualFolder(string folderName)
        {
            // The name check runs before the new node is added, so the node is never compared with
            // itself.
            VirtualFolderTreeNode virtualFolderNode = new VirtualFolderTreeNode(CheckFolderName(folderName), dragAcceptCondition);
            treeNodeItem.Nodes.Add(virtualFolderNode);
            virtualFolderNode.IsExpanded = true;
        }

        /// <summary>
        /// 新增虛擬目錄檢視
        /// </summary>
        private void AddVirtualFolderView()
        {
            AddItemView view = new AddItemView();
            DXWindow window = new DXWindow();
            window.Title = UIFrameworkManager.LanguageManager.GetString("BOP_Add_Folder");
            window.Content = view;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.Owner = Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowIcon = false;
            AddVirtualFolderViewModel vm = new AddVirtualFolderViewModel(treeNodeItem);
            view.DataContext = vm;
            // Both handlers hang on the same event, so a single raise closes the dialog and also
            // inserts the folder.
            vm.AddVirtualFolder += (v) => window.Close();
            vm.AddVirtualFolder += AddVirtualFolder;
            vm.Cancel += (s, e) => window.Close();
            // ShowDialog blocks until the window closes, so Run returns only after the folder is
            // added or the dialog is cancelled or dismissed.
            window.ShowDialog();
        }

        /// <summary>
        /// 檢查目錄名稱
        /// </summary>
        /// <param name="keyName">目錄名稱</param>
        private string CheckFolderName(string keyName)
        {
            int count = 0;
            string folderName = keyName;
            // The comparison ignores case, and suffixes are always built from the original
            // keyName. Example: with children "Folder" and "folder_1", the loop tests "Folder"
            // (taken), then "Folder_1" (taken), and returns "Folder_2".
            while (treeNodeItem.Nodes.FirstOrDefault(node => string.Compare(node.DisplayName, folderName, true) == 0) != null)
            {
                count++;
                folderName = keyName + "_" + count;
            }
            return folderName;
        }
    }
}
