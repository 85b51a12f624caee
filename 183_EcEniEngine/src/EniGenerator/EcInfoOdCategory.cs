using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Eni::EcEniOdCategory 
    /// </summary>
    internal enum EcInfoOdCategory
    {
        /// <summary>
        /// no transport category info was found in esi for this OD  
        /// </summary>
        EOptional,

        /// <summary>
        /// all subelements are readable and writeable
        /// </summary>
        EMandatory,

        /// <summary>
        /// all subelements are readable
        /// </summary>
        EConditional
    }
}
