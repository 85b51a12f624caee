namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// SFC item 行為
    /// </summary>
    public enum SFCConnectorItemChanged
    {
        /// <summary>
        /// 增加LinkSourceData
        /// </summary>
        AddLinkSourceData,
        /// <summary>
        /// 排除LinkSourceData
        /// </summary>
        RemoveLinkSourceData,
    }
}
