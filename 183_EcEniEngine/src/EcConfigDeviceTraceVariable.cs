/*
 * Describes one trace variable by name, bit size and data type; ToString shows the name with the
 * bit size in parentheses.
 */
using System.Diagnostics.CodeAnalysis;


namespace EcEniEngine
{
    [ExcludeFromCodeCoverage]
    internal class EcConfigDeviceTraceVariable
    {
        public string Name { get; set; }

        public uint BitSize { get; set; }

        public string DataType { get; set; }

        public override string ToString()
        {
            return $"{Name} ({BitSize})";
        }
    }
}
