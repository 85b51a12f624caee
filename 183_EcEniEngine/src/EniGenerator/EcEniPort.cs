using System;
using EcEniEngine.Xml.Eni;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Enumeration of port types.
    /// </summary>
    internal enum EcEniPort
    {
        /// <summary>
        /// Undefined Type
        /// </summary>
        EPortUndef = -1,

        /// <summary>
        /// Eni::EcEniPort::ePortA
        /// </summary>
        EPortA = 0x0A,

        /// <summary>
        /// Eni::EcEniPort::ePortB
        /// </summary>
        EPortB = 0x0B,

        /// <summary>
        /// Eni::EcEniPort::ePortC
        /// </summary>
        EPortC = 0x0C,

        /// <summary>
        /// Eni::EcEniPort::ePortD
        /// </summary>
        EPortD = 0x0D,

        /// <summary>
        /// Eni::EcEniPort::ePortBackplane
        /// </summary>
        EPortBackplane = 0xBB
    }

    /// <summary>
    /// Port Names to map to telegram image index!
    /// </summary>
    internal enum EcEniPortIdx
    {
        /// <summary>
        /// Eni::EcEniPort::ePortD
        /// </summary>
        EPortDIdx,

        /// <summary>
        /// Eni::EcEniPort::ePortB
        /// </summary>
        EPortBIdx,

        /// <summary>
        /// Eni::EcEniPort::ePortC
        /// </summary>
        EPortCIdx
    }

    /// <summary>
    /// Enumeration of port physics.
    /// </summary>
    internal enum EcEniPortPhysics
    {
        /// <summary>
        /// Eni::EcEniPhyMode::eNone
        /// No physical connection ... Pseudo closed port!
        /// </summary>
        EUnused,

        /// <summary>
        /// Eni::EcEniPhyMode::eEBUS
        /// eEBUS
        /// </summary>
        EEbus,

        /// <summary>
        /// Eni::EcEniPhyMode::eRJ45
        /// </summary>
        EEthernet,

        /// <summary>
        /// Eni::EcEniPhyMode::eBackplane
        /// </summary>
        EBackplane,

        /// <summary>
        /// Eni::EcEniPhyMode::ehotConnect
        /// </summary>
        EHotConnect
    }
}
