namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Identity and system data read back from a device; filled by the family managers' UploadSystemData.
    /// </summary>
    public class DeviceInfomation
    {
    }
}
