/*
 * Base for variable address allocation that, at construction, takes the project's POU, global
 * variable, FB instance, DUT and task managers plus an address manager and an allocation resource
 * manager. The managers are read from the project once, so a manager later replaced on the project
 * is not seen here. Subclasses read them through protected properties but cannot reassign them, as
 * every setter is private.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.Compilation.Function.Allocation
{
    public class VarAddressAllocater
    {
        /// <summary>
        /// Kept private rather than exposed as a protected property like the others, so subclasses
        /// have no access to it.
        /// </summary>
        private AllocationResourceManager allocationResource;

        public VarAddressAllocater(ProgrammingProject programmingProject, AddressManager addressManager, AllocationResourceManager allocationResource)
        {
            // programmingProject is dereferenced right away, so a null project throws
            // NullReferenceException here.
            this.ProgrammingProject = programmingProject;
            this.PouManager = this.ProgrammingProject.PouManager;
            this.GlobalVarManager = this.ProgrammingProject.GlobalVarManager;
            this.FbInstanceManager = this.ProgrammingProject.FbInstanceManager;
            this.DutManager = this.ProgrammingProject.DutManager;
            this.TaskManager = this.ProgrammingProject.TaskManager;
            this.AddressManager = addressManager;
            this.allocationResource = allocationResource;
        }

        #region AddressManager AddressManager
        /// <summary>
        /// Comes from the constructor argument rather than from the project, unlike the manager
        /// properties below.
        /// </summary>
        protected AddressManager AddressManager
        {
            get;
            private set;
        }
        #endregion

        #region TaskManager TaskManager
        /// <summary>
        /// 設定任務訊息管理
        /// </summary>
        protected TaskManager TaskManager
        {
            get;
            private set;
        }
        #endregion

        #region DutManager DutManager
        protected DutManager DutManager
        {
            get;
            private set;
        }
        #endregion

        #region FbInstanceManager FbInstanceManager
        protected FbInstanceManager FbInstanceManager
        {
            get;
            private set;
        }
        #endregion

        #region GlobalVarManager GlobalVarManager
        protected GlobalVarManager GlobalVarManager
        {
            get;
            private set;
        }
        #endregion

        #region PouManager PouManager
        /// <summary>
        /// 用來管理整體專案中POU
        /// </summary>
        protected PouManager PouManager
        {
            get;
            private set;
        }       
        #endregion

        #region ProgrammingProject ProgrammingProject
        /// <summary>
        /// 用來暫存目前開啟的專案資訊
        /// </summary>
        protected ProgrammingProject ProgrammingProject
        {
            get;
            private set;
        }
        #endregion

    }
}
