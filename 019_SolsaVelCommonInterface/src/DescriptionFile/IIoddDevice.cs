/*
 * An IODD-described device: its IODD version, numeric device and vendor ids, and a text product
 * id.
 */
using System;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IIoddDevice : IDevice
    {
        IoddVersion Version { get; }

        uint DeviceId { get; }

        uint VendorId { get; }

        string ProductId { get; }
    }
}
