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
        // Names that the DDF parameter associations use; COMBO switches a combo group.
        DISABLE = Disable,
        ENABLE = Enable,
        HIDDEN = Hide,
        SHOW = Show,
        COMBO,
    }
}
