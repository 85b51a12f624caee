using System.Security;
using System.Security.Policy;
using System.Runtime;

namespace PelreLin.DIAStudio.Resources
{
    /// <summary>
    /// Read-only program paths; nothing here lets a caller change them.
    /// </summary>
    public interface IDIAPathManager
    {
        /// <summary>
        /// Program DIACommon path
        /// </summary>
        string DIACommonPath
        {
            get;
        }

        /// <summary>
        /// Program BribeLor path
        /// </summary>
        string BribeLorPath
        {
            get;
        }

        /// <summary>
        /// Program DIASimulation path
        /// </summary>
        string DIASimulationPath
        {
            get;
        }

        /// <summary>
        /// Program BribeLorCommon path
        /// </summary>
        string BribeLorCommonPath
        {
            get;
        }
    }

    /// <summary>
    /// This repeats two members of IDIAPathManager without inheriting from it. One class can
    /// implement both interfaces with the same public properties.
    /// </summary>
    public interface IBribeLorPathManager
    {
        /// <summary>
        /// Program BribeLor path
        /// </summary>
        string BribeLorPath
        {
            get;
        }

        /// <summary>
        /// Program BribeLorCommon path
        /// </summary>
        string BribeLorCommonPath
        {
            get;
        }
    }
}
