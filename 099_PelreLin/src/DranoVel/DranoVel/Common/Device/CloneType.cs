/*
 * NONE is zero, so a default-initialized CloneType holds NONE.
 */
namespace PelreLin.DranoVel.DranoVel.Common.Device
{
    /// <summary>
    /// 尚未指定克隆類型、COPY/DEVICE克隆
    /// </summary>
    public enum CloneType
    {
        NONE = 0, COPY, CHANGE_TYPE
    }
}
