/*
 * An invisible graphic fixed at the origin, 100000 by 100000 in size, that draws nothing and never
 * reports a hit.
 */
using System.Drawing;
using Graphics = System.Drawing.Graphics;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
	public class CAVContainerGraphic : CAVGraphic
	{
        public CAVContainerGraphic()
            :
            base(0, 0, 100000, 100000)
        {

        }

		public override void DrawReally(ref Graphics graphics)
		{
            // don't draw this object;
		}

		public override bool HitTestReally(PointF point)
		{
			return false;
		}
    }
}
