/*
 * Describes one supported backplane: its id, module id and communication rack id, plus flags that
 * mark it as the default backplane and as the main backplane. Both flags default to false.
 */
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class SupportBackplane: ISupportBackplane
    {
        #region Public Constructors
        public SupportBackplane()
        {
        }

        #endregion Public Constructors

        #region Public Properties
        public ushort Id { get; set; }

        public string ModuleID { get; set; }

        public string CommunicationRackId { get; set; }

        public bool IsDefaultBackplane { get; set; }

        public bool IsMainBackplane { get; set; }
        #endregion
    }
}
