namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
    /// <summary>
    /// 樹狀結構拖曳目標類型。
    /// </summary>
    public enum DropTargetType
    {
        /// <summary>
        /// 不拖曳。
        /// </summary>
        None,

        /// <summary>
        /// 插入在指定行之後。
        /// </summary>
        InsertRowsAfter,

        /// <summary>
        /// 插入在指定行之前。
        /// </summary>
        InsertRowsBefore,

        /// <summary>
        /// 插入指定組中。
        /// </summary>
        InsertRowsIntoGroup,

        /// <summary>
        /// 插入指定節點中。
        /// </summary>
        InsertRowsIntoNode,

        /// <summary>
        /// 拖曳至資料區。
        /// </summary>
        DataArea
    }
}
