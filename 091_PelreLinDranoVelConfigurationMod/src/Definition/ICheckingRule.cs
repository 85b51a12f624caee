/*
 * Contract for deciding whether a module may be placed at an index in a rack, with the answer
 * given as a CheckRuleInfo.
 */
namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD.Definition
{
    public interface ICheckingRule
    {
        CommonModelVFD.Definition.CheckRuleInfo AllowAddModule(CommonModelVFD.Definition.IModule module, CommonModelVFD.Definition.IRack rack, int index);
    }
}
