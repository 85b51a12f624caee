/*
 * Shared base for input and output pins: a 16 by 16 path graphic with a 3-pixel stroke in the pin
 * colour. It holds the negation, edge modifier, type and error state, each raising a change
 * notification, and finds neighbours among the parent's sub-graphics when moving from one graphic
 * to the next. Negation and edge modifier changes can be undone; Type and IsError changes add no
 * undo step.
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
	public abstract class CAVPinGraphic:CAVPathGraphic
    {
        private bool isError;

		//类型、边沿
		protected abstract EdgeModifierType edgeModifier { get; set; }
		/// <summary>
		/// The setter ignores an unchanged value, adds an undo step only when a canvas exists and
		/// allows one, and raises FRAME_CHANGED.
		/// </summary>
		public EdgeModifierType EdgeModifier
		{
			get { return edgeModifier; }
			set
			{
				if (edgeModifier == value)
					return;
				if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
					canvas.GetUndoList().AddUndo(new CAVUndoEdgeModifierType(this));
				edgeModifier = value;
				subjectDidChanged((byte)CAVNotificationType.FRAME_CHANGED);
			}
		}

		//是否取反

		protected abstract bool negated { get; set; }
		public bool Negated
		{
			get { return negated; }
			set
			{
				if (negated == value)
					return;
				if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
					canvas.GetUndoList().AddUndo(new CAVUndoNegate(this));
				negated = value;
				subjectDidChanged((byte)CAVNotificationType.FRAME_CHANGED); ;
			}
		}

		protected abstract BaseType type { get; set; }

		/// <summary>
		/// 图中的pin点内容
		/// </summary>
		public string address = string.Empty;

		/// <summary>
		/// Raises PATH_CHANGED and adds no undo step, as IsError does.
		/// </summary>
		public BaseType Type
		{
			get { return type; }
			set
			{
				if (type == value)
					return;
				type = value;
				subjectDidChanged((byte)CAVNotificationType.PATH_CHANGED);
			}
		}

		public bool IsError
		{
			get { return isError; }
			set
			{
				if (isError == value)
					return;
				isError = value;
				subjectDidChanged((byte)CAVNotificationType.PATH_CHANGED);
			}
		}

		protected bool m_bInOut;//输入控件及注释封闭框二合一标志

		protected CAVPinGraphic(float x, float y) : base(x, y, 16, 16)
        {
            m_bInOut = false;
            stroke.Color = CAVParameters.PIN_STROKE_COLOR;
            stroke.Width = 3;
            titleColor = CAVParameters.PIN_TITLE_COLOR;
        }

		/// <summary>
		/// A negated pin skips the base stroke, and the subclass draws its negation circle instead.
		/// For an in-out pin the stroke gets a square start cap for this call only and is then
		/// reset, so later drawing with the same stroke is unaffected.
		/// </summary>
		public override void DrawReally(ref Graphics graphics)
		{
			if (!Negated)
			{
				if (m_bInOut)
					stroke.StartCap = LineCap.SquareAnchor;
				base.DrawReally(ref graphics);
				if (m_bInOut)
					stroke.StartCap = LineCap.NoAnchor;
			}
		}


		/// <summary>
		/// Hits anywhere in the origin rectangle, not only on the stroked stub.
		/// </summary>
		public override bool HitTestReally(PointF point)
		{
            return GetOriginRect().Contains(point);
		}

		/// <summary>
		/// Returns the sibling in the same column exactly 16 pixels above. Failing that, it scans
		/// the sub-graphics from the end of the list and returns the first one whose X is left of
		/// this pin. It returns null when none matches.
		/// </summary>
		public override CAVGraphic GetPreviousGraphic()
		{
			foreach (CAVGraphic v in GetSuperGraphic().GetSubGraphics())
			{
                if (v.GetFrame().X == GetFrame().X)
                    if (v.GetFrame().Y == GetFrame().Y - 16)
                        return v;
			}

            /*未找到合适的图形；遍历元件图形中的子图元素，得到左侧坐标最大的一项*/
			List<CAVGraphic> graphics = GetSuperGraphic().GetSubGraphics();
			for (int i = graphics.Count() - 1; i >= 0; i--)
			{
				if (graphics[i].GetFrame().X < GetFrame().X)
					return graphics[i];
			}

			return null;
		}


        /// <summary>
        /// CAVBoxGraphic的下一级图元素
        /// </summary>
        /// <returns>与当前对象同列的下一行图元素；或子图元素中第一个位于其右侧的元素。</returns>
        public override CAVGraphic GetNextGraphic()
		{
			// Same rule downwards: the sibling 16 pixels below in the same column, otherwise the
			// first in list order with a larger X, otherwise null.
			foreach (CAVGraphic v in GetSuperGraphic().GetSubGraphics())
			{
                /*同列中位于当前对象正下方的图元素直接返回*/
                if (v.GetFrame().X == GetFrame().X)
					if (v.GetFrame().Y == GetFrame().Y + 16)
                        return v;
            }

            /*遍历SubGraphics中的Graphic，如果某Graphic的x坐标大于初始Graphoc，则返回此Graphic*/
            foreach (CAVGraphic v in GetSuperGraphic().GetSubGraphics())
				if (v.GetFrame().X > GetFrame().X)
					return v;

			return null;
		}

        /// <summary>
        /// 是否为输入控件及注释封闭框二合一标志
        /// </summary>
        /// <param name="bInOut"></param>
        public void SetInOut(bool bInOut)
		{
			if (m_bInOut == bInOut)
				return;
			m_bInOut = bInOut;
			subjectDidChanged((byte)CAVNotificationType.PATH_CHANGED);
		}

		public bool IsInOut()
		{
			return m_bInOut;
		}

		/// <summary>
		/// A pin has no frame of its own to fit, so only a box parent is asked to refit; any other
		/// parent is left as it is.
		/// </summary>
		public override void AdjustFrameByTitle()
		{
			//只有Box的pin时该参数才有用
			if (GetSuperGraphic() is CAVBoxGraphic)
			{
				((CAVBoxGraphic)(GetSuperGraphic())).AdjustFrameByTitle();
			}
		}
	}
}
