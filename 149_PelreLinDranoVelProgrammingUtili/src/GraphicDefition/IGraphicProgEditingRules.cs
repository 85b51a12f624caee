using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    /// <summary>
    /// Insertion rules keyed by hit type. Each list names the object types the rule applies to for
    /// that hit.
    /// </summary>
    public interface IGraphicProgEditingRules
    {
        /// <summary>
        /// Object types that can only be placed at the tail.
        /// </summary>
        List<OBJECT_TYPE> TailOnlyObjectType { get; set; }

        /// <summary>
        /// 決定編輯介面的插入 (Insertion) 是否有效，如確認是合法的物件插入點，updateAction 的值為 true，反之則為 false
        /// </summary>
        Dictionary<HIT_TYPE, List<OBJECT_TYPE>> AllowInsertionRules { get; set; }

        /// <summary>
        /// 決定編輯介面的 Insertion (Insertion) 是否無效，如確認是不合法的物件插入點，updateAction 的值為 true，反之則為 false
        /// </summary>
        Dictionary<HIT_TYPE, List<OBJECT_TYPE>> RejectGeneralRules { get; set; }

        /// <summary>
        /// 決定編輯介面的 Insertion (Insertion) 是否無效 (Branch 用)，如確認是不合法的物件插入點，updateAction 的值為 true，反之則為 false
        /// </summary>
        Dictionary<HIT_TYPE, List<OBJECT_TYPE>> RejectBranchRules { get; set; }

        /// <summary>
        /// Tests a single object type against the out-link block category.
        /// </summary>
        bool IsOutLinkBlock(OBJECT_TYPE objType);
    }
}
