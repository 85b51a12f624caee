/*
 * Supplies the sizes and spacings used to lay out contacts, coils, jumps, triggers, branches and
 * blocks, through one lazily created shared instance plus many static fields. The instance holds
 * the active editor size, whose width feeds most of the derived element sizes. It also holds two
 * inline editor sizes that are loaded from ProgrammingSettingOption the first time they are read.
 * Derived sizes are computed on every get, so changing ACTIVE_EDITOR_SIZE or a static height
 * immediately changes every size built from it.
 */
using PelreLin.DranoVel.Programming.Utility.Option;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 組件尺寸計算物件
    /// </summary>
    public class BlockSize
    {
        /// <summary>
        /// Lock object for the first creation of the shared instance. Marking instance volatile
        /// makes the unlocked first check see a fully built object.
        /// </summary>
        private static object lockHelper = new object();
        private static volatile BlockSize instance;
        //==============塊尺寸================
        //塊寬度不建議修改, 會影響到塊描述文字繪製依賴
        //塊高度的修改會影響到後續塊接口Pin的推算
        private Size ActiveEditorSize = new Size(ProgrammingSettingOption.Instance().SymbolWidth, 20);
        /// <summary>
        /// Size.Empty marks a size that has not yet been loaded from settings; the getter replaces
        /// it on first read.
        /// </summary>
        private Size ActiveInlineStEditorSize = Size.Empty;
        private Size TempActiveInlineStEditorSize = Size.Empty;


        public static BlockSize Instance()
        {
            // Double-checked creation: the lock is taken only while no instance exists, and the
            // second check stops two threads that both saw null from each building one.
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        instance = new BlockSize();
                    }
                }
            }
            return instance;
        }
        /// <summary>
        /// 塊Size
        /// 塊寬度不建議修改, 會影響到塊描述文字繪製依賴
        /// 塊高度的修改會影響到後續塊接口Pin的推算
        /// </summary>
        public Size ACTIVE_EDITOR_SIZE
        {
            get { return ActiveEditorSize; }
            set
            {
                // The field is updated in place only when a dimension differs. The getter hands
                // out a copy of the struct, so only this setter changes the stored value.
                if (ActiveEditorSize.Width != value.Width || ActiveEditorSize.Height != value.Height)
                {
                    ActiveEditorSize.Width = value.Width;
                    ActiveEditorSize.Height = value.Height;
                }   
            }
        }
        public Size REGISTER_COMMENT_SIZE
        {
            get { return new Size(ACTIVE_EDITOR_SIZE.Width, 15); }
        }
        public Size MAX_COMMENT_SIZE
        {
            // Twice the comment width and four times its height, so an editor width of 100 gives
            // 200 by 60.
            get{return new Size(REGISTER_COMMENT_SIZE.Width * 2, REGISTER_COMMENT_SIZE.Height*4);}
        }
        public Size REGISTER_SIZE
        {
            get { return new Size(ACTIVE_EDITOR_SIZE.Width, 10); }
        }
        public Size CONTACT_SIZE
        {
            // Contact, coil and trigger sizes all take the editor width. The plain and _BEST
            // variants differ only in reading HIT_SELECTION_HEIGHT_BASE or
            // HIT_SELECTION_HEIGHT_BEST, which are static and may be reassigned.
            get { return new Size(ACTIVE_EDITOR_SIZE.Width, HIT_SELECTION_HEIGHT_BASE); }
        }
        public Size CONTACT_SIZE_BEST
        {
            get { return new Size(ACTIVE_EDITOR_SIZE.Width, HIT_SELECTION_HEIGHT_BEST); }
        }
        public Size COIL_SIZE
        {
            get { return new Size(ACTIVE_EDITOR_SIZE.Width, HIT_SELECTION_HEIGHT_BASE); }
        }
        public Size COIL_SIZE_BEST
        {
            get { return new Size(ACTIVE_EDITOR_SIZE.Width, HIT_SELECTION_HEIGHT_BEST); }
        }
        public Size JUMP_SIZE
        {
            // Jump sizes use a fixed width of 60 instead of the editor width, so they do not
            // follow ACTIVE_EDITOR_SIZE.
            get { return new Size(60, HIT_SELECTION_HEIGHT_BASE); }
        }
        public Size JUMP_SIZE_BEST
        {
            get { return new Size(60, HIT_SELECTION_HEIGHT_BEST); }
        }
        public Size TRIGGER_SIZE
        {
            get { return new Size(ACTIVE_EDITOR_SIZE.Width, HIT_SELECTION_HEIGHT_BASE); }
        }
        public Size TRIGGER_SIZE_BEST
        {
            get { return new Size(ACTIVE_EDITOR_SIZE.Width, HIT_SELECTION_HEIGHT_BEST); }
        }
        public Size BLOCK_DEFAULT_INOUT_EDIT_SIZE => new Size(ACTIVE_EDITOR_SIZE.Width, 15);
        /// <summary>
        /// The description height follows the edit height, and the block body doubles it: an edit
        /// height of 15 gives a 50 by 15 description and a 100 by 30 body.
        /// </summary>
        public Size BLOCK_DEFAULT_INOUT_DESC_SIZE => new Size(50, BLOCK_DEFAULT_INOUT_EDIT_SIZE.Height);
        /// <summary>
        /// 塊主體尺寸計算，用於塊名稱繪製依賴
        /// 塊寬度高度不建議修改 會影響到名稱繪製位置
        /// </summary>
        public Size BLOCK_DEFAULT_BODY_SIZE => new Size(100, BLOCK_DEFAULT_INOUT_DESC_SIZE.Height * 2);
        /// <summary>
        /// The spacing values below are mutable statics, not constants, so any assignment at run
        /// time changes the layout for every editor that reads them.
        /// </summary>
        public static double VALUE_EPSILON = 0.001;
        public static double DESC_SPACE = 2.0;
        public static double BASE_SPACE = 5.0;
        public static double ARROW_UP_DOWN_SPACE = 1.0;
        public static double BORDER_SPACE = 2.0;
        public static double PADDING_SPACE = 2.0;
        /// <summary>
        /// Copies BORDER_SPACE once during static initialization, so later changes to BORDER_SPACE
        /// do not reach it. The same holds for every static here that is initialized from another
        /// static.
        /// </summary>
        public static double HORIZENTAL_BORDER_SPACE = BORDER_SPACE;
        public static double SCROLLBAR_WIDTH = 18;
        public static double BREAKPOINT_SPACE = 2.0;
        public static double TEXT_PADDING_SPACE = 2f;
        public static double BLOCK_NAME_TOP_SPACE = 2.0;
        public static Size BOOKMARK_SIZE = new Size(16, 16);
        public static double BOOKMARK_TOP_PADDING = 4.0;
        public static double BOOKMARK_RIGHT_PADDING = 2.0;

        public Size ACTIVE_INLINE_ST_EDITOR_SIZE
        {
            get
            {
                // Loaded lazily from settings while still Empty. If the setting itself is Empty,
                // the lookup repeats on each read.
                if (ActiveInlineStEditorSize == Size.Empty)
                    ActiveInlineStEditorSize = ProgrammingSettingOption.Instance().InlineStSize;
                return ActiveInlineStEditorSize;
            }
            set
            {
                if (ActiveInlineStEditorSize.Width != value.Width || ActiveInlineStEditorSize.Height != value.Height)
                {
                    // A new Size is built instead of assigning Width and Height, which also works
                    // while the stored value is still Empty. A negative value makes the Size
                    // constructor throw.
                    ActiveInlineStEditorSize = new Size(value.Width, value.Height);
                }   
            }
        }

        public Size TEMP_ACTIVE_INLINE_ST_EDITOR_SIZE
        {
            get
            {
                // Independent of ACTIVE_INLINE_ST_EDITOR_SIZE but seeded from the same setting, so
                // the two can diverge after the first read.
                if (TempActiveInlineStEditorSize == Size.Empty)
                {
                    TempActiveInlineStEditorSize = ProgrammingSettingOption.Instance().InlineStSize;
                }
                return TempActiveInlineStEditorSize;
            }
            set
            {
                if (TempActiveInlineStEditorSize.Width != value.Width || TempActiveInlineStEditorSize.Height != value.Height)
                {
                    TempActiveInlineStEditorSize = new Size(value.Width, value.Height);
                }
            }
        }

        /// <summary>
        /// 箭頭大小
        /// </summary>
        public static Size HIT_ARROW_SIZE = new Size(9, 9);
        /// <summary>
        /// Static initializers run in textual order, so this reads the already-set HIT_ARROW_SIZE
        /// and yields 4.5. Moving it above that field would make it 0.
        /// </summary>
        public static double HIT_UP_DOWN_ARROW_Y_OFFSET = HIT_ARROW_SIZE.Height/2;
        public static double HIT_SELECTION_HEIGHT_BASE = 50;
        public static double HIT_SELECTION_HEIGHT_BEST = 40;
        public static double HIT_SELECTION_WIDTH = 60;
        public static double BASE_BOOLEAN_EDT_WIDTH = 90;
        public static double BASE_SHAPE_HEIGHT_RATIO = 0.4;
        public static double BASE_SHAPE_HEIGHT_RATIO_BEST = 0.5;


        public static double OBJECT_TRIGGER_ELEM_WIDTH = 20;
        public static double OBJECT_COIL_ELEM_WIDTH = 38;

        public static double OBJECT_JUMP_ELEM_WIDTH = 10;

        /// <summary>
        /// The shape ratios below all start from the two base ratios, 0.4 and 0.5, but each is a
        /// separate field, so each element kind can be tuned on its own.
        /// </summary>
        public static double CONTACT_SHAPE_HEIGHT_RATIO = BASE_SHAPE_HEIGHT_RATIO;
        public static double CONTACT_SHAPE_HEIGHT_RATIO_BEST = BASE_SHAPE_HEIGHT_RATIO_BEST;
        public static double CONTACT_HITLINE_HEIGHT = 4;
        public static double COIL_SHAPE_HEIGHT_RATIO = BASE_SHAPE_HEIGHT_RATIO;
        public static double COIL_SHAPE_HEIGHT_RATIO_BEST = BASE_SHAPE_HEIGHT_RATIO_BEST;

        public static double COIL_HITLINE_HEIGHT = CONTACT_HITLINE_HEIGHT;
        public static double JUMP_SHAPE_HEIGHT_RATIO = BASE_SHAPE_HEIGHT_RATIO;
        public static double JUMP_SHAPE_HEIGHT_RATIO_BEST = BASE_SHAPE_HEIGHT_RATIO_BEST;

        public static double TRIGGER_SHAPE_HEIGHT_RATIO = BASE_SHAPE_HEIGHT_RATIO;
        public static double TRIGGER_SHAPE_HEIGHT_RATIO_BEST = BASE_SHAPE_HEIGHT_RATIO_BEST;


        public static double TRIGGER_HITLINE_HEIGHT = CONTACT_HITLINE_HEIGHT;
        public static double BLOCK_CONNECTION_WIDTH = 15;
        public static double BLOCK_HITLINE_HEIGHT = CONTACT_HITLINE_HEIGHT;
        public static double BRANCH_PREFIX_LINE_WIDTH = 60;
        public static double BRANCH_SUFFIX_LINE_WIDTH = 60;
        public static double BRANCH_SUFFIX_LINE_HEIGHT = 10;
        /// <summary>
        /// Built from the hit selection width and heights at type initialization, giving 60 by 50
        /// here and 60 by 40 for the BEST variant. Later edits to those statics do not resize
        /// these.
        /// </summary>
        public static Size BRANCH_SIZE = new Size(HIT_SELECTION_WIDTH, HIT_SELECTION_HEIGHT_BASE);
        /// <summary>
        /// 最高類型的BranchSize
        /// </summary>
        public static Size BRANCH_SIZE_BEST = new Size(HIT_SELECTION_WIDTH, HIT_SELECTION_HEIGHT_BEST);
        public static Size BRANCH_NULL_BLOCK_SIZE = new Size(20, 20);
        public static double BRANCH_SPACE = 10;
        public static double BRANCH_HITLINE_WIDTH = 6;
        public static double BRANCH_HITLINE_HEIGHT = CONTACT_HITLINE_HEIGHT;
        public static Size NULL_BLOCK_SIZE = new Size(20, 20);
        public static Size NULL_INLINE_BLOCK_SIZE = new Size(100, 40);
        public static Thickness TOOLTIP_PADDING = new Thickness(5,5,5,5);
        public static Size DEFAULT_TOOLTIP_SIZE = new Size(100, 100);
        public static double ONLINE_INFO_WIDTH = 60;
        public static double ONLINE_EDITOR_WIDTH = 60;
        public static double ONLINE_EDITOR_HEIGHT = 20;
        /// <summary>
        /// The boolean and value online editors share the same 60 by 20 size, taken from the two
        /// fields above.
        /// </summary>
        public static Size ONLINE_BOOLEAN_EDITOR = new Size(ONLINE_EDITOR_WIDTH, ONLINE_EDITOR_HEIGHT);
        public static Size ONLINE_VALUE_EDITOR = new Size(ONLINE_EDITOR_WIDTH, ONLINE_EDITOR_HEIGHT);
        public static Size API_ADVANCE_SMALL_ICON_SIZE = new Size(20, 20);
        public static Size WARNING_STD_ICON_SIZE = new Size(24, 24);
        public static Size WARNING_LARGE_ICON_SIZE = new Size(48, 48);
        public static Size STEP_SIZE = new Size(80, 60);
        public static Size TRANSITION_SIZE = new Size(60, 60);
        public static Size ACTION_SIZE = new Size(120, 20);
        public static Size STEP_FOLDING = new Size(10, 10);

        public static double CONNECTPOINT_SIZE = 10;
        public static double CONNECTPOINT_RADIUS = 3.5;
    };
}
