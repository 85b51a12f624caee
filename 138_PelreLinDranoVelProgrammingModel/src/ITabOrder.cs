using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// TAB 順序
    /// </summary>
    public interface ITabOrder
    {
        /// <summary>
        /// TAB 順序
        /// </summary>
        int TabOrder { get; set; }
    }
}
