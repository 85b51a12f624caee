using PelreLin.Component.Motion.ECam.Model.TappetPoint;

namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// 表示Tappet共同存取屬性介面.
    /// </summary>
    public interface ITappetProperties
    {
        /// <summary>
        /// ECam Tappet Type集合類別
        /// </summary>
        TappetTypeCollection TappetCollection { get; }
    }
}
