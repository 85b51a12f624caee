/*
 * Supplies the display size each ladder-diagram object type should take before layout, along with
 * two helpers that split an object's height by a ratio into a top offset and an occupied height. A
 * lazily created shared instance comes from Instance, but the public constructor also allows
 * separate instances. The class holds no instance state, so every instance returns the same
 * results. GetObjectSize picks a size by object type only when networks are shown; otherwise every
 * type gets one common size.
 */
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using System.Windows;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 預先計算該元件應該要顯示的大小 
    /// </summary>
    public class LadderLayoutPreCalculator
    {
        /// <summary>
        /// 為了avoid race room lock的object
        /// </summary>
        private static object lockHelper = new object();

        /// <summary>
        /// Marked volatile so that a thread reading it outside the lock in Instance sees a fully
        /// constructed object, not a partly published one.
        /// </summary>
        private static volatile LadderLayoutPreCalculator instance;

        public static LadderLayoutPreCalculator Instance()
        {
            // The outer check skips the lock once the instance exists. The inner check stops two
            // threads that both saw null from each creating an instance.
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        instance = new LadderLayoutPreCalculator();
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Public, so callers can create their own instances instead of using Instance; with no
        /// fields, this makes no difference to results.
        /// </summary>
        public LadderLayoutPreCalculator()
        {

        }

        /// <summary>
        /// 計算每一個物件應該顯示的大小
        /// </summary>
        /// <param name="objType">物件種類</param>
        /// <param name="isShowNetwork">是否顯示network</param>
        /// <param name="isShowRegisterComment">是否顯示register註解</param>
        /// <param name="mode">註解顯示模式</param>
        /// <returns></returns>
        public Size GetObjectSize(GraphicDefition.OBJECT_TYPE objType, bool isShowNetwork = true
            , bool isShowRegisterComment = false, SYMBOL_MODE mode = SYMBOL_MODE.SM_SYMBOL)
        {
            // Starts at 0 x 0, so any type that reaches the default case comes back with zero
            // width and height.
            Size size = new Size(0, 0);

            // When this is false, objType is ignored and every type gets the same size.
            if (isShowNetwork)
            {
                switch (objType)
                {

                    case GraphicDefition.OBJECT_TYPE.BODY:
                        // Size is a value type, so later changes to the local size never alter the
                        // NetworkSize value copied here.
                        size = NetworkSize.BODY_SIZE;
                        break;
                    case GraphicDefition.OBJECT_TYPE.RUNG:
                        size.Width = 0;
                        size.Height = 31.5;
                        break;
                    // Combines the head's width with the padding's height rather than using
                    // HEAD_SIZE whole.
                    case GraphicDefition.OBJECT_TYPE.HEAD:
                        size.Width = NetworkSize.HEAD_SIZE.Width;
                        size.Height = NetworkSize.PADDING_SIZE.Height;
                        break;
                    case GraphicDefition.OBJECT_TYPE.LABEL:
                        size = NetworkSize.LABEL_SIZE;
                        break;
                    case GraphicDefition.OBJECT_TYPE.BOTTOM:
                        size.Width = NetworkSize.HEAD_SIZE.Width;
                        size.Height = NetworkSize.NETWORK_BOTTOM_SPACE;
                        break;
                    case GraphicDefition.OBJECT_TYPE.BRANCH_PREFIX_LINE:
                        size.Width = BlockSize.BRANCH_PREFIX_LINE_WIDTH;
                        size.Height = 1;
                        break;
                    case GraphicDefition.OBJECT_TYPE.BLOCK_NOT_EQUAL_BRANCH_PREFIX_LINE:
                        size.Width = 0;
                        size.Height = 19;
                        break;
                    case GraphicDefition.OBJECT_TYPE.ENO_BRANCH_PREFIX_LINE:
                        size.Width = 0;
                        size.Height = 19;
                        break;

                    //input address for comment ==> 1D1
                    case GraphicDefition.OBJECT_TYPE.NO: //input address NO (1)               comment ==> 1D1
                    // All four contact variants share one size, so they line up at the same width.
                    case GraphicDefition.OBJECT_TYPE.NC: //input address NC (1/)              comment ==> 1D1
                    case GraphicDefition.OBJECT_TYPE.NOP: //input address NOP (1P)             comment ==> 1D1
                    case GraphicDefition.OBJECT_TYPE.NCP: //input address NCP (1/P)            comment ==> 1D1
                        size.Width = 90;
                        size.Height = 32;
                        break;
                    case GraphicDefition.OBJECT_TYPE.COMPARE:
                        size.Width = 120;
                        size.Height = 32;
                        break;

                    //FB has input/output address for comment ==> (1)-----R_TRIG-----{1D1}
                    case GraphicDefition.OBJECT_TYPE.FUN:        //FUN        comment ==> (1  )--------FUN---------{1D1}
                    // The four function and block types share width 130 and height 30.5.
                    // INLINE_BLOCK keeps that width with a lower height.
                    case GraphicDefition.OBJECT_TYPE.FUN_BOOL:   //FUN_BOOL   comment ==> (1  )----- FUN_BOOL-----{1D1}
                    case GraphicDefition.OBJECT_TYPE.FUNB:       //FUNB       comment ==> (1  )--------FUNB--------{1D1}
                    case GraphicDefition.OBJECT_TYPE.FB:         //FB         comment ==> (1  )-------FB----------{1D1}
                        size.Width = 130;
                        size.Height = 30.5;
                        break;
                    case GraphicDefition.OBJECT_TYPE.INLINE_BLOCK:
                        size.Width = 130;
                        size.Height = 14.5;
                        break;
                    // NOT and FED use the contact width of 90 but only height 15.
                    case GraphicDefition.OBJECT_TYPE.NOT: //input address           comment ==> 1D1
                    case GraphicDefition.OBJECT_TYPE.FED: //input address NC (1/)    comment ==> 1D1
                        size.Width = 90;
                        size.Height = 15;
                        break;
                    // Any type without its own case keeps the initial 0 x 0.
                    default:
                        break;
                }
            }
            else
            {
                // Width comes from the body size and height from the label size, mixing the two.
                size.Width = NetworkSize.BODY_SIZE.Width;
                size.Height = NetworkSize.LABEL_SIZE.Height;
            }
            return size;
        }

        /// <summary>
        /// 上方空間
        /// </summary>
        /// <param name="objHeight"></param>
        /// <param name="shapeRatio"></param>
        /// <returns></returns>
        public double GetOffset(double objHeight, double shapeRatio)
        {
            // Returns the part of the height left above the shape. For example, objHeight 32 with
            // shapeRatio 0.75 gives 8. This is the complement of GetHeight, so the two always add
            // up to objHeight.
            return objHeight * (1.00 - shapeRatio);
        }

        /// <summary>
        /// 物件占的高度
        /// </summary>
        /// <param name="objHeight"></param>
        /// <param name="shapeRatio"></param>
        /// <returns></returns>
        public double GetHeight(double objHeight, double shapeRatio)
        {
            // With the same example (32 and 0.75), this gives 24. A ratio above 1 makes this
            // exceed objHeight and makes GetOffset negative.
            return objHeight * shapeRatio;
        }
    }
}
