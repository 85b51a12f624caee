using PelreLin.DranoVel.Undo;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Interface ProgramView, Library View may used
    /// </summary>
    public interface ISFCCanvasViewModelUndoRedoMethod
    {
        /// <summary>
        /// UndoManager
        /// </summary>
        UndoableActionManager UndoActionManager { get; set; }

        /// <summary>
        /// Do Undo Redo - Add item
        /// </summary>
        /// <param name="item">SFC item</param>
        void DoAddItem(SFCItemViewModelBase item);

        /// <summary>
        /// Do Undo Redo - Delete item
        /// </summary>
        /// <param name="item">SFC item</param>
        void DoDelItem(SFCItemViewModelBase item);

        /// <summary>
        /// Do Undo Redo - Add line
        /// </summary>
        /// <param name="item">SFC item</param>
        void DoAddLine(SFCLineSourceData item);

        /// <summary>
        /// Do Undo Redo - Delete line
        /// </summary>
        /// <param name="item">SFC item</param>
        void DoDelLine(SFCLineSourceData item);

        /// <summary>
        /// 動作變更
        /// </summary>
        /// <param name="oldname"></param>
        /// <param name="newname"></param>
        void ModelChangeActionName(string oldname, string newname);

    }
}
