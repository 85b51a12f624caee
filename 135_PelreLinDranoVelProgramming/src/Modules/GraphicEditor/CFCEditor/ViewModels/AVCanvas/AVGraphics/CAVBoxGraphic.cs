/*
 * Draws a rectangular block on the canvas and keeps its output pins and connections consistent
 * with it. The constructors set a 2-unit stroke and the box colours, and the sized constructor
 * also builds the rectangle path. DrawReally paints the base path and then the title over it.
 * AdjustFrameByTitle sizes the frame to fit the title on a 16-unit grid. OnResize moves output
 * pins to follow a width change, and Disconnect clears every pin link held by the box's
 * subgraphics.
 */
using System;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using System.Drawing;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using System.Linq;
using System.Collections.Generic;

using Graphics = System.Drawing.Graphics;
using SolidBrush = System.Drawing.SolidBrush;
using RectangleF = System.Drawing.RectangleF;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.UndoManager;


namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    public abstract class CAVBoxGraphic : CAVPathGraphic
    {
        /// <summary>
        /// Builds the rectangle path at once; the parameterless constructor below does not, so a
        /// box made that way has an empty path until CreatePath is called.
        /// </summary>
        protected CAVBoxGraphic(float x, float y, float w, float h)
            :base(x, y, w, h)
        {
            this.stroke.Color = CAVParameters.BOX_STROKE_COLOR;
            this.stroke.Width = 2f;

            this.backGroundColor = CAVParameters.BOX_BACKGROUND_COLOR;
            CreatePath();
        }
        public CAVBoxGraphic()
        {
            this.stroke.Color = CAVParameters.BOX_STROKE_COLOR;
            this.stroke.Width = 2f;

            this.backGroundColor = CAVParameters.BOX_BACKGROUND_COLOR;
        }

		/// <summary>
		/// Widens the origin rect by half the stroke on each side so the stroke drawn outside it is
		/// covered, e.g. a 100x40 box with stroke 2 gives (-1, -1, 102, 42).
		/// </summary>
		public override RectangleF GetOriginBorderRect()
		{
            return new RectangleF(-this.stroke.Width / 2.0f, -this.stroke.Width / 2.0f, this.width + this.stroke.Width, this.height + this.stroke.Width);
		}

        public override void DrawReally(ref Graphics graphics)
        {
            base.DrawReally(ref graphics);

            // Draw Block Title
            string titleStr = title;
            StringFormat tStringFormat = new StringFormat();
            tStringFormat.Alignment = StringAlignment.Near;
            // This second assignment replaces the first, so the title is centred horizontally;
            // LineAlignment keeps the StringFormat default of Near, so the text sits at the top.
            tStringFormat.Alignment = StringAlignment.Center;

            Color titleColor = this.titleColor;
            // A title of exactly "..." is drawn in opaque blue instead of titleColor.
            if (title == "...")
            {
                titleColor = Color.FromArgb(255, 0, 0, 255);
            }
            graphics.DrawString(titleStr, this.font, new SolidBrush(titleColor), new RectangleF(0, 0, this.width, this.height), tStringFormat);
        }
        /// <summary>
        /// Draws only the inherited path, skipping the title that the DrawReally override adds.
        /// </summary>
        public void DrawReally_Base(ref Graphics graphics)
        {
            base.DrawReally(ref graphics);
        }

        public override void OnResize(float newWidth, float newHeight)
        {
            base.OnResize(newWidth, newHeight);

            // While the undo list is undoing, only the base resize runs and output pins are not
            // shifted here.
            if (canvas != null && canvas.GetUndoList().IsUndoing())
            {
                return;
            }

            // 更新输出端口的坐标信息.
            foreach (var cObj in m_pSubgraphics)
            {
                // Each output pin moves right by newWidth minus the width GetFrame reports after
                // base.OnResize has run; input pins and other subgraphics stay put.
                if (cObj is CAVOutPinGraphic)
                {
                    (cObj as CAVOutPinGraphic).OffsetFrame(newWidth - GetFrame().Width, 0f);
                }
            }

        }

        public override void AdjustFrameByTitle()
        {
            FontFamily family = this.font.FontFamily;
            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            // A box with no subgraphics measures its title top-left aligned, and one with
            // subgraphics measures it centred.
            if (GetSubGraphics().Count() == 0)
            {
                format.Alignment = System.Drawing.StringAlignment.Near;
                format.LineAlignment = System.Drawing.StringAlignment.Near;
            }
            else
            {
                format.Alignment = System.Drawing.StringAlignment.Center;
                format.LineAlignment = System.Drawing.StringAlignment.Center;
            }

            string strTake = title;
            var gp = new System.Drawing.Drawing2D.GraphicsPath();

            gp.AddString(strTake, family, (int)this.font.Style, this.font.Size, new PointF(0, 0), format);

            RectangleF rec = gp.GetBounds();
            // Rounds up to multiples of 16 with extra padding, e.g. a 50-wide, 14-high title gives
            // (int)(3.125+1.4)*16 = 64 by (int)(0.875+1.2)*16 = 32; any width below 48 is then
            // raised to 48.
            rec.Width = (int)((rec.Width / 16.0f) + 1.4) * 16;
            rec.Height = (int)((rec.Height / 16.0f) + 1.2) * 16;

            if (rec.Width < 48f)
            {
                rec.Width = 48f;
            }
            SetFrameSize(rec.Width, rec.Height);
        }

        public void Disconnect()
        {
            // This is the live subgraphic list, not a copy; walking it and each in-pin list from
            // the end keeps the indices valid if SetOutPinGraphic(null) removes entries.
            List<CAVGraphic> tmpGraphics = this.m_pSubgraphics;
            for (int i = tmpGraphics.Count() - 1; i >= 0; i--)
            {
                if (tmpGraphics[i] is CAVOutPinGraphic)
                {
                    var graphic = (CAVOutPinGraphic)tmpGraphics[i];
                    List<CAVInPinGraphic> ltInPinGraphic = graphic.GetInPinGraphics;

                    for (int j = ltInPinGraphic.Count() - 1; j >= 0; j--)
                {
                        ltInPinGraphic[j].SetOutPinGraphic(null);
                }
            }
                else if (tmpGraphics[i] is CAVInPinGraphic)
            {
                    ((CAVInPinGraphic)tmpGraphics[i]).SetOutPinGraphic(null);
                }
            }
        }

        /// <summary>
        /// Appends a rectangle to the existing path, so calling this twice leaves two rectangles in
        /// it.
        /// </summary>
        protected void CreatePath()
        {
            this.myPath.AddRectangle(this.GetOriginRect());
        }
    }
}
