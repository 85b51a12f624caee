/*
 * Wraps the CoE information of a module mailbox. The constructor sets nothing, so Coe is null
 * until a loader assigns it.
 */
#region Using Directives
using SolsaVel.Common.Interface.DescriptionFile.ESI;
#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class ModuleMailboxInfo : IModuleMailboxInfo
    {
        public ModuleMailboxInfo()
        {
        }
        #region IModuleMailboxInfo

        public IModuleCoeInfo Coe { get; set; }
        #endregion IModuleMailboxInfo
    }
}
