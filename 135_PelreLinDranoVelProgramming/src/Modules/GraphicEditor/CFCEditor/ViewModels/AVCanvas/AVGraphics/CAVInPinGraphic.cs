/*
 * Models an input pin on the canvas that can be wired to at most one output pin. SetOutPinGraphic
 * is the one place that changes the link: it records undo, keeps the output pin's list of input
 * pins in step with this pin's reference and ConnectObject, and resets the routed wire. The wire
 * is stored here as Line and DotPoint; DrawLine paints it from this side, and the output pin
 * paints the same data in its own drawing methods. An X coordinate of -999999 marks a point or a
 * wire route as not set.
 */
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.UndoManager;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
	public abstract class CAVInPinGraphic : CAVPinGraphic
	{
		/// <summary>
		/// The output pin this input is wired to, or null; change it only through SetOutPinGraphic
		/// so the output pin's list stays matched.
		/// </summary>
		protected CAVOutPinGraphic m_pOutPinGraphic;
		/// <summary>
		/// Junction dot on the wire; an X of -999999 means no dot, which the constructor and every
		/// disconnect set.
		/// </summary>
		protected Point m_DotPoint;
		protected int m_nOutPinNum;


		//inpin是否取反、类型、边沿
		protected abstract StorageModifierType storageModifier { get; set; }
		public abstract Guid ConnectObject { get; set; }
		/// <summary>
		/// The setter ignores an unchanged value, adds an undo step only when a canvas exists and
		/// allows one, and raises FRAME_CHANGED so the S or R letter is repainted.
		/// </summary>
		public StorageModifierType StorageModifier
		{
			get { return storageModifier; }
			set
			{
				if (storageModifier == value)
					return;
				if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
					canvas.GetUndoList().AddUndo(new CAVUndoSet(this));
				storageModifier = value;
				subjectDidChanged((byte)CAVNotificationType.FRAME_CHANGED);
			}
		}
		/// <summary>
		/// Wire points in canvas coordinates, read from index 0 by every drawing method. When
		/// Line[0].X is -999999, only Line[1] and Line[2] are used, as one straight segment;
		/// otherwise every point is a corner of a polyline.
		/// </summary>
		protected List<Point> m_Line = new List<Point>();

		/// <summary>
		/// Starts unconnected and with no junction dot; CreatePath adds the pin's stub line to the
		/// path.
		/// </summary>
		protected CAVInPinGraphic(float x, float y)
			: base(x, y)
		{
			m_pOutPinGraphic = null;
			CreatePath();
			m_DotPoint.X = -999999;
		}

		public int OutPinNum
		{
			get { return m_nOutPinNum; }
			set { m_nOutPinNum = value; }
		}

		public List<Point> Line
		{
			get { return m_Line; }
			set { m_Line = value; }
		}

		public Point DotPoint
		{
			get { return m_DotPoint; }
			set { m_DotPoint = value; }
		}


		/// <summary>
		/// Adds to the base drawing, which is skipped when Negated: part of the stub is painted
		/// over in the box background colour depending on the type, a negation circle fills the
		/// right half, the title goes right of the pin, and a letter shows the edge or storage
		/// modifier.
		/// </summary>
		public override void DrawReally(ref Graphics graphics)
		{
			base.DrawReally(ref graphics);

			ElementaryType maker          = new ElementaryType(ElementaryDataType.ANY_BIT);//开始标示符的类型为BIT,此时为变量的开关量类型
			ElementaryType elementaryType = new ElementaryType(ElementaryDataType.BOOL);//经典指令的类型为BOOL

			// A null or BOOL type is painted over from 3/4 of the width and ANY_BIT from the
			// middle plus 1; for a 16-pixel pin that is from x 12 or x 9 to x 14.5. Other types
			// get no overpaint.
			if (Type == null || Type.Equals(elementaryType))
				graphics.DrawLine(new Pen(CAVParameters.BOX_BACKGROUND_COLOR), (float)(width * 0.75), height / 2, (float)(width - 1.5), height / 2);
			else if (Type.Equals(maker))
				graphics.DrawLine(new Pen(CAVParameters.BOX_BACKGROUND_COLOR), width / 2 + 1.0f, height / 2, (float)(width - 1.5), height / 2);


			if (Negated)
			{
				graphics.FillEllipse(new SolidBrush(CAVParameters.BOX_BACKGROUND_COLOR), new RectangleF(width / 2, height / 4, width / 2, height / 2));
				Pen pen = (Pen)stroke.Clone();
				pen.Width = 1;
				graphics.DrawEllipse(pen, new RectangleF(width / 2, height / 4, width / 2, height / 2));
			}

			String      name = title;
			StringFormat sf = new StringFormat()
			{
				LineAlignment = StringAlignment.Far,
				Alignment     = StringAlignment.Near
			};
			// The title box starts at x 16, just past a 16-pixel pin, is as wide as the parent
			// frame, and is bottom-aligned.
			graphics.DrawString(name, font, new SolidBrush(titleColor), new RectangleF(16, 0, m_pSupergraphic.GetFrame().Width, height), sf);

			// The edge and storage letters use the same small box, so when both are set the
			// storage letter is drawn over the edge letter.
			if (EdgeModifier != EdgeModifierType.none)
			{
				if (EdgeModifier == EdgeModifierType.rising)
					name = "P";
				else if (EdgeModifier == EdgeModifierType.falling)
					name = "F";
				sf.Alignment = StringAlignment.Far;
				Font  arialFont = new Font("Times New Roman", 9, FontStyle.Regular, GraphicsUnit.Pixel);
                Color color     = stroke.Color;
				graphics.DrawString(name, arialFont, new SolidBrush(color), new RectangleF(8.421053f, -3, 8, 10.666667f), sf);
			}
			if (StorageModifier != StorageModifierType.none)
			{
				if (StorageModifier == StorageModifierType.set)
					name = "S";
				else if (StorageModifier == StorageModifierType.reset)
					name = "R";
				sf.Alignment = StringAlignment.Far;
				Font  arialFont = new Font("Times New Roman", 9, FontStyle.Regular, GraphicsUnit.Pixel);
                Color color     = stroke.Color;
				graphics.DrawString(name, arialFont, new SolidBrush(color), new RectangleF(8.421053f, -3, 8, 10.666667f), sf);
			}


			//错误
			if (IsError)
			{
				// An error draws a red cross over the middle half of the pin, from 1/4 to 3/4 of
				// its width and height.
				graphics.DrawLine(new Pen(Color.FromArgb(255, 255, 0, 0), 2), width / 4, height / 4, (float)(width * 0.75), (float)(height * 0.75));
				graphics.DrawLine(new Pen(Color.FromArgb(255, 255, 0, 0), 2), (float)(width * 0.75), height / 4, width / 4, (float)(height * 0.75));
			}
		}

		/// <summary>
		/// Wires this input to outpin, or disconnects it when outpin is null; passing the current
		/// pin does nothing, not even an undo step. The undo step stores the previous output's
		/// Guid, or Guid.Empty when there was none. The old output drops this pin, and the old
		/// route and dot are cleared because they belonged to that connection. The new output gets
		/// this pin added once, both pins lose their error flag, and a disconnected pin leaves the
		/// canvas selection.
		/// </summary>
		public void SetOutPinGraphic(CAVOutPinGraphic outpin)
		{
			if (m_pOutPinGraphic == outpin)
				return;

			if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
			{
				Guid outpinGuid = Guid.Empty;
				if (m_pOutPinGraphic != null)
					outpinGuid = m_pOutPinGraphic.Guid;
				canvas.GetUndoList().AddUndo(new CAVUndoSetOutpin(Guid, outpinGuid, canvas));

			}

			if (m_pOutPinGraphic != null)
			{
				// The loop breaks right after Remove, so the changed list is not enumerated
				// further.
				foreach (CAVInPinGraphic pin in m_pOutPinGraphic.GetInPinGraphics)
				{
					if (pin == this)
					{
						m_pOutPinGraphic.GetInPinGraphics.Remove(pin);
						break;
					}
				}

				m_Line.Clear();
				m_DotPoint.X = -999999;
			}

			m_pOutPinGraphic = outpin;

			if (m_pOutPinGraphic != null)
			{
				ConnectObject = outpin.Guid;
				//添加反向连接
				bool isHave = false;

				for (int i = 0; i < m_pOutPinGraphic.GetInPinGraphics.Count; i++)
				{
					if (this == m_pOutPinGraphic.GetInPinGraphics[i])
					{
						isHave = true;
						break;
					}
				}
				if (isHave == false)
				{
					m_pOutPinGraphic.GetInPinGraphics.Add(this);
				}
				m_pOutPinGraphic.IsError = false;

			}
			else
			{
				ConnectObject = Guid.Empty;
			}
			IsError = false;
			// Raised only after the link and the error flag have their final values.
			this.subjectDidChanged((byte)CAVNotificationType.FRAME_CHANGED);
			if (m_pOutPinGraphic == null)
			{
				if (this.canvas != null)
				{
					if (IsSelected())
						canvas.RemoveSelectedGraphic(this);

				}
			}

		}

		public CAVOutPinGraphic GetOutPinGraphic()
		{
			return m_pOutPinGraphic;
		}

		/// <summary>
		/// Draws this input's wire in the given colour, unless it is unconnected or its output pin
		/// is being dragged. With crossing lines enabled, each segment first gets a translucent
		/// white band, 8 and then 4 pixels wide, pulled in by 8 at both ends; the band covers wires
		/// it crosses but leaves the corners alone. Example: the segment (0,0) to (100,0) gets a
		/// band from (8,0) to (92,0).
		/// </summary>
		public void DrawLine(ref Graphics graphics, ref Color color)
		{
			if (GetOutPinGraphic() != null && !GetOutPinGraphic().IsDraging())
			{
				// Unrouted wire: one straight segment from Line[1] to Line[2], drawn in the colour
				// at alpha 150.
				if (Line[0].X == -999999)
					graphics.DrawLine(new Pen(Color.FromArgb(150, (int)color.R, (int)color.G, (int)color.B)), Line[1].X, Line[1].Y, Line[2].X, Line[2].Y);
				else
				{
					PointF lastP;
					lastP   = new PointF();
					lastP.X = -999999;

					for (int i = 0; i < Line.Count(); i++)
					{
						PointF p = new PointF(Line[i].X, Line[i].Y);
						if (lastP.X != -999999)
						{
							if (canvas.IsEnableCrossingLine())
							{
								//线与线交叠的部分设置为白色区域
								PointF q1 = lastP, q2 = p;
								if (q1.X < q2.X)
									q1.X += 8;
								else if (q1.X > q2.X)
									q1.X -= 8;
								else if (q1.Y < q2.Y)
									q1.Y += 8;
								else
									q1.Y -= 8;

								if (q1.X < q2.X)
									q2.X -= 8;
								else if (q1.X > q2.X)
									q2.X += 8;
								else if (q1.Y < q2.Y)
									q2.Y -= 8;
								else
									q2.Y += 8;
								graphics.DrawLine(new Pen(Color.FromArgb(150, 255, 255, 255), 8), q1, q2);
								graphics.DrawLine(new Pen(Color.FromArgb(150, 255, 255, 255), 4), q1, q2);
							}
							graphics.DrawLine(new Pen(color), lastP, p);
						}
						lastP = p;
					}

					// The dot is a 4 by 4 circle centred on DotPoint, drawn only for routed wires.
					if (DotPoint.X != -999999)
						graphics.FillEllipse(new SolidBrush(Color.FromArgb(255, 0, 0, 0)), DotPoint.X - 2, DotPoint.Y - 2, 4, 4);
				}
			}
		}

		/// <summary>
		/// The stub runs from the centre of the origin rectangle to the middle of its right edge.
		/// </summary>
		protected void CreatePath()
		{
			myPath.AddLine(GetOriginRect().X + GetOriginRect().Width / 2, GetOriginRect().Y + GetOriginRect().Height / 2, GetOriginRect().X + GetOriginRect().Width, GetOriginRect().Y + GetOriginRect().Height / 2);
		}
	}
}
