/*
 * Gives the canvas fixed drawing settings: the Arial font family, and pixels as the unit for
 * drawing.
 */
using System.Drawing;

namespace Obledex.GraphicEngine.CFC.Utilities
{
    /// <summary>
    /// 現有的字形結構
    /// </summary>
    public static class FontPattern
    {
        /// <summary>
        /// Created once and shared; every read of CanvasFont returns this same instance.
        /// </summary>
        private static FontFamily DefaultFont = new("Arial");

        /// <summary>
        /// 畫布使用的字型
        /// </summary>
        public static FontFamily CanvasFont
        {
            get
            {
                return DefaultFont;
            }
        }

        /// <summary>
        /// 畫布繪製使用的單位
        /// </summary>
        public static GraphicsUnit CanvasGraphicFormat
        {
            get
            {
                // Always pixels, whatever the device's resolution.
                return GraphicsUnit.Pixel;
            }
        }
    }
}
