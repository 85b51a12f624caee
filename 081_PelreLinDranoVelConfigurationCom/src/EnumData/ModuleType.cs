/*
 * Declares DUMMY_MODULE_TYPE, whose members count up from zero, with NOT_DUMMY last.
 */
namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    public class ModuleType
    {
        public ModuleType() { }

        public enum DUMMY_MODULE_TYPE
        {
            ADD_POWER_ICON = 0,
            ADD_MODULE_ICON,
            ADD_RACK_ICON,
            NOT_DUMMY,
        }
    }
}
