/*
 * Represents one axis as a node under an AxisMotherTreeNodeItem and ties the tree to the axis
 * item's view and view model. The constructor sets the display name and icon. When the parent
 * allows paste, it also registers copy, paste and delete handlers and builds a context menu for
 * them. Double-clicking opens the axis view as a document panel, and activating the axis view
 * model expands the parent and selects this node. Drop reorders axis nodes within the same parent,
 * and Dispose unhooks the activation event and disposes the item only when this node owns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using PelreLin.Component.Motion.Axis.Model.Interface;
using PelreLin.DranoVel.Motion.Universal.Commands;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Motion.Universal
{
    /// <summary>
    /// DranoVel motion tree node for axis item.
    /// </summary>
    internal class AxisTreeNodeItem : MotionTreeNodeItem
    {
        #region Private Members

        private const bool IsDragAndDropSupported = false;

        private bool _isDisposed;
        /// <summary>
        /// When true, Dispose also disposes Item; the constructor defaults it to true.
        /// </summary>
        private bool _isItemOwner;

        #endregion

        #region Public Properties

        public override bool EnablePaste { get; }

        public IAxisItem Item { get; }

        public AxisMotherTreeNodeItem Parent => ParentNode as AxisMotherTreeNodeItem;


        #endregion

        #region Constructor

        public AxisTreeNodeItem(AxisMotherTreeNodeItem parent, IAxisItem item, bool isItemOwner = true)
        {
            _isItemOwner = isItemOwner;
            Item = item;
            // ParentNode must be assigned before the Parent check below, because Parent is
            // ParentNode cast to AxisMotherTreeNodeItem.
            ParentNode = parent;

            // Prefers the node text when the value implements IAxisNodeTextDisplay and otherwise
            // uses the identifier name. OnLanguageChanged repeats this so the name follows the
            // current language.
            EditName = (Item.Value as IAxisNodeTextDisplay)?.NodeText.RString ?? Item.Value.IdentifierName.RString;
            Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_AxisUnitConversion_128x128.png", UriKind.Relative));
            IsEnabled = true;

            if (Parent.EnablePaste)
            {
                EnableCopy = true;
                EnablePaste = true;

                CommandHandlerMap[typeof(CopyCommand)] = new AxisCopyCommandHandler(parent.AxisService, item);
                CommandHandlerMap[typeof(PasteCommand)] = new AxisPasteCommandHandler(parent);
                CommandHandlerMap[typeof(DeleteCommand)] = new MotionDeleteCommandHandler(this, parent.AxisService);
                ContextMenuViewModel = new ContextMenuViewModel();
                ContextMenuViewModel.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
                ContextMenuViewModel.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
                ContextMenuViewModel.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
            }

            DoubleClick = Open;

            // Removed again in Dispose, so the item's view model does not keep calling back into a
            // disposed node.
            Item.ViewModel.Activated += ViewModel_Activated;
        }

        #endregion

        public override bool CanDrop(DragInfo dragOverInfo)
        {
            if (Parent.AxisService.IsOnline)
            {
                return false;
            }

            if (dragOverInfo.DragItems.Any(x => x.Node.ParentNode != ParentNode))
            {
                return false;
            }

            return false;
        }

        public override void Copy()
        {
            var commandModel = UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand));
            // Routes through the registered copy handler: Update refreshes the command's enabled
            // state, and Run executes only if it is enabled. If no handler was registered because
            // the parent disallows paste, nothing happens.
            if (commandModel != null && CommandHandlerMap.TryGetValue(typeof(CopyCommand), out var commandHandler))
            {
                commandHandler.Update(commandModel);
                if (commandModel.IsEnabled)
                {
                    commandHandler.Run(commandModel);
                }
            }
        }

        public override void Drop(DragInfo dropInfo)
        {
            var dragItems = dropInfo.DragItems
                                    .Select(x => x.Node)
                                    .OfType<AxisTreeNodeItem>()
                                    .ToList();

            // Only axis nodes that share this node's parent are moved; an empty or mixed selection
            // is ignored.
            if (dragItems.Count == 0 || dragItems.Any(x => x.ParentNode != ParentNode))
            {
                return;
            }

            // IsMoving stays set for the whole move and is cleared in finally, even when the
            // default case returns or an exception occurs.
            IsMoving = true;
            try
            {
                int index;
                switch (dropInfo.DropPosition)
                {
                    case DropTargetType.InsertRowsBefore:
                        // The index is an offset from this node's position, read after removal: 0
                        // inserts before it, 1 after it. Example: siblings A,B,C,D with D dropped
                        // after A leaves A,B,C, so IndexOf(A)=0, index 1, giving A,D,B,C.
                        index = 0;
                        break;

                    case DropTargetType.InsertRowsAfter:
                    case DropTargetType.InsertRowsIntoNode:
                        index = 1;
                        break;

                    default:
                        return;
                }

                //1.Remove item from original parent
                foreach (var dragItem in dragItems)
                {
                    dragItem.ParentNode.Nodes.Remove(dragItem);
                    dragItem.ParentNode = null;
                }

                //2. Insert to new parent
                var parent = ParentNode;
                // IndexOf runs after the dragged nodes are removed, so the position counts only
                // the remaining siblings.
                index += parent.Nodes.IndexOf(this);
                foreach (var dragItem in dragItems)
                {
                    // The post-increment keeps several dragged nodes in their original relative
                    // order.
                    parent.Nodes.Insert(index++, dragItem);
                    dragItem.ParentNode = parent;
                }

                //3. Update processing order of all sibling nodes
                foreach (var node in parent.Nodes.ToList())
                {
                    node.ParentNode = null;
                    node.ParentNode = parent;
                }
                // Selects the last moved node; dragItems is non-empty here.
                Parent.TreeViewManager.SelectedItem = dragItems.LastOrDefault();
            }
            finally
            {
                IsMoving = false;
            }
        }

        public void Open()
        {
            UIFrameworkManager.LayoutManager.AddDocumentPanel(Item.View, true);
        }

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            // Returning on repeated calls stops the event from being removed twice and the owned
            // item from being disposed twice.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                Item.ViewModel.Activated -= ViewModel_Activated;
                if (_isItemOwner)
                {
                    Item.Dispose();
                }
            }
            _isDisposed = true;

            base.Dispose(disposing);
        }

        protected override void OnLanguageChanged()
        {
            base.OnLanguageChanged();
            EditName = (Item.Value as IAxisNodeTextDisplay)?.NodeText.RString ?? Item.Value.IdentifierName.RString;
        }

        #endregion

        #region Private Methods

        private void ViewModel_Activated(object sender, EventArgs e)
        {
            // The parent is expanded before selecting this node, so the selected node is shown
            // inside an open parent.
            if (!Parent.IsExpanded)
            {
                Parent.IsExpanded = true;
            }

            Parent.TreeViewManager.SelectedItem = this;

            PelreLin.Component.Common.UI.MultiLanguage.EnableWinformEditorLocalization();
        }

        #endregion
    }
}
