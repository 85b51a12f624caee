/*
 * Abstract model of one IO-Link port device that raises property-change notifications through
 * PropertyObservable. Subclasses supply the port identity, the editable port configuration
 * (operating mode, port cycle, DI/DO type, inspection level, data storage, cycle time, comment), a
 * Clone and a 16-bit checksum over that state.
 */
using System;

using SolsaVel.Common.Utility;
using SolsaVel.Common.Communication;

namespace SolsaVel.Network.DeviceBase
{
    public abstract class IOLinkDeviceBase: PropertyObservable
    {
        public abstract Guid Guid { get; set; }

        public abstract byte PortId { get; }
        
        public abstract byte PortIndex { get; }

        public abstract SolsaVel.Define.Enum.IoLinkPortType PortType { get; }

        public abstract string DeviceName { get; }

        public abstract SolsaVel.Define.Enum.OperatingMode OperatingMode { get; set; }

        public abstract SolsaVel.Define.Enum.PortCycle PortCycle { get; set; }

        public abstract SolsaVel.ProjectFile.V0008.DIDOType DIDOType { get; set; }

        public abstract SolsaVel.Define.Enum.InspectionLevel InspectionLevel { get; set; }

        public abstract SolsaVel.ProjectFile.V0008.DataStorage DataStorage { get; set; }

        public abstract uint CycleTimeUs { get; set; }

        public abstract string Comment { get; set; }

        /// <summary>
        /// Returns a new IOLinkDeviceBase built from this one; each subclass decides which members
        /// carry over.
        /// </summary>
        public abstract IOLinkDeviceBase Clone();

        public abstract ushort GetChecksum();


    }
}
