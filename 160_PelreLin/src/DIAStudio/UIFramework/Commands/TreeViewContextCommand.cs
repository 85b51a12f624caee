/*
 * Provides cut, copy, paste and delete handlers, each bound to one tree node. Update mirrors the
 * node's matching Enable flag into the command's IsEnabled, and Run calls the node while keeping
 * the ITreeViewManager cut list and the clipboard in step.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Windows;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class TreeViewCutCommandHandler : ICommandHandler
    {
        private ITreeNodeItem treeNodeItem;

        public TreeViewCutCommandHandler(ITreeNodeItem treeNodeItem)
        {
            this.treeNodeItem = treeNodeItem;
        }


        /// <summary>
        /// Earlier cut nodes and the clipboard are cleared before this node is registered, so the
        /// cut list then holds only this node; registration happens before the node's own Cut runs.
        /// </summary>
        public void Run(CommandViewModel command)
        {
            Caliburn.Micro.IoC.Get<ITreeViewManager>()?.ClearCutNodes();
            Clipboard.Clear();
            Caliburn.Micro.IoC.Get<ITreeViewManager>()?.AddCutNode(treeNodeItem);
            treeNodeItem.Cut();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = treeNodeItem.EnableCut;
        }
    }

    public class TreeViewCopyCommandHandler : ICommandHandler
    {
        private ITreeNodeItem treeNodeItem;

        public TreeViewCopyCommandHandler(ITreeNodeItem treeNodeItem)
        {
            this.treeNodeItem = treeNodeItem;
        }

        /// <summary>
        /// Clearing the cut list first cancels any pending cut before the node copies itself.
        /// </summary>
        public void Run(CommandViewModel command)
        {
            Caliburn.Micro.IoC.Get<ITreeViewManager>()?.ClearCutNodes();
            Clipboard.Clear();
            treeNodeItem.Copy();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = treeNodeItem.EnableCopy;
        }
    }

    public class TreeViewPasteCommandHandler : ICommandHandler
    {
        private ITreeNodeItem treeNodeItem;

        public TreeViewPasteCommandHandler(ITreeNodeItem treeNodeItem)
        {
            this.treeNodeItem = treeNodeItem;
        }

        /// <summary>
        /// The cut list and clipboard are cleared only after Paste returns, so Paste can still read
        /// them; a second paste afterwards finds both empty.
        /// </summary>
        public void Run(CommandViewModel command)
        {
            treeNodeItem.Paste();
            Caliburn.Micro.IoC.Get<ITreeViewManager>()?.ClearCutNodes();
            Clipboard.Clear();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = treeNodeItem.EnablePaste;
        }
    }

    public class TreeViewDeleteCommandHandler : ICommandHandler
    {
        private ITreeNodeItem treeNodeItem;

        public TreeViewDeleteCommandHandler(ITreeNodeItem treeNodeItem)
        {
            this.treeNodeItem = treeNodeItem;
        }

        public void Run(CommandViewModel command)
        {
            // Deleting also empties the cut list and clipboard afterwards.
            treeNodeItem.Delete();
            Caliburn.Micro.IoC.Get<ITreeViewManager>()?.ClearCutNodes();
            Clipboard.Clear();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = treeNodeItem.EnableDelete;
        }
    }
}
