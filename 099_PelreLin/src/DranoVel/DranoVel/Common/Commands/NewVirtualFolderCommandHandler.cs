/*
 * Adds a virtual folder node under the tree node given at construction, each time the command
 * runs. Run asks CheckFolderName for a free name and appends the new node to that node's Nodes
 * collection. Update leaves the command enabled in every state.
 */
using System;
using System.Linq;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.DranoVel.Common.Modules.TreeNodes;

namespace PelreLin.DranoVel.DranoVel.Common.Commands
{
    public class NewVirtualFolderCommandHandler : ICommandHandler
    {
        #region Privay Member
        private readonly ITreeNodeItem _treeNodeItem;
        private readonly string _folderName = "NewFolder";
        #endregion

        public NewVirtualFolderCommandHandler(ITreeNodeItem treeNodeItem)
        {
            _treeNodeItem = treeNodeItem;
        }

        public void Run(CommandViewModel command)
        {
            string folderName = CheckFolderName(_folderName, 1);
            _treeNodeItem.Nodes.Add(new VirtualFolderTreeNode(folderName));
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = true;
        }

        #region Private Method
        private string CheckFolderName(string keyName, Int32 count)
        {
            string folderName = keyName + count.ToString();

            // Names are compared case-insensitively and the counter starts at 1, so the first free
            // number wins: with children NewFolder1 and newfolder2 the result is NewFolder3, and
            // with only NewFolder2 present it is NewFolder1.
            while (_treeNodeItem.Nodes.FirstOrDefault(node => (0 == string.Compare(node.DisplayName, folderName, true))) != null)
            {
                count++;
                folderName = keyName + count.ToString();
            }

            return folderName;
        }
        #endregion
    }
}
