/*
 * Base for connection entries: a number, trigger and connection parameter words, and an RPI, size
 * and format value for each direction and for proxy and target configuration. Each of these values
 * is kept twice, once as an untyped object and once as a companion field value, and nothing here
 * keeps the pair in step. Derived classes supply their own Name by hiding this one.
 */
using System;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class ConnectionNBase : IConnectionNBase
    {
        /// <summary>
        /// Leaves Number at 0, a value the numbered constructor would reject.
        /// </summary>
        public ConnectionNBase()
        {
        }

        public ConnectionNBase(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
        }

        public string Name
        {
            // Not virtual: derived Name properties hide it, so which one runs depends on the
            // static type of the reference.
            get { return string.Empty; }
        }

        /// <summary>
        /// Unlike the other numbered entries, Number has a public setter, so it can change after
        /// construction, including to 0.
        /// </summary>
        public uint Number { get; set; }
        public uint TriggerAndTransport { get; set; }
        public uint ConnectionParameters { get; set; }
        public object OtoTRPI { get; set; }
        public ConnectionManager_ConnectionN_RPI OtoTRPIField { get; set; }
        public object OtoTSize { get; set; }
        public ConnectionManager_ConnectionN_Size OtoTSizeField { get; set; }
        public object OtoTFormat { get; set; }
        public ConnectionManager_ConnectionN_Format OtoTFormatField { get; set; }
        public object TtoORPI { get; set; }
        public ConnectionManager_ConnectionN_RPI TtoORPIField { get; set; }
        public object TtoOSize { get; set; }
        public ConnectionManager_ConnectionN_Size TtoOSizeField { get; set; }
        public object TtoOFormat { get; set; }
        public ConnectionManager_ConnectionN_Format TtoOFormatField { get; set; }
        public object ProxyConfigSize { get; set; }
        public ConnectionManager_ConnectionN_Size ProxyConfigSizeField { get; set; }
        public object ProxyConfigFormat { get; set; }
        public ConnectionManager_ConnectionN_Format ProxyConfigFormatField { get; set; }
        public object TargetConfigSize { get; set; }
        public ConnectionManager_ConnectionN_Size TargetConfigSizeField { get; set; }
        public object TargetConfigFormat { get; set; }
        public ConnectionManager_ConnectionN_Format TargetConfigFormatField { get; set; }
        public string ConnectionNameString { get; set; }
        public string HelpString { get; set; }
        public string Path { get; set; }
    }
}
