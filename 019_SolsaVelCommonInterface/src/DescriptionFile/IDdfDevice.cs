using System;
using SolsaVel.Common.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Equatable device identity, so two descriptions of the same device can be compared.
    /// </summary>
    public interface IDdfDevice : IEquatable<IDdfDevice>, IFileInfo
    {

        string VendorCode { get; }
        string ProdClass { get; }
        DeviceType ProdSeries { get; }
        string ProdType { get; }
        string ProdCode { get; }

    }
}
