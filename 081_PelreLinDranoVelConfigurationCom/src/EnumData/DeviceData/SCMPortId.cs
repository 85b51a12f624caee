namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData
{
    /// <summary>
    /// SCM功能卡各Port的ID
    /// </summary>
    public enum SCMPortId
    {
        /// <summary>
        /// Slot_0的Port ID
        /// </summary>
        Slot0 = 1,

        /// <summary>
        /// Slot_1的Port ID
        /// </summary>
        Slot1 = 2,
    }
}
