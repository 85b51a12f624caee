/*
 * Graphic for an input pin: it puts itself in the Middle drawing sequence and, for the timer
 * rectangle, fills the left half of the pin before outlining the whole rectangle. It also exposes
 * the border width and colour used for pin images.
 */
using Dalssoft.DiagramNet;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obledex.GraphicEngine.CFC.UiComponent
{
    /// <summary>
    /// 输入端口
    /// </summary>
    internal class CAVInPinGraphic : CAVPinGraphic
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="pinGraphicNotify">PinGraphic</param>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <param name="gParam">编辑器参数</param>
        /// <param name="undoListAdd">增加撤销</param>
        /// <param name="canvas">画布</param>
        /// <param name="connectorPosition">连接器位置</param>
        internal CAVInPinGraphic(IPinBase pinGraphicNotify, int x, int y, GraphicParameters gParam, IUndoListAdd undoListAdd, IGraphicParent canvas, int connectorPosition = 0)
            : base(pinGraphicNotify, x, y, gParam, undoListAdd, canvas, connectorPosition)
        {
            // Input pins get Middle, whereas CAVOutPinGraphic sets Last for output pins.
            DrawSequence = GraphicDisplaySequence.Middle;
        }

        /// <summary>
        /// 绘制定时器矩形
        /// </summary>
        /// <param name="g">画布</param>
        public override void DrawRectangleTimer(Graphics g)
        {
            Rectangle rect = GetUnsignedRectangle();
            // The returned flag tells whether this method owns the brush and must dispose it,
            // which the finally block does even if the fill throws.
            var (colorBrush, autoDisposeBrush) = GetBrush(rect);
            try
            {
                // Fills the left half, the same as CAVInOutPinGraphic; CAVOutPinGraphic fills the
                // right half instead.
                g.FillRectangle(_gParam.SpecificPinBrush, Location.X, Location.Y,
                                Size.Width / 2, Size.Height);
            }
            finally
            {
                if (autoDisposeBrush && colorBrush != null)
                {
                    colorBrush.Dispose();
                }
            }
            // The outline is drawn after the fill so that it stays visible.
            DrawBorder(g, rect);
        }

        /// <summary>
        /// Pin展现图片边框宽度
        /// </summary>
        public static readonly int PinBorderWidth = 5;
        /// <summary>
        /// Pin展现图片边框颜色
        /// </summary>
        public static readonly Color PinBorderColor = Color.Black;
    }
}
