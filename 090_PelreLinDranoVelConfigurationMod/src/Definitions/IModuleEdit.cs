/*
 * Declares copy, cut, paste and delete on modules within a rack as paired checks and actions: each
 * Can method reports whether an edit is allowed, and the matching Execute method performs it.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions
{
    public interface IModuleEdit
    {
        bool CanCopy(IModule module, IRack rack);

        bool CanCut(IModule module, IRack rack);

        bool CanPaste(IModule module, IRack rack);

        bool CanDelete(IModule module, IRack rack);

        bool ExecuteCopy(IModule module);

        bool ExecuteCut(IModule module, IRack rack);

        bool ExecutePaste(IModule module, IRack rack);

        bool ExecuteDelete(IModule module, IRack rack);

        bool CancelAction();

    } //interface_end
} //namespace_end
