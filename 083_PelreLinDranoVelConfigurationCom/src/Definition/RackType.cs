namespace PelreLin.DranoVel.Configuration.CommonModelVFD.Definition
{
    /// <summary>
    /// 機架類型
    /// </summary>
    public enum RackType
    {
        /// <summary>
        /// 無類型，為初始值
        /// </summary>
        None,

        /// <summary>
        /// 主設備機架
        /// </summary>
        EntityMain,

        /// <summary>
        /// 延伸設備機架
        /// </summary>
        EntityExtend,
    }
}
