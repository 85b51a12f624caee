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
        IDIR_BOTTOM_RIGHT = 0x00000080,
        ABOVE,
        AFTER_THIS_ONE,
        BEFORE,
        BLOCK_BODY,
        BLOCK_INAME,
        BOTTOM,
        BRANCH_DIRECTION_NEXT,
        BRANCH_DIRECTION_PARALLEL,
        DIR_DOWN,
        DIR_RIGHT,
        DOWN,
        Down,
        ID_ADD,
        ID_RIGHT,
        IN,
        INSERT_AFTER,
        INSERT_BEFORE,
        INSERT_BODY,
        INSERT_BOTTOM,
        INSERT_BRANCH_BOTTOM,
        INSERT_BRANCH_TOP,
        INSERT_DIRECTION_IN,
        INSERT_DIRECTION_NONE,
        INSERT_DIRECTION_OUT,
        INSERT_DN_DIRECT,
        INSERT_DOWN,
        INSERT_END,
        INSERT_FROM_LEFT,
        INSERT_FULL_INSTRUCTION,
        INSERT_IN_DIRECT,
        INSERT_LEFT,
        INSERT_LEFT_PIN,
        INSERT_LOWER,
        INSERT_NONE,
        INSERT_ON_MIDDLE,
        INSERT_OUTLINK,
        INSERT_RD_DIRECT,
        INSERT_RIGHT,
        INSERT_RIGHT_PIN,
        INSERT_RI_DIRECT,
        INSERT_TOP,
        INSERT_TOPLEFT1,
        INSERT_TOPRIGHT1,
        INSERT_UP,
        INSERT_UPDOWN,
        INSERT_UPPER,
        INSERT_UP_DIRECT,
        IS_DOWNSIDE,
        IS_UPSIDE,
        LEFT,
        Left,
        MOVE_BOTTOM,
        MOVE_LEFT,
        MOVE_RIGHT,
        MOVE_TOP,
        RIGHT,
        Right,
        TOP,
        Up,

    };

    /// <summary>
    /// Single-bit values that can be combined. The _NotEnabled bits are separate from the enabled
    /// ones, so one mask can carry both.
    /// </summary>
    public enum ProgramBrowseDef { Browse_GoToDefinition = 0x01, Browse_GoToInstance = 0x02, Browse_CrossReference = 0x04, Browse_Trace_Tree = 0x08, Browse_GoToDefinition_NotEnabled = 0x10, Browse_GoToInstance_NotEnabled = 0x20, };
}
