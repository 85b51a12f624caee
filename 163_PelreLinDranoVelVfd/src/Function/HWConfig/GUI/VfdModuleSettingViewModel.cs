/*
 * Declares an empty view model class that holds no state and runs no logic.
 */
namespace PelreLin.DranoVel.Vfd.Function.HWConfig.GUI
{
    public class VfdModuleSettingViewModel
    {
        public VfdModuleSettingViewModel()
        {
        }
    }
}
