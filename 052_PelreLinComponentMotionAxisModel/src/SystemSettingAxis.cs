/*
 * Exposes an axis debug flag that is fixed to false and has no setter.
 */
namespace PelreLin.Component.Motion.Axis.Model
{
    //SystemSetting中Axis的設定
    static public class SystemSettingAxis
    {
        static public bool IsForEngineerDebuging
        {
            get { return false; }
        }
    }
}
