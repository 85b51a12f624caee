/*
 * Pairs a numeric id with a module id string. Id defaults to zero and ModuleId to null.
 */
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class MappingRedundant : IMappingRedundant
    {
        #region Public Constructors

        public MappingRedundant()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        public ushort Id { get; set; }

        public string ModuleId { get; set; }

        #endregion Public Properties
    }
}
