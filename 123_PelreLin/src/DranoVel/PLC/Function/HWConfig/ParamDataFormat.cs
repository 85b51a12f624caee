/*
 * Marks parameter data as integer or float; Unknown sits at -1.
 */
namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// 參數資料格式
    /// </summary>
    public enum ParamDataFormat
    {
        Unknown = -1,
        Integer = 0,
        Float = 1,
    }
}
