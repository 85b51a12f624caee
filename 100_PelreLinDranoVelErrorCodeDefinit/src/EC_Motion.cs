namespace PelreLin.DranoVel.ErrorCodeDefinition
{
    /// <summary>
    /// 與Motion相關錯誤碼
    /// </summary>
    public class EC_Motion
    {
    }
}
