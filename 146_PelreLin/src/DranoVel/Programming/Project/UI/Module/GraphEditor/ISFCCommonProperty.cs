using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 預留
    /// </summary>
    public interface ISFCCommonProperty
    {
        #region Property

        /// <summary>
        /// 取得物件名稱
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 取舊得物件名稱
        /// </summary>
        string OldName { get; }

        /// <summary>
        /// 名稱正確
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// 已啟動且正在執行中的動作
        /// </summary>
        bool IsRunningItem { get; set; }

        /// <summary>
        /// 強制開啟關閉圖示顯示
        /// </summary>
        bool IsShowForceImage { get; set; }

        /// <summary>
        /// Item類型
        /// </summary>
        ItemType SFCItemType { get; }

        /// <summary>
        /// Source Data
        /// </summary>
        IXMLObject GraphObject { get; }

        /// <summary>
        /// ID
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// Callback invoked with the item and a name string when the item's name changes.
        /// </summary>
        Action<ISFCCommon, string> RegisterNameChangedEvent { get; set; }

        #endregion
    }
}
