namespace PelreLin.DranoVel.Programming.Checker.Tag
{
    using PelreLin.DranoVel.Programming.Address;
    using PelreLin.DranoVel.Programming.Project;
    using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
    using PelreLin.DranoVel.Tag.Type;

    /// <summary>
    /// VarTypeChecker.
    /// </summary>
    public abstract class VarTypeChecker
    {
        /// <summary>
        /// Both dependencies are stored as given and are exposed read-only through the protected
        /// properties, so subclasses cannot replace them.
        /// </summary>
        private AddressManager addressManager;
        private ProgrammingProject project;

        /// <summary>
        /// Initializes a new instance of the <see cref="VarTypeChecker"/> class.
        /// </summary>
        /// <param name="addressManager">addressManager.</param>
        /// <param name="project">project.</param>
        protected VarTypeChecker(AddressManager addressManager, ProgrammingProject project)
        {
            // No null check is made here; subclasses must cope with a null manager or project
            // themselves.
            this.addressManager = addressManager;
            this.project = project;
        }

        /// <summary>
        /// Gets a AddressManager.
        /// </summary>
        protected AddressManager AddressManager => this.addressManager;

        /// <summary>
        /// Gets the Project.
        /// </summary>
        protected ProgrammingProject Project => this.project;

        /// <summary>
        /// IsValidDataTypeAddressInVarTable.
        /// </summary>
        /// <param name="dataType">dataType.</param>
        /// <param name="addressString">addressString.</param>
        /// <param name="varWorkSheet">varWorkSheet.</param>
        /// <returns>bool.</returns>
        public abstract bool IsValidDataTypeAddressInVarTable(BaseType dataType, string addressString, VarWorkSheet varWorkSheet);

        /// <summary>
        /// 屬性對齊檢查應為 16bits 時，檢查 address 是否合法.
        /// </summary>
        /// <param name="dataType">dataType.</param>
        /// <param name="addressString">addressString.</param>
        /// <param name="varWorkSheet">varWorkSheet.</param>
        /// <returns>bool.</returns>
        public abstract bool IsValidAlign16BitAddress(BaseType dataType, string addressString, VarWorkSheet varWorkSheet);
    }
}
