namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    /// <summary>
    /// Each direction is a single bit, so directions can be OR-combined. IDIR_EMPTY (0) means no
    /// direction.
    /// </summary>
    public enum INSERT_DIRECTION
    {
        IDIR_EMPTY = 0x00000000,
        IDIR_LEFT = 0x00000001,
        IDIR_RIGHT = 0x00000002,
        IDIR_UP = 0x00000004,
        IDIR_DOWN = 0x00000008,
        IDIR_TOP_LEFT = 0x00000010,
        IDIR_TOP_RIGHT = 0x00000020,
        IDIR_BOTTOM_LEFT = 0x00000040,
        IDIR_BOTTOM_RIGHT = 0x00000080

    };

    /// <summary>
    /// Single-bit values that can be combined. The _NotEnabled bits are separate from the enabled
    /// ones, so one mask can carry both.
    /// </summary>
    public enum ProgramBrowseDef { Browse_GoToDefinition = 0x01, Browse_GoToInstance = 0x02, Browse_CrossReference = 0x04, Browse_Trace_Tree = 0x08, Browse_GoToDefinition_NotEnabled = 0x10, Browse_GoToInstance_NotEnabled = 0x20, };
}
