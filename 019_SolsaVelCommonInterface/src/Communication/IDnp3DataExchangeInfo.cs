/*
 * Describes one DNP3 data exchange row, mapping a remote session and node range onto a block of
 * local registers. It has helpers to clone the row and to copy another row's values into it. It
 * also converts the local device type to and from a ushort.
 */
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Common.Interface.Communication
{
    /// <summary>
    /// The interface for DNP3 DataExchangeInfo type.
    /// </summary>
    public interface IDnp3DataExchangeInfo : IDataExchangeItem
    {
        int Id { get; }
        ushort RemoteSessionNumber { get; set; }
		Define.Enum.RegisterType LocalDeviceType { get; set; }
        uint LocalStartAddress { get; set; }
        Dnp3.RemoteDataType RemoteDataType { get; set; }
        Dnp3.RemoteDataFormat RemoteDataFormat { get; set; }
        uint RemoteNodeNumber { get; set; }
        ushort RemoteNodeQuantity { get; set; }
        IDnp3DataExchangeInfo Clone();
        void CopyFrom(IDnp3DataExchangeInfo src);
        bool IsRemoteDataInputType();
        ushort GetLocalDeviceTypeAsUshort();
        void SetLocalDeviceTypeFromUshort(ushort deviceType);
    }
}
