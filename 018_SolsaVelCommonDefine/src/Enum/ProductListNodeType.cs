using System;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Implicit values run 0-3 in tree depth order, Vendor first and ProductName last.
    /// </summary>
    public enum ProductListNodeType : int
    {
        Vendor,
        ProductType,
        ProductSeries,
        ProductName
    }
}
