namespace PelreLin.DranoVel.Programming.Utility.Option
{
    /// <summary>
    /// Explicit values keep stored preferences stable. The four modes are: fit to the symbol's
    /// content, fixed character count, layout compactness, and fixed pixel width.
    /// </summary>
    public enum GraphicalLanguageComponentWidthType
    {
        /// <summary>
        /// 適應內容寬度，依內容大小而變動
        /// </summary>
        FitSymbolWidth = 0,
        /// <summary>
        /// 固定字元寬度
        /// </summary>
        FixedCharWidth = 1,
        /// <summary>
        /// 程式佈局緊實度
        /// </summary>
        LayoutCompactness = 2,
        /// <summary>
        /// 固定圖素寬度
        /// </summary>
        FixedPixelWidth = 3,
        Default,
        Manual,
        Monospace,
        Proportional,
        FIXED_WIDTH = 8,
        PIXEL_BY_PIXEL,
    }
}
