namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Interface ProgramView, Library View may used
    /// </summary>
    public interface ISFCCanvasViewModelCommandMethod : ISFCCanvasViewModelBookMarkMethod
    {
        #region COMMON: Edit Operation Method

        /// <summary>
        /// Delete select Item, component property collection that is a step, parent step expansion, becoming a step.
        /// </summary>
        void DeleteSeleteItems();
        /// <summary>
        /// Guard for DeleteSeleteItems; keep it in step with what that method can act on.
        /// </summary>
        bool CanDeleteSeleteItems();

        /// <summary>
        /// Copy selete Item
        /// </summary>
        void CopySeleteItems();
        /// <summary>
        /// Guard for CopySeleteItems.
        /// </summary>
        bool CanCopySeleteItems();

        /// <summary>
        /// Paste from clipboard
        /// </summary>
        void Paste();
        /// <summary>
        /// Guard for Paste.
        /// </summary>
        bool CanPaste();

        /// <summary>
        /// Cut selete Item
        /// </summary>
        void CutSeleteItems();
        /// <summary>
        /// Guard for CutSeleteItems.
        /// </summary>
        bool CanCutSeleteItems();

        /// <summary>
        /// Redo from UndoManager
        /// </summary>
        void Redo();
        /// <summary>
        /// Guard for Redo; reflects what UndoActionManager can redo.
        /// </summary>
        bool CanRedo();

        /// <summary> 
        /// Undo from UndoManager
        /// </summary>
        void Undo();
        /// <summary>
        /// Guard for Undo; reflects what UndoActionManager can undo.
        /// </summary>
        bool CanUndo();
        #endregion
    }
}
