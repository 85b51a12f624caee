/*
 * Undoable command that adds a bookmark entry under the canvas's bookmark parent and marks the
 * diagram item as bookmarked, while undo reverses both steps. While the bookmark is attached, the
 * item's sort-index and variable-name change events are routed to handlers on the canvas view
 * model. Undo detaches those same handlers. When the bookmark entry is null, both execute and undo
 * do nothing.
 */
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.Undo;
using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class AddBookMarkItemUndoableAction : AbstractUndoableAction
    {
        public AddBookMarkItemUndoableAction(SFCCanvasViewModel canvasViewModel, SFCItemViewModelBase item, IBookMarkItem additem)
        {
            this.bookmarkitem = additem;
            this.item = item;
            this.canvasViewModel = canvasViewModel;
        }

        protected override void ExecuteCore()
        {
            if (bookmarkitem != null)
            {
                canvasViewModel.BookMarkParent.AddChildItem(bookmarkitem);
                item.HasBookMark = true;
                item.UpdateSortIndexEvent += new Action(canvasViewModel.Item_UpdateSortIndexEvent);
                item.VarNameChangedEvent += new Action<ISFCCommon>(canvasViewModel.Item_VarNameChangedToBookMarkEvent);
            }
        }

        protected override void UnExecuteCore()
        {
            if (bookmarkitem != null)
            {
                canvasViewModel.BookMarkParent.RemoveChilditem(bookmarkitem);
                item.HasBookMark = false;
                // A new delegate instance still removes the handler added in ExecuteCore, because
                // delegates compare equal by target and method.
                item.UpdateSortIndexEvent -= new Action(canvasViewModel.Item_UpdateSortIndexEvent);
                item.VarNameChangedEvent -= new Action<ISFCCommon>(canvasViewModel.Item_VarNameChangedToBookMarkEvent);
            }
        }


        private IBookMarkItem bookmarkitem;
        private SFCCanvasViewModel canvasViewModel;
        private SFCItemViewModelBase item;
    }
}
