/*
 * Holds a port object class entry: optional revision and instance counts, plus a list of numbered
 * port entries. Each entry carries its type, name, link object, port number and routing capability
 * bits. The class starts with an empty list, which can be replaced through the setter.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class Port : CommonObjectClassEntry, IPort
    {
        public Port()
        {
            this.PortList = new List<PortN>();
        }

        public ushort? Revision { get; set; }
        public ushort? MaxInst { get; set; }
        public ushort? NumberOfStaticInstances { get; set; }
        public ushort? MaxNumberOfDynamicInstances { get; set; }
        public IReadOnlyList<IPortN> PortList { get; set; }
    }

    public class PortN : IPortN
    {
        public PortN(uint number)
        {
            // Zero is rejected with ArgumentException, so every PortN has a nonzero Number that is
            // fixed at construction.
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }
            this.Number = number;
        }

        public uint Number { get; }
        public Port_PortN_PortType PortType { get; set; }
        public string PortTypeString { get; set; }

        /// <summary>
        /// 理論上會是ASCII字串，但有異常需要，故使用string
        /// </summary>
        public string PortName { get; set; }

        public string LinkObject { get; set; }
        public ushort PortNumber { get; set; }

        /// <summary>
        /// 32bit
        /// </summary>
        public uint PortRoutingCapabilities { get; set; }
    }
}
