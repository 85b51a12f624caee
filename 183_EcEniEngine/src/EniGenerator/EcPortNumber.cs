#region Header
using System.Xml.XPath;
#endregion Header

namespace EcEniEngine.EniGenerator
{
    /// <summary>Port number</summary>
    /// <remarks><b>API</b>: Exposed API structure.</remarks>
    public enum EcPortNumber
    {
        /// <summary>
        /// EPortUndef is the default value, and it is what Parse returns for unknown names.
        /// </summary>
        EPortUndef,
        EPortA,
        EPortB,
        EPortC,
        EPortD,
    };
}
