/*
 * Holds rendering constants: DPI, inch-to-centimetre and printer units, and lower, upper and
 * default bounds for operand and block character counts and symbol and block widths.
 */
namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    public static class RenderDefinition
    {
        /// <summary>
        /// 120.0f is a float literal widened to double; 120 is exact in both, so the value is
        /// unchanged.
        /// </summary>
        public const double RENDER_DEFAULT_DPI = 120.0f;
        public const double RENDER_INCH_TO_CM = 2.54;
        public const double RENDER_PRINTER_INCH_UNIT = 100;
        
        #region UI Component Width

        public const int OperandChar_LowerBound = 10;
        public const int OperandChar_UpperBound = 42;
        public const int OperandChar_Default = 10;

        public const int BlockChar_LowerBound = 10;
        public const int BlockChar_UpperBound = 42;
        public const int BlockChar_Default = 10;

        /// <summary>
        /// Each default lies inside its bounds: with a tick of 30, (270 - 60) / 30 gives seven
        /// steps, and 90 sits one step above 60.
        /// </summary>
        public const int SymbolWidth_LowerBound = 60;
        public const int SymbolWidth_UpperBound = 270;
        public const double SymbolWidth_Default = 90.0f;
        public const int SymbolWidth_SliderTickFrequence = 30;

        public const int BlockWidth_LowerBound = 60;
        public const int BlockWidth_UpperBound = 270;
        public const double BlockWidth_Default = 90.0f;
        public const int BlockWidth_SliderTickFrequence = 30;
        #endregion UI Component Width
    }
}
