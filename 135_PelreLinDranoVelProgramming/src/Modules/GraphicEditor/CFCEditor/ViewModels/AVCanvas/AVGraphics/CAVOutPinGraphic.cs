/*
 * Models an output pin that feeds any number of input pins and draws the wires to them.
 * Connections change only through each input pin's SetOutPinGraphic, which adds that pin to
 * m_InPinGraphics or removes it; AddInPinGraphic, RemoveInPinGraphic and ClearInPinGraphics pass
 * their work to it. Wire geometry comes from each input pin's Line and DotPoint. DrawLines paints
 * all wires in black with optional white crossing shadows, DrawFocusedLines paints the selected
 * ones in red, and both draw nothing while SetDraging has marked the pin as dragged.
 */
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
	public abstract class CAVOutPinGraphic : CAVPinGraphic
    {
		protected int m_nOutPinNum;
		/// <summary>
		/// True while the pin is being dragged; its wires are then drawn neither here nor by
		/// CAVInPinGraphic.DrawLine.
		/// </summary>
		protected bool m_bDraging;
		public CAVOutPinGraphic m_pMyDupeOne;

		/// <summary>
		/// The stub runs from the middle of the origin rectangle's left edge to its centre, the
		/// mirror of the input pin's stub.
		/// </summary>
		protected void CreatePath()
		{
			myPath.AddLine(GetOriginRect().X, GetOriginRect().Y + GetOriginRect().Height / 2, GetOriginRect().X + GetOriginRect().Width / 2, GetOriginRect().Y + GetOriginRect().Height / 2);
		}

		/// <summary>
		/// Input pins wired to this output, kept in step by CAVInPinGraphic.SetOutPinGraphic.
		/// </summary>
		protected List<CAVInPinGraphic> m_InPinGraphics = new List<CAVInPinGraphic>();
		protected CAVOutPinGraphic(float x, float y)
            : base(x, y)
        {
            m_pMyDupeOne = null;
            m_bDraging = false;
            CreatePath();
        }

		/// <summary>
		/// Mirrors the input pin on the left side. A BOOL or null type is painted over from 1/4 of
		/// the width minus 1 back to x 1, and ANY_BIT from the middle minus 1.5; for 16 pixels that
		/// is x 3 or x 6.5. The negation circle fills the left half, and the title is right-aligned
		/// in a box of the parent's width that ends at x 0.
		/// </summary>
		public override void DrawReally(ref Graphics graphics)
		{
			base.DrawReally(ref graphics);

			ElementaryType maker          = new ElementaryType(ElementaryDataType.ANY_BIT);//开始标示符的类型为BIT,此时为变量的开关量类型
			ElementaryType elementaryType = new ElementaryType(ElementaryDataType.BOOL);//经典指令的类型为BOOL

			if (Type == null || Type.Equals(elementaryType))
				graphics.DrawLine(new Pen(CAVParameters.BOX_BACKGROUND_COLOR), (float)(width * 0.25 - 1), (float)(height / 2), 1, height / 2);

			else if (Type.Equals(maker))
				graphics.DrawLine(new Pen(CAVParameters.BOX_BACKGROUND_COLOR), width / 2 - 1.5f, height / 2, 1, height / 2);

			if (Negated)
			{
				graphics.FillEllipse(new SolidBrush(CAVParameters.BOX_BACKGROUND_COLOR), new RectangleF(0, height / 4, width / 2, height / 2));
				Pen pen = (Pen)stroke.Clone();
				pen.Width = 1;
				graphics.DrawEllipse(pen, new RectangleF(0, height / 4, width / 2, height / 2));
			}

			string      name = title;
			StringFormat sf = new StringFormat()
			{
				Alignment = StringAlignment.Far
			};
			graphics.DrawString(name, font, new SolidBrush(titleColor), new RectangleF(-m_pSupergraphic.GetFrame().Width, 0, m_pSupergraphic.GetFrame().Width, height), sf);
			if (IsError)
			{
				graphics.DrawLine(new Pen(Color.FromArgb(255, 255, 0, 0), 2), width / 4, height / 4, (float)(width * 0.75), (float)(height * 0.75));
				graphics.DrawLine(new Pen(Color.FromArgb(255, 255, 0, 0), 2), (float)(width * 0.75), height / 4, width / 4, (float)(height * 0.75));
			}
		}

		public List<CAVInPinGraphic> GetInPinGraphics
		{
			get { return m_InPinGraphics; }
			set { m_InPinGraphics = value; }
		}

		/// <summary>
		/// Goes through the input pin so that the undo step, the pin's link and this list all
		/// change together; null is ignored.
		/// </summary>
		public void AddInPinGraphic(CAVInPinGraphic inpin)
		{
			if (inpin == null)
				return;
			inpin.SetOutPinGraphic(this);
		}

		/// <summary>
		/// Disconnects inpin from whatever output it is wired to, even if that is not this pin;
		/// null is ignored.
		/// </summary>
		public void RemoveInPinGraphic(CAVInPinGraphic inpin)
		{
			if (inpin == null)
				return;
			inpin.SetOutPinGraphic(null);
		}
		/// <summary>
		/// 断开所有连接到该输出端的输入端
		/// </summary>
		public void ClearInPinGraphics()
		{
			List<CAVInPinGraphic> pList = GetInPinGraphics;
			// Walks backwards because each SetOutPinGraphic(null) removes that pin from this same
			// list.
			for (int i = pList.Count() - 1; i >= 0; i--)
			{
				pList[i].SetOutPinGraphic(null);
			}

			if (canvas != null)
			{
				if (IsSelected())
					canvas.RemoveSelectedGraphic(this);
			}
		}

		public int OutPinNum
		{
			get { return m_nOutPinNum; }
			set { m_nOutPinNum = value; }
		}

		/// <summary>
		/// The canvas is redrawn only when the flag actually changes.
		/// </summary>
		public void SetDraging(bool draging)
		{
			if (m_bDraging != draging)
			{
				m_bDraging = draging;
				if (canvas != null)
					canvas.Redraw();
			}
		}

		public bool IsDraging()
		{
			return m_bDraging;
		}

		/// <summary>
		/// All shadows are filled before any black line is drawn, so the shadows of this pin's
		/// wires lie under every one of its lines.
		/// </summary>
		public void DrawLines(ref Graphics graphics)
		{
			if (m_bDraging == false)
			{
				RectangleF rectgraphics = graphics.VisibleClipBounds;

				if (canvas.IsEnableCrossingLine())
				{
					// Winding fill makes overlapping rectangles fill as one area.
					GraphicsPath shadow   = new GraphicsPath();
					shadow.FillMode = FillMode.Winding;
					GraphicsPath allShdow = new GraphicsPath();
					allShdow.FillMode = FillMode.Winding;

					for (int i = 0; i < m_InPinGraphics.Count(); i++)
					{
						List<Point> linePList = m_InPinGraphics[i].Line;

						// A routed wire is skipped when its first and last points are both more
						// than 576 pixels beyond the same side of the visible clip area. Example:
						// with the clip starting at X 1000 the limit is X 424, so a wire from X
						// 300 to X 400 is skipped and one from X 300 to X 500 is kept.
						if (linePList[0].X != -999999)
						{
							//判断该线是否位于显示区域的附近
							if (linePList.First().X < rectgraphics.X - 576 && linePList.Last().X < rectgraphics.X - 576)
								continue;

							if (linePList.First().X > rectgraphics.X + rectgraphics.Width + 576 && linePList.Last().X > rectgraphics.X + rectgraphics.Width + 576)
								continue;

							if (linePList.First().Y < rectgraphics.Y - 576 && linePList.Last().Y < rectgraphics.Y - 576)
								continue;

							if (linePList.First().Y > rectgraphics.Y + rectgraphics.Height + 576 && linePList.Last().Y > rectgraphics.Y + rectgraphics.Height + 576)
								continue;

							PointF lastp;
							lastp   = new PointF();
							lastp.X = -999999;

							for (int j = 0; j < linePList.Count(); j++)
							{

								PointF p = new PointF(linePList[j].X, linePList[j].Y);
								if (lastp.X != -999999)
								{
									// Each segment becomes a rectangle: a vertical one is made 4
									// wide and a horizontal one 4 tall, and either is pulled in by
									// 8 at both ends. Example: (0,0) to (0,100) gives X -2, Y 8,
									// width 4, height 84.
									RectangleF p1 = new RectangleF(Math.Min(lastp.X, p.X), Math.Min(lastp.Y, p.Y), Math.Abs(lastp.X - p.X), Math.Abs(lastp.Y - p.Y));
									if (p1.Width == 0)
									{
										p1.X      -= 2;
										p1.Width  =  4;
										p1.Y      += 8;
										p1.Height -= 16;
									}
									else
									{
										p1.Y      -= 2;
										p1.Height = 4;
										p1.X      += 8;
										p1.Width  -= 16;
									}
									shadow.AddRectangle(p1);
									// The outer shadow widens the same rectangle to 8 across the
									// segment; the vertical example becomes X -4, width 8.
									if (p1.Width == 4)
									{
										p1.X     -= 2;
										p1.Width =  8;
									}
									else
									{
										p1.Y      -= 2;
										p1.Height =  8;
									}
									allShdow.AddRectangle(p1);
								}
								lastp = p;
							}
						}
					}
					// The outer band is filled first and the inner band on top, both white at
					// alpha 120, so the middle of each band is painted twice and is whiter.
					graphics.FillPath(new SolidBrush(Color.FromArgb(120, 255, 255, 255)), allShdow);
					graphics.FillPath(new SolidBrush(Color.FromArgb(120, 255, 255, 255)), shadow);

				}

				for (int i = 0; i < m_InPinGraphics.Count(); i++)
				{
					List<Point> linePList = m_InPinGraphics[i].Line;

					// Unrouted wire: one translucent black segment from Line[1] to Line[2], drawn
					// without the visibility check.
					if (linePList[0].X == -999999)
					{
						graphics.DrawLine(new Pen(Color.FromArgb(130, 0, 0, 0)), linePList[1].X, linePList[1].Y, linePList[2].X, linePList[2].Y);

					}
					else
					{
						//判断该线是否位于显示区域的附近
						if (linePList.First().X < rectgraphics.X - 576 && linePList.Last().X < rectgraphics.X - 576)
							continue;

						if (linePList.First().X > rectgraphics.X + rectgraphics.Width + 576 && linePList.Last().X > rectgraphics.X + rectgraphics.Width + 576)
							continue;

						if (linePList.First().Y < rectgraphics.Y - 576 && linePList.Last().Y < rectgraphics.Y - 576)
							continue;

						if (linePList.First().Y > rectgraphics.Y + rectgraphics.Height + 576 && linePList.Last().Y > rectgraphics.Y + rectgraphics.Height + 576)
							continue;

						PointF lastP;
						lastP   = new PointF();
						lastP.X = -999999;

						for (int j = 0; j < linePList.Count; j++)
						{
							PointF p = new PointF(linePList[j].X, linePList[j].Y);
							if (lastP.X != -999999)
							{
								graphics.DrawLine(new Pen(Color.FromArgb(255, 0, 0, 0)), lastP, p);
							}
							lastP = p;
						}
					}


					// A dot is drawn for every unrouted wire and for every routed wire that passed
					// the visibility check.
					Point tempP = m_InPinGraphics[i].DotPoint;
					if (tempP.X != -999999)
						graphics.FillEllipse(new SolidBrush(Color.FromArgb(255, 0, 0, 0)), tempP.X - 2, tempP.Y - 2, 4, 4);
				}
			}
		}

		/// <summary>
		/// Paints in red only the wires whose output pin or input pin is selected. It follows the
		/// same unrouted and visibility rules as DrawLines but adds no shadows, and the unrouted
		/// segment gets a lighter red.
		/// </summary>
		public void DrawFocusedLines(ref Graphics graphics)
		{
			if (m_bDraging == false)
			{
				RectangleF rectgraphics = graphics.VisibleClipBounds;
				for (int i = 0; i < m_InPinGraphics.Count; i++)
				{
					if (IsSelected() || m_InPinGraphics[i].IsSelected())
					{
						List<Point> linePList = m_InPinGraphics[i].Line;

						if (linePList[0].X == -999999)
						{
							graphics.DrawLine(new Pen(Color.FromArgb(255, 255, 100, 100)), linePList[1].X, linePList[1].Y, linePList[2].X, linePList[2].Y);
						}
						else
						{
							//判断该线是否位于显示区域的附近
							if (linePList.First().X < rectgraphics.X - 576 && linePList.Last().X < rectgraphics.X - 576)
								continue;

							if (linePList.First().X > rectgraphics.X + rectgraphics.Width + 576 && linePList.Last().X > rectgraphics.X + rectgraphics.Width + 576)
								continue;

							if (linePList.First().Y < rectgraphics.Y - 576 && linePList.Last().Y < rectgraphics.Y - 576)
								continue;

							if (linePList.First().Y > rectgraphics.Y + rectgraphics.Height + 576 && linePList.Last().Y > rectgraphics.Y + rectgraphics.Height + 576)
								continue;

							PointF lastP;
							lastP   = new PointF();
							lastP.X = -999999;

							for (int j = 0; j < linePList.Count(); j++)
							{
								PointF p = new PointF(linePList[j].X, linePList[j].Y);
								if (lastP.X != -999999)
								{
									graphics.DrawLine(new Pen(Color.FromArgb(255, 255, 0, 0)), lastP, p);
								}
								lastP = p;
							}
						}

						Point dotP = m_InPinGraphics[i].DotPoint;
						if (dotP.X != -999999)
							graphics.FillEllipse(new SolidBrush(Color.FromArgb(255, 255, 0, 0)), dotP.X - 2, dotP.Y - 2, 4, 4);
					}
				}
			}
		}
	}
}
