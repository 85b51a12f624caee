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
        ProductName,
        // Members that the device views (007) name.
        Series,
        Model,
        Device,
        Module,
        // Members that the AS device view (006) names.
        Product,
        // Members that the AH device view (005) names.
        Note,
    }
}
