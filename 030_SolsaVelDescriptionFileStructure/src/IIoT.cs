/*
 * Wraps the CSV information of a description file. The constructor leaves CSV null until it is
 * assigned.
 */
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    public class IIoT : IIIoT
    {
        #region Public Properties

        public ICsvInfo CSV { get; set; }

        #endregion Public Properties

        #region Public Constructors

        public IIoT()
        {

        }

        #endregion Public Constructors
    }
}
