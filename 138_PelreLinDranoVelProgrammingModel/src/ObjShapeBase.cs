using System;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Base of the figures of a network (contact, coil, trigger, jump, block): the wire runs
    /// through the middle of the figure; the hit areas and drop arrows stand on its sides.
    /// </summary>
    public class ObjShapeBase : ObjectBase, IRendering
    {
        public bool IsBreakPoint { get; set; }

        /// <summary>
        /// The area that was highlighted when the figure was drawn last.
        /// </summary>
        public Rect ConnectionHighlightRect { get; set; }

        /// <summary>
        /// The height of the wire through the figure.
        /// </summary>
        public double LineY
        {
            get { return this.Y + (this.Height / 2); }
        }

        /// <summary>
        /// The wire left on each side of the symbol.
        /// </summary>
        public double SegmentLen
        {
            get { return (this.Width - BlockSize.OBJECT_TRIGGER_ELEM_WIDTH) / 2; }
        }

        /// <summary>
        /// The area where the type of the figure is edited: the symbol between the wire stubs,
        /// a unit larger up and down.
        /// </summary>
        protected Rect GetTypeEditArea()
        {
            double width = this.Width - (2 * SegmentLen) - 1;
            return new Rect(Math.Max(this.X + SegmentLen + 1, 0), Math.Max(this.Y - 1, 0), Math.Max(width, 0), Math.Max(this.Height + 2, 0));
        }

        /// <summary>The left two fifths of the wire.</summary>
        public Rect LeftHitRect
        {
            get
            {
                return new Rect(this.X, LineY - (BlockSize.CONTACT_HITLINE_HEIGHT / 2), (this.Width * 2) / 5, BlockSize.CONTACT_HITLINE_HEIGHT);
            }
        }

        /// <summary>The wire right of the symbol.</summary>
        public Rect RightHitRect
        {
            get
            {
                return new Rect(this.X + (this.Width - SegmentLen), LineY - (BlockSize.CONTACT_HITLINE_HEIGHT / 2), SegmentLen < 0 ? 0 : SegmentLen, BlockSize.CONTACT_HITLINE_HEIGHT);
            }
        }

        public Rect LeftHitArrow
        {
            get
            {
                return new Rect(this.X + BlockSize.BASE_SPACE, LineY - (BlockSize.HIT_ARROW_SIZE.Height / 2), BlockSize.HIT_ARROW_SIZE.Width, BlockSize.HIT_ARROW_SIZE.Height);
            }
        }

        public Rect RightHitArrow
        {
            get
            {
                return new Rect(this.X + this.Width - BlockSize.BASE_SPACE - BlockSize.HIT_ARROW_SIZE.Width, LineY - (BlockSize.HIT_ARROW_SIZE.Height / 2), BlockSize.HIT_ARROW_SIZE.Width, BlockSize.HIT_ARROW_SIZE.Height);
            }
        }

        // The up and down arrows stand one above the other, above and below the wire.
        private double UpDownArrowX
        {
            get { return this.X + BlockSize.BASE_SPACE + BlockSize.CONTACT_HITLINE_HEIGHT + BlockSize.BASE_SPACE; }
        }

        public Rect UpHitArrow
        {
            get
            {
                return new Rect(UpDownArrowX, LineY - BlockSize.ARROW_UP_DOWN_SPACE - BlockSize.HIT_ARROW_SIZE.Height, BlockSize.HIT_ARROW_SIZE.Width, BlockSize.HIT_ARROW_SIZE.Height);
            }
        }

        public Rect DownHitArrow
        {
            get
            {
                return new Rect(UpDownArrowX, LineY + BlockSize.ARROW_UP_DOWN_SPACE, BlockSize.HIT_ARROW_SIZE.Width, BlockSize.HIT_ARROW_SIZE.Height);
            }
        }

        // The right arrows of a branch stand two arrow widths in from the right, beside the right
        // arrow.
        public Rect TopRightHitArrow
        {
            get
            {
                return new Rect(this.X + this.Width - BlockSize.BASE_SPACE - (BlockSize.HIT_ARROW_SIZE.Width * 2), LineY - BlockSize.BASE_SPACE - BlockSize.HIT_ARROW_SIZE.Height, BlockSize.HIT_ARROW_SIZE.Width, BlockSize.HIT_ARROW_SIZE.Height);
            }
        }

        public Rect BottomRightHitArrow
        {
            get
            {
                return new Rect(this.X + this.Width - BlockSize.BASE_SPACE - (BlockSize.HIT_ARROW_SIZE.Width * 2), LineY + BlockSize.BASE_SPACE, BlockSize.HIT_ARROW_SIZE.Width, BlockSize.HIT_ARROW_SIZE.Height);
            }
        }

        public virtual void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
        }
    }
}
