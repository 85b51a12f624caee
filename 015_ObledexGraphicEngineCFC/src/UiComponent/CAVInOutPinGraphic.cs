/*
 * Renders a pin that is both input and output. Draw fills a square with the specific-pin brush
 * around the pin location, then lets CAVPinGraphic draw on top of it. DrawRectangleTimer fills
 * only the left half of the pin and then outlines it.
 */
using Dalssoft.DiagramNet;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using System.Drawing;

namespace Obledex.GraphicEngine.CFC.UiComponent
{
 /// <summary>
    /// 输入输出端口
    /// </summary>
    internal class CAVInOutPinGraphic : CAVPinGraphic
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
        internal CAVInOutPinGraphic(IPinBase pinGraphicNotify, int x, int y, GraphicParameters gParam, IUndoListAdd undoListAdd, IGraphicParent canvas, int connectorPosition = 0)
            : base(pinGraphicNotify, x, y, gParam, undoListAdd, canvas, connectorPosition)
        {
        }
        /// <summary>
        /// 绘制图像方法
        /// </summary>
        /// <param name="g">画布</param>
        public override void Draw(Graphics g)
        {
            Rectangle rect = GetUnsignedRectangle();
            // GetBrush returns a brush plus a flag saying whether this caller must dispose it; the
            // finally block honours that flag even if the fill throws.
            var (colorBrush, autoDisposeBrush) = GetBrush(rect);
            try
            {
                // Each side of the square is Size.Height * 2, and the square is shifted left by an
                // eighth of the grid size and up by 1.5; e.g. GridSize 16 and height 5 give a 10
                // by 10 square starting at (X - 2, Y - 1.5).
                g.FillRectangle(_gParam.SpecificPinBrush, Location.X - _gParam.GridSize / 8,
                                Location.Y - 1.5f, Size.Height * 2, Size.Height * 2);
            }
            finally
            {
                if (autoDisposeBrush && colorBrush != null)
                {
                    colorBrush.Dispose();
                }
            }
            // The base drawing runs after the fill, so its output lies above the square.
            base.Draw(g);
        }
        public override void DrawRectangleTimer(Graphics g)
        {
            Rectangle rect = GetUnsignedRectangle();
            var (colorBrush, autoDisposeBrush) = GetBrush(rect);
            try
            {
                // Fills the left half only, e.g. width 10 gives a 5-wide fill starting at the
                // pin's own X.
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
            // The border follows the fill, so the fill cannot cover it.
            DrawBorder(g, rect);
        }
    }
}
