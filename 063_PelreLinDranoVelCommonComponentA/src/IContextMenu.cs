namespace PelreLin.DranoVel.CommonComponentAdapter
{
    /// <summary>
    /// Edit operate
    /// </summary>
    public interface IEdit
    {
        /// <summary>
        /// if the control can be copied
        /// </summary>
        /// <returns></returns>
        bool CanCopy();
        /// <summary>
        /// copying the control
        /// </summary>
        void Copy();
        /// <summary>
        /// if the control is deleting
        /// </summary>
        /// <returns></returns>
        bool CanDelete();
        /// <summary>
        /// deleting the control
        /// </summary>
        void Delete();
        /// <summary>
        /// if the control is cuting
        /// </summary>
        /// <returns></returns>
        bool CanCut();
        /// <summary>
        /// cuting the control
        /// </summary>
        void Cut();
        /// <summary>
        /// if the control can be pasted
        /// </summary>
        /// <returns></returns>
        bool CanPaste();
        /// <summary>
        /// pasting the control
        /// </summary>
        void Paste();
    }

    /// <summary>
    /// 右键菜单
    /// </summary>
    public interface IContextMenu : IEdit
    {
        //新增
        void Add();
        /// <summary>
        /// if the control is addable
        /// </summary>
        /// <returns></returns>
        bool CanAdd();
        //属性
        void ShowProperty();
        /// <summary>
        /// if the control is ShowPropertyable
        /// </summary>
        /// <returns></returns>
        bool CanShowProperty();
        //导入
        void Import();
        /// <summary>
        /// if the control is Importable
        /// </summary>
        /// <returns></returns>
        bool CanImport();
        //导出
        void Export();
        /// <summary>
        /// if the control is Exportable
        /// </summary>
        /// <returns></returns>
        bool CanExport();
        /// <summary>
        /// Redo, Undo, Enable and Disable each pair an action with a bool Can query, like the edit
        /// and menu commands above.
        /// </summary>
        void Redo();
        bool CanRedo();
        void Undo();
        bool CanUndo();
        /// <summary>
        /// Enable and Disable have separate queries, so nothing here stops both CanEnable and
        /// CanDisable from returning true together.
        /// </summary>
        void Enable();
        bool CanEnable();
        void Disable();
        bool CanDisable();

    }
}
