/*
 * Contract for copying register comments to the clipboard and pasting clipboard text back into an
 * AddressCommentManager, using a settable UndoableActionManager. Callbacks check whether the
 * selected cells share a column and map row handles to items.
 */
using System;
using System.Collections.ObjectModel; 
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Undo;

namespace PelreLin.DranoVel.Programming.Project.Function
{
    public interface IRegCmtCopyManager
    {
        UndoableActionManager UndoActionManager { get; set; }

        void WriteRegCmtToClipboard(ObservableCollection<Object> addressComments, bool isRowCellSel, Func<string, bool> ChkSelCellsInSameColFunc);
        void ReadClipboardToRegCmt(string pasteText, AddressCommentManager addressCommentManager, bool isRowCellSel, int cellRowHandle, Func<int, Object> GetItemByRowHandleFunc);
    }
}
