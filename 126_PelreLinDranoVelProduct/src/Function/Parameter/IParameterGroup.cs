namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// A read-only view of a parameter group; Id and Name are separate, and lookups by name path
    /// use Name.
    /// </summary>
    public interface IParameterGroup
    {
        /// <summary>
        /// 參數群組名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 參數群組編號
        /// </summary>
        string Id { get; }

        /// <summary>
        /// 顯示的名稱
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// 參數群組所有 IParameterItem
        /// </summary>
        IParameterItem[] Parameters { get; }

        /// <summary>
        /// 屬性值
        /// </summary>
        short Attribute { get; }

        /// <summary>
        /// 群組是否為隱藏
        /// </summary>
        bool IsHiddenParameterGroup { get; }

        /// <summary>
        /// 群組是否為半隱藏
        /// </summary>
        bool IsHalfHiddenParameterGroup { get; }
    }
}
