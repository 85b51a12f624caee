using System.Collections.Generic;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Master settings structure.
    /// This structure can be serailized for settings export.
    /// </summary>
    sealed internal class EcMasterProperty
    {
        /// <summary>
        /// The property name
        /// </summary>
        public string Name;
        /// <summary>
        /// The property value
        /// </summary>
        public string Value;
    }

    /// <summary>
    /// Properties starts as an empty list; nothing in this class keeps property names unique or
    /// fixes their order.
    /// </summary>
    sealed internal class EcConfigMasterSettings
    {
        /// <summary>
        /// List of all master configs
        /// </summary>
        public IList<EcMasterProperty> Properties = new List<EcMasterProperty>();
    }
}
