using System;
using SolsaVel.Common.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Identity taken from a device description file of the IODD type.
    /// </summary>
    public interface IIoddDevice : IFileInfo
    {
        IoddVersion Version { get; }

        uint DeviceId { get; }

        uint VendorId { get; }

        string ProductId { get; }
    }
}
