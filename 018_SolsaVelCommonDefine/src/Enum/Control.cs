namespace SolsaVel.Define.Enum
{
    public enum Control
    {
        /// <summary>
        /// Refresh is 0 and so is the default; the rest number by position.
        /// </summary>
        Refresh = 0,
        Disable,
        Enable,
        Hide,
        Show,
        // COMBO switches a combo group (DDF parameter associations).
        COMBO,
    }
}
