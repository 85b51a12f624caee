/*
 * Holds an SFC item, a link-line data object and an insert position, for attaching that data to
 * the item as an undoable action.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 给SFC项添加连接线数据可撤销动作
    /// </summary>
    public class SFCItemAddLinkLineDataUndoableAction : AbstractUndoableAction
    {
        /// <summary>
        /// 依附的SFC项
        /// </summary>
        private SFCItemViewModelBase item;
        /// <summary>
        /// 连接线数据
        /// </summary>
        private SFCLineSourceData linkdata;
        /// <summary>
        /// 连接线数据要添加的位置，若为默认值，则表示添加到尾部
        /// </summary>
        private int index;
        /// <summary>
        /// 构造给SFC项添加连接线数据可撤销动作
        /// </summary>
        /// <param name="item">SFC项</param>
        /// <param name="Linkdata">连接线数据</param>
        /// <param name="index">连接线数据要添加的位置，若为默认值，则表示添加到尾部</param>
        public SFCItemAddLinkLineDataUndoableAction(SFCItemViewModelBase item,SFCLineSourceData Linkdata, int index = -1)
        {
            this.item = item;
            linkdata = Linkdata;
            // Stored unchanged. The constructor default of -1 is the value that the field comment
            // describes as adding to the end.
            this.index = index;
        }

        protected override void ExecuteCore()
        {
        }

        protected override void UnExecuteCore()
        {
        }

    }
}
