using System.Xml;
using System.Xml.XPath;

using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// ENUM helper to provide global access to conversion methods
    /// </summary>
    internal static class EcEsiSyncManagerTypeHelper
    {
        /// <summary>
        /// Converts the literal into an esi string information
        /// </summary>
        public static string GetName(this EcEsiSyncManagerType input)
        {
            // Unknown values map to "EUndefined" instead of throwing.
            switch (input)
            {
                case EcEsiSyncManagerType.EMboxOut: return "EMboxOut";
                case EcEsiSyncManagerType.EMboxIn: return "EMboxIn";
                case EcEsiSyncManagerType.EOutputs: return "EOutputs";
                case EcEsiSyncManagerType.EInputs: return "EInputs";
                default: return "EUndefined";
            }
        }
    }
}
