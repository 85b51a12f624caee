using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 圖控件的圖形與顏色的模式。
    /// </summary>
    public static class DrawPattern
    {
        /// <summary>
        /// 邊界的寬度。
        /// </summary>
        public static double BorderThickness = 1;

        /// <summary>
        /// 線的寬度。
        /// </summary>
        public static double StrokeThickness = 1;

        /// <summary>
        /// 選取時的線的寬度。
        /// </summary>
        public static double FocusStrokeThickness = 2;

        /// <summary>
        /// 可銳化的線的寬度。
        /// </summary>
        public static double SharpnessStrokeThickness = 2;

        /// <summary>
        /// 線的筆刷屬性。
        /// 筆刷的顏色、寬度、端點、圖案。
        /// </summary>
        public static Pen shapePen = new Pen(ColorPattern.ActiveText, StrokeThickness);

        /// <summary>
        /// 線的背景色。
        /// 筆刷的顏色、寬度、端點、圖案。
        /// </summary>
        public static Pen backgroundPen = new Pen(ColorPattern.ActiveBlock, StrokeThickness);

        /// <summary>
        /// 線的長度(實線部分為5、空白部分為5)
        /// </summary>
        public static double[] DashThickness = new double[] { 5, 5 };
    }
}
