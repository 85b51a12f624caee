/*
 * Holds shared defaults for the graphical editor: static placeholder and port label strings used
 * when block values are unknown, unmonitored or unset, plus one shared font, layout flag and view
 * rectangle reached through Instance(). Instance() creates the shared object lazily with
 * double-checked locking; the constructor is public as well, so only objects obtained through
 * Instance() share that state.
 */
using System.Windows;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 图形化常用参数模型, 单例
    /// </summary>
    public class GraphicProgCommon
    {
        private static object lockHelper = new object();

        /// <summary>
        /// Volatile so a thread that sees a non-null reference outside the lock also sees a fully
        /// constructed object.
        /// </summary>
        private static volatile GraphicProgCommon instance;

        /// <summary>
        /// Public, non-readonly statics: an assignment anywhere changes the text for every later
        /// user.
        /// </summary>
        public static string UNKNOWN_STR      = "???";
        public static string UNMONITORED_STR  = "*****";
        public static string DEFAULT_SYMBOL_PREFIX = "Var";
        public static string DEFAULT_FB_INSTANCE_PREFIX = "FB";
        public static string COMMENT_DEFAULT_STR   = "N/A";
        public static string ADDRESS_DEFAULT_STR   = "N/A";
        //指令部分
        public static string COMMAND_BLOCK_DEFAULT_IN_STR = string.Empty;
        public static string COMMAND_BLOCK_DEFAULT_OUT_STR = "Q";

        public static string API_BLOCK_DEFAULT_IN_STR = "EN";
        public static string API_BLOCK_DEFAULT_OUT_STR = string.Empty;

        public static string BLOCK_DEFAULT_IN_STR = "";
        public static string BLOCK_DEFAULT_OUT_STR = "";

        public static string BLOCK_DEFAULT_EN_STR          = "EN";
        public static string BLOCK_DEFAULT_ENO_STR         = "ENO";
        public static string BLOCK_DEFAULT_OUTPUT_Q_STR    = "Q";

        //FC部分
        public static string FC_DEFAULT_STR = "???";
        public static string FC_DEFAULT_IN_STR = "???";
        public static string FC_DEFAULT_OUT_STR = "???";

        //FB部分
        public static string FB_DEFAULT_STR = "...";
        public static string FB_DEFAULT_IN_STR = "...";
        public static string FB_DEFAULT_OUT_STR = "...";
        public static string FB_DEFAULT_IN_OUT_POINTER_STR = "???";

        //LD程序字体
        public FontInfo LDProgFontInfo { get; set; } = new FontInfo();

        /// <summary>
        /// 布局是否已经借紊过, 该标志引入原因是: 加载完指令后, 程序默认会借紊一次. 如果使用
        /// 既有布局, 将浪费重加载的借紊.
        /// </summary>
        public bool IsLayoutCalculated { get; set; } = false;


        /// <summary>
        /// The first null check skips the lock once the object exists; the second, inside the lock,
        /// keeps two racing threads from both constructing it.
        /// </summary>
        public static GraphicProgCommon Instance()
        {
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        instance = new GraphicProgCommon();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Starts as Rect.Empty until a caller sets the visible area.
        /// </summary>
        public Rect DisplayViewRect { get; set; } = Rect.Empty;


        public GraphicProgCommon()
        {
        }
    }
}
