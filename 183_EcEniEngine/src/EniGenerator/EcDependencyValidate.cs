using System;
using EcEniEngine.Xml.Esi;
using EcEniEngine.Xml.Eni;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Container class for EtherCat slave validation information represented as eni &lt;Validate&gt; node.
    /// </summary>
    internal class EcDependencyValidate
    {
        /// <summary>
        /// Value to be compared masked with <see cref="DataMask"/> with state register of the slave.
        /// <para>Corresponds with "Data" in Eni Slave/InitCmds/InitCmd/Validate node.</para>
        /// </summary>
        public byte[] Data
        {
            // Data and DataMask are both held as raw byte arrays, byte by byte, with no length
            // check in this class.
            get; set;
        }

        /// <summary>
        /// Bit mask, which is compared to the current slave state register masked with <see cref="DataMask"/>.
        /// <para>Corresponds with "DataMask" in Eni Slave/InitCmds/InitCmd/Validate node.</para>
        /// </summary>
        public byte[] DataMask
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Timeout" in Eni Slave/InitCmds/InitCmd/Validate node if set.
        /// </summary>
        public uint? Timeout
        {
            // Null means the Timeout attribute was absent.
            get; set;
        }

        /// <summary>
        /// Corresponds with "Type" in Eni Slave/InitCmds/InitCmd/Validate node.
        /// </summary>
        public EcEniValidateType Type
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Signed" in Eni Slave/InitCmds/InitCmd/Validate node if set.
        /// </summary>
        public bool? Signed
        {
            get; set;
        }
    }
}
