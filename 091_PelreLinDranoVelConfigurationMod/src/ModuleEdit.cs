/*
 * Lists the edit actions a module can undergo, with NO_ACTION at zero so that a default
 * MODULE_EDIT value means no action.
 */
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD.Definition;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD
{
    public enum MODULE_EDIT : int
    {
        NO_ACTION = 0,
        /// <summary>
        /// The members after NO_ACTION take consecutive values: CUT is 1 and PASTE is 4.
        /// </summary>
        CUT,
        COPY,
        DELETE,
        PASTE,
    }

    public class ModuleEdit
    {
    }
}
