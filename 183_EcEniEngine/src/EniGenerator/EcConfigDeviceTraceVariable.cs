/*
 * Describes one device trace variable by name, bit size and data type, and ToString shows it as
 * the name followed by the bit size in parentheses.
 */
using System;

namespace EcEniEngine.EniGenerator
{
    class EcConfigDeviceTraceVariable
    {
        #region Properties
        public string Name { get; set; }
        public UInt32 BitSize { get; set; }
        public string DataType { get; set; }
        #endregion

        #region Methods.Public
        public override string ToString()
        {
            return Name + " (" + BitSize.ToString() + ")";
        }
        #endregion

    }
}
