/*
 * Tells whether a module id equals the primary keyword of ModuleMachineCode.AS00SCM; any other id,
 * including null, gives false.
 */
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Protocol.Communication
{
    public static class MapAsSeries
    {
        public static bool IsModuleIdSupportFunctionCardBox(string moduleId)
        {
            string as00scm = ModuleMachineCode.AS00SCM.GetPrimaryKeyword();

            if (moduleId == as00scm)
                return true;

            return false;
        }
    }
}
