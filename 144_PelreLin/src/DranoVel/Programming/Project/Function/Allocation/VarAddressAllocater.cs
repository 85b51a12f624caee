/*
 * Keeps references for address allocation: a project's POU, global variable, FB instance, DUT and
 * task managers, plus an address manager. Subclasses reach them through protected properties that
 * only the constructor sets.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.Project.Function.Allocation
{
    public class VarAddressAllocater
    {
        private List<AllocationUnit> allocationUnitList = new List<AllocationUnit>();

        /// <summary>
        /// The managers are read from the project once here and not refreshed afterwards. A null
        /// project throws at the first manager lookup.
        /// </summary>
        public VarAddressAllocater(ProgrammingProject programmingProject, AddressManager addressManager)
        {
            ProgrammingProject = programmingProject;

            this.PouManager = ProgrammingProject.PouManager;

            this.GlobalVarManager = ProgrammingProject.GlobalVarManager;

            this.FbInstanceManager = ProgrammingProject.FbInstanceManager;

            this.DutManager = ProgrammingProject.DutManager;

            this.TaskManager = ProgrammingProject.TaskManager;

            this.AddressManager = addressManager;
        }

        protected AddressManager AddressManager { get; private set; }

        protected TaskManager TaskManager { get; private set; }

        protected DutManager DutManager { get; private set; }

        protected FbInstanceManager FbInstanceManager { get; private set; }

        protected GlobalVarManager GlobalVarManager { get; private set; }

        protected PouManager PouManager { get; private set; }

        protected ProgrammingProject ProgrammingProject { get; private set; }
    }
}
