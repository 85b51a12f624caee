namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    /// <summary>
    /// Selects how much of the program a display covers: a shared element, a tag, or a block.
    /// </summary>
    public enum DisplayScope
    {
        /// <summary>
        /// 顯示單元 (共用)
        /// </summary>
        ELEMENT,
        /// <summary>
        /// 顯示標籤
        /// </summary>
        TAG,
        /// <summary>
        /// 顯示區塊
        /// </summary>
        BLOCK,
        // The value boxes of the online text editor.
        OnLineEditor,
        NoneDebugLevel,
        OrdinaryTag,
        SymbolTag,
    }

    /// <summary>
    /// Internal data width of a value: bit, byte, or word.
    /// </summary>
    internal enum insideType
    {
        BIT,
        BYTE,
        WORD
    }
}
