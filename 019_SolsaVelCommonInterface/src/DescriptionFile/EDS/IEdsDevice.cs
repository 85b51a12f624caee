/*
 * EDS device identity that restates the general device's vendor, product and revision members as
 * ushort and byte, and adds equality with other EDS devices.
 */
using System;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IEdsDevice : DescriptionFile.IDevice, IEquatable<IEdsDevice>
    {
        new ushort VendCode { get; }
        new ushort ProdType { get; }
        new ushort ProdCode { get; }
        new byte MajRev { get; }
        new byte MinRev { get; }

        bool IsIdentical(ushort vendCode, ushort prodType, ushort prodCode, byte majRev, byte minRev);
    }
}
