/*
 * Declares the contract for the editor's undo, redo, cut, copy, paste and delete actions, with
 * paired checks that report whether each action is currently allowed.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public interface ICommonEdit
    {
        void Redo();
        void Undo();
        void Cut();
        bool CanCut();
        void Copy();
        bool CanCopy();
        void Paste();
        bool CanPaste();
        void Delete();
        bool CanDelete();
        bool IsRedoEnable();
        bool IsUndoEnable();
    }
}
