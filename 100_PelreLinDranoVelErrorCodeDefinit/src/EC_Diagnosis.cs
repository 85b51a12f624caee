namespace PelreLin.DranoVel.ErrorCodeDefinition
{
    /// <summary>
    /// 與Diagnosis相關錯誤碼
    /// </summary>
    public class EC_Diagnosis
    {
    }
}
