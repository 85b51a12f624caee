using System;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// The target of an association, given by group, parameter and bit numbers; it is IDisposable,
    /// so whoever owns it must dispose it.
    /// </summary>
    public interface IAssociationItem : IDisposable
    {
        /// <summary>
        /// 目的參數群組編號
        /// </summary>
        string DstGroupNo { get; }

        /// <summary>
        /// 目的參數編號
        /// </summary>
        string DstParamNo { get; }

        /// <summary>
        /// 目的參數 Bit 編號
        /// </summary>
        string DstBitNo { get; }
    }
}
