using System.Windows;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// INetwork
    /// </summary>
    public interface INetwork
    {
        /// <summary>
        /// 在上一個迴路ID
        /// </summary>
        long PreviousRefID { get; set; }

        /// <summary>
        /// 在上一個迴路的方向
        /// </summary>
        INSERT_DIRECTION RefDirection { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        long ID { get; set; }

        /// <summary>
        /// Extra vertical space, in canvas units, added beyond the network's drawn content when the
        /// graphical boundary is measured.
        /// </summary>
        double GraphicalAdditionalBoundaryY { get; set; }

        /// <summary>
        /// 清除所有資料
        /// </summary>
        void Dispose();
    }
}
