namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// Describes a dependency in which a value of this parameter (Default, Max, Min or current) is
    /// taken from a value of another parameter.
    /// </summary>
    public interface IReferenceParameterInfo
    {
        /// <summary>
        /// 被更動的參數 id (PXXXX)
        /// </summary>
        string BeReferencedParamId { get; }

        /// <summary>
        /// 連帶參數所參考的 value
        /// </summary>
        ValueItem ReferenceValueItem { get; }

        /// <summary>
        /// 會影響連帶的參數 value (Default, Max, or Min)
        /// </summary>
        ValueItem BeReferencedValueItem { get; }
    }
}
