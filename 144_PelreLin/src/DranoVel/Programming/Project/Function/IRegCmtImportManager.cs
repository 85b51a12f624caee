/*
 * Contract for exporting address comments to a CSV file and for reading a CSV file into an
 * AddressCommentManager, with a settable UndoableActionManager.
 */
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DranoVel.Undo;

namespace PelreLin.DranoVel.Programming.Project.Function
{
    public interface IRegCmtImportManager
    {
        UndoableActionManager UndoActionManager { get; set; }

        void WriteRegCmtToCsvFile(string filePath, System.Collections.ObjectModel.ObservableCollection<AddressComment> addressCommentList);
        void ReadCsvFileToRegCmt(string filePath, AddressCommentManager addressCommentManager);
    }
}
