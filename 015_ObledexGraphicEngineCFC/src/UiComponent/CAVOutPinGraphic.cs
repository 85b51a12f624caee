/*
 * Graphic for an output pin: it puts itself in the Last drawing sequence and, for the timer
 * rectangle, fills the right half of the pin before outlining it. CAVFBOutPinGraphic and
 * CAVVariableOutPinGraphic build on it.
 */
using Dalssoft.DiagramNet;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using System.Drawing;

namespace Obledex.GraphicEngine.CFC.UiComponent
{
    /// <summary>
    /// 输出端口
    /// </summary>
    internal class CAVOutPinGraphic : CAVPinGraphic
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
        internal CAVOutPinGraphic(IPinBase pinGraphicNotify, int x, int y, GraphicParameters gParam, IUndoListAdd undoListAdd, IGraphicParent canvas, int connectorPosition = 0)
            : base(pinGraphicNotify, x, y, gParam, undoListAdd, canvas, connectorPosition)
        {
            DrawSequence = GraphicDisplaySequence.Last;
        }

        /// <summary>
        /// 绘制定时器矩形
        /// </summary>
        /// <param name="g">画布</param>
        public override void DrawRectangleTimer(Graphics g)
        {
            Rectangle rect = GetUnsignedRectangle();
            // The flag decides whether the brush is disposed here, and the finally block applies
            // it even if the fill throws.
            var (colorBrush, autoDisposeBrush) = GetBrush(rect);
            try
            {
                // The fill starts at X + Width / 2 to cover the right half, e.g. X 100 and width
                // 10 give a 5-wide fill from 105.
                g.FillRectangle(_gParam.SpecificPinBrush, Location.X + Size.Width / 2, Location.Y, Size.Width / 2, Size.Height);
            }
            finally
            {
                if (autoDisposeBrush && colorBrush != null)
                {
                    colorBrush.Dispose();
                }
            }
            // The outline is drawn last so that the fill does not hide it.
            DrawBorder(g, rect);
        }
    }
}
