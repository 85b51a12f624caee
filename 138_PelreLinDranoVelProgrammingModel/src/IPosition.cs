using System.Windows;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 物件的相對位置
    /// </summary>
    public interface IPosition
    {
        /// <summary>
        /// 左上角所屬的水平線,用於相對座標計算
        /// </summary>
        double LineY { get; }

        /// <summary>
        /// PIN的起始座標,用於絕對座標計算
        /// </summary>
        Point LineStartPosition { get; }
    }
}
