/*
 * Declares one check reporting, as a CheckRuleInfo, whether a module may be added to a rack at a
 * given index.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions
{
    public interface ICheckingRule
    {
        /// <summary>
        /// 檢查指定機類是否允許增減該模組
        /// </summary>
        CheckRuleInfo AllowAddModule(IModule module, IRack rack, int index);
    } //interface_end
} //namespace_end
