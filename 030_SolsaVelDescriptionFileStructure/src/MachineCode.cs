/*
 * Holds code strings for the CPU, module, power, main rack and extension rack. All of them start
 * null until they are set.
 */
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class MachineCode : IMachineCode
    {
        #region Public Constructors

        public MachineCode()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        public string CpuCode { get; set; }

        public string ModuleCode { get; set; }

        public string PowerCode { get; set; }

        public string MainRackCode { get; set; }

        public string ExtensionRackCode { get; set; }

        #endregion Public Properties
    }
}
