namespace PelreLin.DranoVel.ErrorCodeDefinition
{
    /// <summary>
    /// 與HWConfig相關錯誤碼
    /// </summary>
    public class EC_HWConfig
    {
    }
}
