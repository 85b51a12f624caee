/*
 * Declares copy, cut, paste and delete editing of modules. Each Can method reports whether that
 * action is possible for a module in a rack, each Execute method performs it and returns a success
 * flag, and CancelAction cancels an action.
 */
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD.Definition
{
    public interface IModuleEdit
    {
        bool CanCopy(IModule module, IRack rack);

        bool CanCut(IModule module, IRack rack);

        bool CanPaste(IModule module, IRack rack);

        bool CanDelete(IModule module, IRack rack);

        /// <summary>
        /// Unlike the other Execute methods, copy takes no rack.
        /// </summary>
        bool ExecuteCopy(IModule module);

        bool ExecuteCut(IModule module, IRack rack);

        bool ExecutePaste(IModule module, IRack rack);

        bool ExecuteDelete(IModule module, IRack rack);

        bool CancelAction();
    }
}
