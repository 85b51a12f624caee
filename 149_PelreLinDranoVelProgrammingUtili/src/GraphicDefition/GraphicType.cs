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
        ABOVE = 0x00000100,
        AFTER_THIS_ONE = 0x00000200,
        BEFORE = 0x00000300,
        BLOCK_BODY = 0x00000400,
        BLOCK_INAME = 0x00000500,
        BOTTOM = 0x00000600,
        BRANCH_DIRECTION_NEXT = 0x00000700,
        BRANCH_DIRECTION_PARALLEL = 0x00000800,
        DIR_DOWN = 0x00000900,
        DIR_RIGHT = 0x00000A00,
        DOWN = 0x00000B00,
        Down = 0x00000C00,
        ID_ADD = 0x00000D00,
        ID_RIGHT = 0x00000E00,
        IN = 0x00000F00,
        INSERT_AFTER = 0x00001000,
        INSERT_BEFORE = 0x00001100,
        INSERT_BODY = 0x00001200,
        INSERT_BOTTOM = 0x00001300,
        INSERT_BRANCH_BOTTOM = 0x00001400,
        INSERT_BRANCH_TOP = 0x00001500,
        INSERT_DIRECTION_IN = 0x00001600,
        INSERT_DIRECTION_NONE = 0x00001700,
        INSERT_DIRECTION_OUT = 0x00001800,
        INSERT_DN_DIRECT = 0x00001900,
        INSERT_DOWN = 0x00001A00,
        INSERT_END = 0x00001B00,
        INSERT_FROM_LEFT = 0x00001C00,
        INSERT_FULL_INSTRUCTION = 0x00001D00,
        INSERT_IN_DIRECT = 0x00001E00,
        INSERT_LEFT = 0x00001F00,
        INSERT_LEFT_PIN = 0x00002000,
        INSERT_LOWER = 0x00002100,
        INSERT_NONE = 0x00002200,
        INSERT_ON_MIDDLE = 0x00002300,
        INSERT_OUTLINK = 0x00002400,
        INSERT_RD_DIRECT = 0x00002500,
        INSERT_RIGHT = 0x00002600,
        INSERT_RIGHT_PIN = 0x00002700,
        INSERT_RI_DIRECT = 0x00002800,
        INSERT_TOP = 0x00002900,
        INSERT_TOPLEFT1 = 0x00002A00,
        INSERT_TOPRIGHT1 = 0x00002B00,
        INSERT_UP = 0x00002C00,
        INSERT_UPDOWN = 0x00002D00,
        INSERT_UPPER = 0x00002E00,
        INSERT_UP_DIRECT = 0x00002F00,
        IS_DOWNSIDE = 0x00003000,
        IS_UPSIDE = 0x00003100,
        LEFT = 0x00003200,
        Left = 0x00003300,
        MOVE_BOTTOM = 0x00003400,
        MOVE_LEFT = 0x00003500,
        MOVE_RIGHT = 0x00003600,
        MOVE_TOP = 0x00003700,
        RIGHT = 0x00003800,
        Right = 0x00003900,
        TOP = 0x00003A00,
        Up = 0x00003B00,
        CONTACT_INSERT_RIGHT = 0x00003C00,

        UNKNOWN = 0x00003D00,
        LAST_IN = 0x00003E00,
        INSERT_INSERTBELOWLEFT = 0x00003F00,
    };

    /// <summary>
    /// Single-bit values that can be combined. The _NotEnabled bits are separate from the enabled
    /// ones, so one mask can carry both.
    /// </summary>
    public enum ProgramBrowseDef { Browse_GoToDefinition = 0x01, Browse_GoToInstance = 0x02, Browse_CrossReference = 0x04, Browse_Trace_Tree = 0x08, Browse_GoToDefinition_NotEnabled = 0x10, Browse_GoToInstance_NotEnabled = 0x20, };
}
