#region Header

using System;
using System.Xml.XPath;

#endregion Header

namespace EcEniEngine
{
    /// <summary>Process data symbol object to create a symbol information interface.</summary>
    /// <remarks><b>API</b>: Exposed API structure.</remarks>
    internal class EcConfigVariableAlias
    {
        /// <summary>PDO configured within the engine configuration.</summary>
        public UInt32 PdoIndex { get; set; }

        /// <summary>PDO entry index within the engine configuration.</summary>
        public UInt32 PdoEntryIndex { get; set; }

        /// <summary>PDO entry sub index within the engine configuration.</summary>
        public UInt32 PdoEntrySubIndex { get; set; }

        /// <summary>Data type of the defined PDO.</summary>
        public string DataType { get; set; }

        /// <summary>Bit offset within the given PDO entry.</summary>
        public UInt32 BitOffset { get; set; }

        /// <summary>Bit size of the given PDO entry</summary>
        public UInt32 BitSize { get; set; }

        /// <summary>Name of the variable.</summary>
        public string Name { get; set; }

        /// <summary>If true the PDO entry is an output byte. If false, it is an input PDO.</summary>
        public bool IsOutput { get; set; }

        /// <summary>Variable instance was defined with relative PD offset</summary>
        public bool IsRelativeOffset { get; set; }
    }

}
