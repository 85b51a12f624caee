using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 預留
    /// </summary>
    public interface ISFCCommonMethod
    {
        #region Method

        /// <summary>
        /// 查看是否含有字串
        /// </summary>
        /// <param name="searchText"></param>
        void ModelSetFocus(string searchText = null, bool IsGotoPostion = false);

        /// <summary>
        /// Puts the item into edit focus; the parameter defaults to null when no item is given.
        /// </summary>
        void ModelSetFocusToEdit(ISFCCommon item = null);

        /// <summary>
        /// 取消Focus
        /// </summary>
        void ModelSetLostFocus();

        /// <summary>
        /// 重新命名
        /// </summary>
        /// <param name="name">名稱</param>
        /// <param name="IsDrop">Is drop item</param>
        void SetName(string name, bool IsDrop = false);

        /// <summary>
        /// 更新名稱
        /// </summary>
        /// <param name="clear">是否洗掉</param>
        void UpdateItemName(bool clear);

        #endregion
    }
}
