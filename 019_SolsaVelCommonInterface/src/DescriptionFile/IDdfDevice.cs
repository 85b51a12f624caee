/*
 * Identity of a DDF-described device. It adds vendor, class, series, type and product codes to
 * IDevice, and IEquatable lets it be compared with other IDdfDevice instances.
 */
using System;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IDdfDevice : IEquatable<IDdfDevice>, IDevice
    {

        string VendorCode { get; }
        string ProdClass { get; }
        DeviceType ProdSeries { get; }
        string ProdType { get; }
        string ProdCode { get; }

    }
}
