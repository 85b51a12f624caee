/*
 * Derives from GlobalVarTreeNodeManager, passing the project function and address manager to the
 * base constructor.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Compilation.Function.Allocation;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;

namespace PelreLin.DranoVel.IspProgramming.Project.UI
{
    public class IspAsGlobalVarTreeNodeManager : GlobalVarTreeNodeManager
    {
        /// <summary>
        /// Allocation manager received at construction and kept for this subclass alone.
        /// </summary>
        private AllocationResourceManager allocationResourceManager;

        public IspAsGlobalVarTreeNodeManager(
            ProgrammingProjectFunction programmingProjectFunction,
            AllocationResourceManager allocationResourceManager,
            AddressManager addressManager) : base(programmingProjectFunction, addressManager)
        {
            this.allocationResourceManager = allocationResourceManager;
        }
    }
}
