namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    /// <summary>
    /// 使用何種機構概念來看模組
    /// </summary>
    public enum DevUseRackMode
    {
        /// <summary>
        /// Entity mode uses the physical rack structure; virtual mode uses the virtual rack view.
        /// </summary>
        ENUM_ENTITY_RACK_MODE,
        ENUM_VIRTUAL_RACK_MODE,
        // used by the PLC device (123)
        SingleRack
    }
}
