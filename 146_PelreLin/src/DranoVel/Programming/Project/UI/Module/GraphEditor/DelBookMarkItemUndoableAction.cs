/*
 * Undoable action that takes an SFC item's bookmark out of the canvas bookmark list and puts it
 * back on undo. The bookmark is looked up by the item's ID when the action is built, so it must be
 * built while the bookmark still exists. If none is found, both execute and undo do nothing.
 */
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 删除书签的回退
    /// </summary>
    public class DelBookMarkItemUndoableAction : AbstractUndoableAction
    {
        /// <summary>
        /// booikmarkitem
        /// </summary>
        private IBookMarkItem bookmarkitem;
        /// <summary>
        /// canvasmodel
        /// </summary>
        private SFCCanvasViewModel canvasViewModel;
        /// <summary>
        /// sfcitem
        /// </summary>
        private SFCItemViewModelBase item;

        /// <summary>
        /// 初始化
        /// </summary>
        public DelBookMarkItemUndoableAction(SFCCanvasViewModel canvasViewModel,SFCItemViewModelBase item)
        {
            this.canvasViewModel = canvasViewModel;
            this.item = item;
            bookmarkitem = canvasViewModel.BookMarkParent.GetChildItem(item.ID);

        }
        /// <summary>
        /// 执行
        /// </summary>
        protected override void ExecuteCore()
        {
            if(bookmarkitem != null)
            {
                // Besides removing the bookmark, this clears the item's flag and detaches the
                // canvas handlers for sort-index and name changes, so later changes to the item no
                // longer update the removed bookmark.
                canvasViewModel.BookMarkParent.RemoveChilditem(bookmarkitem);
                item.HasBookMark = false;
                item.UpdateSortIndexEvent -= canvasViewModel.Item_UpdateSortIndexEvent;
                item.VarNameChangedEvent -= canvasViewModel.Item_VarNameChangedToBookMarkEvent;
            }
        }

        /// <summary>
        /// 回退
        /// </summary>
        protected override void UnExecuteCore()
        {
            if (bookmarkitem != null)
            {
                // Re-adds the same bookmark object and reattaches both handlers, restoring what
                // execute removed.
                canvasViewModel.BookMarkParent.AddChildItem(bookmarkitem);
                item.HasBookMark = true;
                item.UpdateSortIndexEvent += canvasViewModel.Item_UpdateSortIndexEvent;
                item.VarNameChangedEvent += canvasViewModel.Item_VarNameChangedToBookMarkEvent;
            }
        }
    }
}
