/*
 * One connection entry from an EDS file. Members prefixed O2T_ describe the originator-to-target
 * direction and T2O_ the reverse, as in CIP connection entries. RPI, size, format, configuration
 * and path values are all kept as text, and PathList holds the path as separate strings.
 */
using SolsaVel.Common.Interface.DeviceBase;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsConnect
    {
        string Key { get; }
        int Number { get; }

        /// <summary>
        /// Raw 32-bit word; StructTriggerAndTransport gives trigger and transport settings as
        /// fields named by bit position.
        /// </summary>
        uint TriggerAndTransport { get; }

        /// <summary>
        /// Raw 32-bit word; StructConnectionParameters gives the same kind of settings as named bit
        /// fields.
        /// </summary>
        uint ConnectionParameters { get; }

        string O2T_RPI { get; }

        string O2T_Size { get; }

        string O2T_Format { get; }

        string T2O_RPI { get; }

        string T2O_Size { get; }
        string T2O_Format { get; }

        string ProxyConfigSize { get; }

        string ProxyConfigFormat { get; }

        string TargetConfigSize { get; }

        string TargetConfigFormat { get; }

        string ConnectionNameString { get; }

        string HelpString { get; }

        string Path { get; }

        string PathEntity { get; }

        string SafetyASYNC { get; }
        string SafetyMaxConsumerNumber { get; }
        IEdsConnectTriggerAndTransport StructTriggerAndTransport { get; }

        IEdsConnectionParameters StructConnectionParameters { get; }
        List<string> PathList { get; }

    }
}
